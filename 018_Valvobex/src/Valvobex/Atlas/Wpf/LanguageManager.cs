using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.Wpf
{
    /// <summary>
    ///     Provides localization for VALVOBEX WPF using localization dictionaries and exposes a <see cref="CultureChanged" /> event.
    /// </summary>
    public class LanguageManager
    {
        /// <summary>
        ///     Provides localization for VALVOBEX WPF.
        /// </summary>
        private static readonly LanguageManager Instance;

        /// <summary>
        ///     Contains the English culture.
        /// </summary>
        private static readonly CultureInfo EnglishCulture;

        /// <summary>
        ///     Occurs when the culture was changed.
        /// </summary>
        private static EventHandler<CultureChangedEventArgs> _cultureChanged;

        /// <summary>
        ///     Backing field for <see cref="Culture" /> property.
        /// </summary>
        private static CultureInfo _culture;

        /// <summary>
        ///     A locking object to guarantee thread safety when modifiying localization resources.
        /// </summary>
        private static readonly object ResourceAssembliesLock;


        /// <summary>
        ///     Initializes a new instance of the <see cref="LanguageManager" /> class.
        /// </summary>
        private LanguageManager()
        {
            // The instance constructor runs from the static constructor, so the culture starts as
            // the current UI culture; it writes the dictionary directly and leaves the backing
            // field unset, so the first Culture assignment always differs and raises the event.
            SetCulture(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        ///     Initializes static members of the <see cref="LanguageManager" /> class.
        /// </summary>
        static LanguageManager()
        {
            // Always listed first by GetInstalledCultures, even without a satellite folder, since
            // English is treated as built in.
            EnglishCulture = new CultureInfo("en-US");

            // Must be created before Instance so nothing reached from the constructor can find the
            // lock null.
            ResourceAssembliesLock = new object();

            // Instantiate LanguageManager
            if (Instance == null)
            {
                // Static fields start null here, so this branch always runs once per application
                // domain.
                Instance = new LanguageManager();
            }
        }

        /// <summary>
        ///     Occurs when the culture has been changed .
        /// </summary>
        public static event EventHandler<CultureChangedEventArgs> CultureChanged
        {
            add
            {
                EventHandler<CultureChangedEventArgs> snapshot;
                // Lock-free add: combine against a snapshot and publish only if the field still
                // holds that snapshot, otherwise retry with the newer value, so concurrent
                // subscribers are never lost.
                EventHandler<CultureChangedEventArgs> cultureChanged = _cultureChanged;
                do
                {
                    snapshot = cultureChanged;
                    EventHandler<CultureChangedEventArgs> combined
                        = (EventHandler<CultureChangedEventArgs>) Delegate.Combine(snapshot, value);
                    // CompareExchange returns the value it found; equality with snapshot means the
                    // swap succeeded.
                    cultureChanged = Interlocked.CompareExchange(ref _cultureChanged, combined, snapshot);
                }
                while (cultureChanged != snapshot);
            }
            remove
            {
                EventHandler<CultureChangedEventArgs> snapshot;
                EventHandler<CultureChangedEventArgs> cultureChanged = _cultureChanged;
                do
                {
                    snapshot = cultureChanged;
                    EventHandler<CultureChangedEventArgs> remaining
                        = (EventHandler<CultureChangedEventArgs>) Delegate.Remove(snapshot, value);
                    // Same retry loop as add; removing a handler that is not subscribed leaves the
                    // list unchanged and the loop ends after one pass.
                    cultureChanged = Interlocked.CompareExchange(ref _cultureChanged, remaining, snapshot);
                }
                while (cultureChanged != snapshot);
            }
        }

        /// <summary>
        ///     Gets or sets the application's culture.
        /// </summary>
        public static CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                // Equals with CultureInfo compares by culture name, so assigning an equal but
                // different instance raises no event.
                if (Equals(value, _culture))
                {
                    return;
                }

                var oldCulture = _culture;
                // The field is updated before the dictionary and the handlers run, so handlers
                // that read Culture see the new value.
                _culture = value;

                // Update culture on Dictionary
                SetCulture(value);

                // Now invoke the event
                InvokeCultureChanged(oldCulture, _culture);
            }
        }

        /// <summary>
        ///     Do nothing, just to initialize the static constructor.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        ///     Adds a custom localization assembly to the application.
        /// </summary>
        /// <remarks>
        ///     The added <see cref="Assembly" /> will have priority and localization
        ///     information inside that assembly will override information from the default localization assemblies.
        /// </remarks>
        /// <param name="assembly">The <see cref="Assembly" /> with the localization information.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="assembly" /> is null.
        /// </exception>
        public static void AddResourceAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                // Rejected before the lock is taken, so a null argument never leaves the lock
                // held.
                throw new ArgumentNullException("assembly");
            }

            bool resourceLockTaken = false;

            try
            {
                // Take a resource-specific lock and never give it up until we're done reloading the dictionaries.
                // Otherwise, the user can cause a dictionary to be reloaded, find a side effect that changes the 
                // available assemblies, and change something else in the same assembly and reload the dictionaries 
                // as we're making changes to it.
                Monitor.Enter(ResourceAssembliesLock, ref resourceLockTaken);

                // Ignore existing/loaded assemblies
                if (LocalizeDictionary.ResourceAssemblies.Contains(assembly))
                {
                    return;
                }

                // Insert additional Resources after the first resource assembly
                LocalizeDictionary.ResourceAssemblies.Insert(1, assembly);
            }
            finally
            {
                if (resourceLockTaken)
                {
                    Monitor.Exit(ResourceAssembliesLock);
                }
            }
        }

        /// <summary>
        ///     Gets a list of installed cultures with localization information.
        /// </summary>
        /// <returns>A list of installed cultures with localization information.</returns>
        private static IList<CultureInfo> GetInstalledCultures()
        {
            // Only subfolders holding a satellite for the main assembly count, e.g.
            // "de\Name.resources.dll" adds the "de" culture; a folder name that is not a culture
            // name makes the CultureInfo constructor throw.
            var resDirs = new List<CultureInfo> {EnglishCulture};
            var main = LocalizeDictionary.MainResourceAssembly;
            var assemblyPath = Path.GetDirectoryName(main.Location);
            var subDirs = Directory.GetDirectories(assemblyPath);
            var fileName = LocalizeDictionary.GetAssemblyName(main);

            foreach (var s in subDirs)
            {
                if (!File.Exists(Path.Combine(s, fileName + ".resources.dll")))
                {
                    continue;
                }

                var lastIndexOf = s.LastIndexOf(Path.DirectorySeparatorChar);
                var directory = s.Substring(lastIndexOf + 1);
                var info = new CultureInfo(directory);
                resDirs.Add(info);
            }

            return resDirs;
        }

        /// <summary>
        ///     Invokes the <see cref="CultureChanged" /> event.
        /// </summary>
        /// <param name="oldCulture">Old culture.</param>
        /// <param name="newCulture">New culture.</param>
        private static void InvokeCultureChanged(CultureInfo oldCulture, CultureInfo newCulture)
        {
            var handler = _cultureChanged;
            if (handler != null)
            {
                // The sender is null because the event is static.
                handler(null, new CultureChangedEventArgs(oldCulture, newCulture));
            }
        }

        /// <summary>
        ///     Sets culture on LocalizeDictionary.
        /// </summary>
        /// <param name="info">New culture info.</param>
        private static void SetCulture(CultureInfo info)
        {
            // Need to set this too, as this causes problems if the Language attribute is explicitly set.
            Thread.CurrentThread.CurrentUICulture = info;
            // Setting the thread culture first means anything the dictionary triggers already sees
            // the new UI culture, and only on the calling thread.
            LocalizeDictionary.Instance.Culture = info;
        }
    }
}
