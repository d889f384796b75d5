using System;
using System.Runtime.ExceptionServices;
using System.Drawing.Imaging;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.SegmentationTools
{
    /// <summary>
    /// Magic Wand Tool.
    /// Initialized with a rectile selection, creates a mask toru keep the similar pixels that have a 
    /// value within a specified tolerance of a given color value or a neighbour pixel.
    /// </summary>
    public partial class MagicWand : Segmentation, IMagicWand
    {
        /// <summary>
        /// Tolerance level for the magic wand, ranges from 0.0f to 1.0f
        /// Percent of the allocated temperature range: _spanTemps = _maxTemps - _minTemps
        /// </summary>
        private float _toleranceLevel;

        /// <summary>
        /// Gets the tolerance level
        /// </summary>
        public virtual float ToleranceLevel { get { return _toleranceLevel; } set { _toleranceLevel = value; } }

        /// <summary>
        /// Lets a native access violation raised while deleting the wand reach this handler instead
        /// of ending the process unseen.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                try
                {
                    // The native wand is released before base cleanup, and the finally makes sure
                    // the base runs even if the delete throws.
                    DeleteMagicWand();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
                base.Dispose(disposing);
        }

    }
}
