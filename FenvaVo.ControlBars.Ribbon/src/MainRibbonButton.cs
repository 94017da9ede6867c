/*
 * Implements the ribbon's main application button. It draws itself from the visual manager, and on
 * click it either opens a MainRibbonPanel popup or, in the 2010 look with a backstage view,
 * toggles that view. The popup is filled from the option buttons, recent documents and custom
 * right panel. The field m_mainPanelClosed is the shared open/closed state: OnMouseDown,
 * CreatePopupMenu and the panel's Closed handler set it, and OnDraw and CustomRightPanel read it.
 * Opening the backstage hides the form's other visible controls and records them, so that closing
 * it restores exactly those controls.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// Button that opens either the main ribbon panel or the backstage view; it is meant to be
	/// hosted on a RibbonControl inside a Form.
	/// </summary>
	[Designer(typeof(MainRibbonButtonDesigner))]
	[DesignerSerializer(typeof(MainRibbonButtonSerializer), typeof(CodeDomSerializer))]
	public class MainRibbonButton : ToolbarMenuButton
	{
		/// <summary>
		/// Starts in the closed state. The collection hook is attached only in design mode, so
		/// buttons added in the designer get a fixed collapse state and this button as their
		/// parent.
		/// </summary>
		public MainRibbonButton() : base()
		{
			m_mainPanelClosed = true;
			m_optionButtons = new CollectionWithEvents();
			m_recentDocumentsCollection = new ArrayList();
			m_backstageHiddenControls = new ArrayList();

			if (GlobalSettings.DesignMode)
			{
				m_popupMenuButtons.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(this.OnPopupMenuButtonsCollectionChanged);
			}
			
		}
	
		#region Properties
		[Category("Appearance")]
		public Bitmap Image
		{
			get { return m_image; }
			// Bitmap.MakeTransparent changes the assigned bitmap itself, so the caller's bitmap is
			// altered too. Assigning the same instance again does nothing and does not repaint.
			set
			{
				if (m_image != value)
				{
					m_image = value;
					if (value != null)
					{
						m_image.MakeTransparent(this.TransparentColor);
					}
					Redraw();
				}
			
			}
		}
		
		[Description("Transparent color of button images.")]
		[Category("FenvaVo - Images")]
		public override Color TransparentColor
		{
			get { return base.TransparentColor; }
			// The new color is applied to the current image before it is stored. Pixels made
			// transparent by the previous color are not restored.
			set
			{
				if (base.TransparentColor != value)
				{                                                            
					Bitmap bmp = m_image;
					if (bmp != null)
					{
						bmp.MakeTransparent(value);
					}
					base.TransparentColor = value;
					Redraw();
				}            
			}
		}

		[Browsable(false)]
		public ArrayList RecentDocuments
		{
			get
			{
				return m_recentDocumentsCollection;
			}
			// Entries are copied into the panel only when MainPanel is assigned, so a change made
			// while a panel is open shows up on the next opening. Entries that are not
			// RecentDocumentDef are skipped there.
			set
			{
				if (m_recentDocumentsCollection != value)
				{
					m_recentDocumentsCollection = value;
				}
			}
		}
		
		/// <exclude />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public MainRibbonPanel MainPanel
		{
			get
			{
				return m_mainPanel;
			}
			// Moves the Closed handler from the old panel to the new one, then wires the new panel
			// to this button and its command bar. It copies in the option buttons, recent
			// documents and custom panel, and lays the panel out. A non-null value needs
			// ParentCommandBar set, and every option button must be a RibbonOptionButton or the
			// cast throws.
			set
			{
				MainRibbonPanel oldMainPanel = m_mainPanel;
				if (value != oldMainPanel)
				{
					if (oldMainPanel != null)
					{
						m_mainPanel.Closed -= new System.EventHandler(this.OnMainPanelClosed);
					}

					m_mainPanel = value;

					if (value != null)
					{
						m_mainPanel.TopLevelBar = ParentCommandBar;
						m_mainPanel.ParentMenuButton = this;
						m_mainPanel.ParentCommandBarManager = this.ParentCommandBar.ParentCommandBarManager;
						m_mainPanel.Closed += new System.EventHandler(this.OnMainPanelClosed);
							
						int nIndex;
						for (nIndex = 0; nIndex < m_optionButtons.Count; ++nIndex)
						{
							RibbonOptionButton button = (RibbonOptionButton)m_optionButtons[nIndex];
							m_mainPanel.OptionButtonsCollection.Add(button);
						}

						for (nIndex = 0; nIndex < this.RecentDocuments.Count; ++nIndex)
						{
							RecentDocumentDef docDef = this.RecentDocuments[nIndex] as RecentDocumentDef;
							if (docDef != null)
							{
								m_mainPanel.AddRecentlyUsedDocument(docDef);
							}
						}

						m_mainPanel.CustomPanel = CustomRightPanel;
						m_mainPanel.AdjustLayout();
					}
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CollectionWithEvents OptionButtonsCollection
		{
			get
			{
				return m_optionButtons;
			}
		}
		

		/// <summary>
		/// The main button is never offered in the toolbar customization list.
		/// </summary>
		[Browsable(false)]
		public override bool CanAddToCustomizeList
		{
			get { return false; }
		}
		#endregion

		public System.Windows.Forms.Panel CustomRightPanel
		{
			get
			{
				return m_customPanel;
			}
			// A SplitterPanel or TabPage is ignored and the previous panel is kept. A replaced
			// panel is first removed from an open main panel and handed back to the parent form,
			// which requires ParentCommandBar and its manager. Setting null therefore returns the
			// old panel to the form.
			set
			{
				if (value != null)
				{
					if (value is SplitterPanel || value is System.Windows.Forms.TabPage)
					{
						// Not supported yet
						return;
					}
				}
				
				if (m_customPanel != null && !m_customPanel.Equals(value))
				{
					if (!m_mainPanelClosed && this.MainPanel != null)
					{
						MainPanel.CustomPanel = null;
						MainPanel.AdjustLayout();
						MainPanel.Refresh();
					}
					m_customPanel.Parent = ParentCommandBar.ParentCommandBarManager.ParentForm;
				}
				
				m_customPanel = value;

				// While the main panel is closed, the new panel is shown at once only if the panel
				// is open; otherwise it is given no parent.
				if (value != null)
				{
					// Undock it (for design time), the panel can be added to the toolbar only
					value.Dock = DockStyle.None;
                    if (!m_mainPanelClosed && this.MainPanel != null)
					{
						MainPanel.CustomPanel = m_customPanel;
						MainPanel.AdjustLayout();
						MainPanel.Refresh();
					}
					else
					{
						// To prevent unwanted painting
						m_customPanel.Parent = null;
					}
				}				
			}
		}

		/// <summary>
		/// Lets the designer write CustomRightPanel only when a panel is assigned.
		/// </summary>
		public bool ShouldSerializeCustomRightPanel()
		{
			return m_customPanel != null;
		}

		#region Overrides
		/// <summary>
		/// Fills the background through the visual manager. In the classic look it then draws the
		/// image centered; in the 2010 look it draws the text instead. For example, a 38x38 rect at
		/// (0,0) with a 26x26 image at scale 1 gives a center of (19,19) and an image origin of
		/// (6,6).
		/// </summary>
		public override void OnDraw(System.Drawing.Graphics grph, System.Drawing.Rectangle rect)
		{
			DrawButtonDef drawDef = new DrawButtonDef(grph, rect, this);
			drawDef.Highlighted = this.Highlighted;
			// Be carefully: there could be all kind of shineys if you trust IsDroppedDown
			// We set it to !m_mainPanelClosed
			drawDef.IsDroppedDown = !this.m_mainPanelClosed ? true : false;
			// The button is drawn pressed while it is pressed or while the panel is open.
			drawDef.Pressed = this.Pressed || drawDef.IsDroppedDown ? true : false;

			InterpolationMode oldInterpolationMode = grph.InterpolationMode;
			grph.InterpolationMode = InterpolationMode.HighQualityBicubic;
            RibbonControl parentRibbon = this.ParentCommandBar as RibbonControl;

			// This method fills button (background), draws the image and draws the borders (if overriden)
			VisualManager.GetInstance().OnFillRibbonMainButton(drawDef);

			// We support transparency!!!
			if (this.Image != null)
			{
				int halfHeigth = rect.Height / 2;
				int halfWidth = rect.Width / 2;
				System.Drawing.Point locCenter = new Point(rect.Left + halfWidth, rect.Top + halfHeigth);
				System.Drawing.Size imageSize = GlobalVisualSettings.Scale(MainRibbonButton.MainButtonImageSize);
				System.Drawing.Point locUL = new Point(locCenter.X - imageSize.Width / 2, locCenter.Y - imageSize.Height / 2);
				// ParentCommandBar is cast with "as" and used without a null check, so the button
				// must sit on a RibbonControl.
				if (!parentRibbon.IsLook2010)
				{
					Rectangle rectImage = new Rectangle(locUL, imageSize);			
					grph.DrawImage(this.Image, rectImage);
				}
			}
			grph.InterpolationMode = oldInterpolationMode;

			string text = this.Text;
			if (FenvaVo.Visualization.VisualManager.GetInstance().IsTopLevelMenuItemUpperCase())
			{
				text = this.Text.ToUpper();
			}
			// The text rect shrinks 3 px on each side and then 1 px more, so a 56 px wide button
			// gets a 49 px text area. The 2013 and 2016 managers also remove 3 px of height.
			if (parentRibbon.IsLook2010)
			{
				// Draw main button text
				rect.Inflate(-3, 0);
				rect.Width = rect.Width - 1;
                VisualManager visualManager = VisualManager.GetInstance();
                if (visualManager is VisualManager2013 || visualManager is VisualManager2016)
				{
					rect.Height -= 3;
				}

				Color textColor = Color.White;
				// Glass text is used only for transparent tabs with desktop composition outside
				// design mode; otherwise TextRenderer centers the text both ways.
				if (parentRibbon.IsTransparentTabs() && GlobalUtils.IsCompositionEnabled() && !GlobalSettings.DesignMode)
				{
					GlobalUtils.DrawGlassText(grph, text, FenvaVo.Visualization.VisualManager.GetInstance().VisualData.FontRegular, rect, textColor, 
													37, false);
				}
				else
				{
					TextRenderer.DrawText(grph, text, FenvaVo.Visualization.VisualManager.GetInstance().VisualData.FontRegular, rect, textColor,
									TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | 
									TextFormatFlags.PreserveGraphicsClipping);
				}
			} 
		}
		/// <summary>
		/// Invalidates only this button's bounds and calls Update to paint at once. Without a
		/// parent bar it does nothing.
		/// </summary>
		public override void Redraw()
		{
			if (this.ParentCommandBar != null)
			{
				Rectangle rect = this.Bounds;
				this.ParentCommandBar.Invalidate(rect);
				this.ParentCommandBar.Update();
			}
		}

		/// <summary>
		/// A click while a popup is open closes it and only clears the reference. Otherwise the
		/// state is marked open before showing, so painting during the show sees it open. A null
		/// result, as when the backstage is toggled, marks it closed again and leaves the button
		/// unpressed. The click is always reported as handled.
		/// </summary>
		public override bool OnMouseDown(MouseEventArgs e)
		{	
			if (m_popupMenuBar != null)
			{
				m_popupMenuBar.Close(false);
				m_popupMenuBar = null;
				return true;
			}
			
			m_mainPanelClosed = false;
			m_popupMenuBar = ShowPopupMenu();
			Toolbar.m_lastCustPopupMenu = m_popupMenuBar;
			m_mainPanelClosed = (m_popupMenuBar == null);
			this.Pressed = !m_mainPanelClosed;
			
			return true;
		}
		/// <summary>
		/// Assigning through the MainPanel property runs its wiring; each call builds a new panel.
		/// </summary>
		public override PopupMenuBar CreatePopupMenu()
		{
			// Create main panel
            MainPanel = new MainRibbonPanel();

			m_mainPanelClosed = false;
			return m_mainPanel;
		}

		/// <summary>
		/// In the 2010 look with a backstage view, the visibility is toggled instead of opening a
		/// popup. Form controls are restored when the view was visible and hidden when it was not.
		/// The view is then placed at x=0 below the button and stretched to the bottom of the
		/// form's client area. Null is returned, so OnMouseDown leaves the button unpressed.
		/// </summary>
		public override PopupMenuBar ShowPopupMenu(Point location)
		{
			RibbonControl parentRibbon = this.ParentCommandBar as RibbonControl;

			if (parentRibbon.IsLook2010 && parentRibbon.BackStageView != null)
			{
				if (parentRibbon.BackStageView.Visible)
				{
					ShowFormControls();
				}
				else
				{
					HideFormControls();
				}
				parentRibbon.BackStageView.Visible = !parentRibbon.BackStageView.Visible;

				Rectangle rect = parentRibbon.CalcBackstageRect();

				Rectangle rectButton = Bounds;

				// Position of main button is not correct from the parent form, but ribbon should be on maximized form 
				// we use the biggest value: bottom of rect and bottom of parent form border, but we exclude parent form border
				// if the form is in normal state
				int bottom = rectButton.Bottom;
				// Assumes the ribbon's parent is a Form.
				Form parentForm = parentRibbon.Parent as Form;
				// When the form is maximized with composition, half the top border height is added
				// to the bottom edge: a button bottom of 26 with an 8 px border gives 30.
				if (parentForm.WindowState == FormWindowState.Maximized && GlobalUtils.IsCompositionEnabled())
				{
					// Find this border size
					Size sizeLeftTop = GlobalUtils.GetBorderSize(parentForm, true);
					bottom = sizeLeftTop.Height / 2 + bottom;
				}

				// Only the width of the backstage rect is kept; the vertical span is recomputed
				// from bottom.
				Rectangle rect2 = new Rectangle(0, bottom, rect.Width, parentForm.ClientRectangle.Bottom - bottom);
				rect = rect2;

				Point loc = new Point(0, bottom);
				parentRibbon.BackStageView.Location = loc;
				parentRibbon.BackStageView.Size = rect.Size;

				// We should use SetWindowPos. If we use a C# techinque to move and size control, we redraw client
				// area partially, that is wrong
				Size size = rect.Size;
				IntPtr after = new IntPtr(0);
				// The flag value 0x0010 is marked SWP_NOACTIVATE in the comment after the call;
				// the move and resize are done in one native call.
				Win32API.SetWindowPos(parentRibbon.BackStageView.Handle, after, 0, bottom, size.Width, size.Height,
										0x0010);// SWP_NOACTIVATE);

				// We can have input focus only for the case of visible control
				if (parentRibbon.BackStageView.Visible)
				{
					parentRibbon.BackStageView.Focus();
				}
				
				// We must update global value in order not to show tooltips
				GlobalSettings.IsBackStageMode = parentRibbon.BackStageView.Visible;

				parentRibbon.AdjustLayout();
				parentRibbon.Invalidate();

				// Forces the whole parent form, its frame and all its children to repaint
				// immediately after the layout change.
				IntPtr parentHandle = parentRibbon.Parent.Handle;
				IntPtr zero = new IntPtr(0);
				// RDW_FRAME | RDW_INVALIDATE | RDW_UPDATENOW | RDW_ALLCHILDREN | RDW_ERASENOW
				Win32API.RedrawWindow(parentHandle, zero, zero, 0x0400 |
										0x0001 | 0x0100 | 0x0080 | 0x0200);
				
				return null;
			}
			else
			{
				return base.ShowPopupMenu(location);
			}
		}

		/// <summary>
		/// Requires the popup bar to exist and suspends collection events during the bulk change.
		/// It adds the visible buttons, which keep the menu open when clicked. In smart mode
		/// outside design mode it then adds separators and sizes them.
		/// </summary>
		protected override void AddButtonsToPopupMenuBar()
		{
			if (this.m_popupMenuBar == null)
			{
				throw new System.ApplicationException("Popup menu bar has not been created");
			}
			ToolbarButtonCollection toolbarlist = (ToolbarButtonCollection)this.m_popupMenuBar.ItemCollection;
			toolbarlist.DisableEvents = true;

			ToolbarButtonCollection localList = m_popupMenuButtons;
			foreach (ToolbarMenuButton btn in localList)
			{
				if (btn.Visible)
				{
					btn.ClosePopupMenuOnClick = false;
					toolbarlist.Add(btn);
				}
			}
			// Add separatorsm also support siimility with MS Office 2007
			if (this.SmartMode && !GlobalSettings.DesignMode)
			{
				// Count is re-read on each pass because separators are inserted. For example, [A
				// large, B small] becomes [A, separator, B], and index++ skips the new separator.
				for (int index = 0; index < toolbarlist.Count - 1; index++)
				{
					ToolbarButton btn1 = toolbarlist[index];
					if (btn1.Visible && !btn1.Hidden)
					{
						ToolbarButton btn2 = toolbarlist[index + 1];
						// No separator is added next to an existing separator or after a label
						// button.
						if ((btn2.LargeImageMode != btn1.LargeImageMode) && !btn2.IsSeparator && !btn1.IsSeparator &&
							!(typeof(FenvaVo.ControlBars.ToolbarLabelButton).IsInstanceOfType(btn1)))

						{
							ToolbarMenuButton delimiterNew = new ToolbarMenuButton();
							delimiterNew.IsSeparator = true;
							delimiterNew.LargeIconsDelimiterMode = true;
							delimiterNew.ExplicitDispose = true;
							toolbarlist.Insert(index + 1, delimiterNew);
							index++;
						}
					}
				}
				// Separtor becomes large, if neighbours are in large mode
				for (int index = 0; index < toolbarlist.Count; index++)
				{
					ToolbarButton btn = toolbarlist[index];
					if (btn.IsSeparator && btn.Visible && !btn.Hidden)
					{
						ToolbarButton btnNext = null, btnPrev = null;
						if (index > 0 && index < toolbarlist.Count - 1)
						{
							btnPrev = toolbarlist[index - 1];
							btnNext = toolbarlist[index + 1];
						}
						else if (index == 0 && index < toolbarlist.Count - 1)
						{
							btnNext = toolbarlist[1];
						}
						else if (index == toolbarlist.Count - 1)
						{
							btnPrev = toolbarlist[index - 1];
						}

						if (btnPrev == null || btnNext == null)
						{
							// One of neighbours does not exist
							btn.LargeIconArea = (btnNext == null) ? btnPrev.LargeImageMode : btnNext.LargeImageMode;
						}
						else
						{
							btn.LargeIconArea = (btnPrev.LargeImageMode && btnNext.LargeImageMode);
						}
					}
				}
			}
			toolbarlist.DisableEvents = false;
		}
		/// <summary>
		/// Calls CloseChain only when IsPopupMenuOpened returns false; m_popupMenuBar must not be
		/// null here.
		/// </summary>
		public void CloseMenu()
		{
			if (!this.m_popupMenuBar.IsPopupMenuOpened())
			{
				m_popupMenuBar.CloseChain(null, false);
			}
		}
		
		/// <summary>
		/// Disables the quick access toolbar window and the minimize button, then hides every
		/// visible control on the form except the ribbon.
		/// </summary>
		public void HideFormControls()
		{
			RibbonControl ribbon = this.ParentCommandBar as RibbonControl;
			if (ribbon != null)
			{
				Win32API.EnableWindow(ribbon.QAT.Handle, 0);
				ribbon.MminimizeButton.Enabled = false;

				// The list is cleared before hiding so that ShowFormControls restores only the
				// controls hidden by this call, never ones the application hid itself. A floating
				// toolbar is hidden through its bar, which its frame follows.
				m_backstageHiddenControls.Clear();
				Form parent = (Form)ribbon.Parent;
				for (int index = 0; index < parent.Controls.Count; index++ )
				{
					// For a CommandBarFrame, its first child control is the one hidden.
					Control c = parent.Controls[index] is CommandBarFrame ? parent.Controls[index].Controls[0] : parent.Controls[index];
					if (!c.Equals(ribbon) && c.Visible)
					{
						c.Visible = false;
						m_backstageHiddenControls.Add(c);
					}
				}
			}
		}
		/// <summary>
		/// Re-enables the toolbar and minimize button, shows each recorded control and empties the
		/// list. The list is restored even when the ribbon is not found.
		/// </summary>
		public void ShowFormControls()
		{
			RibbonControl ribbon = this.ParentCommandBar as RibbonControl;
			if (ribbon != null)
			{
				Win32API.EnableWindow(ribbon.QAT.Handle, 1);
				ribbon.MminimizeButton.Enabled = true;
			}

			for (int index = 0; index < m_backstageHiddenControls.Count; index++ )
			{
				Control c = (Control)m_backstageHiddenControls[index];
				if (c != null)
				{
					c.Visible = true;
				}
			}

			m_backstageHiddenControls.Clear();
		}

		#region IKTPRibbonEntryButton Members

		/// <summary>
		/// Centers the key tip inside the button and returns it in screen coordinates. For a button
		/// at (0,0,56,26) and a 16x16 key tip, this gives (20,5). A key tip larger than the button
		/// gets negative offsets.
		/// </summary>
		public override Rectangle GetKeyTipRect(Size keyTipPanelSize)
		{
			Rectangle buttonRect = this.Bounds;
			Rectangle keyTipRect = buttonRect;
			keyTipRect.Size = keyTipPanelSize;

			int xOffset = (buttonRect.Width - keyTipPanelSize.Width) / 2;
			keyTipRect.X = buttonRect.X + xOffset;

			int yOffset = (buttonRect.Height - keyTipPanelSize.Height) / 2;
			keyTipRect.Y = buttonRect.Y + yOffset;

			Rectangle screenRect = this.ParentCommandBar.RectangleToScreen(keyTipRect);
			return screenRect;
		}

		#endregion

		/// <summary>
		/// Returns Point.Empty when no popup exists. In the 2010 look the bounds are moved to (0,
		/// top of the tab area) at their size. Otherwise a rect from x=0 to the button's right
		/// edge, half its height plus 3 tall, is passed on: a 38 px button at (4,2) gives
		/// (0,2,42,22).
		/// </summary>
		protected override System.Drawing.Point CalcPopupMenuLocation(System.Drawing.Rectangle rectRelativeBounds)
		{
			if (this.m_popupMenuBar == null)
			{
				return System.Drawing.Point.Empty;
			}
            RibbonControl parentRibbon = this.ParentCommandBar as RibbonControl;
			if (parentRibbon.IsLook2010)
			{
				// Client rectangle - the same as caption rectange in Office 2010
				Rectangle tabAreaRect = parentRibbon.GetTabAreaRect();
				Point location = new Point(0, tabAreaRect.Top);
				rectRelativeBounds.Location = location;
				return base.CalcPopupMenuLocation(rectRelativeBounds);
			}
			Rectangle rectParent = Bounds;
			Rectangle rect = Bounds;
			Rectangle rectTselect = Bounds;

			// Additional indentary between main ribbon button and menu mode button (usefull in MS Office 2007 theme)
			// In other visual managers that fact has no influence
			Rectangle rectPictureArea = new Rectangle(0, rectTselect.Top, rect.Right, (rectParent.Height / 2) + 3);
			return base.CalcPopupMenuLocation(rectPictureArea);
		}
		#endregion
		
        #region CollectionChanged handler

		/// <summary>
		/// Only additions are handled, and only for buttons that report design mode. Each is locked
		/// to ImageText and parented to this button.
		/// </summary>
		protected void OnPopupMenuButtonsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action == CollectionChangeAction.Add)
			{
				ToolbarButton tb1 = (ToolbarButton)e.Element;
				if (tb1.IsDesignMode())
				{
					tb1.CollapseState = ToolbarButtonCollapseState.ImageText;
					tb1.MaxAllowedCollapseState = ToolbarButtonCollapseState.ImageText;
					tb1.MinAllowedCollapseState = ToolbarButtonCollapseState.ImageText;
					tb1.ParentButton = this;
				}
			}            
		}
        #endregion

		#region Main panel close event handler
		/// <summary>
		/// Detaches the custom panel so it does not paint on the form, resets the open state and
		/// the popup reference, clears pressed and highlighted, and repaints.
		/// </summary>
		private void OnMainPanelClosed(object sender, System.EventArgs e)
		{
			if (m_customPanel != null)
			{
				m_customPanel.Parent = null;
			}
			m_mainPanelClosed = true;
			m_popupMenuBar = null;
			this.Pressed = false;
			this.Highlighted = false;
			Redraw();
		}
		#endregion

        /// <summary>
        /// These are public static fields shared by every instance. MainButtonImageSize is scaled
        /// in OnDraw before use.
        /// </summary>
        public static Size MainButtonSize = new Size(38, 38);
		public static Size MainButtonSize2010 = new Size(56, 26);
		public static Size MainButtonImageSize = new Size(26, 26);
		private Bitmap m_image;
		private MainRibbonPanel m_mainPanel;
		/// <summary>
		/// True whenever no panel or popup is open; OnDraw uses it rather than IsDroppedDown.
		/// </summary>
		private bool m_mainPanelClosed;
		private CollectionWithEvents m_optionButtons;
		private ArrayList m_recentDocumentsCollection;

		/// <exclude />
		private System.Windows.Forms.Panel m_customPanel;
		private Control _popupMenu;
		/// <summary>
		/// Controls hidden by HideFormControls, kept so ShowFormControls restores only those.
		/// </summary>
		private ArrayList m_backstageHiddenControls;
	}
}
