using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.UI.Controls
{
    /// <summary>
    /// Manages dnd operations on ItemsControl intended 
    ///  to be used with <see cref="IDropHandler"/>
    /// </summary>
    public class FxplrDragDropManager
        {
            public static readonly DependencyProperty AttachProperty = 
                DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(FxplrDragDropManager),
                            new UIPropertyMetadata(false, AttachChanged));
            
            /// <summary>
            /// Keeps the managers created for the attached ItemsControls without keeping the controls alive
            /// </summary>
            private static ConditionalWeakTable<ItemsControl, FxplrDragDropManager> dragManagers;

            private ItemsControl itemsControl; // host object
            private PropertyInfo selectedItemProperty;
            private PropertyInfo selectedItemsProperty;

            private Type itemContainerType;
            private Point mouseDownPoint;
            private ICloneable dragStartEntry;
            private IList dragStartSelectedItems;

        /// <summary>
        /// Attaches drag and drop manager to the ItemsControl
        /// </summary>
        /// <param name="control">ItemsControl on which to attach manager</param>
            public FxplrDragDropManager(ItemsControl control)
            {
                itemsControl = control;

                CheckProperties();

                itemsControl.PreviewMouseLeftButtonDown += OnItemsControlPreviewMouseDown;
                itemsControl.PreviewMouseMove += OnItemsControlPreviewMouseMove;

                // AllowDrop is read only once, here. Enabling it later does not wire the
                // reordering drop.
                if (itemsControl.AllowDrop)
                {
                    itemsControl.Drop += OnItemsControlDrop;
                }

            }

            // bound ItemsControl should contain SelectedItem or SelectedItems(s) property
            // for add/remove operations

            private void CheckProperties()
            {
                Type t = itemsControl.GetType();

                selectedItemsProperty = t.GetProperty("SelectedItems");
            selectedItemProperty = t.GetProperty("SelectedItem");
            }
            private IList GetSelectedItems()
            {
                var cSelItems = new List<ICloneable>();

                // SelectedItems takes precedence when both properties exist. Every selected entry
                // must implement ICloneable, or the cast throws.
                if (selectedItemsProperty != null)
                {
                    var items = ((IList)selectedItemsProperty.GetValue(itemsControl, null));

                    cSelItems.AddRange(items.Cast<ICloneable>());

                }
                else if (selectedItemProperty != null)
                {
                    // A control that exposes only SelectedItem gives a one-entry list, which holds
                    // null when nothing is selected. Callers filter that out with OfType.
                    cSelItems.Add((ICloneable)selectedItemProperty.GetValue(itemsControl, null));

                    return cSelItems;
                }

                return cSelItems;
            }
            private void ClearSelectedItems()
            {
                var list = GetSelectedItems();

                if (list != null)
                    list.Clear();
            }

            /// <summary>
            /// Handles the OnDrop event of the myItemsControl control.
            /// <remarks>
            /// 'handled' is not set therefore control, which does not want the drop should not set handled to true
            /// for the event to propagate.
            /// </remarks>
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
            private void OnItemsControlDrop(object sender, DragEventArgs e)
            {
                int index = GetCurrentIndex();

                // no drop if index not found
                if (index < 0)
                {
                    return;
                }

                // Only a dictionary built by a manager's mouse-move handler has this format. Any
                // other drag data is ignored here.
                var droppedData = e.Data.GetData(typeof (Dictionary<int, ICloneable>)) as Dictionary<int, ICloneable>;

                // no drop is not from ItemsControl
                if (droppedData == null)
                {
                    return;
                }


                if (sender == itemsControl) // dnd inside the same itemsControl
                {
                    ClearSelectedItems();
                }

                var currentData = itemsControl.ItemsSource as IList;
                // Relies on ItemsSource being an IList of ICloneable whose order matches Items,
                // because the index was found by scanning Items.
                var currentItemsControl = (ICloneable)currentData[index];

                // skip drop if nothing to drag | or over itself
                if (droppedData.ContainsValue(currentItemsControl))
                {
                    return;
                }

                // same item was dropped for every index in dict
                int count = 0;

                ICloneable clone;

                // to drop in right order
                foreach (var i in droppedData.Keys)
                {
                    clone = (ICloneable)droppedData[i].Clone();
                    // Clones go in as one block starting at the target, in the order the keys are
                    // enumerated. Dropping three entries at index 2 fills positions 2, 3 and 4 and
                    // pushes the old entry at 2 down to 5.
                    currentData.Insert(index + count, clone);

                    count++;
                }
            }

            private static DependencyObject GetContainerAtPoint(ItemsControl control, Point point, Type containerType)
            {

                HitTestResult result = VisualTreeHelper.HitTest(control, point);

                if (result == null)
                {
                    return null;
                }

                DependencyObject obj = result.VisualHit;

                // Type match is exact, so a subclass of the container type is not recognised. If
                // no ancestor matches, the topmost visual is returned rather than null.
                while (VisualTreeHelper.GetParent(obj) != null && obj.GetType() != containerType)
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }

                return obj;
            }
            internal static object GetEntryAtPoint(Point point, ItemsControl control, Type itemContainerType)
            {
                DependencyObject container = GetContainerAtPoint(control, point, itemContainerType);

                if (container == null)
                {
                    return null;
                }

                // to get ItemsSourceItems 
                object data = control.ItemContainerGenerator.ItemFromContainer(container);

                // ItemFromContainer gives UnsetValue for an element that is not one of this
                // control's containers. The element's DataContext is used instead.
                if (data != null && data != DependencyProperty.UnsetValue)
                {
                    return data;
                }

                // control is Listbox => containers are ListBoxItems
                var element = container as FrameworkElement;

                return element != null ? element.DataContext : null;
            }
            internal static Type GetContainerType(ItemsControl control)
            {
                Type type = control.GetType();
                // Exact type checks, so controls derived from these three throw here.
                if (type == typeof(ListBox))
                    return typeof(ListBoxItem);

                if (type == typeof(ListView))
                    return typeof(ListViewItem);

                if (type == typeof(TreeView))
                    return typeof(TreeViewItem);

                throw new NotSupportedException(
                                string.Format("Please specify itemContainerType for items control of type: {0}", type.Name));

            }

            private void OnItemsControlPreviewMouseDown(object sender, MouseButtonEventArgs e)
            {
                // An empty control never starts a drag.
                if (itemsControl.Items.Count == 0)
                {
                    return;
                }

                var element = sender as UIElement;

                if (element == null)
                {
                    return;
                }

                mouseDownPoint = e.GetPosition(element);

                if (itemContainerType == null)
                {
                    // Resolved on the first press that reaches this point and then cached for this
                    // manager.
                    itemContainerType = GetContainerType(itemsControl);
                }

                dragStartEntry = GetEntryAtPoint(mouseDownPoint, itemsControl, itemContainerType) as ICloneable;

                // user doesn't want to drag
                if (dragStartEntry == null)
                {
                    return;
                }

                // Snapshot taken in the tunnelling preview event, before the item container
                // handles the click and changes the selection, so a press on an already selected
                // entry can still drag the whole earlier selection.
                dragStartSelectedItems = GetSelectedItems().OfType<ICloneable>().ToList();
            }

            internal static bool IsDragStarted { get; private set; }
            private void OnItemsControlPreviewMouseMove(object sender, MouseEventArgs e)
            {
                if (Mouse.LeftButton != MouseButtonState.Pressed || IsDragStarted)
                {
                    return;
                }

                var element = sender as UIElement;

                if (element == null)
                {
                    return;
                }

                var point = e.GetPosition(element);

                // A drag starts only after the pointer moves the system minimum drag distance on
                // at least one axis.
                bool bOk = (Math.Abs(point.X - mouseDownPoint.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                            Math.Abs(point.Y - mouseDownPoint.Y) >= SystemParameters.MinimumVerticalDragDistance);

                if (!bOk || dragStartEntry == null)
                {
                    return;
                }

                IList selectedItems = dragStartSelectedItems;

                if (!selectedItems.Contains(dragStartEntry))
                {
                    // The pressed entry was not part of the earlier selection, so only that entry
                    // is dragged. This changes the snapshot list, not the control's selection.
                    selectedItems.Clear();
                    selectedItems.Add(dragStartEntry);
                }
                else
                {
                    if (selectedItems.Count > 1) // if selection bug appeared: third item stays selected
                    {
                        foreach (var item in selectedItems)
                        {
                            if (itemsControl.Items.Contains(item))
                            {
                                var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item);
                                if (container != null)
                                {
                                    // Marks each snapshot entry's container as selected again, so
                                    // the multi-selection stays visible while the pressed entry is
                                    // dragged with the others.
                                    Selector.SetIsSelected(container, true);
                                }
                            }
                        }
                    }
                }

                // dict to store dragged data to restore it after draggin (as insert/remove operation as for views)
                var toDrag = new Dictionary<int, ICloneable>();

                foreach (ICloneable data in selectedItems)
                {
                    // Keys are current positions in Items, so the drop side can tell where each
                    // entry came from. Selected entries at positions 4 and 1 give keys 4 and 1. An
                    // entry not found in Items is stored under -1, and equal entries share one
                    // key, the last one winning.
                    toDrag[itemsControl.Items.IndexOf(data)] = data;
                }

                // Static, so one flag covers every attached control. DoDragDrop blocks until the
                // drop ends, and the flag stops mouse moves during that loop from starting a
                // second drag.
                IsDragStarted = true;
                
                DragDrop.DoDragDrop(itemsControl, toDrag, DragDropEffects.Move);

                IsDragStarted = false;
            }




            private Visual GetContainer(int index)
            {
                // Until containers are generated every lookup fails, so GetCurrentIndex returns
                // -1.
                if (itemsControl.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                {
                    return null;
                }

                return itemsControl.ItemContainerGenerator.ContainerFromIndex(index) as Visual; // container visual on required position
            }
            private int GetCurrentIndex()
            {
                int index = -1;

                // Scans in order and stops at the first container under the mouse. Entries without
                // a generated container yield null and are skipped, and if none matches the drop
                // is dropped.
                for (int i = 0; i < itemsControl.Items.Count; i++)
                {
                    Visual container = GetContainer(i);

                    if (IsMouseOverTarget(container)) // if mouse over user's item container
                    {
                        index = i;
                        break;
                    }
                }

                return index;
            }
            private bool IsMouseOverTarget(Visual target)
            {
                if (target == null)
                {
                    return false;
                }

                // Bounds are in the target's own coordinate space, so the mouse position must be
                // taken relative to the target as well.
                Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

                Point mousePos = MouseUtilities.GetMousePosition(target);

                return bounds.Contains(mousePos);
            }

            public static bool GetAttach(DependencyObject obj)
            {
                return (bool)obj.GetValue(AttachProperty);
            }
            public static void SetAttach(DependencyObject obj, object value)
            {
                obj.SetValue(AttachProperty, value);
            }

            private void Detach()
            {
                itemsControl.PreviewMouseLeftButtonDown -= OnItemsControlPreviewMouseDown;
                itemsControl.PreviewMouseMove -= OnItemsControlPreviewMouseMove;
                itemsControl.Drop -= OnItemsControlDrop;
            }

            private static void AttachChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
            {
                var control = obj as ItemsControl;
                if (control == null)
                {
                    return;
                }

                if (dragManagers == null)
                {
                    dragManagers = new ConditionalWeakTable<ItemsControl, FxplrDragDropManager>();
                }

                FxplrDragDropManager existing;
                if (dragManagers.TryGetValue(control, out existing))
                {
                    existing.Detach();
                    dragManagers.Remove(control);
                }

                if (!(bool)e.NewValue)
                {
                    return;
                }

                var manager = new FxplrDragDropManager(control);

                // kept so the manager can be detached later
                dragManagers.Add(control, manager);
            }

            /* Handler property */

            public static readonly DependencyProperty HandlerProperty = DependencyProperty.RegisterAttached("Handler", 
                                typeof(IDropHandler), typeof(FxplrDragDropManager), new UIPropertyMetadata(null, HandlerChanged));

            /// <summary>
            /// Gets the Drop handler from the dependency object.
            /// </summary>
            /// <param name="obj">The obj.</param>
            /// <returns></returns>
            public static IDropHandler GetHandler(DependencyObject obj)
            {
                return (IDropHandler)obj.GetValue(HandlerProperty);
            }


            /// <summary>
            /// Sets the Drop handler for the dependency object.
            /// </summary>
            /// <param name="obj">The obj.</param>
            /// <param name="value">The value, must of of type IDropHandler.</param>
            public static void SetHandler(DependencyObject obj, object value)
            {
                obj.SetValue(HandlerProperty, value);
            }

            /// <summary>
            /// Handles the Changed event of the Handler property.
            /// </summary>
            /// <param name="obj">The obj.</param>
            /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
            private static void HandlerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
            {
                var control = obj as ItemsControl;
                if (control == null)
                {
                    return;
                }

                control.Drop += OnControlDropped;
            }

            /// <summary>
            /// In case an ItemsControl is assigned a Drop handler, wire up the final drop handling from here.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
            private static void OnControlDropped(object sender, DragEventArgs e)
            {
                var control = sender as ItemsControl;
                if (control == null)
                {
                    return;
                }

                // The handler is read at drop time, so the value current at the moment of the drop
                // is the one that is called.
                IDropHandler handler = GetHandler(control);
                if (handler == null)
                {
                    return;
                }

                // The handler receives the same index-keyed dictionary that was built when the
                // drag started.
                object data = e.Data.GetData(typeof (Dictionary<int, ICloneable>));

                handler.Drop(data); // Delegate the drop handling; must implement IDropHandler
            }

            
        }
}
