using Valvobex.Cronos.IR;
using System;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Holds information on a triggered image.
    /// </summary>
    public class TriggerData
    {
        #region Members ------------------------------------------------------
        private readonly IrsdkWrapper _image;

        private int _flags;

        private int _count;
        #endregion

        #region Construction -------------------------------------------------
        internal TriggerData(IrsdkWrapper image)
        {
            _image = image;
        }
        #endregion

        #region Methods ------------------------------------------------------

        /// <summary>
        /// Refresh current trigger settings by querying the underlying frame
        /// </summary>
        private void RefreshSettings()
        {
            // Frames that do not implement ITriggerSettings report flags and count as 0. IsValid
            // and IsTriggered then read false and Counter reads 0.
            Valvobex.Cronos.IR.Formats.ITriggerSettings frame = _image.Frame as Valvobex.Cronos.IR.Formats.ITriggerSettings;
            if (frame != null)
            {
                frame.TriggerSettings(out _flags, out _count);
            }
            else
            {
                _flags = _count = 0;
            }
        }
        #endregion

        #region Properties ---------------------------------------------------

        /// <summary>
        /// The validity of the trigger settings
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Every getter re-queries the frame, so nothing is cached between reads.
                RefreshSettings();
                TriggerFlags flags = (TriggerFlags)_flags;
                return flags.HasFlag(TriggerFlags.Valid);
            }
        }

        /// <summary>
        /// The frame counter of the trigger settings. Frame counter is 1-indexed and refers to the 
        /// frame counter of the IJPEG file (i.e. the first frame of the IJPEG would have a frame counter of 1).
        /// There is only ever one frame, having a frame count of 0, in an IR2 file.
        /// </summary>
        public Int32 Counter
        {
            get
            {
                RefreshSettings();
                return _count;
            }
        }

        /// <summary>
        /// Sets the triggered flag and frame counter on this <c>ThermalImage</c>. Will only have an impact on an IJPEG, since there
        /// is no meaningful way of setting any trigger data for an IR2 file.
        /// </summary>
        public Boolean IsTriggered
        {
            get
            {
                RefreshSettings();
                TriggerFlags flags = (TriggerFlags)_flags;
                return flags.HasFlag(TriggerFlags.Triggered);
            }
            set
            {
                // Like the getters, this setter reads the frame's current settings first.
                // On a frame without ITriggerSettings the set does nothing.
                Valvobex.Cronos.IR.Formats.ITriggerSettings frame = _image.Frame as Valvobex.Cronos.IR.Formats.ITriggerSettings;
                if (frame != null)
                {
                    frame.TriggerSettings(out _flags, out _count);
                    // Turning the trigger on with no counter uses 1, the first frame. Turning it
                    // off resets the counter to 0. Setting true while the counter is already above
                    // 0 keeps that counter.
                    if (value && _count == 0)
                    {
                        _count = 1;
                    }
                    else if (!value && _count > 0)
                    {
                        _count = 0;
                    }
                    // The triggered state is written as 1 or 0.
                    frame.SetTriggerData(value ? 1 : 0, _count);
                }
            }
        }

        /// <summary>
        /// Gets the raw <code>TriggerFlags</code> of the trigger settings
        /// </summary>
        public TriggerFlags Flags
        {
            get
            {
                RefreshSettings();
                return (TriggerFlags)_flags;
            }
        }

        #endregion
    }
}
