/*
 * Small extension helpers for the reporting UI: collection and bitmap conversions, a sortable
 * invariant time stamp, and image loading passed on to AtlasInternalHelpers. Another helper
 * centers a list item in its scroll view, finding the ScrollViewer by a depth-first search of the
 * visual tree. A second class runs a command only when the command reports that it can execute.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.UI.Helpers;

namespace Valvobex.Reporting.Common.Extensions
{
    public static class CommonExtensions
    {
        public static System.Collections.ObjectModel.ObservableCollection<T> ToObservable<T>(this System.Collections.Generic.IEnumerable<T> items)
        {
            return new System.Collections.ObjectModel.ObservableCollection<T>(items);
        }

        public static System.Windows.Media.Imaging.BitmapImage ToWpfBitmap(this System.Drawing.Bitmap bitmap)
        {
            return Valvobex.Atlas.Wpf.Common.Helpers.ImageConverters.ConvertImageToBitmapImage(bitmap);
        }

        public static int GetHResult(this Exception exception)
        {
            return exception.HResult;
        }

        /// <summary>
        /// A time stamp that sorts as text and fits a file name.
        /// </summary>
        public static string ToSearchFormat(this DateTime dateTime)
        {
            // The fixed-width fields (year, month, day, then 24-hour time with milliseconds) make
            // text order match time order. The invariant culture keeps the digits the same on
            // every machine.
            return dateTime.ToString("yyyyMMdd_HHmmss_fff", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static ImageBase LoadFromFile(this string filePath)
        {
            return AtlasInternalHelpers.LoadFromFile(filePath);
        }

        public static ImageBase LoadFromStream(this Stream stream, FileMetaData fileMetaData = null)
        {
            return AtlasInternalHelpers.LoadFromStream(stream, fileMetaData);
        }

        public static bool IsSequence(this IDisposable image)
        {
            return AtlasInternalHelpers.IsSequence(image);
        }

        /// <summary>
        /// Scrolls the list so that the item's container sits in the middle of the view.
        /// </summary>
        public static void ScrollToCenterOfView(this ListView listView, object item)
        {
            // A null item leaves the scroll position unchanged.
            if (item == null)
            {
                return;
            }

            listView.ScrollIntoView(item);
            var container = listView.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
            var scrollViewer = FindChild<ScrollViewer>(listView);
            // If the item's container or the ScrollViewer cannot be found, the item stays where
            // ScrollIntoView left it.
            if (container == null || scrollViewer == null)
            {
                return;
            }

            // This is the container's top-left corner relative to the ScrollViewer; only the
            // pixel-scrolling branch uses it.
            var position = container.TransformToAncestor(scrollViewer).Transform(new Point(0, 0));
            if (scrollViewer.CanContentScroll)
            {
                // Item-based scrolling: offsets count items.
                var index = listView.Items.IndexOf(item);
                // The offset is the item's index minus half the viewport in items, floored at 0.
                // For example, index 20 with a 10-item viewport gives offset 15.
                scrollViewer.ScrollToVerticalOffset(Math.Max(0, index - scrollViewer.ViewportHeight / 2));
            }
            else
            {
                // Pixel scrolling moves by the container's distance from the top, less half the
                // space left around it. For example, offset 100, Y 300, viewport 400 and item
                // height 40 give 100 + 300 - 180 = 220.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + position.Y - (scrollViewer.ViewportHeight - container.ActualHeight) / 2);
            }
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Depth-first: each child is tested, then its subtree, before the next sibling. The
            // first match wins, and null is returned when nothing matches.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}

namespace Valvobex.Reporting.Common.Extensions
{
    public static class CommandExtensions
    {
        /// <summary>
        /// Runs the command when it can run now.
        /// </summary>
        public static void ExecuteIfValid(this System.Windows.Input.ICommand command)
        {
            // A null command, or one that cannot execute, is skipped; null is the parameter for
            // both calls.
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
