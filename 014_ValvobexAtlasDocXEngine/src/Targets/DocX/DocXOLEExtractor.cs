/*
 * Pulls files packed inside OLE objects out of a .docx. Each part under /word/embeddings/ is
 * copied to a temporary src_ file and opened as a COM compound storage through Ole32. That storage
 * is handed to ProcessPackage, which parses its Ole10Native streams and writes each embedded
 * file's bytes to the output folder. ExtractAll handles every embedding, while ExtractMatching
 * stops after the first embedding whose results include a path containing the requested text; both
 * return the paths written and delete each src_ copy once its storage is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Packaging;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using Microsoft.Win32.SafeHandles;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    public class DocXOLEExtractor
    {
        [DllImport("Ole32.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int StgIsStorageFile([MarshalAs(UnmanagedType.LPWStr)] string filename);

        [DllImport("Ole32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        static extern int StgOpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgPriority, STGM grfMode, IntPtr snbExclude, uint researved, out IStorage ppstgOpen);

        [ComImport(),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        Guid("0000000d-0000-0000-C000-000000000046")]
        interface IEnumSTATSTG
        {
            /// <summary>
            /// PreserveSig makes Next return the raw HRESULT instead of turning failures into
            /// exceptions; ProcessPackage ignores that value and relies on pceltFetched being 0 to
            /// detect the end.
            /// </summary>
            [PreserveSig]
            uint Next(
            uint celt,
            [Out, MarshalAs(UnmanagedType.LPArray)]
            STATSTG[] rgelt,
            out uint pceltFetched);

            void Skip(uint celt);

            void Reset();

            [return: MarshalAs(UnmanagedType.Interface)]
            IEnumSTATSTG Clone();
        }

        /// <summary>
        /// Methods must stay in the native vtable order, because an InterfaceIsIUnknown interop
        /// interface binds calls by slot position; reordering or removing one would route calls to
        /// the wrong native function.
        /// </summary>
        [ComImport]
        [Guid("0000000b-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface IStorage
        {
            void CreateStream(
                string pwcsName,
                uint grfMode,
                uint reserved1,
                uint reserved2,
                out IStream ppstm);

            void OpenStream(
                string pwcsName,
                IntPtr reserved1,
                uint grfMode,
                uint reserved2,
                out IStream ppstm);

            void CreateStorage(
                string pwcsName,
                uint grfMode,
                uint reserved1,
                uint reserved2,
                out IStorage ppstg);

            void OpenStorage(
                string pwcsName,
                IStorage pstgPriority,
                uint grfMode,
                IntPtr snbExclude,
                uint reserved,
                out IStorage ppstg);

            void CopyTo(
                uint ciidExclude,
                Guid rgiidExclude,
                IntPtr snbExclude,
                IStorage pstgDest);

            void MoveElementTo(
                string pwcsName,
                IStorage pstgDest,
                string pwcsNewName,
                uint grfFlags);

            void Commit(uint grfCommitFlags);

            void Revert();

            void EnumElements(
                uint reserved1,
                IntPtr reserved2,
                uint reserved3,
                out IEnumSTATSTG ppenum);

            void DestroyElement(
                string pwcsName);

            void RenameElement(
                string pwcsOldName,
                string pwcsNewName);

            void SetElementTimes(
                string pwcsName, 
                FILETIME pctime,
                FILETIME patime,
                FILETIME pmtime);

            void SetClass(Guid clsid);

            void SetStateBits(
                uint grfStateBits,
                uint grfMask);

            void Stat(
                out STATSTG pstatstg,
                uint grfStatFlag);
        }

        /// <summary>
        /// Storage mode bits for StgOpenStorage and OpenStream. DIRECT, READ and FAILIFTHERE are 0,
        /// so they add nothing when OR-ed, and READ | SHARE_EXCLUSIVE equals SHARE_EXCLUSIVE alone.
        /// </summary>
        [Flags]
        internal enum STGM : int
        {
            DIRECT = 0x00000000,
            TRANSACTED = 0x00010000,
            SIMPLE = 0x08000000,
            READ = 0x00000000,
            WRITE = 0x00000001,
            READWRITE = 0x00000002,
            SHARE_DENY_NONE = 0x00000040,
            SHARE_DENY_READ = 0x00000030,
            SHARE_DENY_WRITE = 0x00000020,
            SHARE_EXCLUSIVE = 0x00000010,
            PRIORITY = 0x00040000,
            DELETEONRELEASE = 0x04000000,
            NOSCRATCH = 0x00100000,
            CREATE = 0x00001000,
            CONVERT = 0x00020000,
            FAILIFTHERE = 0x00000000,
            NOSNAPSHOT = 0x00200000,
            DIRECT_SWMR = 0x00400000
        }

        [Flags]
        internal enum STATFLAG : uint
        {
            STATFLAG_DEFAULT = 0,
            STATFLAG_NONAME = 1,
            STATFLAG_NOOPEN = 2
        }


        /// <summary>
        /// Walks the top-level elements of one opened storage, one per step, and parses each whose
        /// name contains Ole10Native, writing its payload to outputRootFolder; nested storages are
        /// not entered. outputRootFolder must end with a separator, because names are joined by
        /// plain concatenation. Returns the paths written, possibly empty.
        /// </summary>
        static List<string> ProcessPackage(IStorage pStg, string outputRootFolder)
        {
            List<string> filesToCopy = new List<string>();
            IStream pStream;

            pStg.EnumElements(0,IntPtr.Zero, 0, out IEnumSTATSTG oleStorageEnum);

            uint fetched;
            STATSTG[] statArray = new STATSTG[1];

            do
            {
                // Requests one element per call; fetched is 0 once enumeration is exhausted, which
                // leads to the break below.
                oleStorageEnum.Next(1, statArray, out fetched);
                if (fetched != 0)
                {
                    // Ole10Native
                    byte[] arrZero = new byte[4];

                    // A substring test on the element name selects the stream; every other element
                    // is skipped.
                    if (statArray[0].pwcsName.Contains("Ole10Native"))
                    {
                        //get stream
                        pStg.OpenStream(statArray[0].pwcsName, IntPtr.Zero,                                       
                                        grfMode: (uint)(STGM.READ | STGM.SHARE_EXCLUSIVE),
                                        0,
                                        out pStream);

                        // position and pcbRead are zero pointers, so Seek does not report the new
                        // offset and Read does not report how many bytes it got. The seek that
                        // follows skips the first 6 bytes before the name is read.
                        IntPtr position = IntPtr.Zero;

                        //ColumnName (ASCII string, **zero terminated)  
                        //advance 6 bytes bypassing header
                        pStream.Seek(0x6, 0, position);
                        IntPtr pcbRead;
                        pcbRead = default;

                        //read Column Name FileName
                        char[] charFileName = new char[260];

                        // i is declared outside the loops so that afterwards it holds the string
                        // length: either the index of the terminating zero or 260 if no zero
                        // appeared. For example, five non-zero bytes followed by 0 leave i at 5.
                        int i = 0;

                        for (i = 0; i < 260; i++)
                        {
                            pStream.Read(arrZero, 0x1, pcbRead);
                            pStream.Seek(0, 1, position);

                            charFileName[i] = (char)arrZero[0];

                            if (arrZero[0] == 0)
                                break;
                        }

                        // Builds the name without its terminator; with 260 non-zero bytes the
                        // whole buffer is used, and the next read continues straight into the
                        // source path.
                        string strFileName = new string(charFileName, 0, i);

                        //read SourceFilePath count  (ASCII string, **zero terminated)
                        char[] charSourcePath = new char[260];

                        for (i = 0; i < 260; i++)
                        {
                            pStream.Read(arrZero, 0x1, pcbRead);
                            pStream.Seek(0, 1, position);

                            charSourcePath[i] = (char)arrZero[0];

                            if (arrZero[0] == 0)
                                break;
                        }

                        string strSourcePath = new string(charSourcePath, 0, i);

                        //advance reading through unid
                        pStream.Seek(4, 1, position);

                        //read col 38,39,40,41  32bits=DataSize (4bytes)
                        pStream.Read(arrZero, 4, pcbRead);

                        // Assembles a little-endian 32-bit length from the four bytes just read;
                        // for example 0x10, 0x02, 0x00, 0x00 gives 0x0210 = 528.
                        ulong dataSize = 0;
                        byte b4 = arrZero[3];
                        dataSize += (ulong)(arrZero[3] << 24);
                        dataSize += (ulong)(arrZero[2] << 16);
                        dataSize += (ulong)(arrZero[1] << 8);
                        dataSize += (ulong)(arrZero[0]);

                        // Skips that many bytes, then reads a second little-endian length, which
                        // is taken as the size of the embedded file's content.
                        pStream.Seek((long)dataSize, 1, position);

                        pStream.Read(arrZero, 4, pcbRead);
                        dataSize = 0;
                        b4 = arrZero[3];
                        dataSize += (ulong)(arrZero[3] << 24);
                        dataSize += (ulong)(arrZero[2] << 16);
                        dataSize += (ulong)(arrZero[1] << 8);
                        dataSize += (ulong)(arrZero[0]);

                        // The buffer is sized exactly to the second length and filled by one Read
                        // call; a length of 0 gives an empty array and an empty output file.
                        byte[] fileContent = new byte[dataSize];

                        pStream.Read(fileContent, (int)dataSize, pcbRead);

    
                        // GetFileName drops any directory part of the stored name, so output lands
                        // directly in outputRootFolder; names that are empty, '.' or '..' produce
                        // no file.
                        string fileName = Path.GetFileName(strFileName);
                        if (fileName.Length > 0 && fileName != "." && fileName != "..")
                        {
                            string newFile = outputRootFolder + fileName;
                            // FileMode.Create overwrites an existing file of the same name, so two
                            // embeddings with the same file name leave only the last content on
                            // disk, while both paths are added to the list.
                            var bw = new BinaryWriter(File.Open(newFile, FileMode.Create));
                            bw.Write(fileContent);
                            bw.Close();
                            filesToCopy.Add(newFile);
                        }
                    }
                }
                else
                    break;
            } while (fetched > 0);

            return filesToCopy;
        }

        /// <summary>
        /// Returns every file written up to and including the first embedding whose output paths
        /// contain pathToMatch, using a case-sensitive Contains on the full path; with no match,
        /// all embeddings are processed. tempFolder defaults to the IOHelpers temp folder plus a
        /// backslash and receives both the src_ copies and the extracted files.
        /// </summary>
        public static List<string> ExtractMatching(string docxPath, string pathToMatch, string tempFolder = null)
        {
            var createdFiles = new List<string>();
            pathToMatch.ToUpperInvariant();
            // Part URIs are upper-cased before the prefix test, so here the embeddings folder
            // matches regardless of case, unlike in ExtractAll.
            var embeddingsFolder = "/word/embeddings/".ToUpperInvariant();
            Package package = Package.Open(docxPath);
            if (tempFolder == null)
                tempFolder = Io.IOHelpers.TempFolder + "\\";

            using (package)
            foreach (PackagePart packagePart in package.GetParts())
            {
                var partPath=packagePart.Uri.ToString().ToUpperInvariant();
                if (partPath.StartsWith(embeddingsFolder))
                {
                    // The src_ name keeps the original casing of the part name after the prefix;
                    // for example /word/embeddings/oleObject1.bin becomes tempFolder +
                    // src_oleObject1.bin.
                    string source = tempFolder + "src_" + packagePart.Uri.ToString().Remove(0, embeddingsFolder.Length);

                    using (Stream stream = packagePart.GetStream())
                    {
                        using (FileStream fileStream = File.Create(source))
                            stream.CopyTo(fileStream);
                    }

                    // A negative HRESULT or a null storage means the copy could not be opened as a
                    // compound file, so the copy is deleted and the loop moves to the next part.
                    if (StgOpenStorage(source, null, STGM.READWRITE | STGM.SHARE_EXCLUSIVE, IntPtr.Zero, 0, out IStorage oleStorage) < 0 || oleStorage == null)
                    {
                        File.Delete(source);
                        continue;
                    }
                    var files = ProcessPackage(oleStorage, tempFolder);
                    createdFiles.AddRange(files);
                    // The storage is released, and a collection with finalizers is forced, before
                    // File.Delete so that no remaining COM reference keeps the src_ file open.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oleStorage);
                    oleStorage = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    //delete src_ temp file
                    File.Delete(source);
                    // Checked after each embedding against all files created so far, so a match
                    // stops any further parts from being read.
                    if (createdFiles.Any(x => x.Contains(pathToMatch)))
                        break;
                }
            }

            return createdFiles;
        }

        /// <summary>
        /// Same flow as ExtractMatching without the early stop: every embedding part is processed
        /// and all written paths are returned. outputRoot defaults to the IOHelpers temp folder
        /// plus a backslash.
        /// </summary>
        public static List<string> ExtractAll(string docxPath, string outputRoot = null)
        {
            var createdFiles = new List<string>();

            Package package = Package.Open(docxPath);

            if (outputRoot== null)
                outputRoot = Io.IOHelpers.TempFolder + "\\";


            using (package)
            foreach (PackagePart packagePart in package.GetParts())
            {
                // This prefix test is case-sensitive, so a part URI under a differently cased
                // folder is not extracted here.
                if (packagePart.Uri.ToString().StartsWith("/word/embeddings/"))
                {
                    string source = outputRoot + "src_" + packagePart.Uri.ToString().Remove(0, "/word/embeddings/".Length);

                    using (Stream stream = packagePart.GetStream())
                    {
                        using (FileStream fileStream = File.Create(source))
                            stream.CopyTo(fileStream);
                    }

                    if (StgOpenStorage(source, null, STGM.READWRITE | STGM.SHARE_EXCLUSIVE, IntPtr.Zero, 0, out IStorage oleStorage) < 0 || oleStorage == null)
                    {
                        File.Delete(source);
                        continue;
                    }
                    var files = ProcessPackage(oleStorage, outputRoot);
                    createdFiles.AddRange(files);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oleStorage);
                    oleStorage = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    //delete src_ temp file
                    File.Delete(source);
                }
            }

            return createdFiles;
        }
    }
}
