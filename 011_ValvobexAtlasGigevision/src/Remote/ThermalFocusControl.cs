using System;

namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Set of commands that are specific to lenses and their focus control.
    /// </summary>
    public class ThermalFocusControl
    {
        public GigeVisionRemoteControl Remote { get; }

        internal ThermalFocusControl(GigeVisionRemoteControl remote)
        {
            Remote = remote;
        }

        /// <summary>
        /// Try to get current focus position, indexed in the native resolution of the lens.
        /// </summary>
        /// <param name="position">The current position</param>
        /// <returns>Error code of the request.</returns>
        public GigeVisionError GetPosition(out int position)
        {
            // The position is in lens-native steps, so its range depends on the fitted lens.
            return Remote.GetInteger("FocusPos", out position);
        }

        /// <summary>
        /// Set the current focus position, indexed in the native resolution of the lens.
        /// </summary>
        public GigeVisionError SetPosition(int value)
        {
            return Remote.SetInteger("FocusPos", value);
        }

        /// <summary>
        /// Set the current focus distance in meters.
        /// </summary>
        public GigeVisionError SetDistance(float meters)
        {
            // Distance is in meters, while SetPosition uses lens-native steps.
            return Remote.SetFloat("FocusDistance", meters);
        }

        /// <summary>
        /// Try to get current focus distance in meters.
        /// </summary>
        public GigeVisionError GetDistance(out float distanceInMeters)
        {
            return Remote.GetFloat("FocusDistance", out distanceInMeters);
        }

        /// <summary>
        /// Try to set the focus speed, 0 (slowest) - 100 (fastest)
        /// </summary>
        public GigeVisionError SetSpeed(int speed)
        {
            // Values outside 0 to 100 throw instead of returning an error code, so callers must
            // catch or validate beforehand.
            if (speed < 0 || speed > 100)
            {
                // Both bounds are inclusive, so 0 and 100 are accepted.
                throw new InvalidOperationException("Range needs to be between 0 - 100.");
            }

            return Remote.SetInteger("FocusSpeed", speed);
        }

        /// <summary>
        /// Try to get the focus speed, 0 (slowest) - 100 (fastest).
        /// </summary>
        public GigeVisionError GetSpeed(out int speed)
        {
            return Remote.GetInteger("FocusSpeed", out speed);
        }

        /// <summary>
        /// Change direction of focus.
        /// </summary>
        public GigeVisionError SetFocusDirection(FocusDirection focusDirection)
        {
            return Remote.SetEnumAsInt("FocusDirection", (int)focusDirection);
        }

        /// <summary>
        /// Get focus direction
        /// </summary>
        public GigeVisionError GetFocusDirection(out FocusDirection focusDirection)
        {
            // The out value is cast even when the read fails, so check the returned error before
            // trusting the direction.
            var error = Remote.GetEnumAsInt("FocusDirection", out int i);
            focusDirection = (FocusDirection)i;
            return error;
        }


        /// <summary>
        /// Request that the optics auto focuses.
        /// </summary>
        public GigeVisionError AutoFocus()
        {
            // Only asks the optics to start focusing; the return value does not show that focusing
            // has finished.
            return Remote.ExecuteCommand("AutoFocus");
        }
    }
}
