/*
 * Manages the segmentation tools for one frame. It keeps lists of magic wands and magnetic lassos,
 * creates magic wands bound to the current frame, and passes Update and UpdateFrame on to every
 * tool in both lists. UpdateFrame must be called when the frame changes, so that existing tools
 * and those created later share the new frame. Rotation and flip are reported as none and ignore
 * assignments. Dispose marks the object as disposed once, through Clear.
 */
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.SegmentationTools
{
    public partial class SegmentationTools : Valvobex.Cronos.IR.Formats.ISegmentationTools, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// This frame is given to each new magic wand. It is null after the parameterless
        /// constructor until UpdateFrame sets it.
        /// </summary>
        private IFrame _frame;
        private List<IMagicWand> _magicWand;
        private List<IMagneticLasso> _magneticLasso;

        public SegmentationTools(IFrame frame)
        {
            _disposed = false;
            _frame = frame;
            _magicWand = new List<IMagicWand>();
            _magneticLasso = new List<IMagneticLasso>();
        }

        public SegmentationTools()
        {
            _disposed = false;
            _frame = null;
            _magicWand = new List<IMagicWand>();
            _magneticLasso = new List<IMagneticLasso>();
        }

        /// <summary>
        /// Reached only from Dispose(true). Clear(true) runs before finalization is suppressed.
        /// </summary>
        void DisposeManaged()
        {
            Clear(true);
            GC.SuppressFinalize(this);
        }

        void DisposeUnmanaged()
        {
            Clear(false);
        }

        /// <summary>
        /// Returns the live list, so any items callers add or remove are included in Update and
        /// UpdateFrame.
        /// </summary>
        public virtual List<IMagicWand> MagicWands
        {
            get
            {
                return _magicWand;
            }
        }

        public virtual List<IMagneticLasso> MagneticLassos
        {
            get
            {
                return _magneticLasso;
            }
        }

        /// <summary>
        /// Always reports null, and any assigned value is discarded.
        /// </summary>
        public virtual RotateFlipType? Rotate
        {
            get
            {
                RotateFlipType? _tmp; 
                _tmp = null;
                return _tmp;
            }
            set
            { }
        }

        public virtual MirrorMode Flip
        {
            get
            {
                return MirrorMode.None;
            }
            set
            { }
        }

        public virtual IMagicWand AddMagicWand(string name)
        {
            IMagicWand m;
            // The wand gets the frame that is current at creation. Later frame changes reach it
            // only through UpdateFrame.
            m = new MagicWand(name, _frame);
            _magicWand.Add(m);
            return m;
        }

        public virtual IMagicWand AddMagicWand()
        {
            IMagicWand m;
            m = new MagicWand(_frame);
            _magicWand.Add(m);
            return m;
        }

        public virtual IMagneticLasso AddMagneticLasso(string name)
        {
            return null;
        }

        public virtual IMagneticLasso AddMagneticLasso()
        {
            return null;
        }

        public virtual void Update()
        {
            int i;
            i = 0;
            // The count check ahead of the do-while makes it behave like a for loop, so an empty
            // list runs no iteration. Count is read again after each wand.
            if (0 < _magicWand.Count)
            {
                do
                {
                    _magicWand[i].Update();

                    i = i + 1;
                }
                while (i < _magicWand.Count);
            }
            i = 0;
            if (0 < _magneticLasso.Count)
            {
                do
                {
                    _magneticLasso[i].Update();

                    i = i + 1;
                }
                while (i < _magneticLasso.Count);
            }
        }

        public virtual void UpdateFrame(IFrame frame)
        {
            int i;
            i = 0;
            if (0 < _magicWand.Count)
            {
                do
                {
                    // Existing tools are switched first. The field is updated afterwards, so wands
                    // added later also use the new frame.
                    _magicWand[i].Frame = frame;

                    i = i + 1;
                }
                while (i < _magicWand.Count);
            }
            i = 0;
            if (0 < _magneticLasso.Count)
            {
                do
                {
                    _magneticLasso[i].Frame = frame;

                    i = i + 1;
                }
                while (i < _magneticLasso.Count);
            }
            _frame = frame;
        }

        public virtual void ResetRotation()
        {

        }

        protected void Clear([MarshalAs(UnmanagedType.U1)] 
bool disposing)
        {
            // The flag lets Clear take effect only once. Later calls, with either argument, do
            // nothing.
            if (!_disposed)
            {
                try
                {
                }
                finally
                {
                    _disposed = true;
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // True goes through DisposeManaged, which also suppresses finalization. False only
            // clears.
            if (disposing)
            {
                DisposeManaged();
                return;
            }
            DisposeUnmanaged();
        }

        // Summary:
        //     Releases open handles
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
