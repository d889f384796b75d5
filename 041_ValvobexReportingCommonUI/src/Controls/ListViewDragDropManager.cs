using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Valvobex.Reporting.Common.UI.Controls
{
    /// <summary>
    /// Lets the user drag an item of a list view to another place in it: the item is moved within the
    /// bound ItemsSource and ItemsReordered is raised.
    /// </summary>
    public class ListViewDragDropManager
    {
        private Point? dragStart;
        private object draggedItem;

        public ListViewDragDropManager(ListView listView)
        {
            ListView = listView;
            listView.AllowDrop = true;
            listView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            listView.PreviewMouseMove += OnPreviewMouseMove;
            listView.Drop += OnDrop;
        }

        public ListView ListView { get; private set; }

        public event EventHandler ItemsReordered;

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            draggedItem = ItemUnderMouse();
            dragStart = draggedItem == null ? (Point?)null : MouseUtilities.GetMousePosition(ListView);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || dragStart == null || draggedItem == null)
            {
                return;
            }

            var delta = MouseUtilities.GetMousePosition(ListView) - dragStart.Value;
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            dragStart = null;
            DragDrop.DoDragDrop(ListView, new DataObject(typeof(ListViewDragDropManager), draggedItem), DragDropEffects.Move);
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var item = e.Data.GetData(typeof(ListViewDragDropManager));
            var items = ListView.ItemsSource as IList;
            if (item == null || items == null)
            {
                return;
            }

            var oldIndex = items.IndexOf(item);
            var target = ItemUnderMouse();
            var newIndex = target == null ? items.Count - 1 : items.IndexOf(target);
            if (oldIndex < 0 || newIndex < 0 || oldIndex == newIndex)
            {
                return;
            }

            var move = items.GetType().GetMethod("Move", new[] { typeof(int), typeof(int) });
            if (move != null)
            {
                move.Invoke(items, new object[] { oldIndex, newIndex });
            }
            else
            {
                items.RemoveAt(oldIndex);
                items.Insert(newIndex, item);
            }

            ItemsReordered?.Invoke(this, EventArgs.Empty);
        }

        private object ItemUnderMouse()
        {
            var hit = VisualTreeHelper.HitTest(ListView, MouseUtilities.GetMousePosition(ListView));
            var element = hit?.VisualHit;
            while (element != null && !(element is ListViewItem))
            {
                element = VisualTreeHelper.GetParent(element);
            }

            return element == null ? null : ListView.ItemContainerGenerator.ItemFromContainer(element);
        }
    }

    public static class MouseUtilities
    {
        /// <summary>
        /// The mouse position relative to the visual.
        /// </summary>
        public static Point GetMousePosition(Visual relativeTo)
        {
            return relativeTo is IInputElement element ? Mouse.GetPosition(element) : new Point();
        }
    }

    public class ColorChangedEventArgs : EventArgs
    {
        public ColorChangedEventArgs(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    /// <summary>
    /// A grid of colour swatches; clicking one raises ColorChanged.
    /// </summary>
    public class ColorPicker : UserControl
    {
        private static readonly Color[] Colors =
        {
            System.Windows.Media.Colors.Black, System.Windows.Media.Colors.White, System.Windows.Media.Colors.Gray, System.Windows.Media.Colors.Red,
            System.Windows.Media.Colors.Orange, System.Windows.Media.Colors.Yellow, System.Windows.Media.Colors.Green, System.Windows.Media.Colors.Cyan,
            System.Windows.Media.Colors.Blue, System.Windows.Media.Colors.Magenta, System.Windows.Media.Colors.Brown, System.Windows.Media.Colors.Purple
        };

        public ColorPicker()
        {
            var panel = new UniformGrid { Columns = 4 };
            foreach (var color in Colors)
            {
                var swatch = new Button { Width = 20, Height = 20, Margin = new Thickness(1), Background = new SolidColorBrush(color), Tag = color };
                swatch.Click += (s, e) => ColorChanged?.Invoke(this, new ColorChangedEventArgs((Color)((Button)s).Tag));
                panel.Children.Add(swatch);
            }

            Content = panel;
        }

        public event EventHandler<ColorChangedEventArgs> ColorChanged;

        /// <summary>
        /// The swatch colours as RRGGBB hex text.
        /// </summary>
        public static string[] GetPredefinedColors()
        {
            var result = new string[Colors.Length];
            for (int i = 0; i < Colors.Length; i++)
                result[i] = Colors[i].R.ToString("X2") + Colors[i].G.ToString("X2") + Colors[i].B.ToString("X2");
            return result;
        }
    }
}
