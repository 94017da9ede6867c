using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using FenvaVo.Shared;

namespace FenvaVo.Controls.BackstageView
{
	/// <summary>
	/// Represents a collection of tab items for the backstage view.
	/// </summary>
	[Editor(typeof(BackstageTabItemsCollectionEditor), typeof(UITypeEditor))]
	public class BackstageTabItemCollection : CollectionWithEvents, IDisposable
	{
		#region C-Tors
		/// <summary>
		/// Constructor
		/// </summary>
		public BackstageTabItemCollection() : base()
		{
		}
		#endregion

		/// <summary>
		/// There is nothing to release, so disposing has no effect beyond suppressing finalization.
		/// </summary>
		private void ReleaseResources()
		{
		}
		#region Properties
		/// <summary>
		/// Gets a BackstageTabItem object located in the specified position
		/// </summary>
		/// <param name="index">An index</param>
		public BackstageTabItem this[int index]
		{
			get
			{
				// A stored element of another type reads back as null rather than throwing. An
				// index out of range throws.
				BackstageTabItem item = List[index] as BackstageTabItem;

				return item;
			}
			set
			{
				List[index] = value;
			}
		}
		#endregion

		#region CollectionWithEvents overrides
		/// <summary>
		/// Called when new item was added to the collection
		/// </summary>
		/// <param name="index">An inserted item index</param>
		/// <param name="value">An inserted item</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// Called when item was removed from the collection
		/// </summary>
		/// <param name="index">A removed item index</param>
		/// <param name="value">A removed item</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
		}

		/// <summary>
		/// Inserts an element to collection
		/// </summary>
		/// <param name="index">An element index</param>
		/// <param name="value">An element</param>
		public override void Insert(int index, object value)
		{
			List.Insert (index, value);
		}

		/// <summary>
		/// Adds an element to collection
		/// </summary>
		/// <param name="object">An element</param>
		public override int Add(object @object)
		{
			return List.Add (@object);
		}

		/// <summary>
		/// Returns an element's index
		/// </summary>
		/// <param name="value">An element</param>
		/// <returns>An element's index</returns>
		public virtual int IndexOf (object value)
		{
			return List.IndexOf (value);
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Destructor
		/// </summary>
		/// <param name="bDisposing">Disposing flag</param>
		protected virtual void Dispose(bool bDisposing)
		{
			if (bDisposing)
				ReleaseResources();
		}

		/// <summary>
		/// Disposes the collection
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);

			// Remove this object from the list of object calling its destructor
			// upon garbage collection
			GC.SuppressFinalize (this);
		}
		#endregion
	}
}
