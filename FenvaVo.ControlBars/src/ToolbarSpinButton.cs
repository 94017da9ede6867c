/*
 * A toolbar item that shows a number, with an optional unit suffix, in an edit box next to a pair
 * of up/down arrows. The value stays clamped to Minimum..Maximum. ChangeControlValue is the
 * central commit step: it formats the text, pushes it into the editor, asks the command bar
 * manager to sync peer objects, raises ValueChanged and repaints. Pressing an arrow steps the
 * value once and starts m_pageTimer, whose ticks keep stepping and shorten the interval until
 * release or a limit. The Bounds setter computes the arrow size that BoundsButtonUp,
 * BoundsButtonDown, layout and painting all read, so Bounds must be set before those rectangles
 * mean anything.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;

using FenvaVo.ControlBars.Design;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
   [ToolboxItem(false),
   Designer(typeof(ToolbarSpinButtonDesigner)),
   Serializable]
	public partial class ToolbarSpinButton : SmartEditBoxButton, ISerializable
	{
      /// <summary>
      /// Hover flags for each arrow. They are updated by OnMouseMove and by the WM_MOUSEMOVE branch
      /// of ProcessPreFilteredMessage, and read by OnMouseUp and painting.
      /// </summary>
      private bool m_isMouseOverButtonUp;
      private bool m_isMouseOverButtonDown;
      /// <summary>
      /// Set when a press on an arrow starts auto-repeat. OnPageTimerTick steps only while one of
      /// them is set; mouse up, leaving the arrows, or a filtered WM_LBUTTONUP clears both.
      /// </summary>
      private bool m_trackedUp;
      private bool m_trackedDown;
		/// <summary>
		/// Pressed look; it is drawn only for an arrow that the mouse is currently over.
		/// </summary>
		private bool m_pressed;

      /// <summary>
      /// Arrow size in pixels, derived from the bounds height in the Bounds setter; it stays zero
      /// until Bounds is first assigned.
      /// </summary>
      private int m_spinButtonWidth;
      private int m_spinButtonHeight;
      /// <summary>
      /// Counts timer ticks since the last speed-up and is compared with m_acceleratorStep in
      /// OnPageTimerTick.
      /// </summary>
      private int m_acceleratorValue;
      /// <summary>
      /// Milliseconds before the first repeat after a press; also restored when tracking ends.
      /// </summary>
      private const int m_initialTimerInterval = 200;

      /// <summary>
      /// Current number. The Value setter and the step methods clamp it; EditEnd paths write a
      /// parsed number here directly and rely on ChangeControlValue to clamp it.
      /// </summary>
      private double m_value;
      private double m_increment;
		private double m_minimum;
		private double m_maximum;
      private string m_measureUnits;
      /// <summary>
      /// Divisor applied to the timer interval every m_acceleratorStep ticks, so repeats speed up
      /// while an arrow stays held.
      /// </summary>
      protected double m_accelerator;
      protected int m_acceleratorStep;

      private VisualManager m_currentVisualManager;

      /// <summary>
      /// Drives auto-repeat while an arrow is held; it is enabled only by presses and by the steps'
      /// return values.
      /// </summary>
      private readonly Timer m_pageTimer;
      /// <summary>
      /// Optional picture drawn at the right edge of this item's row in the customize list.
      /// </summary>
      private Bitmap ImageSpinButton;

      /// <summary>
      /// Detaches OnPageTimerTick from the timer and unregisters the popup menu bar from the shared
      /// message filter. Dispose calls it before disposing the base and the timer.
      /// </summary>
      private void ReleaseResources()
      {
         m_pageTimer.Tick -= new EventHandler(OnPageTimerTick);
         MessageFilter.GetInstance().UnRegisterObject(m_popupMenuBar);

         // Keeps the instance reachable until this point; the same call closes many members below.
         System.GC.KeepAlive (this);
      }

      public override Rectangle Bounds
      {
         get
         {
            return base.Bounds;
         }

         set
         {
            // The base stores the rectangle first; the embedded editor is then laid out inside it.
            base.Bounds = value;

            if (EmbeddedControl != null)
            {
               Size szText = GetTextSize();
               int textHeight = szText.Height;
               if (textHeight == 0)
               {
                  textHeight = EmbeddedControl.Font.Height;
               }

               Rectangle rc = value;

               // The arrow width is two thirds of the height, and each arrow gets just under half
               // of it. For example, a 24-pixel-high item gets arrows 16 wide and 11 high, stacked
               // at the right edge.
               m_spinButtonWidth = (value.Height * 2) / 3;
               m_spinButtonHeight = (value.Height / 2) - 1;

               // The editor sits in the rightmost GetEmbeddedControlWidth() pixels, shifted right
               // by the text margin and shortened by the arrow width, 2 pixels and the margin so
               // it never overlaps the arrows.
               int cWidth = value.Right - GetEmbeddedControlWidth();
               int x1 = cWidth;

               rc.X = ToolbarButton.m_textMargin + x1;

               int sign = -2 - m_spinButtonWidth;

               rc.Width = GetEmbeddedControlWidth() + (sign - ToolbarButton.m_textMargin);
               // The height is the text height (or the editor font height when nothing measures)
               // plus 1; y0 centres it vertically in the item.
               rc.Height = textHeight + 1;

               int y0 = (value.Height - rc.Height) / 2;
               rc.Y = value.Y + y0;

               EmbeddedControl.Bounds = rc;
            }
            System.GC.KeepAlive (this);
         }
      }

		/// <summary>
		/// When editing starts by Tab, this item is repainted and the whole command bar is
		/// refreshed, so the editor's new state shows at once.
		/// </summary>
		public override void BeginEdit(bool byTab)
		{
			base.BeginEdit( byTab );

         if (byTab)
			{
				Redraw();
            CommandBar commandBar = m_parentCommandBar;
            if (commandBar != null)
               commandBar.Refresh();
			}
         System.GC.KeepAlive (this);
		}

      /// <summary>
      /// Classic non-smart bars start from the base rectangle and only trim the arrow width, 2
      /// pixels and the margin. Other modes repeat the Bounds setter's layout from the current
      /// Bounds, or return Rectangle.Empty when there is no editor.
      /// </summary>
      protected override Rectangle CalcEmbeddedControlRect()
      {
         // Calculates the "inside" rect used by BeginEdit
         if (ButtonMode == ToolBarButtonMode.XTOOLBAR_MODE &&
            !SmartMode)
         {
            Rectangle rc = base.CalcEmbeddedControlRect();
            int sign = -2 - m_spinButtonWidth;

            rc.Width = rc.Width + (sign - ToolbarButton.m_textMargin);

            System.GC.KeepAlive (this);
            return rc;
         }

         if (EmbeddedControl != null)
         {
            Size szText = GetTextSize();
            int textHeight = szText.Height;
            if (textHeight == 0)
            {
               textHeight = EmbeddedControl.Font.Height;
            }

            Rectangle rc = Bounds;

            Rectangle rcToolBarButton1 = Bounds;
            int cWidth = rcToolBarButton1.Right - GetEmbeddedControlWidth();
            rc.X = ToolbarButton.m_textMargin + cWidth;

            int sign = -2 - m_spinButtonWidth;

            rc.Width = GetEmbeddedControlWidth() + (sign - ToolbarButton.m_textMargin);
            rc.Height = textHeight + 1;

            Rectangle rcToolBarButton2 = Bounds;

            int y0 = (rcToolBarButton2.Height - rc.Height) / 2;
            rc.Y = rcToolBarButton1.Y + y0;

            System.GC.KeepAlive (this);
            return rc;
         }
         return Rectangle.Empty;
      }

      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      public override bool OnMouseDown(MouseEventArgs e)
      {
         // In design mode no press is handled, and false is returned without consulting the base.
         if (GlobalSettings.DesignMode) 
         {
            System.GC.KeepAlive (this);
            return false;
         }
         
         Point ptClick = new Point(e.X, e.Y);

         int charOperationsClick = 0;

         // A press counts only when it lands in the editor or on either arrow; charOperationsClick
         // 0 marks such a hit, and anything else falls through to return false.
         if (EmbeddedControl.Bounds.Contains(ptClick) ||
             BoundsButtonUp.Contains(ptClick) ||
             BoundsButtonDown.Contains(ptClick))
         {
            charOperationsClick = 0;
         }
         else
         {
            charOperationsClick = 1;
         }

			// The item must also be horizontal, enabled, visible, not hidden and outside customize
			// mode.
			if (IsHorizontal && Enabled && !IsCustomizeMode() && Visible && !Hidden && charOperationsClick==0)
			{
				m_pressed = true;
            Highlighted = !GlobalSettings.DesignMode;

            Point pt = e.Location;

            // On the up arrow: register with the message filter so the release reaches
            // ProcessPreFilteredMessage even off the item. Then step once and start repeating at
            // 200 ms; if that step already reached the maximum, IncreaseValue returns false and
            // the timer stays off.
            if (BoundsButtonUp.Contains(pt))
            {
               MessageFilter.GetInstance().RegisterObject(this);

               if (FocusableControl != null)
                  Redraw();

               bool enabled = IncreaseValue();

               m_trackedUp = true;
               m_pageTimer.Interval = m_initialTimerInterval;
               m_pageTimer.Enabled = enabled;

               // Capture on the bar is dropped, so the release is picked up through the message
               // filter.
               ParentCommandBar.Capture = false;
               System.GC.KeepAlive (this);
               return true;
            }

            Point pt2 = e.Location;
            if (BoundsButtonDown.Contains(pt2))
            {
               MessageFilter.GetInstance().RegisterObject(this);

               if (FocusableControl != null)
                  Redraw();

               // Mirror of the up case, stepping downward and stopping at the minimum.
               bool enabled = DecreaseValue();

               m_trackedDown = true;
               m_pageTimer.Interval = m_initialTimerInterval;
               m_pageTimer.Enabled = enabled;

               ParentCommandBar.Capture = false;
               System.GC.KeepAlive (this);
               return true;
            }

            // Presses in the editor go to the base handling.
            return base.OnMouseDown(e);
			}
         return false;
      }

		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      public override bool OnMouseMove(MouseEventArgs e)
      {
         Point pt = e.Location;

         // Hover is tested against the event point here, but in screen coordinates in the message
         // filter.
         bool bIsMouseOverButtonUp = BoundsButtonUp.Contains(pt);
         bool bIsMouseOverButtonDown = BoundsButtonDown.Contains(e.Location);

         // Moving off both arrows after being over one cancels tracking and the pressed look; the
         // timer notices the cleared flags on its next tick.
         if (!bIsMouseOverButtonUp && !bIsMouseOverButtonDown &&
             (m_isMouseOverButtonUp || m_isMouseOverButtonDown))
         {
            m_trackedUp = false;
            m_trackedDown = false;
            m_pressed = false;
         }

         // Each arrow repaints only when its own hover state flips.
         if (m_isMouseOverButtonUp != bIsMouseOverButtonUp)
         {
            m_isMouseOverButtonUp = bIsMouseOverButtonUp;
            Redraw();
         }

         if (m_isMouseOverButtonDown != bIsMouseOverButtonDown)
         {
            m_isMouseOverButtonDown = bIsMouseOverButtonDown;
            Redraw();
         }

         bool bRet = base.OnMouseMove(e);

         // Set after the base call, so the arrow cursor wins whatever the base set.
         Cursor.Current = System.Windows.Forms.Cursors.Arrow;
         ParentCommandBar.Cursor = System.Windows.Forms.Cursors.Arrow;

         System.GC.KeepAlive (this);
         return bRet;
      }

		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      public override bool OnMouseUp(MouseEventArgs e)
      {
         // Every release stops repeating and clears the pressed look, wherever it happens.
         m_trackedUp = false;
         m_trackedDown = false;
         m_pageTimer.Enabled = false;

			m_pressed = false;
         Redraw();

         // A release over an arrow returns false without reaching the base, so the base click
         // handling does not run for arrow clicks.
         if (m_isMouseOverButtonUp ||
             m_isMouseOverButtonDown)
         {
            return false;
         }

         return base.OnMouseUp(e);
      }

      public override void OnDraw(Graphics grph, Rectangle rect)
      {
         // Vertical bars use the base drawing. Otherwise, a DrawCommandObject handler that sets
         // Handled replaces all painting below.
         if (!IsHorizontal)
         {
            base.OnDraw(grph, rect);
         }
         else
         {
            // INIT
            DrawCommandObjectEventArgs e = new DrawCommandObjectEventArgs(this, grph, rect);
            OnDrawCommandObject(e);
            if (e.Handled)
            {
               System.GC.KeepAlive(this);
               return;
            }

            // The item is drawn disabled when it is not enabled outside customize mode (or in
            // design mode), or when it is in customize mode and not editable.
            bool disabledAndExpanded = ((Enabled == false) && (GlobalSettings.DesignMode || !IsCustomizeMode()));
            bool disabledForCustomize = (IsCustomizeMode() && Editable == false);

            bool disabled = (disabledAndExpanded || disabledForCustomize);

            // DRAW INHERITED PART
            if (ButtonMode == ToolBarButtonMode.XTOOLBAR_MODE)
            {
               // Classic bars paint the label part as a menu item; smart bars paint image and text
               // themselves below.
               DrawMenuItem(grph, rect, DisplayImage);
            }
            else // smart mode
            {
               Image image;
               Rectangle rcImage;
               Rectangle rcBrush = rect;
               DrawButtonDef uod;
               
               // get the image
               image = DisplayImage;
               rcImage = rect;

               uod = new DrawButtonDef(grph, rect, this);

               OnFillDrawButtonDef( uod );

               uod.SmartMode = SmartMode;
               // see if we can make a more intellegent choice for the background color
               if (ParentCommandBar != null)
               {
                  uod.IsParentDialogControl = ParentCommandBar.IsDialogControl;
               }

               // draw the image
               if (ShowImage && image != null)
               {
                  // The image sits a small margin from the left, centred vertically; rcBrush then
                  // shrinks to the space right of it for the text.
                  rcImage.Offset(ToolbarButton.m_smallImageMargin, 0);
                  rcImage.Width = image.Width;
                  rcImage.Height = image.Height;
                  int cHeight = (rect.Height - rcImage.Height)/2;
                  rcImage.Y = rect.Top + cHeight;

                  // Records where the image was drawn, or Rectangle.Empty when none was drawn.
                  m_displayedImageRect = rcImage;
                  grph.DrawImage(image, rcImage);

                  int cWidth = rcBrush.Width - rcImage.Width;
                  rcBrush.Width = cWidth - ToolbarButton.m_smallImageMargin;
                  rcBrush.X = rcImage.Right;

               }
               else
               {
                  m_displayedImageRect = Rectangle.Empty;
               }

               // draw the text
               if (ShowText)
               {
                  // The label ends before the edit area and ExtraTextToControlSpacing; it is
                  // single-line, vertically centred, and & is not treated as a mnemonic.
                  int margin1 = rcBrush.Width - ToolbarButton.m_textMargin - GetEmbeddedControlWidth();
                  rcBrush.Width = margin1 - ExtraTextToControlSpacing;
                  rcBrush.X = rcBrush.X + ToolbarButton.m_textMargin;

                  Color clrText = VisualManager.GetInstance().GetToolbarButtonTextColor( uod );

                  grph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                  TextRenderer.DrawText(grph, Text, VisualManager.GetInstance().VisualData.FontRegular, rcBrush, clrText,
                     TextFormatFlags.HidePrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping |
                     TextFormatFlags.NoPadding);
               }
            }

            AdjustRect();

            // INIT
            bool isSmartMode = false;
            if (ParentCommandBar != null)
            {
                isSmartMode = ParentCommandBar.SmartMode;
            }
            // The frame defaults to the rightmost GetEmbeddedControlWidth() pixels. Classic
            // non-smart bars instead take the editor border, widened by the arrow width plus
            // margin and made 1 pixel taller.
            Rectangle rcGroupBox = rect;
            rcGroupBox.X = rect.Right - GetEmbeddedControlWidth();
            rcGroupBox.Width = GetEmbeddedControlWidth();

            if (ButtonMode == ToolBarButtonMode.XTOOLBAR_MODE && !isSmartMode)
            {
               rcGroupBox = GetEmbeddedControlBorder();
               int cWidth = rcGroupBox.Width + m_spinButtonWidth;

               rcGroupBox.Width = ToolbarButton.m_textMargin + cWidth;
               rcGroupBox.Height = rcGroupBox.Height + 1;
            }

            bool highlighted = (Highlighted && !disabled && !HasCustomizeMode);
            bool borderHighlighted = (highlighted || ButtonMode == ToolBarButtonMode.XTOOLBAR_MODE || m_isMouseOverButtonUp || m_isMouseOverButtonDown);

            // In other non-smart modes an unhighlighted frame loses 2 pixels top and bottom.
            if (!SmartMode && ButtonMode != ToolBarButtonMode.XTOOLBAR_MODE && !borderHighlighted)
            {
               rcGroupBox.Inflate(0, -2);
            }

            DrawEditDef editDef = new DrawEditDef( grph, rcGroupBox, this );
            editDef.Highlighted = borderHighlighted;
            editDef.Disabled = disabled;
            editDef.ButtonMode = ButtonMode;
            editDef.SmartMode = isSmartMode;
            editDef.Flat = true;

            // Rectangle is a struct, so this shrink does not alter the rectangle already handed to
            // editDef; it affects the value text and uodEdit only.
            rcGroupBox.Inflate(-1, -1);

            VisualManager.GetInstance().OnFillEditBoxInterior( editDef );
            VisualManager.GetInstance().OnDrawEditBorder( editDef );

            DrawButtonDef uodEdit = new DrawButtonDef(grph, rcGroupBox, this);
            uodEdit.Highlighted = borderHighlighted;
            uodEdit.IsDisabled = disabled;
            uodEdit.ButtonMode = ButtonMode;
            uodEdit.SmartMode = isSmartMode;
            uodEdit.QueryColorForEditPart = true;

            using (Brush br = new SolidBrush(VisualManager.GetInstance().GetToolbarButtonTextColor(uodEdit)))
            {
               string controlText = m_controlText;
               // Empty text draws nothing. Otherwise the text goes into the editor's bounds when
               // there is an editor (or the frame when not), widened 2 pixels each side, on one
               // line with an ellipsis when too long.
               if(controlText.Length > 0)
               {
                  Rectangle rc;
                  if (FocusableControl != null)
                     rc = FocusableControl.Bounds;
                  else
                     rc = rcGroupBox;

                  Rectangle rcClient = rc;
                  rcClient.Inflate( 2, 0 );

                  using (StringFormat format = new StringFormat(StringFormatFlags.FitBlackBox |
                     StringFormatFlags.NoWrap))
                  {
                     format.Trimming = StringTrimming.EllipsisCharacter;

                     grph.DrawString(controlText,
                        VisualManager.GetInstance().VisualData.FontRegular, br, rcClient, format );
                  }
               }

               Rectangle rcButtonUp = BoundsButtonUp;

               DrawButtonDef defButtonUp = new DrawButtonDef(grph, rcButtonUp, this);

               // The arrow highlight uses the live screen mouse position and needs Highlighted, no
               // design mode and no customize mode; the pressed look needs only the hover plus
               // m_pressed.
               bool mouseOverUpButton = IsMouseOverUpButton();
               defButtonUp.Highlighted = (mouseOverUpButton && Highlighted && !GlobalSettings.DesignMode && !HasCustomizeMode);
               defButtonUp.Pressed = (mouseOverUpButton && m_pressed);
               defButtonUp.IsDisabled = disabled;

               bool mouseOverDownButton = IsMouseOverDownButton();
               Rectangle rcButtonDown = BoundsButtonDown;

               DrawButtonDef defButtonDown = new DrawButtonDef(grph, rcButtonDown, this);
               defButtonDown.Highlighted = (mouseOverDownButton && Highlighted && !GlobalSettings.DesignMode && !HasCustomizeMode);
               defButtonDown.Pressed = (mouseOverDownButton && m_pressed);
               defButtonDown.IsDisabled = disabled;
               defButtonDown.ImageID = default(FenvaVo.Shared.IMAGES_IDS);

               // Ribbon styles are those whose enum value is at or above RIBBON. The arrow
               // background is the shadow colour for WINDOWS_7_LUNA and the bar face otherwise.
               bool isRibbon = ((int) VisualManager.CurrentVisualStyle) >= ((int) VisualStyle.RIBBON);
               Color clrFace = (VisualManager.CurrentVisualStyle == VisualStyle.WINDOWS_7_LUNA) ?
                  VisualManager.GetInstance().VisualData.ClrBtnShadow : 
                  VisualManager.GetInstance().VisualData.ClrBarFace;
               
               using (Brush fillBrush = new SolidBrush(clrFace))
               {
                  using (DrawManager drawManager = new DrawManager(grph))
                  {
                     // Ribbon styles draw unpressed arrows 2 pixels narrower and 1 shorter, with
                     // no fill or border. Other styles fill the arrow background first and add
                     // borders.
                     if (isRibbon)
                     {
                        if (!defButtonUp.Pressed)
                        {
                           Rectangle r = defButtonUp.RectArea;
                           r.Width = r.Width - 2;
                           r.Height = r.Height - 1;
                           defButtonUp.ModifyRectArea(r);
                        }

                        if (!defButtonDown.Pressed)
                        {
                           Rectangle r = defButtonDown.RectArea;
                           r.Width = r.Width - 2;
                           r.Height = r.Height - 1;
                           defButtonDown.ModifyRectArea(r);
                        }
                     }
                     else
                     {
                        Rectangle rect1 = BoundsButtonUp;
                        grph.FillRectangle(fillBrush, rect1);
                     }

                     // Interiors and borders are skipped when disabled, but the arrow glyphs are
                     // drawn in every case.
                     if (!disabled)
                     {
                        VisualManager.GetInstance().OnFillButtonInterior(defButtonUp);

                        if (!isRibbon)
                        {
                           VisualManager.GetInstance().OnDrawButtonBorder(defButtonUp);
                        }
                     }

                     // draw arrow UP
                     Size szArrow = InternalImages.GetSize(true);

                     Rectangle rectBounds = defButtonUp.RectArea;

                     // The glyph is centred: a 16x11 arrow with a hypothetical 8x4 glyph gets an
                     // offset of (4,3).
                     int cHeight = (rectBounds.Height - szArrow.Height)/2;

                     Rectangle rectBounds1 = defButtonUp.RectArea;

                     int cWidth = (rectBounds1.Width - szArrow.Width)/2;
                     var ptArrow = new Point{ X = rectBounds1.X + cWidth, Y = rectBounds.Y + cHeight };

                     // Only the up definition gets this image id; the down definition keeps the
                     // default id set when it was created.
                     defButtonUp.ImageID = FenvaVo.Shared.IMAGES_IDS.IDB_BCGBARRES_DATETIMESPIN_C;
                     VisualManager.GetInstance().OnDrawDateTimeButton(defButtonUp,ptArrow);

                     if (!isRibbon)
                     {
                        Rectangle rect2 = BoundsButtonDown;

                        grph.FillRectangle(fillBrush, rect2);
                     }

                     if (!disabled)
                     {
                        VisualManager.GetInstance().OnFillButtonInterior( defButtonDown );

                        if (!isRibbon)
                        {
                           VisualManager.GetInstance().OnDrawButtonBorder(defButtonDown);
                        }
                     }

                     // draw arrow down
                     rectBounds = defButtonDown.RectArea;

                     cHeight = (rectBounds.Height - szArrow.Height)/2;

                     Rectangle rectBounds2 = defButtonDown.RectArea;

                     cWidth = (rectBounds2.Width - szArrow.Width)/2;

                     Point ptDown = new Point(rectBounds2.X + cWidth, rectBounds.Y + cHeight);
                     ptArrow = ptDown;

                     VisualManager.GetInstance().OnDrawDateTimeButton(defButtonDown,ptDown);

                     // The customize selection and design overlay are drawn last, over both
                     // arrows.
                     if (HasCustomizeMode)
                     {
                        OnDrawCustomizeSelection(grph, rect);
                     }
                     OnDrawDesign(grph, rect);
                  }
               }
				}
         }
      }

      public override void EndEdit(bool executeCommand)
		{
         string s = "";

			if (FocusableControl != null)
				s = FocusableControl.Text.Trim();

         // remove the ending of the string
         if (!string.IsNullOrEmpty(m_measureUnits) && s.EndsWith(m_measureUnits))
         {
            s = s.Substring(0, s.Length - m_measureUnits.Length).Trim();
         }

         try
         {
            //convert numeric data to numeric format string
            double num = Convert.ToDouble(s);
            m_value = num;
         }
         catch (Exception)
         {
            // leaves the string unchanged
         }
         finally
         {
            // Both branches commit through ChangeControlValue, which clamps the parsed number.
            // Only executeCommand runs the command via the parent bar; otherwise the formatted
            // text is written back to the editor.
            if (executeCommand)
            {
               ChangeControlValue();

               // execute command on mouse state
               if (ParentCommandBar != null)
               {
                  ParentCommandBar.ExecuteButtonCommand(this);
               }
            }
            else
            {
               ChangeControlValue();

               if (FocusableControl != null)
               {
                  FocusableControl.Text = FormatValue();
               }
            }

            Highlighted = false;
            // The base is always told not to execute; any execution happened above.
            base.EndEdit(false);
         }
      }

      /// <summary>
      /// Commits m_value as it stands without parsing the editor, so ChangeControlValue overwrites
      /// typed text with the formatted current value.
      /// </summary>
      public override void EndEditByTab()
      {
         ChangeControlValue();

			if (FocusableControl != null)
			{
				// send the new text back
				FocusableControl.Text = FormatValue();
			}
         Redraw();

         base.EndEditByTab();
		}

      /// <summary>
      /// Only another spin button is copied. Its value passes through this item's own Value setter,
      /// so it is clamped to this item's limits.
      /// </summary>
      public override void SyncronizeWith(ISupportCmdUI source)
      {
         ToolbarSpinButton button = source as ToolbarSpinButton;
         if (button != null)
         {
            Value = button.Value;
            ControlText = button.ControlText;
            Redraw();
         }
      }

      public override void CopyFrom( ToolbarButton button)
      {
         base.CopyFrom(button);

         ToolbarSpinButton spinBtn = button as ToolbarSpinButton;
         if (spinBtn != null)
         {
            // Maximum is set before Minimum, and both before Value. Copying limits 200..300 onto
            // 0..100 works in this order. Setting Minimum first would reject 200, since it is not
            // below the old maximum 100.
            MeasureUnits = spinBtn.MeasureUnits;
            Increment = spinBtn.Increment;
            Maximum = spinBtn.Maximum;
            Minimum = spinBtn.Minimum;
            m_controlText = spinBtn.ControlText;
            EditBoxWidth = spinBtn.EditBoxWidth;
            ExecuteCommandOnLostFocus = spinBtn.ExecuteCommandOnLostFocus;
            Value = spinBtn.Value;
         }
         System.GC.KeepAlive (this);
      }

      protected override void OnControlKeyDown(KeyEventArgs e)
      {
         // Escape ends editing without running the command; other keys reach the base first.
         if (e.KeyValue == (char)Keys.Escape)
         {
            EndEdit(false);
         }
         else
         {
            base.OnControlKeyDown(e);
         }

         // Up and Down step by Increment and put the caret at position 1. The cast requires the
         // editor to be a TextBox.
         if (e.KeyValue == (char)Keys.Up)
         {
            IncreaseValue();
            ((TextBox)FocusableControl).SelectionStart = 1;
         }

         if (e.KeyValue == (char)Keys.Down)
         {
            DecreaseValue();
            ((TextBox)FocusableControl).SelectionStart = 1;
         }

         System.GC.KeepAlive (this);
      }

      public override void CopyHandlers(ToolbarButton src, bool handlersOnly)
      {
         // After the base copy, this item's whole ValueChanged delegate is replaced by the
         // source's, read from the source's m_handlers with the shared key.
         base.CopyHandlers(src, handlersOnly);

         // copy the "on value changed" events
         m_handlers.RemoveHandler(EventValueChanged, m_handlers[EventValueChanged]);
         m_handlers.AddHandler(EventValueChanged, ((CommandObject)src).m_handlers[EventValueChanged]);
         System.GC.KeepAlive (this);
      }

		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      public override bool SetCursor(Point ptMouse)
      {
         // An arrow cursor is forced over either arrow, or anywhere while auto-repeat runs,
         // provided there is a parent bar and the item is shown.
         Rectangle outerArea = Rectangle.Union(BoundsButtonUp, BoundsButtonDown);
         if (m_pageTimer.Enabled || outerArea.Contains(ptMouse))
         {
            if (m_parentCommandBar != null && Visible && !Hidden)
            {
               m_parentCommandBar.Cursor = System.Windows.Forms.Cursors.Arrow;
               System.GC.KeepAlive (this);
               return true;
            }
         }

         return base.SetCursor(ptMouse);
      }

      /// <summary>
      /// Handlers live in m_handlers under EventValueChanged, which lets CopyHandlers move them
      /// between items.
      /// </summary>
      public event EventHandler ValueChanged
      {
         add
         {
            m_handlers.AddHandler(EventValueChanged, value);
            System.GC.KeepAlive (this);
         }
         
         remove
         {
            m_handlers.RemoveHandler(EventValueChanged, value);
            System.GC.KeepAlive (this);
         }
      }

      /// <summary>
      /// Invokes the combined delegate stored under EventValueChanged; nothing happens when none is
      /// registered.
      /// </summary>
      public void raise_ValueChanged (Object @object, EventArgs args)
      {
         EventHandler eventHandler = (EventHandler)m_handlers[EventValueChanged];

         if (eventHandler != null)
         {
            eventHandler(@object, args);
         }
         System.GC.KeepAlive (this);
      }

      /// <summary>
      /// This item never opens a popup menu.
      /// </summary>
      public override PopupMenuBar ShowPopupMenu()
      {
         return null;
      }


      public override int GetExtraWidth()
      {
         int nExtraWidth = 0;
         if (SmartMode)
         {
            nExtraWidth = base.GetExtraWidth();
         }
         else
         {
            nExtraWidth = base.GetExtraWidth();
         }
         return nExtraWidth;
      }

      public override int OnDrawOnCustomizeList(Graphics graphics,
         Rectangle rect,
         DrawItemState state,
         bool useParentPath,
         bool ribbonApplication)
      {
         // The spin picture, when set, is right-aligned a text margin from the row's right edge
         // and centred vertically; the shift reported by the base is returned unchanged.
         int nControlShift = base.OnDrawOnCustomizeList(graphics, rect, state, useParentPath, ribbonApplication);

         if (ImageSpinButton != null)
         {
            Size sz = ImageSpinButton.Size;

            int cHeight = (rect.Height - sz.Height) / 2;
            int cWidth = rect.Right - sz.Width;
            Point ptImage = new Point(cWidth - ToolbarButton.m_textMargin, rect.Top + cHeight);

            graphics.DrawImage(ImageSpinButton, ptImage);
         }

         System.GC.KeepAlive (this);
         return nControlShift;
      }

      public override int OnDrawOnCustomizeList(Graphics graphics, Rectangle rect, DrawItemState state, bool useParentPath)
      {
         // The ribbon flag is taken from the parent bar's SmartMode, and is false without a
         // parent.
         int nControlShift = OnDrawOnCustomizeList(graphics, rect, state, useParentPath, ParentCommandBar != null && ParentCommandBar.SmartMode ? true : false);

         System.GC.KeepAlive (this);
         return nControlShift;
      }

      #region Public properties

      [DefaultValue(0),
      Category("Behavior")]
      public double Value
      {
         get
         {
            return m_value;
         }
         set
         {
            // The value is clamped first. With limits 0..100, setting 150 stores 100; if 100 is
            // already stored, nothing else happens.
            double v = value;

            // limit value
            double dMax = m_maximum;
            if (v > dMax)
               v = dMax;

            double dMin = m_minimum;
            if (v < dMin)
               v = dMin;

            // continue only if value has changed
            if (v != m_value)
            {
               // set value
               m_value = v;
               // fire property changed event
               PropertyChangedEventArgs pcea = new PropertyChangedEventArgs("Text");
               // The event names "Text", not "Value". This setter only updates m_controlText and
               // repaints: it does not call ChangeControlValue, so ValueChanged is not raised and
               // the editor text is not rewritten.
               OnPropertyChanged(pcea);
               // format value to string
               m_controlText = FormatValue();
               // invoke redraw
               Redraw();
            }
         }
      }

      [DefaultValue(1),
      Category("Behavior")]
      public double Increment
      {
         get
         {
            return m_increment;
         }
         // Step size for arrows, keys and the timer; any value is accepted.
         set
         {
            m_increment = value;
         }
      }

      [DefaultValue(100),
      Category("Behavior")]
      public double Maximum
      {
         get
         {
            return m_maximum;
         }
         set
         {
            // only take a value greater than minimum
            if (value > m_minimum) m_maximum = value;
            // limit value if any
            double dMax = m_maximum;
            // For example, lowering Maximum to 50 while the value is 80 pushes 50 through the
            // Value setter. A new maximum at or below the minimum is ignored, but the clamp still
            // runs against the old one.
            if (m_value > dMax) Value = dMax;
         }
      }


      [DefaultValue(0),
      Category("Behavior")]
      public double Minimum
      {
         get
         {
            return m_minimum;
         }
         set
         {
            // only take a value smaller than maximum
            if (value < m_maximum) m_minimum = value;
            // limit value if any
            double dMin = m_minimum;
            // Same pattern as Maximum: a minimum not below the maximum is ignored, and a value
            // below the kept minimum is raised to it.
            if (m_value < dMin) Value = dMin;
         }
      }

      /// <summary>
      /// The getter maps null to an empty string, but the field itself can still be null. Code that
      /// reads m_measureUnits directly, such as EndEdit and the message filter, checks for null.
      /// </summary>
      [DefaultValue(""),
      Category("Behavior")]
      public string MeasureUnits
      {
         get
         {
            return m_measureUnits == null?"":m_measureUnits;
         }
         // A change refreshes the text and repaints, like the Value setter; null is stored as is.
         set
         {
            if (value != m_measureUnits)
            {
               m_measureUnits = value;

               // fire property changed event
               PropertyChangedEventArgs pcea = new PropertyChangedEventArgs("Text");
               OnPropertyChanged(pcea);

               // format value to string
               m_controlText = FormatValue();

               // invoke redraw
               Redraw();
            }
         }
      }

      [Browsable(false)]
      public override bool IgnoreLargeIconsMode
      {
         // Outside smart mode this item always ignores large icon mode.
         get
         {
            if (SmartMode)
            {
               return base.IgnoreLargeIconsMode;
            }
            else
            {
               return true;
            }
         }
      }

      [Browsable(false)]
      public override string ControlText
      {
         get 
         { 
            return m_controlText;
         }
      }

      [Browsable(false)]
      public override bool LargeImageMode
      {
         // In smart mode this item never uses large images.
         get
         {
            if (!SmartMode)
            {
               return base.LargeImageMode;
            }
            else
            {
               return false;
            }
         }
      }

      #endregion

      #region Public methods

      /// <summary>
      /// Uses double.ToString() under the current culture and appends a space plus the units when
      /// they are not blank: 12.5 with "mm" gives "12.5 mm". EndEdit strips that suffix again when
      /// parsing.
      /// </summary>
      public string FormatValue()
      {
         string muts = "";
         if (MeasureUnits.Trim() != "")
         {
            muts = " " + m_measureUnits;
         }

         double d1 = m_value;
         string str = "" + d1.ToString() + muts;
         System.GC.KeepAlive (this);
         return str;
      }

      #endregion

      #region Protected methods

      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      protected virtual bool IncreaseValue()
      {
         // The step is clamped to the minimum, then to the maximum. With 0..100 and Increment 10:
         // 80 becomes 90 and returns true; 95 gives p1 105, which stores 100 and returns false.
         double v = m_increment + m_value;
         // limit value
         double dMin = m_minimum;
         double p1;
         if (v < dMin)
            p1 = dMin;
         else
            p1 = v;

         // limit value
         double dMax = m_maximum;
         double p;
         if (p1 > dMax)
            p = dMax;
         else
            p = p1;

         m_value = p;
         ChangeControlValue();

         // Returns whether the unclamped result is still below the maximum; callers use this to
         // enable or stop the repeat timer.
         return p1 < m_maximum ? true : false;
      }

      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      protected virtual bool DecreaseValue()
      {
         // Mirror of IncreaseValue: the maximum clamp comes first, then the minimum, and the
         // return reports whether the unclamped result is above the minimum.
         double v = m_value - m_increment;
         // limit value
         double dMax = m_maximum;
         double p1;
         if (v > dMax)
            p1 = dMax;
         else
            p1 = v;

         // limit value
        double dMin = m_minimum;
        double p;
         if (p1 < dMin)
            p = dMin;
         else
            p = p1;

         m_value = p;
         ChangeControlValue();

         return p1 > m_minimum ? true : false;
      }

      protected virtual void ChangeControlValue()
      {
         // The value is clamped to the maximum and then the minimum. The setters keep minimum
         // below maximum, so both clamps agree.
         double d = m_value;
         // limit value
         double dMax = m_maximum;
         double p;
         if (d > dMax)
            p = dMax;
         else
            p = d;

         m_value = p;

         // limit value
         double dMin = m_minimum;
         double p1;
         if (p < dMin)
            p1 = dMin;
         else
            p1 = p;

         m_value = p1;

         // format to string
         ControlText = FormatValue();

         // send the new text back
         if (FocusableControl != null)
         {
            FocusableControl.Text = FormatValue();
         }

         if (ParentCommandBar != null && ParentCommandBar.ParentCommandBarManager != null)
         {
            // The manager syncs other command objects with this one.
            ParentCommandBar.ParentCommandBarManager.SyncCommandObjects(this);
         }

         // fire value changed event
         EventArgs ea = new EventArgs();

         OnValueChanged(ea);

         Redraw();
      }

		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected override bool ProcessPreFilteredMessage(ref Message m, ref bool processed)
      {
         // Stays true and is compared with the editor's Visible below, so that test means the
         // editor is shown.
         bool bSkipProcessLast = true;
         processed = false;

         switch (m.Msg)
         {
            // Activation and cancel messages end any mode via OnCancelMode and return false
            // without base processing.
            case Win32.WM_ACTIVATE:
            case Win32.WM_ACTIVATEAPP:
            case Win32.WM_CANCELMODE:
            case Win32.WM_MOUSEACTIVATE:
               OnCancelMode();
               return false;

            case Win32.WM_LBUTTONUP:
               // In classic non-smart modes, a button release during arrow tracking stops the
               // timer, clears capture on the bar and marks the message processed. Other releases
               // fall through.
               if (!SmartMode &&
                  (ButtonMode == ToolBarButtonMode.XTOOLBAR_MODE ||
                   ButtonMode == ToolBarButtonMode.XTOOLBAR_IMAGE_MODE))
               {
                  if (m_trackedUp || m_trackedDown)
                  {
                     //end up / down tracking done in frame !
                     m_trackedUp = false;
                     m_trackedDown = false;
                     m_pageTimer.Enabled = false;
                     m_pressed = false;

                     ParentCommandBar.Capture = false;
                     ParentCommandBar.SetCapturedButton(null);
                     ParentCommandBar.ClearCaptureState();

                     Redraw();

                     processed = true;
                     return true;
                  }
               }
               break;// default handling for WM_LBUTTONUP

         }

         // Mouse-down messages, or any message above WM_USER while the bar floats, can close an
         // open editor.
         if (m.Msg == Win32.WM_LBUTTONDOWN || m.Msg == Win32.WM_NCLBUTTONDOWN ||
             m.Msg == Win32.WM_RBUTTONDBLCLK || m.Msg == Win32.WM_RBUTTONDOWN ||
             (m.Msg > Win32.WM_USER && m_parentCommandBar != null && m_parentCommandBar.IsFloating))
         {
            if (m_parentCommandBar != null && FocusableControl != null &&
                FocusableControl.Visible == bSkipProcessLast)
            {
               Point ptMouseScreen = Control.MousePosition;
               Control visibleContainer = m_parentCommandBar.VisibleContainer;
               // Without a visible container nothing is done, and false is returned.
               if (visibleContainer == null)
               {
                  System.GC.KeepAlive (this);
                  return false;
               }

               Rectangle rect = BoundsButtonDown;

               Rectangle rectButton1 = BoundsButtonUp;

               // Arrow and editor areas are compared in screen coordinates with the live mouse
               // position.
               Rectangle rectButton = Rectangle.Union(rectButton1, rect);
               rectButton = visibleContainer.RectangleToScreen(rectButton);

               Rectangle rectFocusableControlWindow = FocusableControl.ClientRectangle;
               rectFocusableControlWindow = FocusableControl.RectangleToScreen(rectFocusableControlWindow);

               // check for mouse intersection
               bool spinBtnRect = !rectFocusableControlWindow.Contains(ptMouseScreen) &&
                                   !rectButton.Contains(ptMouseScreen)? true : false;
               if (spinBtnRect)
               {
                  // the mouse is not over the Toolbar button, so commit the
                  // current edit state
                  processed = true;
                  EndEdit(false);
               }

               // A click on the arrows while editing commits the typed text the same way EndEdit
               // does, then hides the editor and clears capture; processed stays false here.
               if (rectButton.Contains(ptMouseScreen))
               {
                  // the mouse is over the Toolbar button, and the control is still open
                  string s = "";
                  if (FocusableControl != null)
                     s = FocusableControl.Text.Trim();

                  // remove the ending of the string
                  if (!string.IsNullOrEmpty(m_measureUnits) && s.EndsWith(m_measureUnits))
                  {
                     s = s.Substring(0, s.Length - m_measureUnits.Length).Trim();
                  }

                  try
                  {
                     //convert numeric data to numeric format string
                     double num = Convert.ToDouble(s);
                     m_value = num;
                  }
                  catch (Exception)
                  {
                     // leaves the string unchanged
                  }
                  finally
                  {
                     ChangeControlValue();
                     if (FocusableControl != null)
                     {
                        FocusableControl.Text = FormatValue();
                     }
                  }

                  Highlighted = false;
                  FocusableControl.Visible = false;
                  ParentCommandBar.Capture = false;

                  ParentCommandBar.SetCapturedButton(null);
                  ParentCommandBar.ClearCaptureState();
               }

               System.GC.KeepAlive (this);
               return false;
            }
         }

         // Hover is tracked in screen coordinates so it keeps working while the filter sees the
         // mouse off the item.
         if (m.Msg == Win32.WM_MOUSEMOVE &&
             m_parentCommandBar != null)
         {
            Point ptMouseScreen = Control.MousePosition;
            Control visibleContainer = m_parentCommandBar.VisibleContainer;

            Rectangle r1 = BoundsButtonUp;
            Rectangle rectMouseOverButtonUp = visibleContainer.RectangleToScreen(r1);

            Rectangle r2 = BoundsButtonDown;
            Rectangle rectMouseOverButtonDown = visibleContainer.RectangleToScreen(r2);

            bool bIsMouseOverButtonUp = rectMouseOverButtonUp.Contains(ptMouseScreen);
            bool bIsMouseOverButtonDown = rectMouseOverButtonDown.Contains(ptMouseScreen);

            // Leaving an arrow the mouse was over stops repeating and the pressed look.
            bool mouseLocatedButton = !bIsMouseOverButtonUp && m_isMouseOverButtonUp || !bIsMouseOverButtonDown && m_isMouseOverButtonDown;

            if (mouseLocatedButton)
            {
               // force the "normal" look again if the mouse left a button
               m_trackedUp = false;
               m_trackedDown = false;
               m_pageTimer.Enabled = false;

               m_pressed = false;
            }


            if (m_isMouseOverButtonUp != bIsMouseOverButtonUp)
            {
               m_isMouseOverButtonUp = bIsMouseOverButtonUp;

               Redraw();
            }

            if (m_isMouseOverButtonDown != bIsMouseOverButtonDown)
            {
               m_isMouseOverButtonDown = bIsMouseOverButtonDown;
               Redraw();
            }

            // A SizeAll cursor over the bar is replaced by the arrow and the message is marked
            // processed.
            if (ParentCommandBar.Cursor == Cursors.SizeAll)
            {
               ParentCommandBar.Cursor = Cursors.Arrow;
               processed = true;
               System.GC.KeepAlive (this);
               return true;
            }
         }

         return base.ProcessPreFilteredMessage(ref m, ref processed);
      }

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
         if (SmartMode)
         {
            base.OnPropertyChanged(e);
         }
         else
         {
            base.OnPropertyChanged(e);
         }
		}

		/// <summary>
		/// The arrow is m_spinButtonWidth wide, ending 4 pixels (classic) or 1 pixel (other modes)
		/// left of the right edge. For example, Right 200 and width 16 in classic mode give X 180.
		/// It starts 1 pixel below the top.
		/// </summary>
		protected virtual Rectangle BoundsButtonUp
		{
			get
			{
				Rectangle rcBounds = Bounds;
				int sign = ButtonMode == ToolBarButtonMode.XTOOLBAR_MODE?4:1;
				int cWidth = rcBounds.Right - sign;
				rcBounds.X = cWidth - m_spinButtonWidth;
				rcBounds.Y = rcBounds.Y + 1;
				rcBounds.Height = m_spinButtonHeight;
				rcBounds.Width = m_spinButtonWidth;

				// Other non-smart modes shrink the arrow 1 pixel at top and bottom, then move it 1
				// pixel down.
				if (!SmartMode && ButtonMode != ToolBarButtonMode.XTOOLBAR_MODE)
				{
					rcBounds.Inflate(0, -1);
					rcBounds.Offset(0, 1);
				}

                System.GC.KeepAlive (this);
				return rcBounds;
			}
		}

		protected virtual Rectangle BoundsButtonDown
		{
			get
			{
				Rectangle rcBounds = Bounds;
				int sign = ButtonMode == ToolBarButtonMode.XTOOLBAR_MODE?4:1;
				int cWidth = rcBounds.Right - sign;
				rcBounds.X = cWidth - m_spinButtonWidth;
				// The arrow sits 1 pixel above the bottom; with Bottom 24 and height 11 that is Y
				// 12.
				rcBounds.Y = rcBounds.Bottom - m_spinButtonHeight - 1;
				rcBounds.Height = m_spinButtonHeight;
				rcBounds.Width = m_spinButtonWidth;

				if (!SmartMode && ButtonMode != ToolBarButtonMode.XTOOLBAR_MODE)
				{
					rcBounds.Inflate(0, -1);
					rcBounds.Offset(0, -1);
				}

            System.GC.KeepAlive (this);
				return rcBounds;
			}
		}

      #region Helper methods

      /// <summary>
      /// Reads the current screen mouse position, not an event point, so painting can call it. It
      /// returns false without a parent bar.
      /// </summary>
      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      protected bool IsMouseOverUpButton()
      {
          if (m_parentCommandBar == null)
          {
              return false;
          }

          Point p = Control.MousePosition;
          Rectangle rect = BoundsButtonUp;
          rect = m_parentCommandBar.VisibleContainer.RectangleToScreen(rect);

          bool b = rect.Contains(p);
          System.GC.KeepAlive (this);
          return b;
      }

      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      protected bool IsMouseOverDownButton()
      {
         if (m_parentCommandBar == null)
         {
            return false;
         }

         Point p = Control.MousePosition;
         Rectangle rect = BoundsButtonDown;
         rect = m_parentCommandBar.VisibleContainer.RectangleToScreen(rect);

        bool b = rect.Contains(p);
        System.GC.KeepAlive (this);
        return b;
      }

      /// <summary>
      /// Same test for any rectangle given in the visible container's coordinates.
      /// </summary>
      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      protected bool IsMouseOverRectangle(Rectangle rect)
      {
         if (m_parentCommandBar == null)
         {
            return false;
         }

         Point p = Control.MousePosition;
         rect = m_parentCommandBar.VisibleContainer.RectangleToScreen(rect);

        bool b = rect.Contains(p);
        System.GC.KeepAlive (this);
        return b;
      }

      /// <summary>
      /// Override point for subclasses; raises ValueChanged with this item as sender.
      /// </summary>
      protected virtual void OnValueChanged(EventArgs e)
      {
         raise_ValueChanged (this, e);
      }

		protected bool HasCustomizeMode
		{
			get
			{
				// True in customize mode or during Alt customization.
				bool b = IsCustomizeMode() || Toolbar.IsAltCustomization()?true:false;
            System.GC.KeepAlive (this);
            return b;
			}
		}

      #region Timer
      private void OnPageTimerTick(object sender, EventArgs e)
      {
         // Tracking means an arrow is still held; when it is not, the timer switches off and
         // resets to 200 ms.
         var bTrack = m_trackedUp || m_trackedDown ? true : false;


         m_pageTimer.Enabled = bTrack;


         if (bTrack)
         {
             m_acceleratorValue += 1;
         }
         else
         {
            m_pageTimer.Interval = m_initialTimerInterval;
            m_acceleratorValue = 0;
         }

         // Every m_acceleratorStep ticks the interval is divided by m_accelerator and truncated,
         // but never below 1 ms. With a hypothetical divisor of 2 and step of 5, 200 ms becomes
         // 100 after five ticks, then 50, 25 and so on.
         if (m_acceleratorValue == m_acceleratorStep)
         {
            double d1 = m_pageTimer.Interval;
            int i1 = (int)(d1 / m_accelerator);
            int i = i1 <= 0 ? 1 : i1;

            m_pageTimer.Interval = i;
            m_acceleratorValue = 0;
         }

         if (m_trackedUp)
         {
            // The step's result decides whether the timer stays on, so repeating halts at a limit.
            m_pageTimer.Enabled = IncreaseValue();
            m_trackedUp = bTrack;
         }

         if (m_trackedDown)
         {
            m_pageTimer.Enabled = DecreaseValue();
            m_trackedDown = bTrack;
         }

         ParentCommandBar.Capture = false;

         System.GC.KeepAlive (this);
      }

      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      private bool IsPageTimerEnabled()
      {
         bool b = m_pageTimer.Enabled;

         System.GC.KeepAlive (this);
			return b;
		}
      #endregion

      #endregion
      #endregion

      #region ISerializable Members

      /// <summary>
      /// Writes five values under these names after the base data.
      /// </summary>
      public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
      {
         base.GetObjectData(info, context);
         info.AddValue("Increment", Increment);
         info.AddValue("Minimum", Minimum);
         info.AddValue("Maximum", Maximum);
         info.AddValue("MeasureUnits", MeasureUnits);
         info.AddValue("Value", Value);
         System.GC.KeepAlive (this);
      }

      [HandleProcessCorruptedStateExceptions]
      protected override void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
      {
         // Each later step sits in a finally, so the base and the timer are still disposed if an
         // earlier step throws.
         if (disposing)
         {
            try
            {
               this.ReleaseResources();
            }
            finally
            {
               try
               {
                  base.Dispose(true);
               }
               finally
               {
                  ((IDisposable)this.m_pageTimer).Dispose();
               }
            }
         }
         else
            base.Dispose(false);
      }

      #endregion

      #region ToolbarSpinButton events
      /// <summary>
      /// Static key shared by all instances, so every item stores ValueChanged handlers under the
      /// same key.
      /// </summary>
      public static object EventValueChanged = new object();
      #endregion
   }
}
