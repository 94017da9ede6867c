/*
 * Design-time support for the Outlook bar control. Initialize links the control to the host's root
 * form, hooks component change events and builds a right-click menu. WndProc then decides, for
 * each mouse message, whether the designer or the control itself handles it: clicks on a page
 * button or the active pane go to the control, and clicks elsewhere go to the base designer for
 * selecting and dragging. Panes are created through the designer host, and the removing and
 * removed handlers keep the control's pane and button lists and the selection in step when a pane
 * is deleted. PostFilterProperties hides the same appearance properties that OutlookBarSerializer
 * strips from generated code.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using FenvaVo.Shared;
using System.Windows.Forms.Design;
using FenvaVo.Shared.Design;
using FenvaVo.Controls.Shared.Design;
using System.Drawing.Design;
using System.Collections;

namespace FenvaVo.Controls.OutlookBar
{
	#region OutlookBarDesigner Class
	public class OutlookBarDesigner : ControlDesigner
	{
		ISelectionService				m_SelectionService;
		IMenuCommandService				m_MenuService;
		IDesignerHost					m_DesignerHost;
		DesignerVerbCollection			m_Verbs;
		/// <summary>
		/// The designed control, cast once in Initialize and used by every handler below; the cast
		/// yields null if the component is not an OutlookBarControl.
		/// </summary>
		OutlookBarControl				m_OutlookBar;

		/// <summary>
		/// Built once by CreateOutlookBarContextMenu and shown by WndProc on right mouse button
		/// messages.
		/// </summary>
		ContextMenuStrip					contextOutlookBarMenuStrip2;
		ToolStripMenuItem					viewCodeOutlookBarMenuItem;
		ToolStripSeparator					separatorOutlookBarItem1;
		ToolStripMenuItem					addPaneOutlookBarItem;
		ToolStripMenuItem					deleteOutlookBarItem;
		ToolStripSeparator					separatorOutlookBarItem2;
		ToolStripMenuItem					propertiesOutlookBarItem;

		#region Public 
		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);
			// DesignMode is set through the type, so it is static and affects every reader of
			// GlobalSettings, not only this control.
			GlobalSettings.DesignMode = true;
			
			m_OutlookBar = Control as OutlookBarControl;

			m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			// ParentForm becomes null when the root being designed is not a Form, for example a
			// UserControl.
			Form parentForm = m_DesignerHost.RootComponent as Form;
			m_OutlookBar.ParentForm = parentForm;

			IComponentChangeService changeService = GetService( typeof( IComponentChangeService ) ) as IComponentChangeService;
			// ComponentRemoving fires while the pane is still present and ComponentRemoved after
			// it is gone; the two handlers split their work along that order.
			changeService.ComponentRemoving += new ComponentEventHandler( OnComonentRemoving );
			changeService.ComponentRemoved += new ComponentEventHandler( OnComonentRemoved );
			changeService.ComponentAdded   += new ComponentEventHandler( OnComonentAdded );
 
			DesignUtils.AddImageListExtender(m_DesignerHost);
			// Must run after base.Initialize, since the menu handlers use services from the site.
			CreateOutlookBarContextMenu();
		}

		protected override void WndProc(ref Message m)
		{	
			try 
			{
				// Messages are only acted on when the designed control is an OutlookBarControl.
				if (Control is OutlookBarControl)
				{
					switch ( m.Msg ) 
					{
						//  Left Button Down
						case (int) WM.LBUTTONDOWN:
						{
     						// LParam packs the client x in its low word and y in its high word,
     						// each signed; for 0x00320014 this gives x = 20 and y = 50, and the
     						// short casts keep negative coordinates negative.
     						IntPtr handle = new IntPtr((m.LParam.ToInt32() << 16) >> 16);
							IntPtr param1 = new IntPtr((m.LParam.ToInt32() >> 16));
                              
							int x = (short)handle.ToInt32();
							int y = (short)param1.ToInt32();
							Point    point = new Point(x, y);
							
							OutlookBarControl control = Control as OutlookBarControl;
							IntPtr theHandle = control.Handle;
							IntPtr theHWND = m.HWnd;

							// Messages can arrive for child windows of the control; only a child
							// that is an OutlookToolBar is left to the designer, and other
							// children receive the click themselves.
							if(theHWND != theHandle)
							{
								//user has clicked on the other window.
								Control myLastControl = Control.FromHandle(m.HWnd);
								if(myLastControl != null && myLastControl is OutlookToolBar) 
								{
									//certainly belongs to us !!
									base.WndProc(ref m);
									return;
								}
								DefWndProc(ref m);
								return;
							}
							// Hit test against every page button; the first button containing the
							// point is enough.
							bool buttonArea = false;
							for(int i = 0; i < control.OutlookButtons.Count; i++)
							{
								Rectangle r = control.OutlookButtons[i].Bounds;
								if(r.Contains(point)) 
								{
									buttonArea = true;
									break;
								}
							}

							bool paneArea = false;
							int activeIndex = control.ActivePage;
							// With no panes there is no active pane to test, so only the buttons
							// can claim the click.
							if(control.OutlookPanes.Count > 0)
							{
								OutlookBarPane activePane = control.OutlookPanes[activeIndex];
								if(activePane != null)
								{
									Rectangle r = activePane.Bounds;
									if(r.Contains(point))
									{
										paneArea = true;
									}
								}
							}
							// A click on neither area goes to the base designer, which selects or
							// starts dragging the bar.
							if(!buttonArea && !paneArea) 
							{
								base.WndProc(ref m);
								return;
							}

							// The click lies on a button or the active pane, so the control's own
							// window procedure runs instead of the designer's.
							DefWndProc(ref m);
							break;
						}				  
						case (int) WM.RBUTTONUP:
						case (int) WM.RBUTTONDOWN:
						{
							// MousePosition is in screen coordinates, which is what Show expects,
							// so the LParam point is not used here.
							Point globalPoint = Control.MousePosition;
							contextOutlookBarMenuStrip2.Show(globalPoint);
							break;
						}
						case (int) WM.LBUTTONUP:
						{
							// Button-up always reaches the control, whichever handler took the
							// matching button-down.
							DefWndProc(ref m);
							break;
						}
						default:
						{
							base.WndProc(ref m);
							break;
						}
					}
				}
			}
			catch(Exception exc) 
			{
				// Any exception is shown in a message box rather than passed on to the designer.
				MessageBox.Show(exc.Message, "Exception");
			}
		}		
		#endregion
		public OutlookBarDesigner()
		{
		}

		/// <summary>
		/// Passing new delegates to -= still unsubscribes, because delegates compare equal when
		/// their target and method match.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				IComponentChangeService changeService = GetService( typeof( IComponentChangeService ) ) as IComponentChangeService;
				if(changeService != null)
				{
					changeService.ComponentRemoving -= new ComponentEventHandler( OnComonentRemoving );
					changeService.ComponentRemoved -= new ComponentEventHandler( OnComonentRemoved );
					changeService.ComponentAdded   -= new ComponentEventHandler( OnComonentAdded );
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the right-click menu: View Code, Add Pane, Delete and Properties, with two
		/// separators between the groups.
		/// </summary>
		public void CreateOutlookBarContextMenu()
		{
			this.contextOutlookBarMenuStrip2 = new System.Windows.Forms.ContextMenuStrip();
			this.viewCodeOutlookBarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorOutlookBarItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.addPaneOutlookBarItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteOutlookBarItem = new System.Windows.Forms.ToolStripMenuItem();
			this.separatorOutlookBarItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.propertiesOutlookBarItem = new System.Windows.Forms.ToolStripMenuItem();
		
			this.contextOutlookBarMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewCodeOutlookBarMenuItem,
            this.separatorOutlookBarItem1,
            this.addPaneOutlookBarItem,
            this.deleteOutlookBarItem,
            this.separatorOutlookBarItem2,
            this.propertiesOutlookBarItem});
			this.contextOutlookBarMenuStrip2.Name = "contextOutlookBarMenuStrip2";
			this.contextOutlookBarMenuStrip2.Size = new System.Drawing.Size(169, 246);
			// 
			// viewCodeOutlookBarMenuItem
			// 
			this.viewCodeOutlookBarMenuItem.Name = "viewCodeOutlookBarMenuItem";
			this.viewCodeOutlookBarMenuItem.Size = new System.Drawing.Size(168, 22);
			this.viewCodeOutlookBarMenuItem.Text = "View Code";
			this.viewCodeOutlookBarMenuItem.Click += new System.EventHandler(ViewCode_Click);
			// 
			// separatorButtonItem1
			// 
			this.separatorOutlookBarItem1.Name = "separatorButtonItem1";
			// 
			// addPaneOutlookBarItem
			// 
			this.addPaneOutlookBarItem.Name = "addPaneOutlookBarItem";
			
			this.addPaneOutlookBarItem.Size = new System.Drawing.Size(168, 22);
			this.addPaneOutlookBarItem.Text = "Add Pane";
			this.addPaneOutlookBarItem.Click += new System.EventHandler(AddPaneHandler);
			// 
			// deleteOutlookBarItem
			// 
			this.deleteOutlookBarItem.Name = "deleteOutlookBarItem";
			
			this.deleteOutlookBarItem.Size = new System.Drawing.Size(168, 22);
			this.deleteOutlookBarItem.Text = "Delete";
			this.deleteOutlookBarItem.Click += new System.EventHandler(DeleteSelected);
			// 
			// separatorOutlookBarItem2
			// 
			this.separatorOutlookBarItem2.Name = "separatorOutlookBarItem2";
			// 
			// propertiesOutlookBarItem
			// 
			this.propertiesOutlookBarItem.Name = "propertiesOutlookBarItem";
			
			this.propertiesOutlookBarItem.Size = new System.Drawing.Size(168, 22);
			this.propertiesOutlookBarItem.Text = "Properties";
			this.propertiesOutlookBarItem.Click += new System.EventHandler(Properties_Click);
			GC.KeepAlive(this);
		}
		

		#region DesignerVerbs
		/// <summary>
		/// A new collection is built on every read; its single verb shares AddPaneHandler with the
		/// Add Pane menu item.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Add Pane", new EventHandler(AddPaneHandler)));
				GC.KeepAlive(this);
				return m_Verbs;
			}
		}

		#endregion

		#region Selection Rules
		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				// Allows moving the bar and resizing it from any of the four edges.
				return SelectionRules.Visible
							| SelectionRules.Moveable 
							| SelectionRules.TopSizeable
							| SelectionRules.BottomSizeable
							| SelectionRules.LeftSizeable
							| SelectionRules.RightSizeable;
			}
		}
		#endregion
		#region Filter Properties
		/// <summary>
		/// Removing entries from the dictionary hides these properties from the property grid for
		/// the bar.
		/// </summary>
		protected override void PostFilterProperties( IDictionary properties)
		{
			base.PostFilterProperties (properties);
			ClearProperty(properties, "AllowDrop");
			ClearProperty(properties, "Enabled");
			ClearProperty(properties, "ImeMode");
			ClearProperty(properties, "BackColor");
			ClearProperty(properties, "BackgroundImage");
			ClearProperty(properties, "BackgroundImageLayout");
			ClearProperty(properties, "Cursor");
			ClearProperty(properties, "Font");
			ClearProperty(properties, "ForeColor");
			ClearProperty(properties, "RightToLeft");
			ClearProperty(properties, "UseWaitCursor");
			ClearProperty(properties, "CausesValidation");
		}
		/// <summary>
		/// Names not present in the dictionary are ignored, so the list can include properties the
		/// base did not supply.
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			if( properties.Contains( propName ) )
				properties.Remove( propName );
			GC.KeepAlive(this);
		}
		#endregion

		#region Private
		#region Context Menu Event Handlers
		/// <summary>
		/// Creating the pane through the designer host gives it a site and a generated name, so it
		/// is serialized with the form.
		/// </summary>
		protected void AddPaneHandler(object sender, EventArgs e)
		{
			OutlookBarPane pane = m_DesignerHost.CreateComponent(typeof(OutlookBarPane)) as OutlookBarPane;
			pane.Init();
			if(pane != null)
			{
				m_OutlookBar.AddPage(pane);
				// The new pane is last in the list, so with three panes it becomes index 2 and is
				// shown.
				m_OutlookBar.SetActivePage(m_OutlookBar.OutlookPanes.Count-1);
				ISelectionService iservce = GetService(typeof(ISelectionService)) as ISelectionService;
				ArrayList list = new ArrayList();
				list.Add(pane);

				// Selecting the new pane puts it in the property grid right away.
				iservce.SetSelectedComponents(list);

				// Layout is recalculated after the page change, then every pane and its button is
				// repainted so older buttons redraw in their new positions.
				m_OutlookBar.AdjustBounds();
				m_OutlookBar.Invalidate();

                for(int i = 0; i < m_OutlookBar.OutlookPanes.Count; i++)
				{
					OutlookBarPane delPane = m_OutlookBar.OutlookPanes[i];
					if(delPane != null) 
					{
						delPane.Invalidate();
						if(delPane.ParentButton != null) 
						{
							delPane.ParentButton.Invalidate();
						}
					}
				}

			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Runs before the pane leaves the container: it drops the pane from the control's list and
		/// removes and disposes its page button, but only if the pane was in the list.
		/// </summary>
		protected void OnComonentRemoving(object sender, ComponentEventArgs e)
		{
			if ( e.Component is OutlookBarPane )
			{
				if(m_OutlookBar.OutlookPanes.Contains((OutlookBarPane)e.Component))
				{
					m_OutlookBar.OutlookPanes.Remove((OutlookBarPane)e.Component);
					if(m_OutlookBar.OutlookButtons.Contains(((OutlookBarPane)e.Component).ParentButton)) 
					{
						m_OutlookBar.OutlookButtons.Remove(((OutlookBarPane)e.Component).ParentButton);
						if( ((OutlookBarPane)e.Component).ParentButton != null )
						{
							((IDisposable) ((OutlookBarPane)e.Component).ParentButton ).Dispose();
						}
					}
				}
			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Runs after the pane has gone: it reselects the bar itself, returns to the first page and
		/// recalculates layout.
		/// </summary>
		protected void OnComonentRemoved(object sender, ComponentEventArgs e)
		{
			if ( e.Component is OutlookBarPane )
			{
				// A zero count is left alone; any positive count is reset to the buttons that
				// remain, for example 4 after deleting one of five panes.
				if(m_OutlookBar.VisiblePageButtons > 0)
				{
					m_OutlookBar.VisiblePageButtons = m_OutlookBar.OutlookButtons.Count;
				}

				ArrayList list = new ArrayList();
				list.Add( m_OutlookBar );

				ISelectionService iservce = GetService(typeof(ISelectionService)) as ISelectionService;
				if(iservce != null)
				{
					iservce.SetSelectedComponents(list);
					// Page 0 is chosen because the removed pane's index may no longer exist.
					m_OutlookBar.ActivePage = 0;

					m_OutlookBar.RecalcLayout();
				}
			}
			GC.KeepAlive(this);
		}
		protected void OnComonentAdded(object sender, ComponentEventArgs e)
		{

		}
		/// <summary>
		/// Opens the code editor for the designed form; without an event binding service it does
		/// nothing.
		/// </summary>
		protected void ViewCode_Click(object sender, EventArgs e)
		{
			IEventBindingService eventbind = GetService(typeof(IEventBindingService)) as IEventBindingService;
			if (eventbind == null)
			{
				GC.KeepAlive(this);
				return;
			}
			eventbind.ShowCode();
			GC.KeepAlive(this);
		}
		
		protected void DeleteSelected(object sender, EventArgs e)
		{
			// Delete goes through the standard command, so it applies to whatever is currently
			// selected, not necessarily the bar.
			IMenuCommandService service = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
			if (service == null)
			{
				GC.KeepAlive(this);
				return;
			}
			service.GlobalInvoke(StandardCommands.Delete);
			GC.KeepAlive(this);
		}

		protected void Properties_Click(object sender, EventArgs e)
		{
			// Opens the property window through the standard command; does nothing if no menu
			// command service is available.
			IMenuCommandService service = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
			if (service == null)
			{
				GC.KeepAlive(this);
				return;
			}
			service.GlobalInvoke(StandardCommands.PropertiesWindow);
			GC.KeepAlive(this);
		}


		#endregion
		#endregion
	}
	#endregion
}
