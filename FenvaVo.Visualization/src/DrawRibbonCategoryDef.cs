using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to draw ribbon category
    /// </summary>
    public class DrawRibbonCategoryDef : VisualizationDefBase {
        public DrawRibbonCategoryDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies a category tab rectangle
        /// </summary>
        public Rectangle RectCategoryTab;

        /// <summary>
        /// Specifies a category color
        /// </summary>
        public RibbonContextCategoryColor CategoryColor;        
    }

    /// <summary>
    /// A settings to draw ribbon category tab
    /// </summary>
    public class DrawRibbonCategoryTabDef : VisualizationDefBase {
        /// <summary>
        /// TruncateRatio is a percentage of the tab width, meant to stay within 0 to 100; nothing
        /// here clamps it.
        /// </summary>
        public DrawRibbonCategoryTabDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies an active category
        /// </summary>
        public bool Active;

        /// <summary>
        /// Specifies that a ribbon tab hides elements
        /// </summary>
        public bool RibbonHideElements;

        /// <summary>
        /// Specifies that a drop-down opens
        /// </summary>
        public bool IsDroppedDown;

        /// <summary>
        /// Specifies a tab state
        /// </summary>
        public bool Highlighted, Pressed;

        /// <summary>
        /// This value specifies the ratio of the tab's width: [0%, 100%]
        /// </summary>
        public int TruncateRatio;

        /// <summary>
        /// Specifies a category color
        /// </summary>
        public RibbonContextCategoryColor CategoryColor;
    }

    /// <summary>
    /// A settings to draw ribbon category item
    /// </summary>
    public class DrawRibbonCategoryItemDef : VisualizationDefBase {
        /// <summary>
        /// RectCaption is separate from the drawing rectangle, so a caption strip can be placed
        /// inside the item bounds.
        /// </summary>
        public DrawRibbonCategoryItemDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies a state
        /// </summary>
        public bool Highlighted;

        /// <summary>
        /// Specifies a caption rectangle
        /// </summary>
        public Rectangle RectCaption;

        /// <summary>
        /// Indicates a main panel with app. buttons
        /// </summary>
        public bool IsMainPanel;

        /// <summary>
        /// Indicates if a panel is a context
        /// </summary>
        public bool IsContext;

        /// <summary>
        /// Indicates is a panl is popup
        /// </summary>
        public bool IsPopup;
    }

    /// <summary>
    /// A settings to draw QAT back
    /// </summary>
    public class DrawRibbonQATBackDef : VisualizationDefBase {
        public DrawRibbonQATBackDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies if a QAT is above a ribbon
        /// </summary>
        public bool IsQATAboveRibbon;

        /// <summary>
        /// Specifies a QAT state
        /// </summary>
        public bool IsActive;

        /// <summary>
        /// Specifies if a ribbon is minimized
        /// </summary>
        public bool IsRibbonMinimized;
    }

    /// <summary>
    /// A settings to draw a ribbon status bar
    /// </summary>
    public class DrawRibbonStatusBarDef : VisualizationDefBase {
        /// <summary>
        /// ExcludeBorder tells the painter to leave out the area given by BorderSize.
        /// </summary>
        public DrawRibbonStatusBarDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies if a status bar has an extended area
        /// </summary>
        public bool IsExtArea;

        /// <summary>
        /// Specifies a state
        /// </summary>
        public bool IsActive;

        /// <summary>
        /// Specifies a border size
        /// </summary>
        public Size BorderSize;

        /// <summary>
        /// Specifies if a border has been to exclude
        /// </summary>
        public bool ExcludeBorder;
    }
}
