/*
 * Launch tasks numbered from 1, so the default value 0 matches none of them.
 */
namespace Valvobex.Reporting.Common.ViewModels
{
    public enum LaunchTask
    {
        SearchForUpdate = 1,
        UpdateSoftware = 2
    }
}
