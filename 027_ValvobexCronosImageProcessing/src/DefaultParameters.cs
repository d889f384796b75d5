/*
 * Builds five shared Parameters presets once, in the static constructor, and exposes them through
 * read-only properties. The presets tighten from course to fine-tune, and the cam-tagged variants
 * allow larger distances and skip the sharpness check. Each property returns the same instance
 * every time, so setting a value on a returned preset changes it for every later caller.
 */
namespace Valvobex.Cronos.ImageProcessing
{
	public sealed class DefaultParameters
	{
		static private Parameters course;
		static private Parameters medium;
		static private Parameters mediumWithCamTaggedTransformation;
		static private Parameters fineTune;
		static private Parameters fineTuneWithCamTaggedTransformation;

		private DefaultParameters()
		{
		}

		static DefaultParameters()
		{
			course = new Parameters();
			course.MaxDistance = 2f;
			course.MaxGoldenDistance = 0.4f;
			// With float.MaxValue, any normal outlier ratio passes the ratio test in
			// ThresholdResult, so only the distance limits decide.
			course.MaxOutlierRatio = float.MaxValue;
			course.MinPeakSharpnessValid = false;

			medium = new Parameters();
			medium.MaxDistance = 1f;
			medium.MaxGoldenDistance = 0.2f;
			medium.MaxOutlierRatio = 0.3f;
			medium.MinPeakSharpnessValid = false;

			mediumWithCamTaggedTransformation = new Parameters();
			mediumWithCamTaggedTransformation.MaxDistance = 2f;
			mediumWithCamTaggedTransformation.MaxGoldenDistance = 0.4f;
			mediumWithCamTaggedTransformation.MaxOutlierRatio = 0.3f;
			mediumWithCamTaggedTransformation.MinPeakSharpnessValid = false;

			fineTune = new Parameters();
			fineTune.MaxDistance = 0.4f;
			fineTune.MaxGoldenDistance = 0.1f;
			fineTune.MaxOutlierRatio = 0.2f;
            // Only this preset turns the sharpness check on, so ThresholdResult rejects any peak
            // sharpness of 1.0 or lower before it looks at distances.
            fineTune.MinPeakSharpness = 1.0f;
            fineTune.MinPeakSharpnessValid = true;

			fineTuneWithCamTaggedTransformation = new Parameters();
			fineTuneWithCamTaggedTransformation.MaxDistance = 0.4f;
			fineTuneWithCamTaggedTransformation.MaxGoldenDistance = 0.2f;
			fineTuneWithCamTaggedTransformation.MaxOutlierRatio = 0.2f;
			fineTuneWithCamTaggedTransformation.MinPeakSharpnessValid = false;
		}

		public static Parameters Course
		{
			get { return course; }
		}

		public static Parameters Medium
		{
			get { return medium; }
		}

		public static Parameters MediumCamTagged
		{
			get { return mediumWithCamTaggedTransformation; }
		}

		public static Parameters FineTune
		{
			get { return fineTune; }
		}

		public static Parameters FineTuneCamTagged
		{
			get { return fineTuneWithCamTaggedTransformation; }
		}
	}
}
