/*
 * Provides design-time support for ToolboxControl. Mouse messages on the control are intercepted
 * so that clicks select the toolbox, one of its groups or one of its items in the host's selection
 * service. Right-clicks select the hit object and open one of three context menus, all built in
 * Initialize. Menu commands either change the selection themselves or hand off to the host's
 * delete and properties commands, the group's own designer or the event binding service.
 * Double-clicking an item binds its ExecuteCommand event to a generated handler name and opens the
 * code. Component change notifications keep the group collection and layout in step, and a
 * property filter hides a set of inherited properties.
 */
namespace FenvaVo.Controls.Toolbox
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Resources;
    using System.Windows.Forms.Layout;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Reflection;
    using FenvaVo.Shared;
    using FenvaVo.Controls.Shared;

    /// <summary>
    /// Designer for a ToolboxControl. It works through the host's selection, component change, menu
    /// command, event binding and reference services, all reached through GetService.
    /// </summary>
    public class ToolboxControlDesigner : ParentControlDesigner
	{
		#region Member Variables

		/// <summary>
		/// Rebuilt on every read of Verbs, so it only ever holds the last collection returned.
		/// </summary>
		DesignerVerbCollection m_Verbs;
		ToolboxControl m_toolbox;
		/// <summary>
		/// Set when a left button-down lands on a group header in VS .NET 2003 mode. It is cleared
		/// by the next button-up that hits neither a group nor an item, and that button-up is
		/// swallowed.
		/// </summary>
		bool m_bGroupClicked;

		/// <summary>
		/// Loaded from the default_16 resource in Initialize and exposed through DefaultIcon. Stays
		/// null if the resource is missing or is not a Bitmap.
		/// </summary>
		Bitmap m_defaultIconSmall;

		#endregion

		#region Member Control's

		/// <summary>
		/// Menu shown on right-click over empty toolbox space; the next two strips serve groups and
		/// items. Each strip is built by its Create method during Initialize and then reused for
		/// every right-click.
		/// </summary>
		ContextMenuStrip contextToolboxMenuStrip;
		ToolStripMenuItem viewCodeToolboxMenuItem;
		private ToolStripSeparator separatorToolboxItem1;
		ToolStripMenuItem addGroupToolboxMenuItem;
		ToolStripMenuItem deleteToolboxMenuItem;
		private ToolStripSeparator separatorToolboxItem2;
		ToolStripMenuItem propertiesToolboxMenuItem;

		ContextMenuStrip contextToolboxGroupMenuStrip;
		ToolStripMenuItem viewCodeToolboxGroupMenuItem;
		private ToolStripSeparator separatorToolboxGroupItem1;
		ToolStripMenuItem addItemToolboxGroupMenuItem;
		ToolStripMenuItem selectToolboxMenuItem;
		ToolStripMenuItem deleteToolboxGroupMenuItem;
		private ToolStripSeparator separatorToolboxGroupItem2;
		ToolStripMenuItem propertiesToolboxGroupMenuItem;

		ContextMenuStrip contextToolboxItemMenuStrip;
		ToolStripMenuItem viewCodeToolboxItemMenuItem;
		private ToolStripSeparator separatorToolboxItemItem1;
		ToolStripMenuItem selectParentToolboxItemMenuItem;
		ToolStripMenuItem deleteToolboxItemMenuItem;
		private ToolStripSeparator separatorToolboxItemItem2;
		ToolStripMenuItem propertiesToolboxItemMenuItem;

		#endregion

		/// <summary>
		/// Builds the menu shown when right-clicking empty toolbox space. Icons come from the
		/// "FenvaVo.Controls.Toolbox.Images" resources of this assembly.
		/// </summary>
		public void CreateToolboxContextMenu()
        {
			// Items are created and ordered in the strip first. Their text, images and click
			// handlers are assigned only inside the resource block below.
			this.contextToolboxMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			this.viewCodeToolboxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorToolboxItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.addGroupToolboxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolboxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorToolboxItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.propertiesToolboxMenuItem = new System.Windows.Forms.ToolStripMenuItem();

			this.contextToolboxMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
				{
					this.viewCodeToolboxMenuItem,
					this.separatorToolboxItem1,
					this.addGroupToolboxMenuItem,
					this.deleteToolboxMenuItem,
					this.separatorToolboxItem2,
					this.propertiesToolboxMenuItem
				});
			this.contextToolboxMenuStrip.Name = "contextToolboxMenuStrip";
			this.contextToolboxMenuStrip.Size = new System.Drawing.Size(169, 246);

			Assembly assembly;
			assembly = Assembly.GetExecutingAssembly();

			if(assembly != null)
			{
				// A new ResourceManager is created on each call, so each of the three menus loads
				// its own copies of the bitmaps.
				ResourceManager resmgr = new ResourceManager("FenvaVo.Controls.Toolbox.Images", assembly);
				System.Drawing.Bitmap view_code = resmgr.GetObject("view_code") as System.Drawing.Bitmap;
				System.Drawing.Bitmap properties = resmgr.GetObject("properties") as System.Drawing.Bitmap;
				System.Drawing.Bitmap delete = resmgr.GetObject("delete") as System.Drawing.Bitmap;
				System.Drawing.Color trans = System.Drawing.Color.Magenta;
				// Only the delete bitmap has its magenta pixels made transparent; view_code and
				// properties are used as loaded. If the delete resource is missing, the as cast
				// yields null and this call throws.
				delete.MakeTransparent(trans);

				// 
				// viewCodeToolboxMenuItem
				// 
				this.viewCodeToolboxMenuItem.Name = "viewCodeToolboxMenuItem";
				this.viewCodeToolboxMenuItem.Size = new System.Drawing.Size(168, 22);
				this.viewCodeToolboxMenuItem.Text = "View Code";
				this.viewCodeToolboxMenuItem.Image = (Image)view_code;
				// View Code, Delete and Properties use the same handlers in all three menus. Those
				// handlers act on whatever the host has selected, which WndProc sets before
				// showing the menu.
				this.viewCodeToolboxMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
				// 
				// separatorToolboxItem1
				// 
				this.separatorToolboxItem1.Name = "separatorToolboxItem1";
				// 
				// addGroupToolboxMenuItem
				// 
				this.addGroupToolboxMenuItem.Name = "addGroupToolboxMenuItem";
				this.addGroupToolboxMenuItem.Size = new System.Drawing.Size(168, 22);
				this.addGroupToolboxMenuItem.Text = "Add Group";
				// Same handler as the Add Group designer verb.
				this.addGroupToolboxMenuItem.Click += new System.EventHandler(this.AddGroupHandler);
				// 
				// deleteToolboxMenuItem
				// 
				this.deleteToolboxMenuItem.Name = "deleteToolboxMenuItem";
				this.deleteToolboxMenuItem.Size = new System.Drawing.Size(168, 22);
				this.deleteToolboxMenuItem.Text = "Delete";
				this.deleteToolboxMenuItem.Image = (Image)delete;
				this.deleteToolboxMenuItem.Click += new System.EventHandler(this.DeleteSelected);
				// 
				// separatorToolboxItem2
				// 
				this.separatorToolboxItem2.Name = "separatorToolboxItem2";
				// 
				// propertiesToolboxMenuItem
				// 
				this.propertiesToolboxMenuItem.Name = "propertiesToolboxMenuItem";
				this.propertiesToolboxMenuItem.Size = new System.Drawing.Size(168, 22);
				this.propertiesToolboxMenuItem.Text = "Properties";
				this.propertiesToolboxMenuItem.Image = (Image)properties;
				this.propertiesToolboxMenuItem.Click += new System.EventHandler(this.Properties_Click);
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Builds the group menu the same way as the toolbox menu. It adds an Add ToolboxItem entry
        /// that delegates to the group's designer, and a Select Toolbox entry that moves the
        /// selection up to the owning toolbox.
        /// </summary>
        public void CreateToolboxGroupContextMenu()
        {
			this.contextToolboxGroupMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			this.viewCodeToolboxGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorToolboxGroupItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.addItemToolboxGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolboxGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorToolboxGroupItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.propertiesToolboxGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectToolboxMenuItem = new System.Windows.Forms.ToolStripMenuItem();

			this.contextToolboxGroupMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
				{
					this.viewCodeToolboxGroupMenuItem,
					this.separatorToolboxGroupItem1,
					this.addItemToolboxGroupMenuItem,
					this.selectToolboxMenuItem,
					this.deleteToolboxGroupMenuItem,
					this.separatorToolboxGroupItem2,
					this.propertiesToolboxGroupMenuItem
				});
			this.contextToolboxGroupMenuStrip.Name = "contextToolboxGroupMenuStrip";
			this.contextToolboxGroupMenuStrip.Size = new System.Drawing.Size(169, 246);
			
			Assembly assembly;
			assembly = Assembly.GetExecutingAssembly();

			if(assembly != null)
			{
				ResourceManager resmgr = new ResourceManager("FenvaVo.Controls.Toolbox.Images", assembly);
				System.Drawing.Bitmap view_code = resmgr.GetObject("view_code") as System.Drawing.Bitmap;
				System.Drawing.Bitmap properties = resmgr.GetObject("properties") as System.Drawing.Bitmap;
				System.Drawing.Bitmap delete = resmgr.GetObject("delete") as System.Drawing.Bitmap;
				System.Drawing.Color trans = System.Drawing.Color.Magenta;
				delete.MakeTransparent(trans);

				// 
				// viewCodeToolboxGroupMenuItem
				// 
				this.viewCodeToolboxGroupMenuItem.Name = "viewCodeToolboxGroupMenuItem";
				this.viewCodeToolboxGroupMenuItem.Size = new System.Drawing.Size(168, 22);
				this.viewCodeToolboxGroupMenuItem.Text = "View Code";
				this.viewCodeToolboxGroupMenuItem.Image = (Image)view_code;
				this.viewCodeToolboxGroupMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
				// 
				// separatorToolboxGroupItem1
				// 
				this.separatorToolboxGroupItem1.Name = "separatorToolboxGroupItem1";
				// 
				// addItemToolboxGroupMenuItem
				// 
				this.addItemToolboxGroupMenuItem.Name = "addItemToolboxGroupMenuItem";
				this.addItemToolboxGroupMenuItem.Size = new System.Drawing.Size(168, 22);
				this.addItemToolboxGroupMenuItem.Text = "Add ToolboxItem";
				// AddItem expects the group to be the primary selection, which the right-click on
				// the group has already made it.
				this.addItemToolboxGroupMenuItem.Click += new System.EventHandler(this.AddItem);
				// 
				// selectToolboxMenuItem
				// 
				this.selectToolboxMenuItem.Name = "selectToolboxMenuItem";
				this.selectToolboxMenuItem.Size = new System.Drawing.Size(168, 22);
				this.selectToolboxMenuItem.Text = "Select Toolbox";
				this.selectToolboxMenuItem.Click += new System.EventHandler(this.SelectToolbox);
				// 
				// deleteToolboxGroupMenuItem
				// 
				this.deleteToolboxGroupMenuItem.Name = "deleteToolboxGroupMenuItem";
				this.deleteToolboxGroupMenuItem.Size = new System.Drawing.Size(168, 22);
				this.deleteToolboxGroupMenuItem.Text = "Delete";
				this.deleteToolboxGroupMenuItem.Image = (Image)delete;
				this.deleteToolboxGroupMenuItem.Click += new System.EventHandler(this.DeleteSelected);
				// 
				// separatorToolboxGroupItem2
				// 
				this.separatorToolboxGroupItem2.Name = "separatorToolboxGroupItem2";
				// 
				// propertiesToolboxGroupMenuItem
				// 
				this.propertiesToolboxGroupMenuItem.Name = "propertiesToolboxGroupMenuItem";
				this.propertiesToolboxGroupMenuItem.Size = new System.Drawing.Size(168, 22);
				this.propertiesToolboxGroupMenuItem.Text = "Properties";
				this.propertiesToolboxGroupMenuItem.Image = (Image)properties;
				this.propertiesToolboxGroupMenuItem.Click += new System.EventHandler(this.Properties_Click);
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Builds the item menu the same way; its Select Parent Group entry moves the selection
        /// from the item to its BaseGroup.
        /// </summary>
        public void CreateToolboxItemContextMenu()
        {
			this.contextToolboxItemMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			this.viewCodeToolboxItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorToolboxItemItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.selectParentToolboxItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolboxItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorToolboxItemItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.propertiesToolboxItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();

			this.contextToolboxItemMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
				{
					this.viewCodeToolboxItemMenuItem,
					this.separatorToolboxItemItem1,
					this.selectParentToolboxItemMenuItem,
					this.deleteToolboxItemMenuItem,
					this.separatorToolboxItemItem2,
					this.propertiesToolboxItemMenuItem
				});
			this.contextToolboxItemMenuStrip.Name = "contextToolboxItemMenuStrip";
			this.contextToolboxItemMenuStrip.Size = new System.Drawing.Size(169, 246);
			
			Assembly assembly;
			assembly = Assembly.GetExecutingAssembly();

			if(assembly != null)
			{
				ResourceManager resmgr = new ResourceManager("FenvaVo.Controls.Toolbox.Images", assembly);
				System.Drawing.Bitmap view_code = resmgr.GetObject("view_code") as System.Drawing.Bitmap;
				System.Drawing.Bitmap properties = resmgr.GetObject("properties") as System.Drawing.Bitmap;
				System.Drawing.Bitmap delete = resmgr.GetObject("delete") as System.Drawing.Bitmap;
				System.Drawing.Color trans = System.Drawing.Color.Magenta;
				delete.MakeTransparent(trans);

				// 
				// viewCodeToolboxItemMenuItem
				// 
				this.viewCodeToolboxItemMenuItem.Name = "viewCodeToolboxItemMenuItem";
				this.viewCodeToolboxItemMenuItem.Size = new System.Drawing.Size(168, 22);
				this.viewCodeToolboxItemMenuItem.Text = "View Code";
				this.viewCodeToolboxItemMenuItem.Image = (Image)view_code;
				this.viewCodeToolboxItemMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
				// 
				// separatorToolboxItemItem1
				// 
				this.separatorToolboxItemItem1.Name = "separatorToolboxItemItem1";
				// 
				// selectParentToolboxItemMenuItem
				// 
				this.selectParentToolboxItemMenuItem.Name = "selectParentToolboxItemMenuItem";
				this.selectParentToolboxItemMenuItem.Size = new System.Drawing.Size(168, 22);
				this.selectParentToolboxItemMenuItem.Text = "Select Parent Group";
				this.selectParentToolboxItemMenuItem.Click += new System.EventHandler(this.SelectToolboxGroup);
				// 
				// deleteToolboxItemMenuItem
				// 
				this.deleteToolboxItemMenuItem.Name = "deleteToolboxItemMenuItem";
				this.deleteToolboxItemMenuItem.Size = new System.Drawing.Size(168, 22);
				this.deleteToolboxItemMenuItem.Text = "Delete";
				this.deleteToolboxItemMenuItem.Image = (Image)delete;
				this.deleteToolboxItemMenuItem.Click += new System.EventHandler(this.DeleteSelected);
				// 
				// separatorToolboxItemItem2
				// 
				this.separatorToolboxItemItem2.Name = "separatorToolboxItemItem2";
				// 
				// propertiesToolboxItemMenuItem
				// 
				this.propertiesToolboxItemMenuItem.Name = "propertiesToolboxItemMenuItem";
				this.propertiesToolboxItemMenuItem.Size = new System.Drawing.Size(168, 22);
				this.propertiesToolboxItemMenuItem.Text = "Properties";
				this.propertiesToolboxItemMenuItem.Image = (Image)properties;
				this.propertiesToolboxItemMenuItem.Click += new System.EventHandler(this.Properties_Click);
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// base.Initialize must run first, because GetService resolves services through the
        /// component it sets. The change-service subscriptions keep the group collection in step
        /// with added and removed components. The three menus are built once here for WndProc to
        /// show, and LoadComplete triggers a layout after the host finishes loading.
        /// </summary>
        public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);

			// GlobalSettings is reached through its type name, so this setting is shared with
			// every reader of GlobalSettings, not only this toolbox.
			GlobalSettings.DesignMode = true;

			m_bGroupClicked = false;

			IComponentChangeService change = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			change.ComponentRemoving += new ComponentEventHandler(OnComonentRemoving);
			change.ComponentAdded += new ComponentEventHandler(OnComponentAdded);

			CreateToolboxContextMenu();
			CreateToolboxGroupContextMenu();
			CreateToolboxItemContextMenu();

			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			host.LoadComplete += new EventHandler(this.OnLoadComplete);

			Assembly assembly;
			assembly = Assembly.GetExecutingAssembly();

			if(assembly != null)
			{
				ResourceManager resmgr = new ResourceManager("FenvaVo.Controls.Toolbox.Images", assembly);
				m_defaultIconSmall = resmgr.GetObject("default_16") as Bitmap;
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Left button down/up selects what was hit, and right button down/up selects it and opens
        /// a context menu. A left double-click wires ExecuteCommand, and every other message goes
        /// to the base designer. When the designed control is not a ToolboxControl, none of these
        /// branches runs and the message is not passed on.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			bool bRes = true;

			ToolboxControl toolbox = Control as ToolboxControl;

			if(toolbox != null)
			{
				if(m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONDOWN || m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONUP)
				{
					// LParam packs client coordinates: the low 16 bits are x and the high 16 bits
					// are y. Both are read as signed shorts, so points left of or above the client
					// area come out negative. For LParam 0x00320014, x is 0x14 = 20 and y is 0x32
					// = 50.
					short x_pt = (short)m.LParam.ToInt32();
					short y_pt = (short)(((int)(m.LParam.ToInt32() & 0xFFFF0000)) >> 16);

					Point pt = new Point(x_pt, y_pt);

					ToolboxItem item = toolbox.ToolboxItemFromPoint(pt);
					ToolboxGroup group = toolbox.ToolboxGroupFromPoint(pt);

					// Empty space: in VS .NET 2003 mode, a button-up that follows a group click is
					// swallowed and the flag is reset. Any other message here gets the normal
					// parent-designer handling.
					if(item == null && group == null)
					{
						if(m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONUP && 
							toolbox.Mode == ToolboxMode.VSDotNet2003Mode &&
							m_bGroupClicked == bRes)
						{
							m_bGroupClicked = false;
							return;
						}

						base.WndProc (ref m);
						return;
					}

					// select the hit object in Visual Studio
					if (item != null) 
					{
						ISelectionService service = this.GetService(typeof(ISelectionService)) as ISelectionService;
						ArrayList parts = new ArrayList();
						parts.Add(item);
						service.SetSelectedComponents(parts);
						GC.KeepAlive(this);
						// The message goes to the control's default window procedure instead of
						// base.WndProc, so the parent designer's own mouse handling does not run
						// for a click on an item.
						DefWndProc(ref m);
						return;
					}

					if(group != null)
					{
						// Outside VS .NET 2003 mode, only the button-down toggles the group, so a
						// full click flips IsCollapsed once. Both the down and the up re-select
						// the group.
						if(toolbox.Mode != ToolboxMode.VSDotNet2003Mode)
						{
							if(m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONDOWN)
							{
								group.IsCollapsed = group.IsCollapsed ? false : true;
								toolbox.AdjustLayout();
							}

							ISelectionService service = this.GetService(typeof(ISelectionService)) as ISelectionService;
							ArrayList parts = new ArrayList();
							parts.Add(group);
							service.SetSelectedComponents(parts);
							GC.KeepAlive(this);
							DefWndProc(ref m);
						}
						else
						{
							// In VS .NET 2003 mode the hit group becomes ActiveGroupIndex, then
							// scroll and layout are recalculated, in that order, before the
							// repaint.
							int iGroupIndex = toolbox.ItemCollection.IndexOf(group);
							toolbox.ActiveGroupIndex = iGroupIndex;
							toolbox.AdjustScroll();
							toolbox.AdjustLayout();

							ISelectionService service = this.GetService(typeof(ISelectionService)) as ISelectionService;
							ArrayList parts = new ArrayList();
							parts.Add(group);
							service.SetSelectedComponents(parts);

							toolbox.Invalidate();

							// Recorded so that, if the button-up lands over empty space after the
							// layout change, the empty-space branch swallows it. Neither this down
							// nor an up over a group is forwarded anywhere.
							if (m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONDOWN) 
							{
								m_bGroupClicked = true;
							}
						}
						
						return;
					}
				}

				// Both the down and the up message select the hit object and show its menu at the
				// cursor position, which is in screen coordinates as Show expects. None of these
				// messages reaches the base designer.
				if(m.Msg == (int)User32Api.WindowMessage.WM_RBUTTONDOWN || m.Msg == (int)User32Api.WindowMessage.WM_RBUTTONUP)
				{
					short x_pt = (short)m.LParam.ToInt32();
					short y_pt = (short)(((int)(m.LParam.ToInt32() & 0xFFFF0000)) >> 16);

					Point pt = new Point(x_pt, y_pt);

					ToolboxItem item = toolbox.ToolboxItemFromPoint(pt);
					ToolboxGroup group = toolbox.ToolboxGroupFromPoint(pt);

					if(item == null && group == null)
					{
						ISelectionService service = this.GetService(typeof(ISelectionService)) as ISelectionService;

						ArrayList parts = new ArrayList();
						parts.Add(toolbox);

						if (service != null)
						{
							service.SetSelectedComponents(parts);
							toolbox.Refresh();
						}

						Point ptMouse = System.Windows.Forms.Control.MousePosition;
						contextToolboxMenuStrip.Show(ptMouse);
						
						GC.KeepAlive(this);

						return;
					}

					ISelectionService serv = this.GetService(typeof(ISelectionService)) as ISelectionService;

					if (item != null) 
					{
						ArrayList parts = new ArrayList();
						parts.Add(item);
						serv.SetSelectedComponents(parts);
						toolbox.Refresh();

						Point ptMouse = System.Windows.Forms.Control.MousePosition;
						contextToolboxItemMenuStrip.Show(ptMouse);

						GC.KeepAlive(this);

						return;
					}

					if(group != null)
					{
						ArrayList parts = new ArrayList();
						parts.Add(group);
						serv.SetSelectedComponents(parts);
						toolbox.Refresh();

						Point ptMouse = System.Windows.Forms.Control.MousePosition;
						contextToolboxGroupMenuStrip.Show(ptMouse);

						GC.KeepAlive(this);

						return;
					}
				}

				// added for OnExecuteCommand
				if(m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONDBLCLK)
				{
					short x_pt = (short)m.LParam.ToInt32();
					short y_pt = (short)(((int)(m.LParam.ToInt32() & 0xFFFF0000)) >> 16);

					Point pt = new Point(x_pt, y_pt);

					ToolboxItem item = toolbox.ToolboxItemFromPoint(pt);

					// A double-click on a group or on empty space does nothing beyond the default
					// window procedure below.
					if (item != null) 
					{
						IEventBindingService eventService = GetService(typeof(IEventBindingService)) as IEventBindingService;
						AddOnExecuteCmdHandler(eventService, item);
					}

					DefWndProc(ref m);
				}
				else
				{
					base.WndProc (ref m);
				}
			}
		}

        public ToolboxControlDesigner()
		{
		}

		#region Properties

		/// <summary>
		/// Returns a fresh collection on each read. Its single Add Group verb runs AddGroupHandler,
		/// the same handler as the toolbox menu entry.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Add Group", new EventHandler(AddGroupHandler)));
				GC.KeepAlive(this);
				return m_Verbs;
			}
		}

		/// <summary>
		/// Null until Initialize has loaded the default_16 resource.
		/// </summary>
		public Bitmap DefaultIcon
		{
			get
			{
				return m_defaultIconSmall;
			}
		}

		/// <summary>
		/// Passes the base rules through unchanged.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			get
			{
				return base.SelectionRules;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs when the host reports that loading is complete. OnComponentAdded skips layout while
		/// loading, so this is where groups that were loaded get their first layout.
		/// </summary>
		protected void OnLoadComplete(object sender, EventArgs e)
		{
			ToolboxControl toolbox = Component as ToolboxControl;

			if (toolbox != null)
			{
                toolbox.AdjustLayout();
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Removes one entry from the property table. A name that is not present is ignored, so the
        /// list in PostFilterProperties may name properties the component does not expose.
        /// </summary>
        protected void ClearProperty(IDictionary properties, String propName)
		{
			// Let IDictionary attempt to remove, but only if the specified value exists
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// After the base designer has filtered, these properties are removed from the set
        /// TypeDescriptor reports for the toolbox at design time, and so from the property grid.
        /// </summary>
        protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			ClearProperty(properties, "AlwaysSelectOnMouseUp");
			ClearProperty(properties, "DefaultObjectPadding");
			ClearProperty(properties, "ObjectArea");
			ClearProperty(properties, "ObjectAreaPadding");
			ClearProperty(properties, "ParentContainer");
			ClearProperty(properties, "PreferredObjectSize");
			ClearProperty(properties, "SizeToObjectArea");

			ClearProperty(properties, "Enabled");
			ClearProperty(properties, "ScrollChange");

			ClearProperty(properties, "BackgroundColor");
			ClearProperty(properties, "ForeColor");
			ClearProperty(properties, "BackgroundImageLayout");
			ClearProperty(properties, "BackgroundImage");
			ClearProperty(properties, "BackColor");

			ClearProperty(properties, "RightToLeft");
			ClearProperty(properties, "IsDialogControl");
			ClearProperty(properties, "CausesValidation");
			ClearProperty(properties, "Font");
			ClearProperty(properties, "ImeMode");
		}

        /// <summary>
        /// Adds an item to the group that is the primary selection by calling that group's
        /// designer. It returns without effect if the selection service is missing, the primary
        /// selection is not a ToolboxGroup, or the host or group designer is missing.
        /// </summary>
        protected void AddItem(object sender, EventArgs e)
		{
			ISelectionService service = GetService(typeof(ISelectionService)) as ISelectionService;
			if(service == null)
			{
				GC.KeepAlive(this);
				return;
			}

			ToolboxGroup group = service.PrimarySelection as ToolboxGroup;
			if(group == null)
			{
				GC.KeepAlive(this);
				return;
			}

			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if(host == null)
			{
				GC.KeepAlive(this);
				return;
			}

			ToolboxGroupDesigner designer = host.GetDesigner(group) as ToolboxGroupDesigner;
			
			if (designer != null)
			{
				designer.AddItemHandler(this, new EventArgs());
			}
		}

        /// <summary>
        /// Moves the selection from an item to its BaseGroup and repaints the item's toolbox. Does
        /// nothing if the primary selection is not an item or the item has no group.
        /// </summary>
        protected void  SelectToolboxGroup(object sender, EventArgs e)
        {
            ISelectionService service = GetService(typeof(ISelectionService)) as ISelectionService;

			if(service == null)
			{
				GC.KeepAlive(this);
				return;
			}

            object primarySel = service.PrimarySelection;
            ToolboxItem item = primarySel as ToolboxItem;

            if(item == null)
            {
				GC.KeepAlive(this);
				return;
            }

            if (item.BaseGroup == null)
            {
				GC.KeepAlive(this);
				return;
            }

            ArrayList parts = new ArrayList();
            parts.Add(item.BaseGroup);
            service.SetSelectedComponents(parts);
            
            if(item.Toolbox != null)
                item.Toolbox.Invalidate();

			GC.KeepAlive(this);
        }

        /// <summary>
        /// Moves the selection from a group to its owning toolbox and repaints it. Does nothing
        /// unless the primary selection is a group with a Toolbox.
        /// </summary>
        protected void SelectToolbox(object sender, EventArgs e)
        {
            ISelectionService service = GetService(typeof(ISelectionService)) as ISelectionService;

			if(service == null)
			{
				GC.KeepAlive(this);
				return;
			}

            ToolboxGroup group = service.PrimarySelection as ToolboxGroup;

            if(group != null && group.Toolbox != null)
            {
                ArrayList parts = new ArrayList();
                parts.Add(group.Toolbox);
                service.SetSelectedComponents(parts);

                group.Toolbox.Invalidate();
            }

			GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates the group through the designer host so it becomes a sited component of the
        /// design. The group is then linked to this toolbox both ways: through its Toolbox property
        /// and through an entry in ItemCollection. Any exception is shown in a message box instead
        /// of being propagated.
        /// </summary>
        protected void AddGroupHandler(object sender, EventArgs e)
		{
			try
			{
				ToolboxControl toolbox = this.Control as ToolboxControl;

				if (toolbox != null)
				{
					IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					ToolboxGroup group = host.CreateComponent(typeof(ToolboxGroup)) as ToolboxGroup;					
					group.Text = "ToolboxGroup";
					group.Toolbox = toolbox;
					toolbox.ItemCollection.Add(group);

					// In VS .NET 2003 mode the new group becomes the active one, unless it landed
					// at index 0. In that case ActiveGroupIndex keeps its current value.
					if(toolbox.Mode == ToolboxMode.VSDotNet2003Mode)
					{
						if(toolbox.ItemCollection.IndexOf(group) != 0)
						{
							int iGroupIndex = toolbox.ItemCollection.IndexOf(group);
							toolbox.ActiveGroupIndex = iGroupIndex;
						}
					}

					toolbox.AdjustLayout();
					toolbox.Refresh();
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Exception");
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Called by the change service for every component being removed from the design, not only
        /// for this toolbox or its groups.
        /// </summary>
        protected void OnComonentRemoving(object sender, ComponentEventArgs e)
		{	
			// Get the designer host. If it can not be found, bail
			IDesignerHost designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
			{
				GC.KeepAlive(this);
				return;
			}

			// When any ToolboxControl is being removed, its groups are removed from it and
			// destroyed.
			ToolboxControl toolbox = e.Component as ToolboxControl;

			if(toolbox != null)
			{
				int cnt = toolbox.ItemCollection.Count;

				if(0 < cnt)
				{
					// Always takes index 0 and counts down from the starting Count, so the loop
					// runs exactly that many times. With three groups, each pass removes the
					// current first group and the collection ends empty. An entry at index 0 that
					// is not a ToolboxGroup stays in place while cnt still drops.
					do
					{
						ToolboxGroup tg = toolbox.ItemCollection[0] as ToolboxGroup;

						if (tg != null)
						{
							// Removing from the collection before DestroyComponent matters.
							// Destroying the group raises ComponentRemoving again for it, and the
							// Contains check below then finds it already gone.
							toolbox.ItemCollection.Remove(tg);

							designerHost.DestroyComponent(tg);
						}

						cnt--;
					}
					while (cnt > 0);
				}
			}

			// A group deleted on its own is dropped from this toolbox's collection, and the
			// remaining groups are laid out again.
			ToolboxControl tool = Control as ToolboxControl;
			ToolboxGroup   group   = e.Component as ToolboxGroup;

			if (group != null && tool != null)
			{
				if (tool.ItemCollection.Contains(group))
				{					
					tool.ItemCollection.Remove(group);
					tool.AdjustLayout();
				}
			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Skipped while the host is loading, since OnLoadComplete lays out the toolbox when
        /// loading ends. Afterwards, every added ToolboxGroup triggers layout and a repaint,
        /// including one that AddGroupHandler also lays out itself.
        /// </summary>
        protected void OnComponentAdded(object sender, ComponentEventArgs e)
		{
			IDesignerHost designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;

			if(designerHost != null && designerHost.Loading == false)
			{
				ToolboxControl toolbox = this.Component as ToolboxControl;

				if(e.Component is ToolboxGroup && toolbox != null)
				{
					toolbox.AdjustLayout();
					toolbox.Invalidate();
				}

				GC.KeepAlive(this);
			}
			else
			{
				GC.KeepAlive(this);
			}
		}

        /// <summary>
        /// Opens the code view for the designed document. Returns without effect when no event
        /// binding service is available.
        /// </summary>
        protected void ViewCode_Click(object sender, System.EventArgs e)
        {
            IEventBindingService service = GetService(typeof(IEventBindingService)) as IEventBindingService;

			if(service == null)
			{
				GC.KeepAlive(this);
				return;
			}

            service.ShowCode();

			GC.KeepAlive(this);
        }

        /// <summary>
        /// Invokes the host's standard Delete command on the current selection. Because WndProc
        /// selects the hit object first, the same handler serves the toolbox, group and item menus.
        /// </summary>
        protected void DeleteSelected(object sender, System.EventArgs e)
        {
            IMenuCommandService service = GetService(typeof(IMenuCommandService)) as IMenuCommandService;

			if(service == null)
			{
				GC.KeepAlive(this);
				return;
			}

            service.GlobalInvoke(StandardCommands.Delete);

			GC.KeepAlive(this);
        }

        /// <summary>
        /// Opens the host's Properties window for the current selection.
        /// </summary>
        protected void Properties_Click(object sender, System.EventArgs e)
        {       
            IMenuCommandService service = GetService(typeof(IMenuCommandService)) as IMenuCommandService;

			if(service == null)
			{
				GC.KeepAlive(this);
				return;
			}

            service.GlobalInvoke(StandardCommands.PropertiesWindow);

			GC.KeepAlive(this);
        }

        /// <summary>
        /// Finds the event named ExecuteCommand and gives it a handler name if none is bound yet.
        /// It then asks the binding service to show that handler's code. Returns without change if
        /// the service is null, the component has no events, or no property backs the event.
        /// </summary>
        protected void AddOnExecuteCmdHandler(IEventBindingService enentService, IComponent component)
		{
			if (enentService != null)
			{
				EventDescriptorCollection events = TypeDescriptor.GetEvents(component);

				if ((events != null) && (events.Count > 0)) 
				{ 
					// create a new method with the name <Instance Name> _ OnExecuteCommand
					int iIndex = 0;
					EventDescriptor edExecuteCmd = null;

					// String.Compare with no options is case-sensitive, so only the exact name
					// ExecuteCommand matches. If no event matches, the method returns with nothing
					// changed.
					for( ; iIndex < events.Count; iIndex++)
					{
						EventDescriptor ed = events[iIndex]; 
						if (String.Compare(ed.Name, "ExecuteCommand") == 0)
						{
							edExecuteCmd = ed;
							break;
						}
					}

					if (edExecuteCmd == null)
					{
						GC.KeepAlive(this);
						return;
					}

					PropertyDescriptor pd = enentService.GetEventProperty(edExecuteCmd);

					if (pd == null)
					{
						GC.KeepAlive(this);
						return;
					}

					IReferenceService refService = GetService(typeof(IReferenceService)) as IReferenceService;
					ToolboxItem item = component as ToolboxItem; 
					// The handler name is the component's reference name plus a suffix. For
					// example, an item named toolboxItem1 gets toolboxItem1_OnExecuteCommand.
					string ExecuteCmdName = refService.GetName(item) + "_OnExecuteCommand";

					// A handler that is already bound is kept, so double-clicking again opens the
					// existing method instead of renaming it.
					if (pd.GetValue(component) == null)
					{
						pd.SetValue(component, ExecuteCmdName);
					}

					enentService.ShowCode(component, edExecuteCmd);
				}
				else
				{
					GC.KeepAlive(this);
					return;
				}
			}

			GC.KeepAlive(this);
		}
		#endregion
	}
}
