/*
 * Carries the inputs for one drawing request: the Graphics to draw on, the target area and the UI
 * object being drawn. Derived types add public flags, colours and sizes for particular kinds of
 * control. The object is fixed at construction, while ModifyRectArea can replace the area.
 * IsInstanceOfType lets drawing code test the stored object by type name.
 */
using FenvaVo.Shared;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Visualization {
    public class VisualizationDefBase {
        private Rectangle m_rect;
        private object m_object;
        public Graphics Graphics;
        /// <summary>
        /// Free for callers to use; nothing shown here reads it.
        /// </summary>
        public object Tag;

        public VisualizationDefBase(Graphics grph, Rectangle rect, object obj) {
            m_rect = rect;
            m_object = obj;
            Graphics = grph;
        }

        /// <summary>
        /// Passes the stored object, the type name and the immediate flag straight to GlobalUtils.
        /// </summary>
        public bool IsInstanceOfType(string typeName, bool immediate) {
            bool isInstanceOf = GlobalUtils.IsInstanceOfType(m_object, typeName, immediate);
            GC.KeepAlive(this); return isInstanceOf;
        }

        /// <summary>
        /// Uses immediate = true when no flag is given.
        /// </summary>
        public bool IsInstanceOfType(string typeName) { GC.KeepAlive(this); return IsInstanceOfType(typeName, true); }

        public object UIObject { get { return m_object; } }
        public Rectangle RectArea { get { return m_rect; } }
        /// <summary>
        /// Replaces the area in place, so later reads of RectArea see the new rectangle; the new
        /// value is not checked.
        /// </summary>
        public void ModifyRectArea(Rectangle rect) { m_rect = rect; }
    }

    public class CommandObjectDef : VisualizationDefBase {
        public bool Pressed;
        public bool Highlighted;
        public bool Checked;
        public bool IsDisabled;
        public bool ParentActive;
        public bool IsHorizontal;

        public CommandObjectDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) { }
    }

    public class AutoHideButtonVisualDef : VisualizationDefBase {
        public bool ActiveInGroup;
        public bool IsHorizontal;
        public DockEdge DockSide;
        public string Text;
        public Image ButtonImage;
        public bool Highlighted;

        public AutoHideButtonVisualDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) { }
    }

    public class TrackBarVisualDef : VisualizationDefBase {
        public bool IsHorizontal;

        public TrackBarVisualDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) { }
    }

    public class TrackBarButtonVisualDef : CommandObjectDef {
        public Color LineColor;
        public Color FillColor;
        public bool LeftButton;

        public TrackBarButtonVisualDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) { }
    }

    public class ControlVisualDef : VisualizationDefBase {
        public bool IsDialogControl;
        public bool PopupMenuMode;
        public bool FillAsRegularControlBar;
        public bool IsHorizontal;
        public bool IsFloating;
        public bool IsStandAloneMode;
        public bool IsQuickCustomizeMode;
        public bool IsRegularToolbarMode;
        public bool IgnoreCustomizeMode;
        public bool IsCustomizeMode;
        public bool IsParentActive;
        public Rectangle InternalClientRect;
        public Rectangle StatusBarExtArea;
        public bool SmartMode;
        public Rectangle RegularItemsArea;
        public bool LargeIconDelimiter;
        public bool UseLargeImages;
        public bool ExcludeBorder;
        public Size ButtonSize;
        public Size ImageSize;
        public ControlVisualDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) { }
    }

    public class DrawObjectBorderDef : VisualizationDefBase {
        public Color BorderColorOuter;
        public Color BorderColorInner;
        public Padding BorderSize;

        public DrawObjectBorderDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
            // BorderSize is a Padding field, so setting All changes its stored value directly,
            // giving every edge a width of 1 instead of the all-zero default.
            BorderSize.All = 1;
            GC.KeepAlive(this);
        }
    }

    public class DrawBarBorderDef : ControlVisualDef {
        public bool ConnectMenuToParent;
        public Rectangle RectParentMenuButton;
        public int LeftBorder;
        public int RightBorder;
        public int TopBorder;
        public int BottomBorder;

        public DrawBarBorderDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) { }
    }
}
