using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
using ButtonState = FenvaVo.Shared.ButtonState;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to draw a control bar caption 
    /// </summary>
    public class DrawControlBarCaptionDef : VisualizationDefBase {
        /// <summary>
        /// The graphics surface, target rectangle and source object are handed to the base
        /// unchanged; every painter definition in this suite follows the same three-argument shape.
        /// </summary>
        public DrawControlBarCaptionDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
        }

        /// <summary>
        /// Identifies if the caption is active
        /// </summary>
        public bool Active;

        /// <summary>
        /// Specifies a border color
        /// </summary>
        public Color BorderColor;

        /// <summary>
        /// Specifies a border size for the bottom and right borders
        /// </summary>
        public Size BorderSize;

        /// <summary>
        /// Specifies a caption text
        /// </summary>
        public string CaptionText;

        /// <summary>
        /// Specifies a caption text color
        /// </summary>
        public Color TextColor;

        /// <summary>
        /// Specifies a caption font
        /// </summary>
        public Font CaptionFont;
    }

    /// <summary>
    /// A settings to draw a control bar border
    /// </summary>
    public class DrawControlBarBorderDef : DrawControlBarCaptionDef {
        /// <summary>
        /// BorderSize here hides the inherited field of the same name, so code holding this object
        /// through a DrawControlBarCaptionDef reference reads and writes a different field than
        /// code holding it as DrawControlBarBorderDef.
        /// </summary>
        public DrawControlBarBorderDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies a border size for the bottom and right borders
        /// </summary>
        public Size BorderSize;

        /// <summary>
        /// Specifies a caption rectangle
        /// </summary>
        public Rectangle CaptionRect;
    }

    /// <summary>
    /// A settings to draw a small caption button
    /// </summary>
    public class FrameCaptionButtonDef : VisualizationDefBase {
        public FrameCaptionButtonDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies button pressed status
        /// </summary>
        public bool Pressed;

        /// <summary>
        /// Specifies button hilighted status
        /// </summary>
        public bool Highlighted;       

        /// <summary>
        /// Specifies button disabled status
        /// </summary>
        public bool Disabled;

        /// <summary>
        /// Specifies button identifier
        /// </summary>
        public int ID;

        /// <summary>
        /// Specifies whether a small caption or not
        /// </summary>
        public bool IsSmallCaption;

        /// <summary>
        /// Specifies whether the parent form is active or not
        /// </summary>
        public bool IsActiveCaption;
        
        /// <summary>
        /// Specifies a parent form
        /// </summary>
        public Form ParentForm;        
    }

    /// <summary>
    /// A settings to draw a NC frame
    /// </summary>
    public class NcPaintDef : VisualizationDefBase {
        /// <summary>
        /// Holds everything a non-client painter needs in one pass: frame borders, caption metrics,
        /// system buttons and the ribbon and status bar parts that share the frame.
        /// </summary>
        public NcPaintDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies the system buttons
        /// </summary>
        public FrameCaptionButtonDef[] SysButtons;

        /// <summary>
        /// Specifies a border size
        /// </summary>
        public Size Borders;

        /// <summary>
        /// Specifies a system icon size
        /// </summary>
        public Size IconSize;

        /// <summary>
        /// Specifies a caption height
        /// </summary>
        public int CaptionHeight;

        /// <summary>
        /// Specifies a computed (real) caption height
        /// </summary>
        public int CaptionHeightDelta;

        /// <summary>
        /// Indicates if a NC area is active or not
        /// </summary>
        public bool Active;

        /// <summary>
        /// Indicates that a window has system menu
        /// </summary>
        public bool HasSysMenu;

        /// <summary>
        /// Indicates that a window has small caption
        /// </summary>
        public bool IsSmallCaption;

        /// <summary>
        /// Indicates the caption text
        /// </summary>
        public string CaptionText;

        /// <summary>
        /// Indicates if a ribbon is present
        /// </summary>
        public bool RibbonPresent;

        /// <summary>
        /// Indicates if a QAT is above the Ribbon
        /// </summary>
        public bool QATAboveRibbon;

        /// <summary>
        /// Indicates if a status bar is present
        /// </summary>
        public bool StatusBarPresent;

        /// <summary>
        /// Specifies the status bar height
        /// </summary>
        public int StatusBarHeight;

        /// <summary>
        /// Indicates if the ribbon status bar is present
        /// </summary>
        public bool RibbonStatusBarPresent;

        /// <summary>
        /// Specifies the ribbon status bar height
        /// </summary>
        public int RibbonStatusBarHeight;

        /// <summary>
        /// Indicates the ribbon tab area rectangle
        /// </summary>
        public Rectangle RibbonTabAreaRect;
    }

    /// <summary>
    /// A settings to draw a button
    /// </summary>
    public class DrawButtonDef : CommandObjectDef {
        /// <summary>
        /// Starts as a regular button that grays its image when inactive and is not treated as part
        /// of a dialog control; every other flag starts at its default false or zero.
        /// </summary>
        public DrawButtonDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
             this.ButtonMode = ToolBarButtonMode.Regular;
             this.GrayInactiveImage = true;
             this.IsParentDialogControl = false;            
        }

        /// <summary>
        /// Identifies an image to draw
        /// </summary>
        public IMAGES_IDS ImageID;

        /// <summary>
        /// Identifies that a button active methods must be ignored in design mode
        /// </summary>
        public bool IgnoreDesignMode;

        /// <summary>
        /// Specifies a text color
        /// </summary>
        public Color ForeColor;

        /// <summary>
        /// Identifies a button parent
        /// </summary>
        public object ButtonParent;

        /// <summary>
        /// Identifies that a parent toolbar is in a customize mode
        /// </summary>
        public bool CustomizeMode;

        /// <summary>
        /// Identifies that a parent toolbar is in an alternate customize mode
        /// </summary>
        public bool AltCustomizeMode;

        /// <summary>
        /// Identifies that a button is in a drop-down state
        /// </summary>
        public bool IsDroppedDown;

        /// <summary>
        /// Identifies that a button is a quick customize button
        /// </summary>
        public bool IsQuickCustomizeButton;
        
        /// <summary>
        /// Identifies that a button is a customize button
        /// </summary>
        public bool IsCustomizeButton;

        /// <summary>
        /// Specifies the regular toolbar mode
        /// </summary>
        public bool RegularToolbarMode;

        /// <summary>
        /// Identifies that a button has editable part
        /// </summary>
        public bool Editable;

        /// <summary>
        /// Identifies that a parent menu is a customize dialog
        /// </summary>
        public bool CustomizeDialog;

        /// <summary>
        /// Identifies that a button connects to a popup menu
        /// </summary>
        public bool ConnectToPopupMenu;

        /// <summary>
        /// Specifies a button to popup menu alignment
        /// </summary>
        public DockStyle MenuToButtonAlignment;

        /// <summary>
        /// Specifies that button must be drawn always as small
        /// </summary>
        public bool IgnoreLargeIconsMode;

        /// <summary>
        /// Specifies that button must be drawn in a smart mode
        /// </summary>
        public bool SmartMode;        

        /// <summary>
        /// Specifies that the first button of a group
        /// </summary>
        public bool FirstInGroup;

        /// <summary>
        /// Specifies that the last button of a group
        /// </summary>
        public bool LastInGroup;

        /// <summary>
        /// Identifies that button is in large mode
        /// </summary>
        public bool LargeMode;

        /// <summary>
        /// Identifies that button is forced in popup menu button mode
        /// </summary>
        public bool ForcePopupMenuButtonMode;

        /// <summary>
        /// Specifies if a button must display an inactive image as gray or not
        /// </summary>
        public bool GrayInactiveImage;

        /// <summary>
        /// Defines if a button edit part must query its fore color or not
        /// </summary>
        public bool QueryColorForEditPart;

        /// <summary>
        /// Identifies that a button is in a quick customize mode
        /// </summary>
        public bool IsQuickCustomizeMode;

        /// <summary>
        /// Specifies an arrow button rect for a combo box
        /// </summary>
        public Rectangle ArrowBounds;

        /// <summary>
        /// Specifies that a mouse hovers over an arrow button
        /// </summary>
        public bool MouseOverArrow;

        /// <summary>
        /// Specifies that an arrow is pressed
        /// </summary>
        public bool ArrowPressed;

        /// <summary>
        /// Identifies that a button is in a dialog control mode
        /// </summary>
        public bool IsParentDialogControl;
        
        /// <summary>
        /// Specifies a button mode
        /// </summary>
        public ToolBarButtonMode ButtonMode;

        /// <summary>
        /// Specifies the category color if a button is a ribbon context button
        /// </summary>
        public RibbonContextCategoryColor CategoryColor;

        /// <summary>
        /// Specifies or returns a button state
        /// </summary>
        public ButtonState ButtonState {
            // In design mode the state is always Inactive, whatever Pressed and Highlighted hold,
            // so the designer never shows a hover or pressed look. When both flags are set,
            // Pressed wins over Highlighted.
            get {
                if (GlobalSettings.DesignMode) {
                    // Keeps this object reachable until the design-mode branch returns.
                    GC.KeepAlive (this);
                    return ButtonState.Inactive;
                }
                else if (this.Pressed) {
                    return ButtonState.Pressed;
                }
                else if (this.Highlighted) {
                    return ButtonState.Highlighted;
                }
                else {
                    return ButtonState.Inactive;
                }
            }

            // Setting Pressed or Highlighted only raises that one flag and leaves the other as it
            // was, so setting Highlighted after Pressed still reads back as Pressed. Only Inactive
            // clears both flags; any other state value is ignored.
            set {
                if (value == ButtonState.Pressed) {                    
                   this.Pressed = true;
                }
                else if (value == ButtonState.Highlighted) {
                   this.Highlighted = true;
                }
                else if (value == ButtonState.Inactive) {
                   this.Pressed = false;
                   this.Highlighted = false;
                }
            }
        }
    }


    /// <summary>
    /// A settings to draw a splitter control
    /// </summary>
    public class DrawSplitterControlDef : VisualizationDefBase {
        /// <summary>
        /// Edge records the side the wrapped control was docked from, so the splitter can be drawn
        /// facing the right way.
        /// </summary>
        public DrawSplitterControlDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
        }

        /// <summary>
        /// From which edge a wrapped control was docked
        /// </summary>
        public DockEdge Edge;
        
        /// <summary>
        /// Specifies an autohide mode
        /// </summary>
        public bool AutoHideMode;
    }

    /// <summary>
    /// A settings to draw an edit box
    /// </summary>
    public class DrawEditDef : VisualizationDefBase {
        public DrawEditDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies that an edit must be drawn in an highlighted mode
        /// </summary>
        public bool Highlighted;

        /// <summary>
        /// Specifies that an edit must be drawn in a flat mode
        /// </summary>
        public bool Flat;

        /// <summary>
        /// Specifies that an edit must be drawn in a disabled mode
        /// </summary>
        public bool Disabled;

        /// <summary>
        /// Specifies an edit button mode
        /// </summary>
        public ToolBarButtonMode ButtonMode;

        /// <summary>
        /// Specifies that an edit must be drawn in a smart mode
        /// </summary>
        public bool SmartMode;        
    }

    /// <summary>
    /// A settings to draw a status bar pane
    /// </summary>
    public class DrawStatusBarPaneDef : VisualizationDefBase {
        /// <summary>
        /// Pane data and font are only referenced here; the painter reads them and this object does
        /// not dispose the font.
        /// </summary>
        public DrawStatusBarPaneDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
        }

        /// <summary>
        /// Specifies a status bar pane data
        /// </summary>
        public StatusBarPaneData PaneData;

        /// <summary>
        /// Specifies a status bar font
        /// </summary>
        public Font StatusBarFont;

        /// <summary>
        /// Identifies that a status bar has extended area
        /// </summary>
        public bool IsStatusBarHasExtendedArea;
    }

    /// <summary>
    /// A settings to draw an expanding box
    /// </summary>
    public class DrawExpandingBoxDef : VisualizationDefBase {
        public DrawExpandingBoxDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
        }

        /// <summary>
        /// Identifies an opened and closed box
        /// </summary>
        public bool IsOpened;

        /// <summary>
        /// Specifies a box color
        /// </summary>
        public Color BoxColor;
    }

    /// <summary>
    /// A settings to draw a keytip
    /// </summary>
    public class KeyTipDrawDef : VisualizationDefBase {
        public KeyTipDrawDef(Graphics grph, Rectangle rect, object obj) : base (grph, rect, obj) {
        }

        /// <summary>
        /// Identifier that a keytip indicates an enabled button
        /// </summary>
        public bool Enabled;
    }
}
