/*
 * A toolbar button for TasksPaneToolBar that draws a recolorable image, or its text when it has
 * none. Its ID gives it special roles: IDs 1 and 2 become history buttons with a drop-down arrow
 * area when the parent pane enables history menu buttons, and ID 4 shows the active page's title
 * as its text. The image setter stores a clone with TransparentColor applied, and a gray disabled
 * copy is rebuilt from that clone on each read of DisabledImage. OnCalculateSize gives the size
 * the toolbar uses during layout before it sets Bounds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.TasksPane;

[ToolboxItem(false)]
[DesignTimeVisible(false)]
public class TasksPaneToolbarButton : CommandButton
{
    //===========================================================================
    ///  Data elements
    //===========================================================================
    private int m_id;
    /// <summary>
    /// Owning toolbar, set through ParentCommandBar; it is the path to the parent pane and its
    /// visual manager.
    /// </summary>
    private TasksPaneToolBar m_toolbar;
    private Bitmap m_hiColorImage;
    private Bitmap m_disabledImage;
    private Color m_transparentColor;
    private bool m_canStretch;
    private bool m_hasPopup;
    private bool m_bIsHistoryMode;
    private Rectangle m_rectArrow;
    private object m_tag;

    //===========================================================================
    ///  Construction Destruction
    //===========================================================================
    public TasksPaneToolbarButton()
    {
        // If initialization throws, the partly built button is disposed in finally.
        var bOk = false;
        try
        {
            m_canStretch = false; //no strecth by default
            m_hasPopup = false; //pull down state is false
            m_rectArrow = Rectangle.Empty;
            bOk = true;
        }
        finally
        {
            if (!bOk)
                Dispose(true);
        }
    }

    public TasksPaneToolBar ParentCommandBar
    {
        get => m_toolbar;
        set => m_toolbar = value;
    }

    //===========================================================================
    ///  Can stretch property
    //===========================================================================
    public bool CanStretch
    {
        get => m_canStretch;
        set => m_canStretch = value;
    }

    public object Tag
    {
        get => m_tag;
        set => m_tag = value;
    }

    public Rectangle ArrowClickArea
    {
        get
        {
            // The arrow area is the part of Bounds to the right of the first 23 pixels: a button
            // at x = 10 that is 43 wide gives an area at x = 33 that is 20 wide. Outside history
            // mode the area is empty.
            if (!IsHistoryMode)
                return Rectangle.Empty;

            Rectangle rect = Bounds;
            rect.Width -= 23;
            rect.X += 23;
            GC.KeepAlive(this);
            return rect;
        }
    }

    public bool IsHistoryMode
    {
        get
        {
            // Only IDs 1 and 2 can be history buttons, and only when the toolbar's parent is a
            // TasksPaneControl with HistoryMenuButtons set.
            if (ID != 1 && ID != 2)
                return false;

            if (ParentCommandBar == null)
                return false;

            if (ParentCommandBar.Parent is TasksPaneControl control)
            {
                var isMode = control.HistoryMenuButtons;
                GC.KeepAlive(this);
                return isMode;
            }

            GC.KeepAlive(this);
            return false;
        }
    }

    //===========================================================================
    ///  Has Popup property
    //===========================================================================
    public bool HasPopup
    {
        get => m_hasPopup;
        set => m_hasPopup = value;
    }

    //High color image
    [Category("FenvaVo - Images")]
    public virtual Bitmap HiColorImage
    {
        get => m_hiColorImage;
        set
        {
            // A different bitmap disposes the old stored copy and stores a clone of the new one,
            // so the transparent color is applied to the clone and not to the caller's bitmap;
            // assigning null only clears the stored copy.
            Bitmap bitmap = m_hiColorImage;
            if (value != bitmap)
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                    m_hiColorImage = null;
                }

                if (value != null)
                {
                    if (value.Clone() is Bitmap bitmap2)
                    {
                        m_hiColorImage = bitmap2;
                        MakeTransparentImage(bitmap2);
                    }
                }
            }
        }
    }

    //Transparent color
    [Category("FenvaVo - Images")]
    public virtual Color TransparentColor
    {
        get => m_transparentColor;
        set
        {
            // A changed color is applied straight to the stored clone.
            if (value != m_transparentColor)
            {
                m_transparentColor = value;
                MakeTransparentImage(m_hiColorImage);
            }
        }
    }

    public Image DisplayImage => HiColorImage;

    public Image DisabledImage
    {
        get
        {
            // The gray copy is rebuilt from the current image on every read, replacing the
            // previous one; with no image the previous copy, or null, is returned.
            PrepareDisabledImage(HiColorImage);
            return m_disabledImage;
        }
    }

    public override string Text
    {
        get
        {
            // Only the button with ID 4 replaces its text, showing the Text of the pane's active
            // page; otherwise, or when no page is active, the base text is used.
            if (ID != 4)
                return base.Text;

            if (ParentCommandBar != null && ParentCommandBar.Parent != null)
            {
                if (ParentCommandBar.Parent is TasksPaneControl control && control.TasksActivePage != null)
                {
                    var pageTitle = control.TasksActivePage.Text;
                    GC.KeepAlive(this);
                    return pageTitle;
                }
            }

            GC.KeepAlive(this);
            return base.Text;
        }
    }

    public void MakeTransparentImage(Bitmap image)
    {
        // Does nothing for a null image or when TransparentColor is Color.Empty.
        if (image != null)
            if (m_transparentColor != Color.Empty)
                image.MakeTransparent(m_transparentColor);

        GC.KeepAlive(this);
    }

    protected VisualManager GetVisualManager()
    {
        if (ParentCommandBar != null)
        {
            var manager = ParentCommandBar.GetVisualManager();
            GC.KeepAlive(this);
            return manager;
        }

        var visualManager = VisualManager.GetInstance();
        GC.KeepAlive(this);
        return visualManager;
    }

    //===========================================================================
    ///  Create default disabled image
    //===========================================================================
    protected void PrepareDisabledImage(Bitmap srcImage)
    {
        if (srcImage != null)
        {
            // The previous disabled copy is disposed before it is replaced. The gray level and
            // colors come from the visual manager.
            var crBackColor = GetVisualManager().GetToolbarDisabledColor();
            m_disabledImage?.Dispose();
            m_disabledImage = DrawManager.CreateDisabledImage(
                srcImage,
                GetVisualManager().GetGrayPercentage(),
                m_transparentColor,
                false,
                crBackColor,
                GetVisualManager().VisualData
                .ClrBtnHilite);
            GC.KeepAlive(this);
        }
    }

    //===========================================================================
    ///  Draws the button in its own Bounds (the toolbar hands every button its whole client
    ///  rectangle): background and border, then its image (gray when disabled) or, without one, its
    ///  text (the title button shows the active page's title), and the history drop-down arrow.
    //===========================================================================
    public override void OnDraw(Graphics graphics, Rectangle rectDest)
    {
        Rectangle rect = Bounds;
        base.OnDraw(graphics, rect);
        // Separators and hidden or invisible buttons get only the base drawing.
        if (!Visible || Hidden || IsSeparator)
            return;

        Image image = Enabled ? DisplayImage : DisabledImage;
        if (image != null)
        {
            // The image sits 5 pixels in from the left and is centered vertically: a 16-pixel
            // image in a 24-pixel-high button starts 4 pixels below the top.
            graphics.DrawImage(image, rect.Left + 5, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);
        }
        else if (ParentCommandBar != null)
        {
            DrawButtonDef vd = new(graphics, rect, this) { Highlighted = Highlighted, Pressed = Pressed, IsDisabled = !Enabled };
            // Text is drawn only when there is a toolbar to supply the font. It is inset 4 pixels
            // on each side and drawn on a single line, ending in an ellipsis if it does not fit.
            Rectangle rectText = Rectangle.Inflate(rect, -4, 0);
            TextRenderer.DrawText(graphics, Text, ParentCommandBar.Font, rectText, GetVisualManager().GetToolbarButtonTextColor(vd),
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }

        Rectangle arrow = ArrowClickArea;
        if (!arrow.IsEmpty)
        {
            // The down arrow is centered in the arrow area, black when enabled and gray when
            // disabled.
            Size size = InternalImages.GetSize(true);
            Point pt = new(arrow.Left + (arrow.Width - size.Width) / 2, arrow.Top + (arrow.Height - size.Height) / 2);
            InternalImages.Draw(graphics, IMAGES_IDS.IdArrowDown, pt, Enabled ? IMAGE_STATE.ImageBlack : IMAGE_STATE.ImageGray, true);
        }

        GC.KeepAlive(this);
    }

    //===========================================================================
    ///  Compute Button Size
    //===========================================================================
    public override Size OnCalculateSize(Size sizeDefault)
    {
        if (IsSeparator)
        {
            // A separator is the visual manager's separator width plus 2, by 28 high.
            Size returnValue = new(GetVisualManager().GetSeparatorWidth(false) + 2, 28);
            GC.KeepAlive(this);
            return returnValue;
        }

        Image image = DisplayImage;
        if (image != null)
        {
            if (IsHistoryMode)
            {
                // History buttons get 10 more pixels of width than plain image buttons to fit the
                // arrow: a 16x16 image gives 36x29 here and 26x29 otherwise.
                Size historySize = new(image.Size.Width + 20, image.Size.Height + 13);
                GC.KeepAlive(this);
                return historySize;
            }

            Size returnValue = new(image.Size.Width + 10, image.Size.Height + 13);
            GC.KeepAlive(this);
            return returnValue;
        }

        // A button without an image gets a fixed 25x28; the toolbar then forces the height to its
        // row height.
        Size defaultSize = new(25, 28);
        GC.KeepAlive(this);
        return defaultSize;
    }
}
