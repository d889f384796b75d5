namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// The load settings a format shares with the frames it makes; everything is loaded unless
    /// the caller filters.
    /// </summary>
    internal class CommonFrameSettings : ICommonFrameSettings
    {
        private LoadParameters _loadParameters = LoadParameters.All;

        public virtual LoadParameters LoadParameters
        {
            get { return _loadParameters; }
            set { _loadParameters = value; }
        }
    }
}
