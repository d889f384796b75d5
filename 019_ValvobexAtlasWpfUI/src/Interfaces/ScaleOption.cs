namespace Valvobex.Atlas.Wpf.UI.Interfaces
{
    /// <summary>
    /// A choice of profile chart scale with the title shown for it.
    /// </summary>
    public class ScaleOption
    {
        public string Title { get; set; }

        public ProfileScaleOptions Option { get; set; }
    }
}
