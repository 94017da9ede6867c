/*
 * Represents one entry in a tasks pane group as a command button. It keeps the entry's look (bold,
 * label, text colors, an icon of at most 16x16 with a color keyed out as transparent), can host an
 * embedded control on the owning page, and paints itself in OnDraw through a VisualManager. The
 * owning page is reached only through BaseGroup.BaseTaskPage. Most setters ask that page to
 * Refresh or AdjustLayout, so values set before the item belongs to a group are only stored.
 * ExecuteCommand subscribers live in an EventHandlerList under one string key, and the
 * ShouldSerialize methods tell the designer which properties differ from the defaults set in Init.
 */
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.TasksPane;

/// <summary>
/// The designer uses TaskDesigner for this class and keeps items out of the component tray;
/// ExecuteCommand is the event the designer wires by default.
/// </summary>
[Designer(typeof(TaskDesigner))]
[DesignTimeVisible(false)]
[DefaultEvent("ExecuteCommand")]
public class TaskItem : CommandButton
{
    #region Init Methods
    /// <summary>
    /// Init runs after the base constructor; if it throws, Dispose(true) releases what the base
    /// already set up before the exception propagates.
    /// </summary>
    public TaskItem()
        : base()
    {
        try
        {
            Init();
        }
        catch
        {
            Dispose(true);
            throw;
        }
    }

    /// <summary>
    /// Resets every field to its default; because it also creates a new handler list, calling it
    /// again on a live item drops all ExecuteCommand subscribers.
    /// </summary>
    public void Init()
    {
        this.m_control = null;
        this.Text = "New Task";
        // Fuchsia is the default key color; ShouldSerializeTransparentColor compares against the
        // same value.
        Color clrTransparent = Color.Fuchsia;
        this.m_transparentColor = clrTransparent;
        this.m_hiColorImage = (Bitmap?)null;
        this.m_rectBounds = new Rectangle(new Point(0, 0), new Size(0, 0));
        this.m_bVisible = true;
        this.m_bIsSeparator = false;
        this.m_bIsBold = false;
        // new Color() equals Color.Empty, which OnDraw reads as "use the theme color" and
        // ShouldSerializeColorText reads as the default.
        this.m_clrText = new Color();
        this.m_clrTextHot = new Color();
        this.Enabled = true;
        this.m_bIsLabel = false;
        // -1 marks the height as unset and matches both the DefaultValue attribute and
        // ShouldSerializeTaskHeight.
        this.m_nTaskHeight = -1;
        this.m_handlers = new();
    }
    #endregion
    #region Events
    /// <summary>
    /// Handlers are combined per key inside m_handlers, so several subscribers to "ExecuteCommand"
    /// form one multicast delegate.
    /// </summary>
    public event TaskItemClickHandler? ExecuteCommand
    {
        add
        {
            m_handlers.AddHandler("ExecuteCommand", value);
            GC.KeepAlive(this);
        }
        remove
        {
            m_handlers.RemoveHandler("ExecuteCommand", value);
            GC.KeepAlive(this);
        }
    }
    #region raise statement
    /// <summary>
    /// Fetches the combined delegate for the key; with no subscribers the lookup yields null and
    /// raising does nothing.
    /// </summary>
    public void raise_ExecuteCommand(object @object, TaskItemClickEventArgs args)
    {
        TaskItemClickHandler? eventHandler = (TaskItemClickHandler?)m_handlers["ExecuteCommand"];
        if (eventHandler != null)
        {
            eventHandler(@object, args);
        }

        GC.KeepAlive(this);
    }
    #endregion
    #endregion
    #region Properties
    [DefaultValue(false)]
    public bool IsBold
    {
        get
        {
            return m_bIsBold;
        }
        set
        {
            m_bIsBold = value;
            // Only an item attached to a page triggers a repaint; otherwise the flag is just
            // stored until the next paint.
            if (TasksPage is not null)
            {
                TasksPage.Refresh();
            }
            GC.KeepAlive(this);
        }
    }

