/*
 * Carries the look of a tooltip: which parts to draw (bold label, description, separator, image),
 * a description width limit, rounded corners, and the fore, description, border, back and gradient
 * colors with a gradient angle. The parameterless constructor fills in a complete default set. The
 * copy constructor and op_Assign copy all twelve values from another instance. Every member is a
 * plain value, so a copy shares nothing with its source.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to tooltip colors
    /// </summary>
    public class ToolTipColorsDef {
        /// <summary>
        /// op_Assign overwrites every field, so the new instance matches src in full, and a null
        /// src throws NullReferenceException.
        /// </summary>
        public ToolTipColorsDef (ToolTipColorsDef src) {
            this.op_Assign (src);
        }

        /// <summary>
        /// Defaults: the label is bold, the description and image are drawn, the separator is not,
        /// and corners are rounded, with a description width limit of 200 and a gradient angle of
        /// 90.
        /// </summary>
        public ToolTipColorsDef () {
            this.boldLabel = true;
            this.drawDescription = true;
            this.maxDescriptionWidth = 200;
            this.roundedCorners = true;
            this.gradientAngle = 90.0f;
            this.drawSeparator = false;
            this.drawImage = true;
            // SystemColors.InfoText is a known system color, so its ARGB value follows the current
            // Windows color settings rather than being fixed here.
            this.foreColor = System.Drawing.SystemColors.InfoText;
            this.descriptionForeColor = System.Drawing.SystemColors.InfoText;
            // The border, background and gradient colors are fixed ARGB values and do not follow
            // system settings.
            this.borderColor = Color.FromArgb (118, 118, 118);
            this.backColor = Color.FromArgb (254, 254, 254);
            this.gradientColor = Color.FromArgb (201, 217, 239);
        }

        /// <summary>
        /// The order of the copies has no effect, since no value depends on another.
        /// </summary>
        public void op_Assign (ToolTipColorsDef src) {
            this.boldLabel = src.boldLabel;
            this.drawDescription = src.drawDescription;
            this.maxDescriptionWidth = src.maxDescriptionWidth;
            this.roundedCorners = src.roundedCorners;
            this.gradientAngle = src.gradientAngle;
            this.drawSeparator = src.drawSeparator;
            this.drawImage = src.drawImage;
            this.foreColor = src.foreColor;
            this.descriptionForeColor = src.descriptionForeColor;
            this.borderColor = src.borderColor;
            this.backColor = src.backColor;
            this.gradientColor = src.gradientColor;
        }

        public bool BoldLabel {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.boldLabel; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.boldLabel = value; }
        }

        public bool DrawDescription {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.drawDescription; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.drawDescription = value; }
        }

        /// <summary>
        /// Stored as given, since the setter does no range check, so zero or negative values pass
        /// through unchanged.
        /// </summary>
        public int MaxDescriptionWidth {
            get { return this.maxDescriptionWidth; }
            set { this.maxDescriptionWidth = value; }
        }

        public bool RoundedCorners {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.roundedCorners; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.roundedCorners = value; }
        }

        /// <summary>
        /// Stored as given with no range check or normalization, so 450 stays 450.
        /// </summary>
        public float GradientAngle {
            get { return this.gradientAngle; }
            set { this.gradientAngle = value; }
        }

        public bool DrawSeparator {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.drawSeparator; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.drawSeparator = value; }
        }

        public bool DrawImage {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.drawImage; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.drawImage = value; }
        }

        public Color ForeColor {
            get { return this.foreColor; }
            set { this.foreColor = value; }
        }

        public Color DescriptionForeColor {
            get { return this.descriptionForeColor; }
            set { this.descriptionForeColor = value; }
        }

        public Color BorderColor {
            get { return this.borderColor; }
            set { this.borderColor = value; }
        }

        public Color BackColor {
            get { return this.backColor; }
            set { this.backColor = value; }
        }

        public Color GradientColor {
            get { return this.gradientColor; }
            set { this.gradientColor = value; }
        }

        private bool boldLabel;
        private bool drawDescription;
        private int maxDescriptionWidth;
        private bool roundedCorners;
        private float gradientAngle;
        private bool drawSeparator;
        private bool drawImage;

        private Color foreColor;
        private Color descriptionForeColor;
        private Color borderColor;
        private Color backColor;
        private Color gradientColor;
    }
}
