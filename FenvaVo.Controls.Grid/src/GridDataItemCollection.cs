/*
 * Holds the data items of one grid row and keeps each item's Row pointing at that row. When the
 * row is a group node, the collection keeps nothing of its own: the indexer reads and writes the
 * node's single DataItem whatever the index, and Add stores nothing. For other rows, reading past
 * the end returns null, and writing past the end first pads with nulls when the row allows
 * auto-expansion. A change to an item's ItemData is passed on to the row's GridData.
 */
using FenvaVo.Shared;
using System;
using System.Runtime.InteropServices;

namespace FenvaVo.Controls.Grid
{
	public class GridDataItemCollection : CollectionWithEvents, IDisposable
	{
		private GridDataRow m_parentRow;
		private bool m_isGroupRow;

		public GridDataItemCollection(GridDataRow parentRow)
		{
			this.m_parentRow = parentRow;
			// Fixed at construction from the row's type; it decides whether the indexer and Add
			// work on the node's DataItem or on the list.
			this.m_isGroupRow = typeof(GroupNode).IsInstanceOfType(parentRow);

            GC.KeepAlive(this);
		}

		public GridDataItem this[int index]
		{
			get
			{
                if (this.m_isGroupRow)
                {
                    GridDataItem dataItem = ((GroupNode)m_parentRow).DataItem;
                    GC.KeepAlive(this);
                    return dataItem;
                }
                // Only the upper bound is checked here; any index past the last item returns null.
                if (index > base.List.Count - 1)
                {
                    GC.KeepAlive(this);
                    return null;
                }

                GridDataItem item2 = base.List[index] as GridDataItem;
                GC.KeepAlive(this);
                return item2;
            }
			set
			{
                if (this.m_isGroupRow)
                {
                    ((GroupNode)m_parentRow).DataItem = value;

                }
                else
                {
                    // Pads with nulls up to index so the assignment below lands at that position.
                    // With 2 items and index 4, missingCount is 3, three nulls are added, the
                    // count becomes 5 and slot 4 takes the value. Without AutoExpandItemCollection
                    // no padding happens.
                    if (index > base.List.Count - 1 && this.m_parentRow.AutoExpandItemCollection)
                    {
                        int count = base.List.Count;
                        if (count <= index)
                        {
                            int missingCount = (index - count) + 1;
                            do
                            {
                                this.Add(null);
                            }
                            while (--missingCount > 0);
                        }
                    }
                    base.List[index] = value;
                    if (value != null)
                    {
                        // The item is linked to this row once stored; a null slot needs no link.
                        value.Row = this.m_parentRow;
                    }
                }
                GC.KeepAlive(this);
            }
		}

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            GridDataItem item = value as GridDataItem;
            if (item != null)
            {
                // Every item that completes insertion gets this row as its Row.
                item.Row = this.m_parentRow;
            }
            GC.KeepAlive(this);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
        }

        protected override void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnItemPropertyChanged(sender, e);
            // An item's new data goes to its row's GridData, which tells the grid.
            if (e.PropertyName == "ItemData" && this.m_parentRow.ParentData != null)
            {
                this.m_parentRow.ParentData.NotifyItemDataChanged((GridDataItem)sender);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Left empty, so every value is accepted, including the nulls added by the indexer's
        /// padding.
        /// </summary>
        protected override void OnValidate(object value)
        {
        }

        public override void Insert(int index, object value)
        {
            base.List.Insert(index, value);
            GC.KeepAlive(this);
        }
        public override int Add(object @object)
		{
            // A group row keeps its one item in the node, so nothing is added and 0 is returned.
            if (this.m_isGroupRow)
            {
                return 0;
            }

            int item_idx = base.List.Add(@object);
            GC.KeepAlive(this);
            return item_idx;
        }
 
        public virtual int IndexOf(object value)
        {
            int x = base.List.IndexOf(value);
            GC.KeepAlive(this);
            return x;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Clear();
            }
        }

        /// <summary>
        /// Clears the list through Dispose(true); the items themselves are not disposed here.
        /// </summary>
        public override sealed void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
	}
}
