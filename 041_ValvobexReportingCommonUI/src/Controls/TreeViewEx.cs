/*
 * Adds an attached SelectedItem property that keeps a TreeView's selection and a bound view-model
 * value in step in both directions. The first time the property changes on a tree, a behavior
 * object is created for that tree and stored in a static map. The behavior then finds the matching
 * item by walking the view-model's Parent chain and descending through the item containers, and it
 * writes the tree's own selection changes back to the property. On Unloaded the behavior
 * unsubscribes and removes itself from the map, and on Loaded it re-registers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;

namespace Valvobex.Reporting.Common.UI.Controls
{
    public class TreeViewEx
    {
        #region SelectedItem

        public static object GetSelectedItem(DependencyObject obj)
        {
            return (object)obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewEx), new UIPropertyMetadata(null, new PropertyChangedCallback(SelectedItemChanged)));

        /// <summary>
        /// One behavior per tree, shared across all trees through this static map and keyed by the
        /// tree itself.
        /// </summary>
        private static Dictionary<DependencyObject, TreeViewSelectedItemBehavior> behaviors = new Dictionary<DependencyObject,TreeViewSelectedItemBehavior>();

        static void SelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a TreeView are ignored, so the property has no effect on them.
            var tree = obj as TreeView;
            if (tree == null)
                return;
            if (!behaviors.ContainsKey(obj))
                behaviors.Add(obj, new TreeViewSelectedItemBehavior(tree));

            var view = behaviors[obj];
            view.ChangeSelectedItem(e.NewValue);
        }

        class TreeViewSelectedItemBehavior
        {
            TreeView view;
            public TreeViewSelectedItemBehavior(TreeView view)
            {
                this.view = view;
                view.SelectedItemChanged += OnTreeSelectedItemChanged;
                view.Unloaded += (s, e) =>
                {
                    view.SelectedItemChanged -= OnTreeSelectedItemChanged;
                    behaviors.Remove(view);
                };
                view.Loaded += (s, e) =>
                {
                    // Skips re-registration when the entry already exists, so the handler is not
                    // subscribed twice after the first load.
                    if (behaviors.ContainsKey(view)) { return; }
                    behaviors.Add(view, this);
                    view.SelectedItemChanged += OnTreeSelectedItemChanged;
                };
            }
            private void OnTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
            {
                // This feeds back into SelectedItemChanged, which re-selects the same item.
                TreeViewEx.SetSelectedItem(view, e.NewValue);
            }
            internal void ChangeSelectedItem(object p)
            {
                //find the route from root to this viewmodel
                var vm = p as ITreeItemViewModel;
                if (vm == null) { return; }
                // The stack holds the chain from the item up to its root: for C under B under A it
                // pushes C, B, A, and the pop below yields A.
                var stack = new System.Collections.Generic.Stack<ITreeItemViewModel>();
                while (true)
                {
                    stack.Push(vm);
                    if (vm.Parent == null) { break; }
                    vm = (ITreeItemViewModel)vm.Parent;
                }
                vm = stack.Pop(); //start from the root

                //next, search each level of the hierarchy for the item
                TreeViewItem treeItem = view.ItemContainerGenerator.ContainerFromItem(vm) as TreeViewItem;
                if (treeItem == null) { return; }
                while (stack.Count > 0)
                {
                    vm = stack.Pop();
                    var childItem = treeItem.ItemContainerGenerator.ContainerFromItem(vm) as TreeViewItem;
                    // On a break, vm is the level whose container was not found, while treeItem
                    // stays at its realized parent. The selection flag then goes to that
                    // view-model, and the parent container is the one scrolled into view.
                    if (childItem == null) { break; }
                    treeItem = childItem;
                }
                if (treeItem == null) { return; }
                // Selection is made through the view-model's flag, not through the container.
                vm.IsSelected = true;
                treeItem.BringIntoView();
            }
        }
        #endregion
    }
}
