using System;
using System.Drawing;
using System.ComponentModel;

namespace FenvaVo.Controls.Shared;
/// <summary>
/// Extended tooltip parameters.
/// </summary>
public class ToolTipData
{
    public Bitmap	Image;
	public string	Text;
	public string	Description;
	public bool		HideToolTip;

    public ToolTipData()
    {
        Image	    = null;
        Text        = null;
        Description = null;
        HideToolTip = false;
    }
};

/// <summary>
/// Provides FenvaVo ToolTip data for ToolTipEx component
/// </summary>
[ToolboxBitmap(typeof(ToolTipParams))]
[Description("Provides FenvaVo ToolTip data for ToolTipEx component")]
public class ToolTipParams : Component
{
    #region Private fields
    private bool m_BoldLabel;
    private bool m_DrawDescription;
    private int m_MaxDescriptionWidth;
    private bool m_RoundedCorners;
    private float m_GradientAngle;
    private bool m_DrawSeparator;
    private bool m_DrawImage;
    private Color m_ForeColor;
    private Color m_DescriptionForeColor;
    private Color m_BorderColor;
    private Color m_BackColor;
    private Color m_GradientColor;
    private bool m_IsCustomColors;
    #endregion
    /// <summary>
    /// Initializes new instance of class ToolTipParams
    /// </summary>
    /// <param name="boldLabel">Draw tooltip label with bold font</param>
    /// <param name="drawDescription">Draw tooltip description</param>
    public ToolTipParams(bool boldLabel,
                        bool drawDescription,
                        int maxDescriptionWidth,
                        bool roundedCorners,
                        bool drawSeparator,
                        bool drawImage,
                        Color borderColor,
                        Color backColor,
                        Color gradientColor,
                        float gradientAngle,
                        Color foreColor,
                        Color descriptionForeColor,
                        bool isCustomColors)
    {
        // If any property assignment throws, the finally block disposes the half-built component
        // before the exception propagates.
        bool bInitSuccess = false;
        try
        {
            BoldLabel                = boldLabel;
            DrawDescription          = drawDescription;
            // No range check is made, so zero or negative widths are stored as given.
            MaxDescriptionWidth      = maxDescriptionWidth;
            RoundedCorners           = roundedCorners;
            DrawSeparator            = drawSeparator;
            DrawImage                = drawImage;

            BorderColor              = borderColor;
            BackColor                = backColor;
            GradientColor            = gradientColor;
            GradientAngle            = gradientAngle;

            ForeColor                = foreColor;
            DescriptionForeColor     = descriptionForeColor;

            IsCustomColors           = isCustomColors;
            bInitSuccess = true;
        }
        finally
        {
            if (!bInitSuccess)
            {
                base.Dispose(true);
            }
        }
    }
    /// <summary>
    /// Initializes new instance of class ToolTipParams with default values
    /// </summary>
    public ToolTipParams()
    {
        bool bInitSuccess = false;
        try
        {
            // These values must stay in step with the DefaultValue attributes on the properties;
            // otherwise the designer writes settings that did not change into the generated code,
            // or leaves out ones that did.
            BoldLabel            = true;
            DrawDescription      = true;
            MaxDescriptionWidth  = 200;
            RoundedCorners       = true;
            DrawSeparator        = false;
            DrawImage            = true;

            // The colour properties have no DefaultValue attribute, so the designer always writes
            // them into generated code.
            Color borderColor    = Color.FromArgb(118, 118, 118);
            BorderColor = borderColor;
            Color backColor      = Color.FromArgb(254, 254, 254);
            BackColor = backColor;
            Color gradientColor  = Color.FromArgb(201, 217, 239);
            GradientColor = gradientColor;
            // At 90 degrees the gradient runs vertically, from BackColor to GradientColor.
            GradientAngle        = 90.0f;

            // SystemColors.InfoText follows the user's theme, so this default can differ from
            // machine to machine.
            Color foreColor      = SystemColors.InfoText;
            ForeColor = foreColor;
            Color descriptionForeColor = SystemColors.InfoText;
            DescriptionForeColor = descriptionForeColor;

            IsCustomColors       = true;

            bInitSuccess = true;
        }
        finally
        {
            if (!bInitSuccess)
            {
                base.Dispose(true);
            }
        }
    }
    #region Public properties
    /// <summary>
    /// Draw tooltip label with bold font
    /// </summary>
    [Description("Draw tooltip label with bold font")]
    [DefaultValue(true)]
    public bool BoldLabel
    {
        get { return m_BoldLabel; }
        set { m_BoldLabel = value; }
    }

    /// <summary>
    /// Draw object description
    /// </summary>
    [Description("Draw object description")]
    [DefaultValue(true)]
    public bool DrawDescription
    {
        get { return m_DrawDescription; }
        set { m_DrawDescription = value; }
    }

