using Prism.Mvvm;

namespace Valvobex.Shell.Modules
{
    /// <summary>
    /// View model of the upgrade view; the repo gives it no members.
    /// </summary>
    public class UpgradeViewModel : BindableBase
    {
    }
}
