using System;
using System.Security.Permissions;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using FenvaVo.Shared;
using FenvaVo.Controls.TabStrip;
using WindowsMessages = FenvaVo.Controls.Shared.User32Api.WindowMessage;

namespace FenvaVo.Controls.Design
{
	/// <summary>
	/// Summary description for TabControlExDesigner. This class implements 
	/// design time for the TabControlEx control.
	/// </summary>
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name="FullTrust")]
	[PermissionSetAttribute(SecurityAction.LinkDemand, Name="FullTrust")]

	public class TabControlExDesigner : ControlDesigner
	{
		private DesignerVerbCollection m_Verbs = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public TabControlExDesigner()
		{
		}

		private void Cleanup()
		{
			IComponentChangeService objComponentChangeService = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (objComponentChangeService != null)
			{
				objComponentChangeService.ComponentRemoving -= new System.ComponentModel.Design.ComponentEventHandler(this.OnComonentRemoving);
				objComponentChangeService.ComponentAdded -= new System.ComponentModel.Design.ComponentEventHandler(this.OnComonentAdded);
			}
			ISelectionService objSelectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
			if (objSelectionService != null)
			{
				objSelectionService.SelectionChanged -= new EventHandler(this.OnSelectionChanged);
			}
			TabControlEx objTabCtrl = this.Control as TabControlEx;
			if (objTabCtrl != null)
			{
				objTabCtrl.SizeChanged -= new EventHandler(this.OnTabControlSizeChanged);
				objTabCtrl.TabCollection.CollectionChanged -= new CollectionChangedHandler(this.OnTabItemCollectionChanged);
			}
		}

		/// <summary>
		/// Gets the collection of designer verbs for the component
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get {
				// A fresh collection is built on every read, so the verbs are never cached across
				// calls even though the field keeps the last one.
				this.m_Verbs = new DesignerVerbCollection();
				// Add NewTabItem
				this.m_Verbs.Add(new DesignerVerb("Add Tab", new EventHandler(this.AddTabHandler)));
				// Add DeleteTabItem
				this.m_Verbs.Add( new DesignerVerb("Remove Tab", new EventHandler(this.RemoveTabHandler)));
				GC.KeepAlive(this);
				return this.m_Verbs;
				}
		}
		/// <summary>
		/// Gets the selection rules that a indicate the movement capabilities of a component.
		/// </summary>
		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get {
				return (System.Windows.Forms.Design.SelectionRules.Moveable | System.Windows.Forms.Design.SelectionRules.TopSizeable | System.Windows.Forms.Design.SelectionRules.BottomSizeable | System.Windows.Forms.Design.SelectionRules.LeftSizeable | System.Windows.Forms.Design.SelectionRules.RightSizeable);
			}
		}
		/// <summary>
		/// A menu command handler 
		/// </summary>
		public void AddTabHandler(Object sender, EventArgs e)
		{
			TabControlEx objTabCtrl = this.Control as TabControlEx;
			// CreateComponent goes through the designer host, so the new tab is sited, named and
			// undoable; creating it with new would leave it out of the designer.
			TabItem objTabItem = (this.GetService(typeof(IDesignerHost)) as IDesignerHost).CreateComponent(typeof(TabItem)) as TabItem;
			if (objTabItem != null)
			{
				// Adding raises CollectionChanged, which gives the tab its label and panel before
				// it is selected below.
				objTabCtrl.TabCollection.Add(objTabItem);
				// The tab just added is always last, so Count - 1 selects it.
				objTabCtrl.SelectedIndex = objTabCtrl.TabCollection.Count - 1;
				objTabCtrl.AdjustLayout();
			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// OnClick event handler
		/// </summary>
		public void RemoveTabHandler(Object sender, EventArgs e)
		{
			TabControlEx objTabCtrl = this.Control as TabControlEx;
			// No more tabs in the TabControl
			if (objTabCtrl.TabCollection.Count < 1)
			{
				GC.KeepAlive(this);
				return;
			}
			// Gets the Selected TabItem
			TabItem iTmpTabItem = objTabCtrl.ActiveTabItem;
			// For Design time, remove the TabItem instance from the remotable env.
			if (iTmpTabItem != null)
			{
				(this.GetService(typeof(IDesignerHost)) as IDesignerHost).DestroyComponent(iTmpTabItem);
			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// "Size changed" event handler for TabControlEx 
		/// </summary>
		public void OnTabControlSizeChanged(Object sender, EventArgs e)
		{
			TabControlEx objTabCtrl = this.Control as TabControlEx;
			// Calculate the visible layout of TabItems
			objTabCtrl.AdjustLayout();
			GC.KeepAlive(this);
		}
		/// <summary>
		/// IComponent interface method implementation
		/// </summary>
		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);
			// Marks the shared settings as design mode as soon as any tab control gets a designer.
			GlobalSettings.DesignMode = true;

			IComponentChangeService objComponentChangeService = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			// Removal is hooked here so that tabs destroyed by any path, not only the verb, leave
			// the collection and lose their panel.
			objComponentChangeService.ComponentRemoving += new System.ComponentModel.Design.ComponentEventHandler(this.OnComonentRemoving);
			objComponentChangeService.ComponentAdded += new System.ComponentModel.Design.ComponentEventHandler(this.OnComonentAdded);
			// Register selection changed event handler
			ISelectionService objSelectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
			// The selection service may be absent, so only this subscription is guarded; the
			// change service and the control are assumed to exist.
			if (objSelectionService != null)
			{
				objSelectionService.SelectionChanged += new EventHandler(this.OnSelectionChanged);
			}
			// Register eve_sizeChanged
			TabControlEx objTabCtrl = this.Control as TabControlEx;
			objTabCtrl.SizeChanged += new EventHandler(this.OnTabControlSizeChanged);
			// Every tab added to the collection, from the verb, a click or the designer itself,
			// passes through this handler to get a panel.
			objTabCtrl.TabCollection.CollectionChanged += new CollectionChangedHandler(this.OnTabItemCollectionChanged);
			objTabCtrl.TabStripControl.EnableScrollButtons = true;
			IDesignerHost objDesignerHost = (this.GetService(typeof(IDesignerHost)) as IDesignerHost);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// IComponent interface method implementation
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);

			TabControlEx objTabCtrl = this.Control as TabControlEx;
			IDesignerHost objDesignerHost = (this.GetService(typeof(IDesignerHost)) as IDesignerHost);
			// Only a control that arrives with no tabs gets the two starting tabs, so a pasted or
			// preloaded control keeps its own.
			if (objTabCtrl.TabCollection.Count <= 0)
			{
				TabItem objTabItemRight = objDesignerHost.CreateComponent(typeof(TabItem)) as TabItem;
				objTabCtrl.TabCollection.Add(objTabItemRight);
				TabItem objTabItemLeft = objDesignerHost.CreateComponent(typeof(TabItem)) as TabItem;
				objTabCtrl.TabCollection.Add(objTabItemLeft);
				// The second tab created is the one left selected.
				objTabItemLeft.Selected = true;
			}
			objTabCtrl.AdjustLayout();
			GC.KeepAlive( this );
		}
		/// <summary>
		/// IOverrideCommand interface method implementation
		/// </summary>
		protected override void WndProc( ref System.Windows.Forms.Message msg )
		{
			// Any exception in message handling is shown in a message box rather than let out of
			// the window procedure, and that message then gets no further processing.
			try
			{
				TabControlEx objTabCtrl =  this.Control as TabControlEx;
				if (objTabCtrl == null)
				{
					base.WndProc(ref msg);
					return;
				}
				if (msg.Msg == (int)WindowsMessages.WM_MOUSEMOVE)
				{
					// Get mouse position
					short x = (short)msg.LParam.ToInt32();
					short y = (short)(msg.LParam.ToInt32() >> 16);
					
					// For Design time, We'll call NC area code on the TabStrip when mouse moves on it.
					Point objScreenPoint = Cursor.Position;
					Point objPosScreen = objScreenPoint;
					Point objControlPoint = objTabCtrl.PointToClient(objScreenPoint);
					Point objPoint = objControlPoint;
					TabStrip.TabStrip objTabStrip = objTabCtrl.TabStripControl;
					if (objTabStrip != null && objTabStrip.Visible == true)
					{
						Rectangle objRect = objTabStrip.Bounds;
						if ( objRect.Contains(objControlPoint) == true )
						{
							// Over the tab strip the arrow cursor is forced and the message goes
							// to the control's own procedure, which keeps the designer from
							// showing its move cursor and handling the drag there.
							Cursor.Current = Cursors.Arrow;
							DefWndProc(ref msg);
							return;
						}
					}
					// Just call the ControlDesigner's WndProc to process the message
					base.WndProc(ref msg);
				}
				else if (msg.Msg == (int)WindowsMessages.WM_LBUTTONDOWN || msg.Msg == (int)WindowsMessages.WM_LBUTTONUP
					|| msg.Msg == (int)WindowsMessages.WM_NCLBUTTONUP || msg.Msg == (int)WindowsMessages.WM_NCLBUTTONDOWN)
				{
					// Get LButton pressed position
					short x = (short)msg.LParam.ToInt32();
					short y = (short)(msg.LParam.ToInt32() >> 16);
					
					// For Design time, We'll call NC area code on the TabStrip when mouse moves on it.
					Point objScreenPoint = Cursor.Position;
					Point objPosScreen = objScreenPoint;
					Point objControlPoint = objTabCtrl.PointToClient(objScreenPoint);
					Point objPoint = objControlPoint;
					// Get the embeded TabStrip
					TabStrip.TabStrip objTabStrip = objTabCtrl.TabStripControl;
					if (objTabStrip != null && objTabStrip.Visible == true)
					{
						Rectangle objRect = objTabStrip.Bounds;
						// Clicks outside the visible tab strip fall through to default designer
						// handling.
						if ( objRect.Contains(objControlPoint) == true )
						{
							Cursor.Current = Cursors.Arrow;
							Point objTipStripPoint = objTabStrip.PointToClient(objScreenPoint);
							TabItem objTabItem = objTabStrip.TabItemFromPoint(objTipStripPoint);
							// Select current pointe TabItem
							ISelectionService objSelectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
							// Get the TabControl as current selection
							ArrayList objSelectComps = new ArrayList();
							// TabItem selected, set current TabItem as selected
							if (objTabItem != null)
							{
								objSelectComps.Add(objTabItem);
								objTabItem.Selected = true;
								// The clicked tab becomes the designer selection, and the message
								// is not passed on, so the designer does not select the whole
								// control.
								objSelectionService.SetSelectedComponents(objSelectComps);
								objTabCtrl.Refresh();
								// New tab selected, Add a new tab
								if (msg.Msg == (int)WindowsMessages.WM_LBUTTONUP && objTabItem.IsNewTab == true)
								{
									this.AddTabHandler(this, new EventArgs());
								}
								return;
							}
							// No specific TabItem, set the TabControl as selected
							objSelectComps.Add(objTabCtrl);
							// Change the current selection
							objSelectionService.SetSelectedComponents(objSelectComps);
							base.WndProc(ref msg);
							return;
						}
					}
				}
				// Just call the ControlDesigner's WndProc to do default process
				base.WndProc(ref msg);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, "Exception");
			}
		}
		/// <summary>
		/// Selection changed event handler
		/// </summary>
		public void OnSelectionChanged(Object sender, EventArgs e)
		{
			// The Host asks the Selection Service to set the currently selected items
			ISelectionService objSelectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
			if (objSelectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}

			TabControlEx objTabCtrl = this.Control as TabControlEx;
			// The result is discarded; only the primary-selection check below affects behavior.
			objSelectionService.GetComponentSelected(objTabCtrl);

			TabItem objTabItem = objSelectionService.PrimarySelection as TabItem;
			// The new-tab placeholder is never left as the selection; selecting it moves the
			// selection back to the tab control.
			if (objTabItem != null && objTabItem.IsNewTab == true && objTabCtrl.TabCollection.Contains(objTabItem) == true)
			{
				ArrayList objSelectComps = new ArrayList();
				objSelectComps.Add(objTabCtrl);
				objSelectionService.SetSelectedComponents(objSelectComps);
			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Componment removing event handler
		/// </summary>
		public void OnComonentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
			// Remove the TabItem's associated TabControl and set another TabItem selected

			// See if it is a TabItem
			TabItem objTabItem = e.Component as TabItem;
			// Not a TabItem
			if (objTabItem == null)
			{
				GC.KeepAlive(this);
				return;
			}
			TabControlEx objTabCtrl = this.Control as TabControlEx;
            if (objTabCtrl != null)
            {

                if (objTabCtrl.TabCollection.Contains(objTabItem))
                {
                    // Try to get the next visible TabItem
                    TabItem objNextTabItem = objTabCtrl.TabStripControl.FindNextVisibleTab(objTabItem);
                    objTabCtrl.TabCollection.Remove(objTabItem);
                    // Set next visible TabItem selected
                    if (objNextTabItem != null)
                    {
                        objNextTabItem.Selected = true;
                    }
                }

                // Remove the related component
                if (objTabItem.RelatedControl != null)
                {
                    // Only a Panel is destroyed through the host; any other related control is
                    // left in place.
                    if (objTabItem.RelatedControl is Panel)
                    {
                        IDesignerHost objDesignerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        if (objDesignerHost != null)
                        {
                            objDesignerHost.DestroyComponent(objTabItem.RelatedControl);
                            // Change the selection to TabControl
                            ISelectionService objSelectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
                            if (objSelectionService != null)
                            {
                                // Get the TabControl as current selection
                                ArrayList objSelectComps = new ArrayList();
                                objSelectComps.Add(objTabCtrl);
                                // Change the current selection
                                objSelectionService.SetSelectedComponents(objSelectComps);
                            }
                        }
                    }
                    // Layout is redone only when the removed tab had a related control.
                    objTabCtrl.AdjustLayout();
                }
            }
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Component added event handler
		/// </summary>
		public void OnComonentAdded(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
		}

		public void OnTabItemAdded (TabItem tabItem, System.Windows.Forms.Control ctrl)
		{
			// Check argument validity
			if (tabItem == null)
			{
				return;
			}

			if (ctrl == null)
			{
				return;
			}

			// The new-tab placeholder gets no label or panel.
			if (tabItem.IsNewTab)
			{
				GC.KeepAlive(this);
				return;
			}

			TabControlEx objTabCtrl = ctrl as TabControlEx;

			IDesignerHost objDesignerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			int iCount = objTabCtrl.TabCollection.Count;
			// The label uses the count after the add, so the third tab added becomes "Tab3"; after
			// removals a label can repeat.
			string strLabel = "Tab" + iCount.ToString();
			tabItem.Label = strLabel;
			// Create a Container Component for the TabItem
			TabbedPanel objRelatedCtrl = objDesignerHost.CreateComponent(typeof(TabbedPanel)) as TabbedPanel;
			// Complete the TabItem object
			tabItem.RelatedControl = objRelatedCtrl;
			
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Handler for the event of TabItem collection's changed event
		/// </summary>
		public void OnTabItemCollectionChanged (Object sender, CollectionChangeEventArgs e)
		{
			TabControlEx objTabCtrl = this.Control as TabControlEx;
			if (objTabCtrl == null || objTabCtrl.IsDisposed || objTabCtrl.Disposing)
			{
				return;
			}
			if (e.Action == CollectionChangeAction.Add)
			{
				// If it is a TabItem; and it doesn't have a RelatedControl
				TabItem objTabItem = e.Element as TabItem;
				// Tabs that already have a related control, for example ones loaded from saved
				// code, are not given another panel.
				if (objTabItem != null && objTabItem.RelatedControl == null)
				{
					this.OnTabItemAdded(objTabItem, objTabCtrl);
				}
			}
		}

		/// <summary>
		/// IDispose interface method implementation
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisposing)
		{
			// Cleanup runs in a try so that base disposal always happens even if it throws.
			if (bDisposing)
			{
                // Clean Up Resourses Code
                try { Cleanup(); }
                finally
                {
                    // Call the base class function
                    base.Dispose(bDisposing);
                }
			}
            // No stuff to dispose
            else { base.Dispose(bDisposing); }
		}

	}
}
