/*
 * Builds a list of palette color samples by calling GetPaletteColorSample for a fixed run of
 * palette indices and collecting the results in call order.
 */
using System.Collections.Generic;
using System.Drawing;

using media = System.Windows.Media;

public partial class PaletteColors
{
    //Instance of unmanaged class
    private unsafe PaletteHandle* _paletteHandlerInstance;

    //Instance of unmanaged class
    private unsafe NativeImage* _imageProcKit;

    /// <summary>
    /// Each call returns a new list of seven colors, one for each index from 1 to 7 cast to
    /// PaletteIndex, in ascending order; index 0 is never requested.
    /// </summary>
    public List<media.Color> GetPalette()
    {
        List<media.Color> colorList = null;

        colorList = new List<media.Color>();

        media.Color color = GetPaletteColorSample((PaletteIndex)1);
        colorList.Add(color);

        color = GetPaletteColorSample((PaletteIndex)2);
        colorList.Add(color);

        color = GetPaletteColorSample((PaletteIndex)3);
        colorList.Add(color);

        color = GetPaletteColorSample((PaletteIndex)4);
        colorList.Add(color);

        color = GetPaletteColorSample((PaletteIndex)5);
        colorList.Add(color);

        color = GetPaletteColorSample((PaletteIndex)6);
        colorList.Add(color);

        color = GetPaletteColorSample((PaletteIndex)7);
        colorList.Add(color);

        return colorList;
    }
}