    [DefaultValue(false)]
    public bool IsLabel
    {
        get
        {
            return m_bIsLabel;
        }
        set
        {
            m_bIsLabel = value;
            if (TasksPage is not null)
            {
                TasksPage.Refresh();
            }
            GC.KeepAlive(this);
        }
    }

    public Color ColorText
    {
        get
        {
            return m_clrText;
        }
        set
        {
            m_clrText = value;
            if (TasksPage is not null)
            {
                TasksPage.Refresh();
            }
            GC.KeepAlive(this);
        }
    }

    public Color ColorTextHot
    {
        get
        {
            return m_clrTextHot;
        }
        set
        {
            m_clrTextHot = value;
        }
    }

    /// <summary>
    /// Hosts a control in the item's place on the page; OnDraw draws nothing for an item that has
    /// one.
    /// </summary>
    public Control? EmbeddedControl
    {
        get
        {
            return m_control;
        }
        set
        {
            // The assignment is silently ignored for separators and labels, and for pane or page
            // controls, which keeps a pane from being nested inside its own items.
            if (IsSeparator == false &&
                IsLabel == false &&
                (value is TasksPaneControl) == false &&
                (value is TasksPanePage) == false)
            {
                if (m_control is not null)
                {
                    // Moving the old control to the page's top-level control takes it out of the
                    // page's Controls while keeping it on the form.
                    if (TasksPage is not null)
                        m_control.Parent = TasksPage.TopLevelControl;
                    RemoveControl(m_control);
                }

                m_control = value;

                // Assigning null only detaches the previous control; the layout is still
                // recomputed below.
                if (value is not null)
                {
                    AddControl(value);

                    // The hosted control takes the item's current rectangle; AdjustLayout below
                    // can then reposition items.
                    var bounds = Bounds;
                    m_control.Bounds = bounds;
                }

                if (TasksPage is not null)
                {
                    TasksPage.AdjustLayout();
                    TasksPage.Refresh();
                }

                GC.KeepAlive(this);
            }
        }
    }

    /// <summary>
    /// The icon that OnDraw paints; it is virtual, so a derived item can return a different image.
    /// </summary>
    [Browsable(false)]
    public virtual Image? DisplayImage
    {
        get
        {
            return HiColorImage;
        }
    }

    [Category("FenvaVo - Images")]
    public virtual Bitmap? HiColorImage
    {
        get
        {
            return m_hiColorImage;
        }
        set
        {
            // An image wider or taller than 16 pixels is rejected; 16x16 passes, 16x17 throws.
            if (value is not null)
            {
                Size size = value.Size;
                if (size.Width > 16 || size.Height > 16)
                {
                    throw new ArgumentException("Invalid size, you should have image less or equal than 16x16 ");
                }
            }

            Bitmap? currBitmap = m_hiColorImage;

            // Assigning the stored instance again skips the dispose and clone, but the page is
            // still re-laid out.
            if (!object.ReferenceEquals(value, currBitmap))
            {
                if (currBitmap is not null)
                {
                    // The stored bitmap is a private clone, so disposing it here never touches a
                    // bitmap the caller passed in.
                    currBitmap.Dispose();
                    m_hiColorImage = (Bitmap?)null;
                }

                if (value is not null)
                {
                    // The caller keeps ownership of value; only the clone has the transparent key
                    // applied.
                    Bitmap? bitmap = value.Clone() as Bitmap;
                    m_hiColorImage = bitmap;

                    MakeTransparentImage(bitmap);
                }
            }

            // Force Task Height recalculation
            if (TasksPage is not null)
            {
                TasksPage.AdjustLayout();
                TasksPage.Invalidate();
            }

            GC.KeepAlive(this);
        }
    }

    [Category("FenvaVo - Images")]
    public virtual Color TransparentColor
    {
        get
        {
            return m_transparentColor;
        }
        set
        {
            // A new key color is applied at once to the stored clone.
            if (value != m_transparentColor)
            {
                m_transparentColor = value;
                MakeTransparentImage(m_hiColorImage);
            }
        }
    }

