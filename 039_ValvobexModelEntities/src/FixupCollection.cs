using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Valvobex.Model.Entities
{
    /// <summary>
    /// 	Utility collection class for automatically managin related
    /// 	entities for isndertion and updating.
    /// </summary>
    public class FixupCollection<T> : ObservableCollection<T> 
    {
        /// <summary>
        /// Handle the removing of everthing.
        /// </summary>
        protected override void ClearItems()
        {
            // Removing items one by one raises a Remove notification for each, unlike the single
            // Reset that base ClearItems raises.
            new List<T>(this).ForEach(t => this.Remove(t));
        }

        /// <summary>
        ///  	Overriden insert method that skips items
        /// 	already in the collection.
        /// </summary>
        /// <param name="index">the index to insert at</param>
        /// <param name="item">item to insert at that index</param>
        protected override void InsertItem(int index, T item)
        {
            // Duplicates are dropped without error, so Count can be smaller than the number of Add
            // calls; the check is a linear scan.
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }
}
