using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using FenvaVo.ControlBars;

/// <summary>
/// The namespace of graphic library.
///</summary>

namespace FenvaVo.Controls.BackstageView
{
	/// <summary>
	/// The designer for BackstageSmartPanel.
	/// </summary>
	public class BackstageSmartPanelDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Default ctor.
		/// </summary>
		public BackstageSmartPanelDesigner()
		{
		}

		/// <summary>
		/// Called by the infrastructure to enable the designer to look at the component.
		/// </summary>
		/// <param name="iComponent">The component played on the grid.</param>
		public override void Initialize(System.ComponentModel.IComponent iComponent)
		{
			base.Initialize(iComponent);
			// Both services are cached once here; every verb uses m_DesignerHost without a null
			// check, so the verbs need a designer host to be present.
			m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			m_selService = GetService(typeof(ISelectionService)) as ISelectionService;

			//to update the grid when a child is deleted
			IComponentChangeService iChanger = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			// Subscribed for the designer's lifetime, so every component removed anywhere in the
			// design surface reaches OnComonentRemoving, not only children of this panel.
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
				// A fresh collection is built on every read, so each request for verbs gets new
				// verb objects bound to this designer.
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Add MiniPanel", new EventHandler(AddMiniPanelVerb)));
				m_Verbs.Add(new DesignerVerb("Add MiniPanel with MenuButton", new EventHandler(AddMenuMiniPanelVerb)));
				m_Verbs.Add(new DesignerVerb("Add Custom MiniPanel", new EventHandler(AddBlankMiniPanelVerb)));
				m_Verbs.Add(new DesignerVerb("Add List MiniPanel", new EventHandler(AddListPanelVerb)));
				

				GC.KeepAlive(this);

				return m_Verbs;
			}
		}

		/// <summary>
		/// Gets selection rules that indicate the movement capabilities of a component.
		/// </summary>
		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				BackstageSmartPanel pPanel = Control as BackstageSmartPanel;
				// For any other control type the base rules apply unchanged.
				if(pPanel == null)
					return base.SelectionRules;
				
				//forbids selection of the panel when a mini panels have been removed
				//by a right clic on the test container
				if(pPanel.Parent is BackstageTabPanel)
				{
					GC.KeepAlive(this);
					return System.Windows.Forms.Design.SelectionRules.None;
				}
				
				return base.SelectionRules;
			}
		}

		/// <summary>
		/// Adds mini panel.
		/// </summary>
		public void AddMiniPanelVerb(object sender, EventArgs e)
		{
			BackstageSmartPanel pPanel = Control as BackstageSmartPanel;
			if(pPanel != null)
			{
				BackstageMiniPanel pNewPanel = m_DesignerHost.CreateComponent(typeof(BackstageMiniPanel)) as BackstageMiniPanel;
				if(pNewPanel != null)
				{
					// Every verb creates the mini panel with the same height of 150 and the same
					// placeholder title; the verbs differ only in mode and first child.
					pNewPanel.Height = 150;
					pNewPanel.Title = "Mini Panel Title";
					pNewPanel.ShowTitle = true;
					// The mini panel is added before its designer is fetched, so the added button
					// lands in a panel already placed in the layout.
					pPanel.AddMiniPanel(pNewPanel);

					BackstageMiniPanelDesigner miniDesigner = (BackstageMiniPanelDesigner)m_DesignerHost.GetDesigner(pNewPanel);
					if(miniDesigner != null)
						miniDesigner.AddButtonVerb(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Adds mini panel with menu button.
		/// </summary>
		public void AddMenuMiniPanelVerb(object sender, EventArgs e)
		{
			BackstageSmartPanel pPanel = Control as BackstageSmartPanel;
			if(pPanel != null)
			{
				BackstageMiniPanel pNewPanel = m_DesignerHost.CreateComponent(typeof(BackstageMiniPanel)) as BackstageMiniPanel;
				if(pNewPanel != null)
				{
					pNewPanel.Height = 150;
					pNewPanel.Title = "Mini Panel Title";
					pNewPanel.ShowTitle = true;
					pPanel.AddMiniPanel(pNewPanel);

					BackstageMiniPanelDesigner miniDesigner = (BackstageMiniPanelDesigner)m_DesignerHost.GetDesigner(pNewPanel);
					if(miniDesigner != null)
						miniDesigner.AddMenuButtonVerb(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Adds custom mini panel.
		/// </summary>
		public void AddBlankMiniPanelVerb(object sender, EventArgs e)
		{
			BackstageSmartPanel pPanel = Control as BackstageSmartPanel;
			if(pPanel != null)
			{
				BackstageMiniPanel pNewPanel = m_DesignerHost.CreateComponent(typeof(BackstageMiniPanel)) as BackstageMiniPanel;
				if(pNewPanel != null)
				{
					pNewPanel.Height = 150;
					pNewPanel.Title = "Mini Panel Title";
					// Custom and list mini panels get no starting button and do not set ShowTitle.
					pNewPanel.Mode = PanelMode.Custom;
					pPanel.AddMiniPanel(pNewPanel);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Adds the list mini panel.
		/// </summary>
		public void AddListPanelVerb(object sender, EventArgs e)
		{
			BackstageSmartPanel pPanel = Control as BackstageSmartPanel;
			if(pPanel != null)
			{
				BackstageMiniPanel pNewPanel = m_DesignerHost.CreateComponent(typeof(BackstageMiniPanel)) as BackstageMiniPanel;
				if(pNewPanel != null)
				{
					pNewPanel.Height = 150;
					pNewPanel.Title = "Mini Panel Title";
					pNewPanel.Mode = PanelMode.List;
					pPanel.AddMiniPanel(pNewPanel);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		///Removes a mini panel.
		/// </summary>
		public void OnComonentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
			BackstageSmartPanel pPanel = Control as BackstageSmartPanel;
			if(pPanel != null)
			{
				//deletion of a mini panel
				BackstageMiniPanel pMiniPanel = e.Component as BackstageMiniPanel; 
				if(pMiniPanel != null)
				{
					// The removal event fires for components anywhere in the design, so only mini
					// panels owned by this panel are handled.
					if(pPanel.Items.Contains(pMiniPanel))
					{
						// The parent is cleared before the item is removed and the layout is
						// rebuilt without it.
						pMiniPanel.Parent = null;
						pPanel.Items.Remove(pMiniPanel);
						pPanel.AdjustLayout();
						GC.KeepAlive(this);
					}
				}
			}
		}

		/// <summary>
		/// Adds one mini panel to the BackstageSmart panel.
		/// </summary>
		public void AddMiniPanel()
		{
			// Called from the page-creation verb with no event arguments; it mirrors
			// AddMiniPanelVerb but asks the mini panel designer to add its button directly.
			BackstageSmartPanel pPanel = Control as BackstageSmartPanel;
			if(pPanel != null)
			{
				BackstageMiniPanel pNewPanel = m_DesignerHost.CreateComponent(typeof(BackstageMiniPanel)) as BackstageMiniPanel;
				if(pNewPanel != null)
				{
					pNewPanel.Height = 150;
					pNewPanel.Title = "Mini Panel Title";
					pNewPanel.ShowTitle = true;
					pPanel.AddMiniPanel(pNewPanel);

					BackstageMiniPanelDesigner miniDesigner = (BackstageMiniPanelDesigner)m_DesignerHost.GetDesigner(pNewPanel);
					if(miniDesigner != null)
						miniDesigner.AddButton();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Filter the message sent to the container control.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			BackstageSmartPanel pPanel = Control as BackstageSmartPanel;

			//Forbids the designer to access the mouse messages sent by the PopupScrollBar subcontrol
			//when the user clics on it or moves the mouse over it in the designer.
			if(m.Msg==(int)Win32.Msgs.WM_LBUTTONDOWN || m.Msg == (int)Win32.Msgs.WM_LBUTTONUP || m.Msg == (int)Win32.Msgs.WM_MOUSEMOVE)
			{
				// Only the low word of LParam is the x coordinate; xPos and yPos are read but
				// never used for the decision.
				int xPos = unchecked((int)m.LParam.ToInt64());
				int yPos = ((unchecked((int)m.LParam.ToInt64())>>16) & 0xffff);

				// Assumes the control is always a BackstageSmartPanel with a created scroll bar;
				// any other control would fail here.
				IntPtr hWnd = pPanel.ScrollBar.Handle;

				// Clicks and moves on the scroll bar bypass the designer and go straight to the
				// window procedure, so the scroll bar stays usable at design time.
				if(m.HWnd.Equals(hWnd))
				{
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
