// Stands in for the Extended WPF Toolkit's VisualTreeHelperEx (Xceed.Wpf.Toolkit.Core.Utilities), the two
// visual-tree searches 013's ReportPropertiesView calls: the nearest ancestor of a type, and the first
// descendant with a given name.
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
    public static class VisualTreeHelperEx
    {
        /// <summary>
        /// The nearest visual ancestor of the element that is a T; null when there is none.
        /// </summary>
        public static T FindAncestorByType<T>(DependencyObject depObj) where T : DependencyObject
        {
            var parent = depObj == null ? null : VisualTreeHelper.GetParent(depObj);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        /// <summary>
        /// The first FrameworkElement below the element (depth first) whose Name is elementName; null when
        /// there is none.
        /// </summary>
        public static FrameworkElement FindDescendantByName(DependencyObject element, string elementName)
        {
            if (element == null)
            {
                return null;
            }

            if (element is FrameworkElement frameworkElement)
            {
                frameworkElement.ApplyTemplate();
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is FrameworkElement childElement && childElement.Name == elementName)
                {
                    return childElement;
                }

                var found = FindDescendantByName(child, elementName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
