using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using FenvaVo.Controls.BackstageView;
using FenvaVo.Shared.Serialization;
using FenvaVo.Visualization;
using FenvaVo.Shared;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;
using System.Windows.Forms.Design;

/// <summary>
/// The namespace of graphic library.
///</summary>

namespace FenvaVo.Controls.BackstageView
{
	/// <summary>
	/// The designer for BackstageTabControl.
	/// </summary>
	public class BackstageTabControlDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Default ctor.
		/// </summary>
		public BackstageTabControlDesigner()
		{
		}

		/// <summary>
		/// Called by the infrastructure to enable the designer to look at the component.
		/// </summary>
		/// <param name="iComponent">The component played on the grid.</param>
		public override void Initialize(System.ComponentModel.IComponent iComponent)
		{
			base.Initialize(iComponent);
			// Set process-wide once any tab control designer starts; the tab buttons read it to
			// draw their design selection frame.
			GlobalSettings.DesignMode = true;

			m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			ISelectionService iSelect = GetService(typeof(ISelectionService)) as ISelectionService;
			m_selService = iSelect;
			if(iSelect != null)
				m_selService.SelectionChanged += new EventHandler(this.OnSelectionChanged);
	
			//to update the grid when a child is deleted
			IComponentChangeService iChanger = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			// This handler receives removals of every component in the design, so it must filter
			// by type and ownership.
			iChanger.ComponentRemoving+=new ComponentEventHandler(this.OnComonentRemoving);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Designer actions that display on either the component's SmartTag or its context menu.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Add Page", new EventHandler(AddPage)));
				m_Verbs.Add(new DesignerVerb("Add Separator", new EventHandler(AddSeparator)));

				GC.KeepAlive(this);

				return m_Verbs;
			}
		}

		/// <summary>
		/// Adds new tab.
		/// </summary>
		public void AddPage(object sender, EventArgs e)
		{
			//add a new tab to the tab control
			BackstageTabControl tab = Control as BackstageTabControl;
			if(tab!=null)
			{
				BackstageTabButton backstageButton = m_DesignerHost.CreateComponent(typeof(BackstageTabButton)) as BackstageTabButton;
				if(backstageButton!=null)
				{
					// The page is created as a designer component so it is serialized with the
					// form, then handed to the button before AddTab, which makes the new button
					// selected.
					BackstageTabPanel newPage = m_DesignerHost.CreateComponent(typeof(BackstageTabPanel)) as BackstageTabPanel;

					backstageButton.Text = "New Page";
					backstageButton.SubPanel = newPage;
					tab.AddTab(backstageButton);

					//add a mini panel
					BackstageSmartPanel pNewMiniPanel = m_DesignerHost.CreateComponent(typeof(BackstageSmartPanel)) as BackstageSmartPanel;
					// The smart panel fills the page; its designer adds the first mini panel with
					// a button.
					pNewMiniPanel.Parent = newPage;
					pNewMiniPanel.Dock = DockStyle.Fill;

					BackstageSmartPanelDesigner pPanelDesigner = m_DesignerHost.GetDesigner(pNewMiniPanel) as BackstageSmartPanelDesigner;

					if(pPanelDesigner!=null)
					{
						pPanelDesigner.AddMiniPanel();
						newPage.AdjustLayout();
					}

					// The new page is checked and, through AddTab, becomes the selected page.
					backstageButton.Checked = true;
					tab.AdjustLayout();
					tab.Invalidate();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Adds new separator.
		/// </summary>
		public void AddSeparator(object sender, EventArgs e)
		{
			//add a new tab to the tab control
			BackstageTabControl tab = Control as BackstageTabControl;
			if(tab!=null)
			{
				BackstageTabButton backstageButton = m_DesignerHost.CreateComponent(typeof(BackstageTabButton)) as BackstageTabButton;
				if(backstageButton!=null)
				{
					backstageButton.Text = "New Separator";
					// AddTab gives a separator an empty page too, since the button has no page
					// when it is added.
					backstageButton.IsSeparator = true;
					tab.AddTab(backstageButton);

					tab.AdjustLayout();
					tab.Invalidate();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Selects the given button.
		/// </summary>
		public void OnSelectionChanged(object sender, EventArgs e)
		{
			BackstageTabButton pSelComponent = m_selService.PrimarySelection as BackstageTabButton;
			if(pSelComponent !=null)
			{
				BackstageTabControl pControl = Control as BackstageTabControl;
				if(pControl != null)
				{
					pControl.Refresh();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		///Removes a tab container.
		/// </summary>
		public void OnComonentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
			BackstageTabControl pPanel = Control as BackstageTabControl;
			if(pPanel != null)
			{
				//deletion of a BackstageTabControl (test container)
				BackstageTabControl pTabControl = e.Component as BackstageTabControl; 
				if(pTabControl != null)
				{
					// When the tab control itself is removed, its buttons are removed and
					// destroyed first, always taking index 0, since each removal shifts the rest
					// down.
					if(pTabControl.ItemCollection.Count > 0)
					{
						int nMax = pTabControl.ItemCollection.Count;
						for(int i =0; i < nMax; i++)
						{
							if((pTabControl.ItemCollection.Count > 0)) 
							{
								BackstageTabButton button = pTabControl.ItemCollection[0] as BackstageTabButton;
								pTabControl.ItemCollection.Remove(button);
								(GetService(typeof(IDesignerHost)) as IDesignerHost).DestroyComponent(button);
							}
						}
					}
					GC.KeepAlive(this);
				}
				else
				{
					//deletion of a BackstageTabButon
					BackstageTabButton pTabButon = e.Component as BackstageTabButton; 
					if(pTabButon != null)
					{
						// Only buttons owned by this control are removed, then the layout and the
						// drawing are refreshed.
						if(pPanel.ItemCollection.Contains(pTabButon))
						{
							pPanel.ItemCollection.Remove(pTabButon);
							pPanel.AdjustLayout();
							pPanel.Invalidate();
						}
					}
					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Filter the message sent to the container control.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			BackstageTabControl tempControl = Control as BackstageTabControl;
			if(m.Msg==(int)Win32.Msgs.WM_LBUTTONDOWN || m.Msg == (int)Win32.Msgs.WM_LBUTTONUP)
			{
				// The coordinates are cast to short so negative positions from LParam keep their
				// sign.
				short xPos = (short)unchecked((int)m.LParam.ToInt64());
				short yPos = (short)((unchecked((int)m.LParam.ToInt64())>>16));

				Point pt = new Point((int)xPos, (int)yPos);

				//check if enter into the object
 				BackstageTabButton tabClicked = tempControl.ObjectFromPoint(pt) as BackstageTabButton;
				if(tabClicked != null)
				{
					//select the component
					ISelectionService iSelectionService = GetService(typeof(ISelectionService)) as ISelectionService;

					ArrayList selectComponents = new ArrayList();
					selectComponents.Add(tabClicked);
					// A click on a button selects it in the designer, and the message goes to the
					// control so it also switches pages.
					iSelectionService.SetSelectedComponents(selectComponents);
	
					GC.KeepAlive(this);
	
					//call the right method
					DefWndProc(ref m);
					return;
				}
			}
			base.WndProc (ref m);
		}

		#region attribues
		protected DesignerVerbCollection m_Verbs;
		protected IDesignerHost m_DesignerHost;
		protected System.ComponentModel.Design.ISelectionService m_selService;
		#endregion
	}
}
