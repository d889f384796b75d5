/*
 * Keeps a byte mask sized to a frame together with statistics that are computed lazily. Each
 * statistic getter calls Update when _isDirty is set and then reads the cached _statistics. The
 * Frame, Mask, MaskWidth and MaskHeight setters, Reset and AllocateMask set _isDirty, so the next
 * read recomputes. Dispose routes through ReleaseAll or ReleaseUnmanaged into Clear, which marks
 * the object disposed once.
 */
using Valvobex.GALVEFEN.IR.Formats;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.SegmentationTools
{
	/// <summary>
	/// Summary description for Segmentation.
	/// </summary>
	public partial class Segmentation : ISegmentation, IDisposable
	{
		// Methods
		public Segmentation(string name, IFrame frame)
		{
			// Each instance gets a fresh Guid and starts dirty with no mask, so the first
			// statistic read triggers Update.
			this._disposed = false;
			Guid guid = Guid.NewGuid();
			this._uniqueIdentifier = guid;
			this._name = name;
			this._frame = frame;
			this._radiometricData = null;
			this._flipType = MirrorMode.None;
			this._isDirty = true;
			this._width = 0;
			this._height = 0;
			this._mask = null;
		}

		/// <summary>
		/// Same initial state as the named constructor, with an empty name.
		/// </summary>
		public Segmentation(IFrame frame)
		{
			this._disposed = false;
			Guid guid = Guid.NewGuid();
			this._uniqueIdentifier = guid;
			this._name = "";
			this._frame = frame;
			this._radiometricData = null;
			this._flipType = MirrorMode.None;
			this._isDirty = true;
			this._width = 0;
			this._height = 0;
			this._mask = null;
		}

		private void ReleaseAll()
		{
			// Explicit-dispose path: Clear(true) runs, then finalization is suppressed because
			// nothing remains for a finalizer.
			this.Clear(true);
			GC.SuppressFinalize(this);
		}

		private void ReleaseUnmanaged()
		{
			this.Clear(false);
		}

		public virtual Guid UniqueIdentifier
		{
			get
			{
				return this._uniqueIdentifier;
			}
			set
			{
				this._uniqueIdentifier = value;
			}
		}

		public virtual string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public virtual IRadiometric Radiometric
		{
			set
			{
			}
		}

		public virtual Color RGBColor
		{
			get
			{
				return this._color;
			}
			set
			{
				this._color = value;
			}
		}

		public virtual IRadiometricData RadiometricData
		{
			get
			{
				return this._radiometricData;
			}
			set
			{
				this._radiometricData = value;
			}
		}

		public virtual void SetRotateFlip(Rectangle imageRectBeforeRotation, RotateFlipType? rotationType, MirrorMode flipType)
		{
		}

		public virtual IRValue[] GetValues()
		{
			return null;
		}


		public virtual IRValue Min
		{
			get
			{
				// Statistics are recomputed only when something has marked them stale; otherwise
				// the cached value is returned unchanged.
				if (this._isDirty)
				{
					this.Update();
				}
				return this._statistics.Min;
			}
		}

		public virtual IRValue Max
		{
			get
			{
				if (this._isDirty)
				{
					this.Update();
				}
				return this._statistics.Max;
			}
		}

		public virtual IRValue Average
		{
			get
			{
				if (this._isDirty)
				{
					this.Update();
				}
				return this._statistics.Avg;
			}
		}

		public virtual IRValue StdDev
		{
			get
			{
				if (this._isDirty)
				{
					this.Update();
				}
				return this._statistics.StdDev;
			}
		}

		public virtual IRValue Sum
		{
			get
			{
				if (this._isDirty)
				{
					this.Update();
				}
				return this._statistics.Sum;
			}
		}

		public virtual System.Drawing.Point Coldspot
		{
			get
			{
				if (this._isDirty)
				{
					this.Update();
				}
				return this._statistics.ColdSpot;
			}
		}

		public virtual System.Drawing.Point Hotspot
		{
			get
			{
				if (this._isDirty)
				{
					this.Update();
				}
				return this._statistics.HotSpot;
			}
		}

		public virtual IFrame Frame
		{
			get
			{
				return this._frame;
			}
			set
			{
				this._frame = value;
				// Any assignment, even of the same frame, marks the statistics stale.
				this._isDirty = true;
			}
		}

		public virtual Point MaskLocation
		{
			get
			{
				Point location = new Point(0, 0);
				return location;
			}
			set
			{
			}
		}

		public virtual int MaskWidth
		{
			get
			{
				return this._width;
			}
			set
			{
				// Only a real size change invalidates the statistics; writing the current width
				// again leaves the cache valid.
				if ((this._width != value))
				{
					this._width = value;
					this._isDirty = true;
				}
			}
		}

		public virtual int MaskHeight
		{
			get
			{
				return this._height;
			}
			set
			{
				if ((this._height != value))
				{
					this._height = value;
					this._isDirty = true;
				}
			}
		}

		public virtual byte[] Mask
		{
			get
			{
				return this._mask;
			}
			set
			{
				this._mask = value;
				this._isDirty = true;
			}
		}

		public virtual void Reset()
		{
			// Zeroes the existing mask in place and keeps its size; with no mask nothing changes
			// and the statistics stay valid.
			byte[] mask = this._mask;
			if ((mask != null))
			{
				Array.Clear(mask, 0, mask.Length);
				this._isDirty = true;
			}
		}

		public virtual Rectangle GetZoomWindow()
		{
			Rectangle closedBounds = new Rectangle();
			return closedBounds;
		}

		protected void Clear([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The _disposed guard makes repeated calls do nothing; the flag is set in finally, so
			// it is recorded even if the try block throws.
			if (!this._disposed)
			{
				try
				{
				}
				finally
				{
					this._disposed = true;
				}
			}
		}

		protected void UpdateIfNeeded()
		{
			if (this._isDirty)
			{
				this.Update();
				return;
			}
		}

		protected void AllocateMask()
		{
			// A null frame casts to null and leaves the mask untouched; a non-null frame must
			// implement IPixels or the cast throws.
			IPixels frame = (IPixels)this._frame;
			if ((frame != null))
			{
				// Reallocates only when there is no mask or its size differs from the frame, so a
				// matching mask keeps its contents.
				if (((this._mask == null) || (this.MaskWidth != frame.Width) || (this.MaskHeight != frame.Height)))
				{
					this.MaskWidth = frame.Width;
					this.MaskHeight = frame.Height;
					Point location = new Point(0, 0);
					this.MaskLocation = location;
					// One byte per pixel, so a 320 by 240 frame gives 76,800 bytes.
					this._mask = new byte[(frame.Width * frame.Height)];
					Array.Clear(this._mask, 0, (frame.Width * frame.Height));
					this._isDirty = true;
				}
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// true takes the ReleaseAll path and releases everything; false takes the
			// ReleaseUnmanaged path through Clear(false).
			if (disposing)
			{
				this.ReleaseAll();
			}
			else
			{
				this.ReleaseUnmanaged();
			}
		}

		///------------------------------------------------------------------------------
		/// <summary>
		///     This method is used to release  item resources
		/// </summary>
		///------------------------------------------------------------------------------
		public void Dispose()
		{
			// Dispose(true) goes through ReleaseAll and Clear(true).
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}



		// Fields
		private bool _disposed;
		protected Guid _uniqueIdentifier;
		protected string _name;
		protected System.Drawing.Color _color;
		protected IFrame _frame;
		protected IRadiometricData _radiometricData;
		protected StatisticsValues _statistics;
		protected System.Drawing.Rectangle _imageRect;
		protected System.Nullable<RotateFlipType> _rotateType;
		protected MirrorMode _flipType;
		/// <summary>
		/// Set by the setters, Reset and AllocateMask; checked by the statistic getters and
		/// UpdateIfNeeded.
		/// </summary>
		protected bool _isDirty;
		protected int _width;
		protected int _height;
		protected byte[] _mask;
	}
}
