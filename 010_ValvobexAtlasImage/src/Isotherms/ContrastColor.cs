namespace Valvobex.Atlas.Image.Isotherms
{
    /// <summary>
    /// Specifies the color of an isotherm.
    /// </summary>
    public enum ContrastColor
    {
        /// <summary>
        /// Red.
        /// </summary>
        Red,
        /// <summary>
        /// Blue.
        /// </summary>
        Blue,
        /// <summary>
        /// Green.
        /// </summary>
        Green,
        /// <summary>
        /// Yellow.
        /// </summary>
        Yellow,
        /// <summary>
        /// Cyan.
        /// </summary>
        Cyan,
        /// <summary>
        /// Magenta.
        /// </summary>
        Magenta,
        /// <summary>
        /// Grey.
        /// </summary>
        Grey,

        /// <summary>
        /// <para>Palette 1.</para>
        /// <para>Palette colors are interpolated by the isotherm range.</para>
        /// <para>Palette colors can be predefined using the <see cref="IThermalImage.PredefinedColor"/> property.</para>
        /// <para>Not supported by ResultInfra.</para>
        /// </summary>
        Palette1,
        /// <summary>
        /// <para>Palette 2.</para>
        /// <para>Palette colors are based on the isotherm range.</para>
        /// <para>Palette colors can be predefined using the <see cref="IThermalImage.PredefinedColor"/> property.</para>
        /// <para>Not supported by ResultInfra.</para>
        /// </summary>
        Palette2,
        /// <summary>
        /// Colors are based on the current scale and mapped accordingly.
        /// </summary>
        YCbCr,

        // Name used by other parts.
        Gray = Grey}
}