    #endregion
    #region Control methods
    /// <summary>
    /// Records the control and, when the item is on a page, adds it to that page's Controls;
    /// without a page it is only recorded.
    /// </summary>
    public void AddControl(Control control)
    {
        m_control = control;

        TasksPage?.Controls.Add(control);

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes the control from the page when there is one and always clears the stored reference.
    /// </summary>
    public void RemoveControl(Control control)
    {
        TasksPage?.Controls.Remove(control);
        m_control = null;
    }

    #endregion
    #region Components accessors
    [Browsable(false)]
    public TasksGroup? BaseGroup
    {
        get
        {
            return m_baseGroup;
        }
        set
        {
            m_baseGroup = value;
        }
    }

    [Browsable(false)]
    public TasksPanePage? TasksPage
    {
        // Null until the item has a group and that group is attached to a page.
        get
        {
            var result = BaseGroup?.BaseTaskPage;
            GC.KeepAlive(this);
            return result;
        }
    }
    #endregion
    #region Task Height

    [DefaultValue(-1)]
    public int TaskHeight
    {
        get
        {
            return m_nTaskHeight;
        }
        set
        {
            // Changing the height re-runs the page layout so the items below move.
            m_nTaskHeight = value;
            if (TasksPage is not null)
            {
                TasksPage.AdjustLayout();
                TasksPage.Refresh();
            }
            GC.KeepAlive(this);
        }
    }
    #endregion
    #region Text Properties
    [Description("TaskItem's Caption Text")]
    public override string? Text
    {
        get
        {
            return base.Text;
        }
        set
        {
            base.Text = value;
        }
    }
    #endregion
    #region Transparent Color

    /// <summary>
    /// Keys out the current transparent color in place on the given bitmap; Color.Empty turns
    /// keying off.
    /// </summary>
    public void MakeTransparentImage(Bitmap? image)
    {
        if (image is not null && m_transparentColor != Color.Empty)
        {
            image.MakeTransparent(m_transparentColor);
        }
        GC.KeepAlive(this);
    }
    #endregion
    #region Image Management

    /// <summary>
    /// Same validation and ownership rules as the HiColorImage setter, but with bForceUpdate false
    /// the page is neither re-laid out nor invalidated, so several changes can be followed by one
    /// layout pass.
    /// </summary>
    public void SetHiColorImage(Bitmap? value, bool bForceUpdate)
    {
        if (value is not null)
        {
            Size size = value.Size;
            if (size.Width > 16 || size.Height > 16)
            {
                throw new ArgumentException("Invalid size, you should have image less or equal than 16x16 ");
            }
        }

        Bitmap? currBitmap = m_hiColorImage;

        if (!object.ReferenceEquals(value, currBitmap))
        {
            if (currBitmap is not null)
            {
                currBitmap.Dispose();
                m_hiColorImage = (Bitmap?)null;
            }

            if (value is not null)
            {
                Bitmap? bitmap = value.Clone() as Bitmap;
                m_hiColorImage = bitmap;

                MakeTransparentImage(bitmap);
            }
        }

        // Force Task Height recalculation
        if (TasksPage is not null)
        {
            if (bForceUpdate)
            {
                TasksPage.AdjustLayout();
                TasksPage.Invalidate();
            }
        }

        GC.KeepAlive(this);
    }
    #endregion
    // Serialization
    public bool ShouldSerializeHiColorImage()
    {
        if (HiColorImage is not null)
        {
            return true;
        }
        return false;
    }

    public bool ShouldSerializeTaskHeight()
    {
        if (TaskHeight != -1)
        {
            return true;
        }
        return false;
    }

    public bool ShouldSerializeEmbeddedControl()
    {
        bool result;

        if (m_control is not null)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    public bool ShouldSerializeColorText()
    {
        bool result;

        if (ColorText == Color.Empty)
        {
            result = false;
        }
        else
        {
            result = true;
        }

        GC.KeepAlive(this);
        return result;
    }

    public bool ShouldSerializeColorTextHot()
    {
        bool result;

        if (ColorTextHot == Color.Empty)
        {
            result = false;
        }
        else
        {
            result = true;
        }

        GC.KeepAlive(this);
        return result;
    }

    public bool ShouldSerializeTransparentColor()
    {
        bool result;

        Color clrTransparent = Color.Fuchsia;

        if (TransparentColor == clrTransparent)
        {
            result = false;
        }
        else
        {
            result = true;
        }

        GC.KeepAlive(this);
        return result;
    }

    #region Events Handlers
    /// <summary>
    /// Matches the ExecuteCommand handler signature; the incoming sender is dropped and this item
    /// raises ExecuteCommand as the sender.
    /// </summary>
    public void OnTaskItemExecuteCommand(object sender, TaskItemClickEventArgs e)
    {
        this.OnExecuteCommand(e);
    }
    #endregion
    #region Events Fire methods
    /// <summary>
    /// Fire_ExecuteCommand, OnTaskItemExecuteCommand and OnExecuteCommand all end in
    /// raise_ExecuteCommand.
    /// </summary>
    public void Fire_ExecuteCommand(TaskItemClickEventArgs e)
    {
        OnExecuteCommand(e);
    }
    #endregion
    #region Events On methods
    public void OnExecuteCommand(TaskItemClickEventArgs e)
    {
        raise_ExecuteCommand(this, e);
    }
    #endregion

    public virtual void OnDraw(Graphics graphics, Rectangle rect, VisualManager manager)
    {
        // Nothing is painted when a control is embedded, because the control covers the item, or
        // when the item is hidden.
        if (m_control is not null || !this.Visible)
        {
            return;
        }

        Rectangle bounds = this.Bounds;
        if (this.IsSeparator)
        {
            using Pen penSep = new(manager.VisualData!.ClrBarShadow);
            // The separator spans the group's task area minus the page margin on both sides; for
            // example, an area 200 wide with margin 8 gives a width of 184.
            int              nMargin = BaseGroup!.BaseTaskPage!.TasksHorzOffset;
            bounds.Width = BaseGroup.TasksArea.Width - (nMargin << 1);

            int nHalfHeightLow = bounds.Height / 2;
            int nHalfHeightHigh = bounds.Height / 2;

            // Both ends use half the height, so the line is horizontal; a 10-pixel-high item draws
            // it at Y+5.
            graphics.DrawLine(penSep, bounds.Left, bounds.Y + nHalfHeightHigh,
                              bounds.Right, bounds.Y + nHalfHeightLow);

            GC.KeepAlive(this);
        }
        else
        {
            Size size = new(0, 0);
            Image? image = this.DisplayImage;
            if (image is not null)
            {
                // The icon's width shifts the text even when the icon is too wide to be painted.
                size = image.Size;

                // Refit to pane
                int nBounds1 = BaseGroup!.BaseTaskPage!.TasksIconHorzOffset;
                Size size1 = new();
                size1 = image.Size;

                // The icon is drawn, one pixel in from the left, only when the area minus the icon
                // offset is more than twice the icon width; an area 40 wide with offset 10 and a
                // 16-pixel icon gives 30 > 32, which is false, so it is skipped.
                if (BaseGroup.TasksArea.Width - nBounds1 > (size1.Width << 1))
                {
                    Point pt = bounds.Location;
                    ++pt.X;
                    graphics.DrawImage(image, pt);
                }
            }

            // Calculate the right offset to make the icons and the text
            // well aligned.
            int tasksIconHorzOffset;

            // -1 means the page sets no offset, and the visual manager's default is used.
            if (BaseGroup!.BaseTaskPage!.TasksIconHorzOffset != -1)
            {
                tasksIconHorzOffset = BaseGroup.BaseTaskPage.TasksIconHorzOffset;
            }
            else
            {
                tasksIconHorzOffset = manager.GetTasksPaneIconHorzOffset();
            }

            // Limit the draw text to what remains available.
            bounds.Width = Math.Min(bounds.Width,
                                    BaseGroup.TasksArea.Width);

            // Ajust the drawing zone
            bounds.X += size.Width;
            // The text starts after the icon and the offset; with X=10, W=150, a 16-pixel icon and
            // offset 4 this gives X=30, W=130.
            bounds.X += tasksIconHorzOffset;
            bounds.Width -= size.Width;
            bounds.Width -= tasksIconHorzOffset;

            if (bounds.Right > BaseGroup.TasksArea.Right)
            {
                // Pulls the right edge back to the area's right edge; X=30, W=130 (right 160)
                // against an area right of 150 gives W=150+(130-160)=120.
                bounds.Width = BaseGroup.TasksArea.Right + (bounds.Width - bounds.Right);
            }

            FenvaVo.Shared.GlobalVisualData visualData = manager.VisualData;

            Color clrText = Color.Empty;

            Font font;
            // Precedence: labels use bold or regular text in the custom or window-text color, even
            // when disabled; disabled tasks are grayed; highlighted tasks are underlined in the
            // hot color; all other tasks use regular text.
            if (IsLabel)
            {
                font = IsBold ? manager.VisualData.FontBold : manager.VisualData.FontRegular;
                clrText = ColorText != Color.Empty ? ColorText : manager.VisualData.ClrWindowText;
            }
            else if (!this.Enabled)
            {
                font = manager.VisualData.FontRegular;
                clrText = manager.VisualData.ClrGrayedText;
            }
            else if (this.Highlighted)
            {
                clrText = ColorTextHot != Color.Empty ? ColorTextHot : manager.VisualData.ClrHilite;
                font = manager.VisualData.FontUnderline;
            }
            else
            {
                font = manager.VisualData.FontRegular;
                clrText = ColorText != Color.Empty ? ColorText : manager.VisualData.ClrWindowText;
            }

            bool bWrapsText;

            // Labels and tasks follow separate page wrap settings.
            if (IsLabel)
            {
                bWrapsText = BaseGroup.BaseTaskPage.WrapTasksLabels;
            }
            else
            {
                bWrapsText = BaseGroup.BaseTaskPage.WrapTasks;
            }

            // Wrapped text breaks on words from the top of the rectangle; unwrapped text stays on
            // one line, centred vertically and cut with an ellipsis.
            if (bWrapsText)
            {
                TextRenderer.DrawText(graphics, this.Text, font, bounds, clrText, TextFormatFlags.WordBreak);
            }
            else
            {
                TextRenderer.DrawText(graphics, this.Text, font, bounds, clrText,
                                      TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }

            GC.KeepAlive(this);
        }
    }

    public override Size OnCalculateSize(Size sizeDefault)
    {
        Size result;

        // A hidden item takes no space in the layout.
        if (this.Visible == false)
        {
            Size size = new(0, 0);
            result = size;
            GC.KeepAlive(this);
            return result;
        }

        Size result1;
        result = result1 = new(0, 0);

        var result2 = result1;
        GC.KeepAlive(this);
        return result2;
    }

    private Bitmap? m_hiColorImage;
    private Color m_transparentColor;
    private Control? m_control;
    private bool m_bIsSeparator;
    private Color m_clrText;
    private Color m_clrTextHot;
    private bool m_bIsBold;
    private bool m_bVisible;
    private bool m_bIsLabel;
    private int m_nTaskHeight;
    private Rectangle m_rectBounds;
    /// <summary>
    /// Holds the ExecuteCommand delegates keyed by name; Init replaces it with a new, empty list.
    /// </summary>
    public EventHandlerList m_handlers;

    /// <summary>
    /// Set through BaseGroup; it is the only path to the owning page.
    /// </summary>
    private TasksGroup? m_baseGroup;
}
