/*
 * Provides design-time support for a PropertyListControl in the Windows Forms designer: it
 * creates, removes and selects the list's PropertyListItem components through the designer host
 * and the selection service. Initialize caches the host and selection services, subscribes to
 * selection and component-change events and builds two context menus, and Dispose unhooks those
 * events. WndProc intercepts mouse and key messages on the control. It hit-tests them against the
 * list to select items, shows the item or list menu on right clicks and moves the selection with
 * keys, and passes other messages to the base designer or straight to the control. Items are
 * created with IDesignerHost.CreateComponent and removed with DestroyComponent, and the
 * ComponentRemoving handler detaches each removed item from its collections and destroys its
 * children, so removing a list or an item also destroys what lies beneath it. Menu commands aimed
 * at a selected item are forwarded to that item's PropertyListItemDesigner.
 */
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using FenvaVo.Controls.PropertyList;

namespace FenvaVo.Controls.Design
{
	public class PropertyListControlDesigner : System.Windows.Forms.Design.ParentControlDesigner
	{

    // Member Variables
	private ISelectionService m_SelectionService;
	private IMenuCommandService m_MenuService;
	private IDesignerHost m_DesignerHost;
	/// <summary>
	/// Rebuilt on every read of Verbs, so it only holds the most recently returned collection.
	/// </summary>
	private DesignerVerbCollection m_Verbs;

    /// <summary>
    /// The designed control, set in Initialize by a safe cast and null if the component is not a
    /// PropertyListControl; the handlers below dereference it directly, so Initialize must have run
    /// with a PropertyListControl.
    /// </summary>
    private PropertyListControl m_dorvanexPropList;
	/// <summary>
	/// Menu shown by WndProc when a right click lands outside any item; built once by
	/// CreatePropListContextMenu.
	/// </summary>
	private System.Windows.Forms.ContextMenuStrip contextPropListMenuStrip;
	private System.Windows.Forms.ToolStripMenuItem viewCodePropListMenuItem;
	private System.Windows.Forms.ToolStripSeparator separatorPropListItem1;
	private System.Windows.Forms.ToolStripMenuItem addGroupItemsPropListItem;
	private System.Windows.Forms.ToolStripMenuItem addItemPropListItem;
	private System.Windows.Forms.ToolStripMenuItem addFontItemPropListItem;
	private System.Windows.Forms.ToolStripMenuItem removeAllPropListItem;
	private System.Windows.Forms.ToolStripMenuItem deletePropListMenuItem;
	private System.Windows.Forms.ToolStripSeparator separatorPropListItem2;
	private System.Windows.Forms.ToolStripMenuItem propertiesPropListMenuItem;
	/// <summary>
	/// Menu shown when a right click lands on an item; built once by CreatePropertyItemContextMenu,
	/// and it shares the View Code, Delete and Properties handlers with the list menu.
	/// </summary>
	private System.Windows.Forms.ContextMenuStrip contextPropertyItemMenuStrip;
	private System.Windows.Forms.ToolStripMenuItem viewCodePropertyItemMenuItem;
	private System.Windows.Forms.ToolStripSeparator separatorPropertyItemItem1;
	private System.Windows.Forms.ToolStripMenuItem addItemPropertyItem;
	private System.Windows.Forms.ToolStripMenuItem addFontItemPropertyItem;
	private System.Windows.Forms.ToolStripMenuItem editParentPropertyItem;
	private System.Windows.Forms.ToolStripMenuItem deletePropertyItemMenuItem;
	private System.Windows.Forms.ToolStripSeparator separatorPropertyItem2;
	private System.Windows.Forms.ToolStripMenuItem propertiesPropertyItem;

    /// <summary>
    /// Set when a left-button press is handed to the base designer and cleared on release; while it
    /// is set, WM_MOUSEMOVE goes to the base designer instead of the control.
    /// </summary>
    public bool m_clickDown;

		/// <summary>
		/// If construction fails, the designer is disposed before the exception is rethrown.
		/// </summary>
		public PropertyListControlDesigner()
		{
         try
         {
            m_clickDown = false;
         }
         catch
         {
            this.Dispose();
            throw;
         }

		}

      /// <summary>
      /// Runs when the designer is attached: caches the control and services, hooks the events and
      /// builds both context menus that WndProc later shows.
      /// </summary>
      public override void Initialize(IComponent iComponent)
      {
         // Always call the base Initialize method.
         base.Initialize(iComponent);

         m_dorvanexPropList              = iComponent as PropertyListControl;

			m_DesignerHost           = (IDesignerHost)GetService(typeof(IDesignerHost));
         m_SelectionService       = (ISelectionService)GetService(typeof(ISelectionService));

			// SelectionChanging fires before the selection changes, but the handler only calls
			// Invalidate, which queues a repaint that runs once the new selection is in place.
			m_SelectionService.SelectionChanging += new EventHandler(this.OnSelectionChanged);

			m_MenuService            = (IMenuCommandService)GetService(typeof(IMenuCommandService));

			// Component-change events keep the list's item collections in step with components the
			// host adds or removes, including removals started elsewhere such as by the standard
			// Delete command.
			IComponentChangeService iccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			iccs.ComponentRemoving += new ComponentEventHandler(this.OnComonentRemoving);
			iccs.ComponentAdded += new ComponentEventHandler(this.OnComonentAdded);
			iccs.ComponentRemoved += new ComponentEventHandler(this.OnComonentRemoved);

			// Gives the control a size of 121 by 97 pixels whenever the designer is initialized.
			m_dorvanexPropList.Size = new System.Drawing.Size(121, 97);

			CreatePropListContextMenu();
			CreatePropertyItemContextMenu();
      }

