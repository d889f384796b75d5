using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using Valvobex.Cronos.IR.Formats;
using ATS.Format.Utilities;

namespace Valvobex.Cronos.SegmentationTools
{
    /// <summary>
    /// A magic wand can be used for creating segmentations, and allows changing the tolerance level.
    /// </summary>
    public class MagicWand : Segmentation, IMagicWand
    {
        /// <summary>
        /// Gets the tolerance level.
        /// </summary>
        /// <value>The tolerance level.</value>
        /// <remarks>The tolerance level must be between MinToleranceLevel and MaxToleranceLevel.</remarks> 
        public virtual float ToleranceLevel
        {
            get { return _toleranceLevel; }
            set { _toleranceLevel = value; }
        }

        /// <summary>
        /// Releases managed and unmanaged resources.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2004:RemoveCallsToGCKeepAlive")]
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // CA2004 is violated, but the call GC.KeepAlive(this) has been removed since we are now about to dispose.
            if (disposing)
            {
                try
                {
                    // The finalizer is suppressed first, inside try, so that base.Dispose(true) in
                    // the finally block still runs if this call throws.
                    GC.SuppressFinalize(this);
                }
                finally
                {
                    // The base class does the actual release of managed and unmanaged resources.
                    base.Dispose(true);
                }
            }
            else
            {
                // This is the finalizer path. Passing false tells the base class not to touch
                // managed objects, which may already have been finalized.
                base.Dispose(false);
            }
        }
    }
}
