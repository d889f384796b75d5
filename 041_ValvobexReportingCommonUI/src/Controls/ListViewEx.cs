/*
 * A ListView that, while it is loaded, owns a drag-and-drop manager for reordering its rows,
 * renumbers the items after each reorder, and scrolls the selected item toward the center whenever
 * the selection changes. Loaded creates the manager and subscribes to it, and Unloaded
 * unsubscribes and releases it, so reorders are only handled between those two events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Valvobex.Atlas.Image;
using Valvobex.Reporting.Common.Extensions;

namespace Valvobex.Reporting.Common.UI.Controls
{
    public class ListViewEx : ListView
    {
        public ListViewEx()
        {
            this.SelectionChanged += OnListViewExSelectionChanged;
            this.Loaded += OnListViewLoaded;
            this.Unloaded += OnListViewUnloaded;
        }

        private void OnListViewUnloaded(object sender, RoutedEventArgs e)
        {
            dragMgr.ItemsReordered -= OnItemsReordered;
            dragMgr = null;
        }

        private void OnListViewLoaded(object sender, RoutedEventArgs e)
        {
            // A new manager is built on every load, paired with the release in OnListViewUnloaded.
            dragMgr = new ListViewDragDropManager(this);
            dragMgr.ItemsReordered += OnItemsReordered;
        }

        private void OnItemsReordered(object sender, EventArgs e)
        {
            var view = dragMgr.ListView;
            var collection = view.ItemsSource as IList ;
            if(collection == null || collection.Count == 0) { return; }
            // The property is looked up on the first item's runtime type only and then applied to
            // every item.
            var orderPi = collection[0].GetType().GetProperty("Order");
            if(orderPi == null) { return; }
            for(var i = 0; i < collection.Count; i++)
            {
                // Numbering is one-based in list order, so three items end up with Order 1, 2 and
                // 3.
                orderPi.SetValue(collection[i], i + 1, null);
            }
        }

        private void OnListViewExSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listView = sender as ListView;
            if(listView == null) { return; }
            listView.ScrollToCenterOfView(listView.SelectedItem);
        }

        #region CTORS And Internal Variables
        private ListViewDragDropManager dragMgr;

        #endregion
    }
}
