namespace Valvobex.Atlas.Wpf.Common.MarkupExtensions
{
    using System.Collections.Generic;
    using System.Windows.Data;

    /// <summary>Internal cache for single instance of specific binding.</summary>
    internal static class BindingCache
    {
        /// <summary>the container to hold the instances of binding created by the specific binding path.</summary>
        private static readonly Dictionary<string, Binding> Cache = new Dictionary<string, Binding>();

        /// <summary>The get binding for path.</summary>
        /// <param name="path">the binding path, in this system of design the view model class for the UI.</param>
        /// <param name="bindingSource">can be used as the parameter to implement double duty binding to clone instances of the source.</param>
        /// <returns>a binding relationship between the user interface and the view model class.</returns>
        public static Binding GetBindingForPath(string path, object bindingSource)
        {
            // The cache key is the path alone, so a later call with the same path but a different
            // source gets the binding made for the first source.
            if (Cache.ContainsKey(path))
            {
                return Cache[path];
            }

            var binding = new Binding(path) { Mode = BindingMode.OneWay, Source = bindingSource };
            Cache[path] = binding;

            return binding;
        }
    }
}
