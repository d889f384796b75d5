/*
 * Supports marshalling contexts. marshal_context keeps a list of objects and, on Dispose, disposes
 * each IDisposable entry from the first node to the last. HGlobalStringNode copies a managed
 * string into unmanaged memory as UTF-16 and writes that pointer into the caller's char* slot; its
 * Dispose frees the memory. NativeBufferNode passes its buffer pointer to Module1.release_buffer
 * when disposed.
 */
namespace msclr.interop
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;


    internal class context_node_base
    {
        /// <summary>
        /// Static and public, so every node type derived from context_node_base shares this one
        /// flag.
        /// </summary>
        public static bool _Needs_Context = true;
    }


    internal class marshal_context : IDisposable
    {
        /// <summary>
        /// CleanUp does not remove entries, so they remain in the list after disposal.
        /// </summary>
        internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list
            = new System.Collections.Generic.LinkedList<object>();

        public marshal_context()
        {
        }

        private void CleanUp()
        {
            // Entries that are not IDisposable are skipped; an exception from one Dispose stops
            // the loop, and later entries are not disposed.
            System.Collections.Generic.LinkedList<object>.Enumerator enumerator = this._clean_up_list.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    System.IDisposable disposable = enumerator.Current as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                while (enumerator.MoveNext());
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // With disposing false the list is left alone and no entry is disposed.
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public class ContextNodeHolder
        {
        }

        public class ContextNodeSlot
        {
        }
    }


    internal class NativeBufferNode : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void ReleaseAll()
        {
            Module1.release_buffer(_ptr);
        }

        private unsafe void ReleaseNative()
        {
            Module1.release_buffer(_ptr);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Module1.release_buffer(_ptr);
            }
            else
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    internal class HGlobalStringNode : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe HGlobalStringNode(char** _to_object, string _from_object)
        {
            // StringToHGlobalUni allocates a null-terminated UTF-16 copy; for a null string it
            // returns IntPtr.Zero, and the caller's slot receives a null pointer.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        private void ReleaseAll()
        {
            ReleaseNative();
        }

        private void ReleaseNative()
        {
            // The zero check covers the null-string case, where nothing was allocated.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
