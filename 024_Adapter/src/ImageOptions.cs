/*
 * Groups image display options in public fields, including scale, size, edge offsets, value
 * limits, point arrays, spacing, and image and color modes, with no checks.
 */
using System.Drawing;
using Valvobex.Cronos.IR.Formats;


public class ImageOptions
{
    public double Scale;

    public int Width;

    public int Height;

    public int Left;

    public int Top;

    public int Right;

    public int Bottom;

    public bool IsEnabled;

    public bool IsVisible;

    public double MinValue;

    public double MaxValue;

    public Point[] ClipPoints;

    public Point[] ExtentPoints;

    public int Margin;

    public int Padding;

    public ImageMode Mode;

    public ColorMode ColorMode;
}
