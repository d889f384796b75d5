using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Valvobex.Atlas.Wpf.Themes;

namespace Valvobex.Atlas.Wpf
{
    /// <summary>
    ///     The ThemeManager class keeps the registered themes and applies the <see cref="ITheme" /> whose name is
    ///     set through the attached <see cref="ThemeProperty" /> at runtime.
    /// </summary>
    public static class ThemeManager
    {
        /// <summary>
        ///     The registered themes, keyed by their type.
        /// </summary>
        private static readonly Dictionary<Type, ITheme> _themes = new Dictionary<Type, ITheme>();

        /// <summary>
        ///     Extensions are images, colors, etc that are relative to a specific theme.
        /// </summary>
        private static readonly Dictionary<Type, ResourceDictionary> ThemeExtensions =
            new Dictionary<Type, ResourceDictionary>();

        /// <summary>
        ///     The Theme dependency property
        /// </summary>
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme",
                                                typeof (string),
                                                typeof (ThemeManager),
                                                new FrameworkPropertyMetadata(
                                                    string.Empty,
                                                    FrameworkPropertyMetadataOptions.Inherits,
                                                    OnThemeChanged));


        /// <summary>
        ///     Initializes static members of the <see cref="ThemeManager" /> class.
        /// </summary>
        static ThemeManager()
        {
            // CurrentTheme must exist before ApplyTheme, which copies property values into it.
            CurrentTheme = new BindableTheme();


            // add the default themes

            AddTheme(new DarkPrecision());
            // Registration order matters: the constructor selects by position, so the second theme
            // added becomes the default.
            AddTheme(new LightPrecision());

            // set the default theme to light
            ApplyTheme(_themes.ElementAt(1).Value);
        }

        /// <summary>
        ///     Gets the names of all registered themes.
        /// </summary>
        public static IEnumerable<string> Themes
        {
            get
            {
                var themes = _themes.Values;
                // Returned as a copied list, so callers cannot observe later AddTheme calls
                // through it.
                return themes.Select(t => t.Name).ToList();
            }
        }

        /// <summary>
        ///     Gets the current <see cref="BindableTheme" />.
        /// </summary>
        internal static BindableTheme CurrentTheme { get; private set; }

        /// <summary>
        ///     Gets the current <see cref="BindableThemeExtension" />.
        /// </summary>
        internal static BindableThemeExtension CurrentThemeExtension { get; private set; }


        /// <summary>
        ///     Attached dependency property getter method for <see cref="ThemeProperty" />
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static string GetTheme(DependencyObject d)
        {
            return (string) d.GetValue(ThemeProperty);
        }

        /// <summary>
        ///     Attached dependency property setter method for <see cref="ThemeProperty" />
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetTheme(DependencyObject d, string value)
        {
            d.SetValue(ThemeProperty, value);
        }

        /// <summary>
        ///     When the <see cref="ThemeProperty" /> is changed, apply the new Theme
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnThemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var path = e.NewValue as string;

