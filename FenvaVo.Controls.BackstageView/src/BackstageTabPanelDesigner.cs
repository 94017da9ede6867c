/*
 * Designer for a backstage tab panel that fills each of its four corner panes at most once.
 * Initialize caches the designer host, which every Add method uses to create the pane component;
 * top panes are smart panels that also get a mini panel from their own designer, bottom panes are
 * control panels. Each method does nothing if the control is not a BackstageTabPanel or that pane
 * already exists, and otherwise re-lays out the panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

using FenvaVo.Controls.Shared;

using System.ComponentModel.Design.Serialization;

namespace FenvaVo.Controls.BackstageView
{
	public class BackstageTabPanelDesigner : ControlDesigner
	{
		protected DesignerVerbCollection m_Verbs;
		protected IDesignerHost m_DesignerHost;
		protected ISelectionService m_selService;


		public BackstageTabPanelDesigner()
			: base()
		{
		}

		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);
			// Must run before any Add method, since they all create panes through m_DesignerHost.
			m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			m_selService = GetService(typeof(ISelectionService)) as ISelectionService;

			GC.KeepAlive(this);
		}

		// Verb collection for the control.
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The list is empty and rebuilt on each read, so the Add methods run only when
				// code calls them, as the collection editor does for the left-top pane.
				DesignerVerbCollection verbs = new DesignerVerbCollection();
				m_Verbs = verbs;
				return verbs;
			}
		}

		public void AddLeftTopPanelVerb(object sender, EventArgs e)
		{
			BackstageTabPanel panel = this.Control as BackstageTabPanel;

			// Checking the existing pane stops repeated calls from creating a second left-top
			// pane.
			if (panel != null && panel.LeftToptPanel == null)
			{
				BackstageSmartPanel newPanel =
					m_DesignerHost.CreateComponent(typeof(BackstageSmartPanel)) as
							BackstageSmartPanel;

				if (newPanel != null)
				{
					panel.AddLeftTopPane(newPanel);
					(m_DesignerHost.GetDesigner(newPanel) as BackstageSmartPanelDesigner)?.AddMiniPanelVerb(this, new EventArgs());
					panel.AdjustLayout();
				}
			}

			GC.KeepAlive(this);

		}

		public void AddRightTopPanelVerb(object sender, EventArgs e)
		{
			BackstageTabPanel panel = this.Control as BackstageTabPanel;

			if (panel != null && panel.RightTopPanel == null)
			{
				BackstageSmartPanel newPanel =
					m_DesignerHost.CreateComponent(typeof(BackstageSmartPanel)) as
							BackstageSmartPanel;

				if (newPanel != null)
				{
					panel.AddRightTopPane(newPanel);
					(m_DesignerHost.GetDesigner(newPanel) as BackstageSmartPanelDesigner)?.AddMiniPanelVerb(this, new EventArgs());
					panel.AdjustLayout();
				}
			}

			GC.KeepAlive(this);
		}

		public void AddLeftBottomPanelVerb(object sender, EventArgs e)
		{
			BackstageTabPanel panel = this.Control as BackstageTabPanel;

			if (panel != null && panel.LeftBottomPanel == null)
			{
				BackstageControlPanel newPanel =
					m_DesignerHost.CreateComponent(typeof(BackstageControlPanel)) as
							BackstageControlPanel;

				if (newPanel != null)
				{
					panel.AddLeftBottomPane(newPanel);
					panel.AdjustLayout();
				}
			}

			GC.KeepAlive(this);
		}

		public void AddRightBottomPanelVerb(object sender, EventArgs e)
		{
			BackstageTabPanel panel = this.Control as BackstageTabPanel;

			if (panel != null && panel.RightBottomPanel == null)
			{
				BackstageControlPanel newPanel =
					m_DesignerHost.CreateComponent(typeof(BackstageControlPanel)) as
							BackstageControlPanel;

				if (newPanel != null)
				{
					panel.AddRightBottomPane(newPanel);
					panel.AdjustLayout();
				}
			}

			GC.KeepAlive(this);
		}
	}
}
