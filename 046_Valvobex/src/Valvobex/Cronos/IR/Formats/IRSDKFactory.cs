/*
 * Creates handlers for thermal and visual image formats. It keeps a table of format entries, each
 * written as identifier;category;name and separated by '|', along with a plugin identifier and
 * lists of single-frame and multi-frame file extensions. The tables are either passed in as
 * literals or read from an embedded resource. The Create overloads turn an image type, an
 * identifier string or a stream (identified first) into an IRSDK_Format, JPEGFFF_Format,
 * PPM_Format, JPEG_Format or YUY2_Format. They log any exception and return null. Dispose passes
 * cleanup on to Clear.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Resources;
using System.Reflection;
using System.IO;
using FileStreamPtr = System.IntPtr;
using Size = System.UInt64;
using System.Xml.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class IRSDKFactory : IDisposable
    {
        /// <summary>
        /// Both constructors set this to false.
        /// </summary>
        protected bool _disposed;
        protected string _pluginID;
        /// <summary>
        /// Create(string) chooses a handler by position in this table, so the entry order is part
        /// of the contract. The positions are: 0 FFF, 1 JPEGFFF, 2 to 5 THV400/500/900/1000, 6 to 8
        /// visual JPEG, 9 PPM, 10 YUY2, 11 JPEGFFF_FUSION, 12 remote PPM, 13 remote YUY2, 14 NOP
        /// and 15 TIFF.
        /// </summary>
        protected string[] _ID;
        protected string[] _singleFrameExtensions;
        protected string[] _multiFrameExtensions;
        /// <summary>
        /// Fills the tables from the literal list below instead of the resource file. This gives
        /// sixteen format entries, ten single-frame extensions and two multi-frame ones.
        /// </summary>
        public IRSDKFactory([MarshalAs(UnmanagedType.U1)] bool noDynamicLoadOfIdentifiers)
        {
            _disposed = false;
            // Each entry has a category of IR, Visual or Remote. The second argument is the plugin
            // identifier, and the last two are '|'-separated extension lists.
            InitIDs("2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF|"
                    + "003C65D9-FFA8-4462-A98B-0AAE957699A0;IR;JPEGFFF|"
                    + "C10DF404-B6D1-4537-A9C2-C9695C66932F;IR;THV400|"
                    + "B7275980-5874-4271-B462-796F169DC607;IR;THV500|"
                    + "A26D5E35-0A49-47a6-91C6-8026F86DFDF3;IR;THV900|"
                    + "2D8DF252-6B1D-43d1-AFC0-071441D73E5A;IR;THV1000|"
                    + "5C166555-B83C-4f3c-B887-00A4DB9850A8;Visual;JPEG_DIGITAL_IMAGE|"
                    + "8A5664DB-53F9-444c-94E2-2EF97EC42DCE;Visual;JPEG_SKETCH|"
                    + "628CCF1E-9C46-44e8-8ED1-10AA1ABB5A44;Visual;JPEG_PLAIN|"
                    + "C82BADA1-ADDC-45bf-951E-EA5FE64FB294;Visual;PPM_ARGB32|"
                    + "42295130-86FB-4960-8B76-CD6952B2420F;Visual;YUY2|"
                    + "BA4897F1-7BE4-4a01-B959-0C6A14F6ED05;IR;JPEGFFF_FUSION|"
                    + "7C460E31-5146-4570-8203-1E010EAF8EC4;Remote;PPM_ARGB32|"
                    + "64F734C5-B1A3-4bf6-8156-DA637BB0A22B;Remote;YUY2|"
                    + "D5B14A85-19FE-452B-A92A-2D7F2D28BF76;IR;NOP|"
                    + "9DA3FDE1-5049-4229-B369-2590BFF9AE48;IR;TIFF",
                    "A5E88272-E7AE-4c90-B388-0D67F63F051B", ".fff|.jpg|.jpeg|.img|.dpx|.crs|.bgm|.gan|.ppm|.tiff",
                    ".seq|.csq");
            // GC.KeepAlive keeps this object reachable at least until the constructor has
            // finished.
            GC.KeepAlive(this);
        }

        public IRSDKFactory()
        {
            _disposed = false;
            // InitIDs logs its own failures, so construction still succeeds and the tables stay
            // null.
            InitIDs();
            GC.KeepAlive(this);
        }

        // Factory methods for each format; consumer just specifies image type
        public virtual IFormat Create(IrImageType imgType)
        {
            // Each handler is built from a literal identifier rather than from _ID, so this
            // overload works even when the table failed to load.
            try
            {
                // Image types with no case fall out of the switch and return null. Jpg maps to the
                // plain visual JPEG entry.
                switch (imgType)
                {
                    case IrImageType.Fff: 
                        return new IRSDK_Format("2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF", 
                                                MTX_IRIMG.MTX_IRIMG_VALVOBEX);
                    case IrImageType.Thv400: 
                        return new IRSDK_Format("C10DF404-B6D1-4537-A9C2-C9695C66932F;IR;THV400", 
                                                MTX_IRIMG.MTX_IRIMG_THV400);
                    case IrImageType.Thv500: 
                        return new IRSDK_Format("B7275980-5874-4271-B462-796F169DC607;IR;THV500", 
                                                MTX_IRIMG.MTX_IRIMG_THV500);
                    case IrImageType.Thv900: 
                        return new IRSDK_Format("A26D5E35-0A49-47a6-91C6-8026F86DFDF3;IR;THV900", 
                                                MTX_IRIMG.MTX_IRIMG_THV9XX);
                    case IrImageType.Thv1000: 
                        return new IRSDK_Format("2D8DF252-6B1D-43d1-AFC0-071441D73E5A;IR;THV1000", 
                                                MTX_IRIMG.MTX_IRIMG_THV1000);
                    
                    case IrImageType.PpmArgb32: 
                        return new PPM_Format("C82BADA1-ADDC-45bf-951E-EA5FE64FB294;Visual;PPM_ARGB32");
                    case IrImageType.Jpg: 
                        return new JPEG_Format("628CCF1E-9C46-44e8-8ED1-10AA1ABB5A44;Visual;JPEG_PLAIN");
                    case IrImageType.Yuy2: 
                        return new YUY2_Format("42295130-86FB-4960-8B76-CD6952B2420F;Visual;YUY2");
                    
                    case IrImageType.JpgFff: 
                        return new JPEGFFF_Format("003C65D9-FFA8-4462-A98B-0AAE957699A0;IR;JPEGFFF");
                }
            }
            catch (Exception e)
            {
                // A failing handler constructor is logged and turned into a null result instead of
                // being thrown.
                System.Diagnostics.Trace.TraceError("Exception while creating format: {0}", e);
            }
            return null;
        }

        public virtual IFormat Create(Stream stream)
        {
            string ID = IdentifyFormat(stream);
            // A null or empty result from IdentifyFormat returns null without looking in the
            // table.
            if (String.IsNullOrEmpty(ID))
                return null;

            return Create(ID);
        }

        public virtual IFormat Create(string ID)
        {
            IFormat format = null;
            try
            {
                // String comparisons are ordinal and case-sensitive. If _ID is null, or too short
                // for the index reached, the exception is caught below and null is returned. An
                // identifier that matches none of the entries also returns null.
                if (ID == _ID[0])  //"2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF"
                {
                    format = new IRSDK_Format(ID, MTX_IRIMG.MTX_IRIMG_VALVOBEX);
                }
                else if (ID == _ID[1] ||  //"003C65D9-FFA8-4462-A98B-0AAE957699A0;IR;JPEGFFF"
                    ID == _ID[11])        //"BA4897F1-7BE4-4a01-B959-0C6A14F6ED05;IR;JPEGFFF_FUSION"
                {
                    // Both JPEGFFF entries use the same handler class, which receives whichever
                    // identifier matched.
                    format = new JPEGFFF_Format(ID);
                }
                else if (ID == _ID[2])  //"C10DF404-B6D1-4537-A9C2-C9695C66932F;IR;THV400"
                {
                    format = new IRSDK_Format(ID, MTX_IRIMG.MTX_IRIMG_THV400);
                }
                else if (ID == _ID[3])  //"B7275980-5874-4271-B462-796F169DC607;IR;THV500"
                {
                    format = new IRSDK_Format(ID, MTX_IRIMG.MTX_IRIMG_THV500);
                }
                else if (ID == _ID[4])  //"A26D5E35-0A49-47a6-91C6-8026F86DFDF3;IR;THV900"
                {
                    format = new IRSDK_Format(ID, MTX_IRIMG.MTX_IRIMG_THV9XX);
                }
                else if (ID == _ID[5])  //"2D8DF252-6B1D-43d1-AFC0-071441D73E5A;IR;THV1000"
                {
                    format = new IRSDK_Format(ID, MTX_IRIMG.MTX_IRIMG_THV1000);
                }
                else if (ID == _ID[9] || //"C82BADA1-ADDC-45bf-951E-EA5FE64FB294;Visual;PPM_ARGB32"
                    ID == _ID[12])       //"7C460E31-5146-4570-8203-1E010EAF8EC4;Remote;PPM_ARGB32"
                {
                    format = new PPM_Format(ID);
                }
                else if (ID == _ID[6] || //"5C166555-B83C-4f3c-B887-00A4DB9850A8;Visual;JPEG_DIGITAL_IMAGE"
                    ID == _ID[7] ||      //"8A5664DB-53F9-444c-94E2-2EF97EC42DCE;Visual;JPEG_SKETCH"
                    ID == _ID[8])        //"628CCF1E-9C46-44e8-8ED1-10AA1ABB5A44;Visual;JPEG_PLAIN"
                {
                    format = new JPEG_Format(ID);
                }
                else if (ID == _ID[10] || //"42295130-86FB-4960-8B76-CD6952B2420F;Visual;YUY2"
                    ID == _ID[13])//"64F734C5-B1A3-4bf6-8156-DA637BB0A22B;Remote;YUY2"
                {
                    format = new YUY2_Format(ID);
                }
                else if (ID == _ID[14])//"D5B14A85-19FE-452B-A92A-2D7F2D28BF76;IR;NOP"
                {
                    // The NOP entry uses the null image kind.
                    format = new IRSDK_Format(ID, MTX_IRIMG.MTX_IRIMG_NULL);
                }
                else if (ID == _ID[15])//"9DA3FDE1-5049-4229-B369-2590BFF9AE48;IR;TIFF"
                {
                    format = new IRSDK_Format(ID, MTX_IRIMG.MTX_IRIMG_TIFF);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Exception while creating format: {0}", e);
            }
            finally
            { }

            return format;
        }

        public virtual IFormat CreateFff()
        {
            // Unlike Create, these shortcuts have no try block, so constructor exceptions reach
            // the caller.
            return new IRSDK_Format("2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF", MTX_IRIMG.MTX_IRIMG_VALVOBEX);
        }

        public virtual IFormat CreateJpgFff()
        {
            return new JPEGFFF_Format("003C65D9-FFA8-4462-A98B-0AAE957699A0;IR;JPEGFFF");
        }

        public void InitIDs(string idS, string pluginId, string singleFrameExtensions, string multiFrameExtensions)
        {
            // Split keeps empty parts, so a trailing '|' adds an empty entry, and a null argument
            // throws NullReferenceException. _ID and _pluginID are assigned before the extension
            // lists, so a failure on the lists leaves those two updated.
            _ID = idS.Split('|');
            _pluginID = pluginId;
            _singleFrameExtensions = singleFrameExtensions.Split('|');
            // For example, ".seq|.csq" becomes [".seq", ".csq"].
            _multiFrameExtensions = multiFrameExtensions.Split('|');
        }

        // Retrieve list of supported identifiers via external resources strings file
        // Names of elements in this file must be hardcoded as strings below
        public void InitIDs()
        {
            try
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                // The base name is the first manifest resource name without its last extension, so
                // "X.Strings.resources" becomes "X.Strings". An assembly with no resources throws
                // IndexOutOfRangeException here.
                ResourceManager resources = new ResourceManager(Path.GetFileNameWithoutExtension(executingAssembly.GetManifestResourceNames()[0]), executingAssembly);
                // GetString returns null for a missing key, which makes the InitIDs call below
                // throw inside Split.
                string strMultiFrameExtensions = resources.GetString("MultiFrameExtensions");
                string strSingleFrameExtensions = resources.GetString("SingleFrameExtensions");
                string pluginID = resources.GetString("PluginID");
                string strID = resources.GetString("ID");

                InitIDs(strID, pluginID, strSingleFrameExtensions, strMultiFrameExtensions);
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, and fields not yet assigned keep their
                // previous values.
                Trace.TraceError("Exception while initializing plugin ID's: {0}", e);
            }
        }

        public static XElement GetMetaData(string fileName)
        {
            return null;
        }

        // Summary:
        //     Resource cleanup during finalization.
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The managed path runs Clear(true) and suppresses finalization. Any other call runs
            // Clear(false).
            if (disposing)
            {
                Clear(true);
                GC.SuppressFinalize(this);
                return;
            }
            Clear(false);
        }

        // Summary:
        //     Release open handles
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
