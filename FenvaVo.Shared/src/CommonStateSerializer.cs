using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;

namespace FenvaVo.Shared
{
	/// <summary>
	/// CommonStateSerializer is used to serialize and deserialize a <see cref="Control"/> element.
	/// </summary>
	public class CommonStateSerializer : IDisposable 
	{ 
        private bool m_visible;
		private string m_text;
		private Rectangle m_bounds;
		private Cursor m_cursor;
		private FormWindowState m_windowState;
		private bool m_isMdiChild;

		/// <summary>
		/// Initializes a new instance of the CommonStateSerializer class.
		/// </summary>
		public CommonStateSerializer()
		{
		}
		
		/// <summary>
		/// Returns an indicator whether the target element is visible.
		/// </summary>
		/// <returns>An indicator whether the target element is visible.</returns>
		public bool IsVisible()
		{
		    return m_visible;
		}
		
		/// <summary>
		/// Returns an indicator whether the target element is the MDI child.
		/// </summary>
		/// <returns>An indicator whether the target element is the MDI child.</returns>
		public bool IsMdiChild()
		{
		    return m_isMdiChild;
		}
		
		/// <summary>
		/// Returns the current element bounds values.
		/// </summary>
		/// <returns>The current element bounds values.</returns>
		public Rectangle GetBounds()
		{
		    return m_bounds;
		}
		
		/// <summary>
		/// Returns the current element window state values.
		/// </summary>
		/// <returns>The current element window state values.</returns>
		public FormWindowState GetWindowState()
		{
		    return m_windowState;
		}
		
		/// <summary>
		/// Returns the current element cursor.
		/// </summary>
		/// <returns>The current element cursor.</returns>
		public Cursor GetCursor()
		{
		    return m_cursor;
		}
		
		/// <summary>
		/// Returns the current element text.
		/// </summary>
		/// <returns>The current element text.</returns>
		public string GetText()
		{
		    return m_text;
		}
		
        /// <summary>
		/// Implements copying a content of the common serializer.
		/// </summary>
		/// <param name="src">The source serializer.</param>
		public void Copy(CommonStateSerializer src)
		{
			m_visible = src.m_visible;
			m_text = src.m_text;
			Rectangle r = src.m_bounds;
			m_bounds = r;
			m_cursor = src.m_cursor;
			m_windowState = src.m_windowState;
			m_isMdiChild = src.m_isMdiChild;
		}

		/// <summary>
		/// Implements serialization of the common serializer.
		/// </summary>
		/// <param name="info">The destination serialization info.</param>
		/// <param name="context">The serialization context.</param>
        public void Write(SerializationInfo info, StreamingContext context)
        {
            // The key names here must match those in Read; changing one breaks reading data saved
            // earlier.
            info.AddValue("Visible", m_visible);
			info.AddValue("Text", m_text);

            info.AddValue("Left", m_bounds.Left);
            info.AddValue("Top", m_bounds.Top);
            info.AddValue("Width", m_bounds.Width);
            info.AddValue("Height", m_bounds.Height);
            info.AddValue("IsMdiChild", m_isMdiChild);
			
			CursorConverter cc = new CursorConverter();
			// Cursor and window state are stored as strings in
			// GlobalSettings.SerializationCulture, so the values written can be parsed back on
			// another machine.
			info.AddValue("Cursor", 
				cc.ConvertToString(null, GlobalSettings.SerializationCulture, m_cursor));
			
			EnumConverter ec = new EnumConverter(typeof(FormWindowState));
			info.AddValue("WindowState", ec.ConvertToString(
				null, GlobalSettings.SerializationCulture, m_windowState));
		}
        
