/*
 * Builds the backstage tab that lists recent documents in the left column and recent places in the
 * right, each as a pin panel under a localized headline. Init must run before any other member,
 * since it creates every pane the other members use. Clicks on pin buttons are forwarded to the
 * owning BackstageViewControl. The bottom-left strip holds a hidden checkbox and a 0–25 spinner
 * that push quick-access settings back to the parent backstage and ask it to rebuild its
 * quick-access commands.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.BackstageView
{
	/// <summary>
	/// Represents the tab panel with recent documents
	/// </summary>
	public class BackstageRecentDocumentsPanel : BackstageTabPanel
	{
		public BackstageRecentDocumentsPanel(BackstageViewControl backstage) : base()
		{
			// Assigning the owner happens after the base constructor has run, so any failure here
			// disposes the partly built panel and then rethrows the original exception.
			try
			{
				m_backstageControl = backstage;
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

		public bool UseRecentPlaces
		{
			get
			{
				return m_isRecentPlaces;
			}
			set
			{
				// Setting true only records the flag and does not make the hidden panes visible
				// again. Setting false needs Init to have run first, because it uses
				// m_recentPlacesPane and m_rightBottomPanel directly.
				m_isRecentPlaces = value;

				// In case we don't use recent places, then hide the relevant UI components
				if (value == false)
				{
					m_recentPlacesPane.Visible = false;
					m_rightBottomPanel.Visible = false;
					// Clearing the base class's right-column slots removes them from its layout,
					// not just from view.
					this.RightTopPanel = null;
					this.RightBottomPanel = null;
				}
			}
		}

		public BackstageHeadline LeftPaneHeader
		{
			get
			{
				return m_leftHeader;
			}
		}

		public BackstageHeadline RightPaneHeader
		{
			get
			{
				return m_rightHeader;
			}
		}

		public BackstagePinPanel RecentDocsPinPanel
		{
			get
			{
				return m_recentDocsPane;
			}
		}

		public BackstagePinPanel RecentPlacesPinPanel
		{
			get
			{
				return m_recentPlacesPane;
			}
		}

		#region Overrides
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
		}

		protected override void OnVisualManagerChanged(object sender, EventArgs e)
		{
			// This can be raised before Init or CreateRecentDocsBottomPanel has run, so each child
			// is checked for null before it is recolored.
			this.BackColor = VisualManager.GetInstance().GetBackstageTabPanelBackColor();
			this.ForeColor = VisualManager.GetInstance().GetBackstageTabPanelTextColor();

			if (label1 != null)
			{
				label1.ForeColor = VisualManager.GetInstance().GetBackstageHeadlineTextColor();
			}

			if (m_recentDocsPane != null)
				m_recentDocsPane.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			if (m_recentPlacesPane != null)
				m_recentPlacesPane.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			if (m_leftBottomPanel != null)
				m_leftBottomPanel.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			if (m_rightBottomPanel != null)
				m_rightBottomPanel.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			if (m_leftTopPanel != null)
				m_leftTopPanel.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			if (m_rightTopPanel != null)
				m_rightTopPanel.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();
		}

		protected virtual void OnCheckQuickAccessRecentDocs(object sender, EventArgs args)
		{
			// The spinner is only usable while the checkbox is checked.
			numericUpDown1.Enabled = checkBox1.Checked;

			// The parent is looked up at call time rather than taken from m_backstageControl, so
			// nothing happens while the panel is not hosted in a BackstageViewControl.
			BackstageViewControl backstage = (this.Parent as BackstageViewControl);
			if (backstage != null)
			{
				backstage.EnableQuickAccessForRecentDocs = checkBox1.Checked;
				backstage.UpdateQuickAccessCommands();
			}
		}
		#endregion

		#region Helpers
		protected virtual void OnQuickAccessDocsNumberChanged(object sender, EventArgs args)
		{
			BackstageViewControl backstage = (this.Parent as BackstageViewControl);
			if (backstage != null)
			{
				// Save the number of docs to use for Quick access pane
				decimal value = numericUpDown1.Value;
				// The spinner range is 0–25, so the decimal-to-int cast never overflows.
				backstage.RecentDocsNumberForQuickAccess = (int)value;

				// Update the quick access commands only in case all recent doc commands are already added
				if (backstage.RecentDocsNumberForQuickAccess <= backstage.RecentDocuments.Count)
				{
					backstage.UpdateQuickAccessCommands();
				}
			}
		}

		protected void CreateRecentDocsBottomPanel()
		{
			// These bounds apply to the spinner and also limit what UpdateControls may later
			// assign to it.
			int max = 25;
			int min = 0;

			checkBox1 = new CheckBox();
			checkBox1.AutoSize = true;
			checkBox1.Location = new Point(13, 13);
			checkBox1.Size = new Size(14, 14);
			checkBox1.UseVisualStyleBackColor = true;

			// The checkbox starts checked but is disabled and hidden, so users cannot switch quick
			// access off from this panel.
			checkBox1.Checked = true;
			checkBox1.Enabled = false;
			checkBox1.Visible = false;

			label1 = new Label();
			label1.AutoSize = true;
			label1.AutoEllipsis = true;
			label1.Margin = new Padding(3, 3, 3, 0);
			label1.Location = new Point(33, 10);
			label1.Size = new Size(189, 22);
			label1.BackColor = Color.Transparent;
			label1.ForeColor = VisualManager.GetInstance().GetBackstageHeadlineTextColor();
			{
				// The text is looked up with the thread's formatting culture, as the headlines in
				// Init are.
				System.Globalization.CultureInfo resInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
				label1.Text = LocalizeManager.GetResourceString("ID_BACKSTAGE_QUICK_RECENT_DOCS", resInfo);
			}

			numericUpDown1 = new NumericUpDown();
			numericUpDown1.Location = new Point(244, 13);
			numericUpDown1.Size = new Size(54, 20);
			// m_backstageControl must be set. Value is assigned before the range, and the later
			// Maximum assignment constrains it into 0–25, so an initial 30 becomes 25.
			numericUpDown1.Value = m_backstageControl.RecentDocsNumberForQuickAccess;
			numericUpDown1.Maximum = max;
			numericUpDown1.Minimum = min;
			// The handler is attached last so that these setup assignments do not write back to
			// the backstage or rebuild its commands.
			numericUpDown1.ValueChanged += new EventHandler(this.OnQuickAccessDocsNumberChanged);

			m_leftBottomPanel = new TableLayoutPanel();
			m_leftBottomPanel.BackColor = Color.White;
			// Columns are 20 px for the checkbox, the remaining width for the label and 60 px for
			// the spinner, all in one row.
			m_leftBottomPanel.ColumnCount = 3;
			m_leftBottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			m_leftBottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			m_leftBottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
			m_leftBottomPanel.Controls.Add(numericUpDown1, 2, 0);
			m_leftBottomPanel.Controls.Add(label1, 1, 0);
			m_leftBottomPanel.Controls.Add(checkBox1, 0, 0);
			m_leftBottomPanel.Location = new Point(115, 85);
			m_leftBottomPanel.MinimumSize = new Size(204, 38);
			m_leftBottomPanel.Padding = new Padding(10, 9, 10, 10);
			m_leftBottomPanel.RowCount = 1;
			m_leftBottomPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			m_leftBottomPanel.Size = new Size(311, 42);
		}

		protected void OnRecentDocsExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			// Only pin buttons are forwarded. The event args wrap the document definition the
			// button was built from.
			BackstagePinButton button = e.CommandObject as BackstagePinButton;
			if (button != null)
			{
				m_backstageControl.OnExecuteRecentDocument(button, new BackstageRecentDocEventArgs(button.RecentDocument));
			}
		}

		protected void OnRecentPlacesExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			BackstagePinButton button = e.CommandObject as BackstagePinButton;
			if (button != null)
			{
				m_backstageControl.OnExecuteRecentPlace(button, new BackstageRecentDocEventArgs(button.RecentDocument));
			}
		}

		/// <summary>
		/// Called when a pin state of a recent document changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnRecentDocsPinChanged(object sender, BackstagePinButtonEventArgs e)
		{
			// Pin changes only matter for the quick-access list while that feature is enabled. The
			// rebuild then goes through the parent lookup below.
			if (m_backstageControl.EnableQuickAccessForRecentDocs)
			{
				// Update the quick access commands
				UpdateQuickAccessCommands();
			}
		}

		public void UpdateControls()
		{
			// Call this only after Init. Assigning a different value to the spinner raises
			// ValueChanged, which writes the same number back and may rebuild the quick-access
			// commands. A number outside 0–25 makes NumericUpDown throw.
			checkBox1.Checked = m_backstageControl.EnableQuickAccessForRecentDocs;
			decimal value = (decimal)m_backstageControl.RecentDocsNumberForQuickAccess;
			numericUpDown1.Value = value;
		}

		public void UpdateQuickAccessCommands()
		{
			// This does nothing when the panel's parent is not a BackstageViewControl.
			BackstageViewControl backstage = (this.Parent as BackstageViewControl);
			if (backstage != null)
			{
				backstage.UpdateQuickAccessCommands();
			}
		}
		#endregion

		public void Init()
		{
			//-------------
			// Left Column
			//-------------
			m_recentDocsPane = new BackstagePinPanel();
			m_leftTopPanel = new BackstageControlPanel();
			m_leftHeader = new BackstageHeadline();

			// The top-left container is registered with the base layout before the list and
			// headline are parented into it.
			this.AddLeftTopPane(m_leftTopPanel);

			// Create the panel that will hold the recent docs
			m_recentDocsPane.Parent = m_leftTopPanel;
			m_recentDocsPane.Dock = DockStyle.Fill;


			CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			m_leftHeader.AutoSize = false;
			m_leftHeader.Text = LocalizeManager.GetResourceString("ID_BACKSTAGE_RECENT_DOCS_HEADER", culture);
			m_leftHeader.Padding = new Padding(10, 15, 5, 5);
			m_leftHeader.Parent = m_leftTopPanel;
			m_leftHeader.Dock = DockStyle.Top;
			m_leftHeader.Size = new Size(100, 50);
			m_leftHeader.AutoEllipsis = true;

			// Docking lays out controls in reverse z-order. Bringing the Fill pane to the front
			// makes it docked last, so it takes only the space left under the Top-docked headline.
			m_recentDocsPane.BringToFront();

			m_recentDocsPane.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			// Only the documents pane reports pin changes. The places pane forwards clicks only.
			m_recentDocsPane.ExecuteCommand += new ExecuteCommandEventHandler(OnRecentDocsExecuteCommand);
			m_recentDocsPane.PinStateChanged += new BackstagePinButtonHandler(OnRecentDocsPinChanged);




			//--------------
			// Right Column
			//--------------
			m_recentPlacesPane = new BackstagePinPanel();
			m_rightTopPanel = new BackstageControlPanel();
			m_rightHeader = new BackstageHeadline();

			this.AddRightTopPane(m_rightTopPanel);

			// Create the panel that will hold the recent places
			m_recentPlacesPane.Parent = m_rightTopPanel;
			m_recentPlacesPane.Dock = DockStyle.Fill;


			m_rightHeader.AutoSize = false;
			m_rightHeader.Text = LocalizeManager.GetResourceString("ID_BACKSTAGE_RECENT_PLACES_HEADER", culture);
			m_rightHeader.Padding = new Padding(10, 15, 5, 5);
			m_rightHeader.Parent = m_rightTopPanel;
			m_rightHeader.Dock = DockStyle.Top;
			m_rightHeader.Size = new Size(100, 50);
			m_rightHeader.AutoEllipsis = true;

			m_recentPlacesPane.BringToFront();

			m_recentPlacesPane.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			m_recentPlacesPane.ExecuteCommand += new ExecuteCommandEventHandler(OnRecentPlacesExecuteCommand);


			//-----------------------------------------------------
			// Left column - Check to enable quick access commands
			//-----------------------------------------------------
			CreateRecentDocsBottomPanel();
			// CreateRecentDocsBottomPanel must run first because it creates m_leftBottomPanel.
			this.AddLeftBottomPane(m_leftBottomPanel);

			m_leftBottomPanel.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();

			//------------------------------------------------
			// Right column - Empty control for border drawing
			//------------------------------------------------
			m_rightBottomPanel = new BackstageControlPanel();
			m_rightBottomPanel.BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();
			this.AddRightBottomPane(m_rightBottomPanel);




			//----------------
			// Load the icons
			//----------------
			Assembly assembly = Assembly.GetExecutingAssembly();
			if (assembly == null)
				return;

			// Every image named below must exist in this resource set, because each lookup result
			// is used without a null check.
			ResourceManager resMgr = new ResourceManager("FenvaVo.Controls.BackstageView.Images", assembly);

			Bitmap image = resMgr.GetObject("PinDefault") as Bitmap;
			// White pixels become transparent so that the icons blend with the panel background.
			image.MakeTransparent(Color.White);
			m_recentDocsPane.ButtonImage = image;

			image = resMgr.GetObject("pin_on") as Bitmap;
			image.MakeTransparent(Color.White);
			m_recentDocsPane.PinOnImage = image;
			// The pin on and pin off bitmaps are shared by both panes, while each pane gets its
			// own button image.
			m_recentPlacesPane.PinOnImage = image;

			image = resMgr.GetObject("pin_off") as Bitmap;
			image.MakeTransparent(Color.White);
			m_recentDocsPane.PinOffImage = image;
			m_recentPlacesPane.PinOffImage = image;

			image = resMgr.GetObject("OpenLarge") as Bitmap;
			image.MakeTransparent(Color.White);
			m_recentPlacesPane.ButtonImage = image;
		}

		public void AddRecentDocument(BackstageRecentDocumentDef document)
		{
			BackstagePinButton docButton = new BackstagePinButton(document);
			// New entries always start unpinned and are positioned right after being added.
			docButton.PinOn = false;

			m_recentDocsPane.AddPinButton(docButton);

			m_recentDocsPane.AdjustPinPos(docButton);
		}

		public void AddRecentPlace(BackstageRecentDocumentDef place)
		{
			BackstagePinButton docButton = new BackstagePinButton(place);
			docButton.PinOn = false;

			m_recentPlacesPane.AddPinButton(docButton);

			m_recentPlacesPane.AdjustPinPos(docButton);
		}

		public void ClearRecentDocuments()
		{
			// Clearing the items is followed by a relayout and a repaint so that the removed rows
			// disappear at once.
			m_recentDocsPane.ItemCollection.Clear();
			m_recentDocsPane.AdjustLayout();
			m_recentDocsPane.Refresh();
		}

		public void ClearRecentPlaces()
		{
			m_recentPlacesPane.ItemCollection.Clear();
			m_recentPlacesPane.AdjustLayout();
			m_recentPlacesPane.Refresh();
		}

		#region Fields
		/// <summary>
		/// This owner is used for executing items and for reading the initial quick-access values,
		/// while some handlers use the current Parent instead.
		/// </summary>
		private BackstageViewControl m_backstageControl;
		private BackstagePinPanel m_recentDocsPane;
		private BackstagePinPanel m_recentPlacesPane;
		private TableLayoutPanel m_leftBottomPanel;
		private Panel m_rightBottomPanel;
		private BackstageControlPanel m_leftTopPanel;
		private BackstageControlPanel m_rightTopPanel;
		private BackstageHeadline m_leftHeader;
		private BackstageHeadline m_rightHeader;

		private CheckBox checkBox1;
		private NumericUpDown numericUpDown1;
		/// <summary>
		/// This defaults to false, but the right column stays visible until the UseRecentPlaces
		/// setter is called with false.
		/// </summary>
		private bool m_isRecentPlaces = false; // whether to use recent places functionality
		private Label label1;
		#endregion
	}
}
