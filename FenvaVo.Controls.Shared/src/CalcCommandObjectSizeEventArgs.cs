/*
 * Carries a request to size a command object: a handler reads CommandObject, writes ObjectSize,
 * sets Handled and may attach extra data through Context. Handled starts false, so the code that
 * raises the event can tell whether any handler answered.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace FenvaVo.Controls.Shared
{
	public class CalcCommandObjectSizeEventArgs : HandledEventArgs, IDisposable
	{
		public CalcCommandObjectSizeEventArgs(ICommandObject @object, Size defaultSize)
		{
			Handled = false;
			m_object = @object;
			ObjectSize = defaultSize;
		}

		/// <summary>
		/// Without a default, ObjectSize stays Size.Empty (0 by 0) until a handler assigns one.
		/// </summary>
		public CalcCommandObjectSizeEventArgs(ICommandObject @object)
		{
			Handled = false;
			m_object = @object;
		}

		private void ReleaseResources()
		{
		}

		public ICommandObject CommandObject
		{
			get
			{
				return m_object;
			}
		}

		public Size ObjectSize
		{
			get
			{
				return m_objectSize;
			}
			set
			{
				m_objectSize = value;
			}
		}

		public object Context
		{
			get
			{
				return m_context;
			}
			set
			{
				m_context = value;
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseResources();
            }
		}

        public void Dispose()
        {
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
        }

		private ICommandObject m_object;

		private Size m_objectSize;

		private object m_context;
	}
}
