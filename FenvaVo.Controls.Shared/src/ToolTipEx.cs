/*
 * Extends the WinForms ToolTip into an extender provider that owner-draws each tooltip with an
 * optional image, a label, a separator and a description, taking per-control params, images and
 * descriptions from three tables keyed by control. On each popup, OnPopup measures the content
 * through ProcessPopupEvent and CalcTooltipSize and writes the size back; OnDraw then lays out the
 * same parts in the same order, so the two must stay in step. Controls that implement
 * IToolTipInfoProvider can supply their own data and reposition the window. Every constructed
 * instance joins a static list, which the static Apply and Set methods walk by ObjectType flags,
 * until Dispose(true) removes it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenvaVo.Visualization;
using FenvaVo.Shared.Win32;
using FenvaVo.Shared;
namespace FenvaVo.Controls.Shared;

[LicenseProvider(typeof(DORVANEXLicenseProvider))]
[ProvideProperty("ToolTipImage", typeof(Control))]
[ProvideProperty("ToolTipParams", typeof(Control))]
[ProvideProperty("ToolTipDescription", typeof(Control))]
[ToolboxBitmap(typeof(ToolTipEx))]
public class ToolTipEx : ToolTip, IExtenderProvider
{
    // Fields
    private License m_license;
    /// <summary>
    /// Per-control ToolTipParams keyed by the Control; a missing entry, or one holding null, makes
    /// drawing fall back to Options.
    /// </summary>
    private readonly Hashtable m_params;
    /// <summary>
    /// Per-control bitmaps, already passed through MakeTransparent when stored by SetToolTipImage.
    /// </summary>
    private readonly Hashtable m_images;
    /// <summary>
    /// Per-control description text, drawn below the label when the params allow it.
    /// </summary>
    private readonly Hashtable m_descriptions;
    /// <summary>
    /// Default params for controls without their own entry; the instance keeps this one object for
    /// its lifetime, and the Options setter assigns into it instead of replacing it.
    /// </summary>
    private readonly ToolTipParams m_instanceParams;
    /// <summary>
    /// Every live instance, shared across the process; the constructor adds each one and only
    /// Dispose(true) removes it.
    /// </summary>
    private static readonly ArrayList m_tooltipObjects;
    /// <summary>
    /// When true, sizing and drawing use the plain system look and leave out the image, the
    /// description and the bold label.
    /// </summary>
    private bool m_isStandard;

    public static Size RoundedCornersMargin;
    /// <summary>
    /// Padding in pixels between the border and the content on each side; CalcTooltipSize and
    /// OnDraw both read it, so changing it at run time alters the next popup of every instance.
    /// </summary>
    public static Size RectangularCornersMargin;

    // Methods
    static ToolTipEx()
    {
        ToolTipEx.m_tooltipObjects = new ArrayList();
        ToolTipEx.RoundedCornersMargin = new Size(6, 4);
        ToolTipEx.RectangularCornersMargin = new Size(4, 3);
    }

    /// <summary>
    /// Validates the licence, then draws the tooltips itself (OwnerDraw) and joins the registry
    /// the static Apply/Set methods work on.
    /// </summary>
    public ToolTipEx()
    {
        // If any step throws, for example licence validation, the finally block releases the base
        // ToolTip; calling base.Dispose skips the override, which would reach m_instanceParams
        // even if it was never created.
        bool bSuccess = false;
        try
        {
            this.m_license = LicenseManager.Validate(typeof(ToolTipEx), this);
            this.m_params = new Hashtable();
            this.m_images = new Hashtable();
            this.m_descriptions = new Hashtable();
            this.m_instanceParams = new ToolTipParams();
            this.BorderWidth = 1.0f;
            // OwnerDraw routes painting to the Draw event handled by OnDraw, while OnPopup sizes
            // the window before it is painted.
            base.OwnerDraw = true;
            base.Draw += new DrawToolTipEventHandler(this.OnDraw);
            base.Popup += new PopupEventHandler(this.OnPopup);
            // Registered last, so a construction that throws never leaves an entry in the static
            // list.
            ToolTipEx.m_tooltipObjects.Add(this);
            bSuccess = true;
        }
        finally
        {
            if (!bSuccess)
            {
                base.Dispose(true);
            }
        }
    }

    public ToolTipEx(IContainer container) : this()
    {
        // Adding to the container ties this instance's disposal to the container's, and that
        // disposal also takes it out of the static list.
        container.Add(this);
    }

    private void RemoveFromTooltipObjects()
    {
        ToolTipEx.m_tooltipObjects.Remove(this);
    }

    [Category("FenvaVo Tooltips")]
    [Description("Define default tooltip apperance. You can set custom apperance for a control using extended properties.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ToolTipParams Options
    {
        get
        {
            return this.m_instanceParams;
        }

        set
        {
            // Hands value to op_Assign on the instance's own params object rather than storing the
            // reference, so the object Options returns, and Dispose later releases, stays the same
            // one.
            this.m_instanceParams.op_Assign(value);
            GC.KeepAlive(this);
        }
    }

    [Browsable(false)]
    public object Data { get; set; }

    [Browsable(false)]
    public TooltipObjectType ObjectType { get; set; }

    [Description("Transparent color of tooltip image.")]
    public Color TransparentColor { get; set; }

    [DefaultValue(1.0)]
    [Description("Width of border around tooltip window.")]
    public float BorderWidth { get; set; }

    public static void ApplyParams(ToolTipParams value, TooltipObjectType types)
    {
        int index = 0;
        if (index < ToolTipEx.m_tooltipObjects.Count)
        {
            do
            {
                ToolTipEx item = ToolTipEx.m_tooltipObjects[index] as ToolTipEx;
                // The bitwise test selects items sharing at least one flag with types; for example
                // an ObjectType of 2 matches types 3 but not types 4.
                if (item != null && item.ObjectType != 0 && (item.ObjectType & types) != 0)
                {
                    // Both style switches are cleared so the new params take effect through the
                    // custom drawing path in OnDraw.
                    item.IsBalloon = false;
                    item.IsStandard = false;
                    item.Options = value;
                }
                index++;
            }
            while (index < ToolTipEx.m_tooltipObjects.Count);
        }
    }

    public static void ApplyParams(ToolTipParams value)
    {
        ToolTipEx.ApplyParams(value, TooltipObjectType.All);
    }

    public static void SetStandardTooltip(bool value, TooltipObjectType types)
    {
        int index = 0;
        if (index < ToolTipEx.m_tooltipObjects.Count)
        {
            do
            {
                ToolTipEx item = ToolTipEx.m_tooltipObjects[index] as ToolTipEx;
                if (item != null && item.ObjectType != 0 && (item.ObjectType & types) != 0)
                {
                    item.IsBalloon = false;
                    item.IsStandard = value;
                    IntPtr zero = item.GetToolTipHandle();
                    IntPtr zero2 = IntPtr.Zero;
                    // Passes a zero region handle for the tooltip window, as ProcessPopupEvent
                    // also does before each popup.
                    Win32API.SetWindowRgn(zero, zero2, 0);
                }
                index++;
            }
            while (index < ToolTipEx.m_tooltipObjects.Count);
        }
    }

    public static void SetStandardTooltip(bool value)
    {
        ToolTipEx.SetStandardTooltip(value, TooltipObjectType.All);
    }

    public static void SetBalloonTooltip(bool value, TooltipObjectType types)
    {
        int index = 0;
        if (index < ToolTipEx.m_tooltipObjects.Count)
        {
            do
            {
                ToolTipEx item = ToolTipEx.m_tooltipObjects[index] as ToolTipEx;
                if (item != null && item.ObjectType != 0 && (item.ObjectType & types) != 0)
                {
                    // Both flags follow value, so turning balloons off switches the instance to
                    // the standard look, not back to custom drawing.
                    item.IsStandard = !value;
                    item.IsBalloon = value;
                }
                index++;
            }
            while (index < ToolTipEx.m_tooltipObjects.Count);
        }
    }

    public static void SetBalloonTooltip(bool value)
    {
        ToolTipEx.SetBalloonTooltip(value, TooltipObjectType.All);
    }

    public static void GetCurrentVisualStyleToolTipParams(ToolTipParams @params)
    {
        ToolTipColorsDef toolTipColorsDef = new ToolTipColorsDef();
        VisualManager.GetInstance().GetToolTipColors(toolTipColorsDef);
        @params.BoldLabel = toolTipColorsDef.BoldLabel;
        @params.DrawDescription = toolTipColorsDef.DrawDescription;
        @params.MaxDescriptionWidth = toolTipColorsDef.MaxDescriptionWidth;
        @params.RoundedCorners = toolTipColorsDef.RoundedCorners;
        @params.GradientAngle = toolTipColorsDef.GradientAngle;
        @params.DrawSeparator = toolTipColorsDef.DrawSeparator;
        @params.DrawImage = toolTipColorsDef.DrawImage;
        @params.ForeColor = toolTipColorsDef.ForeColor;
        @params.DescriptionForeColor = toolTipColorsDef.DescriptionForeColor;
        @params.BorderColor = toolTipColorsDef.BorderColor;
        @params.BackColor = toolTipColorsDef.BackColor;
        @params.GradientColor = toolTipColorsDef.GradientColor;
    }

    public static void ApplyCurrentVisualStyleToolTipParams()
    {
        // The temporary params are disposed as soon as ApplyParams returns; each instance receives
        // them through its Options setter, which never keeps the passed reference.
        using (ToolTipParams toolTipParams = new ToolTipParams())
        {
            ToolTipEx.GetCurrentVisualStyleToolTipParams(toolTipParams);
            ToolTipEx.ApplyParams(toolTipParams);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool CanExtend(object extendee)
    {
        // Accepts every object, so the three provided properties are offered on any control.
        return true;
    }

    public bool IsStandard
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return this.m_isStandard;
        }

        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            this.m_isStandard = value;
        }
    }

    [Category("FenvaVo ToolTips")]
    public ToolTipParams GetToolTipParams(Control value)
    {
        // Returns null for a control with no entry, and RetriveToolTipParams then falls back to
        // Options.
        if (!this.m_params.ContainsKey(value))
        {
            GC.KeepAlive(this);
            return null;
        }
        ToolTipParams @params = this.m_params[value] as ToolTipParams;
        GC.KeepAlive(this);
        return @params;
    }

    public void SetToolTipParams(Control value, ToolTipParams @params)
    {
        // Storing null leaves a key whose lookup yields null, which also falls back to Options.
        this.m_params[value] = @params;
        GC.KeepAlive(this);
    }

    [DefaultValue(0)]
    [Category("FenvaVo ToolTips")]
    public Bitmap GetToolTipImage(Control value)
    {
        if (!this.m_images.ContainsKey(value))
        {
            GC.KeepAlive(this);
            return null;
        }
        Bitmap bitmap = this.m_images[value] as Bitmap;
        GC.KeepAlive(this);
        return bitmap;
    }

    public void SetToolTipImage(Control value, Bitmap image)
    {
        // MakeTransparent changes the caller's bitmap in place with the current TransparentColor;
        // a null image is stored as is and read back as null.
        if (image != null)
        {
            Color transparentColor = this.TransparentColor;
            image.MakeTransparent(transparentColor);
        }
        this.m_images[value] = image;
        GC.KeepAlive(this);
    }

    [Category("FenvaVo ToolTips")]
    [DefaultValue(null)]
    public string GetToolTipDescription(Control value)
    {
        if (!this.m_descriptions.ContainsKey(value))
        {
            GC.KeepAlive(this);
            return (string)null;
        }
        string text = this.m_descriptions[value] as string;
        GC.KeepAlive(this);
        return text;
    }

    public void SetToolTipDescription(Control value, string description)
    {
        this.m_descriptions[value] = description;
        GC.KeepAlive(this);
    }

    public new void RemoveAll()
    {
        // Clears the description and image tables and the base tooltip texts; entries in m_params
        // are kept.
        this.m_descriptions.Clear();
        this.m_images.Clear();
        base.RemoveAll();
    }

    public IntPtr GetToolTipHandle()
    {
        IntPtr zero = IntPtr.Zero;
        try
        {
            // Reads the non-public Handle property through reflection; any exception is swallowed
            // and IntPtr.Zero is returned, which callers pass straight on to the Win32 calls.
            zero = (IntPtr)this.GetType().InvokeMember("Handle", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, null);
        }
        catch (Exception)
        {
        }
        return zero;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool ProcessPopupEvent(Control ctrl, ref Size tooltipSize)
    {
        ToolTipParams toolTipParams = this.RetriveToolTipParams(ctrl);
        ToolTipData toolTipData = new ToolTipData();
        this.RetrieveToolTipData(ctrl, toolTipData);
        // Returns true so OnPopup cancels the popup, leaving tooltipSize untouched; otherwise the
        // measured size is written out and false is returned.
        if (toolTipData.HideToolTip)
        {
            return true;
        }
        Size size = this.CalcTooltipSize(toolTipParams, toolTipData);
        tooltipSize = size;
        IntPtr toolTipHandle = this.GetToolTipHandle();
        IntPtr zero = IntPtr.Zero;
        Win32API.SetWindowRgn(toolTipHandle, zero, 0);
        // A provider control may move the window itself, given its handle and the new size.
        if (ctrl is IToolTipInfoProvider toolTipInfoProvider)
        {
            toolTipInfoProvider.RepositionTooltip(toolTipHandle, size);
        }
        GC.KeepAlive(this);
        return false;
    }

    protected virtual void OnFillBackground(Graphics grph, Rectangle bounds, ToolTipParams @params)
    {
        // A gradient needs both colours and a non-empty rectangle, since LinearGradientBrush
        // rejects zero width or height; otherwise a solid fill uses BackColor, or GradientColor
        // when BackColor is empty.
        if (!@params.BackColor.IsEmpty && !@params.GradientColor.IsEmpty && bounds.Width > 0 && bounds.Height > 0)
        {
            using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, @params.BackColor, @params.GradientColor, @params.GradientAngle, false))
            {
                grph.FillRectangle(linearGradientBrush, bounds);
                return;
            }
        }
        using (SolidBrush solidBrush = new SolidBrush((@params.BackColor.IsEmpty ? @params.GradientColor : @params.BackColor)))
        {
            grph.FillRectangle(solidBrush, bounds);
        }
        GC.KeepAlive(this);
    }

    protected virtual void OnDrawBorder(Graphics grph, Rectangle bounds, ToolTipParams @params)
    {
        using (Pen pen = new Pen(@params.BorderColor, BorderWidth))
        {
            // DrawRectangle covers one pixel more than the rectangle's width and height, so
            // shrinking by one keeps the right and bottom edges inside the window.
            bounds.Width -= 1;
            bounds.Height -= 1;
            grph.DrawRectangle(pen, bounds);
        }
        GC.KeepAlive(this);
    }

    protected virtual void OnDrawImage(Graphics grph, Rectangle bounds, Bitmap image)
    {
        // The image is drawn at its own size from the top-left of bounds, without scaling.
        Point point = new Point(bounds.Left, bounds.Top);
        grph.DrawImage(image, point);
        GC.KeepAlive(this);
    }

    protected virtual void OnDrawLabel(Graphics grph, Rectangle bounds, ToolTipParams @params, string label)
    {
        Font font = (@params.BoldLabel ? VisualManager.GetInstance().VisualData.FontBold : VisualManager.GetInstance().VisualData.FontTooltip);
        TextFormatFlags textFormatFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping;
        // StripAmpersands adds HidePrefix here and in GetLabelSize, so measuring and drawing treat
        // ampersands alike.
        if (base.StripAmpersands)
        {
            textFormatFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.HidePrefix;
        }
        // The params' ForeColor applies only with IsCustomColors; otherwise the tooltip's own
        // ForeColor is used, and the description follows the same rule.
        TextRenderer.DrawText(grph, label, font, bounds, ((!@params.IsCustomColors) ? base.ForeColor : @params.ForeColor), textFormatFlags);
        GC.KeepAlive(this);
    }

    protected virtual void OnDrawDescription(Graphics grph, Rectangle bounds, ToolTipParams @params, string description)
    {
        TextFormatFlags textFormatFlags = TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping;
        if (base.StripAmpersands)
        {
            textFormatFlags = TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.HidePrefix;
        }
        Color color = (@params.IsCustomColors ? @params.DescriptionForeColor : base.ForeColor);
        TextRenderer.DrawText(grph, description, VisualManager.GetInstance().VisualData.FontTooltip, bounds, color, textFormatFlags);
        GC.KeepAlive(this);
    }

    protected virtual void OnDrawSeparator(Graphics grph, Rectangle bounds, ToolTipParams @params)
    {
        using (Pen pen = new Pen(@params.BorderColor))
        {
            // The line runs across the middle of the band, one pixel down; for the 3-pixel band
            // OnDraw passes, 3 / 2 = 1, so it lies at Top + 2.
            int num = bounds.Height / 2;
            int num2 = bounds.Height / 2;
            grph.DrawLine(pen, bounds.Left, num2 + bounds.Top + 1, bounds.Right, num + bounds.Top + 1);
        }
        GC.KeepAlive(this);
    }

    protected virtual Size CalcTooltipSize(ToolTipParams @params, ToolTipData data)
    {
        Size result = new Size(0, 0);
        Size rectangularCornersMargin = RectangularCornersMargin;
        // The image counts only when DrawImage is set, an image exists and the standard look is
        // off.
        Size imageSize = ((@params.DrawImage && data.Image != null && !IsStandard) ? data.Image.Size : Size.Empty);
        Size labelSize = GetLabelSize(@params, data);
        Size descriptionSize = GetDescriptionSize(@params, data);
        // Example with margins 4x3, BorderWidth 1, label 100x15, description 120x30, separator on,
        // no image: height 15 + 3 + 30 = 48 and width max(100, 120) = 120; then width 120 + 2 + 8
        // = 130 and height 48 + 2 + 6 = 56. A 16x16 image would add 4 + 16 = 20 to the width
        // first.
        result.Height = labelSize.Height;
        if (descriptionSize.Height > 0)
        {
            // The gap between label and description is the 3-pixel separator band OnDraw uses, or
            // the vertical margin without a separator.
            result.Height += ((!@params.DrawSeparator) ? rectangularCornersMargin.Height : 3);
            result.Height += descriptionSize.Height;
        }
        result.Width = labelSize.Width;
        if (descriptionSize.Width > 0)
        {
            result.Width = Math.Max(result.Width, descriptionSize.Width);
        }
        if (imageSize.Height > 0)
        {
            // The image sits beside the text, so it raises the height only when taller than label
            // plus description.
            result.Height = Math.Max(result.Height, imageSize.Height);
        }
        if (imageSize.Width > 0)
        {
            int num = rectangularCornersMargin.Width + imageSize.Width;
            result.Width += num;
        }
        // Adds the margin on both sides plus the border width on both sides, then truncates to
        // int.
        float num2 = rectangularCornersMargin.Width << 1;
        double num3 = BorderWidth * 2.0 + num2;
        result.Width = (int)((float)result.Width + num3);
        float num4 = rectangularCornersMargin.Height << 1;
        double num5 = BorderWidth * 2.0 + num4;
        result.Height = (int)((float)result.Height + num5);
        GC.KeepAlive(this);
        return result;
    }

    protected Size GetLabelSize(ToolTipParams @params, ToolTipData data)
    {
        // Bold font only when BoldLabel is set and the standard look is off.
        Font font = ((!(@params.BoldLabel && !IsStandard)) ? VisualManager.GetInstance().VisualData.FontTooltip : VisualManager.GetInstance().VisualData.FontBold);
        TextFormatFlags textFormatFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
        if (base.StripAmpersands)
        {
            textFormatFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.HidePrefix;
        }
        // Width is capped at MaxDescriptionWidth and height left open, so long labels wrap and
        // grow downward.
        Size proposedSize = new Size(@params.MaxDescriptionWidth, int.MaxValue);
        Size result = TextRenderer.MeasureText(data.Text, font, proposedSize, textFormatFlags);
        GC.KeepAlive(this);
        return result;
    }

    protected Size GetDescriptionSize(ToolTipParams @params, ToolTipData data)
    {
        // Returns Size.Empty when the description is switched off, null or empty, or the standard
        // look is on; callers treat that as no description.
        if (@params.DrawDescription && data.Description != null && data.Description.Length > 0 && !IsStandard)
        {
            TextFormatFlags textFormatFlags = TextFormatFlags.WordBreak;
            if (base.StripAmpersands)
            {
                textFormatFlags = TextFormatFlags.WordBreak | TextFormatFlags.HidePrefix;
            }
            Size proposedSize = new Size(@params.MaxDescriptionWidth, int.MaxValue);
            Size result = TextRenderer.MeasureText(data.Description, VisualManager.GetInstance().VisualData.FontTooltip, proposedSize, textFormatFlags);
            GC.KeepAlive(this);
            return result;
        }
        GC.KeepAlive(this);
        return Size.Empty;
    }

    private void OnDraw(object sender, DrawToolTipEventArgs e)
    {
        // Nothing is drawn here for balloon tooltips.
        if (!IsBalloon)
        {
            // The standard look uses the system drawing for background, border and text.
            if (IsStandard)
            {
                e.DrawBackground();
                e.DrawBorder();
                e.DrawText();
                GC.KeepAlive(this);
                return;
            }
            Control associatedControl = e.AssociatedControl;
            ToolTipParams toolTipParams = this.RetriveToolTipParams(associatedControl);
            ToolTipData toolTipData = new ToolTipData();
            this.RetrieveToolTipData(associatedControl, toolTipData);
            Rectangle rectangle = e.Bounds;
            // Custom background and border need IsCustomColors and a colour set; otherwise the
            // system draws them.
            if ((!toolTipParams.BackColor.IsEmpty || !toolTipParams.GradientColor.IsEmpty) && toolTipParams.IsCustomColors)
            {
                this.OnFillBackground(e.Graphics, rectangle, toolTipParams);
            }
            else
            {
                e.DrawBackground();
            }
            if (!toolTipParams.BorderColor.IsEmpty && toolTipParams.IsCustomColors)
            {
                this.OnDrawBorder(e.Graphics, rectangle, toolTipParams);
            }
            else
            {
                e.DrawBorder();
            }
            // The insets mirror CalcTooltipSize, first the border width and then the margin, so
            // the content fits the size set in OnPopup.
            rectangle.Inflate((int)-BorderWidth, (int)-BorderWidth);
            Size rectangularCornersMargin = RectangularCornersMargin;
            rectangle.Inflate(-rectangularCornersMargin.Width, -rectangularCornersMargin.Height);
            if (toolTipParams.DrawImage)
            {
                Bitmap image = toolTipData.Image;
                if (image != null)
                {
                    // The image takes the left of the content area; the text area then starts
                    // after the image plus one horizontal margin and narrows by the same amount.
                    this.OnDrawImage(e.Graphics, rectangle, image);
                    int num = rectangularCornersMargin.Width + toolTipData.Image.Size.Width;
                    rectangle.X += num;
                    int num2 = rectangle.Width - toolTipData.Image.Size.Width;
                    rectangle.Width = num2 - rectangularCornersMargin.Width;
                }
            }
            Size labelSize = this.GetLabelSize(toolTipParams, toolTipData);
            Rectangle bounds = rectangle;
            // The label band is as tall as the measured label; what lies below goes to the
            // optional separator and description.
            bounds.Height = labelSize.Height;
            this.OnDrawLabel(e.Graphics, bounds, toolTipParams, toolTipData.Text);
            rectangle.Y += bounds.Height;
            rectangle.Height -= bounds.Height;
            Size descriptionSize = this.GetDescriptionSize(toolTipParams, toolTipData);
            if (!descriptionSize.IsEmpty)
            {
                // A 3-pixel separator band or a margin-sized gap, the same heights CalcTooltipSize
                // adds.
                if (toolTipParams.DrawSeparator)
                {
                    Rectangle bounds2 = rectangle;
                    bounds2.Height = 3;
                    this.OnDrawSeparator(e.Graphics, bounds2, toolTipParams);
                    rectangle.Y += bounds2.Height;
                    rectangle.Height -= bounds2.Height;
                }
                else
                {
                    rectangle.Y += rectangularCornersMargin.Height;
                    rectangle.Height -= rectangularCornersMargin.Height;
                }
                this.OnDrawDescription(e.Graphics, rectangle, toolTipParams, toolTipData.Description);
            }
            GC.KeepAlive(this);
        }
    }

    private void OnPopup(object sender, PopupEventArgs e)
    {
        if (!IsBalloon)
        {
            Control associatedControl = e.AssociatedControl;
            Size tooltipSize = e.ToolTipSize;
            // The return value of ProcessPopupEvent decides cancelling, and the size is written
            // back so the window opens at the measured size.
            e.Cancel = this.ProcessPopupEvent(associatedControl, ref tooltipSize);
            e.ToolTipSize = tooltipSize;
            IntPtr toolTipHandle = this.GetToolTipHandle();
            IntPtr hWndInsertAfter = new IntPtr(-1);
            // Runs for every non-balloon popup, including one just cancelled.
            Win32API.SetWindowPos(toolTipHandle, hWndInsertAfter, -1, -1, -1, -1, 19);
            GC.KeepAlive(this);
        }
    }

    private ToolTipParams RetriveToolTipParams(Control ctrl)
    {
        ToolTipParams toolTipParams = this.GetToolTipParams(ctrl);
        if (toolTipParams == null)
        {
            toolTipParams = this.m_instanceParams;
        }
        return toolTipParams;
    }

    private void RetrieveToolTipData(Control ctrl, ToolTipData data)
    {
        // A provider control answers first, given the mouse position in its client coordinates,
        // and its data is used as filled when it returns true; otherwise Image, Description and
        // Text are all overwritten from this extender's tables and the base tooltip text.
        if (ctrl is IToolTipInfoProvider toolTipInfoProvider)
        {
            Point mousePosition = Control.MousePosition;
            mousePosition = ctrl.PointToClient(mousePosition);
            if (toolTipInfoProvider.GetToolTipData(mousePosition, data))
            {
                return;
            }
        }
        data.Image = this.GetToolTipImage(ctrl);
        data.Description = this.GetToolTipDescription(ctrl);
        data.Text = base.GetToolTip(ctrl);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
        // Removes the instance from the static list, then disposes the base and then the default
        // params; the nested finally blocks run each later step even if an earlier one throws.
        // Disposal with A_0 false skips the list removal and the params.
        if (A_0)
        {
            try
            {
                this.RemoveFromTooltipObjects();
            }
            finally
            {
                try
                {
                    base.Dispose(A_0);
                }
                finally
                {
                    ((IDisposable)this.m_instanceParams).Dispose();
                }
            }
        }
        else
        {
            base.Dispose(A_0);
        }
    }
}
