using System;
using System.ComponentModel;
using System.Drawing.Design;
using FenvaVo.ControlBars.Design;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents a collection of the CommandBar objects.
	/// </summary>
	[Editor(typeof(DORVANEXCommandBarsCollectionEditor), typeof(UITypeEditor))]
	public class CommandBarCollection: CollectionWithEvents, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the CommandBarCollection class.
		/// </summary>
		public CommandBarCollection()
		{
		}

		/// <summary>
		/// Executes tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing">TRUE to release managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				DisposeManaged();
			}
		}

		/// <summary>
		/// Executes tasks associated with freeing, releasing, or resetting resources.
		/// </summary>
		public override sealed void Dispose()
		{
			//Calls the Dispose(bool disposing) method 
			//with the parameter value set to TRUE.
			Dispose(true);
			// The collection has no finalizer work left once disposed, so finalization is skipped.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Released Managed Resources
		/// </summary>
		private void DisposeManaged()
		{
		}

		/// <summary>
		/// Gets or sets a CommandBar object in the collection with a specified index.
		/// </summary>
		public CommandBar this[int index]
		{
			get 
			{
				// The cast yields null rather than throwing when the stored item is not a
				// CommandBar; an out-of-range index still throws from List.
				CommandBar result = List[index] as CommandBar;
				// Keeps this collection reachable until the item has been read.
				GC.KeepAlive(this);
				return result;
			}
			set 
			{ 
				// Assignment goes through the base collection's List, so its change events fire
				// for the replaced item.
				List[index] = value; 
				GC.KeepAlive(this);
			}
		}
	}
}
