/*
 * Holds the option set for an MDI tab strip as a component that can be dropped on a form in the
 * designer. The constructor checks the license, fills in the defaults and routes a null parent
 * form through the ParentForm setter. Setting ParentForm registers this component with the
 * LayoutController singleton. When the component is placed on a form at design time, the designer
 * assigns the form being designed. Other code can raise the context-menu event through
 * Fire_MdiTabsContextMenu, while MdiTabChanged can only be raised by subclasses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using FenvaVo.Shared;
using FenvaVo.Controls.TabStrip;

namespace FenvaVo.ControlBars
{
	[ToolboxBitmap (typeof(MdiTabsOptions))]
	[Designer (typeof(MdiTabsOptionsDesigner))]
	[LicenseProvider(typeof(FenvaVo.Shared.DORVANEXLicenseProvider))]
	[Description("Provides FenvaVo MdiTabsOptions component")]
	public class MdiTabsOptions : Component
	{
		/// <summary>
		/// License returned by validation, held for the life of the component.
		/// </summary>
		private License m_license;
		
		public MdiTabsOptions ()
		{
			// LicenseManager.Validate throws a LicenseException when the provider grants no
			// license, so construction stops before any default is set.
			m_license = LicenseManager.Validate(typeof(MdiTabsOptions), this);

			// Each default here should match the property's DefaultValue attribute. The designer
			// writes out only values that differ from it, so a mismatch would make the generated
			// code drop or misstate a setting.
			m_dockStyleTabAlignment = DockStyle.Top;
			// TabLayout and TabStyle have getters only, so the values set here for them and for
			// m_tabStripStyle are what those properties report.
			m_tabStripLayout = TabStripLayout.None;

			m_bSyncTabStyleWithVisualManager = true;
			m_bEnableCloseButton = true;
			m_bEnableTabCloseButton = false;
			m_bEnableNewTab = false;
			m_bActivateTabOnRightClick = true;
			m_bEnableScrollButtons = true;
			m_bShowDefaultContextMenu = true;
			m_tabStripStyle = TabStripStyle.VStudio2005;

			// Assigning through the property rather than the field means RegisterComponent is
			// called with null and this component as soon as it is constructed.
			ParentForm = null;
			// Padding arguments are left, top, right, bottom, so the tab area gets 4 pixels on the
			// left, 2 on top, 2 on the right and 1 at the bottom.
			m_tabAreaPadding = new Padding (4, 2, 2, 1);
			m_tabItemPadding = new Padding (3, 2, 1, 2);

			m_mdiTabsMode = MdiTabsMode.Normal;
		}
		
		public event   System.EventHandler MdiTabChanged;
		public event MdiTabsContextMenuHandler MdiTabContextMenu;

		protected void raise_MdiTabChanged (object sender, System.EventArgs e)
		{
			// The delegate is copied to a local first so that a handler removed between the null
			// check and the call cannot cause a null reference.
			System.EventHandler handler = MdiTabChanged;
			if (handler != null)
			{
				handler (sender, e);
			}
		}

		protected void raise_MdiTabContextMenu (object sender, MdiTabsContextMenuEventArgs e)
		{
			// The same local-copy pattern as raise_MdiTabChanged.
			MdiTabsContextMenuHandler handler = MdiTabContextMenu;
			if (handler != null)
			{
				handler (sender, e);
			}
		}
		
		#region properties
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (DockStyle.Top)]
		public DockStyle TabAlignment
		{
			get
			{
				return m_dockStyleTabAlignment;
			}
			set
			{
				m_dockStyleTabAlignment = value;
			}
		}

		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (TabStripLayout.None)]
		public TabStripLayout TabLayout
		{
			get
			{
				return m_tabStripLayout;
			}
			//make TabLayout is read only
		}
		
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (TabStripStyle.VStudio2005)]
		public TabStripStyle TabStyle
		{
			get
			{
				return m_tabStripStyle;
			}
		}
		
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (true)]
		public bool SyncTabStyleWithVisualManager
		{
			get
			{
				return m_bSyncTabStyleWithVisualManager;
			}
			set
			{
				m_bSyncTabStyleWithVisualManager = value;
			}
		}
		
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (true)]
		public bool EnableCloseButton
		{
			get
			{
				return m_bEnableCloseButton;
			}
			set
			{
				m_bEnableCloseButton = value;
			}
		}
		
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (true)]
		public bool EnableScrollButtons
		{
			get
			{
				return m_bEnableScrollButtons;
			}
			set
			{
				m_bEnableScrollButtons = value;
			}
		}

		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (false)]
		public bool EnableTabCloseButton
		{
			get
			{
				return m_bEnableTabCloseButton;
			}
			set
			{
				m_bEnableTabCloseButton = value;
			}
		}
		
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (false)]
		public bool EnableNewTab
		{
			get
			{
				return m_bEnableNewTab;
			}
			set
			{
				m_bEnableNewTab = value;
			}
		}
		
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (true)]
		public bool ActivateTabOnRightClick
		{
			get
			{
				return m_bActivateTabOnRightClick;
			}
			set
			{
				m_bActivateTabOnRightClick = value;
			}
		}
		
		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (true)]
		public bool ShowDefaultContextMenu
		{
			get
			{
				return m_bShowDefaultContextMenu;
			}
			set
			{
				m_bShowDefaultContextMenu = value;
			}
		}

		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (false)]
		public bool RightImageMargin
        {
            get
			{
				return m_bShowRightMargin;
			}
            set
            {
				m_bShowRightMargin = value;
			}
		}

		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (false)]
		public bool TextMargin
        {
            get
			{
				return m_bShowTextMargin;
			}
            set
            {
				m_bShowTextMargin = value;
			}
		}
		
		[Browsable(false)]
		public Form ParentForm
		{
			set
			{
				m_parentForm = value;
				// Registration runs on every set, so assigning the same form twice calls
				// RegisterComponent twice.
				LayoutController.GetInstance().RegisterComponent (value, this);
			}
			get
			{
				return m_parentForm;
			}
		}

		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (MdiTabsMode.Normal)]
		public MdiTabsMode TabsMode
		{
			set
			{
				m_mdiTabsMode = value;
			}
			get
			{
				return m_mdiTabsMode;
			}
		}

		[Browsable(true)]
		[Category("FenvaVo")]
		[DefaultValue (false)]
		public bool HorizontalTextAlways {
			get;
			set; } = false;
		
		/// <summary>
		/// With no DefaultValue or ShouldSerialize method, the designer writes this value out every
		/// time.
		/// </summary>
		[Browsable(true)]
		[Category("FenvaVo")]	
		public Padding TabAreaPadding
		{
			get
			{
				return m_tabAreaPadding;
			}
			set
			{
				m_tabAreaPadding = value;
			}
		}
		
		/// <summary>
		/// With no attributes this property is still browsable, and the property grid lists it
		/// under the Misc category.
		/// </summary>
		public Padding TabItemPadding
		{
			get
			{
				return m_tabItemPadding;
			}
			set
			{
				m_tabItemPadding = value;
			}
		}

		#endregion
		
		#region public operation
		/// <summary>
		/// Lets outside code raise MdiTabContextMenu; the sender is always this component, whatever
		/// the caller is.
		/// </summary>
		public void Fire_MdiTabsContextMenu (MdiTabsContextMenuEventArgs e)
		{
			raise_MdiTabContextMenu (this, e);
		}

		#endregion
		#region implement IDispose
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose (System.Boolean disposing)
		{
			// The finally block makes base.Dispose(true) run even if OnDisposing throws.
			if (disposing)
				try
				{
					OnDisposing();
				}
				finally
				{
					base.Dispose (true);
				}
			else
				base.Dispose (false);
		}
		#endregion
		
		private void OnDisposing()
		{
		}
		
		private Form m_parentForm;
		private Padding m_tabAreaPadding;
		private Padding m_tabItemPadding;
		private MdiTabsMode m_mdiTabsMode;
		private DockStyle m_dockStyleTabAlignment;
		private TabStripLayout m_tabStripLayout;
		private TabStripStyle m_tabStripStyle;
		private bool m_bSyncTabStyleWithVisualManager;
		private bool m_bEnableCloseButton;
		private bool m_bEnableScrollButtons;
		private bool m_bEnableTabCloseButton;
		private bool m_bEnableNewTab;
		private bool m_bActivateTabOnRightClick;
		private bool m_bShowDefaultContextMenu;
		private bool m_bShowRightMargin;
		private bool m_bShowTextMargin;
	}

	/// <summary>
	/// Designer that links the component to the form being designed when it is sited.
	/// </summary>
	public class MdiTabsOptionsDesigner : ComponentDesigner
	{
		public MdiTabsOptionsDesigner ()
		{
		}

		public override void Initialize(IComponent iComponent)
		{
			base.Initialize (iComponent);

			// Sets a process-wide flag; nothing in this class resets it.
			GlobalSettings.DesignMode = true;
			
			IDesignerHost designerHost = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			// The root component is the object being designed, so the link is made only when that
			// object is a Form.
			Form parentForm = designerHost.RootComponent as Form;
			if (parentForm != null)
			{
				MdiTabsOptions mdiTabsOptions = this.Component as MdiTabsOptions;
				if (mdiTabsOptions != null)
				{
					// Goes through the ParentForm setter, so the design-time form is registered
					// with LayoutController as well.
					mdiTabsOptions.ParentForm = parentForm;
				}
			}
		}
	}
}
