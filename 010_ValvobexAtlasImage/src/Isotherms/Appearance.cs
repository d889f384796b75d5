namespace Valvobex.Atlas.Image.Isotherms
{
    /// <summary>
    /// Describes how an isotherm is presented visually in the user interface.
	/// </summary>
	public enum Appearance
	{
		/// <summary>
		/// A solid color (contrast color).
		/// </summary>
		Solid,

		/// <summary>
		/// A color contrast color) on top of the image (not supported for measurement functions).
		/// </summary>
		Contrast,

		/// <summary>
		/// A solid color (palette color), based on the range of an isotherm.
		/// </summary>
		Palette,

		/// <summary>
		/// Linked to the scale.
		/// </summary>
		Linked,

		/// <summary>
		/// Linked to the scale, color based on the Y-value.
		/// </summary>
		FollowY

    }
}
