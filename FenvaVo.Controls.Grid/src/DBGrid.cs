using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	#region DBGrid Control

	/// <summary>
	/// Databound Grid Control
	/// </summary>
	[ Description("Displays databound Grid Control"),
	  Designer(typeof(Design.DBGridDesigner)),
	  ToolboxBitmap(typeof(DBGrid)),
	  ToolboxItem(true)]
	public class DBGrid : GridControl
	{
		DataConnectionManager m_dataConnection = null;

		ValueType m_state1 = null;

		ValueType m_state2 = null;

		private string m_dataMember = "";

		/// <summary>
		/// True while the grid writes a cell back to its DataRow, which the data connection then
		/// does not reload.
		/// </summary>
		internal bool WritingBack { get; private set; }

		/// <summary>
		/// Gets or Sets the Data Source
		/// </summary>
		[
		AttributeProvider(typeof(IListSource)),
		Category("Data"),
		Description("Data source for the grid control.")
		]
		public object DataSource
		{
			get 
			{
                DataConnectionManager dataConnectionTmp = m_dataConnection;
                object obj = dataConnectionTmp == null ? (object)null : dataConnectionTmp.DataSource;
                GC.KeepAlive(this);
                return obj;
            }
			// Only the first assignment creates the connection manager; later assignments
			// re-target it, and assigning null drops it so the getter returns null.
			set
			{
                DataConnectionManager dataConnectionTmp = m_dataConnection;
                // This compares the new source with the connection manager, not with the current
                // source, so assigning the same source again still runs SetDataConnection.
                if (value != (object)dataConnectionTmp)
                {
                    if (dataConnectionTmp == null)
                    {
                        m_dataConnection = new DataConnectionManager(this);
                        m_dataConnection.SetDataConnection(value, this.DataMember);

                        // In the designer, columns are built as soon as a source is picked, but
                        // not while the form is loading, because saved columns are restored then.
                        if (this.DesignMode && !((this.GetService(typeof(IDesignerHost)) as IDesignerHost).Loading))
                        {
                            DataView view = this.GetDataView();

                            this.GridControlData = new GridData();
                            this.GridControlData.AutoExpandItemCollection = true;
                            // A list that is no DataView has no table to build columns from.
                            if (view != null)
                            {
                                this.SetColumnFromDataTable(view.Table, false);
                            }
                        }
                    }
                    else
                    {
                        // When the new source no longer fits the current member, the member is
                        // reset first, so SetDataConnection below gets the empty member.
                        if (dataConnectionTmp.ShouldChangeDataMember(value))
                        {
                            this.DataMember = "";
                        }

                        m_dataConnection.SetDataConnection(value, this.DataMember);
                        // The connection is unbound before the field is cleared, so the old
                        // manager can release its binding.
                        if (value == null)
                        {
                            this.m_dataConnection = null;
                        }
                    }
                }
            }
		}
		/// <summary>
		/// Gets or Sets the Data Member
		/// </summary>
		[
		DefaultValue(""),
		Category("Data"),
		Description("Indicates a sub-list of the DataSource to show in the DBGrid control")
		]
		public string DataMember
		{
			get
			{
				return m_dataMember;
			}
			set
			{
				m_dataMember = value;
			}
		}

        public override void ResetVisualStyles()
        {
            base.ResetVisualStyles();
            this.RowVisualStyle.WrapMode = GridTextWrapMode.Wrap;
            this.RowVisualStyle.ContentAlignment = GridContentAlignmentFlags.TopLeft;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Columns go first, so the rows built next find their columns in place; layout is adjusted
        /// once, after both.
        /// </summary>
        public void RefreshColumnsAndRows()
        {
            RefreshColumns();
            RefreshRows();
            AdjustLayout();
            Invalidate();
        }

        /// <summary>
        /// Reread the columns of this grid and rebuild the column collection accordingly
        /// </summary>
        public void RefreshColumns()
        {
            DataView dv = GetDataView();

            if (dv != null)
            {
                SetColumnFromDataTable(dv.Table, true);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Regenerate the rows of this grid
        /// </summary>

        public void RefreshRows()
        {
            DataView dv = GetDataView();

            if (dv != null)
            {
                // if we have some valid rows, repopulate the data:
                if (GridControlData == null)
                {
                    GridControlData = new GridData();
                    GridControlData.AutoExpandItemCollection = true;
                }
                GridControlData.Clear();

                SetRowsFromDataTable(dv.Table);

                // add the append row on the end, if appropriate:
                if (AllowUserToAddRows)
                {
                    // The append row is added after the data rows, so it always ends up last.
                    AddNewRow();
                }
            }
        }

        public void SetColumnFromDataTable(DataTable table, [MarshalAs(UnmanagedType.U1)] bool clearFirst)
        {
            try
            {
                // Column events stay off during the bulk rebuild, and the finally block turns them
                // back on even when a column fails to bind.
                ColumnCollection.DisableEvents = true;
                if (clearFirst)
                {
                    ColumnCollection.Clear();
                }

                if (this.DesignMode)
                {
                    IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    // Design-time columns are created through the host, so they become components
                    // that the designer can serialize; as at run time, only into an empty collection.
                    if (!host.Loading && ColumnCollection.Count == 0)
                    {
                        for (int j = 0; j < table.Columns.Count; j++)
                        {
                            DataColumn dbColumn = table.Columns[j];
                            GridColumn gridColumn = (GridColumn)host.CreateComponent(typeof(GridColumn));
                            gridColumn.DataColumnInfo = dbColumn;
                            gridColumn.CommonInit();
                            gridColumn.ColumnName = dbColumn.Caption;
                            ColumnCollection.Add(gridColumn);
                        }
                    }
                }
                // When columns already exist, they are only re-linked to the table by DataIndex,
                // and ordinals outside the table are skipped. New columns are built only when the
                // collection is empty.
                if (ColumnCollection.Count != 0)
                {
                    for (int i = 0; i < ColumnCollection.Count; i++)
                    {
                        GridColumn gc = (GridColumn)ColumnCollection[i];
                        int ordinal = gc.DataIndex;
                        if ((ordinal >= 0) && (ordinal < table.Columns.Count))
                        {
                            DataColumn dataColumn = table.Columns[ordinal];
                            gc.DataColumnInfo = dataColumn;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        DataColumn dataColumn = table.Columns[i];
                        GridColumn column = new GridColumn(dataColumn);
                        column.ColumnName = dataColumn.Caption;
                        ColumnCollection.Add(column);
                    }
                }
            }
            finally
            {
                ColumnCollection.DisableEvents = false;
                // The page count is recomputed even after a failure, so paging matches whatever
                // columns were added.
                ResetColumnPageCount();
            }
        }


        public void SetRowsFromDataTable(DataTable dataView)
        {
            if ((dataView != null) && (GridControlData != null))
            {
                // The rows come through the grid's view when it shows this table, so its filter and sort hold.
                DataView view = GetDataView();
                IEnumerator curRow = (view != null && view.Table == dataView ? (IEnumerable)view : dataView.Rows).GetEnumerator();
                // Row events stay off for the bulk load; totals and page counts are recomputed
                // once, after the loop.
                GridControlData.RowCollection.DisableEvents = true;
                try
                {
                    while (curRow.MoveNext())
                    {
                        // add this data row to our collection:
                        DataRow dataRow = curRow.Current is DataRowView ? ((DataRowView)curRow.Current).Row : curRow.Current as DataRow;
                        // A row deleted from the table stays in it, unreadable, until its changes are accepted;
                        // a deleted row the table never accepted is detached, though still listed while the delete is announced.
                        if (dataRow != null && dataRow.RowState != DataRowState.Deleted && dataRow.RowState != DataRowState.Detached)
                        {
                            GridDataRow gridDataRow = new GridDataRow(dataRow);
                            gridDataRow.AutoFitContent = false;
                            gridDataRow.Height = RowVisualStyle.Height;
                            // ok, we have a new row now, add to it each individual piece of data
                            // as a grid item, updating the grid item with the correct column on
                            // the way (if that's already been initialized).
                            // NOTE: we do not check that every elements from the row exist in the
                            // grid column collection.
                            // NOTE: we could use the DataColumn of each GridColumn instead of their
                            // index in case the order of the rows in the Table does not match each
                            // column's order.
                            object[] columns = dataRow.ItemArray;
                            // Items follow ItemArray order, so item i lines up with column i only
                            // when the grid columns keep the table's column order.
                            for (int i = 0; i < columns.Length; i++)
                            {
                                GridDataItem item = new GridDataItem();
                                item.ItemData = columns[i];
                                gridDataRow.ItemCollection.Add(item);
                            }
                            GridControlData.RowCollection.Add(gridDataRow);
                        }
                    }
                }
                finally
                {
                    GridControlData.RowCollection.DisableEvents = false;
                }

                ResetTotalRowHeight();
                ResetRowPageCount();

                ResetTotalVisibleRowCount();
            }
        }

        /// <summary>
        /// Returns null when there is no connection or list, or when the list (directly, or inside
        /// a BindingSource) is not a DataView.
        /// </summary>
        public DataView GetDataView()
        {
            DataView view = null;

            if ((m_dataConnection != null) && (m_dataConnection.CurrencyManager != null) && (m_dataConnection.CurrencyManager.List != null))
            {
                if (typeof(System.Windows.Forms.BindingSource).IsInstanceOfType(m_dataConnection.CurrencyManager.List))
                {
                    view = (m_dataConnection.CurrencyManager.List as System.Windows.Forms.BindingSource).List as DataView;
                }
                else
                {
                    view = m_dataConnection.CurrencyManager.List as DataView;
                }
            }
            GC.KeepAlive(this);
            return view;
        }
        protected override void OnUpdateItemData(DataItemUpdatedEventArgs e)
		{
			DataView dv = GetDataView();
			DataColumn dc = e.Column.DBColumn;
			if (dc != null)
			{
				DataRow dataRow = e.Row.DataBoundRow;
				// The append row gets a backing DataRow only on its first non-empty value; an
				// empty edit leaves the table unchanged and skips the base handling.
				if ( dataRow == null && e.Row.IsNewRow)
				{
					if (e.DataItem != null && e.DataItem.ItemData != null && e.DataItem.ItemData.ToString().Length > 0)
					{
						try
						{
							dataRow = dv.Table.NewRow();

							e.Row.DataBoundRow = dataRow;
							// The row is linked and added to the table before the flag is cleared,
							// and a fresh append row then takes its place at the end.
							WritingBack = true;
							dv.Table.Rows.Add(dataRow);
							e.Row.IsNewRow = false;
							AddNewRow();
						}
						catch (Exception ex)
						{
							throw ex;
						}
						finally
						{
							WritingBack = false;
						}
					}
					else
					{
						GC.KeepAlive(this);
						return;
					}
				}
				// The value goes to the column's ordinal in the backing row, so it does not depend
				// on the grid column's position.
				if ( dc.Ordinal != -1 && dataRow != null )
				{
					try
					{
						WritingBack = true;
						dataRow[dc.Ordinal] = e.DataItem.ItemData;
					}
					finally
					{
						WritingBack = false;
					}
				}
			}
			base.OnUpdateItemData (e);
			this.AdjustLayout();
			this.Refresh();
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DBGrid dBGrid = this;
                    this.m_dataConnection = null;
                    this.m_dataMember = null;
                    GC.KeepAlive(dBGrid);
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
	}

	#endregion
}
