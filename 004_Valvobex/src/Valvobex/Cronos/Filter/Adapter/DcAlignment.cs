namespace Valvobex.Cronos.Filter.Adapter
{
    using Valvobex.Cronos.ImageProcessing;


    /// <summary>
    /// Empty type; it has no members, so it holds no alignment state.
    /// </summary>
    public class DcAlignment
    {
    }
}
