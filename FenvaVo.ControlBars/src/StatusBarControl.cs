/*
 * A licensed status bar, docked to the bottom, that lays out a collection of panes from left to
 * right and paints them through the shared VisualManager. The pane collection reports adds,
 * removes and pane property changes back to the control. The control then recomputes each pane's
 * Rect and the sizing-box square in RecalcLayout and repaints. Painting, double-click hit testing
 * and the window-message size-box check all read those stored rectangles, so RecalcLayout has to
 * run after anything that changes sizes. A global notifier's locale changes rewrite pane texts
 * from an XML string, and the subscriptions made in the constructor are undone on disposal.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Controls;
using FenvaVo.Visualization;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;
using System.Xml;

namespace FenvaVo.ControlBars
{
	[ToolboxBitmap(typeof(StatusBarControl))]
	[ToolboxItem(typeof(DORVANEXCreatorToolboxItem))]
	[LicenseProvider(typeof(DORVANEXLicenseProvider))]
	[Designer(typeof(DORVANEXStatusBarDesigner))]
	[DesignerSerializer(typeof(StatusBarSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	[DefaultProperty("Panels")]
	[DefaultEvent("StatusBarPaneDoubleClick")]
	public class StatusBarControl : ContainerControl
	{
		public StatusBarControl()
		{
			bool bSucceeded = false;
			
			try
			{
				// Validation comes first, so a failed license throws before any state is set up;
				// the finally block then disposes the half-built control.
				this.m_license = System.ComponentModel.LicenseManager.Validate(typeof(StatusBarControl), this);
				ObjectName.StatusBarName = typeof(StatusBarControl).Name;
				this.m_defaultGap = StatusBarControl.DefaultGap;
				this.m_rectSizeBox = Rectangle.Empty;
				this.m_panes = new StatusBarPaneCollection(this);
				this.m_sizingGrip = true;
				this.Dock = DockStyle.Bottom;
				this.Height = StatusBarControl.DefaultHeight;
				this.m_nextPaneID = 0;
				this.m_borderLeft = 0;
				this.m_borderRight = 0;
				// The default insets are 3 pixels at the top and 1 at the bottom, so a control 19
				// high lays panes out in a band 15 high starting at y=3.
				this.m_borderTop = 3;
				this.m_borderBottom = 1;
				this.SetupEventHandlers(true);
				// The global notifier holds this handler until ReleaseResources removes it again.
				GlobalNotifier.GetInstance().LocaleChanged += new LocaleChangedEventHandler(this.OnLocaleChanged);
				GC.KeepAlive(this);
				bSucceeded = true;
			}
			finally
			{
				if (!bSucceeded)
				{
					base.Dispose(true);
				}
			}
		}

		private void ReleaseResources()
		{
			// Undoes exactly the subscriptions the constructor made, in the collection and in the
			// global notifier, before the panes are disposed.
			this.SetupEventHandlers(false);
			GlobalNotifier.GetInstance().LocaleChanged -= new LocaleChangedEventHandler(this.OnLocaleChanged);
			if (this.m_panes != null)
			{
				this.m_panes.Dispose();
			}
			GC.KeepAlive(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The finally block makes the base disposal run even if releasing the panes or the
				// handlers throws.
				try
				{
					this.ReleaseResources();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	
		public event StatusBarPaneDoubleClickHandler StatusBarPaneDoubleClick
		{
			// Synchronized add and remove lock on the instance, so concurrent subscribers do not
			// lose each other's combine.
			[MethodImpl(MethodImplOptions.Synchronized)]add
			{
				this.m_eventStatusBarPaneDoubleClickHandler = (StatusBarPaneDoubleClickHandler)Delegate.Combine(
						this.m_eventStatusBarPaneDoubleClickHandler, 
						value);
				GC.KeepAlive(this);
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_eventStatusBarPaneDoubleClickHandler = (StatusBarPaneDoubleClickHandler)Delegate.Remove(
						this.m_eventStatusBarPaneDoubleClickHandler, 
						value);
				GC.KeepAlive(this);
			}
		}
		
		[SpecialName]
		protected void raise_StatusBarPaneDoubleClick(
					object value0, 
					StatusBarPaneEventArgs value1)
		{
			// Copying to a local keeps the null check and the call on the same delegate, even if a
			// handler is removed in between.
			StatusBarPaneDoubleClickHandler handler = this.m_eventStatusBarPaneDoubleClickHandler;
			if (handler != null)
			{
				handler(value0, value1);
			}
		}
		
		public event StatusBarDrawItemEventHandler DrawItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add
			{
				this.m_eventDrawItemHandler = (StatusBarDrawItemEventHandler)Delegate.Combine(
						this.m_eventDrawItemHandler, 
						value);
				GC.KeepAlive(this);
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_eventDrawItemHandler = (StatusBarDrawItemEventHandler)Delegate.Remove(
						this.m_eventDrawItemHandler, 
						value);
				GC.KeepAlive(this);
			}
		}
		
		[SpecialName]
		protected void raise_DrawItem(
					object value0, 
					StatusBarDrawItemEventArgs value1)
		{
			StatusBarDrawItemEventHandler handler = this.m_eventDrawItemHandler;
			if (handler != null)
			{
				handler(value0, value1);
			}
		}
		[Category("Data")]
		[Description("Collection of status bar panels.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StatusBarPaneCollection Panels
		{
			get
			{
				return this.m_panes;
			}
		}
		[Description("Display sizing gripper at the rignt bottom corner of status bar when the parent form can be resized.")]
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool SizingGrip
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_sizingGrip;
			}
			set
			{
				// Setting the same value does nothing; a real change relayouts so that the
				// size-box space is given to or taken from the panes.
				if (value != this.m_sizingGrip)
				{
					this.m_sizingGrip = value;
					this.RecalcLayout();
					this.Refresh();
				}
			}
		}
		[Description("Parent form")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public new Control Parent
		{
			get
			{
				return base.Parent;
			}
			set
			{
				base.Parent = value;
			}
		}
		[Browsable(false)]
		public int NextPaneID
		{
			get
			{
				return this.m_nextPaneID;
			}
			set
			{
				this.m_nextPaneID = value;
			}
		}
		
		public void SetMessageString(string message)
		{
			// With no panes this returns at once; otherwise the text goes to the first pane
			// flagged DefaultMessagePanel, and if no pane is flagged the message is dropped.
			if (this.m_panes.Count == 0)
			{
				GC.KeepAlive(this);
				return;
			}
			StatusBarPaneInfo statusBarPaneInfo = this.FindDefaultMessagePanel();
			if (statusBarPaneInfo != null)
			{
				statusBarPaneInfo.Text = message;
			}
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// The first pass subtracts every fixed pane's width from the space available, and the
		/// remainder goes to the first stretch pane. The second pass places panes left to right
		/// with DefaultGap between them and clips the pane that crosses the right limit. Panes that
		/// start at or past the limit get Rect.Empty. Example, with CXBorder 1 on a 300 by 19
		/// control whose size box is 15 wide: a 50-pixel text pane gets x=0 and width 54. A stretch
		/// pane then gets 231 of content, reaches right 291, and is cut back to width 230.
		/// </summary>
		public virtual void RecalcLayout()
		{
			Rectangle rectangle = this.ClientRectangle;
			Rectangle rect = rectangle;
			rectangle = this.CalcInsideRect(rectangle);
			// The size box is a square no larger than the inside height.
			this.m_sizeBoxWidth = Math.Min(SystemInformation.VerticalScrollBarWidth + 1, rectangle.Height);
			Form form = this.Parent as Form;
			// The grip is dropped when it is switched off, when the parent is not a Form, or when
			// the form is maximized, because there is nothing to resize then.
			if (!this.m_sizingGrip || form == null || form.WindowState == FormWindowState.Maximized)
			{
				this.m_sizeBoxWidth = 0;
			}
			int num = rectangle.Right - this.m_sizeBoxWidth;
			rectangle.Width -= this.m_sizeBoxWidth;
			if (this.m_sizeBoxWidth == 0)
			{
				// Without a grip, the right limit is pushed out past the right border plus one
				// pixel, so the last pane can reach the edge.
				num = this.m_borderRight + num + 1;
			}
			// Starts one gap over the width because each pane below is charged a gap, and the last
			// pane needs none.
			int num2 = rectangle.Width + StatusBarControl.DefaultGap;
			for (int num3 = 0; num3 < this.m_panes.Count; num3++)
			{
				StatusBarPaneInfo item = this.m_panes[num3];
				int num4 = (VisualManager.GetInstance().VisualData.CXBorder << 2) + item.ImageWidth + item.TextWidth;
				int num5 = StatusBarControl.DefaultGap + num4;
				// MinPaneWidth is applied before the text margin, so a pane with both image and
				// text can end up TextMargin wider than its minimum.
				num5 = Math.Max(item.MinPaneWidth, num5);
				if (item.TextWidth > 0 && item.ImageWidth > 0)
				{
					num5 += StatusBarControl.TextMargin;
				}
				if (!item.Stretch)
				{
					num2 -= num5;
				}
			}
			for (int num6 = 0; num6 < this.m_panes.Count; num6++)
			{
				StatusBarPaneInfo item2 = this.m_panes[num6];
				if (rectangle.Left >= num)
				{
					item2.Rect = Rectangle.Empty;
				}
				else
				{
					int num7 = item2.ImageWidth + item2.TextWidth;
					if (item2.TextWidth > 0 && item2.ImageWidth > 0)
					{
						num7 += StatusBarControl.TextMargin;
					}
					// Only the first stretch pane gets the leftover space, because num2 is zeroed
					// here; a later stretch pane keeps its content width.
					if (item2.Stretch && num2 > 0)
					{
						num7 = num2;
						num2 = 0;
					}
					Rectangle rect2 = rectangle;
					rect2.Width = Math.Max(VisualManager.GetInstance().VisualData.CXBorder * 4 + num7, item2.MinPaneWidth);
					if (rect2.Right >= num)
					{
						// num8 is negative, so this shrinks the pane to end one pixel past the
						// limit.
						int num8 = num - rect2.Right;
						rect2.Width = num8 + rect2.Width + 1;
					}
					item2.Rect = rect2;
					rectangle.X = rect2.Right + StatusBarControl.DefaultGap;
					int num9 = rectangle.Width - rect2.Width;
					rectangle.Width = num9 - StatusBarControl.DefaultGap;
				}
			}
			if (this.m_sizeBoxWidth != 0)
			{
				// The size box sits in the bottom-right corner of the full client area, not of the
				// inset area.
				this.m_rectSizeBox = rect;
				this.m_rectSizeBox.X = rect.Right - this.m_sizeBoxWidth;
				this.m_rectSizeBox.Y = rect.Bottom - this.m_sizeBoxWidth;
				this.m_rectSizeBox.Width = this.m_sizeBoxWidth;
				this.m_rectSizeBox.Height = this.m_sizeBoxWidth;
				return;
			}
			this.m_rectSizeBox = Rectangle.Empty;
		}

		public StatusBarPaneInfo FindDefaultMessagePanel()
		{
			for (int num = 0; num < this.m_panes.Count; num++)
			{
				StatusBarPaneInfo statusBarPaneInfo = this.m_panes[num];
				if (statusBarPaneInfo.DefaultMessagePanel)
				{
					return statusBarPaneInfo;
				}
			}
			GC.KeepAlive(this);
			return null;
		}

		public StatusBarPaneInfo PanelFromPoint(Point pt)
		{
			// Expects client coordinates. The first pane in collection order whose Rect contains
			// the point wins, and panes with an empty Rect never match.
			for (int num = 0; num < this.m_panes.Count; num++)
			{
				StatusBarPaneInfo statusBarPaneInfo = this.m_panes[num];
				Rectangle rect = statusBarPaneInfo.Rect;
				if (rect.Contains(pt))
				{
					return statusBarPaneInfo;
				}
			}
			GC.KeepAlive(this);
			return null;
		}
		
		protected override void WndProc(ref Message m)
		{
			try
			{
				// For message 132, when a size box exists, LParam is unpacked as two signed 16-bit
				// halves (X low, Y high) and converted to client coordinates. A hit in the box
				// answers with result 17 and skips default processing.
				if (m.Msg == 132 && !this.m_rectSizeBox.IsEmpty)
				{
					Point p = new Point((int)(short)m.LParam.ToInt32(), (int)(short)(m.LParam.ToInt32() >> 16));
					Point point = this.PointToClient(p);
					if (this.m_rectSizeBox.Contains(point))
					{
						m.Result = (IntPtr)17;
						return;
					}
				}
				base.WndProc(ref m);
			}
			catch (Exception ex)
			{
				// Any exception from message handling is shown in a message box instead of
				// propagating.
				MessageBox.Show(ex.Message, "Exception");
			}
			GC.KeepAlive(this);
		}

		protected override void OnCreateControl()
		{
			// Double-buffered user painting is turned on before the handle-time layout, so the
			// first paint already has pane rectangles.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			base.OnCreateControl();
			this.RecalcLayout();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rectangle = this.ClientRectangle;
			ControlVisualDef controlVisualDef = new ControlVisualDef(e.Graphics, rectangle, this);
			// Paint order is background, size box, panes in collection order, then base.OnPaint,
			// so Paint subscribers draw over everything.
			controlVisualDef.IsParentActive = Form.ActiveForm != null;
			controlVisualDef.ExcludeBorder = true;
			VisualManager.GetInstance().OnFillStatusBarBackground(controlVisualDef);
			// Drawn whenever SizingGrip is on, using the rectangle RecalcLayout stored, which is
			// empty when the grip was suppressed.
			if (this.SizingGrip)
			{
				DrawStatusBarPaneDef drawStatusBarPaneDef = new DrawStatusBarPaneDef(e.Graphics, this.m_rectSizeBox, this);
				VisualManager.GetInstance().OnDrawStatusBarSizeBox(drawStatusBarPaneDef);
			}
			for (int num = 0; num < this.m_panes.Count; num++)
			{
				StatusBarPaneInfo statusBarPaneInfo = this.m_panes[num];
				this.OnDrawPane(e.Graphics, statusBarPaneInfo);
			}
			base.OnPaint(e);
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			// Layout and repaint happen before the base call, so SizeChanged handlers already see
			// the new pane rectangles.
			this.RecalcLayout();
			this.Refresh();
			base.OnSizeChanged(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			this.RecalcLayout();
			this.Refresh();
			base.OnFontChanged(e);
		}
		
		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged(e);
			if (this.Dock != DockStyle.Bottom)
			{
				// Resetting Dock re-enters this method once; the second time it finds Bottom and
				// stops.
				this.Dock = DockStyle.Bottom;
			}
		}
		
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Lets the layout controller rearrange the parent when the bar shows or hides; the
			// argument is null if the parent is not a Form.
			LayoutController.GetInstance().AdjustLayout(this.Parent as Form);
			GC.KeepAlive(this);
		}
		
		protected virtual void OnDrawPane(Graphics grph, StatusBarPaneInfo paneInfo)
		{
			Rectangle rectangle = paneInfo.Rect;
			// Skips panes pushed off the right edge, which have an empty Rect, and panes outside
			// the current clip.
			if (rectangle.IsEmpty || !grph.IsVisible(rectangle))
			{
				GC.KeepAlive(this);
				return;
			}
			// Owner-drawn panes are painted entirely by DrawItem subscribers, with their
			// collection index and the Disabled or Default state.
			if (paneInfo.PanelStyle == StatusBarPanelStyle.OwnerDraw)
			{
				DrawItemState drawItemState;
				if (paneInfo.Disabled)
				{
					drawItemState = DrawItemState.Disabled;
				}
				else
				{
					drawItemState = DrawItemState.Default;
				}
				Color backColor = paneInfo.BackColor;
				Color textColor = paneInfo.TextColor;
				Rectangle rect = paneInfo.Rect;
				StatusBarDrawItemEventArgs statusBarDrawItemEventArgs = new StatusBarDrawItemEventArgs(grph, this.Font, rect, this.m_panes.IndexOf(paneInfo), drawItemState, null, textColor, backColor);
				this.OnPaneDrawItem(statusBarDrawItemEventArgs);
			}
			else
			{
				if (paneInfo.BackColor != Color.Empty)
				{
					using (SolidBrush solidBrush = new SolidBrush(paneInfo.BackColor))
					{
						grph.FillRectangle(solidBrush, rectangle);
					}
				}
				DrawStatusBarPaneDef drawStatusBarPaneDef = new DrawStatusBarPaneDef(grph, rectangle, this);
				paneInfo.GetPaneData(ref drawStatusBarPaneDef.PaneData);
				drawStatusBarPaneDef.StatusBarFont = this.Font;
				// The clip is saved and narrowed to the pane, so borders, images and text cannot
				// spill into neighbouring panes; it is restored before the design selection is
				// drawn.
				Region clip = grph.Clip;
				using (Region region = new Region(rectangle))
				{
					grph.Clip = region;
					Rectangle rectangle2 = rectangle;
					VisualManager.GetInstance().OnDrawStatusBarPaneBorder(drawStatusBarPaneDef);
					if (paneInfo.HasBorders)
					{
						// Bordered panes lose one pixel on each side of the content area. Example:
						// a pane at x=56 and width 230 has content at x=57 and width 228, and a
						// 16-pixel image then moves the text to x=77 with width 208.
						rectangle2.Inflate(-1, -1);
					}
					if (paneInfo.Images != null && paneInfo.Images.Images.Count > 0)
					{
						Rectangle rectangle3 = rectangle;
						// The image is centred vertically at the left of the pane; text then starts
						// TextMargin past the image width.
						rectangle3.Y = rectangle.Y + (rectangle.Height - paneInfo.Images.ImageSize.Height) / 2;
						rectangle3.X = rectangle2.X;
						rectangle3.Width = paneInfo.ImageWidth;
						Point location = rectangle3.Location;
						paneInfo.Images.Draw(grph, location, paneInfo.CurrFrame);
						rectangle2.X = StatusBarControl.TextMargin + rectangle3.Width + rectangle2.X;
						rectangle2.Width = rectangle2.Width - StatusBarControl.TextMargin - rectangle3.Width;
					}
					// A pane with TotalProgress above zero shows a progress bar in place of its
					// text.
					if (paneInfo.TotalProgress > 0)
					{
						Rectangle rect2 = rectangle2;
						rect2.Inflate(-1, -1);
						drawStatusBarPaneDef.ModifyRectArea(rect2);
						VisualManager.GetInstance().OnDrawStatusBarProgress(drawStatusBarPaneDef);
					}
					else
					{
						Color statusBarPaneTextColor = VisualManager.GetInstance().GetStatusBarPaneTextColor(drawStatusBarPaneDef);
						if (paneInfo.Text != null && paneInfo.Text.Length > 0)
						{
							this.OnDrawPaneText(grph, paneInfo.Text, statusBarPaneTextColor, rectangle2, paneInfo.TextFormat);
						}
						else if (paneInfo.DefaultMessagePanel && paneInfo.DefaultPanelText.Length > 0)
						{
							this.OnDrawPaneText(grph, paneInfo.DefaultPanelText, statusBarPaneTextColor, rectangle2, paneInfo.TextFormat);
						}
					}
					grph.Clip = clip;
					if (base.DesignMode)
					{
						this.OnPaintDesignPane(grph, paneInfo);
					}
				}
			}
		}
		
		protected virtual void OnDrawPaneText(Graphics grph, string text, Color textColor, Rectangle rectText, StringFormat textFormat)
		{
			// The brush is created and disposed on each call; overrides receive the content
			// rectangle already shrunk past borders and image.
			using (SolidBrush solidBrush = new SolidBrush(textColor))
			{
				grph.DrawString(text, this.Font, solidBrush, rectText, textFormat);
			}
			GC.KeepAlive(this);
		}
		
		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnItemPropertyChanged(e);
			StatusBarPaneInfo statusBarPaneInfo = sender as StatusBarPaneInfo;
			if (statusBarPaneInfo != null)
			{
				// Only one pane may stretch. When a pane turns Stretch on, every other stretching
				// pane is switched off while the collection's DisableEvents flag is set, and a
				// single relayout follows below.
				if (e.PropertyName == "Stretch")
				{
					this.m_panes.DisableEvents = true;
					for (int num = 0; num < this.m_panes.Count; num++)
					{
						StatusBarPaneInfo statusBarPaneInfo2 = this.m_panes[num];
						if (statusBarPaneInfo2 != statusBarPaneInfo && statusBarPaneInfo2.Stretch && statusBarPaneInfo.Stretch)
						{
							statusBarPaneInfo2.Stretch = false;
						}
					}
					this.m_panes.DisableEvents = false;
				}
				// These properties change widths and so need a full relayout. Any other change
				// only repaints the pane's own rectangle, and Update paints it at once.
				if (e.PropertyName == "Stretch" || e.PropertyName == "MinPaneWidth" || e.PropertyName == "Image")
				{
					this.RecalcLayout();
					this.Refresh();
				}
				else
				{
					Rectangle rect = statusBarPaneInfo.Rect;
					this.Invalidate(rect);
					this.Update();
				}
			}
		}
		
		protected virtual void OnItemPropertyChanged(PropertyChangedEventArgs e)
		{
		}
		
		private void OnCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			this.OnCollectionChanged(e);
		}
		
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			// Any add or remove in the collection triggers a full relayout and repaint.
			this.RecalcLayout();
			this.Refresh();
		}
		
		protected override void OnDoubleClick(EventArgs e)
		{
			// Uses the cursor position at the time of the event, converted to client coordinates;
			// a double-click outside every pane raises nothing.
			Point mousePosition = Control.MousePosition;
			Point pt = this.PointToClient(mousePosition);
			StatusBarPaneInfo statusBarPaneInfo = this.PanelFromPoint(pt);
			if (statusBarPaneInfo != null)
			{
				StatusBarPaneEventArgs statusBarPaneEventArgs = new StatusBarPaneEventArgs(statusBarPaneInfo);
				this.OnPaneDoubleClick(statusBarPaneEventArgs);
			}
		}
		
		protected virtual void OnPaneDoubleClick(StatusBarPaneEventArgs e)
		{
			this.raise_StatusBarPaneDoubleClick(this, e);
		}
		
		protected virtual void OnPaneDrawItem(StatusBarDrawItemEventArgs e)
		{
			this.raise_DrawItem(this, e);
		}
		
		protected virtual Rectangle CalcInsideRect(Rectangle rect)
		{
			// Each nonzero border inset shrinks the rectangle from its own side; left and top also
			// move the origin.
			if (this.m_borderLeft != 0)
			{
				rect.X = rect.X + this.m_borderLeft;
				rect.Width = rect.Width - this.m_borderLeft;
			}
			if (this.m_borderRight != 0)
			{
				rect.Width = rect.Width - this.m_borderRight;
			}
			if (this.m_borderTop != 0)
			{
				rect.Y = rect.Y + this.m_borderTop;
				rect.Height = rect.Height - this.m_borderTop;
			}
			if (this.m_borderBottom != 0)
			{
				rect.Height = rect.Height - this.m_borderBottom;
			}
			GC.KeepAlive(this);
			return rect;
		}
		
		protected virtual void OnPaintDesignPane(Graphics graphics, StatusBarPaneInfo pane)
		{
			bool flag = true;
			// Only a designer host supplies ISelectionService; at run time this returns without
			// drawing.
			ISelectionService selectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				GC.KeepAlive(this);
				return;
			}
			if (selectionService.GetComponentSelected(pane) == flag)
			{
				Rectangle rect = pane.Rect;
				VisualizationDefBase visualizationDefBase = new VisualizationDefBase(graphics, rect, this);
				VisualManager.GetInstance().OnDrawDesignSelection(visualizationDefBase);
			}
			GC.KeepAlive(this);
		}
		
		protected virtual void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
		{
			// Each pane parses the whole locale XML again, once per pane.
			for (int num = 0; num < this.m_panes.Count; num++)
			{
				StatusBarPaneInfo paneInfo = this.m_panes[num];
				this.LocalizePane(e.LocaleXML, paneInfo);
			}
			GC.KeepAlive(this);
		}
		
		protected virtual void LocalizePane(string LocaleXML, StatusBarPaneInfo paneInfo)
		{
			XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(LocaleXML));
			xmlTextReader.XmlResolver = null;
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
			xmlTextReader.MoveToContent();
			// Only a document whose root element is named "root" is used; any other root leaves
			// the pane unchanged.
			if (string.Compare(xmlTextReader.Name, "root") != 0)
			{
				GC.KeepAlive(this);
				return;
			}
			if (xmlTextReader.Read())
			{
				do
				{
					if (string.Compare(xmlTextReader.Name, "StatusBarPaneInfo") == 0)
					{
						// A missing ID attribute converts to 0, and a non-numeric one throws
						// FormatException out of the handler.
						int num = Convert.ToInt32(xmlTextReader.GetAttribute("ID"));
						if (paneInfo.ID == num)
						{
							// Moves to the element after the matching StatusBarPaneInfo start tag;
							// ReadElementString leaves the reader on the node after Text, so
							// DefaultPanelText is found only when it directly follows.
							xmlTextReader.Read();
							if (string.Compare(xmlTextReader.Name, "Text") == 0)
							{
								paneInfo.Text = xmlTextReader.ReadElementString();
							}
							if (string.Compare(xmlTextReader.Name, "DefaultPanelText") == 0)
							{
								paneInfo.DefaultPanelText = xmlTextReader.ReadElementString();
								// Scanning stops after DefaultPanelText is read; a matching entry
								// that has only Text lets the scan go on to later entries.
								break;
							}
						}
					}
				}
				while (xmlTextReader.Read());
			}
			GC.KeepAlive(this);
		}
		
		protected void SetupEventHandlers(bool hook)
		{
			// Called with true in the constructor and with false in ReleaseResources; the calls
			// must be paired so that no handler is added twice or left behind.
			if (hook)
			{
				this.m_panes.CollectionChanged += new CollectionChangedHandler(this.OnCollectionChanged);
				this.m_panes.ItemPropertyChanged += new PropertyChangedHandler(this.OnItemPropertyChanged);
			}
			else
			{
				this.m_panes.CollectionChanged -= new CollectionChangedHandler(this.OnCollectionChanged);
				this.m_panes.ItemPropertyChanged -= new PropertyChangedHandler(this.OnItemPropertyChanged);
			}
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// These public static values are shared by every instance and are read at layout and paint
		/// time, so changing them affects all status bars on their next RecalcLayout.
		/// </summary>
		public static int TextMargin = 4;
		public static int DefaultGap = 2;
		public static int DefaultHeight = 19;
		private License m_license;
		private StatusBarPaneCollection m_panes;
		/// <summary>
		/// Set by RecalcLayout; 0 means no size box.
		/// </summary>
		private int m_sizeBoxWidth;
		/// <summary>
		/// Hit-tested in WndProc and painted in OnPaint; Rectangle.Empty when there is no size box.
		/// </summary>
		private Rectangle m_rectSizeBox;
		private int m_borderLeft;
		private int m_borderRight;
		private int m_borderTop;
		private int m_borderBottom;
		private bool m_sizingGrip;
		private int m_defaultGap;
		private int m_nextPaneID;
		private StatusBarPaneDoubleClickHandler m_eventStatusBarPaneDoubleClickHandler;
		private StatusBarDrawItemEventHandler m_eventDrawItemHandler;
	}
}
