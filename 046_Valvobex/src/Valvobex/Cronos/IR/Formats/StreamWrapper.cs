/*
 * Adapts a managed Stream for native code. It keeps a pointer to a native stream object, plus
 * callback delegates for read, write, position, length and locking, each paired with a GCHandle
 * field. The position and length operations here turn a missing stream or any exception into a
 * sentinel result, so nothing propagates out of them. Locking goes through Monitor on lock_.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;
    using Valvobex.IRSdk;
    using Valvobex.IRSdk.Exceptions;
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    public class StreamWrapper
    {
        private CallbackRead callbackRead;
        private GCHandle m_refHandleCallbackRead;
        private CallbackWrite callbackWrite;
        private GCHandle m_refHandleCallbackWrite;
        private CallbackSetPosition callbackSetPosition;
        private GCHandle m_refHandleCallbackSetPosition;
        private CallbackGetPosition callbackGetPosition;
        private GCHandle m_refHandleCallbackGetPosition;
        private CallbackGetLength callbackGetLength;
        private GCHandle m_refHandleCallbackGetLength;
        private CallbackSetLength callbackSetLength;
        private GCHandle m_refHandleCallbackSetLength;
        private CallbackEnterLock callbackEnterLock;
        private GCHandle m_refHandleCallbackEnterLock;
        private CallbackExitLock callbackExitLock;
        private GCHandle m_refHandleCallbackExitLock;
        private Stream stream_;
        private unsafe NativeStreamWrapper* nativeStream;
        private object lock_;

        /// <summary>
        /// Returns the native wrapper pointer cast to NativeStream*.
        /// </summary>
        public unsafe NativeStream* getNative()
        {
            return (NativeStream*)this.nativeStream;
        }

        public Stream getManaged()
        {
            return this.stream_;
        }

        /// <summary>
        /// lock_ must be non-null. Each enterLock must be paired with an exitLock on the same
        /// thread, because Monitor.Exit from a thread that does not hold the lock throws
        /// SynchronizationLockException.
        /// </summary>
        private void enterLock()
        {
            Monitor.Enter(this.lock_);
        }

        private void exitLock()
        {
            Monitor.Exit(this.lock_);
        }

        /// <summary>
        /// Returns −1 when there is no stream or when reading Position throws, for example on a
        /// non-seekable stream.
        /// </summary>
        private long getPosition()
        {
            long num2;
            if (this.stream_ == null)
            {
                return -1L;
            }
            try
            {
                return this.stream_.Position;
            }
            catch (Exception)
            {
                num2 = -1L;
            }
            return num2;
        }

        /// <summary>
        /// Returns false instead of throwing when there is no stream or the stream rejects the
        /// position, such as a negative value or a non-seekable stream.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool setPosition(long position)
        {
            if (this.stream_ == null)
            {
                return false;
            }
            try
            {
                this.stream_.Position = position;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// No stream gives −1, but an exception from Length gives 0, so callers see a length of
        /// zero for a stream that cannot report one.
        /// </summary>
        private long getLength()
        {
            long num2;
            if (this.stream_ == null)
            {
                return -1L;
            }
            try
            {
                return this.stream_.Length;
            }
            catch (Exception)
            {
                num2 = 0L;
            }
            return num2;
        }

        /// <summary>
        /// Returns false when there is no stream or SetLength throws, for example on a read-only or
        /// non-seekable stream.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool setLength(long length)
        {
            if (this.stream_ == null)
            {
                return false;
            }
            try
            {
                this.stream_.SetLength(length);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
