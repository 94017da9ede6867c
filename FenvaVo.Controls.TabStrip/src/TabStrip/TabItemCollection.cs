using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

using FenvaVo.Shared;
using FenvaVo.Shared.Localization;

using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.TabStrip
{
	/// <summary>
	/// TabItemCollection collection class
	/// </summary>
	public class TabItemCollection : CollectionWithEvents, IDisposable
	{
		#region Construction and Distruction

		/// <summary>
		/// TabItemCollection constructor
		/// </summary>
		public TabItemCollection()
		{
		}


		/// <summary>
		/// Release all resources held by us.
		/// </summary>
		private void pr_OnDestruct()
		{
		}

		#endregion Construction and Distruction

		#region Public methods

		/// <summary>
		/// Allows indexing by Label
		/// </summary>
		public TabItem this[string value]
		{
			get
			{
				// Items made by the new-tab feature are skipped. Lookup is ordinal, exact and
				// case-sensitive, and returns the first match or null. A null Label on an item
				// throws here.
				int nIndex = 0;

				if (nIndex < List.Count)
				{
					TabItem item;
					do
					{
						item = this[nIndex];
						if (!item.IsNewTab && item.Label.CompareTo(value) == 0)
						{
							return item;
						}
						++nIndex;
					}
					while (nIndex < List.Count);
				}

				GC.KeepAlive(this);

				return null;
			}
		}


		/// <summary>
		/// Allows indexing by Point.
		/// </summary>
		public TabItem this[Point value]
		{
			get
			{
				// The first item whose last laid-out rectangle contains the point is returned,
				// whether or not it is visible.
				int nIndex = 0;

				if (nIndex < List.Count)
				{
					TabItem item;
					do
					{
						item = this[nIndex];
						Rectangle rectTab = item.TabItemRect;
						if (rectTab.Contains(value))
						{
							return item;
						}
						++nIndex;
					}
					while (nIndex < List.Count);
				}

				GC.KeepAlive(this);

				return null;
			}
		}


		/// <summary>
		/// Allows indexing by Control.
		/// </summary>
		public TabItem this[Control value]
		{
			get
			{
				int nIndex = 0;

				if (nIndex < List.Count)
				{
					TabItem item;

					do
					{
						item = this[nIndex];
						// This compares references, so passing null finds the first item that has
						// no related control.
						if (item.RelatedControl == value)
						{
							return item;
						}
						++nIndex;
					}
					while (nIndex < List.Count);
				}

				GC.KeepAlive(this);

				return null;
			}
		}


		/// <summary>
		/// Get the item at index.
		/// </summary>
		public TabItem this[int index]
		{
			get
			{
				// A non-TabItem entry gives null, not an exception. An index out of range throws
				// from List.
				TabItem itemCtrl = List[index] as TabItem;

				GC.KeepAlive(this);

				return itemCtrl;
			}

			set
			{
				List[index] = value;

				GC.KeepAlive(this);
			}
		}


		/// <summary>
		/// Add a tab item
		/// </summary>
		public override int Add(object value)
		{
			// Only the exact TabItem type is accepted and subclasses are refused. A null value
			// throws NullReferenceException before this check.
			if (!value.GetType().Equals(typeof(TabItem)))
			{
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentException(LocalizeManager.GetResourceString("ID_TABSTRIP_TABCOLLECTION_EXCEPTION1", culture));
			}

			int nRetValue = List.Add(value);

			GC.KeepAlive(this);

			return nRetValue;
		}


		/// <summary>
		/// Insert at a specified location
		/// </summary>
		public override void Insert(int index, Object value)
		{
			if (!value.GetType().Equals(typeof(TabItem)))
			{
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentException(LocalizeManager.GetResourceString("ID_TABSTRIP_TABCOLLECTION_EXCEPTION1", culture));
			}

			List.Insert(index, value);

			GC.KeepAlive(this);
		}


		/// <summary>
		/// Remove a control from the collection.
		/// </summary>
		public void Remove(Control value)
		{
			TabItem item = this[value];
			if (item != null)
			{
				// Only the first item linked to the control is removed, and that item is not
				// disposed.
				List.Remove(item);
			}

			GC.KeepAlive(this);
		}


		/// <summary>
		/// Public method to get the number of visible items in our collection.
		/// </summary>
		public int GetNumberOfVisibleItems()
		{
			// simply iterate over our list and count the visible items
			int numberOfVisibleItems = 0;
			for (int nIndex = 0; nIndex < List.Count; ++nIndex)
			{
				if (this[nIndex].Visible == true)
				{
					++numberOfVisibleItems;
				}
			}

			GC.KeepAlive(this);

			return numberOfVisibleItems;
		}


		/// <summary>
		/// Get the index of the first visible tab item.
		/// </summary>
		public int FirstVisibleTabIndex
		{
			get
			{
				for (int nIndex = 0; nIndex < List.Count; ++nIndex)
				{
					if (this[nIndex].Visible == true)
					{
						return nIndex;
					}
				}

				GC.KeepAlive(this);

				// -1 means no item is visible, and that includes an empty list.
				return -1;
			}
		}


		/// <summary>
		/// Get the index of the last visible tab item.
		/// </summary>
		public int LastVisibleTabIndex
		{
			get
			{
				int nIndex = List.Count - 1;
				while (nIndex >= 0)
				{
					if (this[nIndex].Visible == true)
					{
						return nIndex;
					}

					--nIndex;
				}

				GC.KeepAlive(this);

				return -1;
			}
		}


		/// <summary>
		/// Get the index of an item.
		/// </summary>
		public int IndexOf(TabItem value)
		{
			int retVal = List.IndexOf(value);

			GC.KeepAlive(this);

			return retVal;
		}


        /// <summary>
        /// Get/Set the control's selected tab.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // This returns the first selected item, or -1 if none is selected.
                int nIndex = 0;

                if (nIndex < List.Count)
                {
                    do
                    {
                        if (this[nIndex].Selected == true)
                        {
                            return nIndex;
                        }

                        ++nIndex;
                    }
                    while (nIndex < List.Count);
                }

                GC.KeepAlive(this);

                return -1;
            }

            set
            {
                if (value >= 0 && value < List.Count)
                {
                    this[value].Selected = true;
                    // Other selected tabs are cleared here, so only one tab ends up with Selected true.
                    for (int nIndex = 0; nIndex < List.Count; ++nIndex)
                    {
                        if (nIndex != value && this[nIndex].Selected == true)
                        {
                            this[nIndex].Selected = false;
                        }
                    }

                    GC.KeepAlive(this);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("SelectedIndex - value is out of range.");
                }
            }
        }


		#endregion Public methods

		#region Base overrides

		/// <summary>
		/// Dispose
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				pr_OnDestruct();
			}
		}


		/// <summary>
		/// Dispose
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		#endregion Base overrides
	}
}
