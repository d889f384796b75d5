using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Set of commands that are specific to thermal cameras
    /// </summary>
    public class ThermalCameraControl
    {
        public GigeVisionRemoteControl Remote { get; }

        internal ThermalCameraControl(GigeVisionRemoteControl remote)
        {
            Remote = remote;
        }

        /// <summary>
        /// Set dual FOV mode
        /// </summary>
        public GigeVisionError SetDualFOVMode(DualFOVMode dualFOVMode)
        {
            return Remote.SetEnumAsInt("CurrentFOV", (int)dualFOVMode);
        }

        /// <summary>
        /// Get dual FOV mode
        /// </summary>
        public GigeVisionError GetDualFOVMode(out DualFOVMode dualFOVMode)
        {
            // The out value is cast even when the read fails, so check the returned error before
            // trusting the mode.
            var error = Remote.GetEnumAsInt("CurrentFOV", out int value);
            dualFOVMode = (DualFOVMode)value;
            return error;
        }

        /// <summary>
        /// Query if Dual FOV is supported
        /// </summary>
        public GigeVisionError IsDualFOVSupported(out bool isSupported)
        {
            // The result is derived from the read value even when the read fails, so check the
            // returned error first.
            var error = Remote.GetInteger("CameraCapabilities", out int value);

            // Bit 8 of the capability mask; for example a value of 0x00000104 reports dual FOV as
            // supported.
            const int DualFOV = 0x00000100;
            if ((value & DualFOV) != 0)
            {
                isSupported = true;
            }
            else
            {
                isSupported = false;
            }

            return error;
        }

        /// <summary>
        /// Request that the camera performs a NUC calibration
        /// </summary>
        public GigeVisionError Nuc()
        {
            return Remote.ExecuteCommand("NUCAction");
        }

        /// <summary>
        /// Get the current NUC mode, automatic or manual
        /// </summary>
        public GigeVisionError GetNucMode(out NucMode nucMode)
        {
            var error = Remote.GetEnumAsInt("NUCMode", out int value);
            nucMode = (NucMode)value;
            return error;
        }

        /// <summary>
        /// Change between automatic or manual NUC mode
        /// </summary>
        public GigeVisionError SetNucMode(NucMode nucMode)
        {
            return Remote.SetEnumAsInt("NUCMode", (int)nucMode);
        }

        /// <summary>
        /// Get camera temperature ranges/cases
        /// </summary>
        public GigeVisionError GetTemperatureRanges(out List<TemperatureRange> ranges)
        {
            // The list is always created, so callers get an empty list rather than null when the
            // count read fails or is zero.
            ranges = new List<TemperatureRange>();
            
            var error = Remote.GetInteger("NumCases", out int numberOfCases);
            if (error == GigeVisionError.OK)
            {
                // Each case is selected through QueryCase first; the QueryCase* reads that follow
                // describe whichever case is currently selected, so this order must be kept.
                for (int i = 0; i < numberOfCases; i++)
                {
                    bool isEnabled = false; // pretending it's disabled if can't get proper response below
                    error = Remote.SetInteger("QueryCase", i);
                    if (error == GigeVisionError.OK)
                    {
                        error = Remote.GetBoolean("QueryCaseEnabled", out isEnabled);
                    }

                    // A case that fails to select or read is skipped, and the error is kept so the
                    // last failure can surface in the return value.
                    if (error == GigeVisionError.OK && isEnabled)
                    {
                        // The high limit is only read when the low limit was read successfully.
                        error = Remote.GetFloat("QueryCaseLowLimit", out float min);
                        float max = 0;
                        if (error == GigeVisionError.OK)
                        {
                            error = Remote.GetFloat("QueryCaseHighLimit", out max);
                        }
                        if (error == GigeVisionError.OK)
                        {
                            ranges.Add(new TemperatureRange
                            {
                                Min = min,
                                Max = max,
                                Index = i,
                            });
                        }
                    }
                }
            }

            // Returns the status of the last call made, so an earlier failed case may be reported
            // as OK if a later case succeeded.
            return error;
        }

        /// <summary>
        /// Get the currently selected temperature 
        /// </summary>
        public GigeVisionError GetSelectedTemperatureIndex(out int selectedIndex)
        {
            return Remote.GetInteger("CurrentCase", out selectedIndex);
        }

        /// <summary>
        /// Change camera's temperature range 
        /// </summary>
        public Task<GigeVisionError> SelectTemperatureRange(TemperatureRange range)
        {
            // Only Index is sent; Min and Max are not checked against the camera.
            return SelectTemperatureRange(range.Index);
        }

        /// <summary>
        /// Change camera's temperature range 
        /// </summary>
        public async Task<GigeVisionError> SelectTemperatureRange(int index)
        {
            // The case is set on the calling thread; the wait that follows does not block it.
            var tcs = new TaskCompletionSource<GigeVisionError>();
            var result = Remote.SetInteger("CurrentCase", index);

            // After changing range it can take a while before RBFO table will be returned for the new 
            // temperature regime.
            if (result == GigeVisionError.OK)
            {
                await Task.Delay(5000);
            }
            // The RBFO table is refreshed even if setting CurrentCase failed.
            Remote.Camera.GetSpinnakerWrapper().UpdateRbfo();
            tcs.SetResult(result);

            return await tcs.Task;
        }
    }
}
