using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Reporting.Common.Extensions
{
    /// <summary>
    /// The assemblies searched for views. FallBackAction registers them when nothing did before the
    /// first view is resolved.
    /// </summary>
    public static class UIAssemblies
    {
        private static readonly List<Assembly> assemblies = new List<Assembly>();

        public static Action FallBackAction { get; set; }

        public static void LoadFromTypes(params Type[] types)
        {
            foreach (var assembly in types.Select(x => x.Assembly).Where(x => !assemblies.Contains(x)))
            {
                assemblies.Add(assembly);
            }
        }

        /// <summary>
        /// The view for a view model named XxxViewModel is the type named XxxView in a registered
        /// assembly (namespace ignored).
        /// </summary>
        public static Type FindViewType(Type viewModelType)
        {
            if (assemblies.Count == 0 && FallBackAction != null)
            {
                FallBackAction();
            }

            for (var type = viewModelType; type != null && type != typeof(object); type = type.BaseType)
            {
                var name = type.Name;
                if (name.EndsWith("Model", StringComparison.Ordinal))
                {
                    name = name.Substring(0, name.Length - "Model".Length);
                }

                var viewType = assemblies.SelectMany(GetTypes).FirstOrDefault(x => x.Name == name);
                if (viewType != null)
                {
                    return viewType;
                }
            }

            return null;
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }
    }

    /// <summary>
    /// Shows a view that needs no view model of its own.
    /// </summary>
    public static class View<T> where T : Window, new()
    {
        public static bool? Modal()
        {
            return new T { Owner = Application.Current?.MainWindow }.ShowDialog();
        }
    }

    public static class ObservableExtensions
    {
        /// <summary>
        /// Creates the view of the view model with the view model as its DataContext; null when no view is found.
        /// </summary>
        public static object ResolveView(this Observable viewModel)
        {
            var viewType = UIAssemblies.FindViewType(viewModel.GetType());
            if (viewType == null)
            {
                return null;
            }

            var view = Activator.CreateInstance(viewType);
            if (view is FrameworkElement element)
            {
                element.DataContext = viewModel;
            }

            return view;
        }

        /// <summary>
        /// The view as a window: a window view as it is, any other view as the content of a new window.
        /// </summary>
        public static Window ResolveWindow(this Observable viewModel)
        {
            var view = viewModel.ResolveView();
            var window = view as Window;
            if (window == null)
            {
                window = new Window { Content = view, DataContext = viewModel, SizeToContent = SizeToContent.WidthAndHeight };
            }

            var owner = Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }

            return window;
        }

        public static T ResolveDialog<T>(this T viewModel) where T : Observable
        {
            viewModel.ResolveWindow().ShowDialog();
            return viewModel;
        }

        public static T ResolveDialog<T>(this T viewModel, int width, int height) where T : Observable
        {
            var window = viewModel.ResolveWindow();
            window.SizeToContent = SizeToContent.Manual;
            window.Width = width;
            window.Height = height;
            window.ShowDialog();
            return viewModel;
        }

        /// <summary>
        /// Opens the view in a popup at the mouse; the popup closes when it loses focus.
        /// </summary>
        public static Popup ResolvePopup(this Observable viewModel)
        {
            var popup = new Popup
            {
                Child = viewModel.ResolveView() as UIElement,
                DataContext = viewModel,
                Placement = PlacementMode.MousePoint,
                StaysOpen = false,
                IsOpen = true
            };
            return popup;
        }
    }
}
