using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization
{
    /// <summary>
    ///     Looks keys up in the resources of the registered resource assemblies for the current culture.
    /// </summary>
    public class LocalizeDictionary
    {
        private static readonly LocalizeDictionary _instance = new LocalizeDictionary();

        private readonly Dictionary<Assembly, ResourceManager[]> _managers = new Dictionary<Assembly, ResourceManager[]>();

        private CultureInfo _culture;

        /// <summary>
        ///     The main assembly comes first; LanguageManager.AddResourceAssembly inserts the others after it.
        /// </summary>
        private static readonly IList<Assembly> _resourceAssemblies = new List<Assembly> { typeof(LocalizeDictionary).Assembly };

        private LocalizeDictionary()
        {
        }

        public static LocalizeDictionary Instance
        {
            get { return _instance; }
        }

        public static IList<Assembly> ResourceAssemblies
        {
            get { return _resourceAssemblies; }
        }

        public static Assembly MainResourceAssembly
        {
            get { return _resourceAssemblies[0]; }
        }

        /// <summary>
        ///     Gets or sets the culture lookups use; unset, it is the thread's UI culture.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture ?? CultureInfo.CurrentUICulture; }
            set { _culture = value; }
        }

        public static string GetAssemblyName(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            return assembly.GetName().Name;
        }

        /// <summary>
        ///     Returns the text of <paramref name="key" />. Added assemblies are searched before the main one, the
        ///     most recently added first.
        /// </summary>
        /// <exception cref="ArgumentException">The key is empty or no resource assembly holds it.</exception>
        internal string GetLocalizedString(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("The key must not be empty.", "key");
            }

            var culture = Culture;
            var assemblies = _resourceAssemblies.Skip(1).Concat(_resourceAssemblies.Take(1)).ToArray();

            foreach (var assembly in assemblies)
            {
                foreach (var manager in GetManagers(assembly))
                {
                    var value = manager.GetString(key, culture);
                    if (value != null)
                    {
                        return value;
                    }
                }
            }

            throw new ArgumentException(string.Format("No resource key with name '{0}' was found.", key), "key");
        }

        private ResourceManager[] GetManagers(Assembly assembly)
        {
            lock (_managers)
            {
                ResourceManager[] managers;
                if (!_managers.TryGetValue(assembly, out managers))
                {
                    // Every embedded .resources file except the compiled XAML (".g.resources").
                    const string extension = ".resources";
                    managers = assembly.GetManifestResourceNames()
                        .Where(n => n.EndsWith(extension, StringComparison.Ordinal) && !n.EndsWith(".g" + extension, StringComparison.Ordinal))
                        .Select(n => new ResourceManager(n.Substring(0, n.Length - extension.Length), assembly))
                        .ToArray();
                    _managers.Add(assembly, managers);
                }

                return managers;
            }
        }
    }
}
