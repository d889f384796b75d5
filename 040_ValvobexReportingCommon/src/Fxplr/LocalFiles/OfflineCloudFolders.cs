/*
 * Names four cloud storage services as enum values, in declaration order starting at zero.
 */
namespace Valvobex.Reporting.Common.Fxplr.LocalFiles
{
    public enum OfflineCloudFolders
    {
        OneDrive,
        GoogleDrive,
        DropBox,
        BoxSync
    }
}
