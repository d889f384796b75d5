/*
 * Lists five drawing tools: Pointer, Spot, Rectangle, Ellipse and Line.
 */
namespace Valvobex.Atlas.Wpf.UI.ImageControl
{
    public enum DrawingTool
    {
        Pointer,
        Spot,
        Rectangle,
        Ellipse,
        Line
    }
}
