/*
 * Lists fixed folder locations; NotSet is first, so a default-initialized value means no location.
 */
namespace Valvobex.Reporting.Common.Fxplr.LocalFiles
{
    public enum PredefinedFolders
    {
        NotSet,
        Favorites,
        Recent,
        QuickAccess,
        Computer,
        Network,
        Cloud
    }
}
