/*
 * Event data for checking a proposed new value for a property-list item before it is applied.
 * Handlers inspect Element and NewValue and set Valid. Dispose releases nothing, since
 * DisposeMembers is empty.
 */
using System;

namespace FenvaVo.Controls.PropertyList
{
    public class ValidatePropertyEventArgs : System.EventArgs, System.IDisposable
	{

		private PropertyListItem m_element;
		private object m_newValue;
		private bool m_isValid;


		public ValidatePropertyEventArgs(PropertyListItem prop, object newValue)
		{
			m_element =	 prop;
			m_newValue = newValue;
			// Valid starts true, so the value counts as valid unless a handler sets it to false.
			Valid = true;
		}


		public PropertyListItem Element
		{
			get { return m_element; }
		}

		public object NewValue
		{
			get { return m_newValue; }
		}

		public bool Valid
		{
			get { return m_isValid; }
			set { m_isValid = value; }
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
