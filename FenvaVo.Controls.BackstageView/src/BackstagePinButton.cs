/*
 * A command button for a backstage recent-documents list, hidden from the designer and split into
 * a wide content area and a narrow pin strip at its right edge. Its text, description and pinned
 * state come from a BackstageRecentDocumentDef, and toggling PinOn writes back to that document
 * and asks the parent BackstagePinPanel to reposition and repaint the button. OnDraw paints both
 * areas through the VisualManager singleton and lays out image, title and description from left to
 * right. Where the button has no image of its own, it uses the parent panel's images.
 */
namespace FenvaVo.Controls.BackstageView
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms.Design;

	using FenvaVo.Controls.Shared;
	using FenvaVo.Visualization;
	using FenvaVo.Shared;


#region BackstagePinButtonDesigner
	public class BackstagePinButtonDesigner : ComponentDesigner
	{
		public BackstagePinButtonDesigner()
		{
		}

		/// <summary>
		/// Runs after the base filter, so its removals are final: the eight listed names drop out
		/// of this component's property list in the designer.
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties (properties);

			ClearProperty(properties, "Checked");
			ClearProperty(properties, "Enabled");
			ClearProperty(properties, "IsHorizontal");
			ClearProperty(properties, "IsSeparator");
            ClearProperty(properties, "ShowImage");
            ClearProperty(properties, "ShowText");
            ClearProperty(properties, "Pressed");
            ClearProperty(properties, "Wrap");
		}

		/// <summary>
		/// Removal is guarded by Contains, so names absent from the dictionary are skipped
		/// silently.
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}
	}
#endregion BackstagePinButtonDesigner

