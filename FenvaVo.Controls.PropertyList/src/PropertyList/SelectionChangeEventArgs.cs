/*
 * Event data naming the property-list item a selection change refers to. Dispose follows the
 * standard pattern but releases nothing, since DisposeMembers is empty.
 */
using System;

namespace FenvaVo.Controls.PropertyList
{
    public class SelectionChangeEventArgs : System.EventArgs, System.IDisposable
	{

		private PropertyListItem m_element;


		public SelectionChangeEventArgs(PropertyListItem prop)
		{
			m_element = prop;
		}


		public PropertyListItem Element
		{
			get { return m_element; }
		}




		#region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
			if (disposing)
            {
				DisposeMembers(); 
            }
        }

		private void DisposeMembers()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
        }



		#endregion


	}
}