        /// <summary>
		/// Implements deserialization of the common serializer.
		/// </summary>
		/// <param name="info">The source serialization info.</param>
		/// <param name="context">The serialization context.</param>
        public void Read(SerializationInfo info, StreamingContext context)
        {
            m_visible = info.GetBoolean("Visible");
			m_text = info.GetString("Text");
			
			m_bounds = new Rectangle(
				info.GetInt32("Left"), info.GetInt32("Top"),
				info.GetInt32("Width"), info.GetInt32("Height"));
			
			CursorConverter cc = new CursorConverter();
			string strCursor = info.GetString("Cursor");
			
			// An empty cursor string leaves m_cursor unchanged, and ApplyRestoredInfo then keeps
			// the control's own cursor.
			if (strCursor.Length > 0)
			{
				// A cursor name the converter cannot read back (Mono's CursorConverter reads no
				// names) also leaves m_cursor unchanged.
				try
				{
					m_cursor = cc.ConvertFromString(null, 
						GlobalSettings.SerializationCulture, strCursor) as Cursor;
				}
				catch (NotSupportedException)
				{
				}
			}
			
			// Data that lacks WindowState or holds a value that cannot be parsed falls back to
			// Normal instead of failing the whole read.
			try
			{
				EnumConverter ec = new EnumConverter(typeof(FormWindowState));
				string strState = info.GetString("WindowState");
				m_windowState = (FormWindowState)ec.ConvertFromString(null, 
					GlobalSettings.SerializationCulture, strState);
			}
			catch (Exception)
			{
				m_windowState = FormWindowState.Normal;
			}
			
			// Data that lacks IsMdiChild reads as not an MDI child.
			try
			{
                m_isMdiChild = info.GetBoolean("IsMdiChild");
			}
			catch (Exception)
			{
				m_isMdiChild = false;
			}
		}
		
		/// <summary>
		/// Applies the current serializer values to the specified element.
		/// </summary>
		/// <param name="control">The control element.</param>
		/// <param name="ignoreVisibleFlag">The ignore target element visible state indicator.</param>
		public void ApplyRestoredInfo(Control control, bool ignoreVisibleFlag)
		{
			if (!ignoreVisibleFlag)
			{
				control.Visible = m_visible;
			}
			
			// Only an exact Form has its text skipped; classes derived from Form still get their
			// text restored.
			if (typeof(Form) != control.GetType())
			{
				control.Text = m_text;
			}
			
			// MDI children keep the bounds they are given, and the saved bounds are not reapplied.
			if (!m_isMdiChild)
			{
				control.Bounds = m_bounds;
			}
			
			if (m_cursor != null)
			{
				control.Cursor = m_cursor;
			}
			
			// Window state is applied last, after bounds, so a maximized form restores its
			// normal-size bounds first; it is skipped with the visible flag.
			if (control is Form && !ignoreVisibleFlag)
			{
				((Form)control).WindowState = m_windowState;
			}
		}
		
		/// <summary>
		/// Applies the current serializer values to the specified element.
		/// </summary>
		/// <param name="control">The control element.</param>
		public void ApplyRestoredInfo(Control control)
		{
			ApplyRestoredInfo(control, false);
		}
		
		/// <summary>
		/// Gets the current values from the specified element.
		/// </summary>
		/// <param name="control">The control element.</param>
		public void UpdateCommonState(Control control)
		{
			m_visible = control.Visible;
			m_text = control.Text;
			m_cursor = control.Cursor;
			m_isMdiChild = false;
			if (control is Form)
			{
			    Form form = control as Form;
                FormWindowState state = form.WindowState;
                m_windowState = state;
				
				// For a minimized or maximized form, RestoreBounds is saved instead, so restoring
				// gives a normal-size window rather than the maximized or minimized rectangle.
				if (state != FormWindowState.Minimized && 
					state != FormWindowState.Maximized)
				{
                    Rectangle r = form.Bounds;
                    m_bounds = r;
				}
				else
				{
                    Rectangle r = form.RestoreBounds;
                    m_bounds = r;
				}
                m_isMdiChild = form.IsMdiChild;
			}
			else
			{
                Rectangle r = control.Bounds;
                m_bounds = r;
                // Controls that are not forms always record Normal.
                m_windowState = FormWindowState.Normal;
			}
		}		
		
		
		private void FreeResources()
    	{
			// Do nothing.
    	}

		// Dispose(bool disposing) executes in two distinct scenarios. 
		// If disposing equals true, the method has been called directly 
		// or indirectly by a user's code. Managed and unmanaged resources 
		// can be disposed. 
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference 
		// other objects. Only unmanaged resources can be disposed. 
		protected virtual void Dispose(bool disposing)
		{
			// No resources are held; FreeResources runs only on the finalizer path and does
			// nothing.
			if (!disposing)
			{ 
				FreeResources();
			}
		} 

		// Call the Dispose(bool) method and suppress finalization.
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		} 
    }
}
