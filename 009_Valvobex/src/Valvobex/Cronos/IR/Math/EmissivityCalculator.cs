namespace Valvobex.Cronos.IR.Math
{

	/// <summary>
	/// Provides a utility class to support the Cronos/Prism system's calculation of emissivity
	/// </summary>
	public static class EmissivityCalculator
	{
		#region Methods

		/// <summary>
		/// Calculates an emissivity.
		/// </summary>
		///
		/// <param name="radiationMeasured">The radiation measured. Assumed to be > ambient for accurate results.</param>
		/// <param name="emissivityMeasured">The emissivity measured.</param>
		/// <param name="radiationKnown">The radiation known. Assumed to be > ambient for accurate results.</param>
		/// <param name="radiationAmbient">The radiation ambient. Assumed to be lower than the other radiation values.</param>
		///
		/// <returns>The calculated emissivity.</returns>
		public static double CalculateEmissivityFromReferenceRadiation(
			double radiationMeasured,
			double emissivityMeasured,
			double radiationKnown,
			double radiationAmbient)
		{
			// Make sure that our assumptions and parameters are:
			//   a) Measured and known are on same side of ambient.
			if (System.Math.Sign(radiationMeasured - radiationAmbient) != System.Math.Sign(radiationKnown - radiationAmbient))
			{
				throw new System.ArgumentException("Measured and known values are on different sides of ambient value.");
			}

			// The measured emissivity is scaled by the ratio of the radiation above ambient. For
			// example 0.9 × (50 − 10)/(90 − 10) gives 0.45.
			double result = emissivityMeasured * (radiationMeasured - radiationAmbient) / (radiationKnown - radiationAmbient);

			// The result is clamped to the range 0.01 to 1.0. A NaN fails both tests and is
			// returned unchanged.
			if (result < 0.01)
			{
				result = 0.01;
			}
			else if (result > 1.0)
			{
				result = 1.0;
			}

			return result;
		}
		#endregion
	}
}
