using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Binds a DBGrid to its data source through a CurrencyManager and reloads the grid when
	/// the source is set, reset or its rows change.
	/// </summary>
	public class DataConnectionManager
	{
		private readonly DBGrid m_owner;
		private BindingContext m_bindingContext;

		public DataConnectionManager(DBGrid owner)
		{
			m_owner = owner;
		}

		public object DataSource { get; private set; }

		public CurrencyManager CurrencyManager { get; private set; }

		private BindingContext Context
		{
			get
			{
				if (m_owner.BindingContext != null)
					return m_owner.BindingContext;
				if (m_bindingContext == null)
					m_bindingContext = new BindingContext();
				return m_bindingContext;
			}
		}

		/// <summary>
		/// Binds to dataSource (and the sub-list dataMember) and loads its columns and rows;
		/// a null source unbinds.
		/// </summary>
		public void SetDataConnection(object dataSource, string dataMember)
		{
			if (CurrencyManager != null)
				CurrencyManager.ListChanged -= new ListChangedEventHandler(ListChanged);

			DataSource = dataSource;
			CurrencyManager = null;
			if (dataSource == null)
				return;

			CurrencyManager = (CurrencyManager)Context[dataSource, dataMember ?? ""];
			CurrencyManager.ListChanged += new ListChangedEventHandler(ListChanged);
			if (m_owner.Site == null || !m_owner.Site.DesignMode)
				m_owner.RefreshColumnsAndRows();
		}

		/// <summary>
		/// True when the owner's DataMember names no list of newSource.
		/// </summary>
		public bool ShouldChangeDataMember(object newSource)
		{
			string member = m_owner.DataMember;
			if (newSource == null || string.IsNullOrEmpty(member))
				return false;
			try
			{
				BindingManagerBase manager = Context[newSource, member];
				return manager == null;
			}
			catch (ArgumentException)
			{
				return true;
			}
		}

		private void ListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.Reset)
				m_owner.RefreshColumnsAndRows();
			// Rows added, changed (or moved by a sorted view) or deleted in the list are reloaded, save for
			// the owner's own write back of a cell.
			else if (!m_owner.WritingBack && (e.ListChangedType == ListChangedType.ItemAdded ||
				e.ListChangedType == ListChangedType.ItemChanged || e.ListChangedType == ListChangedType.ItemDeleted ||
				e.ListChangedType == ListChangedType.ItemMoved))
			{
				m_owner.RefreshRows();
				// The rows come back in the view's order, so the grid's sort is made again.
				if (m_owner.SortedColumn != null && m_owner.ColumnCollection.IndexOf(m_owner.SortedColumn) != -1)
					m_owner.GridControlData.Sort(m_owner.SortedColumn.DataIndex, m_owner.SortedColumn.SortedAZ);
				m_owner.AdjustLayout();
				m_owner.Invalidate();
			}
		}
	}
}
