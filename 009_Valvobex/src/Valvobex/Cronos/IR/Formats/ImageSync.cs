using System.IO;
using System.Threading;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Guards a format's image data: Lock/Unlock for readers, LockWrite/UnlockWrite for writers.
    /// Both take one re-entrant lock, so a reader may also write on the same thread. Streamed data
    /// is gathered in a back buffer until Swap hands it over.
    /// </summary>
    public class ImageSync
    {
        private readonly object _lock = new object();
        private readonly object _backBufferLock = new object();
        private MemoryStream _backBuffer = new MemoryStream();

        public void Lock()
        {
            Monitor.Enter(_lock);
        }

        public void Unlock()
        {
            Monitor.Exit(_lock);
        }

        public void LockWrite()
        {
            Monitor.Enter(_lock);
        }

        public void UnlockWrite()
        {
            Monitor.Exit(_lock);
        }

        /// <summary>Appends data to the back buffer; true when a swap is possible.</summary>
        public bool UpdateBackBuffer(byte[] buffer, int offset, int count)
        {
            lock (_backBufferLock)
            {
                _backBuffer.Write(buffer, offset, count);
                return _backBuffer.Length > 0;
            }
        }

        /// <summary>Returns a copy of the back buffer and empties it; null when it holds nothing.</summary>
        public byte[] Swap()
        {
            lock (_backBufferLock)
            {
                if (_backBuffer.Length == 0)
                {
                    return null;
                }

                byte[] data = _backBuffer.ToArray();
                _backBuffer = new MemoryStream();
                return data;
            }
        }
    }
}
