using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Manage the customization mode in the whole desinging mode
	/// </summary>
	public class CustomizeManager : IDisposable 
	{
		#region Public events

		/// <summary>
		/// Event that fires when customization mode state changed
		/// </summary>
		public event EventHandler CustomizeModeChanged;

		#endregion

		#region Protected fields

		/// <summary>
		/// true if in customized mode
		/// </summary>
		protected bool m_customizeMode;
		#endregion

		#region Construction/Destruction

		/// <summary>
		/// Constructor
		///</summary>
		public CustomizeManager()
			: base()
		{
			m_customizeMode = false;
		}

		/// <summary>
		/// Destruction
		/// </summary>
		private void ReleaseResources()
		{
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Returns customize mode flag
		/// </summary>
		/// <remarks> Overriding CustomizeMode property is also available</remarks>
		public virtual bool IsCustomizeMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_customizeMode;
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Work happens only on a real change, so setting the same value raises no events.
				if (m_customizeMode != value)
				{
					m_customizeMode = value;

					// Local subscribers are notified first. The global flag and the global
					// notifier are updated afterwards, so handlers of CustomizeModeChanged still
					// read the previous global setting.
					EventArgs e = new EventArgs();
					OnCustomizeModeChanged(e);

					GlobalSettings.IsCustomizeMode = value;
					GlobalNotifier.GetInstance().FireCustomizeModeChanged();
				}

				GC.KeepAlive(this);
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Called when a user-customization mode switched on and off
		/// </summary>
		/// <param name="e">event argument</param>
		protected virtual void OnCustomizeModeChanged(EventArgs e)
		{
			// The null check lets the mode change before anyone subscribes. With no handlers
			// attached, nothing is raised.
			if (CustomizeModeChanged != null)
			{
				CustomizeModeChanged(this, e);
			}
		}
		#endregion

		#region IDisposable members
		/// <summary>
		/// Release resources
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseResources();
			}
		}

		/// <summary>
		/// Release resources
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed after explicit disposal, so a derived finalizer does not
			// run a second release.
			GC.SuppressFinalize(this);

			GC.KeepAlive(this);
		}
		#endregion
	}
}
