/*
 * Wraps two native DDE objects, each held by one pointer that Module1 allocates in the
 * constructor. FastDDEFilter runs one call with an aggressiveness value. DDEFilter can first be
 * initialised with a kernel size and sigma, then run with two scales. Both Create methods read and
 * write 16-bit pixels, take width and height from the source, and do nothing when the native
 * object is null. Dispose hands the pointer to ReleaseNative in both of its branches.
 */
namespace Valvobex.Cronos.Filter.Adapter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Valvobex.Cronos.ImageProcessing;
    using Valvobex.Cronos.IR;
    using Valvobex.Cronos.IR.Formats;


    public partial class FastDDEFilter: IDisposable
    {
        private unsafe Valvobex.Cronos.ImageProcessing.FastDDE* _ddeCPU = null;

        public unsafe FastDDEFilter()
        {
            _ddeCPU = null;
            this.Allocate();
        }

        private void ReleaseAll()
        {
            this.ReleaseNative();
        }

        public unsafe void Create(IPixels src, IPixels dst, float aggressiveness)
        {
            // A null object makes Create a no-op, leaving dst untouched.
            if (_ddeCPU != null)
            {
                // Source and destination are both 16-bit; strides pass through unchanged and only
                // src's size is given.
                Module1.fast_dde_execute(
                    _ddeCPU, 
                    (ushort*)src.PixelData.ToPointer(),
                    (uint)src.Stride,
                    (ushort*)dst.PixelData.ToPointer(),
                    (uint)dst.Stride,
                    aggressiveness,
                    (uint)src.Width,
                    (uint)src.Height);
            }
        }
        private unsafe void Allocate()
        {
            // The same size is given to delete in the finally block.
            Valvobex.Cronos.ImageProcessing.FastDDE* ptr = (Valvobex.Cronos.ImageProcessing.FastDDE*)Module1.@new(72UL);
            bool release = false;
            Valvobex.Cronos.ImageProcessing.FastDDE* dde;
            try
            {
                if (ptr != null)
                {
                    dde = Module1.create_FastDDE(ptr);
                }
                else
                {
                    dde = null;
                }
                // release is true on success: it is set only after create_FastDDE returns, so the
                // finally block deletes the raw block only when that call throws.
                release = true;
            }
            finally
            {
                if (!release)
                {
                    Module1.delete(ptr, 72UL);
                }
            }
            _ddeCPU = dde;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches call ReleaseNative, so the native object is released whether or not
            // disposing is set.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class DDEFilter : IDisposable
    {
        private unsafe Valvobex.Cronos.ImageProcessing.DDE* _ddeCPU = null;

        public unsafe DDEFilter(int kernelSize, float sigmaS)
        {
            _ddeCPU = null;
            this.Allocate();
            Valvobex.Cronos.ImageProcessing.DDE* ddeCPU = _ddeCPU;
            if (ddeCPU != null)
            {
                Module1.init_DDE(ddeCPU, kernelSize, sigmaS);
            }
        }

        /// <summary>
        /// This constructor skips init_DDE; Init can supply the kernel size and sigma later.
        /// </summary>
        public unsafe DDEFilter()
        {
            _ddeCPU = null;
            this.Allocate();
        }

        private void ReleaseAll()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Can be called again to reinitialise the same native object; ignored while the pointer is
        /// null.
        /// </summary>
        public unsafe void Init(int kernelSize, float sigmaS)
        {
            Valvobex.Cronos.ImageProcessing.DDE* ddeCPU = _ddeCPU;
            if (ddeCPU != null)
            {
                Module1.init_DDE(ddeCPU, kernelSize, sigmaS);
            }
        }

        public  unsafe void Create(IPixels src, IPixels dst, float dScale, float mScale)
        {
            // With a null object no call is made and dst stays unchanged.
            if (_ddeCPU != null)
            {
                Module1.run_DDE(
                    _ddeCPU,
                    (ushort*)src.PixelData.ToPointer(),
                    (uint)src.Stride,
                    (ushort*)dst.PixelData.ToPointer(),
                    (uint)dst.Stride,
                    dScale,
                    mScale,
                    (uint)src.Width,
                    (uint)src.Height);
            }
        }
        
        private unsafe void Allocate()
        {
            // The same size is given to delete in the finally block.
            Valvobex.Cronos.ImageProcessing.DDE* ptr = (Valvobex.Cronos.ImageProcessing.DDE*)Module1.@new(64UL);
            bool release = false;
            Valvobex.Cronos.ImageProcessing.DDE* dde;
            try
            {
                if (ptr != null)
                {
                    dde = Module1.create_DDE(ptr);
                }
                else
                {
                    dde = null;
                }
                // release becomes true only after create_DDE returns; if that call throws, the
                // finally block deletes the raw block.
                release = true;
            }
            finally
            {
                if (!release)
                {
                    Module1.delete(ptr, 64UL);
                }
            }
            _ddeCPU = dde;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches call ReleaseNative, so native memory is handed back whether or not
            // disposing is set.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
