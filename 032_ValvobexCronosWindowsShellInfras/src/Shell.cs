using Prism.Commands;
using Unity;

namespace Valvobex.Cronos.Windows.Shell.Infrastructure
{
    /// <summary>
    /// Commands of the shell that modules register their handlers with.
    /// </summary>
    public static class ShellCommands
    {
        public static CompositeCommand OpenSettingsCommand { get; } = new CompositeCommand();
        public static CompositeCommand AboutUsCommand { get; } = new CompositeCommand();
        public static CompositeCommand HelpMenuCommand { get; } = new CompositeCommand();
    }

    /// <summary>
    /// Names of the shell's regions.
    /// </summary>
    public static class ShellRegionHelper
    {
        public const string HelpMenu = "HelpMenuRegion";
        public const string Settings = "SettingsRegion";
    }

    /// <summary>
    /// The shell's container, set by the shell at start.
    /// </summary>
    public static class Utilities
    {
        public static IUnityContainer Container { get; set; }
    }

    /// <summary>
    /// Marks the language settings view model.
    /// </summary>
    public interface ILanguageSettings
    {
    }
}
