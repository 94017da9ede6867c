/*
 * Keeps a grid's columns in a list and links each added column to the grid passed to the
 * constructor. Columns stored through the integer indexer or reported by the insert-complete hook
 * get their ParentGrid set to that grid. Lookup by name scans the list in order.
 */
using System;

namespace FenvaVo.Controls.Grid
{
    public class GridColumnCollection : FenvaVo.Shared.CollectionWithEvents, IDisposable
    {
        private GridControl m_parentGrid;

        public GridColumnCollection(GridControl grid)
        {
            m_parentGrid = grid;
        }

        private void ReleaseManagedResources()
        {
        }

        /// <summary>
        /// Returns the first column whose ColumnName equals the value under string CompareTo. Items
        /// that are not GridColumn are skipped, and null comes back when nothing matches.
        /// </summary>
        public GridColumn this[string value]
        {
            get
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    GridColumn gridColumn = this.List[i] as GridColumn;
                    if (gridColumn != null && gridColumn.ColumnName.CompareTo(value) == 0)
                        return gridColumn;
                }
                GC.KeepAlive(this);
                return null;
            }
        }

        public GridColumn this[int index]
        {
            get
            {
                // The as cast makes an item that is not a GridColumn come back as null instead of
                // throwing.
                GridColumn result = this.List[index] as GridColumn;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                this.List[index] = value;
                // Assigning null empties the slot and links no column to the grid.
                if (value != null)
                    value.ParentGrid = m_parentGrid;
                GC.KeepAlive(this);
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            GridColumn gridColumn = value as GridColumn;
            // The column is linked to the grid only after the base notification has run.
            if (gridColumn != null) gridColumn.ParentGrid = m_parentGrid;
            GC.KeepAlive(this);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
        }

        public override void Insert(int index, object value)
        {
            base.List.Insert(index, value);
            GC.KeepAlive(this);
        }

        public override int Add(object @object)
        {
            int result = base.List.Add(@object);
            GC.KeepAlive(this);
            return result;
        }

        public virtual int IndexOf(object value)
        {
            int result = base.List.IndexOf(value);
            GC.KeepAlive(this);
            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Managed cleanup runs only on the explicit Dispose path, not when called with false.
            if (disposing)
            {
                ReleaseManagedResources();
            }
        }

        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