#region BackstagePinButton
	[Designer(typeof(BackstagePinButtonDesigner))]
    [System.ComponentModel.ToolboxItem(false)]
	[System.ComponentModel.DesignTimeVisible(false)]
    public class BackstagePinButton : CommandButton
	{
        /// <summary>
        /// These layout constants are static and public, so changing one alters every pin button
        /// drawn afterwards. ContentPadding is the left inset of the image and the top inset of the
        /// title, ImageMargin is the gap after the image, and TextVertOffset is the extra gap
        /// before the description.
        /// </summary>
        public static int ContentPadding = 5;
        public static int ImageMargin = 5;
        public static int TextVertOffset = 5;

        private System.Drawing.Rectangle m_rectButton;
        private System.Drawing.Rectangle m_rectPin;
        private bool m_pinOn;
        /// <summary>
        /// Width in pixels of the pin strip cut from the right of Bounds; 21 unless changed.
        /// </summary>
        private int m_pinWidth;
        private bool m_pinPressed;
        private bool m_pinHighlighted;
        private string m_description;
        private BackstagePinPanel m_parentPanel;
        /// <summary>
        /// Record backing this button; it is null after the parameterless constructor, in which
        /// case PinOn changes are not written anywhere.
        /// </summary>
        private BackstageRecentDocumentDef m_document;

        private System.Drawing.Image m_buttonImage;
        private System.Drawing.Image m_pinOnImage;
        private System.Drawing.Image m_pinOffImage;

        /// <summary>
        /// Copies the name, description and pinned state (Enabled) from the document. If any step
        /// throws, for example on a null document, the finally block disposes the half-built button
        /// before the exception propagates.
        /// </summary>
        public BackstagePinButton(BackstageRecentDocumentDef document)
        {
            bool success = false;
            try
            {
                m_document = document;

                m_pinOn = document.Enabled;
                m_pinPressed = false;
                m_pinHighlighted = false;
                m_pinWidth = 21;
                this.Text = document.Name;
                m_description = document.Description;
                m_parentPanel = null;

                success = true;
            }
            finally
            {
                if (!success)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Starts pinned, with no document, description or parent panel, and uses the same
        /// dispose-on-failure pattern as the document constructor.
        /// </summary>
        public BackstagePinButton()
        {
            bool success = false;
            try
            {
                m_pinOn = true;
                m_pinPressed = false;
                m_pinHighlighted = false;
                m_pinWidth = 21;
                m_description = null;
                m_parentPanel = null;

                success = true;
            }
            finally
            {
                if (!success)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Owning panel, if any; it supplies fallback images and receives reposition and refresh
        /// requests when PinOn changes.
        /// </summary>
        [Browsable(false)]
        public BackstagePinPanel ParentPanel
        {
            get
            {
                return m_parentPanel;
            }
            set
            {
                m_parentPanel = value;
            }
        }

        [System.ComponentModel.DefaultValue(21)]
        public int PinWidth
        {
            get
            {
                return m_pinWidth;
            }
            set
            {
                m_pinWidth = value;
            }
        }

        /// <summary>
        /// Bounds minus the pin strip, recomputed on each read. With Bounds X=0, Width=300 and
        /// PinWidth 21, it spans X 0 to 279 (Width 279).
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Rectangle ButtonRect
        {
            get
            {
                System.Drawing.Rectangle buttonBounds = this.Bounds;
                buttonBounds.Width -= PinWidth;

                return buttonBounds;
            }
        }

        /// <summary>
        /// The rightmost PinWidth pixels of Bounds at full height; in the same example it is X=279,
        /// Width=21, so the two rectangles meet without overlapping.
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Rectangle PinRect
        {
            get
            {
                System.Drawing.Rectangle pinBounds = this.Bounds;
                pinBounds.X = this.Bounds.Right - PinWidth;
                pinBounds.Width = PinWidth;

                return pinBounds;
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
            }
        }

        [Browsable(false)]
        public BackstageRecentDocumentDef RecentDocument
        {
            get
            {
                return m_document;
            }
        }

        /// <summary>
        /// Pin press and hover flags are separate from the inherited Pressed and Highlighted, which
        /// OnDraw uses for the content area; setting them does not repaint.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [Browsable(false)]
        public bool PinPressed
        {
            get
            {
                return m_pinPressed;
            }
            set
            {
                m_pinPressed = value;
            }
        }

        [Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool PinHighlighted
        {
            get
            {
                return m_pinHighlighted;
            }
            set
            {
                m_pinHighlighted = value;
            }
        }

        /// <summary>
        /// All three Display* properties resolve the same way: the button's own image first, then
        /// the parent panel's matching image, else null, in which case nothing is drawn.
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Image DisplayPinOnImage
        {
            get
            {
                if (this.PinOnImage != null)
                {
                    return this.PinOnImage;
                }

                if (m_parentPanel != null)
                {
                    return m_parentPanel.PinOnImage;
                }

                return null;
            }
        }

        [Browsable(false)]
        public System.Drawing.Image DisplayPinOffImage
        {
            get
            {
                if (this.PinOffImage != null)
                {
                    return this.PinOffImage;
                }

                if (m_parentPanel != null)
                {
                    return m_parentPanel.PinOffImage;
                }

                return null;
            }
        }

        [Browsable(false)]
        public System.Drawing.Image DisplayButtonImage
        {
            get
            {
                if (this.ButtonImage != null)
                {
                    return ButtonImage;
                }

                if (m_parentPanel != null)
                {
                    return m_parentPanel.ButtonImage;
                }

                return null;
            }
        }

        public System.Drawing.Image ButtonImage
        {
            get
            {
                return m_buttonImage;
            }
            set
            {
                m_buttonImage = value;
            }
        }

        public System.Drawing.Image PinOnImage
        {
            get
            {
                return m_pinOnImage;
            }
            set
            {
                m_pinOnImage = value;
            }
        }

        public System.Drawing.Image PinOffImage
        {
            get
            {
                return m_pinOffImage;
            }
            set
            {
                m_pinOffImage = value;
            }
        }

        /// <summary>
        /// Besides storing the flag, it mirrors it into the document's Enabled. When a parent panel
        /// is set, it calls AdjustPinPos for this button before Refresh, so the repaint happens
        /// after the adjustment.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool PinOn
        {
            get
            {
                return m_pinOn;
            }
            set
            {
                m_pinOn = value;

                if (m_document != null)
                {
                    m_document.Enabled = value;
                }

                if (m_parentPanel != null)
                {
                    m_parentPanel.AdjustPinPos(this);
                    m_parentPanel.Refresh();
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization; reading and writing
        /// behave as in the base property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Category("FenvaVo")]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Read-only and hidden from the grid and from serialization; it forwards to the base
        /// VisualState.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CommandButtonVisualState VisualState
        {
            get
            {
                return base.VisualState;
            }
        }

		/// <summary>
		/// Paints in a fixed order, so later items draw over earlier ones: content background, pin
		/// background, image, title, description, pin glyph, then the design-time selection frame.
		/// </summary>
		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
            Rectangle rectButton = rect;
            rectButton.Inflate(-1, -1);

            // The content background is drawn only while hovered or pressed, one pixel inside
            // ButtonRect; in design mode the visual manager is not called for it.
            if (this.Highlighted || this.Pressed)
            {
                Rectangle buttonRect = this.ButtonRect;
                buttonRect.Inflate(-1, -1);
                DrawButtonDef button = new DrawButtonDef(graphics, buttonRect, this);
                button.Highlighted = this.Highlighted;
                button.Pressed = this.Pressed;

                if (!GlobalSettings.DesignMode)
                {
                    VisualManager.GetInstance().OnDrawBackstagePushButton(button);
                }
            }

            // The pin background covers the full PinRect and is drawn only while the pin is
            // hovered or pressed.
            if (this.PinHighlighted || this.PinPressed)
            {
                Rectangle pinRect = this.PinRect;
                pinRect.Inflate(-1, -1);

                Rectangle pinBounds = this.PinRect;
                DrawButtonDef button = new DrawButtonDef(graphics, pinBounds, this);
                button.Highlighted = m_pinHighlighted;
                button.Pressed = m_pinPressed;

                // A pinned entry under the mouse is drawn pressed even without a click, so
                // hovering shows a sunken pin; an unpinned entry shows plain hover.
                if (this.PinOn && this.PinHighlighted && !this.PinPressed)
                {
                    button.Pressed = true;
                }
                
                if (!GlobalSettings.DesignMode)
                {
                    VisualManager.GetInstance().OnDrawBackstagePushButton(button);
                }
            }

            // Tracks the left edge of the next element relative to ButtonRect.X. With
            // ContentPadding 5 and a 16-pixel image, the title starts at 5+5+16 = 26; a title 80
            // pixels wide then moves it to 106 for the description.
            int currTextOffset = ContentPadding;

            if (DisplayButtonImage != null)
            {
                Rectangle imageRect = this.ButtonRect;
                imageRect.Size = this.DisplayButtonImage.Size;
                // X is ButtonRect.X offset by ContentPadding.
                imageRect.X = this.ButtonRect.X + ContentPadding;
                // Centred vertically: with ButtonRect.Y 0, a height of 40 and a 16-pixel image, Y
                // = 0 + 20 - 8 = 12.
                imageRect.Y = this.ButtonRect.Y + this.ButtonRect.Height / 2 - this.DisplayButtonImage.Height / 2;

                Bitmap image = (Bitmap)DisplayButtonImage;
                // MakeTransparent changes the bitmap in place, so an image shared through the
                // parent panel is changed for every button using it.
                image.MakeTransparent(Color.FromArgb(254, 254, 254));

                Point posImage = imageRect.Location;
                graphics.DrawImage(image, posImage);

                currTextOffset += ImageMargin;
                currTextOffset += DisplayButtonImage.Width;
            }

            if (Text != null)
            {
                Font fontText = VisualManager.GetInstance().VisualData.FontRegular;
                // Measured with the same regular font that draws it. The height sets the title
                // row, and the width later advances currTextOffset.
                SizeF sizText = System.Windows.Forms.TextRenderer.MeasureText(Text, VisualManager.GetInstance().VisualData.FontRegular);

                // Draw button text:
                Rectangle rectText = this.ButtonRect;
                rectText.X += currTextOffset;
                rectText.Width -= currTextOffset;
                // The title sits ContentPadding below the top of ButtonRect. It is clipped to the
                // remaining width on one line with an ellipsis, and NoPrefix keeps '&' literal.
                rectText.Y += ContentPadding;
                rectText.Height = (int)sizText.Height;

                Color colorText;

                // The colour follows the content-area state only, not the pin state.
                if (!Highlighted && !Pressed)
                {
                    colorText = VisualManager.GetInstance().GetBackstagePinButtonTextColor();
                }
                else
                {
                    colorText = VisualManager.GetInstance().GetBackstagePinHighlightedButtonTextColor();
                }

                System.Windows.Forms.TextRenderer.DrawText(graphics, Text, fontText, rectText, colorText, System.Windows.Forms.TextFormatFlags.NoPrefix | 
                    System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.SingleLine );

                currTextOffset += (int)sizText.Width;
            }


            // The description is drawn only when a title exists too, and its row starts right of
            // the title's measured width.
            if (Description != null)
            {
                SizeF sizeDescription = new SizeF(0, 0);

                if (Text != null)
                {
                    Font fontDescription = VisualManager.GetInstance().VisualData.FontRegular;

                    Color colorText;

                    if (!Highlighted && !Pressed)
                    {
                        colorText = VisualManager.GetInstance().GetBackstageDescriptionColor();
                    }
                    else
                    {
                        colorText = VisualManager.GetInstance().GetBackstagePinHighlightedButtonDescriptionColor();
                    }

                    sizeDescription = System.Windows.Forms.TextRenderer.MeasureText(Text, VisualManager.GetInstance().VisualData.FontRegular);

                    // Draw button description:
                    Rectangle rectDescription = this.ButtonRect;
                    rectDescription.X += currTextOffset;
                    rectDescription.Width -= currTextOffset;
                    // Its top is ButtonRect.Y plus the measured title height plus TextVertOffset
                    // plus ContentPadding. With ButtonRect.Y 0, a 15-pixel title and both
                    // constants at 5, it starts at Y 25 and is 15 pixels tall.
                    rectDescription.Y += (int)sizeDescription.Height;

                    int currDescVertOff = TextVertOffset + rectDescription.Y;

                    rectDescription.Y = ContentPadding + currDescVertOff;
                    rectDescription.Height = (int)sizeDescription.Height;

                    System.Windows.Forms.TextRenderer.DrawText(graphics, Description, fontDescription, rectDescription, colorText, System.Windows.Forms.TextFormatFlags.NoPrefix |
                        System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.SingleLine);
                }
            }

            // Draw the pin:
            Image pinImage;

            // The pin glyph follows PinOn, not the hover or press flags. It is centred in PinRect:
            // a 21x40 strip and a 16x16 image place it at offset (2, 12).
            if (m_pinOn)
            {
                pinImage = this.DisplayPinOnImage;
            }
            else
            {
                pinImage = this.DisplayPinOffImage;
            }

            if (pinImage != null)
            {
                Point posPin = PinRect.Location;

                posPin.Y += (PinRect.Height / 2 - pinImage.Height / 2);
                posPin.X += (PinRect.Width / 2 - pinImage.Width / 2);

                Bitmap bmpPin = (Bitmap)pinImage;
                bmpPin.MakeTransparent(Color.FromArgb(254, 254, 254));
                graphics.DrawImage(bmpPin, posPin);
            }

            // At design time a selected button gets a selection frame around its whole Bounds, pin
            // strip included; if no selection service is found, the frame is skipped.
            if (GlobalSettings.DesignMode)
            {
                ISelectionService selSrv = GetService(typeof(ISelectionService)) as ISelectionService;

                if (selSrv != null && selSrv.GetComponentSelected(this))
                {
                    Rectangle rectBounds = this.Bounds;
                    VisualizationDefBase selectVisualization = new VisualizationDefBase(graphics, rectBounds, this);
                    VisualManager.GetInstance().OnDrawDesignSelection(selectVisualization);
                }
            }
		}

        /// <summary>
        /// Follows the ShouldSerialize&lt;Property&gt; convention, so the designer never writes a
        /// Mode value into generated code.
        /// </summary>
        public bool ShouldSerializeMode()
        {
            return false;
        }
	}
#endregion BackstagePinButton
}
