using System;
using System.Collections.Generic;

using System.Xml.XPath;

using Valvobex.Cronos.IR.Formats;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.IR.SegmentationTools
{
    /// <summary>
    /// A class that keeps track of the various segmentation regions in this
    /// frame
    /// </summary>
    public class SegmentationTools : ISegmentationTools, IDisposable
    {
        #region Private Fields

        private bool disposed = false;

        private IFrame _frame = null;

        private List<IMagicWand> _magicWands = new List<IMagicWand>();

        private List<IMagneticLasso> _magneticLassos = new List<IMagneticLasso>();

        #endregion Private Fields

        #region Constructors

        public SegmentationTools(IFrame frame)
        {
            _frame = frame;
        }

        /// <summary>
        /// The frame stays null until UpdateFrame is called, so wands added before then are created
        /// with a null frame.
        /// </summary>
        public SegmentationTools()
        {
        }

        #endregion Constructors

        #region ISegmentationTools Members

        /// <summary>
        /// Gets the list of magic wand sections in this segmentation class.
        /// Magic Wands are areas of an image chosen by clicking and they select
        /// the pixels with a close color value.
        /// </summary>
        public virtual List<IMagicWand> MagicWands
        {
            // The live list is returned, not a copy, so entries a caller adds or removes here
            // change what Update and UpdateFrame visit.
            get { return _magicWands; }
        }

        /// <summary>
        /// Gets the list of magnetic lasso sections in this segmentation class.
        /// Lassos track the outline of an object through the use of a mouse so
        /// it returns the values between the mouse clicks.
        /// </summary>
        public virtual List<IMagneticLasso> MagneticLassos
        {
            get { return _magneticLassos; }
        }

        /// <summary>
        /// Gets or sets the rotation of this frame.
        /// <value>[Nullable] Always null; setting the rotation has no
        /// effect.</value>
        /// </summary>
        public virtual RotateFlipType? Rotate
        {
            get { return null; }
            set { }

        }

        /// <summary>
        /// Sets the mirror of this frame.  Setting the mirror has no effect.
        /// </summary>
        public virtual MirrorMode Flip
        {
            set { }

        }

        /// <summary>
        /// Adds a magic wand section with the specified name.
        /// </summary>
        /// <param name="name">The name of the wand section</param>
        /// <returns>the added IMagicWand that was created</returns>
        public virtual IMagicWand AddMagicWand(string name)
        {
            IMagicWand magicWand = null;

            // The wand is built on the frame held at this moment; it is not tied to later frames
            // unless UpdateFrame reassigns them.
            magicWand = new MagicWand(name, _frame);
            _magicWands.Add(magicWand);

            return magicWand;
        }

        /// <summary>
        /// Adds a magic wand section to this segmentation.  Magic Wand's are
        /// sections of the image computed from a start and end point the pixels
        /// with a similar value are then segmented and high-lighted.
        /// </summary>
        /// <returns>the added IMagicWand that was created</returns>
        public virtual IMagicWand AddMagicWand()
        {
            IMagicWand magicWand = null;

            magicWand = new MagicWand(_frame);
            _magicWands.Add(magicWand);

            return magicWand;
        }

        /// <summary>
        /// Magnetic lasso sections are not supported; nothing is added.
        /// </summary>
        /// <param name="name">The name of the lasso section</param>
        /// <returns>Always null</returns>
        public virtual IMagneticLasso AddMagneticLasso(string name)
        {
            IMagneticLasso lasso = null;

            return lasso;
        }

        /// <summary>
        /// Magnetic lasso sections are not supported; nothing is added.
        /// </summary>
        /// <returns>Always null</returns>
        public virtual IMagneticLasso AddMagneticLasso()
        {
            IMagneticLasso lasso = null;

            return lasso;
        }

        /// <summary>
        /// Updates the segmentation sections in this class.
        /// </summary>
        public virtual void Update()
        {
            // Each wand must also implement IMeasurement; an element that does not makes this cast
            // throw InvalidCastException and stops the remaining updates.
            for (int i = 0; i < _magicWands.Count; i++)
            {
                ((IMeasurement)_magicWands[i]).Update();
            }

            // AddMagneticLasso never adds anything, so only entries a caller puts into
            // MagneticLassos directly are visited here.
            for (int i = 0; i < _magneticLassos.Count; i++)
            {
                ((IMeasurement)_magneticLassos[i]).Update();
            }
        }

        /// <summary>
        /// This method updates the frame of all the measurements.
        /// </summary>
        /// <param name="frame">The new frame.</param>
        public virtual void UpdateFrame(IFrame frame)
        {
            // Each region must also implement ISegmentation for this cast to succeed; a failing
            // cast leaves earlier regions on the new frame and later ones on the old.
            for (int i = 0; i < _magicWands.Count; i++)
            {
                ((ISegmentation)_magicWands[i]).Frame = frame;
            }

            for (int i = 0; i < _magneticLassos.Count; i++)
            {
                ((ISegmentation)_magneticLassos[i]).Frame = frame;
            }

            // The frame is stored only after every region has been moved, so wands added later
            // through AddMagicWand are built on this new frame as well.
            _frame = frame;
        }

        /// <summary>
        /// Resets the flip and rotation values.  There is nothing to reset.
        /// </summary>
        public virtual void ResetRotation()
        { }

        #endregion ISegmentationTools Members

        #region IDisposable Members

        private void Destruct()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void Release()
        {
            Dispose(false);
        }

        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The flag makes repeated disposal a no-op; only the first call changes state.
            if (!disposed)
            {
                disposed = true;
            }
        }

        /// <summary>
        /// True routes to Destruct, which also suppresses finalization; false routes to Release,
        /// which only marks the object disposed.
        /// </summary>
        protected virtual void Finalize([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Destruct();
            }
            else
            {
                Release();
            }

        }
        /// <summary>
        /// Runs Finalize(true), which goes through Destruct to Dispose(true) and already suppresses
        /// finalization, so the second suppression here has no further effect.
        /// </summary>
        public void Dispose()
        {
            Finalize(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members
    }
}
