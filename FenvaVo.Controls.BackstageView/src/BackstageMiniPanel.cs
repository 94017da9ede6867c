/*
 * Lays out and paints a titled block of content in one of three modes. In Default mode an optional
 * command button sits at the left and word-wrapped text items stack to its right. In List mode the
 * visible child controls stack at full width, and in Custom mode layout is left alone.
 * AdjustLayout positions content from the title height, margins and offsets, CalcFixedHeight
 * repeats the same walk to return the height the panel needs, and OnPaint draws the title, a
 * dashed separator and each item at the bounds layout assigned. Colors come from the visual
 * manager singleton and are re-read on every change notification until disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenvaVo.Controls.BackstageView
{
	/// <summary>
	/// The designer attribute attaches design-time behaviour, and the content layout depends on
	/// Mode as described for AdjustLayout and CalcFixedHeight.
	/// </summary>
	[System.ComponentModel.Designer(typeof(BackstageMiniPanelDesigner))]
	[System.Drawing.ToolboxBitmap(typeof(BackstageMiniPanel))]
	public class BackstageMiniPanel : System.Windows.Forms.Panel
	{
		#region members
		private BackstageButton m_button;
		/// <summary>
		/// Layout and painting treat each entry as a BackstageTextItem; its change events are
		/// hooked in OnCreateControl.
		/// </summary>
		private FenvaVo.Shared.CollectionWithEvents m_textItems;
		private bool m_showSeparator;
		private bool m_showTitle;
		private string m_title;
		private System.Drawing.Color m_colorTitle;
		private System.Drawing.Font m_fontTitle;
		private PanelMode m_panelMode;
		private System.Windows.Forms.Padding m_titlePadding;
		/// <summary>
		/// Vertical gap added after each text item in Default mode.
		/// </summary>
		private int m_textItemsVertOffset;
		/// <summary>
		/// Vertical gap added after each visible child control in List mode.
		/// </summary>
		private int m_listModeVertOffset;
		/// <summary>
		/// These static margins are shared by every instance; nTitleHorzMargin insets the separator
		/// on each side.
		/// </summary>
		public static int nTitleVertMargin = 2;
		public static int nTitleHorzMargin = 15;
		/// <summary>
		/// Origin of Default-mode content, also used as the gap between the button and the text
		/// column.
		/// </summary>
		public static int nDefContentHorzMargin = 15;
		public static int nDefContentVertMargin = 15;
		#endregion
		#region ctor
		public BackstageMiniPanel()
		{
			m_button = null;
			// Semi-transparent white (alpha 170), replaced by the visual manager's color once the
			// control is created.
			BackColor = System.Drawing.Color.FromArgb(170, Color.White);
			m_textItems = new FenvaVo.Shared.CollectionWithEvents();
			m_showSeparator = true;
			m_showTitle = false;
			m_title = null;
			m_panelMode = PanelMode.Default;
			// The title font is the shared regular font scaled by 1.5 in the same unit, e.g. 9 pt
			// becomes 13.5 pt.
			System.Drawing.Font fontBase = Visualization.VisualManager.GetInstance().VisualData.FontRegular;
			float fontSize = fontBase.Size;
			fontSize *= 1.5f; // increase font size by 50%
			// create new font
			m_fontTitle = new System.Drawing.Font(fontBase.Name, fontSize, System.Drawing.FontStyle.Regular, fontBase.Unit);
			// Must stay equal to the value ShouldSerializeTitlePadding compares against, or the
			// designer will write the default out.
			m_titlePadding = new System.Windows.Forms.Padding(15, 2, 2, 2);
			// DimGray doubles as the "not set" marker checked by OnPaint and
			// ShouldSerializeColorTitle.
			m_colorTitle = System.Drawing.Color.DimGray;
			m_textItemsVertOffset = 10;
			m_listModeVertOffset = 0;
			// The panel subscribes to a global notifier, so it re-reads its back and fore colours
			// whenever the visual manager changes, until Dispose unsubscribes it.
			FenvaVo.Shared.GlobalNotifier.GetInstance().VisualManagerChanged += OnVisualManagerChanged;
		}

		#endregion
		#region properties
		/// <summary>
		/// Setting the mode only reacts when the value differs; otherwise nothing is laid out or
		/// repainted.
		/// </summary>
		public PanelMode Mode
		{
			get { return m_panelMode; }
			set
			{
				if (m_panelMode != value)
				{
					// For List, the current button gets height 50 and is dropped from m_button but
					// stays in Controls, so it is laid out as an ordinary list row.
					if (value == PanelMode.List)
					{
						if (CommandButton != null)
							CommandButton.Height = 50;
						CommandButton = null;
					}
					else if (value == PanelMode.Custom)
						CommandButton = null;

					// Going back to Default is ignored while any child control exists, leaving the
					// mode unchanged with no layout or repaint.
					if (value == PanelMode.Default && Controls.Count > 0)
						return;

					m_panelMode = value;
					AdjustLayout();
					Refresh();
				}
			}
		}
		[System.ComponentModel.DefaultValue(true)]
		public bool ShowSeparator
		{
			get { return m_showSeparator; }
			set
			{
				m_showSeparator = value;
				this.Refresh();
			}
		}

		/// <summary>
		/// ShowTitle and Title only repaint; item positions are recomputed at the next layout call.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowTitle
		{
			get { return m_showTitle; }
			set
			{
				m_showTitle = value;
				Refresh();
			}
		}

		[System.ComponentModel.Category("FenvaVo")]
		public String Title
		{
			get { return m_title; }
			set
			{
				m_title = value;
				Refresh();
			}
		}

		/// <summary>
		/// Padding changes move the title band and everything below it, so layout runs and, in
		/// design mode, the parent panel is relaid to fit.
		/// </summary>
		[System.ComponentModel.Description("Defines padding around panel's title")]
		[System.ComponentModel.Category("FenvaVo")]
		public System.Windows.Forms.Padding TitlePadding
		{
			get { return m_titlePadding; }
			set
			{
				if (m_titlePadding != value)
				{
					m_titlePadding = value;
					AdjustLayout();
					Refresh();
					if (FenvaVo.Shared.GlobalSettings.DesignMode)
						AdjustParentPanel();
				}
			}
		}


		public System.Drawing.Font TitleFont
		{
			get { return m_fontTitle; }
			set
			{
				m_fontTitle = value;
				AdjustLayout();
				Refresh();
				if (FenvaVo.Shared.GlobalSettings.DesignMode)
					AdjustParentPanel();
			}
		}

		public System.Drawing.Color ColorTitle
		{
			get { return m_colorTitle; }
			set
			{
				m_colorTitle = value;
				Refresh();
			}
		}

		/// <summary>
		/// A non-null button is made a child of this panel if needed, then layout runs; null only
		/// forgets the reference without removing the control.
		/// </summary>
		public BackstageButton CommandButton
		{
			get { return m_button; }
			set
			{
				m_button = value;
				if (value != null)
				{
					if (!Controls.Contains(value)) // in case it isn't already one of our controls
						m_button.Parent = this;
					AdjustLayout();
				}
			}
		}

		/// <summary>
		/// The editor limits the designer's collection dialog to BackstageTextItem, and Content
		/// serialization writes the items themselves into designer code.
		/// </summary>
		[Editor(typeof(TextItemsCollectionEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FenvaVo.Shared.CollectionWithEvents Items
		{
			get
			{
				// Recreated lazily so the getter never returns null.
				if (m_textItems == null)
					m_textItems = new FenvaVo.Shared.CollectionWithEvents();
				return m_textItems;
			}
		}

		[System.ComponentModel.DefaultValue(10)]
		public int TextItemsVertOffset
		{
			get { return m_textItemsVertOffset; }
			set
			{
				m_textItemsVertOffset = value;
				AdjustLayout();
				Refresh();
				if (FenvaVo.Shared.GlobalSettings.DesignMode)
					AdjustParentPanel();
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int ListModeVertOffset
		{
			get { return m_listModeVertOffset; }
			set
			{
				m_listModeVertOffset = value;
				AdjustLayout();
				Refresh();
				if (FenvaVo.Shared.GlobalSettings.DesignMode)
					AdjustParentPanel();
			}
		}
		#endregion properties
		#region Event Handlers
		/// <summary>
		/// User painting with double buffering lets OnPaint draw the whole surface without flicker.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// Hooked here rather than in the constructor, so item edits and collection changes
			// trigger relayout only once the control exists.
			Items.ItemPropertyChanged += OnItemPropertyChanged;
			Items.CollectionChanged += OnCollectionChanged;
			BackColor = Visualization.VisualManager.GetInstance().GetBackstageMiniPanelBackColor();
			ForeColor = Visualization.VisualManager.GetInstance().GetBackstageMiniPanelTextColor();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// relayout items
			AdjustLayout();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The title occupies a band starting at TitlePadding.Top, as tall as the measured
			// text, inset by the left and right padding. For example, width 300 with padding
			// (15,2,2,2) gives X 15 and width 283; overlong text is ellipsized on one line.
			if (ShowTitle && Title != null)
			{
				System.Drawing.Size size = (System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, Title, TitleFont));
				Rectangle rect = ClientRectangle;
				rect.X = m_titlePadding.Left + rect.X;
				var width = rect.Width - m_titlePadding.Left;
				rect.Width = width - m_titlePadding.Right;
				rect.Y = m_titlePadding.Top + rect.Y;
				rect.Height = size.Height;
				var color = ColorTitle;
				// An unchanged DimGray defers to the theme's title color, so choosing DimGray
				// explicitly also gets the theme color.
				if (color == System.Drawing.Color.DimGray)
					color = Visualization.VisualManager.GetInstance().GetBackstageMiniPanelTitleColor();
				System.Windows.Forms.TextRenderer.DrawText(e.Graphics, Title, TitleFont, rect, color,
				  TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
			}

			// One-pixel dashed light-gray line below the title band (top padding + text height +
			// bottom padding), or at the top edge with no title. With width 300 it runs from X 15
			// to 285.
			if (ShowSeparator)
			{
				Rectangle rect = ClientRectangle;
				if (ShowTitle && Title != null)
				{
					var size = TextRenderer.MeasureText(e.Graphics, Title, TitleFont);
					int titleHight = m_titlePadding.Bottom + m_titlePadding.Top + size.Height;
					rect.Y = rect.Y + titleHight;
				}

				rect.Height = 1;
				rect.Width = rect.Width - (nTitleHorzMargin << 1);
				rect.X = nTitleHorzMargin;
				Pen pen = new Pen(Color.LightGray);
				pen.DashCap = DashCap.Flat;
				pen.DashOffset = 20;
				pen.DashStyle = DashStyle.Dash;
				Point ptEnd = new Point(rect.Right, rect.Bottom);
				Point ptStart = new Point(rect.X, rect.Bottom);
				e.Graphics.DrawLine(pen, ptStart, ptEnd);
			}

			// draw all the items
			for (int i = 0; i < Items.Count; i++)
			{
				// Each item draws itself at the Bounds AdjustLayout gave it; in design mode the
				// selected item also gets a black outline.
				var item = Items[i] as BackstageTextItem;
				item.OnDarw(e.Graphics);
				// give feedback in designmode
				if (DesignMode)
				{
					ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
					if (selectionService != null && selectionService.GetComponentSelected(item))
					{
						Rectangle rect = item.Bounds;
						e.Graphics.DrawRectangle(Pens.Black, rect);
					}
				}
			}
		}


		/// <summary>
		/// Item text, font or bullet changes alter measured heights, so every following item must
		/// move.
		/// </summary>
		protected void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (sender is BackstageTextItem) // it's one of our items, do something
			{
				AdjustLayout();
				Invalidate();
			}
		}

		/// <summary>
		/// Collection changes relayout only in design mode; at runtime a new item is placed at the
		/// next size or item-property change.
		/// </summary>
		protected void OnCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (FenvaVo.Shared.GlobalSettings.DesignMode)
			{
				AdjustLayout();
				Invalidate();
				AdjustParentPanel();
			}
		}

		protected virtual void OnVisualManagerChanged(object sender, EventArgs e)
		{
			BackColor = Visualization.VisualManager.GetInstance().GetBackstageMiniPanelBackColor();
			ForeColor = Visualization.VisualManager.GetInstance().GetBackstageMiniPanelTextColor();
		}

		/// <summary>
		/// Unsubscribing from the singleton lets the panel be collected and stops notifications
		/// reaching a disposed control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				FenvaVo.Shared.GlobalNotifier.GetInstance().VisualManagerChanged -= OnVisualManagerChanged;
			base.Dispose(disposing);
		}

		#endregion Event Handlers
		#region Public Methods
		// adjusts layout of contents
		public void AdjustLayout()
		{
			// Skipped while disposed or disposing, because CreateGraphics is needed for measuring,
			// and skipped in Custom mode, where children keep their own bounds.
			if (!IsDisposed && !Disposing && Mode != PanelMode.Custom)
			{
				if (Mode == PanelMode.List)
				{
					// List origin is (Padding.Left, Padding.Top + title band); each visible child
					// gets the full inner width and keeps its height, and hidden ones take no
					// space. With Padding 5, a title band of 24, heights 30 and 40 and an offset
					// of 10, rows start at Y 29 and 69.
					var point = new Point(0, 0);
					if (ShowTitle && Title != null)
					{
						using (var g = CreateGraphics())
						{
							var size = TextRenderer.MeasureText(g, Title, TitleFont);
							int titleHight = m_titlePadding.Bottom + m_titlePadding.Top + size.Height;
							point.Y = point.Y + titleHight;
						}
					}

					point.Y = Padding.Top + point.Y;
					point.X = Padding.Left + point.X;
					var visibleWidth = Width - Padding.Left - Padding.Right;
					for (int i = 0; i < Controls.Count; i++)
					{
						var control = Controls[i];
						if (control.Visible)
						{
							var rectSize = new Size(visibleWidth, control.Height);
							var rect = new Rectangle(point, rectSize);
							control.Bounds = rect;
							point.Y = control.Height + point.Y;
							point.Y = point.Y + m_listModeVertOffset;
						}
					}
					return;
				}

				// Text starts at (15,15), or right of the button at 15*2 + button width, e.g. X
				// 116 for an 86-wide button; the title band pushes Y down for both button and
				// text.
				Point ptPos = new Point(nDefContentHorzMargin, nDefContentVertMargin);
				if (m_button != null)
					ptPos = new Point(nDefContentHorzMargin * 2 + m_button.Width, nDefContentVertMargin);
				if (ShowTitle && Title != null)
				{
					using (var g = CreateGraphics())
					{
						var size = TextRenderer.MeasureText(g, Title, TitleFont);
						int titleHight = m_titlePadding.Bottom + m_titlePadding.Top + size.Height;
						ptPos.Y = ptPos.Y + titleHight;
					}
				}

				if (m_button != null)
				{
					Point ptButton = new Point(nDefContentHorzMargin, ptPos.Y);
					m_button.Location = ptButton;
				}

				for (int i = 0; i < Items.Count; i++)
				{
					BackstageTextItem item = Items[i] as BackstageTextItem;
					var button = m_button;
					// Text width is Width minus both margins minus the button width, e.g. 400 − 30
					// − 86 = 284. Bullet items lose the bullet width plus two bullet margins and
					// start that much further right, so right edges line up.
					var width = button == null ? Width - (nDefContentHorzMargin << 1) : Width - (nDefContentHorzMargin << 1) - button.Width;
					int paragWidth = width;
					if (item.IsBullet)
					{
						paragWidth = width - BackstageTextItem.BulletSize.Width;
						paragWidth = (-2 * BackstageTextItem.nBulletMargin) + paragWidth;
					}

					System.Drawing.Size sizeItem;
					using (System.Drawing.Graphics graphics = CreateGraphics())
						sizeItem = TextRenderer.MeasureText(graphics, item.Text, item.TextFont, new System.Drawing.Size(paragWidth, ClientRectangle.Height), TextFormatFlags.WordBreak);
					if (item.IsBullet)
					{
						Point ptItem = ptPos;
						ptItem.X = BackstageTextItem.BulletSize.Width + ptItem.X;
						ptItem.X = (2 * BackstageTextItem.nBulletMargin) + ptItem.X;
						Rectangle rectItem = new Rectangle(ptItem, new System.Drawing.Size(paragWidth, sizeItem.Height));
						item.Bounds = rectItem;
					}
					else
					{
						Rectangle rectItem = new Rectangle(ptPos, new System.Drawing.Size(paragWidth, sizeItem.Height));
						item.Bounds = rectItem;
					}

					ptPos.Y = sizeItem.Height + ptPos.Y;
					ptPos.Y = ptPos.Y + m_textItemsVertOffset;
				}
			}
		}

		// adjusts layout of panel itself,used in Design Mode
		// for parent gradient panel to render properly
		public void AdjustParentPanel()
		{
			// Only a BackstageSmartPanel parent is told to relayout; any other parent is left
			// alone.
			if (Parent is BackstageSmartPanel panel)
			{
				panel.AdjustLayout();
				panel.Invalidate();
			}
		}

		// calculates the height of the Panel as a fixed one
		public int CalcFixedHeight() // height to be set on the panel (it's DYNAMIC height, you know)
		{
			// Custom mode keeps whatever height the panel already has.
			if (Mode == PanelMode.Custom)
				return Height;
			if (Mode == PanelMode.List)
			{
				int titlePartHeight = 0;
				if (ShowTitle && Title != null)
				{
					using (var g = CreateGraphics())
					{
						var size = TextRenderer.MeasureText(g, Title, TitleFont);
						int titleHight = m_titlePadding.Bottom + m_titlePadding.Top;
						titlePartHeight = size.Height + titleHight;
					}
				}

				// Paddings, the title band, visible child heights, and the offset once per gap
				// between children. With the List example above this gives 10 + 24 + 70 + 10 =
				// 114, matching the last row's bottom (109) plus bottom padding.
				int hList = Padding.Bottom + Padding.Top + titlePartHeight;
				for (int i = 0; i < Controls.Count; i++)
				{
					var control = Controls[i];
					if (control.Visible)
						hList = control.Height + hList;
				}

				if (Controls.Count > 1)
				{
					var nVertDelta = Controls.Count - 1;
					hList = (m_listModeVertOffset * nVertDelta) + hList;
				}

				// Zero means no padding, no title and no visible height, so the current height is
				// kept.
				if (hList == 0)
					return Height;
				return hList;
			}

			// Repeats AdjustLayout's Default walk and also reassigns item Bounds, but not the
			// button position. The result is the Y after the last item's trailing offset.
			System.Drawing.Point ptPos = new Point(nDefContentHorzMargin, nDefContentVertMargin);
			if (m_button != null)
				ptPos = new Point(nDefContentHorzMargin * 2 + m_button.Width, nDefContentVertMargin);

			int titleHeight = 0;
			if (ShowTitle && Title != null)
			{
				using (var g = CreateGraphics())
				{
					var size = TextRenderer.MeasureText(g, Title, TitleFont);
					int titleHight = m_titlePadding.Bottom + m_titlePadding.Top;
					titleHeight = size.Height + titleHight;
					titleHight = m_titlePadding.Bottom + m_titlePadding.Top + size.Height;
					ptPos.Y = ptPos.Y + titleHight;
				}
			}

			for (int i = 0; i < Items.Count; i++)
			{
				BackstageTextItem item = Items[i] as BackstageTextItem;
				var button = m_button;
				var width = button == null ? Width - (nDefContentHorzMargin << 1) : Width - (nDefContentHorzMargin << 1) - button.Width;
				int paragWidth = width;
				if (item.IsBullet)
				{
					paragWidth = width - BackstageTextItem.BulletSize.Width;
					paragWidth = (-2 * BackstageTextItem.nBulletMargin) + paragWidth;
				}

				System.Drawing.Size sizeItem;
				using (System.Drawing.Graphics graphics = CreateGraphics())
					sizeItem = TextRenderer.MeasureText(graphics, item.Text, item.TextFont, new System.Drawing.Size(paragWidth, ClientRectangle.Height), TextFormatFlags.WordBreak);

				if (item.IsBullet)
				{
					Point ptItem = ptPos;
					ptItem.X = BackstageTextItem.BulletSize.Width + ptItem.X;
					ptItem.X = (2 * BackstageTextItem.nBulletMargin) + ptItem.X;
					Rectangle rectItem = new Rectangle(ptItem, new System.Drawing.Size(paragWidth, sizeItem.Height));
					item.Bounds = rectItem;
				}
				else
				{
					Rectangle rectItem = new Rectangle(ptPos, new System.Drawing.Size(paragWidth, sizeItem.Height));
					item.Bounds = rectItem;
				}

				ptPos.Y = sizeItem.Height + ptPos.Y;
				ptPos.Y = ptPos.Y + m_textItemsVertOffset;
			}

			// With a button the height is at least title band + button height + 30, e.g. 111 for
			// an 81-tall button and no title.
			if (null != m_button)
			{
				Rectangle rectBtn = m_button.Bounds;
				return Math.Max(ptPos.Y, titleHeight + rectBtn.Height + 30);
			}

			// With neither items nor button there is nothing to size, so the current height is
			// kept.
			if (Items.Count == 0)
				return Height;

			return ptPos.Y;
		}


		/// <summary>
		/// Only the first button is accepted; later calls are ignored while one is held. It gets a
		/// default 86×81 size at the content origin, and no layout runs here.
		/// </summary>
		public void AddButton(BackstageButton button)
		{
			if (m_button == null)
			{
				m_button = button;
				button.Parent = this;
				Size size = new System.Drawing.Size(86, 81);
				m_button.Size = size; // default size
				Point loc = new System.Drawing.Point(nDefContentHorzMargin, nDefContentVertMargin);
				m_button.Location = loc;
			}
		}

		/// <summary>
		/// In design mode the item is created through IDesignerHost so it is a sited component the
		/// designer serializes; at runtime it is constructed directly.
		/// </summary>
		public void AddText(string text)
		{
			BackstageTextItem item;
			if (DesignMode)
			{
				var ds = GetService(typeof(IDesignerHost)) as IDesignerHost;
				item = ds.CreateComponent(typeof(BackstageTextItem)) as BackstageTextItem;
				item.Text = text;
			}
			else
			{
				item = new BackstageTextItem(text);
			}
			Items.Add(item);
		}

		public void AddTextItem(BackstageTextItem item)
		{
			Items.Add(item);
		}

		#endregion Public Methods
		#region serialization methods
		/// <summary>
		/// The WinForms designer calls ShouldSerializeX to decide whether to write property X.
		/// Title is written when non-null, Mode when not Default, and TitleFont always.
		/// </summary>
		public bool ShouldSerializeTitle()
		{
			if (m_title == null)
				return false;
			return true;
		}

		public bool ShouldSerializeMode()
		{
			if (Mode == PanelMode.Default)
				return false;
			return true;
		}

		public bool ShouldSerializeTitleFont()
		{
			return true;
		}

		/// <summary>
		/// Paired with the constructor default and OnPaint's DimGray substitution.
		/// </summary>
		public bool ShouldSerializeColorTitle()
		{
			var defCol = System.Drawing.Color.DimGray;
			if (m_colorTitle == defCol)
				return false;
			return true;
		}

		public bool ShouldSerializeTitlePadding()
		{
			var pad = new System.Windows.Forms.Padding(15, 2, 2, 2);
			return m_titlePadding != pad;
		}

		#endregion serialization methods
	}
}
