namespace Valvobex.Atlas.Wpf.Common.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>Implementation of light weight extensions to traverse the visual tree of the UI.</summary>
    public static class VisualTreeExtensions
    {
        /// <summary>This extension returns the visual ancestor, in an instance of the UI hierarchy, of the generic type supplied.</summary>
        /// <typeparam name="T">the type of the visual ancestor being searched for.</typeparam>
        /// <param name="d">the instance of the <see cref="DependencyObject"/> to search upwards from.</param>
        /// <returns>the visual ancestor.</returns>
        public static T GetVisualAncestor<T>(this DependencyObject d)
            where T : class
        {
            // The search starts at the parent, so d itself is never returned even when it is a T.
            for (DependencyObject vis = VisualTreeHelper.GetParent(d); vis != null; vis = VisualTreeHelper.GetParent(vis))
            {
                T ancestor = vis as T;
                if (ancestor != null)
                {
                    return ancestor;
                }
            }

            return null;
        }

        /// <summary>This overload of the extension takes an instance of the <see cref="DependencyObject"/> type and searches up the visual tree for it.</summary>
        /// <param name="d">the instance of the <see cref="DependencyObject"/> to search upwards from.</param>
        /// <param name="type">the <see cref="DependencyObject"/> instance to search for.</param>
        /// <returns>the visual ancestor, an instance of <see cref="DependencyObject"/>, of the instance supplied.</returns>
        public static DependencyObject GetVisualAncestor(this DependencyObject d, Type type)
        {
            for (DependencyObject vis = VisualTreeHelper.GetParent(d); vis != null; vis = VisualTreeHelper.GetParent(vis))
            {
                // This needs an exact type match, unlike the generic overload, so instances of
                // derived types are not found.
                if ((vis.GetType()) == type)
                {
                    return vis;
                }
            }

            return null;
        }

        /// <summary>This  method finds the visual descendent of the visual <see cref="DependencyObject"/> hierarchy.</summary>
        /// <typeparam name="T">the type of the visual descendent being searched for.</typeparam>
        /// <param name="d">the instance of the <see cref="DependencyObject"/> to search upwards from.</param>
        /// <returns>the visual descendent.</returns>
        public static T GetVisualDescendent<T>(this DependencyObject d) where T : DependencyObject
        {
            return d.GetVisualDescendents<T>().FirstOrDefault();
        }

        /// <summary>This method gets all visual descendents of the visual <see cref="DependencyObject"/> hierarchy.</summary>
        /// <typeparam name="T">the type of the visual descendent being searched for.</typeparam>
        /// <param name="d">the instance of the <see cref="DependencyObject"/> to search upwards from.</param>
        /// <returns>the visual descendents.</returns>
        public static IEnumerable<T> GetVisualDescendents<T>(this DependencyObject d) where T : DependencyObject
        {
            // The walk is lazy and depth-first, pre-order: each child is yielded before its own
            // descendants, so the first match is the shallowest match on the leftmost branch.
            int childCount = VisualTreeHelper.GetChildrenCount(d);

            for (int i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(d, i);

                if (child is T)
                {
                    yield return (T)child;
                }

                // The recursion nests one iterator per tree level, so a deep tree costs time
                // proportional to its depth for every item yielded.
                foreach (T match in child.GetVisualDescendents<T>())
                {
                    yield return match;
                }
            }
        }
    }
}
