/*
 * Holds the limits that Utilities.ThresholdResult uses to accept or reject a result, plus two
 * fixed sizing values. A new instance has zero distance and ratio limits, so ThresholdResult
 * rejects every non-negative distance until the limits are set.
 */
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.ImageProcessing
{
	public class Parameters
	{
		/// <summary>
		/// These two fields have no setter, so every instance keeps 30 and 8.
		/// </summary>
		private int minDownsampleSize = 30;
		private int scaleDownFactor = 8;
		private float maxGoldenDistance;
		private float maxDistance;
		private float maxOutlierRatio;
		private float minPeakSharpness;
		private bool minPeakSharpnessValid;

		public Parameters()
		{
		}

		public int MinDownsampleSize
		{
			get { return minDownsampleSize; }
		}

		public int ScaleDownFactor
		{
			get { return scaleDownFactor; }
		}

		public float MaxGoldenDistance
		{
			get { return maxGoldenDistance; }
			set { maxGoldenDistance = value; }
		}

		public float MaxDistance
		{
			get { return maxDistance; }
			set { maxDistance = value; }
		}

		public float MaxOutlierRatio
		{
			get { return maxOutlierRatio; }
			set { maxOutlierRatio = value; }
		}

        /// <summary>
        /// Ignored unless MinPeakSharpnessValid is true.
        /// </summary>
        public float MinPeakSharpness
        {
            get { return minPeakSharpness; }
            set { minPeakSharpness = value; }
        }

		// Marshalled as a single byte for native callers
        public bool MinPeakSharpnessValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return minPeakSharpnessValid; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { minPeakSharpnessValid = value; }
        }

	}
}
