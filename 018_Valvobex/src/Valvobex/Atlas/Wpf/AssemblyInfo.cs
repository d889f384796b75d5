using System.Runtime.CompilerServices;
using System.Windows;

// The default control styles live in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// Messenger.Instance, the TinyMessenger types and ThemeManager.CurrentTheme are used by these assemblies.
[assembly: InternalsVisibleTo("Valvobex.Atlas.Wpf.UI")]
[assembly: InternalsVisibleTo("Valvobex.Reporting.Common")]
[assembly: InternalsVisibleTo("Valvobex.Atlas.Wpf.Tests")]
