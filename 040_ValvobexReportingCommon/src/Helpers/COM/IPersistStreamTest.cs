/*
 * Reads the class ID of a COM object by asking its IUnknown for the interface identified by
 * IID_PersistStreamInit and calling GetClassID on it. The GUID is returned as an upper-case
 * string, or "NONE" when it can't be read. Failure reasons go into the shared static ErrorMsg.
 */
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Reporting.Common.Helpers.COM
{
    /// <summary>
    /// IPersistStreamTest.
    /// </summary>
    public class IPersistStreamTest
    {
        /// <summary>
        /// Backing field for ErrorMsg. Being static, it is shared by all callers and keeps the last
        /// message written.
        /// </summary>
        public static string _strErrorMsg;

        /// <summary>
        /// Gets the com object GUID.
        /// </summary>
        /// <param name="objComCtrl">The object com control.</param>
        /// <returns>string.</returns>
        public static string GetComObjectGUID(object objComCtrl)
        {
            IntPtr ptr = IntPtr.Zero;
            // Returned unchanged for non-COM objects and for every failed step.
            string guid = "NONE";
            int nErr;
            const int S_OK = 0;
            const int E_NOINTERFACE = unchecked((int)0x80004002);
            const int E_FAIL = unchecked((int)0x80004005);
            Guid IID_Istream = new Guid("7FD52380-4E07-101B-AE2D-08002B2EC713");
            Guid IID_PersistStreamInit = new Guid("00000109-0000-0000-C000-000000000046");

            // Non-COM objects skip all work and leave ErrorMsg as it was.
            if (objComCtrl.GetType().IsCOMObject)
            {
                IntPtr pUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(objComCtrl);
                if (pUnk == IntPtr.Zero)
                {
                    ErrorMsg = "GetIUnknownForObject was zero.";
                }
                else
                {
                    nErr = System.Runtime.InteropServices.Marshal.QueryInterface(pUnk, ref IID_PersistStreamInit, out ptr);

                    // HRESULTs other than these three match no case, so guid stays "NONE" and no
                    // message is set.
                    switch (nErr)
                    {
                        case E_NOINTERFACE:
                            ErrorMsg = "No such interface supported";
                            break;
                        case E_FAIL:
                            ErrorMsg = "PersistStreamInit QueryInit failed.";
                            break;
                        case S_OK:
                            IPersistStream ps =
                                (IPersistStream)Marshal.GetObjectForIUnknown(ptr);
                            Guid classId;
                            IPersist pp = ps;
                            pp.GetClassID(out classId);
                            // The default "D" format gives 36 characters with hyphens and no
                            // braces; ToUpper makes the hex digits upper case.
                            guid = classId.ToString().ToUpper();
                            break;
                    }
                }

                if (pUnk != IntPtr.Zero)
                    Marshal.Release(pUnk);
                if (ptr != IntPtr.Zero)
                    Marshal.Release(ptr);
            }

            return guid;
        }

        /// <summary>
        /// Gets or sets the error MSG.
        /// </summary>
        /// <value>The error MSG.</value>
        public static string ErrorMsg
        {
            get { return _strErrorMsg; }
            set { _strErrorMsg = value; }
        }
    }
}
