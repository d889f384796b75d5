namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces
{
    /// <summary>
    /// An entry found by the text written between brackets in a field expression.
    /// </summary>
    public interface IWithTextIndex
    {
        string TextIndex { get; }

        string TitleIndex { get; }
    }
}
