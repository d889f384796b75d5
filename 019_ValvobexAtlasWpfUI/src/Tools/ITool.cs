namespace Valvobex.Atlas.Wpf.UI.Tools
{
    /// <summary>
    /// A viewer tool. Drawing tools (<see cref="IDrawingTool"/>) become the viewer's active tool; any other
    /// tool is added to the thermal image at once as the measurement it stands for.
    /// </summary>
    public interface ITool
    {
    }
}
