/*
 * Orders file paths for a non-generic sort, such as Array.Sort or ArrayList.Sort with an
 * IComparer. Each object is turned into a path with ToString and wrapped in a DirectoryInfo. The
 * pair is then compared by the timestamp or name chosen when the comparer was built.
 */
using System;
using System.Collections;
using System.IO;

namespace Valvobex.Atlas.Live.Log
{
    class FileComparer : IComparer
    {
        public enum CompareBy
        {
            Name = 0,
            LastWriteTime = 1,
            CreationTime = 2,
            LastAccessTime = 3,
            FileSize = 4
        }

        private readonly int _CompareBy;

        /// <summary>
        /// Leaves _CompareBy at 0, which is CompareBy.Name.
        /// </summary>
        public FileComparer()
        {
        }

        public FileComparer(CompareBy compareBy)
        {
            _CompareBy = (int)compareBy;
        }

        int IComparer.Compare(Object x, Object y)
        {
            int returnVal = 0;

            // Both arguments must be non-null, since ToString is called on each.
            var xFile = new DirectoryInfo(x.ToString());
            var yFile = new DirectoryInfo(y.ToString());

            switch (_CompareBy)
            {
                case (int)CompareBy.LastWriteTime:
                    returnVal = DateTime.Compare(xFile.LastWriteTime, yFile.LastWriteTime);
                    break;

                case (int)CompareBy.CreationTime:
                    returnVal = DateTime.Compare(xFile.CreationTime, yFile.CreationTime);
                    break;

                case (int)CompareBy.LastAccessTime:
                    returnVal = DateTime.Compare(xFile.LastAccessTime, yFile.LastAccessTime);
                    break;

                case (int)CompareBy.Name:
                // Any value without its own case, including the parameterless default, orders by
                // name ignoring case, so "b.log" sorts after "A.log".
                default:
                    returnVal = (new CaseInsensitiveComparer()).Compare(xFile.Name, yFile.Name);
                    break;
            }

            return returnVal;
        }
    }
}