            // Empty or null values are ignored, so clearing the attached property keeps the
            // current theme instead of throwing.
            if (!string.IsNullOrEmpty(path))
                ApplyTheme(path);
        }

        /// <summary>
        ///     Gets the <see cref="ITheme" /> from a string name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static ITheme GetThemeFromName(string name)
        {
            // Lookup is by exact, case-sensitive name; with duplicate names across types the first
            // registered wins.
            return _themes.Values.FirstOrDefault(t => t.Name == name);
        }

        /// <summary>
        ///     Gets the <see cref="ResourceDictionary" /> extension for the current <see cref="ITheme" />
        /// </summary>
        /// <returns></returns>
        internal static ResourceDictionary GetExtensionForCurrentTheme()
        {
            // Looked up by name because CurrentTheme holds copied values, not the theme object;
            // its type is what keys the extensions.
            var theme = GetThemeFromName(CurrentTheme.Name);

            if (theme == null) return null;

            return GetExtensionForTheme(theme.GetType());
        }

        /// <summary>
        ///     Gets the <see cref="ResourceDictionary" /> for the extension.
        /// </summary>
        /// <param name="themeType">Type of the theme.</param>
        /// <returns></returns>
        private static ResourceDictionary GetExtensionForTheme(Type themeType)
        {
            // The emptiness check only short-circuits; TryGetValue alone gives the same null
            // result.
            if (ThemeExtensions == null || ThemeExtensions.Count < 1)
                return null;

            ResourceDictionary dict;

            if (!ThemeExtensions.TryGetValue(themeType, out dict))
                return null;

            return dict;
        }

        /// <summary>
        ///     Will add any ResourceDictionary <paramref name="extension" /> that will be used on a specific Theme
        /// </summary>
        /// <typeparam name="TTheme">The type of the theme.</typeparam>
        /// <param name="extension">The extension.</param>
        /// <exception cref="NotSupportedException"></exception>
        public static void RegisterThemeExtension<TTheme>(ResourceDictionary extension) where TTheme : ITheme
        {
            if (extension == null)
                throw new NullReferenceException("extension cannot be null");


            // make sure the TTheme theme exists.
            Type themeType = typeof (TTheme);
            // Extensions are keyed by theme type, so the theme must already be added through
            // AddTheme before its extensions are registered.
            if (!_themes.ContainsKey(themeType))
                throw new NotSupportedException("A theme of type " + themeType + " does not exist");


            // we need to get the dictionary and check, 
            // if the RESOURCES already exist within the dictionary for this theme
            ResourceDictionary dict;
            // A repeated registration merges into the existing dictionary: equal keys are
            // overwritten, others are kept.
            if (ThemeExtensions.TryGetValue(themeType, out dict))
            {
                // the resourece already exists, so just overwrite the values in the dictionary.
                CopyDictionaryValues(extension, dict);
            }
            else
            {
                // the resource does not exist, so create a new dictionary
                dict = new ResourceDictionary();
                // The values are copied into a new dictionary, so later changes to the caller's
                // dictionary are not seen.
                CopyDictionaryValues(extension, dict);


                ThemeExtensions.Add(themeType, dict);
            }


            // instantiate the BindableThemeExtension when the first extension is registered.
            if (ThemeExtensions.Count == 1)
            {
                // Created only once, when the first theme gains extensions, so
                // CurrentThemeExtension stays null until then and extension values are not copied
                // by ApplyTheme.
                CurrentThemeExtension = new BindableThemeExtension();
            }
        }

        /// <summary>
        ///     Copies the <see cref="IDictionary">ResourceDictionary</see> values.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        private static void CopyDictionaryValues(IDictionary from, IDictionary to)
        {
            foreach (object key in from.Keys)
            {
                // The indexer adds or replaces, so duplicate keys never throw.
                to[key] = from[key];
            }
        }

        /// <summary>
        ///     Adds the specified theme.
        /// </summary>
        /// <param name="theme">The theme.</param>
        /// <exception cref="ArgumentNullException">theme</exception>
        public static void AddTheme(ITheme theme)
        {
            if (theme == null)
                throw new ArgumentNullException("theme");


            if (string.IsNullOrEmpty(theme.Name))
                throw new InvalidOperationException("Theme name cannot be empty");

            Type themeType = theme.GetType();
            // Uniqueness is checked by type, not name, so two types with the same Name can both
            // register, and name lookup then finds only the first.
            if (_themes.ContainsKey(themeType))
                throw new ArgumentException("Theme " + theme.Name + " has already been added.");

            _themes.Add(themeType, theme);
        }

        /// <summary>
        ///     Applies the specified theme.
        /// </summary>
        /// <param name="theme">The theme.</param>
        /// <exception cref="ArgumentNullException">theme</exception>
        private static void ApplyTheme(ITheme theme)
        {
            if (theme == null)
                throw new ArgumentNullException("theme");

            ApplyTheme(theme.Name);
        }

        /// <summary>
        ///     Sets the <see cref="CurrentTheme" /> to the theme with the name <paramref name="themeName" />
        /// </summary>
        /// <param name="themeName">Name of the theme.</param>
        private static void ApplyTheme(string themeName)
        {
            var theme = GetThemeFromName(themeName);

            if (theme == null)
                throw new ArgumentException("Theme " + themeName + " does not exist.");

            // copy all the style properties over to the currentTheme
            CopyThemeProperties(_themes[theme.GetType()], CurrentTheme);
            // Runs after CurrentTheme has its new Name, so the extension looked up belongs to the
            // newly applied theme; values already copied for keys the new theme lacks stay as they
            // were.
            CopyThemeExtensionProperties(GetExtensionForCurrentTheme(), CurrentThemeExtension);
        }

        /// <summary>
        ///     Copies the theme extension properties.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        private static void CopyThemeExtensionProperties(ResourceDictionary from, BindableThemeExtension to)
        {
            if (from == null || to == null)
                return;

            foreach (object key in from.Keys)
            {
                to[key] = from[key];
            }
        }

        /// <summary>
        ///     Copies the theme properties.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        private static void CopyThemeProperties(ITheme from, BindableTheme to)
        {
            IEnumerable<PropertyInfo> props =
                typeof (BindableTheme).GetProperties().Where(prop => prop.CanRead && prop.CanWrite);

            foreach (PropertyInfo propertyInfo in props)
            {
                // Each writable BindableTheme property is matched by name on the ITheme interface;
                // names it does not declare are skipped and keep their old values.
                PropertyInfo p = typeof (ITheme).GetProperty(propertyInfo.Name);


                if (p == null || !p.CanRead)
                    continue;

                // Values are read through the interface property, so any ITheme implementation
                // works, but a type mismatch between the two properties throws here.
                propertyInfo.SetValue(to, p.GetValue(from, null), null);
            }
        }
    }
}
