using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	public partial class MDIContainer
	{
		/// <summary>
		/// Creates a group of tabbed MDI documents for a form: a tab strip (set up from the form's
		/// MdiTabsOptions) over the area the documents are shown in.
		/// </summary>
		public MDIContainer(Form parentForm)
		{
			m_parentForm = parentForm;
			m_localOptions = false;
			m_tabStrip = new TabStrip();
			m_pageArea = new MDIContainerDocArea(this);

			m_tabStrip.Dock = DockStyle.Top;
			// The container closes tabs itself (raising MdiTabClosing/MdiTabClosed), so the strip
			// must not dispose the documents on its own.
			m_tabStrip.HandleCloseCommand = false;
			m_tabStrip.UseGlobalVisualManager = true;
			ApplyOptions();

			Controls.Add(m_pageArea);
			Controls.Add(m_tabStrip);

			m_tabStrip.CommandPanel.ExecuteCommand += new ExecuteCommandEventHandler(OnCommandPanelExecuteCommand);
			m_tabStrip.TabCollection.CollectionChanged += new CollectionChangedHandler(OnTabCollectionChanged);
			m_tabStrip.MouseUp += new MouseEventHandler(OnTabStripMouseUp);
			m_tabStrip.DockAlignmentChanged += new EventHandler(OnTabStripDockAlignmentChanged);
			GlobalNotifier.GetInstance().VisualManagerChanged += new EventHandler(OnVisualManagerChanged);
		}

		/// <summary>
		/// Gets the area the documents are shown in.
		/// </summary>
		public MDIContainerDocArea DocumentArea
		{
			get { return m_pageArea; }
		}

		/// <summary>
		/// Gets or sets tab options for this group only (null: the form's MdiTabsOptions).
		/// </summary>
		public MdiTabsOptions LocalMdiTabsOptions
		{
			get { return m_localOptions ? m_tabOptions : null; }
			set
			{
				if (m_localOptions && m_tabOptions != null && m_tabOptions != value)
				{
					m_tabOptions.Dispose();
				}
				m_tabOptions = value;
				m_localOptions = value != null;
				ApplyOptions();
				AdjustLayout();
			}
		}

		/// <summary>
		/// Copies the tab options to the tab strip.
		/// </summary>
		private void ApplyOptions()
		{
			MdiTabsOptions options = MdiTabsSettings;
			if (options == null)
			{
				m_tabStrip.Style = TabStripStyle.VStudio2005;
				m_tabStrip.EnableCloseButton = true;
				return;
			}
			m_tabStrip.DockAlignment = options.TabAlignment;
			if (options.TabLayout != TabStripLayout.None)
			{
				m_tabStrip.Layout = options.TabLayout;
			}
			m_tabStrip.Style = options.TabStyle;
			m_tabStrip.EnableCloseButton = options.EnableCloseButton;
			m_tabStrip.EnableScrollButtons = options.EnableScrollButtons;
			m_tabStrip.EnableTabCloseButton = options.EnableTabCloseButton || options.TabsMode == MdiTabsMode.Basic;
			m_tabStrip.ActiveTabCloseButton = options.TabsMode == MdiTabsMode.Basic;
			m_tabStrip.EnableNewTab = options.EnableNewTab;
			m_tabStrip.ActivateTabOnRightClick = options.ActivateTabOnRightClick;
			m_tabStrip.HorizontalTextAlways = options.HorizontalTextAlways;
			m_tabStrip.TabAreaPadding = options.TabAreaPadding;
			m_tabStrip.TabItemPadding = options.TabItemPadding;
		}

		/// <summary>
		/// Follows a change of the visual manager: the tab strip takes the new style.
		/// </summary>
		private void OnVisualManagerChanged()
		{
			if (IsDisposed || Disposing || m_tabStrip == null || m_tabStrip.IsDisposed)
			{
				return;
			}
			MdiTabsOptions options = MdiTabsSettings;
			if (options == null || options.SyncTabStyleWithVisualManager)
			{
				m_tabStrip.VisualStyle = VisualManager.CurrentVisualStyle;
			}
			m_tabStrip.AdjustLayout();
			m_tabStrip.Invalidate();
			m_pageArea.Invalidate();
		}
	}

	/// <summary>
	/// The area of an MDIContainer below its tab strip where the documents (MDI child forms)
	/// are shown; the selected document fills it.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class MDIContainerDocArea : Panel
	{
		private readonly MDIContainer m_container;

		public MDIContainerDocArea(MDIContainer container)
		{
			m_container = container;
			BackColor = SystemColors.AppWorkspace;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Gets the group the area belongs to.
		/// </summary>
		public MDIContainer Container
		{
			get { return m_container; }
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			Form form = e.Control as Form;
			if (form != null)
			{
				form.FormBorderStyle = FormBorderStyle.None;
				form.WindowState = FormWindowState.Normal;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush brush = new SolidBrush(BackColor))
			{
				e.Graphics.FillRectangle(brush, ClientRectangle);
			}
		}
	}
}
