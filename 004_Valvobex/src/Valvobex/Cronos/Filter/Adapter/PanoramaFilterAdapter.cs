/*
 * Owns a native panorama pointer and exposes the stored X and Y translation and rotation as
 * read-only properties. Cleanup and Dispose both free the native object through ReleaseNative.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR.Formats;
using Valvobex.IRSdk.IRImageProcessing;

namespace Valvobex.Cronos.Filter.Adapter
{
	public partial class Panorama : IDisposable
	{
	    
        private unsafe PanoramaPtr* _panorama;
	    private int _xTrans;
	    private int _yTrans;
	    private float _rotation;

        private void Cleanup()
        {
            ReleaseNative();
        }

		public int TranslationX
		{
			get { return _xTrans; }
		}

		public int TranslationY
		{
			get { return _yTrans; }
		}

		public float Rotation
		{
			get { return _rotation; }
		}

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The native pointer is released regardless of the disposing flag.
            ReleaseNative();
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
