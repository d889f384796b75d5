/*
 * Static helpers that round half away from zero, convert between degrees and radians, and test a
 * result against a Parameters preset.
 */
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.ImageProcessing
{
	public sealed class Utilities
	{
		static public int Round(float value)
		{
			int rounded;

			// The int cast truncates toward zero, so adding or subtracting 0.5 by sign rounds half
			// away from zero: 2.5f gives 3, and -2.5f gives -3.
			if (value >= 0f)
				rounded = (int)(value + 0.5f);
			else
				rounded = (int)(value - 0.5f);

			return rounded;
		}

		static public int Round(double value)
		{
			int rounded;

			if (value >= 0)
				rounded = (int)(value + 0.5);
			else
				rounded = (int)(value - 0.5);

			return rounded;
		}

		static public double DegreeToRadians(double degree)
		{
			return (degree * (Math.PI / 180.0d));
		}

		static public double RadiansToDegree(double radians)
		{
			return (radians * (180.0d / Math.PI));
		}

		// Marshalled as a single byte for native callers
		[return: MarshalAs(UnmanagedType.U1)]
        static public bool ThresholdResult(float dist, float outlierRatio, float peakSharpness, Parameters parameters)
        {
            // A failed sharpness check rejects the result even when its distance would pass the
            // golden limit.
            if (parameters.MinPeakSharpnessValid == true)
                if (peakSharpness <= parameters.MinPeakSharpness)
                    return false;

			// With FineTune, a distance of 0.05 is accepted whatever its outlier ratio, 0.3 passes
			// only if the ratio is below 0.2, and 0.4 is rejected.
			if (dist < parameters.MaxGoldenDistance)
                return true;

            return ((dist < parameters.MaxDistance) &&
                    (outlierRatio < parameters.MaxOutlierRatio));
        }

        private Utilities()
        {
        }
    }
}
