/*
 * Reads EXIF data from a file path by opening a read-only sequential stream and handing it to the
 * stream overload of ExtractExif. It also implements disposal for an object that holds native
 * pointers to an IO factory, an IO interface and an EXIF interface. Dispose(true) and
 * DestroyObject call Clear(true), while Dispose(false) and FinalizeObject call Clear(false).
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Valvobex.IRSdk.Base;
using Valvobex.IRSdk.IO.Exif;
using Valvobex.IRSdk.IO;
using Valvobex.IRSdk.Modalities;
using Valvobex.Cronos.Data.Models;

namespace Valvobex.Cronos.Image
{
    public unsafe partial class FFFExtractMetaData : IDisposable
    {
        public FFF_EXIF_DATA ExtractExif(string path)
        {
            try
            {
                // FileShare.ReadWrite allows the file to be opened even while another process has
                // it open for writing.
                FileStream t_fStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, System.IO.FileOptions.SequentialScan);
                
                FFF_EXIF_DATA t = ExtractExif(t_fStream);
                t_fStream.Close();

                return t;
            }
            catch (Exception)
            {
                // Any exception, including a missing file, produces null instead of being thrown,
                // so callers must check the result for null.
                return null;
            }
        }

        private void DestroyObject()
        {
            Clear(true);
            GC.SuppressFinalize(this);
        }

        private void FinalizeObject()
        {
            Clear(false);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.Clear(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                this.Clear(false);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;

        private IRImageIOFactoryPtr* _IOfactory;
        private IIO* _iio;
        private IExif* _exif;
    }
}
