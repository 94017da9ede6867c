using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The menu of the main ribbon button: its commands in a column on the left, the recently used
	/// documents (or a custom panel) on the right and the option buttons along the bottom.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class MainRibbonPanel : PopupMenuBar
	{
		/// <summary>Width of the recent documents area.</summary>
		public static int RecentDocumentsWidth = 300;
		public static int Margin = 4;

		private readonly CollectionWithEvents m_optionButtons;
		private readonly CollectionWithEvents m_recentButtons;
		private Panel m_customPanel;
		private Rectangle m_rectRight;
		private Rectangle m_rectHeader;
		private Rectangle m_rectOptions;
		private bool m_inPanelLayout;

		public MainRibbonPanel()
		{
			m_optionButtons = new CollectionWithEvents();
			m_optionButtons.DisposeElementsOnClear = false;
			m_optionButtons.CollectionChanged += new CollectionChangedHandler(OnExtraButtonsChanged);
			m_optionButtons.ItemPropertyChanged += new PropertyChangedHandler(OnExtraButtonPropertyChanged);
			m_recentButtons = new CollectionWithEvents();
			m_recentButtons.CollectionChanged += new CollectionChangedHandler(OnExtraButtonsChanged);
			m_recentButtons.ItemPropertyChanged += new PropertyChangedHandler(OnExtraButtonPropertyChanged);
			SmartMode = true;
		}

		/// <summary>The option buttons (RibbonOptionButton) along the bottom of the menu.</summary>
		[Browsable(false)]
		public CollectionWithEvents OptionButtonsCollection
		{
			get { return m_optionButtons; }
		}

		/// <summary>The buttons of the recently used documents.</summary>
		[Browsable(false)]
		public CollectionWithEvents RecentDocumentButtons
		{
			get { return m_recentButtons; }
		}

		/// <summary>A panel shown on the right in place of the recent documents, or null.</summary>
		[Browsable(false)]
		public Panel CustomPanel
		{
			get { return m_customPanel; }
			set
			{
				if (m_customPanel == value)
				{
					return;
				}
				if (m_customPanel != null && m_customPanel.Parent == this)
				{
					m_customPanel.Parent = null;
				}
				m_customPanel = value;
				if (value != null)
				{
					value.Parent = this;
				}
			}
		}

		/// <summary>Adds a button for a recently used document to the right of the menu.</summary>
		public void AddRecentlyUsedDocument(RecentDocumentDef docDef)
		{
			RecentlyUsedDocumentButton button = new RecentlyUsedDocumentButton(docDef);
			// The first nine documents get the digits as mnemonics.
			int number = m_recentButtons.Count + 1;
			button.Text = (number < 10 ? "&" + number + " " : "") + docDef.Name;
			button.ToolTipText = docDef.Path ?? docDef.Name;
			button.Popup = false;
			button.IgnoreImageArea = true;
			m_recentButtons.Add(button);
		}

		public override void AdjustLayout()
		{
			if (m_inPanelLayout || m_bInAdjustLayout || IgnoreAdjustLayout)
			{
				return;
			}
			// The menu column is laid out by the base, which also sets the size; the size changes
			// must not start the layout again.
			m_inPanelLayout = true;
			try
			{
				base.AdjustLayout();
				if (m_optionButtons != null)
				{
					m_bInAdjustLayout = true;
					LayoutRightAndOptions();
				}
			}
			finally
			{
				m_bInAdjustLayout = false;
				m_inPanelLayout = false;
			}
		}

		private void LayoutRightAndOptions()
		{
			CommandObjectParams param = new CommandObjectParams(false, false, VisualManager.GetInstance().VisualData.GetTextHeight());
			Size rowSize = GlobalVisualSettings.GetMenuButtonSize(param);
			int left = Width - RightBorder;
			int top = TopBorder;
			int rightWidth = GlobalVisualSettings.ScaleX(RecentDocumentsWidth);
			int rightHeight = Height - TopBorder - BottomBorder;

			if (m_customPanel != null)
			{
				rightWidth = Math.Max(rightWidth, m_customPanel.Width);
				rightHeight = Math.Max(rightHeight, m_customPanel.Height);
				m_customPanel.Bounds = new Rectangle(left, top, rightWidth, rightHeight);
				m_customPanel.Visible = true;
				m_rectHeader = Rectangle.Empty;
			}
			else
			{
				m_rectHeader = new Rectangle(left + Margin, top, rightWidth - 2 * Margin, rowSize.Height);
				int y = m_rectHeader.Bottom + Margin;
				for (int i = 0; i < m_recentButtons.Count; i++)
				{
					ToolbarButton button = (ToolbarButton)m_recentButtons[i];
					Size size = button.OnCalculateSize(rowSize);
					button.Bounds = new Rectangle(left + Margin, y, rightWidth - 2 * Margin, size.Height);
					y += size.Height;
				}
				rightHeight = Math.Max(rightHeight, y - top);
			}
			m_rectRight = new Rectangle(left, top, rightWidth, rightHeight);

			// The option buttons stand right-aligned in a row below both areas.
			int optionsTop = m_rectRight.Bottom + Margin;
			int optionsHeight = 0;
			int x = m_rectRight.Right - Margin;
			for (int i = m_optionButtons.Count - 1; i >= 0; i--)
			{
				ToolbarButton button = (ToolbarButton)m_optionButtons[i];
				if (!button.Visible)
				{
					continue;
				}
				Size size = button.OnCalculateSize(rowSize);
				x -= size.Width;
				button.Bounds = new Rectangle(x, optionsTop, size.Width, size.Height);
				x -= Margin;
				optionsHeight = Math.Max(optionsHeight, size.Height);
			}
			m_rectOptions = new Rectangle(LeftBorder, optionsTop - Margin, m_rectRight.Right - LeftBorder, optionsHeight + 2 * Margin);
			Size = new Size(m_rectRight.Right + RightBorder, (optionsHeight > 0 ? m_rectOptions.Bottom : m_rectRight.Bottom) + BottomBorder);
			if (Parent is PopupMenu)
			{
				Parent.Size = Size;
				((PopupMenu)Parent).InitShadow();
			}
		}

		public override void OnDraw(Graphics grph, Rectangle clipRect)
		{
			// The bar is drawn without its items (none meets an empty clip), then the frame, which fills
			// the whole panel in some looks, and the items over it.
			base.OnDraw(grph, Rectangle.Empty);
			VisualizationDefBase frame = new VisualizationDefBase(grph, new Rectangle(0, 0, Width - 1, Height - 1), this);
			VisualManager.GetInstance().OnDrawRibbonMainPanelFrame(frame);
			DrawButtons(grph, Buttons);
			if (m_customPanel == null)
			{
				VisualManager.GetInstance().OnDrawRibbonRecentFilesFrame(new VisualizationDefBase(grph, m_rectRight, this));
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				string header = LocalizeManager.GetResourceString("ID_RIBBONPANEL_RESENTDOCS_TEXT", culture);
				using (Font bold = new Font(VisualManager.GetInstance().VisualData.FontRegular, FontStyle.Bold))
				{
					// Button text, as the menu items' text: light where a look's face is dark (VS2013 Dark).
					TextRenderer.DrawText(grph, header, bold, m_rectHeader, VisualManager.GetInstance().VisualData.ClrBtnText,
						TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
				}
				Rectangle separator = new Rectangle(m_rectHeader.Left, m_rectHeader.Bottom, m_rectHeader.Width, 2);
				VisualManager.GetInstance().OnDrawRibbonMainPanelRecentFilesSeparator(new VisualizationDefBase(grph, separator, this));
				DrawButtons(grph, m_recentButtons);
			}
			DrawButtons(grph, m_optionButtons);
			VisualManager.GetInstance().OnDrawRibbonMainPanelBorder(frame);
		}

		private static void DrawButtons(Graphics grph, CollectionWithEvents buttons)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)buttons[i];
				if (button.Visible && !button.Hidden)
				{
					button.OnDraw(grph, button.Bounds);
				}
			}
		}

		public override ICommandObject ObjectFromPoint(Point point)
		{
			ICommandObject obj = FindButton(m_optionButtons, point);
			if (obj == null && m_customPanel == null)
			{
				obj = FindButton(m_recentButtons, point);
			}
			return obj ?? base.ObjectFromPoint(point);
		}

		private static ICommandObject FindButton(CollectionWithEvents buttons, Point point)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)buttons[i];
				if (button.Visible && !button.Hidden && button.Bounds.Contains(point))
				{
					return button;
				}
			}
			return null;
		}

		private void OnExtraButtonsChanged(object sender, CollectionChangeEventArgs e)
		{
			ToolbarButton button = e.Element as ToolbarButton;
			if (e.Action == CollectionChangeAction.Add && button != null)
			{
				button.ParentCommandBar = this;
				if (ParentCommandBarManager != null)
				{
					button.CmdBarManager = ParentCommandBarManager;
				}
			}
		}

		private void OnExtraButtonPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ToolbarButton button = sender as ToolbarButton;
			if (button != null && (e.PropertyName == "Highlighted" || e.PropertyName == "Pressed"))
			{
				Rectangle rect = button.Bounds;
				rect.Inflate(1, 1);
				Invalidate(rect);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The option buttons belong to the main button and the custom panel to the form.
				if (m_customPanel != null && m_customPanel.Parent == this)
				{
					m_customPanel.Parent = null;
				}
				for (int i = 0; i < m_optionButtons.Count; i++)
				{
					((ToolbarButton)m_optionButtons[i]).ParentCommandBar = null;
				}
				m_optionButtons.CollectionChanged -= new CollectionChangedHandler(OnExtraButtonsChanged);
				m_optionButtons.ItemPropertyChanged -= new PropertyChangedHandler(OnExtraButtonPropertyChanged);
				m_recentButtons.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
