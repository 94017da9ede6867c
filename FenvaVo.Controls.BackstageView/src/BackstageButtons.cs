/*
 * A Windows Forms backstage button that paints itself in one of two layouts: Default puts a large
 * image over wrapped text, and LongButton puts the image at the left with one line of text and an
 * optional description. Mouse and focus events set the highlighted, selected and pressed flags
 * that the painted background reflects. A completed click can first exit backstage mode through
 * the static RibbonControl and then raise ExecuteCommand through the handler list. The button can
 * also make a 16x16 BackstageQATButton that points back to it. A designer hides some properties
 * and locks a mini panel's command button in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.ControlBars;
using FenvaVo.Visualization;
using FenvaVo.Controls;

namespace FenvaVo.Controls.BackstageView
{
    [ToolboxBitmap(typeof(BackstageButton))]
	[System.ComponentModel.DefaultEventAttribute("ExecuteCommand")]
    [Description("Raises an event when user clicks it, supports backstage theme painting.")]
    [Designer(typeof(BackstageButtonDesigner))]
    public class BackstageButton : System.Windows.Forms.Control
    {	
        #region constants
		/// <summary>
		/// Static offsets are shared by every button, so changing one moves the layout of all of
		/// them. VertTextOffset is the gap below the image half in Default mode, HorzTextOffset is
		/// the gap after the image in LongButton mode, and VertDescriptionOffset pushes the
		/// description area down.
		/// </summary>
		public static int VertTextOffset = 5;
		public static int HorzTextOffset = 5;
        public static int VertDescriptionOffset = 7;
		#endregion

        #region members
        private string m_description;
        private Bitmap m_imageLarge;
        private Bitmap m_qatImage;
        private ContentAlignment m_imageAlign;
        private ContentAlignment m_textAlign;
        private Color m_transparentColor;
        private ButtonMode m_buttonMode;
        private bool m_selected;
        private bool m_highlighted;
        private bool m_pressed;
        private bool m_showDescription;
        private int m_id;
        private ToolbarButton m_button;
        /// <summary>
        /// Holds the ExecuteCommand delegates under the string key "ExecuteCommand". It is created
        /// in the constructor, so subscribing works as soon as the button exists.
        /// </summary>
        public System.ComponentModel.EventHandlerList m_handlers;
        #endregion

        #region initialization
        /// <summary>
        /// Custom accessors keep subscribers in m_handlers instead of a field, and EventHandlerList
        /// combines several subscribers under the one key.
        /// </summary>
        public event BackstageItemClickHandler ExecuteCommand
        {
            add
            {
                m_handlers.AddHandler("ExecuteCommand", value);
            }
            remove
            {
                m_handlers.RemoveHandler("ExecuteCommand", value);
            }
        }

        /// <summary>
        /// The lookup returns null when nobody has subscribed, which makes raising with no
        /// subscribers a no-op; otherwise the combined delegate runs synchronously in subscription
        /// order.
        /// </summary>
        public void raise_ExecuteCommand(object sender, BackstageItemClickEventArgs args)
        {
            BackstageItemClickHandler handler = (BackstageItemClickHandler)m_handlers["ExecuteCommand"];
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// The Fuchsia transparent color, ID of -1 and Default mode match the defaults checked by
        /// the ShouldSerialize methods and DefaultValue attributes. If any step throws, the
        /// half-built control is disposed and the exception is rethrown.
        /// </summary>
        public BackstageButton()
        {
            try
            {
                m_id = -1;
                m_handlers = new System.ComponentModel.EventHandlerList();
                m_imageLarge = null;
                m_qatImage = null;
                m_transparentColor = Color.Fuchsia;
                m_buttonMode = ButtonMode.Default;
                m_highlighted = false;
                m_pressed = false;
                m_selected = false;
                m_description = null;
                CanAddToCustomizeList = true;

                // The bottom padding is larger than the others, and the padding shapes ClinetArea;
                // for example, an 86x81 button leaves a 76x68 drawing area.
                this.Padding = new Padding(5, 5, 5, 8);
                this.m_showDescription = true;

                CloseBackstageOnClick = true;
            }
            catch
            {
                (this as Component).Dispose();
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// One static reference serves all buttons. When it is null, a click still raises
        /// ExecuteCommand but does not leave backstage mode.
        /// </summary>
        public static CommandBar RibbonControl = null;
        #endregion

        #region mode
        /// <summary>
        /// In design mode a mode change also snaps the size to a preset (86x81 for Default, 290x45
        /// for LongButton), and the setter repaints in every case.
        /// </summary>
        [DefaultValue(ButtonMode.Default)]
        public virtual ButtonMode Mode
        {
            get
            {
                return m_buttonMode;
            }
            set
            {
                m_buttonMode = value;
                if (GlobalSettings.DesignMode)
                {
                    if (value == ButtonMode.Default)
                        this.Size = new Size(86, 81);
                    else
                        this.Size = new Size(290, 45);
                }
                this.Refresh();
            }
        }
        #endregion

        #region id
        /// <summary>
        /// The ID is copied into the QAT button and read live through the event args, and -1 means
        /// no ID has been set.
        /// </summary>
        [DefaultValue(-1)]
        public int ID
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }
        #endregion

        #region description
        /// <summary>
        /// The description is painted only in LongButton mode, and only when ShowDescription is
        /// true and Text is not null.
        /// </summary>
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
                Refresh();
            }
        }
        #endregion

        #region images
        /// <summary>
        /// Transparency is applied here only in design mode, and Bitmap.MakeTransparent changes the
        /// assigned bitmap itself. At run time the image is stored without repainting.
        /// </summary>
        [Category("FenvaVo - Images")]
        public Bitmap LargeImage
        {
            get
            {
                return m_imageLarge;
            }
            set
            {
                m_imageLarge = value;
                if (DesignMode)
                {
                    if (m_imageLarge != null && m_transparentColor != Color.Empty)
                        this.MakeTransparentImage(m_imageLarge);
                    this.Refresh();
                }
            }
        }

        [Category("FenvaVo - Images")]
        public Bitmap QATImage
        {
            get
            {
                return m_qatImage;
            }
            set
            {
                m_qatImage = value;
                if (DesignMode)
                {
                    if (m_qatImage != null && m_transparentColor != Color.Empty)
                        this.MakeTransparentImage(m_qatImage);
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// When the color actually changes, it is reapplied to both images, and null images are
        /// skipped inside MakeTransparentImage. Pixels already cleared with an earlier color stay
        /// transparent.
        /// </summary>
        [Category("FenvaVo - Images")]
        public virtual Color TransparentColor
        {
            get
            {
                return m_transparentColor;
            }
            set
            {
                if (value != m_transparentColor)
                {
                    m_transparentColor = value;

                    MakeTransparentImage(m_imageLarge);
                    MakeTransparentImage(m_qatImage);

                    if (DesignMode)
                        Refresh();
                }
            }
        }
        #endregion

        #region state
        /// <summary>
        /// These state setters only store the flag and do not repaint; FillButtonBackgraund reads
        /// the flags on the next paint.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsHighlighted
        {
            set
            {
                if (value != m_highlighted)
                {
                    m_highlighted = value;
                }
            }
            get
            {
                return this.m_highlighted;
            }
        }

        [Category("FenvaVo")]
        [DefaultValue(true)]
        [Description("Button can be added to QAT customize list in Ribbon application.")]
        public virtual bool CanAddToCustomizeList
        {
            get; set;
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsSelected
        {
            set
            {
                if (value != m_selected)
                {
                    m_selected = value;
                }
            }
            get
            {
                return this.m_selected;
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsPressed
        {
            set
            {
                if (value != m_pressed)
                {
                    m_pressed = value;
                }
            }
            get
            {
                return this.m_pressed;
            }
        }
        #endregion

        #region show description
        [DefaultValue(true)]
        public bool ShowDescription
        {
            get
            {
                return m_showDescription;
            }
            set
            {
                if (value != m_showDescription)
                {
                    m_showDescription = value;
                    this.Refresh();
                }
            }
        }
        #endregion

        #region close backstage on click
        /// <summary>
        /// OnMouseUp reads this flag. It has effect only when IsMenuButton is false and
        /// RibbonControl is set.
        /// </summary>
        [DefaultValue(true)]
        public bool CloseBackstageOnClick
        {
            get; set;
        }
        #endregion

        #region clinet area
        /// <summary>
        /// The client rectangle shrunk by Padding on every side. With a 290x45 button and padding
        /// (5,5,5,8), it gives X=5, Y=5, width 280 and height 32.
        /// </summary>
        [Browsable(false)]
        public virtual Rectangle ClinetArea
        {
            get
            {
                Rectangle rect = this.ClientRectangle;

                rect.X += this.Padding.Left;
                rect.Y += this.Padding.Top;
                rect.Width -= (this.Padding.Left + this.Padding.Right);
                rect.Height -= (this.Padding.Top + this.Padding.Bottom);
                return (rect);
            }
        }
        #endregion

        #region menu button
        /// <summary>
        /// Derived classes can return true so that a click no longer exits backstage mode.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsMenuButton
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region control events
        /// <summary>
        /// The styles are set once the control is created, so painting goes entirely through
        /// OnPaint with double buffering.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// The background is painted first so that the image and text draw over it. The text color
        /// becomes the grayed color when the control is disabled.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            FillButtonBackgraund(e.Graphics);

            Rectangle rect = this.ClinetArea;

            Color clrText = VisualManager.GetInstance().GetBackstageButtonTextColor();
            if (!Enabled)
            {
                clrText = VisualManager.GetInstance().VisualData.ClrGrayedText;
            }

            // In design mode, Enabled is read through the component's property descriptor, so the
            // value the designer reports decides whether the text is grayed.
            if (GlobalSettings.DesignMode)
            {
                if (!(bool)TypeDescriptor.GetProperties(this)["Enabled"].GetValue(this))
                {
                    clrText = VisualManager.GetInstance().VisualData.ClrGrayedText;
                }
            }

            // In Default layout, the top half of ClinetArea holds the image, bottom-aligned and
            // centered horizontally. For a 76x68 area at (5,5) with a 32x32 image, rectLarge is 34
            // high, dx = 38 - 16 = 22, and the image is drawn at (27,7).
            if(Mode == ButtonMode.Default)
            {
                Rectangle rectLarge = this.ClinetArea;
                rectLarge.Height = this.ClinetArea.Height / 2;

                Bitmap bmp = m_imageLarge;
                if (bmp != null)
                {
                    Rectangle rectImage = rectLarge;
                    rectImage.Height = Math.Min(rectLarge.Height, bmp.Height);
                    rectImage.Width = Math.Min(rectLarge.Width, m_imageLarge.Width);

                    int xOffset = rectImage.Width / 2;
                    int dx = rectLarge.Width / 2 - xOffset;

                    rectImage.X = rectImage.X + dx;
                    rectImage.Y = rectLarge.Bottom - rectImage.Height;

                    Point ptImageOffset = rectImage.Location;
                    // The image is drawn at its own size from that point, so the clamped sizes
                    // only affect where it is placed.
                    e.Graphics.DrawImage(m_imageLarge, ptImageOffset);
                }

                if (Text != null)
                {
                    // The text starts VertTextOffset below the image half, and its height is half
                    // the area minus that offset. With the 68-high area, that gives Y=44 and
                    // height 29, and the text is word-wrapped and ellipsized within it.
                    Rectangle rectTextLarge = this.ClinetArea;
                    rectTextLarge.Y = rectLarge.Bottom + VertTextOffset;

                    int h = rectTextLarge.Height / 2;
                    rectTextLarge.Height = h - VertTextOffset;

                    TextRenderer.DrawText(e.Graphics, Text, this.Font, rectTextLarge,
                        clrText,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
                }
            }
            else if (Mode == ButtonMode.LongButton)
            {
                // In LongButton layout, the image is scaled into a rectangle no wider than a third
                // of the area and no taller than it, then centered vertically. A 32x32 image in a
                // 280x32 area stays 32x32 with yOffset 0, and the text moves right by 32+5=37.
                int textXOffset = 0;

                if (m_imageLarge != null)
                {
                    Rectangle rectImage = this.ClinetArea;
                    rectImage.Width = Math.Min(m_imageLarge.Width, this.ClinetArea.Width / 3);
                    rectImage.Height = Math.Min(m_imageLarge.Height, this.ClinetArea.Height);

                    int yOffset = (this.ClinetArea.Height / 2) - (rectImage.Height / 2);
                    rectImage.Y = rectImage.Y + yOffset;

                    e.Graphics.DrawImage(m_imageLarge, rectImage);

                    textXOffset = rectImage.Width + HorzTextOffset;
                }

                if (Text != null)
                {
                    Rectangle rectText = this.ClinetArea;
                    rectText.X = rectText.X + textXOffset;
                    rectText.Width = rectText.Width - textXOffset;

                    // With no description, the single text line is centered vertically using its
                    // measured height. Otherwise it stays at the top to leave room for the
                    // description below.
                    if (!ShowDescription)
                    {
                        SizeF textSize = e.Graphics.MeasureString(Text, Font, rectText.Width);
                        int yOffset = (this.ClinetArea.Height / 2) - ((int)textSize.Height / 2);

                        rectText.Y = rectText.Y + yOffset;
                    }

                    TextRenderer.DrawText(e.Graphics, Text, this.Font, rectText,
                        clrText,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                }

                // The description starts VertDescriptionOffset plus the measured height of one
                // line (the string "a") below the top. It is word-wrapped with an ellipsis in the
                // remaining space to the right of the image.
                if (Description != null && ShowDescription)
                {
                    SizeF descriptionTextSize = new SizeF(0, 0);
                    if (Text != null)
                    {
                        Rectangle rectDescriptionText = this.ClinetArea;
                        rectDescriptionText.X = rectDescriptionText.X + textXOffset;
                        rectDescriptionText.Width = rectDescriptionText.Width - textXOffset;

                        rectDescriptionText.Y = rectDescriptionText.Y + VertDescriptionOffset;
                        rectDescriptionText.Height = rectDescriptionText.Height - VertDescriptionOffset;

                        Color colorDescription = VisualManager.GetInstance().GetBackstageButtonDescriptionColor();
                        descriptionTextSize = e.Graphics.MeasureString("a", Font, rectDescriptionText.Width);

                        rectDescriptionText.Y = rectDescriptionText.Y + (int)descriptionTextSize.Height;
                        rectDescriptionText.Height = rectDescriptionText.Height - (int)descriptionTextSize.Height;

                        Size freeSpaceSize = rectDescriptionText.Size;
                        TextRenderer.MeasureText(Description, Font, freeSpaceSize, TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);

                        Rectangle rectDescriptionTextOut = rectDescriptionText;
                        TextRenderer.DrawText(e.Graphics, Description, Font, rectDescriptionTextOut, colorDescription,
                            TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);
                    }
                }
            }
        }

        /// <summary>
        /// Focus sets m_selected, which the background treats the same as hover highlighting.
        /// </summary>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            m_selected = true;
            Refresh();
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            m_selected = false;
            Refresh();
        }

        /// <summary>
        /// Any mouse button sets pressed, and the button takes focus so that it also shows as
        /// selected.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            Focus();
            m_pressed = true;
            Refresh();
        }

        /// <summary>
        /// The click completes only if the press is still pending. OnMouseLeave clears m_pressed,
        /// so dragging off the button before releasing cancels it. The order is repaint, then exit
        /// backstage, then raise ExecuteCommand.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if(m_pressed)
            {
                m_pressed = false;
                Refresh();

                if (CloseBackstageOnClick && !IsMenuButton)
                {
                    if (RibbonControl != null)
                    {
                        RibbonControl.ExitBackstageMode();
                    }
                }

                BackstageItemClickEventArgs args = new BackstageItemClickEventArgs(this);
                Fire_ExecuteCommand(args);
            }
        }

        /// <summary>
        /// Highlighting is set on the first move inside the button, and later moves skip the
        /// repaint.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if(!m_highlighted)
            {
                m_highlighted = true;
                Refresh();
            }        
        }

        /// <summary>
        /// Leaving the button drops both hover and press, and it repaints only if one of them was
        /// set.
        /// </summary>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            if(m_highlighted || m_pressed)
            {
                m_highlighted = false;
                m_pressed = false;
                Refresh();
            }
        }
		#endregion

        #region functions
		//drawing functions
		protected virtual void FillButtonBackgraund(Graphics graphics)
		{
			// Painting is handed to the VisualManager singleton, with the button drawn as
			// highlighted while it is hovered or focused.
			DrawButtonDef def = new DrawButtonDef(graphics, this.ClientRectangle, this);
			def.Highlighted = (m_highlighted || m_selected ? true : false);
			def.Pressed = m_pressed;
			VisualManager.GetInstance().OnDrawBackstagePushButton(def);
		}

        //qat utilites
        public virtual ToolbarButton CreateQATButton()
        {
            if (!CanAddToCustomizeList)
            {
                return null;
            }

            BackstageQATButton qatButton = new BackstageQATButton(this);
            qatButton.HashedCommand = false; //unhashed
            qatButton.ID = ID;
            qatButton.CustomImage = this.GetQATImage();
            qatButton.Text = Text;
            return qatButton;
        }

        /// <summary>
        /// QATImage is preferred over LargeImage. A 16x16 image is returned as is, and a larger or
        /// smaller one is scaled into a new 16x16 bitmap on each call; null is returned when
        /// neither image is set.
        /// </summary>
        public virtual Bitmap GetQATImage()
        {
            if (m_qatImage != null && m_qatImage.Size.Equals(new Size(16, 16)))
            {
                return m_qatImage;
            }
            else if (m_qatImage != null)
            {
                Bitmap qatImage = new Bitmap(16, 16);
                Graphics gr = Graphics.FromImage(qatImage);
                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gr.DrawImage(m_qatImage, 0, 0, 16, 16);

                return qatImage;
            }

            if (m_imageLarge != null && m_imageLarge.Size.Equals(new Size(16, 16)))
            {
                return m_imageLarge;
            }
            else if(m_imageLarge != null)
            {
                Bitmap qatImage = new Bitmap(16, 16);
                Graphics gr = Graphics.FromImage(qatImage);
                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gr.DrawImage(m_imageLarge, 0, 0, 16, 16);

                return qatImage;
            }

            return null;
        }

		//utilites
		public void MakeTransparentImage(Bitmap image)
		{
			if(image != null && m_transparentColor != Color.Empty)
			{
				image.MakeTransparent(m_transparentColor);
			}	
		}
		#endregion

        #region events
        /// <summary>
        /// All three methods end in raise_ExecuteCommand with this button as sender. This one has
        /// the handler signature, so it can be subscribed to another item's event to forward it
        /// under this button's identity.
        /// </summary>
        public void OnBackstageItemExecuteCommand(object sender, BackstageItemClickEventArgs e)
        {
            this.OnExecuteCommand(e);
        }

        public void Fire_ExecuteCommand(BackstageItemClickEventArgs e)
        {
            this.OnExecuteCommand(e);
        }

        public void OnExecuteCommand(BackstageItemClickEventArgs e)
        {
            raise_ExecuteCommand(this, e);
        }
        #endregion

        #region serialize
        /// <summary>
        /// Following the WinForms ShouldSerialize convention, the designer writes a property only
        /// when it differs from its default: Mode Default, null images, Fuchsia color and null
        /// description.
        /// </summary>
        public bool ShouldSerializeMode()
        {
            if (Mode == ButtonMode.Default)
                return false;
            else
                return true;
        }

        public bool ShouldSerializeLargeImage()
        {
            if (LargeImage == null)
                return false;
            else
                return true;
        }

        public bool ShouldSerializeQATImage()
        {
            if (QATImage == null)
                return false;
            else
                return true;
        }

        public bool ShouldSerializeTransparentColor()
        {
            if (TransparentColor == Color.Fuchsia)
                return false;
            else
                return true;
        }

        public bool ShouldSerializeDescription()
        {
            if (Description == null)
                return false;
            else
                return true;
        }
        #endregion
    }

	/// <summary>
	/// Wraps the clicked button, and ID and Text are read from it at the moment they are accessed
	/// rather than copied at creation.
	/// </summary>
	public class BackstageItemClickEventArgs : System.EventArgs
    {
        #region constructor
		public BackstageItemClickEventArgs(BackstageButton item)
		{
			this.m_Item = item;
		}
		#endregion

        #region members
        private BackstageButton m_Item;
        public BackstageButton Item
        {
            get
            {
                return m_Item;
            }
        }

        public int ID
        {
            get
            {
                return m_Item.ID;
            }
        }

        public string Text
        {
            get
            {
                return m_Item.Text;
            }
        }
		#endregion
    }

    /// <summary>
    /// A toolbar button that stands for a backstage button in the quick access toolbar;
    /// ParentButton links back to the source control.
    /// </summary>
    public class BackstageQATButton : ToolbarButton
    {
        #region members
        private BackstageButton m_backastgeButton;
        private Bitmap m_qatImage;
        #endregion

        #region constructor
        public BackstageQATButton(BackstageButton button)
        {
            try
            {
                this.m_backastgeButton = button;
            }
            catch
            {
                (this as Component).Dispose();
                throw;
            }
            finally
            {
            }
        }

        public BackstageQATButton() : base()
        {
        }
        #endregion

        public BackstageButton ParentButton
        {
            get
            {
                return m_backastgeButton;
            }
            set
            {
                m_backastgeButton = value;
            }
        }

        /// <summary>
        /// The clone gets the same ParentButton reference, so the original and the clone both point
        /// to one BackstageButton.
        /// </summary>
        public override object Clone()
        {
            BackstageQATButton clonedQATButton = base.Clone() as BackstageQATButton;
            clonedQATButton.ParentButton = this.ParentButton;

            return clonedQATButton;
        }
    }

    public class BackstageButtonDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public BackstageButtonDesigner()
        {

        }

        /// <summary>
        /// Gives a button newly placed on a design surface the visible text "New Button".
        /// </summary>
        public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            BackstageButton ctrl = Control as BackstageButton;
            if (ctrl != null)
            {
                ctrl.Text = "New Button";
            }
        }

        /// <summary>
        /// A button that is the CommandButton of its parent BackstageMiniPanel cannot be moved or
        /// resized; any other button uses the default rules.
        /// </summary>
        public override System.Windows.Forms.Design.SelectionRules SelectionRules
        {
            get
            {
                BackstageButton ctrl = Control as BackstageButton;
                if (ctrl == null)
                    return System.Windows.Forms.Design.SelectionRules.None;

                BackstageMiniPanel panel = ctrl.Parent as BackstageMiniPanel;
                if (panel != null)
                {
                    if (ctrl.Equals(panel.CommandButton))
                        return System.Windows.Forms.Design.SelectionRules.None;
                }

                return base.SelectionRules;
            }
        }

        /// <summary>
        /// Forces the arrow cursor before each message for a locked button, so no move or resize
        /// cursor appears.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if(this.SelectionRules == System.Windows.Forms.Design.SelectionRules.None)
            {
                Cursor.Current = Cursors.Arrow;
            }
            base.WndProc(ref m);
        }

        protected void ClearProperty(IDictionary properties, string propName)
        {
            if (properties.Contains(propName))
                properties.Remove(propName);
        }

        /// <summary>
        /// Removes color, background, cursor, drag and context menu properties from the designer's
        /// list, since painting uses VisualManager colors rather than these properties.
        /// </summary>
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            ClearProperty(properties, "BackColor");
            ClearProperty(properties, "BackgroundImage");
            ClearProperty(properties, "BackgroundImageLayout");
            ClearProperty(properties, "ForeColor");
            ClearProperty(properties, "AllowDrop");
            ClearProperty(properties, "ContextMenuStrip");
            ClearProperty(properties, "Cursor");            
        }
    }
}
