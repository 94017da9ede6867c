using System;
using System.Collections;
using System.Windows.Forms;

namespace FenvaVo.ControlBars 
{
	/// <summary>
	/// This class represents a collection of DockBar objects.
	///	</summary>
	public class DockBarCollection : System.Collections.ArrayList, System.IDisposable
	{
		/// <summary>
		/// Constructor.
		///	</summary>
		public DockBarCollection () : base()
		{
		}

		/// <summary>
		/// Gets or sets the DockBar object at the given position.
		///	</summary>
		/// <value>
		///	DockBar item.
		///	</value>
		public new DockBar this[int index]
		{
			get 
			{
				// A non-DockBar element placed in the list through the base ArrayList members
				// comes back as null here instead of throwing.
				return base[index] as DockBar;
			}
			set 
			{
				base[index] = value;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the unmanaged resources used by the object and, optionally, releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{	
			// The collection does not dispose the DockBars it holds.
			if (disposing)
			{
				// Dispose managed resources.
			}
		}

		/// <summary>
		/// Releases all resources used by the collection.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			// take this object off the finalization queue 
			// and prevent finalization code for this object
			// from executing a second time.
			System.GC.SuppressFinalize(this);
		}

		#endregion


	}
}
