namespace Valvobex.Cronos.IR
{
    /// <summary>
    /// Default value is Rotate90, not "no rotation".
    /// </summary>
    public enum RotateFlipType
    {
        Rotate90,
        Rotate180,
        Rotate270,
        FlipX,
        FlipY
    }
}
