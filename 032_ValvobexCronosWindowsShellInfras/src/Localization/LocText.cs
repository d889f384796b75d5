/*
 * Binds WPF properties to localized strings through one shared indexer source. SetBinding binds
 * the property one-way to the path "[key]" on the static Texts object, whose indexer looks the key
 * up in ShellLocalization for the current UI culture. Refresh raises a change for the indexer, so
 * every binding made this way reads its text again.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valvobex.Cronos.Windows.Shell.Infrastructure.Localization
{
    /// <summary>
    /// Binds an element's property to the text of a ShellLocalization key; the text follows language changes.
    /// </summary>
    public class LocText
    {
        /// <summary>
        /// One instance for all bindings, so a single Refresh reaches each bound text.
        /// </summary>
        private static readonly Texts Source = new Texts();

        private readonly string _key;

        public LocText(string key)
        {
            _key = key;
        }

        public void SetBinding(DependencyObject target, DependencyProperty property)
        {
            BindingOperations.SetBinding(target, property,
                new Binding($"[{_key}]") { Source = Source, Mode = BindingMode.OneWay });
        }

        public static string GetString(string key)
        {
            return ShellLocalization.ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
        }

        /// <summary>Tells every bound text to read its value again.</summary>
        internal static void Refresh()
        {
            Source.Refresh();
        }

        private sealed class Texts : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public string this[string key] => GetString(key);

            public void Refresh()
            {
                // Binding.IndexerName marks every indexed path as changed at once, whatever its
                // key.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Binding.IndexerName));
            }
        }
    }
}
