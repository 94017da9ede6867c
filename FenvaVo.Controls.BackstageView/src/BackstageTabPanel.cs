/*
 * Lays out up to four child controls in a Windows Forms panel, as one or two columns that each
 * have a top and a bottom pane. It also resolves watermark settings, falling back to the parent
 * BackstageViewControl. Assigning a pane, or changing a bottom height or a ratio, calls
 * AdjustLayout, which also runs on resize and when the panel becomes visible. While it moves
 * children it turns redraw off with WM_SETREDRAW and turns it back on at the end. Back and text
 * colors come from the VisualManager singleton on creation and in OnVisualManagerChanged.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml.Serialization;
using System;
using FenvaVo.Visualization;
using FenvaVo.Shared.Win32;
using FenvaVo.ControlBars;
using System.Security.Permissions;

namespace FenvaVo.Controls.BackstageView
{
	/// <summary>
	/// Kept out of the toolbox; design-time behaviour comes from BackstageTabPanelDesigner.
	/// </summary>
	[ToolboxItem(false)]
	[Designer(typeof(BackstageTabPanelDesigner))]
	public class BackstageTabPanel : Panel
	{
		/// <summary>
		/// Gap in pixels between the two columns and between each top and bottom pane; its setter
		/// does not relayout, so a new value applies on the next AdjustLayout.
		/// </summary>
		private int m_panelMargin = 10;
		private Image m_watermarkImage = null;
		/// <summary>
		/// Colorized copy of the watermark; emptied whenever WatermarkImage is set and disposed
		/// last in Dispose.
		/// </summary>
		private readonly FenvaVo.Shared.ImageListEx m_watermarImageColorized = new FenvaVo.Shared.ImageListEx();
		private ImageAlignment m_watermarkAlign = ImageAlignment.BottomRight;
		private bool m_showWatermark = true;
		private ValueType m_mainColorCache = null;
		private Control m_leftTopPanel = null;
		private Control m_rightTopPanel = null;
		private Control m_leftBottomPanel = null;
		private Control m_rigtBottomPanel = null;
		/// <summary>
		/// Fixed bottom-pane heights, used only while the matching height ratio is 0.
		/// </summary>
		private int m_leftBottomPanelHeight = 38;
		private int m_rightBottomPanelHeight = 38;
		/// <summary>
		/// Percentages from 0 to 100; 0 means an even width split or a fixed bottom height instead
		/// of a proportional one.
		/// </summary>
		private int m_widthRatio = 0;
		private int m_leftHeightRatio = 0;
		private int m_rightHeightRatio = 0;
		public static int SeparatorTopMargin = 15;
		public static int SeparatorBottomMargin = 5;

		[DefaultValue(10)]
		public int PanelMargin
		{
			get { return m_panelMargin; }
			set { m_panelMargin = value; }
		}

		[DefaultValue(38)]
		public int LeftBottomPanelHeight
		{
			get { return m_leftBottomPanelHeight; }
			set
			{
				m_leftBottomPanelHeight = value;
				AdjustLayout();
			}
		}

		[DefaultValue(38)]
		public int RightBottomPanelHeight
		{
			get { return m_rightBottomPanelHeight; }
			set
			{
				m_rightBottomPanelHeight = value;
				AdjustLayout();
			}
		}
		[DefaultValue(true)]
		public bool ShowWatermarkImage
		{
			get
			{
				// The global VisualManager switch overrides this panel's flag without changing
				// m_showWatermark.
				if (!VisualManager.GetInstance().AllowBackstageWatermark())
				{
					GC.KeepAlive(this);
					return false;
				}

				return m_showWatermark;
			}

			set
			{
				m_showWatermark = value;

				Refresh();
			}
		}

		[Browsable(false)]
		public Image DisplayWatermark
		{
			get
			{
				// Resolution order: none when watermarks are off, then this panel's own image,
				// then the parent BackstageViewControl's image, else null.
				if (!ShowWatermarkImage)
					return null;

				if (WatermarkImage != null)
					return WatermarkImage;
				if (Parent is BackstageViewControl)
				{
					Image wImage = ((BackstageViewControl)Parent).WatermarkImage;

					GC.KeepAlive(this);
					return wImage;
				}
				GC.KeepAlive(this);
				return null;
			}
		}
		public Image WatermarkImage
		{
			get { return m_watermarkImage; }
			set
			{
				m_watermarkImage = value;
				Invalidate();
				// Emptied so the colorized copy is rebuilt from the new image rather than the
				// previous one.
				m_watermarImageColorized.Image = null;

				GC.KeepAlive(this);
			}
		}
		public ImageAlignment WatermarkImageAlign
		{
			get { return m_watermarkAlign; }
			set
			{
				m_watermarkAlign = value;
				Refresh();
			}
		}
		[Browsable(false)]
		public ImageAlignment ImageAlign
		{
			get
			{
				// Follows the same fallback as DisplayWatermark, so the alignment matches
				// whichever image is actually shown.
				if (WatermarkImage != null)
					return WatermarkImageAlign;
				if (Parent is BackstageViewControl)
				{
					ImageAlignment image = ((BackstageViewControl)Parent).WatermarkImageAlign;

					GC.KeepAlive(this);
					return image;
				}
				GC.KeepAlive(this);
				return WatermarkImageAlign;
			}
		}

		/// <summary>
		/// Each pane setter parents a non-null control to this panel; a control replaced by another
		/// stays in Controls.
		/// </summary>
		public Control LeftToptPanel
		{
			get { return m_leftTopPanel; }
			set
			{
				m_leftTopPanel = value;
				if (value != null)
					value.Parent = this;
				AdjustLayout();
			}
		}
		public Control LeftBottomPanel
		{
			get { return m_leftBottomPanel; }
			set
			{
				m_leftBottomPanel = value;
				if (value != null)
					value.Parent = this;
				AdjustLayout();
			}
		}
		public Control RightTopPanel
		{
			get { return m_rightTopPanel; }
			set
			{
				m_rightTopPanel = value;
				if (value != null)
					value.Parent = this;
				AdjustLayout();
			}
		}
		public Control RightBottomPanel
		{
			get { return m_rigtBottomPanel; }
			set
			{
				m_rigtBottomPanel = value;
				if (value != null)
					value.Parent = this;
				AdjustLayout();
			}
		}

		[DefaultValue(0)]
		[Description("The percent width of the left panel")]
		public int WidthRatio
		{
			get { return m_widthRatio; }
			set
			{
				// Values outside 0 to 100 are ignored and the previous ratio is kept.
				if (value >= 0 && value <= 100)
				{
					m_widthRatio = value;
					AdjustLayout();
				}
			}
		}

		[Description("The percent height of the left panel")]
		[DefaultValue(0)]
		public int LeftHeightRatio
		{
			get { return m_leftHeightRatio; }
			set
			{
				if (value >= 0 && value <= 100)
				{
					m_leftHeightRatio = value;
					AdjustLayout();
				}
			}
		}

		[DefaultValue(0)]
		[Description("The percent height of the right panel")]
		public int RightHeightRatio
		{
			get { return m_rightHeightRatio; }
			set
			{
				if (value >= 0 && value <= 100)
				{
					m_rightHeightRatio = value;
					AdjustLayout();
				}
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// The same color lookup is repeated in OnVisualManagerChanged so a theme change
			// recolors the panel.
			Color backColor = VisualManager.GetInstance().GetBackstageTabPanelBackColor();
			BackColor = backColor;

			Color textColor = VisualManager.GetInstance().GetBackstageTabPanelTextColor();

			ForeColor = textColor;

			GC.KeepAlive(this);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Children are placed first, then the panel repaints at its new size.
			AdjustLayout();

			Invalidate();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (Visible)
				AdjustLayout();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
		}

		protected virtual void OnVisualManagerChanged(object sender, EventArgs e)
		{
			Color backColor = VisualManager.GetInstance().GetBackstageTabPanelBackColor();
			BackColor = backColor;

			Color textColor = VisualManager.GetInstance().GetBackstageTabPanelTextColor();

			ForeColor = textColor;

			GC.KeepAlive(this);
		}

		public void AdjustLayout()
		{
			// A hidden panel is not laid out; layout runs again through OnSizeChanged,
			// OnVisibleChanged or a property setter.
			if (!Visible)
				return;

			// With no pane assigned there is nothing to place, and redraw is never switched off.
			if ((m_rightTopPanel == null) && (m_leftTopPanel == null)
				&& (m_leftBottomPanel == null) && (m_rigtBottomPanel == null))
				return;

			// Content area is the client rectangle minus Padding; e.g. 400x300 with Padding 10 on
			// every side gives (10,10) 380x280.
			Rectangle contentRect = ClientRectangle;
			contentRect.X = Padding.Left + contentRect.X;
			contentRect.Width = contentRect.Width - Padding.Left - Padding.Right;
			contentRect.Y = Padding.Top + contentRect.Y;
			contentRect.Height = contentRect.Height - Padding.Top - Padding.Bottom;

			// Redraw stays off until both exit paths below send WM_SETREDRAW with 1.
			Win32API.SendMessage(Handle, (int)Win32.Msgs.WM_SETREDRAW, 0, 0);

			Control rightTopControl = m_rightTopPanel;
			// With neither right pane assigned, the left panes fill the full width as a single
			// column.
			if ((rightTopControl == null) && (m_rigtBottomPanel == null))
			{
				if (m_leftTopPanel != null)
				{
					//-----------------
					// Just one column:
					//-----------------
					m_leftTopPanel.Location = new Point(contentRect.X, contentRect.Y);
					m_leftTopPanel.Width = contentRect.Width;
					m_leftTopPanel.Height = contentRect.Height;
				}

				if (m_leftBottomPanel != null)
				{
					Control leftTopControl = m_leftTopPanel;
					// With ratio 0 the bottom pane keeps its fixed height; e.g. height 280, margin
					// 10, bottom 38 gives top 232, bottom at y 252, ending at 290, the content
					// bottom. Without a top pane the bottom pane is not moved.
					if ((leftTopControl != null) && (m_leftHeightRatio == 0))
					{
						m_leftTopPanel.Height = leftTopControl.Height - PanelMargin;
						m_leftTopPanel.Height = m_leftTopPanel.Height - LeftBottomPanelHeight;

						Rectangle leftTopRect = m_leftTopPanel.Bounds;
						m_leftBottomPanel.Location = new Point(contentRect.X, PanelMargin + leftTopRect.Bottom);
						m_leftBottomPanel.Width = contentRect.Width;
						m_leftBottomPanel.Height = LeftBottomPanelHeight;
					}
				}

				if ((m_leftBottomPanel != null) && (m_leftTopPanel != null)
					&& (m_leftHeightRatio != 0))
				{
					// Proportional split; e.g. height 280, margin 10, ratio 60 gives total 270,
					// top 162 and bottom 108 starting at y 182.
					int totalHeight = contentRect.Height - PanelMargin;
					int leftTopHeight = (m_leftHeightRatio * totalHeight) / 100;
					m_leftTopPanel.Height = leftTopHeight;

					Rectangle leftTopRect = m_leftTopPanel.Bounds;
					m_leftBottomPanel.Location = new Point(contentRect.X, PanelMargin + leftTopRect.Bottom);
					m_leftBottomPanel.Width = contentRect.Width;
					m_leftBottomPanel.Height = totalHeight - leftTopHeight;
				}

				Win32API.SendMessage(Handle, (int)Win32.Msgs.WM_SETREDRAW, 1, 0);
				GC.KeepAlive(this);
				return;
			}
		
			//--------------------
			// Two columns layout:
			//--------------------
			if (rightTopControl != null && m_leftTopPanel != null)
			{
				m_leftTopPanel.Location = new Point(contentRect.X, contentRect.Y);
				int leftTopWidth;
				if (m_widthRatio == 0)
				{
					// Default split; e.g. width 380 and margin 10 give 185 per column, so the
					// right column starts at x 205 and ends at 390.
					leftTopWidth = (contentRect.Width - PanelMargin) / 2;
				}
				else
				{
					// width = (contentWidth - margin) * percent / 100

					int tempWith = contentRect.Width - PanelMargin;
					// e.g. ratio 30 with width 380 and margin 10 gives a left width of 111,
					// leaving the right column 259.
					leftTopWidth = (m_widthRatio * tempWith) / 100;
				}
				m_leftTopPanel.Width = leftTopWidth;
				m_leftTopPanel.Height = contentRect.Height;

				if (m_leftBottomPanel != null)
				{
					// Height = (contentRect.height - PanelMargin) * ratio / 100
					int totalHeight = contentRect.Height - PanelMargin;
					int leftTopHeight;
					if (m_leftHeightRatio == 0)
					{
						// The left bottom height rules match the single-column case, but the
						// bottom pane takes the left column's width, not the full width.
						leftTopHeight = totalHeight - LeftBottomPanelHeight;
					}
					else
					{
						leftTopHeight = (m_leftHeightRatio * totalHeight) / 100;
					}
					int leftBottomHeight;
					if (m_leftHeightRatio == 0)
					{
						leftBottomHeight = LeftBottomPanelHeight;
					}
					else
					{
						leftBottomHeight = totalHeight - leftTopHeight;
					}

					m_leftTopPanel.Height = leftTopHeight;
					int leftBottomWidth;
					if(m_widthRatio == 0)
					{
						leftBottomWidth = (contentRect.Width - PanelMargin) / 2;
					}
					else
					{
						// width = (contentWidth - margin) * percent / 100

						int tempWith = contentRect.Width - PanelMargin;
						leftBottomWidth = (m_widthRatio * tempWith) / 100;
					}
					Rectangle leftTopRect = m_leftTopPanel.Bounds;
					m_leftBottomPanel.Location = new Point(contentRect.X, PanelMargin + leftTopRect.Bottom);
					m_leftBottomPanel.Width = leftBottomWidth;
					m_leftBottomPanel.Height = leftBottomHeight;
				}

				// right panel size:
				m_rightTopPanel.Location = new Point(m_leftTopPanel.Right + PanelMargin, contentRect.Y);

				int leftTopPanelWidth;
				if (m_widthRatio == 0)
				{
					// Same left width as above, recomputed to derive the right column's remainder.
					leftTopPanelWidth = (contentRect.Width - PanelMargin) / 2;
				}
				else
				{
					// width = (contentWidth - margin) * percent / 100

					int tempWith = contentRect.Width - PanelMargin;
					leftTopPanelWidth = (m_widthRatio * tempWith) / 100;
				}

				int rightTopWidth = contentRect.Width - leftTopPanelWidth - PanelMargin;

				int rightTopWidth2;
				if (m_widthRatio == 0)
				{
					// With ratio 0 the right width is also the halved value, so an odd remainder
					// is dropped; width 381 gives 185 per column, leaving one pixel unused.
					rightTopWidth2 = (contentRect.Width - PanelMargin) / 2;
				}
				else
				{
					rightTopWidth2 = rightTopWidth;
				}

				m_rightTopPanel.Width = rightTopWidth2;
				m_rightTopPanel.Height = contentRect.Height;


				// Height = (contentRect.height - PanelMargin) * ratio / 100
				if (m_rigtBottomPanel != null)
				{
					int totalHeight = contentRect.Height - PanelMargin;
					int rightTopHeight;
					if (m_rightHeightRatio == 0)
					{
						// The right pane heights follow the same fixed or proportional rules,
						// driven by RightBottomPanelHeight and m_rightHeightRatio.
						rightTopHeight = totalHeight - RightBottomPanelHeight;
					}
					else
					{
						rightTopHeight = (m_rightHeightRatio * totalHeight) / 100;
					}
					int rightBottomHeight;
					if (m_rightHeightRatio == 0)
					{
						rightBottomHeight = RightBottomPanelHeight;
					}
					else
					{
						rightBottomHeight = totalHeight - rightTopHeight;
					}

					m_rightTopPanel.Height = rightTopHeight;

					Rectangle rightTopRect = m_rightTopPanel.Bounds;
					// The x position comes from the left top pane's right edge, so the right
					// bottom pane lines up under the right top pane.
					m_rigtBottomPanel.Location = new Point(m_leftTopPanel.Right + PanelMargin, rightTopRect.Bottom + PanelMargin);
					int rightBottomWidth;
					if (m_widthRatio == 0)
					{
						rightBottomWidth = (contentRect.Width - PanelMargin) / 2;
					}
					else
					{
						rightBottomWidth = rightTopWidth;
					}
					m_rigtBottomPanel.Width = rightBottomWidth;
					m_rigtBottomPanel.Height = rightBottomHeight;
				}


			}
			Win32API.SendMessage(Handle, (int)Win32.Msgs.WM_SETREDRAW, 1, 0);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Same effect as the LeftToptPanel setter, but with no null check, so a null argument
		/// throws on panel.Parent.
		/// </summary>
		public void AddLeftTopPane(Control panel)
		{
			panel.Parent = this;
			m_leftTopPanel = panel;
			AdjustLayout();
		}

		public void AddRightTopPane(Control panel)
		{
			panel.Parent = this;
			m_rightTopPanel = panel;
			AdjustLayout();
		}

		public void AddLeftBottomPane(Control panel)
		{
			m_leftBottomPanel = panel;
			panel.Parent = this;
			AdjustLayout();
		}

		public void AddRightBottomPane(Control panel)
		{
			m_rigtBottomPanel = panel;
			panel.Parent = this;
			AdjustLayout();
		}

		/// <summary>
		/// Designer serialization writes a property only when its ShouldSerialize method returns
		/// true; these return true for any assigned image or pane.
		/// </summary>
		public bool ShouldSerializeWatermarkImage()
		{
			return m_watermarkImage != null;
		}

		public bool ShouldSerializeLeftToptPanel()
		{
			return LeftToptPanel != null;
		}

		public bool ShouldSerializeLeftBottomPanel()
		{
			return LeftBottomPanel != null;
		}

		public bool ShouldSerializeRightTopPanel()
		{
			return RightTopPanel != null;
		}

		public bool ShouldSerializeRightBottomPanel()
		{
			return RightBottomPanel != null;
		}

		public bool ShouldSerializeWatermarkImageAlign()
		{
			// BottomRight is the field's initial value, so only another alignment is persisted.
			return WatermarkImageAlign != ImageAlignment.BottomRight;
		}

		/// <summary>
		/// Has no body; Dispose(true) calls it before anything else.
		/// </summary>
		public void ReleaseResources()
		{
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// The nested finally blocks make base disposal run even if ReleaseResources throws,
			// and the colorized image list be disposed even if base disposal throws; the finalizer
			// path only calls the base.
			if (disposing)
			{
                try
                {
					ReleaseResources();
                }
				finally
				{
                    try
                    {
						base.Dispose(disposing);
					}
					finally
					{
						m_watermarImageColorized.Dispose();
					}
				}
			}
			else
				base.Dispose(disposing);
		}
	}
}