      /// <summary>
      /// Unhooks with newly built delegates; a delegate with the same target and method compares
      /// equal, so these remove the handlers hooked in Initialize. The null checks skip unhooking
      /// when a service is no longer available.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (m_SelectionService != null)
               m_SelectionService.SelectionChanging -= new EventHandler(this.OnSelectionChanged);
            IComponentChangeService iccs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (iccs != null)
            {
               iccs.ComponentRemoving -= new ComponentEventHandler(this.OnComonentRemoving);
               iccs.ComponentAdded -= new ComponentEventHandler(this.OnComonentAdded);
               iccs.ComponentRemoved -= new ComponentEventHandler(this.OnComonentRemoved);
            }
         }
         base.Dispose(disposing);
      }

      public override void DoDefaultAction()
      {
      }

	  /// <summary>
	  /// Builds the menu for the list itself; each entry's handler is also reachable through Verbs
	  /// or the item menu.
	  /// </summary>
	  public void CreatePropListContextMenu()
	  {
		  this.contextPropListMenuStrip = new System.Windows.Forms.ContextMenuStrip();
		  this.viewCodePropListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		  this.separatorPropListItem1 = new System.Windows.Forms.ToolStripSeparator();
		  this.addGroupItemsPropListItem = new System.Windows.Forms.ToolStripMenuItem();
		  this.addItemPropListItem = new System.Windows.Forms.ToolStripMenuItem();
		  this.addFontItemPropListItem = new System.Windows.Forms.ToolStripMenuItem();
		  this.removeAllPropListItem = new System.Windows.Forms.ToolStripMenuItem();
		  this.deletePropListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		  this.separatorPropListItem2 = new System.Windows.Forms.ToolStripSeparator();
		  this.propertiesPropListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		  // 
		  // contextPropListMenuStrip
		  // 
		  this.contextPropListMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																									this.viewCodePropListMenuItem,
																									this.separatorPropListItem1,
																									this.addGroupItemsPropListItem,
																									this.addItemPropListItem,
																									this.addFontItemPropListItem,
																									this.removeAllPropListItem,
																									this.deletePropListMenuItem,
																									this.separatorPropListItem2,
																									this.propertiesPropListMenuItem});
		  this.contextPropListMenuStrip.Name = "contextPropListMenuStrip";
		  this.contextPropListMenuStrip.Size = new System.Drawing.Size(169, 246);
		  // 
		  // viewCodePropListMenuItem
		  // 
		  this.viewCodePropListMenuItem.Name = "viewCodePropListMenuItem";
		  this.viewCodePropListMenuItem.Size = new System.Drawing.Size(168, 22);
		  this.viewCodePropListMenuItem.Text = "View Code";
		  this.viewCodePropListMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
		  // 
		  // separatorPropListItem1
		  // 
		  this.separatorPropListItem1.Name = "separatorPropListItem1";
		  // 
		  // addGroupItemsPropListItem
		  // 
		  this.addGroupItemsPropListItem.Name = "addGroupItemsPropListItem";
		  this.addGroupItemsPropListItem.Size = new System.Drawing.Size(168, 22);
		  this.addGroupItemsPropListItem.Text = "Add GroupItem";
		  this.addGroupItemsPropListItem.Click += new System.EventHandler(this.AddGroupPropHandler);
		  // 
		  // addItemPropListItem
		  // 
		  this.addItemPropListItem.Name = "addItemPropListItem";
		  this.addItemPropListItem.Size = new System.Drawing.Size(168, 22);
		  this.addItemPropListItem.Text = "Add Item";
		  this.addItemPropListItem.Click += new System.EventHandler(this.AddPropHandler);
		  // 
		  // addFontItemPropListItem
		  // 
		  this.addFontItemPropListItem.Name = "addFontItemPropListItem";
		  this.addFontItemPropListItem.Size = new System.Drawing.Size(168, 22);
		  this.addFontItemPropListItem.Text = "Add FontItem";
		  // The Add FontItem entry is wired to AddFilePropHandler, which creates a
		  // PropertyListFontItem.
		  this.addFontItemPropListItem.Click += new System.EventHandler(this.AddFilePropHandler);
		  // 
		  // removeAllPropListItem
		  // 
		  this.removeAllPropListItem.Name = "removeAllPropListItem";
		  this.removeAllPropListItem.Size = new System.Drawing.Size(168, 22);
		  this.removeAllPropListItem.Text = "Remove All";
		  this.removeAllPropListItem.Click += new System.EventHandler(this.RemoveAllHandler);
		  // 
		  // deletePropListMenuItem
		  // 
		  this.deletePropListMenuItem.Name = "deletePropListMenuItem";
		  this.deletePropListMenuItem.Size = new System.Drawing.Size(168, 22);
		  this.deletePropListMenuItem.Text = "Delete";
		  this.deletePropListMenuItem.Click += new System.EventHandler(this.DeleteSelected);
		  // 
		  // separatorPropListItem2
		  // 
		  this.separatorPropListItem2.Name = "separatorPropListItem2";
		  // 
		  // propertiesPropListMenuItem
		  // 
		  this.propertiesPropListMenuItem.Name = "propertiesPropListMenuItem";
		  this.propertiesPropListMenuItem.Size = new System.Drawing.Size(168, 22);
		  this.propertiesPropListMenuItem.Text = "Properties";
		  this.propertiesPropListMenuItem.Click += new System.EventHandler(this.Properties_Click);

		  // GC.KeepAlive(this) keeps the designer reachable up to this point; the same call closes
		  // most methods below.
		  GC.KeepAlive( this );
	  }
	  
	  /// <summary>
	  /// Builds the menu for an item; its add and edit entries act on the primary selection, which
	  /// WndProc sets to the clicked item just before showing this menu.
	  /// </summary>
	  public void CreatePropertyItemContextMenu()
	  {
         this.contextPropertyItemMenuStrip = new System.Windows.Forms.ContextMenuStrip();
         this.viewCodePropertyItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.separatorPropertyItemItem1 = new System.Windows.Forms.ToolStripSeparator();
         this.addItemPropertyItem = new System.Windows.Forms.ToolStripMenuItem();
         this.addFontItemPropertyItem = new System.Windows.Forms.ToolStripMenuItem();
         this.editParentPropertyItem = new System.Windows.Forms.ToolStripMenuItem();
         this.deletePropertyItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.separatorPropertyItem2 = new System.Windows.Forms.ToolStripSeparator();
         this.propertiesPropertyItem = new System.Windows.Forms.ToolStripMenuItem();
         // 
         // contextPropertyItemMenuStrip
         // 
         this.contextPropertyItemMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                       this.viewCodePropertyItemMenuItem,
                                                                                                       this.separatorPropertyItemItem1,
                                                                                                       this.addItemPropertyItem,
                                                                                                       this.addFontItemPropertyItem,
                                                                                                       this.editParentPropertyItem,
                                                                                                       this.deletePropertyItemMenuItem,
                                                                                                       this.separatorPropertyItem2,
                                                                                                       this.propertiesPropertyItem});
         this.contextPropertyItemMenuStrip.Name = "contextPropListMenuStrip";
         this.contextPropertyItemMenuStrip.Size = new System.Drawing.Size(169, 246);
         // 
         // viewCodePropertyItemMenuItem
         // 
         this.viewCodePropertyItemMenuItem.Name = "viewCodePropListMenuItem";
         this.viewCodePropertyItemMenuItem.Size = new System.Drawing.Size(168, 22);
         this.viewCodePropertyItemMenuItem.Text = "View Code";
         this.viewCodePropertyItemMenuItem.Click += new System.EventHandler(this.ViewCode_Click);
         // 
         // separatorPropertyItemItem1
         // 
         this.separatorPropertyItemItem1.Name = "separatorPropListItem1";
         // 
         // addItemPropertyItem
         // 
         this.addItemPropertyItem.Name = "addItemPropertyItem";
         this.addItemPropertyItem.Size = new System.Drawing.Size(168, 22);
         this.addItemPropertyItem.Text = "Add Item";
         // Item-level adds go through the selected item's own designer rather than adding to the
         // list's top level.
         this.addItemPropertyItem.Click += new System.EventHandler(this.AddItem_Click);
         // 
         // addFontItemPropertyItem
         // 
         this.addFontItemPropertyItem.Name = "addFontItemPropertyItem";
         this.addFontItemPropertyItem.Size = new System.Drawing.Size(168, 22);
         this.addFontItemPropertyItem.Text = "Add FontItem";
         this.addFontItemPropertyItem.Click += new System.EventHandler(this.AddFontItem_Click);
         // 
         // editParentPropertyItem
         // 
         this.editParentPropertyItem.Name = "editParentPropertyItem";
         this.editParentPropertyItem.Size = new System.Drawing.Size(168, 22);
         this.editParentPropertyItem.Text = "Edit Parent";
         this.editParentPropertyItem.Click += new System.EventHandler(this.EditParentItem_Click);
         // 
         // deletePropertyItemMenuItem
         // 
         this.deletePropertyItemMenuItem.Name = "deletePropertyItemMenuItem";
         this.deletePropertyItemMenuItem.Size = new System.Drawing.Size(168, 22);
         this.deletePropertyItemMenuItem.Text = "Delete";
         this.deletePropertyItemMenuItem.Click += new System.EventHandler(this.DeleteSelected);
         // 
         // separatorPropertyItem2
         // 
         this.separatorPropertyItem2.Name = "separatorPropListItem2";
         // 
         // propertiesPropertyItem
         // 
         this.propertiesPropertyItem.Name = "propertiesPropertyItem";
         this.propertiesPropertyItem.Size = new System.Drawing.Size(168, 22);
         this.propertiesPropertyItem.Text = "Properties";
         this.propertiesPropertyItem.Click += new System.EventHandler(this.Properties_Click);

         GC.KeepAlive( this );
      }

		/// <summary>
		/// Override of AssociatedComponents returns the property items of the list.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			// Returning the list's item collection tells the designer that the items belong to the
			// control, so operations on the control such as copying take the items along.
			get
			{
				PropertyListItemCollection _propItemCol = m_dorvanexPropList.PropertiesCollection;
            GC.KeepAlive( this );
				return _propItemCol;
			}
		}

      /// <summary>
		/// Gets the selection rules that indicate the movement capabilities of a component.
		/// </summary>
      public override SelectionRules SelectionRules
      {
         get
         {
            // Allows moving the control and resizing it from all four edges.
            return (SelectionRules.Visible | SelectionRules.Moveable | SelectionRules.TopSizeable | SelectionRules.BottomSizeable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
         }
      }

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// A new collection is built on every read; the verbs mirror the list menu's add
				// and Remove All entries but leave out View Code, Delete and Properties.
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Add GroupItem",
                    new EventHandler(this.AddGroupPropHandler)));

				m_Verbs.Add(new DesignerVerb("Add Item",
                    new EventHandler(this.AddPropHandler)));

				m_Verbs.Add(new DesignerVerb("Add FontItem",
					new EventHandler(this.AddFilePropHandler)));

				m_Verbs.Add(new DesignerVerb("RemoveAll",
					new EventHandler(this.RemoveAllHandler)));

            GC.KeepAlive( this );
            return m_Verbs;
			}
		}

		/// <summary>
		/// Creating through the host sites the item in the designer container so it is serialized
		/// with the form. The item is set up as a group, appended to the top level and pointed back
		/// at its owning list. The host is fetched again here instead of using the cached one.
		/// </summary>
		public void AddGroupPropHandler(object sender, EventArgs e)
		{
			m_DesignerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
			PropertyListItem item = m_DesignerHost.CreateComponent(typeof(PropertyListItem)) as PropertyListItem;
			item.CreateGroupProperty();

			PropertyListControl dorvanexPropList = this.Component as PropertyListControl;
			dorvanexPropList.PropertiesCollection.Add(item);
			item.ParentPropList = dorvanexPropList;

			GC.KeepAlive( this );
        }

		public void AddPropHandler(object sender, EventArgs e)
		{
			// Adds a simple property at the top level, using the host cached in Initialize.
			PropertyListItem item = m_DesignerHost.CreateComponent(typeof(PropertyListItem)) as PropertyListItem;
			item.CreateSimpleProperty();
            m_dorvanexPropList.PropertiesCollection.Add(item);

			GC.KeepAlive( this );
        }

			/// <summary>
			/// Adds a new item under the list's current Selection; the child takes that item's
			/// ParentPropList and the layout is recomputed. With no selection nothing is created.
			/// </summary>
			public void AddSubItemPropHandler(object sender, EventArgs e)
			{
				PropertyListItem item = m_dorvanexPropList.Selection;
				if(item != null)
				{
					PropertyListItem subItem = m_DesignerHost.CreateComponent(typeof(PropertyListItem)) as PropertyListItem;
					item.SubItemsCollection.Add(subItem);
					subItem.ParentPropList = item.ParentPropList;
					m_dorvanexPropList.AdjustLayout();
				}


            GC.KeepAlive( this );
			}

		public void AddFilePropHandler(object sender, EventArgs e)
		{
			// Creates a PropertyListFontItem through the host and appends it to the top level,
			// held as a PropertyListItem.
			PropertyListItem item = m_DesignerHost.CreateComponent(typeof(PropertyListFontItem)) as PropertyListItem;

            m_dorvanexPropList.PropertiesCollection.Add(item);

			GC.KeepAlive( this );
        }

		public void DescriptionHandler(object sender, EventArgs e)
		{
			// Reading and writing the same property flips the description area on or off.
			m_dorvanexPropList.DescriptionAreaEnabled = !m_dorvanexPropList.DescriptionAreaEnabled;

			GC.KeepAlive( this );
        }

		/// <summary>
		/// The count is read once and index 0 is taken on every pass because each removal shifts
		/// the rest down; with three items the passes take the first, then the former second, then
		/// the former third. DestroyComponent also raises ComponentRemoving, so OnComonentRemoving
		/// destroys each removed item's children.
		/// </summary>
		public void RemoveAllHandler(object sender, EventArgs e)
		{
			PropertyListItem item;
			int run = m_dorvanexPropList.PropertiesCollection.Count;
			while(run-- > 0)
			{
				item = m_dorvanexPropList.PropertiesCollection[0];
				if(item != null)
				{
					m_dorvanexPropList.PropertiesCollection.Remove(item);
					m_DesignerHost.DestroyComponent(item as IComponent);	
				}
			}

			GC.KeepAlive( this );
        }

        public void ShowAllProperties(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Adds a host-created item to TerminalPropertiesCollection, the collection that WndProc
		/// navigates in alphabetic mode, links it to the list and recomputes the layout.
		/// </summary>
		public void AddTermProperty(object sender, EventArgs e)
		{
			PropertyListItem item = m_DesignerHost.CreateComponent(typeof(PropertyListItem)) as PropertyListItem;
			if(item != null)
			{
				m_dorvanexPropList.TerminalPropertiesCollection.Add(item);
				item.ParentPropList = m_dorvanexPropList;
				m_dorvanexPropList.AdjustLayout();
			}


        GC.KeepAlive( this );
		}

		public void OnComonentAdded(Object sender, ComponentEventArgs e)
		{
		}

		/// <summary>
		/// Runs after the host has removed any component; only PropertyListItems are handled. An
		/// item still in this control's top-level collection is dropped from it, then the layout is
		/// recomputed and repainted. Nested items are detached earlier, in OnComonentRemoving.
		/// </summary>
		public void OnComonentRemoved(Object sender, ComponentEventArgs e)
		{
		PropertyListItem item = e.Component as PropertyListItem;
        if (item != null)
        {
           PropertyListControl dorvanexPropList = this.Control as PropertyListControl;
           if (dorvanexPropList != null)
           {
            if(dorvanexPropList.PropertiesCollection.Contains(item))
                    dorvanexPropList.PropertiesCollection.Remove(item);
            dorvanexPropList.AdjustLayout();
            dorvanexPropList.Invalidate();
           }
        }

		GC.KeepAlive( this );
		}

		/// <summary>
		/// Runs before the host removes a component and handles two cases, each of which can
		/// recurse because DestroyComponent raises this event again.
		/// </summary>
		public void OnComonentRemoving(Object sender, ComponentEventArgs e)
		{
			// When a PropertyListControl is being removed, its top-level items are destroyed one
			// by one from index 0, as in RemoveAllHandler; each DestroyComponent re-enters this
			// handler for that item.
			PropertyListControl dorvanexPropList = e.Component as PropertyListControl;
			if(dorvanexPropList != null)
			{
				int run = dorvanexPropList.PropertiesCollection.Count;
				while(run-- > 0)
				{
					PropertyListItem item = dorvanexPropList.PropertiesCollection[0];
					if(item != null)
					{
						dorvanexPropList.PropertiesCollection.Remove(item);
						m_DesignerHost.DestroyComponent(item as IComponent);
					}
				}
			}

			// An item being removed is detached from every place this list can hold it: the
			// terminal collection, then either its parent's sub-items (when it is not a group and
			// has a parent) or the top level.
			PropertyListItem prop = e.Component as PropertyListItem;
			if(prop != null)
			{
				if(m_dorvanexPropList.TerminalPropertiesCollection.Contains(prop))
					m_dorvanexPropList.TerminalPropertiesCollection.Remove(prop);

				if(!prop.IsGroup && prop.ParentProp != null)
				{
					if(prop.ParentProp.SubItemsCollection.Contains(prop))
						prop.ParentProp.SubItemsCollection.Remove(prop);
				}
				else if(m_dorvanexPropList.PropertiesCollection.Contains(prop))
					m_dorvanexPropList.PropertiesCollection.Remove(prop);

				// Children are copied out and the sub-item collection is cleared before any child
				// is destroyed. Each re-entrant call for a child then no longer finds it in this
				// item's sub-items, and the loop below walks a list that destruction cannot
				// change. Destroying each child recurses in the same way, down the whole subtree.
				ArrayList coll = new ArrayList();

				if( 0 < prop.SubItemsCollection.Count )
				{
					for( int i=0; i < prop.SubItemsCollection.Count; i++ )
					{
						PropertyListItem childItem = prop.SubItemsCollection[i];
						if( null != childItem )
							coll.Add( childItem );
					}
				}
				prop.SubItemsCollection.Clear();
				

				for( int i=0; i < coll.Count; i++ )
				{
					PropertyListItem item = coll[i] as PropertyListItem;
					if( null != item )
						m_DesignerHost.DestroyComponent( item as IComponent );
				}
			}

			GC.KeepAlive( this );
		}

		/// <summary>
		/// Wired to SelectionChanging; it only repaints the list.
		/// </summary>
		public void OnSelectionChanged(Object sender, EventArgs e)
		{
			m_dorvanexPropList.Invalidate();

			GC.KeepAlive( this );
		}

		public void ViewCode_Click ( object sender, EventArgs e )
		{
         // Opens the code editor through the event binding service and does nothing if the host
         // provides no such service.
         IEventBindingService eventHandlerService = (IEventBindingService) GetService(typeof(IEventBindingService));
         if ( eventHandlerService == null)
         {
				GC.KeepAlive( this );
				return;
			}

		eventHandlerService.ShowCode();

		GC.KeepAlive( this );
		}

		/// <summary>
		/// Delete the selected components.
		/// </summary>
		public void DeleteSelected(object sender, EventArgs e)
		{
			// Runs the host's standard Delete on the current selection; the component-change
			// handlers above then detach deleted items from the list.
			IMenuCommandService menuService = (IMenuCommandService)GetService(typeof(IMenuCommandService));
			if ( menuService == null)
			{
				GC.KeepAlive( this );
				return;
			}

			menuService.GlobalInvoke(StandardCommands.Delete);

         GC.KeepAlive( this );
		}

		/// <summary>
		/// Show the Properties window by executing the Properties window standard command.
		/// </summary>
		public void Properties_Click ( object sender, EventArgs e )
		{
			// Does nothing when no menu command service is available.
			IMenuCommandService menuService = (IMenuCommandService)GetService(typeof(IMenuCommandService));
			if ( menuService == null)
			{
				GC.KeepAlive( this );
				return;
			}

			menuService.GlobalInvoke(StandardCommands.PropertiesWindow);

		GC.KeepAlive( this );
		}

		/// <summary>
		/// Forwards to the designer of the primary selection. The cast result is used directly, so
		/// a selected item's designer must be a PropertyListItemDesigner.
		/// </summary>
		public void AddItem_Click(object sender, EventArgs e) 
		{
			ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			if ( selectionService ==	null)
			{
				GC.KeepAlive( this );
				return;
			}

			PropertyListItem item = selectionService.PrimarySelection as PropertyListItem;
			if(item != null)
			{
				PropertyListItemDesigner itemDesigner = ((IDesignerHost)GetService(typeof(IDesignerHost))).GetDesigner(item) as PropertyListItemDesigner;
				itemDesigner.AddChildPropHandler(this, new EventArgs());
			}
		}

		/// <summary>
		/// Same forwarding as AddItem_Click, calling the item designer's AddFilePropHandler.
		/// </summary>
		public void AddFontItem_Click(object sender, EventArgs e) 
		{
			ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			if ( selectionService ==	null)
			{
				GC.KeepAlive( this );
				return;
			}

			PropertyListItem item = selectionService.PrimarySelection as PropertyListItem;
			if(item != null)
			{
				PropertyListItemDesigner itemDesigner = ((IDesignerHost)GetService(typeof(IDesignerHost))).GetDesigner(item) as PropertyListItemDesigner;
				itemDesigner.AddFilePropHandler(this, new EventArgs());
			}
		}

		/// <summary>
		/// Same forwarding as AddItem_Click, calling the item designer's EditParentPropHandler.
		/// </summary>
		public void EditParentItem_Click(object sender, EventArgs e) 
		{
			ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			if ( selectionService ==	null)
			{
				GC.KeepAlive( this );
				return;
			}

			PropertyListItem item = selectionService.PrimarySelection as PropertyListItem;
			if(item != null)
			{
				PropertyListItemDesigner itemDesigner = ((IDesignerHost)GetService(typeof(IDesignerHost))).GetDesigner(item) as PropertyListItemDesigner;
				itemDesigner.EditParentPropHandler(this, new EventArgs());
			}
		}

		/// <summary>
		/// Routes design-time window messages: clicks and keys become item selections, context
		/// menus and edits. base.WndProc gives normal designer behaviour, and DefWndProc hands the
		/// message to the control itself.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
		try
		{
			if(m.Msg == 0x0202)	//WM_LBUTTONUP
			{
            // LParam packs the client point as two signed 16-bit words, x low and y high;
            // 0x00320014 gives x 20 and y 50.
            int x = (short)(m.LParam.ToInt32());
            int y = (short)(m.LParam.ToInt32() >> 16);

				// Releasing the left button ends any press handed to the base designer, so later
				// mouse moves reach the control.
				m_clickDown = false;

				if(m_dorvanexPropList != null)
				{
					// While the control is tracking, the release goes straight to the control and
					// the selection is left as it is.
					if(m_dorvanexPropList.IsTrackMode())
					{
						DefWndProc(ref m);
						return;
					}
				}

				ItemClickArea hitTest1 = ItemClickArea.ClickExpandBox;
				PropertyListItem tmpListItem;

				// The point is relative to the window that received the message, which can be a
				// child of the list.
				tmpListItem = m_dorvanexPropList.HitTest(new Point(x, y), ref hitTest1);
				if(tmpListItem != null)
				{
					// When a child window got the message, its point is mapped through screen
					// coordinates into list client coordinates and hit-tested again; the item
					// found there, if any, becomes the selection.
					if(m_dorvanexPropList.Handle != m.HWnd)
					{
						Control tmpControl = Control.FromHandle( m.HWnd );
						Point pt = tmpControl.PointToScreen(new Point( x, y ) );
						Point rtn = m_dorvanexPropList.PointToClient( pt );
						PropertyListItem tmpListItem2;

						tmpListItem2 = m_dorvanexPropList.HitTest( rtn, ref hitTest1 );
						if(tmpListItem2 != null)
						{
							ArrayList mlist2 = new ArrayList();
							mlist2.Add( tmpListItem2 );
							m_SelectionService.SetSelectedComponents(mlist2);
							m_dorvanexPropList.Invalidate();
						}

						DefWndProc(ref m);
					}
					else
					{

					ArrayList mlist = new ArrayList();
					mlist.Add(tmpListItem);
					m_SelectionService.SetSelectedComponents(mlist);
					m_dorvanexPropList.Invalidate();
					DefWndProc(ref m);
					}
				}
				else
				{
					// A release away from any item selects the list control itself.
					ArrayList mlist = new ArrayList();
					mlist.Add(m_dorvanexPropList);
					m_SelectionService.SetSelectedComponents(mlist);
					DefWndProc(ref m);
				}
			}
			else if(m.Msg == 0x0205 || m.Msg == 0x0204)	//WM_RBUTTONUP or WM_RBUTTONDOWN
			{
            // Both the press and the release of the right button select the item under the cursor,
            // or the list, and show the matching menu at the mouse position. Neither base.WndProc
            // nor DefWndProc is called here, so the designer's own right-click handling does not
            // run.
            int x = (short)(m.LParam.ToInt32());
            int y = (short)(m.LParam.ToInt32() >> 16);

	 			ItemClickArea hitTest = ItemClickArea.ClickExpandBox;
	 			PropertyListItem tmpListItem;
	 				 			
				tmpListItem = m_dorvanexPropList.HitTest(new Point(x, y), ref hitTest);
	 			if(tmpListItem != null)
	 			{
		 			ArrayList mlist = new ArrayList();
		 			mlist.Add(tmpListItem);
		 			m_SelectionService.SetSelectedComponents(mlist);

	 				Point mp = System.Windows.Forms.Control.MousePosition;
	 				this.contextPropertyItemMenuStrip.Show(mp);
				}
	 			else
	 			{
		 			ArrayList mlist = new ArrayList();
		 			mlist.Add(m_dorvanexPropList);
		 			m_SelectionService.SetSelectedComponents(mlist);

	 				Point mp = System.Windows.Forms.Control.MousePosition;
					this.contextPropListMenuStrip.Show(mp);
	 			}
	 		}
			else if(m.Msg == 0x0203)	//WM_LBUTTONDBLCLK
			{
            // The point is mapped from the receiving window into list coordinates before
            // hit-testing. A hit item is selected and its designer's EditOptionsCollection is
            // called, and then the base designer also processes the message.
            int x = (short)(m.LParam.ToInt32());
            int y = (short)(m.LParam.ToInt32() >> 16);

	 			ItemClickArea hitTest = ItemClickArea.ClickExpandBox;

	 			Point targetScreen = Control.FromHandle(m.HWnd).PointToScreen( new Point(x,y) );
	 			Point target = m_dorvanexPropList.PointToClient( targetScreen );
	 			PropertyListItem tmpListItem;
	 				 			
				tmpListItem = m_dorvanexPropList.HitTest(target, ref hitTest);
	 			if(tmpListItem != null)
	 			{
		 			ArrayList mlist = new ArrayList();
		 			mlist.Add(tmpListItem);
		 			m_SelectionService.SetSelectedComponents(mlist);

	 				m_dorvanexPropList.Invalidate();

	 				PropertyListItemDesigner itemDesigner = m_DesignerHost.GetDesigner(tmpListItem) as PropertyListItemDesigner;
	 				if(itemDesigner != null)
	 				{
	 					itemDesigner.EditOptionsCollection();
                }
                }

	 			base.WndProc(ref m);
	 		}
			else if(m.Msg == 0x0101)	//WM_KEYUP
			{
				if(m.WParam.ToInt32() == 0x0D || m.WParam.ToInt32() == 0x20)	//Enter
				{	//enter or space
					// Only the first selected PropertyListItem is used; if it is a group, its
					// Expanded state is flipped.
					PropertyListItem item2 = null;
					PropertyListItem propItem;
					IEnumerator run = m_SelectionService.GetSelectedComponents().GetEnumerator();
					while(run.MoveNext())
					{
						propItem = run.Current as PropertyListItem;
						if(propItem != null)
						{
							item2 = propItem;
							break;
						}
					}
	
					if(item2 != null)
					{
						if(item2.IsGroup)
						{
							if(item2.Expanded)
								item2.Expanded = false;
							else
								item2.Expanded = true;
						}
					}
				}
				else if(m.WParam.ToInt32() == 36 || m.WParam.ToInt32() == 33)	//VK_HOME or VK_PRIOR
				{
					// Home and Page Up pick the first item of the collection on display: the
					// terminal collection in alphabetic mode, otherwise the top level. The item is
					// set both in the selection service and as the list's own Selection, then
					// scrolled into view.
					PropertyListItem item;
					bool alphaMode = m_dorvanexPropList.AlphabeticMode;
					if(alphaMode)
						item = m_dorvanexPropList.TerminalPropertiesCollection[0] as PropertyListItem;
					else
						item = m_dorvanexPropList.PropertiesCollection[0] as PropertyListItem;

					if(item != null)
					{
						ArrayList mlist = new ArrayList();
						mlist.Add(item);
						m_SelectionService.SetSelectedComponents(mlist);

						m_dorvanexPropList.Selection = item;

						m_dorvanexPropList.EnsureVisible(item);
					}
				}
				else if(m.WParam.ToInt32() == 34 || m.WParam.ToInt32() == 35)	//VK_END or PGDN
				{
					// End and Page Down do the same with the last item, at index Count - 1.
					PropertyListItem item;
					bool alphaMode = m_dorvanexPropList.AlphabeticMode;
					int alphaCount = m_dorvanexPropList.TerminalPropertiesCollection.Count;
					int normalCount = m_dorvanexPropList.PropertiesCollection.Count;
					if(alphaMode)
						item = m_dorvanexPropList.TerminalPropertiesCollection[alphaCount - 1] as PropertyListItem;
					else
						item = m_dorvanexPropList.PropertiesCollection[normalCount - 1] as PropertyListItem;

					if(item != null)
					{
						ArrayList mlist = new ArrayList();
						mlist.Add(item);
						m_SelectionService.SetSelectedComponents(mlist);

						m_dorvanexPropList.Selection = item;

						m_dorvanexPropList.EnsureVisible(item);
					}
				}
				else if(m.WParam.ToInt32() == 38 || m.WParam.ToInt32() == 40)	//VK_UP or VK_DOWN
				{
					PropertyListItem item;
					// Arrow keys start from the first selected item and hit-test a point just
					// outside its row, so the next or previous row is found by position on screen,
					// not by collection order.
					IEnumerator run = m_SelectionService.GetSelectedComponents().GetEnumerator();
					while(run.MoveNext())
					{
						item = run.Current as PropertyListItem;
						if(item != null)
						{
							if(m.WParam.ToInt32() == 40)
							{
								// Down probes 1.5 row heights below the row's top, the middle of
								// the row beneath, and one pixel inside the right edge; for a row
								// at Y 40 with height 16 the probe is at Y 64, inside the row
								// spanning 56 to 72.
								Rectangle rect = item.PropertyRect;
					 			Point pt = new Point(rect.Right - 1, rect.Y);
					 			pt.Y += rect.Height + rect.Height/2;

					 			ItemClickArea click = ItemClickArea.ClickExpandBox;
					 			PropertyListItem tmpDown = m_dorvanexPropList.HitTest(pt, ref click);
					 			if(tmpDown != null)
					 			{
									ArrayList list = new ArrayList();
									list.Add(tmpDown);
								 	m_SelectionService.SetSelectedComponents(list);
									m_dorvanexPropList.Selection = tmpDown;
									m_dorvanexPropList.EnsureVisible(tmpDown);
					 			}
							}
							if(m.WParam.ToInt32() == 38)
							{
					 			Rectangle rect = item.PropertyRect;
					 			Point pt = new Point(rect.Right - 1, rect.Y);
					 			// Up probes two pixels above the row's top, which lies in the row
					 			// above; for a row at Y 40 the probe is at Y 38.
					 			pt.Y -= 2;

					 			ItemClickArea click = ItemClickArea.ClickExpandBox;
					 			PropertyListItem tmpUp = m_dorvanexPropList.HitTest(pt, ref click);
					 			if(tmpUp != null)
					 			{
									ArrayList list = new ArrayList();
									list.Add(tmpUp);
								 	m_SelectionService.SetSelectedComponents(list);
									m_dorvanexPropList.Selection = tmpUp;
									m_dorvanexPropList.EnsureVisible(tmpUp);
					 			}
							}
							break;
						}
					}
				}

				// Every key release, handled or not, is then passed to the control.
				DefWndProc(ref m);
			}
			else if(m.Msg == 0x0201)	//WM_LBUTTONDOWN
			{
            int x = (short)(m.LParam.ToInt32());
            int y = (short)(m.LParam.ToInt32() >> 16);

				Rectangle listRect = m_dorvanexPropList.ListRect;
				if((Math.Abs(y - listRect.Bottom - 4) > 2))
				{
					Rectangle barRect = m_dorvanexPropList.ListRect;
					if((Math.Abs(x - barRect.Left - m_dorvanexPropList.PropertyColumnWidth) > 2))
					{
					m_clickDown = true;
					base.WndProc(ref m);
					return;
					}
				}
				DefWndProc(ref m);
			}
			else if(m.Msg == 0x0200)	//WM_MOUSEMOVE
			{
				// After a press handled by the designer, moves go to the base designer so it can
				// drag the control; otherwise they reach the control itself.
				if(m_clickDown)
				{
					base.WndProc( ref m );
				}
				else
				{
					DefWndProc( ref m );
				}
			}
			else
			{
				// Remaining messages get normal designer processing.
				base.WndProc( ref m );
			}
		}
		catch(Exception ex)
		{
			// An exception from any branch is shown here and not rethrown; a message whose branch
			// threw before calling base.WndProc or DefWndProc goes unprocessed.
			System.Windows.Forms.MessageBox.Show(ex.Message, "Exception");
		}
		}

		protected virtual void OnKeyDown(	System.Windows.Forms.KeyEventArgs e)
		{}

		protected virtual void OnKeyPress(	System.Windows.Forms.KeyPressEventArgs e)
		{}

		/// <summary>
		/// Hides the listed inherited Control properties from the Properties window at design time;
		/// each one is removed only if present, so names the control lacks are skipped.
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			// Always call the base class's method first.
			base.PostFilterProperties(properties);

			// Remove the properties you don't want to expose.
			if (properties.Contains("AccessibleDescription"))
				properties.Remove("AccessibleDescription");
			if (properties.Contains("AccessibleName"))
				properties.Remove("AccessibleName");
			if (properties.Contains("AccessibleRole"))
				properties.Remove("AccessibleRole");
			if (properties.Contains("AllowDrop"))
				properties.Remove("AllowDrop");
			if (properties.Contains("Anchor"))
				properties.Remove("Anchor");
			if (properties.Contains("AutoScrollMargin"))
				properties.Remove("AutoScrollMargin");
			if (properties.Contains("AutoScrollMinSize"))
				properties.Remove("AutoScrollMinSize");
			if (properties.Contains("AutoScroll"))
				properties.Remove("AutoScroll");
			if (properties.Contains("BackColor"))
				properties.Remove("BackColor");
			if (properties.Contains("BackColor"))
				properties.Remove("BackColor");
			if (properties.Contains("BackgroundImage"))
				properties.Remove("BackgroundImage");
			if (properties.Contains("BackgroundImageLayout"))
				properties.Remove("BackgroundImageLayout");
			if (properties.Contains("CausesValidation"))
				properties.Remove("CausesValidation");
			if (properties.Contains("Cursor"))
				properties.Remove("Cursor");
			if (properties.Contains("Font"))
				properties.Remove("Font");
			if (properties.Contains("ForeColor"))
				properties.Remove("ForeColor");
			if (properties.Contains("ImeMode"))
				properties.Remove("ImeMode");
			if (properties.Contains("Tag"))
				properties.Remove("Tag");
			if (properties.Contains("TopLevelBar"))
				properties.Remove("TopLevelBar");
			if (properties.Contains("Enabled"))
				properties.Remove("Enabled");
			if (properties.Contains("RightToLeft"))
				properties.Remove("RightToLeft");
			if (properties.Contains("DockPadding"))
				properties.Remove("DockPadding");
			GC.KeepAlive( this );
		}

	} // class
}
