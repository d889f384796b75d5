namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// An object whose name is shown as the label of its fields.
    /// </summary>
    public interface INameAsLabel
    {
        string Name { get; }
    }
}
