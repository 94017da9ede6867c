using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using FenvaVo.ControlBars.Design;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// This component provides a context menu for the controls in the same form,
	/// basically it is a toolbar that by default is not visible.
	/// </summary>
	[LicenseProvider(typeof(DORVANEXLicenseProvider))]
	[ToolboxItem(typeof(FenvaVo.ControlBars.Design.DORVANEXCreatorToolboxItem))]
	[ToolboxBitmap(typeof(FenvaVo.ControlBars.ContextMenuManager))]
	[Designer(typeof(DORVANEXContextMenuManagerDesigner))]
	public class ContextMenuManager : System.ComponentModel.Component
	{
		private License			    m_license;
		private ToolbarButtonCollection m_popupMenuButtons;

		/// <summary>
		/// Specifies the menu items displayed in the context menu.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Data")]
		[Editor(typeof(FenvaVo.ControlBars.Design.ContextMenuButtonCollectionEditor),typeof(UITypeEditor))]
		public ToolbarButtonCollection PopupMenuItems
		{
			get
			{
				return m_popupMenuButtons;
			}
		} //end PopupMenuItems

		/// <summary>
		/// Default constructor. Creates a new instance of this component.
		/// </summary>
		public ContextMenuManager()
		{
			// If validation throws, the finally block disposes this partly built component before
			// the exception leaves the constructor.
			bool bSuccess = false;

			try
			{
				m_license = LicenseManager.Validate(typeof(ContextMenuManager), this);
				// The collection is created with no owning toolbar; the component itself is never
				// shown.
				m_popupMenuButtons = new ToolbarButtonCollection(null);
				bSuccess = true;
			}
			finally
			{
				if (bSuccess == false)
				{
					Dispose(true);
				}
			}
		}
	} //end ContextMenuManager
}
