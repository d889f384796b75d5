namespace Valvobex.Cronos.Windows.Shell.Modules.Shared
{
    public enum WebMenuItemType
    {
        ProductRegistration,
        UserManual,
        LatestNews
    }

    /// <summary>
    /// Header text key and address of a web menu item.
    /// </summary>
    public class WebMenuItemDetails
    {
        public string HeaderText { get; set; }
        public string Url { get; set; }
    }
}
