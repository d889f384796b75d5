namespace Valvobex.Atlas.DocXEngine.Targets
{
    /// <summary>
    /// An element that is a page break.
    /// </summary>
    public interface IDocPageBreak : IDocElement
    {
    }
}
