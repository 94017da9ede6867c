using System;
using System.Drawing;
using System.Windows.Forms;

using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.ControlBars.TabbedControlBars;
using FenvaVo.ControlBars.TabbedFloatingWindows;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Implements CheckBox button in Command Bars..
	/// </summary>
	public class ToolbarCheckBoxButton : ToolbarMenuButton
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ToolbarCheckBoxButton()
		{
		}

		/// <summary>
		/// Gets whether the button text should be displayed or not. 
		/// </summary>
		public override bool ShowText
		{
			get
			{
				// Always true for this button type.
				return true;
			}
		}

		/// <summary>
		/// Gets whether the button Image should be displayed or not. 
		/// </summary>
		public override bool ShowImage
		{
			get
			{
				return true;
			}
 		}

		/// <summary>
		/// Draws this button.
		/// </summary>
		/// <param name="grph">Surface.</param>
		/// <param name="bounds">Item bounds.</param>
		/// <seealso cref="FenvaVo.ControlBars.ToolbarCommandButton"></seealso>
		public override void OnDraw (Graphics grph, Rectangle bounds)
		{
			StringFormat stringFormat;
			SolidBrush textBrush;
			

			// Draw toolbar mode:
			if (ButtonMode == ToolBarButtonMode.Toolbar)
			{
				base.OnDraw (grph, bounds);
				return;
			}

			CommandObjectParams commandObjectParams = new CommandObjectParams (m_ignoreLargeIconsMode
				, VisualManager.GetInstance().VisualData.GetTextHeight());

			Size size = GlobalVisualSettings.GetButtonSize (commandObjectParams);

			// Calculate the image bounds:
			Rectangle imageBounds = bounds;
			// The check box takes a button-sized slot at the start along the layout direction, and
			// the label gets the rest. For example, width 100 with size.Width 22 gives the box
			// 0–22 and the text 22–100.
			if (IsHorizontal)
			{
                imageBounds.Width = size.Width;
			}
			else
			{
				imageBounds.Height = size.Height;
			}

			m_displayedImageRect = imageBounds;

			DrawButtonDef drawButtonDef = new DrawButtonDef (grph, imageBounds, this);
			OnFillDrawButtonDef (drawButtonDef);
			// Set after OnFillDrawButtonDef, so these values win over anything it filled in.
			drawButtonDef.Pressed = this.Pressed;
			drawButtonDef.Highlighted = Highlighted;

			if (this.ParentCommandBar != null)
			{
				drawButtonDef.IsParentDialogControl = ParentCommandBar.IsDialogControl;
			}

			VisualManager.GetInstance ().OnDrawCheckBox (drawButtonDef);

			// Draw label:
			Color textColor = VisualManager.GetInstance().GetToolbarButtonTextColor (drawButtonDef);

			if (this.ParentCommandBar != null && this.ParentCommandBar.IsQAT())
			{
				Color clrOveride = VisualManager.GetInstance().GetQATButtonTextColor (drawButtonDef, ParentCommandBar.IsAboveRibbon 
					(), ParentCommandBar.IsPopupQAT () );
				// The QAT color applies only when it is not empty.
				if (!clrOveride.IsEmpty)
				{
					textColor = clrOveride;
				}
			}

			// textBrush aliases the same brush so the vertical branch can use it. Both the brush
			// and the format are disposed on leaving the block.
			using (SolidBrush brush = textBrush = new SolidBrush(textColor))
            using (stringFormat = new StringFormat(StringFormatFlags.NoWrap))
			{
				Rectangle textBounds = bounds;

				if (IsHorizontal)
				{		
					textBounds.X += size.Width;
					textBounds.Width -= size.Width;

                    // Glass text is used only for a QAT above the ribbon when DWM captions are
                    // supported.
                    if (VisualManager.GetInstance().IsDWMCaptionSupported() &&
                        this.ParentCommandBar != null && 
                        this.ParentCommandBar.IsQAT() && this.ParentCommandBar.IsAboveRibbon())
                    {
						Color glassTextColor = Color.Black;
						if (!Enabled)
						{
							glassTextColor = textColor;
						}

						bool isWin7 = true;

						// When the form is maximized, this overrides the disabled color: black on
						// Windows 7, otherwise white with isWin7 false.
						if (CmdBarManager != null &&
							CmdBarManager.ParentForm != null &&
							CmdBarManager.ParentForm.WindowState == FormWindowState.Maximized)
						{
							if (GlobalSettings.IsWindows7)
							{
								glassTextColor = Color.Black;
							}
							else
							{
								glassTextColor = Color.White;
								isWin7 = false;
							}
						}

                        Font font = VisualManager.GetInstance().VisualData.FontRegular;
                        
						GlobalUtils.DrawGlassText(grph, this.Text, font, textBounds, 
							glassTextColor, 
							(int)(DrawTextFlags.DT_END_ELLIPSIS | DrawTextFlags.DT_LEFT| DrawTextFlags.DT_SINGLELINE | DrawTextFlags.DT_VCENTER),
							isWin7);
                    }
                    else
                    {
						// PreserveGraphicsClipping keeps the text inside the clip region already
						// set on grph.
						TextRenderer.DrawText (
							grph, Text, VisualManager.GetInstance().VisualData.FontRegular, 
							textBounds, textColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis |
							TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
                        
                    }
				}
				else
				{
					
					textBounds.Y += size.Height;
					textBounds.Height -= size.Height;

					// The text is drawn rotated below the box. HotkeyPrefix.Hide removes '&'
					// markers without underlining.
					stringFormat.FormatFlags |= StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
					stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;

					RectangleF textBounding = textBounds;	
					grph.DrawString (
						Text, VisualManager.GetInstance().VisualData.FontVert, 
						textBrush, textBounding, stringFormat);
				}

				if (DesignMode)
				{
					Rectangle buttonBounds = Bounds;
					base.OnDrawDesign (grph, buttonBounds);
				}
			}
		}

		/// <summary>
		/// Calculates the toolbar size object given the predefined size.
		/// </summary>
		/// <param name="defaultSize">Default toolbar size.</param>
		///	<returns>New size.</returns>
		public override Size OnCalculateSize (Size defaultSize)
		{
			if (ButtonMode == ToolBarButtonMode.Toolbar)
			{
				return base.OnCalculateSize (defaultSize);
			}

			Size res = new Size();

			CommandObjectParams commandObjectParams = new CommandObjectParams (SmartMode, false, VisualManager.GetInstance().VisualData.GetTextHeight());
			commandObjectParams.IgnoreLargeIconsMode = m_ignoreLargeIconsMode;

			Size size, totalSize, textSize, imageSize, imageSizeSmall;

			size = GlobalVisualSettings.GetButtonSize (commandObjectParams);
			imageSize = GlobalVisualSettings.GetImageSize (commandObjectParams);
			textSize = GetTextSize ();
			commandObjectParams.CurrentImageSize = imageSize;
			imageSizeSmall = GlobalVisualSettings.GetImageSize (commandObjectParams);

			if (IsHorizontal)
			{
				// The width is text plus size.Height, and the height is the largest of the three.
				// For example, text 60x15, button 22x22 and image 16x16 give 82x22. Vertically the
				// same inputs give 60x37.
				totalSize = new Size (textSize.Width + size.Height, 
					Math.Max (size.Height, Math.Max (textSize.Height, imageSizeSmall.Height)));
				res = totalSize;
			}
			else
			{
				totalSize = new Size (Math.Max (size.Width, Math.Max (textSize.Width, imageSizeSmall.Width)), 
					textSize.Height + size.Width);
				res = totalSize;
			}

			GC.KeepAlive (this);
			return res;
		}

		/// <summary>
		/// Handles the WM_MOUSEUP message.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		/// <returns>
		///	<b>true</b> to halt mouse handling.
		/// </returns>
		public override bool OnMouseUp (MouseEventArgs e)
		{
			// Only an enabled left click outside design mode passes this button to the manager's
			// SyncCommandObjects. The method always returns false, so mouse handling continues.
			if (e.Button == MouseButtons.Left && Enabled && !GlobalSettings.DesignMode)
			{
				CommandBar parentCommandBar = m_parentCommandBar;
	
				if (parentCommandBar != null)
				{
					ICommBarMgrUI commBarMgrUI = parentCommandBar.ParentCommandBarManager;

					if (commBarMgrUI != null)
					{
						m_parentCommandBar.ParentCommandBarManager.SyncCommandObjects (this);
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Re-sets the state of the object taking as the base some other object.
        /// </summary>
        /// <param name="source">Object to synchronize this with.</param>
        public override void SyncronizeWith(ISupportCmdUI source)
        {
            ToolbarButton sourceButton = source as ToolbarButton;

            // Only Checked is copied, and only from a ToolbarButton source. Other sources leave
            // this button unchanged.
            if (sourceButton != null)
            {
                this.Checked = sourceButton.Checked;
            }

            GC.KeepAlive(this);
        }

		/// <summary>
		/// Gets the rectangle for the command, belonging to the Key Tip panel.
		/// </summary>
		/// <param name="keyTipPanelSize">The Key Tip panel size.</param>
		/// <returns>Rectangle for the command.</returns>
		public override Rectangle GetKeyTipRect (Size keyTipPanelSize)
		{
			// Without a parent bar there is no key tip position, so an empty rectangle is
			// returned.
			if (ParentCommandBar == null)
			{
				return Rectangle.Empty;
			}

			return ParentCommandBar.GetKeyTipRect (this, keyTipPanelSize, true);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the object and, optionally, releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
                    // There is nothing of its own to release. The base dispose runs in finally.
                    base.Dispose(true);
				}
			}
			else
			{
				base.Dispose (false);
			}
		}

	}	
}