    /// <summary>
    /// Maximal description width. If description width exceeds maximal width, the text is wrapped.
    /// </summary>
    [Description("Maximal description width. If description width exceeds maximal width, the text is wrapped.")]
    [DefaultValue(200)]
    public int MaxDescriptionWidth
    {
        get { return m_MaxDescriptionWidth; }
        set { m_MaxDescriptionWidth = value; }
    }
    
    /// <summary>
    /// Displays tooltip with rounded corners.
    /// </summary>
    [Description("Displays tooltip with rounded corners.")]
    [DefaultValue(true)]
    public bool RoundedCorners
    {
        get { return m_RoundedCorners; }
        set { m_RoundedCorners = value; }
    }

    /// <summary>
    /// Gradient angle. GradientColor property should not be empty.
    /// </summary>
    [DefaultValue(90.0)]
    [Description("Gradient angle. GradientColor property should not be empty.")]
    public float GradientAngle
    {
        get { return m_GradientAngle; }
        set { m_GradientAngle = value; }
    }

    /// <summary>
    /// Draws separator between tooltip label and description.
    /// </summary>
    [DefaultValue(false)]
    [Description("Draws separator between tooltip label and description.")]
    public bool DrawSeparator
    {
        get { return m_DrawSeparator; }
        set { m_DrawSeparator = value; }
    }

    /// <summary>
    /// Draws image at the left side of tooltip.
    /// </summary>
    [Description("Draws image at the left side of tooltip.")]
    [DefaultValue(true)]
    public bool DrawImage
    {
        get { return m_DrawImage; }
        set { m_DrawImage = value; }
    }

    /// <summary>
    /// Specifies custom text color of tooltip text.
    /// </summary>
    [Description("Specifies custom text color of tooltip text.")]
    public Color ForeColor
    {
        get { return m_ForeColor; }
        set { m_ForeColor = value; }
    }

    /// <summary>
    /// Specifies custom text color of tooltip description.
    /// </summary>
    [Description("Specifies custom text color of tooltip description.")]
    public Color DescriptionForeColor
    {
        get { return m_DescriptionForeColor; }
        set { m_DescriptionForeColor = value; }
    }

    /// <summary>
    /// Specifies custom color of tooltip borders.
    /// </summary>
    [Description("Specifies custom color of tooltip borders.")]
    public Color BorderColor
    {
        get { return m_BorderColor; }
        set { m_BorderColor = value; }
    }

    /// <summary>
    /// Specifies custom color of tooltip background.
    /// </summary>
    [Description("Specifies custom color of tooltip background.")]
    public Color BackColor
    {
        get { return m_BackColor; }
        set { m_BackColor = value; }
    }

    /// <summary>
    /// Specifies custom color of tooltip background for gradient fill. BackColor is used as the start of gradient.
    /// </summary>
    [Description("Specifies custom color of tooltip background for gradient fill. BackColor is used as the start of gradient.")]
    public Color GradientColor
    {
        get { return m_GradientColor; }
        set { m_GradientColor = value; }
    }

    /// <summary>
    /// If true, extended tooltip uses custom colors defined by parameters. Otherwise it uses standard colors.
    /// </summary>
    [DefaultValue(true)]
    [Description("If true, extended tooltip uses custom colors defined by parameters. Otherwise it uses standard colors.")]
    public bool IsCustomColors
    {
        get { return m_IsCustomColors; }
        set { m_IsCustomColors = value; }
    }
    #endregion

    #region Operator =
    /// <summary>
    /// SpecialName makes op_Assign look like an assignment operator to languages that support one;
    /// C# callers have to call CopyFrom.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void op_Assign(ToolTipParams src)
    {
        CopyFrom(src);
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Copy content from external class ToolTipParams
    /// </summary>
    /// <param name="src">The instance of class ToolTipParams </param>
    public void CopyFrom(ToolTipParams src)
    {
        // A null source leaves every setting unchanged rather than resetting them.
        if (src != null)
        {
            this.BoldLabel              = src.BoldLabel;
            this.DrawDescription        = src.DrawDescription;
            this.MaxDescriptionWidth    = src.MaxDescriptionWidth;
            this.RoundedCorners         = src.RoundedCorners;
            this.GradientAngle          = src.GradientAngle;
            this.DrawSeparator          = src.DrawSeparator;
            this.DrawImage              = src.DrawImage;

            // Color is a value type, so every colour is copied and later changes to src do not
            // affect this instance.
            Color cr = src.ForeColor;
            this.ForeColor              = cr;
            cr = src.DescriptionForeColor;
            this.DescriptionForeColor   = cr;
            cr = src.BorderColor;
            this.BorderColor            = cr;
            cr = src.BackColor;
            this.BackColor              = cr;
            cr = src.GradientColor;
            this.GradientColor          = cr;

            this.IsCustomColors         = src.IsCustomColors;
            System.GC.KeepAlive(this);
        }
    }
    #endregion
}
