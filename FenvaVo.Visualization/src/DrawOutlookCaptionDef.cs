using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to draw an outlook bar caption
    /// </summary>
    public class DrawOutlookCaptionDef : VisualizationDefBase {
        public DrawOutlookCaptionDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
        }

        /// <summary>
        /// Specifies a text
        /// </summary>
        public string Text;
    }

    /// <summary>
    /// A settings to draw a task group
    /// </summary>
    public class DrawTasksGroupDef : VisualizationDefBase {
        /// <summary>
        /// By default a group is plain, unselected, expanded, titled and collapsible; callers
        /// change only the flags that differ.
        /// </summary>
        public DrawTasksGroupDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
            this.IsSpecial = false;
            this.IsHighlighted = false;
            this.bIsSelected = false;
            this.bCanCollapse = true;
            this.bNoTitle = false;
            this.IsCollapsed = false;            
        }

        /// <summary>
        /// Specifies a special group mode
        /// </summary>
        public bool IsSpecial;

        /// <summary>
        /// Specifies if a group is highlighted
        /// </summary>
        public bool IsHighlighted;

        /// <summary>
        /// Specifies a selected state
        /// </summary>
        public bool bIsSelected;

        /// <summary>
        /// Specifies if a group can be collapsed
        /// </summary>
        public bool bCanCollapse;

        /// <summary>
        /// Specifies that a group hasn't a title
        /// </summary>
        public bool bNoTitle;

        /// <summary>
        /// Specifies if a group is collapsed
        /// </summary>
        public bool IsCollapsed;
    }

    /// <summary>
    /// A settings to draw a toolbox group
    /// </summary>
    public class DrawToolboxGroupDef : VisualizationDefBase {
        /// <summary>
        /// Same defaults as a task group, plus the older look and the active mode both switched
        /// off.
        /// </summary>
        public DrawToolboxGroupDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
            this.IsDotNet2003Look = false;
            this.IsActive = false;
            this.IsHighlighted = false;
            this.bIsSelected = false;
            this.bCanCollapse = true;
            this.bNoTitle = false;
            this.IsCollapsed = false;            
        }

        /// <summary>
        /// Specifies a .NET2003 look
        /// </summary>
        public bool IsDotNet2003Look;

        /// <summary>
        /// Specifies if an active mode
        /// </summary>
        public bool IsActive;

        /// <summary>
        /// Specifies if a group is highlighted
        /// </summary>
        public bool IsHighlighted;

        /// <summary>
        /// Specifies a selected state
        /// </summary>
        public bool bIsSelected;

        /// <summary>
        /// Specifies if a group can be collapsed
        /// </summary>
        public bool bCanCollapse;

        /// <summary>
        /// Specifies that a group hasn't a title
        /// </summary>
        public bool bNoTitle;

        /// <summary>
        /// Specifies if a group is collapsed
        /// </summary>
        public bool IsCollapsed;
    }
}
