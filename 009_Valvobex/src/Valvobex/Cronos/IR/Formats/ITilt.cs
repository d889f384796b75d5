namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>A transform that can record the original pan of a frame.</summary>
    public interface ITilt
    {
        void SetOrgPan(IFrame frame);
    }
}
