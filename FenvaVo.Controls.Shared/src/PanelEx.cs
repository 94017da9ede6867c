/*
 * Panel that, after a license check, paints its background through the shared VisualManager unless
 * UseVisualManager is turned off, in which case standard Panel painting is used. PanelExDesigner
 * is registered both as its normal designer and as its root designer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
//
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	///		PanelEx Class
	/// </summary>
	///
	[LicenseProvider(typeof(DORVANEXLicenseProvider))]
	[ToolboxBitmap(typeof(PanelEx))]
	[
		Designer( typeof( PanelExDesigner ) ), 
		Designer( typeof( PanelExDesigner ), typeof( System.ComponentModel.Design.IRootDesigner ) )
	]
	public class PanelEx : Panel
	{
		private License			m_license;
		private bool			m_bUseVisualManager;


		/// <summary>
		/// Initializes a new instance of the PanelEx class.
		/// </summary>
		public PanelEx()
		{
			// Set only after validation succeeds, so the finally block disposes the half-built
			// panel when Validate throws; the exception still propagates to the caller.
			bool bSuccess = false; // using finally so dispose is called if exception occurs

			try
			{
				m_license   = LicenseManager.Validate( typeof( PanelEx ), this );
				m_bUseVisualManager = true;
				bSuccess	= true;
			}
			finally
			{	
				if (!bSuccess)  // something bad happened
				{
					this.Dispose(true);
				}
			}
		}

		#region Properties
		[System.ComponentModel.Description("You can switch between FenvaVo VisualManager and standard panel painting.")]
		[System.ComponentModel.Category("Appearance")]
		[DefaultValue( true )]
		public bool UseVisualManager
		{
			get
			{
				return m_bUseVisualManager; 
			}
			set 
			{
				m_bUseVisualManager = value;
				// Refresh repaints at once, so a change of painting mode shows without waiting for
				// another invalidation.
				Refresh();
			}
		}
		#endregion

		#region Override Methods
		protected override void OnPaint(PaintEventArgs e)
		{
			if(!m_bUseVisualManager)
			{
				base.OnPaint(e);
				return;
			}

			Rectangle rectPanel = ClientRectangle;
			VisualManager visMngr = VisualManager.GetInstance();
			// In this mode base.OnPaint is not called, so only the VisualManager fill is drawn and
			// handlers of the Paint event are not raised.
			ControlVisualDef def  = new ControlVisualDef(e.Graphics, rectPanel, this);

			visMngr.OnFillBarBackground(def); // fill panel

			GC.KeepAlive(this);
		}
		#endregion
		#region Protected methods
        protected override void OnCreateControl() 
		{
			base.OnCreateControl();

			// UserPaint with AllPaintingInWmPaint and DoubleBuffer sends background and foreground
			// drawing through the buffered WM_PAINT path.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
        }  
		#endregion
	}
}
