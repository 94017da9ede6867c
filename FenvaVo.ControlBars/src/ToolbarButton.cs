/*
 * Represents one command-bar button whose shared command data (images, key tip, names,
 * description, shortcuts) lives in a CommandEntry. That entry is held by the CommandManager of the
 * owning CommandBarManager and is found by the button's ID. The ID and CommandName setters create
 * or join entries, and while no manager is attached they cache their values so the CmdBarManager
 * setter can replay them. Event handlers are kept in the inherited m_handlers list under static
 * keys, which lets CopyFrom, CopyHandlers and the CommandName setter move them between buttons
 * that share a command. Painting runs through DrawInternal, which picks an image with
 * GetDisplayImage, lays out image and text, and hands fills and borders to the VisualManager.
 * Persistence uses GetObjectData and FromSerializationInfo with fixed string keys; Recreate and
 * Clone build on these.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.ControlBars.Design;

namespace FenvaVo.ControlBars
{
    [Serializable]
    [ToolboxItem(false)]
    [Designer(typeof(DORVANEXToolbarButtonDesigner))]
    [DefaultEvent("ExecuteCommand")]
    [DesignerSerializer(typeof(DORVANEXToolbarButtonSerializer), typeof(CodeDomSerializer))]
    [DesignTimeVisible(false)]
    public partial class ToolbarButton : CommandButton, ISupportCmdUI, IDataObject, ICloneable, ISerializable
    {
        /// <summary>
        /// The bar that currently owns the button; it changes only through the ParentCommandBar
        /// setter, and ParentCommandBarChanging handlers can veto that change. ButtonMode,
        /// IsHorizontal, ContainsPoint and OnFillDrawButtonDef read this field directly, and
        /// ButtonMode treats null as Regular.
        /// </summary>
        protected CommandBar m_parentCommandBar = null; // bar the object belongs to
        /// <summary>
        /// Backing value of Selected; OnDrawCustomizeSelection draws the two-pixel selection frame
        /// only while this is true and customize mode is on.
        /// </summary>
        protected bool m_isSelected = false;
        /// <summary>
        /// Returned by CanResize; Init resets it to false.
        /// </summary>
        protected bool m_canResize = false;
        /// <summary>
        /// Static, so a change affects every button in the process, not one instance.
        /// </summary>
        protected static int VertBorder = 1; // vertical border between the object and two adjacent separators
        /// <summary>
        /// Round-tripped through the "Locked" key by GetObjectData and FromSerializationInfo, and
        /// written by the Locked setter.
        /// </summary>
        protected bool m_locked = false; // if TRUE, user should not be able to drag hide the object
        /// <summary>
        /// Checked by FillInterior, which then draws nothing; DrawInternal decides whether to fill
        /// through its own fillInterior argument and does not consult this flag.
        /// </summary>
        protected bool m_bDisableFill = false; // if TRUE, do not call VisualManagerXP::OnFillButtonInterior
        /// <summary>
        /// Reset by Init and round-tripped through the "UserButton" key.
        /// </summary>
        protected bool m_bUserButton = false; // If set to true, befor serializing  button object will be converted to
        // ToolbarButton. You will have to convert it back manually after writing to file.
        // Use this flag when you add new button type.
        protected bool m_basicCommand = true; // RarelyUsed = !BasicCommand
        protected bool m_CanExecuteDefaultCommand = false; // Can execute last action.
        /// <summary>
        /// Serialized under "ShowTooltipAlways"; FromSerializationInfo reads it inside a try block,
        /// so data written without that key still loads.
        /// </summary>
        protected bool m_showTooltipAlways = false; // Always show tooltip, regarldess of showToolTips property
        // of parent bar.
        protected HDPIImageMode m_hdpiImageMode = HDPIImageMode.Inherit;
        protected Control m_recordingControl = null; // For macro recording purpose.

        /// <summary>
        /// Created by the parameterless constructor only; the serialization constructor does not
        /// create it, so RelatedForms returns null on a deserialized button.
        /// </summary>
        protected ArrayList m_relatedForms = null; // forms this control belongs to

        /// <summary>
        /// Static layout constants shared by all buttons. DrawInternal puts m_textMargin between
        /// the edge, the image and the text, and for image-above-text layout uses 2 * m_textMargin
        /// plus the image height as the image row: with 3 and a 16-pixel image that row is 22
        /// pixels.
        /// </summary>
        protected static int m_textMargin = 3; // x-space between margins and text drawing
        /// <summary>
        /// CalcImageOffset places a large image m_largeImageMargin + 1 pixels below the top, which
        /// is 3 pixels with the value 2.
        /// </summary>
        protected static int m_largeImageMargin = 2; // x-space between margins and image drawing (large)
        protected static int m_smallImageMargin = 3; // x-space between margins and image drawing (small)

        /// <summary>
        /// Keys into the inherited m_handlers EventHandlerList, which finds entries by key
        /// identity, so the same static object must be used to add, remove and read a handler.
        /// Because the keys are static, CopyFrom, CopyHandlers and the CommandName setter can read
        /// another button's handlers with them. Two keys are strings and three are plain objects;
        /// only identity is compared, so either kind works.
        /// </summary>
        private static object EventUpdateCommandUI = "UpdateCommandUI";
        private static object EventExecuteCommand = "ExecuteCommand";
        private static object EventWidthChanging = new object();
        private static object EventParentCommandBarChanging = new object();
        private static object EventParentCommandBarChanged = new object();

        /// <summary>
        /// The button's own bitmap, which takes precedence over every command-entry image in
        /// GetDisplayImage. The CustomImage setter and SetCustomImage store a clone of what they
        /// receive, so callers keep their own image and the button owns and disposes this copy.
        /// </summary>
        protected Bitmap m_customImage = null;
        // Grayscale and simplified copies, made once for each source image and kept while it lives.
        static readonly ConditionalWeakTable<Image, Bitmap> m_grayImages = new ConditionalWeakTable<Image, Bitmap>(), m_simpleImages = new ConditionalWeakTable<Image, Bitmap>();
        /// <summary>
        /// Disabled rendering of m_customImage, built with DrawManager.CreateDisabledImage from the
        /// current visual manager colors. DisabledImage returns it before consulting the command
        /// entry, and OnVisualManagerChanged rebuilds it when the theme changes.
        /// </summary>
        protected Bitmap m_customDisabledImage = null;
        /// <summary>
        /// Faded and shadow copies of the custom image; the CustomImage setter builds each one only
        /// when the command entry has no image of that kind, and FadedImage and ShadowImage return
        /// them first.
        /// </summary>
        protected Bitmap m_customFadedImage = null;
        protected Bitmap m_customShadowImage = null;

        /// <summary>
        /// Returned by IsSyncSource for ISupportCmdUI; Init sets it to false.
        /// </summary>
        protected bool m_syncSource = false;        // m_CmdButtonProperties.is source of command UI synchronization
        protected object m_userData = null;		// any user object

        /// <summary>
        /// Backing value of CanStretch.
        /// </summary>
        protected bool m_canStretch = false;
        /// <summary>
        /// -1 means nothing is pending; the CmdBarManager setter replays the ID and the cached
        /// command name only when this differs from -1.
        /// </summary>
        protected int m_cachedID = -1; // we cache ID here in case of InitComplete come late.
        //             The reason of this is in RAD according to VS.NET generated code, ctrl ID
        //             assignment comes after AddCommandBar.
        protected string m_cachedCommandName = ""; // cached command name
        /// <summary>
        /// First and second line of a split label; ResetTextSize clears both to null so a stale
        /// split is not reused.
        /// </summary>
        protected string m_textFirstLine = null;
        protected string m_textSecondLine = null;
        /// <summary>
        /// A width and height of -1 mark a size that has not been measured. ResetTextSize restores
        /// this sentinel whenever the text or the collapse state changes, so code using the cache
        /// must treat -1 as "measure again".
        /// </summary>
        protected Size m_cachedTextSizeHorz = new Size(-1, -1);
        protected Size m_cachedTextSizeVert = new Size(-1, -1);
        protected Size m_cachedSecondLineSize = new Size();
        /// <summary>
        /// DrawInternal sets this on every paint. With a label drawn it is the label's start offset
        /// plus its measured width (or height when vertical); otherwise it is the button's left (or
        /// top) edge.
        /// </summary>
        protected int m_endLabelOffset = 0; // end of text label horizontal ofssetion rectangle
        // Mostly used for arrow drawing etc.
        protected CommandBarManager m_cmdBarManager = null; // the owning Manager of a button (for easier access to CommandBarManager properties)
        /// <summary>
        /// Read by ArrowRect, copied into DrawButtonDef.ArrowBounds, and used by GetKeyTipRectSplit
        /// to centre the split key tip.
        /// </summary>
        protected Rectangle m_arrowRect = Rectangle.Empty; // dont use arrowButton. It's deprecated 12.23.03
        // Use this rect instead.
        protected Rectangle m_displayedImageRect = Rectangle.Empty;
        /// <summary>
        /// Raw flag behind ReplaceDefaultCommand; that getter also requires a non-menu button
        /// outside large image mode.
        /// </summary>
        protected bool m_replaceDefaultCommand = false;

        protected Size m_cachedSmartSize = new Size();
        /// <summary>
        /// Current collapse state and its allowed range. The CollapseState setter clamps into the
        /// range between m_minAllowedCollapseState and m_maxAllowedCollapseState, while all three
        /// getters report Large for a separator whatever is stored.
        /// </summary>
        protected ToolbarButtonCollapseState m_currentCollapseState = ToolbarButtonCollapseState.Small;
        protected ToolbarButtonCollapseState m_minAllowedCollapseState = ToolbarButtonCollapseState.Small;
        protected ToolbarButtonCollapseState m_maxAllowedCollapseState = ToolbarButtonCollapseState.Large;
        /// <summary>
        /// Temporary override: when not None, LargeImageMode treats Large as true and ShowText uses
        /// this in place of CollapseState.
        /// </summary>
        protected ToolbarButtonCollapseState m_tempState = ToolbarButtonCollapseState.None;

        /// <summary>
        /// Popup bar opened by the button. IsDroppedDown reports its Visible flag, the IsSeparator
        /// setter closes it at design time, and OnFillDrawButtonDef compares its screen edges with
        /// the button's.
        /// </summary>
        protected PopupMenuBar m_popupMenuBar;

        /// <summary>
        /// Backing fields for the plain properties that follow. Init sets HashedCommand, Editable,
        /// ClosePopupMenuOnClick, CanAddToCustomizeList and CloseBackstageOnClick to true and
        /// TextAlignment to Center; the rest keep their CLR defaults until set.
        /// </summary>
        private bool m_canUpdateUI;
        private string m_keyTipSplit;
        private ToolbarButton m_parentButton;
        private bool m_exclusive;
        private bool m_ignoreImageArea;
        private bool m_closePopupMenuOnClick;
        private bool m_editable;
        private bool m_popup;
        private string m_toolTipText;
        private bool m_quickCustomizeMode;
        private Toolbar m_quickCustomizeToolbar;
        private bool m_hashedCommand;
        private bool m_IsItemList;
        private bool m_IsWindowPositionMenu;
        private bool m_serializeItemList;
        private bool m_canAddToCustomizeList;
        private bool m_largeIconsDelimiterMode;
        private bool m_largeIconArea;
        private StringAlignment m_textAlignment;
        private bool m_clickArrow;
        private bool m_firstInGroup;
        private bool m_lastInGroup;
        private bool m_horzOnly;
        private bool m_closeBackstageOnClick;

        /// <summary>
        /// Rebuilds the button from the keys GetObjectData writes. Init runs first, so every field
        /// not read below returns to its default. Every key except KeyTip and ShowTooltipAlways is
        /// required: a missing one makes SerializationInfo throw, and the serialization constructor
        /// then disposes the half-built button. ShowText and ShowImage are stored but not read
        /// here, because both are computed getters.
        /// </summary>
        protected void FromSerializationInfo(SerializationInfo info, StreamingContext context)
        {
            Init();
            string text;
            string visualState;
            EnumConverter enumConverter;
            RectangleConverter rc = new RectangleConverter();
            // Bounds is parsed under GlobalSettings.SerializationCulture. The same culture must be
            // in effect as when GetObjectData formatted it, or the list separator may differ and
            // ConvertFromString fails.
            text = info.GetString("RectButton");
            Bounds = (Rectangle)rc.ConvertFromString(null, GlobalSettings.SerializationCulture, text);
            Visible = info.GetBoolean("Visible");
            Hidden = info.GetBoolean("Hidden");
            // Text goes into m_text directly, which skips the Text setter's command-table lookup
            // and its PropertyChanged notification.
            m_text = info.GetString("ButtonText");
            ToolTipText = info.GetString("ButtonTooltipText");
            Highlighted = info.GetBoolean("Highlighted");
			Pressed = info.GetBoolean("Pressed");
			Checked = info.GetBoolean("Checked");
            Enabled = info.GetBoolean("Enabled");
            Wrap = info.GetBoolean("Wrap");
            Editable = info.GetBoolean("Editable");
            ClosePopupMenuOnClick = info.GetBoolean("ClosePopupMenuOnClick");
            // base.ID bypasses this class's ID setter, so the restored ID is not registered with
            // any CommandManager at this point.
            base.ID = info.GetInt32("ButtonID");
            m_locked = info.GetBoolean("Locked");
            Popup = info.GetBoolean("Popup");
            m_bDisableFill = info.GetBoolean("DisableFill");
            m_bUserButton = info.GetBoolean("UserButton");
            BasicCommand = info.GetBoolean("IsBasicCommand");
            Exclusive = info.GetBoolean("Exclusive");
            CanUpdateCommandUI = info.GetBoolean("CanUpdateCommandUI");
            // The CustomImage setter clones the stored image and builds the derived faded, shadow
            // and disabled copies; a null value only clears them.
            CustomImage = info.GetValue("CustomImage", typeof(System.Drawing.Image)) as System.Drawing.Image;
            IsSeparator = info.GetBoolean("IsSeparator");
            enumConverter = new EnumConverter(typeof(CommandButtonVisualState));
            visualState = info.GetString("VisualState");
            // The enum is stored by member name, so renaming a CommandButtonVisualState member
            // breaks loading of data that used the old name.
            VisualState = (CommandButtonVisualState)enumConverter.ConvertFromString(null, GlobalSettings.SerializationCulture, visualState);
            // Read defensively: data written without this key throws, and the exception is
            // swallowed. The KeyTip setter also throws for more than two characters and stores
            // only when a command entry is found, so on a button without a manager the value is
            // dropped.
            try {
                KeyTip = info.GetString("KeyTip");
            } 
            catch (Exception) {
                // no need to do anything. 
                // backward compatibility problem.
            }
            try {
                ShowTooltipAlways = info.GetBoolean("ShowTooltipAlways");
            } 
            catch (Exception) {
                // no need to do anything. 
                // backward compatibility problem.
            }

            // GC.KeepAlive(this) keeps the button reachable until this point; the same call recurs
            // throughout the class and has no other effect.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates the related-forms list and then resets all state through Init. If Init throws,
        /// base.Dispose(true) releases base-class resources and the exception still reaches the
        /// caller.
        /// </summary>
        public ToolbarButton()
        {
            bool isCompleted = false;
            try {
                m_relatedForms = new ArrayList();
                Init();
                isCompleted = true;
            } 
            finally {
                if (!isCompleted) {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// ISerializable constructor used by formatters. State is rebuilt through
        /// FromSerializationInfo, with the same dispose-on-failure pattern as the default
        /// constructor.
        /// </summary>
        protected ToolbarButton(SerializationInfo info, StreamingContext context) 
        {
            bool completed = false;
            try {
                FromSerializationInfo(info, context);
                completed = true;
            }
            finally {
                if (!completed) {
                    base.Dispose(true);
                }
            }
        }


        /// <summary>
        /// Resets the button to its defaults; both constructors and FromSerializationInfo run it.
        /// It also subscribes OnVisualManagerChanged to the global notifier, which then holds a
        /// reference to this button until DisposeResources unsubscribes.
        /// </summary>
        protected void Init()
        {
            // Stores this type's name into a process-wide static; every call writes the same
            // value.
            FenvaVo.Shared.ObjectName.ToolbarButtonName = typeof(ToolbarButton).Name;

            ResetTextSize();
            // should be always in the firs place( set to -1 ). Read the comments of this member
            m_cachedID = -1;
            m_cachedCommandName = "";
            // True makes the ID setter register the button in the CommandManager; false turns ID
            // into a plain stored value.
            HashedCommand = true;
            IsItemList = false;
            IsWindowPositionMenu = false;
            SerializeItemList = false;

            VisualState = CommandButtonVisualState.None;
            Visible = true;
            Hidden = false;
            Highlighted = false;
			Pressed = false;
			Checked = false;
            m_isSelected = false;
            Enabled = true;
            Wrap = false;
            TextImagePosition = TextImageRelation.ImageBeforeText;
            Editable = true;
            Popup = false;
            m_bDisableFill = false;
            m_bUserButton = false;

            m_canResize = false;
            m_canStretch = false;

            // Does the object support command UI ?
            // ToolbarButtons don't but if UpdateCommandUI event is subscribed, they do !
            CanUpdateCommandUI = false;

            m_replaceDefaultCommand = false;

            // Always show tooltip, regarldess of showToolTips property of parent bar.
            m_showTooltipAlways = false;

            m_hdpiImageMode = HDPIImageMode.Inherit;

            // Center selects HorizontalCenter in DrawInternal's horizontal text flags; any other
            // value draws left-aligned text.
            TextAlignment = StringAlignment.Center;
            m_syncSource = false;
            m_basicCommand = true;
            ClosePopupMenuOnClick = true;
			m_recordingControl = null;

            // for command determination
            m_text = "";
            ToolTipText = "";
            QuickCustomizeMode = false;
            VisualState = 0;
            m_customImage = null;
            m_customDisabledImage = null;
            Exclusive = false;
            ClickArrow = false;
            ParentButton = null;
            m_userData = null;

            m_arrowRect = new Rectangle();

            // The range is set before the current value, so the stored state starts inside it.
            // These are field writes and raise no PropertyChanged.
            m_minAllowedCollapseState = ToolbarButtonCollapseState.Small;
            m_maxAllowedCollapseState = ToolbarButtonCollapseState.Large;
            m_currentCollapseState = ToolbarButtonCollapseState.Small;

            GlobalNotifier.GetInstance().VisualManagerChanged += new EventHandler(OnVisualManagerChanged);
            CanAddToCustomizeList = true;
            CloseBackstageOnClick = true;
        }

        /// <summary>
        /// Virtual hook used by Recreate. A derived class can override it to read its own extra
        /// keys after calling this base version.
        /// </summary>
        protected virtual void CloneFromSerializationInfo(SerializationInfo info, StreamingContext context)
        {
            FromSerializationInfo(info, context);
        }

        //////////////////////////////////// Event //////////////////////////////////////////////////
        public event EventHandler ParentCommandBarChanged {
            // Handlers are kept in m_handlers under a static key rather than in a field, so
            // CopyHandlers can move them between buttons.
            add {
                m_handlers.AddHandler(EventParentCommandBarChanged, value);
                GC.KeepAlive(this);
            }
            remove {
                m_handlers.RemoveHandler(EventParentCommandBarChanged, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Invokes the combined delegate stored under the key with the given sender; with no
        /// subscriber nothing happens. OnParentCommandBarChanged calls this after the new bar has
        /// been stored.
        /// </summary>
        public void raise_ParentCommandBarChanged(object sender, EventArgs e)
        {
            EventHandler handler = (EventHandler)m_handlers[EventParentCommandBarChanged];
            if (handler != null) handler(sender, e);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Subscribers may set AllowChange to false on the event arguments to keep the current bar.
        /// </summary>
        public event ParentCommandBarChangingHandler ParentCommandBarChanging {
            add {
                m_handlers.AddHandler(EventParentCommandBarChanging, value);
                GC.KeepAlive(this);
            }
            remove {
                m_handlers.RemoveHandler(EventParentCommandBarChanging, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// OnParentCommandBarChanging calls this and then reads e.AllowChange, so a handler's
        /// answer reaches the ParentCommandBar setter.
        /// </summary>
        public void raise_ParentCommandBarChanging(object sender, ToolBarButtonParentChagingEventArgs e)
        {
            ParentCommandBarChangingHandler handler = (ParentCommandBarChangingHandler)m_handlers[EventParentCommandBarChanging];
            if (handler != null) handler(sender, e);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Subscribers may rewrite NewWidth; the Width setter applies whatever value is left in the
        /// arguments.
        /// </summary>
        public event WidthChangingHandler WidthChanging {
            add {
                m_handlers.AddHandler(EventWidthChanging, value);
                GC.KeepAlive(this);
            }
            remove {
                m_handlers.RemoveHandler(EventWidthChanging, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Raised by OnWidthChanging before the Width setter writes base.Width.
        /// </summary>
        public void raise_WidthChanging(object sender, ToolBarButtonWidthChangingEventArgs e)
        {
            WidthChangingHandler handler = (WidthChangingHandler)m_handlers[EventWidthChanging];
            if (handler != null) handler(sender, e);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Subscribing switches CanUpdateCommandUI on and unsubscribing switches it off, so the
        /// flag reflects the most recent add or remove.
        /// </summary>
        public event EventHandler UpdateCommandUI {
            add {
                m_handlers.AddHandler(EventUpdateCommandUI, value);
                CanUpdateCommandUI = true;
            }
            remove {
                m_handlers.RemoveHandler(EventUpdateCommandUI, value);
                CanUpdateCommandUI = false;
            }
        }
        /// <summary>
        /// Fires the update handlers. CanUpdateCommandUI is not checked here, so the caller decides
        /// whether to raise the event.
        /// </summary>
        public void raise_UpdateCommandUI(object sender, EventArgs e)
        {
            EventHandler handler = (EventHandler)m_handlers[EventUpdateCommandUI];
            if (handler != null) handler(sender, e);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Written by the UpdateCommandUI accessors, Init, deserialization and CopyFrom.
        /// </summary>
        [Description("If true, button fires UpdateCommandUI event at idle time. Keep this property false unless you subscribe to UpdateCommandUI for this button.")]
        [Category("FenvaVo")]
        [DefaultValue(false)]
        public bool CanUpdateCommandUI
        {
            get {
                return m_canUpdateUI;
            }
            set {
                m_canUpdateUI = value;
            }
        }

        /// <summary>
        /// Convenience raiser that uses this button as sender and EventArgs.Empty.
        /// </summary>
        public void Raise_UpdateCommandUI()
        {
            raise_UpdateCommandUI(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// The designer's default event through DefaultEvent. HasExecuteHandler tests these
        /// handlers, and CopyHandlers and the CommandName setter copy them.
        /// </summary>
        public event ExecuteCommandEventHandler ExecuteCommand {
            add {
                m_handlers.AddHandler(EventExecuteCommand, value);
                GC.KeepAlive(this);
            }
            remove {
                m_handlers.RemoveHandler(EventExecuteCommand, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Called by OnExecuteCommand; when no handler is stored, the command is ignored without
        /// error.
        /// </summary>
        public void raise_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ExecuteCommandEventHandler handler = (ExecuteCommandEventHandler)m_handlers[EventExecuteCommand];
            if (handler != null) handler(sender, e);
            GC.KeepAlive(this);
        }    


        /// <summary>
        /// Teardown for Dispose(true). It removes the button from the CommandManager's hash so the
        /// command table no longer returns it, unsubscribes from VisualManagerChanged, and disposes
        /// the owned custom bitmaps.
        /// </summary>
        private void DisposeResources()
        {
            CommandManager cmdManager = GetCommandManager();
            if (cmdManager != null) {
                cmdManager.RemoveCommandFromHash(this);
            }

            // A fresh delegate works for removal because delegates compare equal by target and
            // method.
            GlobalNotifier.GetInstance().VisualManagerChanged -= new EventHandler(OnVisualManagerChanged);
            Image temp;
            temp = m_customImage;
            if (temp != null) temp.Dispose();
            temp = m_customDisabledImage;
            if (temp != null) temp.Dispose();
            temp = m_customFadedImage;
            if (temp != null) temp.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Copies srcButton's serializable state into this button by writing it to a
        /// SerializationInfo and reading it back through CloneFromSerializationInfo. Only the keys
        /// GetObjectData writes are copied; handlers, command-entry images and the parent bar are
        /// not. Init runs first, so every other field returns to its default. The
        /// FormatterConverter lets SerializationInfo convert stored values when they are read.
        /// </summary>
        public void Recreate(ToolbarButton srcButton)
        {
            SerializationInfo info =
                new SerializationInfo(typeof(ToolbarButton), new FormatterConverter());
            StreamingContext context = new StreamingContext(StreamingContextStates.All);
            srcButton.GetObjectData(info, context);
            CloneFromSerializationInfo(info, context);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("FenvaVo")]
        [Description("Unique command identifier this button is related to. This value is assigned automatically by the library. However, you can set it manually to quickly assign the button to another command.")]
        public override int ID {
            // Registers the button under its command ID. In quick-customize mode, or with
            // HashedCommand false, the value is only stored. With no CommandManager yet, the value
            // is also kept in m_cachedID for the CmdBarManager setter to replay. Otherwise a
            // changed ID first unregisters the old one. A non-negative new ID then either creates
            // a CommandEntry or, at design time, joins the existing command, and the button is
            // hashed under it. Assigning the current ID does nothing.
            set {
                if (!QuickCustomizeMode && HashedCommand) {
                    CommandManager cmdManager = GetCommandManager();
                    if (cmdManager == null) {
                        // cache it here and assign to ID later when references to cmdManager become available.
                        m_cachedID = value;
                        // base.ID is set too, so ID reads back the assigned value before a manager
                        // arrives.
                        base.ID = value;
                        return;
                    }

                    if (ID != value) {
                        // Negative IDs are never hashed, so only a non-negative old ID needs
                        // removing.
                        if (ID >= 0) {
                            cmdManager.RemoveCommandFromHash(this);
                        }

                        base.ID = value;
                        if (ID >= 0) {
                            // Next button ID
                            if (GlobalSettings.DesignMode && ParentCommandBar != null) {
                                CommandBarManager cmdBarManager = ParentCommandBar.ParentCommandBarManager;
                                // At design time this keeps the manager's next free ID above every
                                // assigned ID: with NextButtonID 50 and ID 57 it becomes 58, while
                                // ID 40 leaves it at 50.
                                if (cmdBarManager != null && cmdBarManager.NextButtonID <= ID) {
                                    cmdBarManager.NextButtonID = ID + 1;
                                }
                            }

                            // Concatenates the command names of all ancestor buttons, outermost
                            // first and without separators: a button under "Recent", which is
                            // under "File", gets the path "FileRecent".
                            string parentPath = "";
                            ToolbarButton parentButton = ParentButton;
                            if (parentButton != null) {
                                do {
                                    parentPath = parentButton.CommandName + parentPath;
                                    parentButton = parentButton.ParentButton;
                                }
                                while (parentButton != null);
                            }

                            // The first button with a new ID creates the CommandEntry from itself;
                            // later buttons with the same ID share that entry.
                            if (cmdManager.FindEntryByID(ID) == null) {
                                CommandEntry cmdEntry = new CommandEntry(this);
                                cmdEntry.ParentPath = parentPath;
                                cmdManager.AddCommand(cmdEntry);
                            }
                            else if (DesignMode) {
                                // Design time with an existing entry: the button adopts that
                                // command's name, plus the event handler and text of the first
                                // button already registered for it. With no registered button, its
                                // own generated handler is removed. This branch uses the base
                                // DesignMode, not GlobalSettings.DesignMode.
                                CommandEntry cmdEntry = cmdManager.FindEntryByID(ID);
                                // Designer-generated texts start with this prefix; only those are
                                // replaced by the command name.
                                if (Text.StartsWith("dorvanexBtn")) {
                                    Text = cmdEntry.CommandName;
                                }
                                ArrayList aList = cmdManager.ObjectsFromCommand(cmdEntry.CommandID);
                                if (aList != null && aList.Count > 0) {
                                    ToolbarButton viewButton = aList[0] as ToolbarButton;
                                    ChangeExecuteCommandHandler(viewButton);
                                    Text = viewButton.Text;
                                }
                                else {
                                    RemoveExecuteCommandHandler();
                                }
                            }
                            // Reached for every changed non-negative ID, whether the entry was
                            // created or found.
                            cmdManager.AddCommandToHash(this);
                        }
                    }
                }
                else {
                    base.ID = value;
                }
            }
        }

        // we redefine image properties here. If we don't do that, each time we call glb_####CommandManager::ID::set(...);
        // we lose images we've assigned previously.
        [Category("FenvaVo - Images")]
        [Description("Specifies button large image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image.")]
        [DefaultValue(typeof(Bitmap), "nullptr")]
        public virtual System.Drawing.Bitmap LargeImage
        {
            // Images live on the CommandEntry found by ID, so every button sharing the ID sees the
            // same bitmap. Without a manager or entry the getter returns null, and the setter
            // drops the value and raises nothing.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.LargeImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.LargeImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LargeImage"));

                    // Default command image sizes : normal and large. In the design mode adjust default maximum collapsed state 
                    if (GlobalSettings.DesignMode && (ButtonMode == ToolBarButtonMode.Menu)) {
                        // At design time a menu button given a large image is widened to Large.
                        // The maximum is raised first because the CollapseState setter clamps to
                        // MaxAllowedCollapseState and would otherwise hold the old limit.
                        MaxAllowedCollapseState = ToolbarButtonCollapseState.Large;
                        CollapseState = ToolbarButtonCollapseState.Large;
                    }
                }
            }
        }
        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - Images")]
        [Description("Specifies button default image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image.")]
        public virtual System.Drawing.Bitmap HiColorImage {
            // Stored on the shared entry like LargeImage; GetDisplayImage uses it as the normal
            // image when no large image applies.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.HiColorImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HiColorImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HiColorImage"));
                }
            }
        }

        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - Images")]
        [Browsable(false)]
        public virtual System.Drawing.Bitmap LowColorImage
        {
            // Returns null, and the setter discards its value, so this implementation gives the
            // low-color branch of GetDisplayImage and ShouldSerializeLowColorImage no image.
            get {
                return null;
            }
            set {
            }
        }

        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - Images")]
        public virtual System.Drawing.Bitmap ColdImage
        {
            // GetDisplayImage returns this image, or its HDPI form, while the button is not
            // highlighted.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.ColdImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.ColdImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ColdImage"));
                }
            }
        }

        [Description("Specifies button disabled small image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image. By default the library generates this image from HiColorImage.")]
        [Category("FenvaVo - Images")]
        [DefaultValue(typeof(Bitmap), "nullptr")]
        public virtual System.Drawing.Bitmap DisabledImage
        {
            // Precedence: the custom disabled bitmap first, then the entry's disabled menu image
            // for Menu and SmartMode buttons, then the entry's disabled image. The setter writes
            // only to the entry, so while a custom image exists this getter keeps returning the
            // custom disabled copy.
            get {
                if (m_customDisabledImage != null) return m_customDisabledImage;
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;

                if (ButtonMode == ToolBarButtonMode.Menu || ButtonMode == ToolBarButtonMode.SmartMode) {
                    // menu button: take disabled menu image if avaialable
                    if (cmdManager.DisabledMenuImage != null) {
                        Bitmap image = cmdManager.DisabledMenuImage;
                        GC.KeepAlive(this);
                        return image;
                    }
                }

                Bitmap bitmap = cmdManager.DisabledImage;
                GC.KeepAlive(this);
                return bitmap;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.DisabledImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DisabledImage"));
                }
            }
        }

        [Category("FenvaVo - Images")]
        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Description("Specifies button disabled small image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image. By default the library generates this image from LargeImage.")]
        public virtual System.Drawing.Bitmap DisabledLargeImage
        {
            // For Menu and SmartMode buttons that have a disabled menu image, large image mode
            // returns the entry's disabled large image if there is one, and the disabled menu
            // image otherwise. All other buttons read the entry's disabled large image directly.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;

                if (ButtonMode == ToolBarButtonMode.Menu || ButtonMode == ToolBarButtonMode.SmartMode) {
                    // menu button: take disabled menu image if avaialable
                    if (cmdManager.DisabledMenuImage != null) {
                        if (LargeImageMode && cmdManager.DisabledLargeImage != null) {
                            Bitmap image = cmdManager.DisabledLargeImage;
                            GC.KeepAlive(this);
                            return image;
                        }
                        else {
                            Bitmap image = cmdManager.DisabledMenuImage;
                            GC.KeepAlive(this);
                            return image;
                        }
                    }
                }

                Bitmap bitmap = cmdManager.DisabledLargeImage;
                GC.KeepAlive(this);
                return bitmap;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.DisabledLargeImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DisabledLargeImage"));
                }
            }
        }

        [Category("FenvaVo - Images")]
        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Description("Specifies button default menu image. Set this property only if menu and toolbar image should have different sizes.")]
        public virtual System.Drawing.Bitmap MenuImage
        {
            // GetDisplayImage prefers this over the normal images for Menu and SmartMode buttons
            // that are enabled and outside large image mode.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.MenuImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.MenuImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MenuImage"));
                }
            }
        }

        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - Images")]
        public virtual System.Drawing.Bitmap DisabledMenuImage
        {
            // GetDisplayImage returns this for disabled Menu and SmartMode buttons outside large
            // image mode, but only when MenuImage is also set.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.DisabledMenuImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.DisabledMenuImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DisabledMenuImage"));
                }
            }
        }

        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Description("Specifies button's HDPI large image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image.")]
        [Category("FenvaVo - HDPI Images")]
        public virtual System.Drawing.Bitmap HDPILargeImage
        {
            // HDPI variant; GetDisplayImage uses it only while DisplayHDPIImage is true and falls
            // back to LargeImage otherwise.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.HDPILargeImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HDPILargeImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HDPILargeImage"));
                }
            }
        }
        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - HDPI Images")]
        [Description("Specifies button's HDPI default image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image.")]
        public virtual System.Drawing.Bitmap HDPIHiColorImage
        {
            // HDPI variant of HiColorImage; the ribbon customize list also draws it when
            // DisplayHDPIImage is true.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.HDPIHiColorImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HDPIHiColorImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HDPIHiColorImage"));
                }
            }
        }

        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - HDPI Images")]
        public virtual System.Drawing.Bitmap HDPIColdImage
        {
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.HDPIColdImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HDPIColdImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HDPIColdImage"));
                }
            }
        }

        [Category("FenvaVo - HDPI Images")]
        [Description("Specifies button's HDPI disabled small image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image. By default the library generates this image from HDPIHiColorImage.")]
        [DefaultValue(typeof(Bitmap), "nullptr")]
        public virtual System.Drawing.Bitmap HDPIDisabledImage
        {
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.HDPIDisabledImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HDPIDisabledImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HDPIDisabledImage"));
                }
            }
        }

        [Description("Specifies button's HDPI disabled small image. The image is stored in the underlined command. If you change this property, all buttons with the same ID/CommandName will display this image. By default the library generates this image from HDPILargeImage.")]
        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - HDPI Images")]
        public virtual System.Drawing.Bitmap HDPIDisabledLargeImage
        {
            // Menu and SmartMode buttons return the HDPI disabled menu image whenever it exists,
            // regardless of large image mode, unlike DisabledLargeImage.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;

                if (ButtonMode == ToolBarButtonMode.Menu || ButtonMode == ToolBarButtonMode.SmartMode) {
                    // menu button: take disabled menu image if avaialable
                    if (cmdManager.HDPIDisabledMenuImage != null) {
                        Bitmap image = cmdManager.HDPIDisabledMenuImage;
                        GC.KeepAlive(this);
                        return image;
                    }
                }

                Bitmap bitmap = cmdManager.HDPIDisabledLargeImage;
                GC.KeepAlive(this);
                return bitmap;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HDPIDisabledLargeImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HDPIDisabledLargeImage"));
                }
            }
        }

        [Category("FenvaVo - HDPI Images")]
        [DefaultValue(typeof(Bitmap), "nullptr")]
        public virtual System.Drawing.Bitmap HDPIMenuImage
        {
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.HDPIMenuImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HDPIMenuImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HDPIMenuImage"));
                }
            }
        }

        [DefaultValue(typeof(Bitmap), "nullptr")]
        [Category("FenvaVo - HDPI Images")]
        public virtual System.Drawing.Bitmap HDPIDisabledMenuImage
        {
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;
                Bitmap image = cmdManager.HDPIDisabledMenuImage;
                GC.KeepAlive(this);
                return image;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.HDPIDisabledMenuImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("HDPIDisabledMenuImage"));
                }
            }
        }

        [Description("Transparent color of button images.")]
        [Category("FenvaVo - Images")]
        public virtual Color TransparentColor
        {
            // Color.Empty when the button has no command entry. SetCustomImage, the CustomImage
            // setter and OnVisualManagerChanged pass this color to CreateDisabledImage.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return Color.Empty;
                Color result = cmdManager.TransparentColor;
                GC.KeepAlive(this);
                return result;
            }
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.TransparentColor = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("TransparentColor"));
                }
            }
        }

        [Browsable(false)]
        [Category("FenvaVo - Images")]
        [Description("Button displays large image (usable for smart layout).")]
        public virtual bool LargeImageMode
        {
            // True when the temporary state is Large, otherwise when CollapseState is Large. The
            // setter ignores its value, so this property follows only those states.
            get {
                if (m_tempState == ToolbarButtonCollapseState.Large) {
                    return true;
                }
                else {
                    return (CollapseState == ToolbarButtonCollapseState.Large);
                }
            }
            set { }
        }


        [Category("FenvaVo - Images")]
        [Description("Specifies how the button displays HDPI image. HDPIImageMode::Inherit means that CommandBarManager tells whether to display HDPI image, or not.")]
        [RefreshProperties(RefreshProperties.All)]
        public virtual HDPIImageMode HdpiImageMode
        {
            get {
                return m_hdpiImageMode;
            }
            set {
                m_hdpiImageMode = value;
            }
        }

        [Category("FenvaVo - Images")]
        public virtual bool DisplayHDPIImage
        {
            // Inherit follows the manager's DisplayHDPIImages. Inherit without a manager yields
            // false, and an explicit mode yields true only for HDPI.
            get {
                CommandBarManager cmdBarManager = m_cmdBarManager;
                if (cmdBarManager != null && m_hdpiImageMode == HDPIImageMode.Inherit) {
                    bool result = cmdBarManager.DisplayHDPIImages;
                    GC.KeepAlive(this);
                    return result;
                }

                return (m_hdpiImageMode == HDPIImageMode.HDPI);
            }
        }

        [Category("FenvaVo")]
        [Description("KeyTip specifies an unique combination of no more than two letters for keyboard navigation to the given command.")]
        public virtual string KeyTip
        {
            // Returns "" when there is no command entry, so a key tip cannot be read before a
            // manager is attached.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return "";
                string result = cmdManager.KeyTip;
                GC.KeepAlive(this);
                return result;
            }
            // Null is ignored, and a value longer than two characters throws
            // ArgumentOutOfRangeException. The value is upper-cased with the current culture, so
            // "fo" is stored as "FO". Without a command entry nothing is stored and no
            // PropertyChanged is raised.
            set {
                if (value == null) {
                    GC.KeepAlive(this);
                    return;
                }
                if (value.Length > 2) {
                    throw new ArgumentOutOfRangeException("KeyTip", "The length of KeyTip can't exceed two characters");
                }
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    cmdManager.KeyTip = value.ToUpper();
                    OnPropertyChanged(new PropertyChangedEventArgs("KeyTip"));
                }
            }
        }

        [Category("FenvaVo")]
        [Description("KeyTip specifies a unique combination of no more than two letters for keyboard navigation to the given command. This KeyTip is used for split menu buttons only.")]
        public string KeyTipSplit
        {
            // Kept on the button itself rather than on the command entry; unlike KeyTip it is
            // neither length-checked nor upper-cased.
            get {
                return m_keyTipSplit;
            }
            set {
                m_keyTipSplit = value;
            }
        }

        [Category("FenvaVo")]
        [DefaultValue(true)]
        public override bool Enabled
        {
            // Checks in order: at design time the stored value; in customize mode always true; in
            // backstage mode a button on a QAT bar reports false; otherwise the stored value. The
            // setter always stores, so these overrides never change what is saved.
            get {
                if (GlobalSettings.DesignMode)
                    return base.Enabled;
                if (IsCustomizeMode()) {
                    return true;
                }
                if (GlobalSettings.IsBackStageMode && ParentCommandBar!=null && ParentCommandBar.IsQAT()) { // for Ribbon mode only     
                    GC.KeepAlive(this);
                    return false;
                }
                return base.Enabled;
            }
            set {
                base.Enabled = value;
            }
        }

        [Category("FenvaVo")]
        [Description("Specifies Category name in Customize dialog. The button will appear under this Category.")]
        [Editor(typeof(DORVANEXGroupPropertyEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        public string Group
        {
            // Returns "" when there is no command entry.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return "";
                string group = cmdManager.Group;
                GC.KeepAlive(this);
                return group;
            }
            // The category name goes through ValidateCommandName first, so "File Ops" is stored as
            // "FileOps"; without an entry the value is dropped.
            set {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager != null) {
                    string group = ValidateCommandName(value);
                    cmdManager.Group = group;
                }
            }
        }

        // this property is needed for command table serialization
        // Curretly it is not used but reserved for further use.
        [Browsable(false)]
        public string ParentPath
        {
            // Set from the ancestor chain when the ID setter creates the command entry; "" without
            // an entry.
            get {
                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return "";
                string path = cmdManager.ParentPath;
                GC.KeepAlive(this);
                return path;
            }
        }

        [DefaultValue(true)]
        [Browsable(false)]
        public virtual bool CanExecuteDefaultCommand
        {
            get {
                return true;
            }
            set {
                m_CanExecuteDefaultCommand = value;
            }
        }

        [Browsable(false)]
        public virtual bool CanResize
        {
            get {
                return m_canResize;
            }
        }

        [Browsable(false)]
        public virtual bool ShowTooltipAlways
        {
            get {
                return m_showTooltipAlways;
            }
            set {
                m_showTooltipAlways = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Offset
        {
            // Position along the bar's main axis. Regular buttons report 0 and ignore assignments,
            // because Wrap handles their layout. MenuBar and MiniFrame buttons use Left when
            // horizontal and Top when vertical; Menu and SmartMode buttons always use Top. Any
            // other mode reports 0, and assigning it writes back the unchanged Location.
            get {
                switch (this.ButtonMode) {
                    case ToolBarButtonMode.Regular:
                        return 0; // button offset is not needed for toolbar button which has Wrap property
                    case ToolBarButtonMode.MiniFrame:
                    case ToolBarButtonMode.MenuBar:
                        return IsHorizontal ? this.Bounds.Left : this.Bounds.Top;

                    case ToolBarButtonMode.Menu:
                    case ToolBarButtonMode.SmartMode:
                        return this.Bounds.Top;
                    default:
                        return 0;
                }
            }
            set {
                Point ptNew = Location;

                switch (this.ButtonMode) {
                    case ToolBarButtonMode.Regular:    // button offset is not needed for toolbar button which has Wrap property
                        return;
                    case ToolBarButtonMode.MiniFrame:
                    case ToolBarButtonMode.MenuBar:
                        // For example, on a horizontal menu bar, Offset = 40 moves the button to X
                        // 40 with Y unchanged.
                        if (IsHorizontal)
                            ptNew.X = value;
                        else
                            ptNew.Y = value;
                        break;

                    case ToolBarButtonMode.Menu:
                    case ToolBarButtonMode.SmartMode:
                        ptNew.Y = value;
                        break;
                }

                Location = ptNew;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Width
        {
            get {
                return base.Width;
            }
            // Acts only when the value differs from the current bounds width. WidthChanging
            // handlers may change NewWidth, and OnWidthChanging may refuse; the width applied is
            // the one left in the arguments, so setting 80 with a handler that writes 100 gives
            // 100.
            set {
                if (value != this.Bounds.Width) {
                    ToolBarButtonWidthChangingEventArgs e = new ToolBarButtonWidthChangingEventArgs();
                    e.NewWidth = value;
                    if (OnWidthChanging(e)) {
                        base.Width = e.NewWidth;
                        PropertyChangedEventArgs args = new PropertyChangedEventArgs("Width");
                        OnPropertyChanged(args);
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual CommandBar ParentCommandBar
        {

            get {
                return m_parentCommandBar;
            }
            // A new bar is accepted only when OnParentCommandBarChanging returns true. The manager
            // is taken from the new bar, but the CmdBarManager setter keeps any manager already
            // set, so moving to another manager's bar keeps the first one. Assigning null detaches
            // the bar but keeps the manager. ParentCommandBarChanged is raised after the field is
            // stored.
            set {
                if (value != m_parentCommandBar) {
                    ToolBarButtonParentChagingEventArgs e = new ToolBarButtonParentChagingEventArgs(value);
                    if (OnParentCommandBarChanging(e)) {
                        m_parentCommandBar = value;
                        if (value != null) {
                            CmdBarManager = value.ParentCommandBarManager;
                        }
                        OnParentCommandBarChanged();
                    }
                }
            }
        }

        // parent button is only for menu buttons. The motive behind this property is that caption info in MFC does not tell us anything about
        // it's owning button and we need this pointer to access it directly via this member.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ToolbarButton ParentButton
        {
            // The ID setter walks this chain to build a command's ParentPath.
            get {
                return m_parentButton;
            }
            set {
                m_parentButton = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CommandBar HostCommandBar
        {
            // Reads the same field as ParentCommandBar.
            get {
                return m_parentCommandBar;
            }
            // Inserts the button into the bar's item list instead of assigning a field. With 5
            // items and a customize button it goes to index 4, just before that button; without
            // one it is appended at index 5. Null does nothing.
            set {
                if (value != null) {
                    // add button right before Customize button
                    int nIndex = value.ItemCollection.Count;
                    if (value.HasCustomizeButton)
                        nIndex--;

                    value.InsertButton(nIndex, this);
                }
            }
        }

        [Category("FenvaVo")]
        [Description("Specifies button text. It can be different text for buttons assigned to one command. This property can be changed by user at runtime during customization.")]
        [RefreshProperties(RefreshProperties.All)]
        public override string Text
        {
            // Only the setter is overridden; reads come from the base class. Without a
            // CommandManager the value goes to base.Text unchecked. With one, null or empty text
            // is ignored, and text equal to the current text under culture-sensitive CompareTo
            // changes nothing. Otherwise the text-size cache is reset, m_text is replaced and
            // PropertyChanged is raised; at design time the command table is synchronized as well.
            set {
                CommandManager cmdManager = GetCommandManager();
                if (cmdManager == null) {
                    ResetTextSize();
                    base.Text = value;
                    return;
                }
                // Buttons created by the designer get names starting with dorvanexBtn.
                if (value != null && value.Length != 0) {
                    if (m_text.CompareTo(value) != 0) {
                        ResetTextSize();
                        m_text = value;

                        if (DesignMode) {
                            // adjust underlined command
                            CommandEntry lookup = cmdManager.FindEntryByString(value);
                            // An entry named after the new text exists. A button still carrying a
                            // generated name is moved onto that command, because the CommandName
                            // setter re-links the ID; a named button only fills an empty
                            // CommandText.
                            if (lookup != null) {
                                // When object was created by RAD with our object CommandName will start from dorvanexBtn. In this case we need to update command entry
                                // CommandName. If user assigned CommandName and it exists in the table we need to do nothing and leave everithing as it was before
                                // setting Text property. If there is no CommandName table, then it will be added first. Since CommandName is empty.
                                if (this.CommandName.StartsWith("dorvanexBtn")) {
                                    lookup.CommandName = value;
                                    lookup.CommandText = value;
                                    this.CommandName = value; // this.ID will be adjusted as well.
                                }
                                else {
                                    if (lookup.CommandText.Length == 0) {
                                        lookup.CommandText = value;
                                    }
                                }
                            }
                            else {
                                // No entry has that name. While the button's name is still
                                // generated, the entry under the current ID is renamed to the
                                // validated text; otherwise only an empty CommandText is filled.
                                CommandEntry cmdEntry = cmdManager.FindEntryByID(ID);
                                if (cmdEntry != null) {
                                    // When object was created by RAD with our object CommandName will start from dorvanexBtn. In this case we need to update command entry
                                    // CommandName. If use assigned CommandName and it exists in the table we need to do notting and leave everithing as it was before
                                    // setting Text property. If there is no CommandName table, then it will be added first. Since CommandName is empty.
                                    if (this.CommandName.StartsWith("dorvanexBtn")) {
                                        // For example, "Save As..." becomes the command name
                                        // "SaveAs", while CommandText keeps "Save As...".
                                        string commandName = ValidateCommandName(value);
                                        cmdEntry.CommandName = commandName;
                                        cmdEntry.CommandText = value;
                                        this.CommandName = commandName; // this.ID will be adjusted as well.
                                    }
                                    else { // other operations. Only change command text.
                                        if (cmdEntry.CommandText != null &&  cmdEntry.CommandText.Length == 0) {
                                            cmdEntry.CommandText = value;
                                        }
                                    }
                                }
                            }
                        }
                        PropertyChangedEventArgs args = new PropertyChangedEventArgs("Text");
                        OnPropertyChanged(args);
                    }
                }
                else {
                    GC.KeepAlive(this);
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("FenvaVo")]
        [Description("Specifies unique text identifier of command. Designer will create event handlers using this text.")]
        public string CommandName
        {
            // The command entry's name when the ID is non-negative, a manager exists and the
            // entry's name is not empty; otherwise the button's Text.
            get {
                CommandEntry cmdEntry;
                CommandManager cmdManager = GetCommandManager();
                if (ID >= 0 && cmdManager != null) {
                    cmdEntry = cmdManager.FindEntryByID(ID);
                    if (cmdEntry != null && cmdEntry.CommandName.Length != 0) {
                        string cmdName = cmdEntry.CommandName;
                        GC.KeepAlive(this);
                        return cmdName;
                    }
                    GC.KeepAlive(this);
                    return Text;
                }
                else {
                    return Text;
                }
            }
            // Links the button to a command by name. Without a manager the name is cached for the
            // CmdBarManager setter to replay. Empty names are ignored, and at design time a
            // negative ID also blocks the change. The name is validated first, so "Open File" is
            // handled as "OpenFile".
            set {
                CommandManager cmdManager = GetCommandManager();
                if (cmdManager == null) {
                    m_cachedCommandName = value;
                    return;
                }

                if (value.Length != 0 && (ID >= 0 || !GlobalSettings.DesignMode)) {

                    // validate command name
                    value = ValidateCommandName(value);

                    CommandEntry cmdEntry;

                    // question: do we need to find command by id or name ? First version was by ID
                    // serialization bug do not let us use it. Find by ID does not find the command if it was 
                    // serialized as well

                    // second version: find by name

                    // third version: find by ID only if we are about to deal with "prepackaged" manager
                    if (!GlobalSettings.InitComplete || CommandBarManager.SerializationComplete == 0) {
                        // Before initialization or serialization completes, a runtime button with
                        // a positive ID renames its own entry and returns without PropertyChanged.
                        // ID 0 falls through to the lookup by name.
                        if (!GlobalSettings.DesignMode && ID > 0) {
                            cmdEntry = cmdManager.FindEntryByID(ID);
                            if (cmdEntry != null) {
                                cmdEntry.CommandName = value;
                                return;
                            }
                        }
                    }

                    // fourth version: find by name
                    cmdEntry = cmdManager.FindEntryByString(value);

                    // No command has this name yet.
                    if (cmdEntry == null) {
                        // In the design mode we need to adjust command.
                        if (GlobalSettings.DesignMode) {
                            // Design time with a managed parent: a button whose current name is
                            // not generated first takes a fresh ID from NextButtonID, which the ID
                            // setter registers. The entry under that ID is then renamed and the
                            // button's generated handler removed; if no entry is found, the method
                            // returns without notification.
                            if (ParentCommandBar != null) {
                                CommandBarManager cmdBarManager = ParentCommandBar.ParentCommandBarManager;
                                if (cmdBarManager != null) {
                                    // if command name starts from default string value, then do not
                                    // adjust ID based on NextButtonID (we will have to give them new same ID
                                    // again later when CommandName will be designer generated, otherwise
                                    // glbActionClassCommandManager::ID()::set in generated treeview1.cs will not find a command.
                                    // here we may also use nextId form command manager
                                    if (!this.CommandName.StartsWith("dorvanexBtn"))
                                        ID = cmdBarManager.NextButtonID;
                                    cmdEntry = cmdManager.FindEntryByID(ID);
                                    if (cmdEntry == null) {
                                        return;
                                    }
                                    // assign proper command name
                                    cmdEntry.CommandName = value;
                                    RemoveExecuteCommandHandler();
                                }
                            }
                            else {
                                // A). if you copy/paste the button, CommandEntry will be copied as well which leads to a problem that button has handler
                                // created not by designer. To remove this issue added this else branch. If we have button with unhandled event and command entry
                                // we need to change command name in both places. Command entry and button. Othrewise if we have changed commandname and clicked back  
                                // once more we will have alse messages "Unable to retrieve event handler ....."
                                cmdEntry = cmdManager.FindEntryByID(ID);
                                if (cmdEntry == null) {
                                    return;
                                }
                                // and assign proper command name
                                cmdEntry.CommandName = value;
                            }

                            // Only a still-generated Text is replaced by the new name, so text the
                            // user typed survives a rename.
                            bool isDefault = Text.StartsWith("dorvanexBtn");
                            if (String.Compare(Text, value) != 0 && isDefault) {
                                Text = value;
                            }
                        }
                        else {
                            // At runtime the entry under the current ID is renamed; if there is no
                            // such entry, nothing changes.
                            cmdEntry = cmdManager.FindEntryByID(ID);
                            if (cmdEntry == null) {
                                return;
                            }
                            cmdEntry.CommandName = value;
                        }
                    }
                    else if (cmdEntry.CommandID != ID) {
                        // command with this name is already in stock. At serialization time, this branch is 
                        // expectable. If we are about to change command name of the button and there is
                        // a command entry with searchable name, button is linked to it. And MFC always gets 
                        // into this branch when we call Text::set or CommandName::set 

                        ArrayList aList = cmdManager.ObjectsFromCommand(cmdEntry.CommandID);
                        // Taking the existing command's ID moves the button's registration to that
                        // command through the ID setter.
                        ID = cmdEntry.CommandID;
                        // Check for potential problems
                        // connect to the first button in the list
                        if (aList != null && aList.Count > 0) {
                            // This change is done because of OnBnClicked message. Assume, Open/Save/New(Form1) in
                            // File/FileMRU (Form2). If button is copy/pasted twice, there is an aList corruption (null item).
                            // We will remove "window" menu completely this way.
                            ToolbarButton lastButton = aList[0] as ToolbarButton;
                            // At design time the designer re-points this button's handler to the
                            // first registered button's handler and copies that button's text.
                            if (DesignMode) {
                                ChangeExecuteCommandHandler(lastButton);
                                Text = lastButton.Text;
                            }
                            else {
                                // copy events. No need to change command name here, since it's already valid
                                m_handlers = new System.ComponentModel.EventHandlerList();
                                // At runtime the handler list was just replaced by a new one that
                                // holds only the ExecuteCommand and UpdateCommandUI delegates of
                                // the first registered button. Any other event handlers on this
                                // button were dropped with the old list.
                                m_handlers.AddHandler(EventExecuteCommand, lastButton.m_handlers[EventExecuteCommand]);
                                m_handlers.AddHandler(EventUpdateCommandUI, lastButton.m_handlers[EventUpdateCommandUI]);
                            }
                        }
                        else {
                            if (DesignMode) {
                                RemoveExecuteCommandHandler();
                            }
                        }
                    }
                    // Raised for every accepted name that reaches this point; the early returns
                    // above skip it.
                    PropertyChangedEventArgs argsName = new PropertyChangedEventArgs("CommandName");
                    OnPropertyChanged(argsName);
                }
            }
        }

        [Description("Command Text appears in Customize dialog.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("FenvaVo")]
        public string CommandText
        {

            // The entry's text when present and not empty, otherwise Text.
            get {
                CommandEntry cmdEntry;
                CommandManager cmdManager = GetCommandManager();
                if (ID >= 0 && cmdManager != null) {
                    cmdEntry = cmdManager.FindEntryByID(ID);
                    if (cmdEntry != null && cmdEntry.CommandText != null && cmdEntry.CommandText.Length != 0) {
                        string cmdText = cmdEntry.CommandText;
                        GC.KeepAlive(this);
                        return cmdText;
                    }
                    GC.KeepAlive(this);
                    return Text;
                }
                else {
                    return Text;
                }
            }
            // Without a command entry the value is dropped. At design time, while the entry still
            // has a generated name, the command name is set from the text first.
            set {
                CommandEntry cmdEntry = GetCommandEntry();
                if (cmdEntry != null) {

                    // if button is RAD generated (name starts with dorvanexBtn) we adjust command name
                    if (GlobalSettings.DesignMode && cmdEntry.CommandName != null && cmdEntry.CommandName.StartsWith("dorvanexBtn")) {
                        CommandName = value; // command name adjusts command text as well
                    }
                    cmdEntry.CommandText = value;
                    GC.KeepAlive(this);
                }
            }
        }


        [Category("FenvaVo")]
        [Description("Command description appears in Description area on Customize dialog.")]
        public string CommandDescription
        {
            // Unlike CommandText, an empty or missing description yields "" rather than Text.
            get {
                CommandEntry cmdEntry;
                CommandManager cmdManager = GetCommandManager();
                if (ID >= 0 && cmdManager != null) {
                    cmdEntry = cmdManager.FindEntryByID(ID);
                    if (cmdEntry != null && cmdEntry.CommandDescription != null && cmdEntry.CommandDescription.Length != 0) {
                        string cmdDescription = cmdEntry.CommandDescription;
                        GC.KeepAlive(this);
                        return cmdDescription;
                    }
                    GC.KeepAlive(this);
                    return "";
                }
                else {
                    return "";
                }
            }
            set {
                CommandEntry cmdEntry = GetCommandEntry();
                if (cmdEntry != null) {
                    cmdEntry.CommandDescription = value;
                    GC.KeepAlive(this);
                }
            }
        }

        [Editor(typeof(DORVANEXCommandEntryEditor), typeof(UITypeEditor))]
        [Browsable(false)]
        [Category("FenvaVo")]
        public virtual CommandEntry CommandEntry
        {
            // An ID of -1, or no manager, gives null without a lookup; any other ID is looked up,
            // even a negative one.
            get {
                CommandEntry cmdEntry;
                CommandManager cmdManager = GetCommandManager();
                if (cmdManager != null && ID != -1) {
                    cmdEntry = cmdManager.FindEntryByID(ID);
                    if (cmdEntry == null)
                        return null;

                    GC.KeepAlive(this);
                    return cmdEntry;
                }
                else
                    return null;
            }
        }


        [DefaultValue(false)]
        [Category("FenvaVo")]
        public virtual bool Exclusive
        {
            get {
                return m_exclusive;
            }
            set {
                m_exclusive = value;
            }
        }

        [Browsable(false)]
        public bool Selected
        {
            get {
                return m_isSelected;
            }
            // PropertyChanged is raised only on an actual change.
            set {
                if (m_isSelected != value) {
                    m_isSelected = value;
                    PropertyChangedEventArgs args = new PropertyChangedEventArgs("Selected");
                    OnPropertyChanged(args);
                }
            }
        }

        [Browsable(false)]
        public override bool IsHorizontal
        {
            // Regular buttons use the base value. MenuBar and MiniFrame buttons follow the parent
            // bar, which is non-null in those modes because ButtonMode reports Regular when there
            // is no parent. Menu, SmartMode and Group buttons report horizontal.
            get {
                switch (ButtonMode) {
                    case ToolBarButtonMode.Regular:
                        return base.IsHorizontal;
                    case ToolBarButtonMode.MenuBar:
                    case ToolBarButtonMode.MiniFrame:
                        bool result = m_parentCommandBar.IsHorizontal;
                        GC.KeepAlive(this);
                        return result;
                    case ToolBarButtonMode.Menu:
                    case ToolBarButtonMode.SmartMode:
                        return true;
                    default:        // we should never get here
                        GC.KeepAlive(this);
                        return true;
                }
            }
        }

        [Browsable(false)]
        public virtual ToolBarButtonMode ButtonMode
        {

            // Classifies the button by its parent bar's type, in this order: no parent gives
            // Regular; ButtonGroupPanel gives Group; a PopupMenuBar gives Menu unless it is in
            // palette mode or is a PalettePopupMenuBar, in which case a mini toolbar gives
            // MiniFrame and anything else SmartMode; MenuBar gives MenuBar; Toolbar gives
            // MiniFrame; any other bar gives Regular. Because the popup test runs first, a bar
            // that matches several types is treated as a popup.
            get {
                if (m_parentCommandBar == null)
                    return ToolBarButtonMode.Regular;

                // cache the types
                Type hostType = typeof(Toolbar);
                Type menuType = typeof(MenuBar);
                Type popupType = typeof(PopupMenuBar);
                Type palettePopupType = typeof(PalettePopupMenuBar);

                if (m_parentCommandBar is ButtonGroupPanel) {
                    GC.KeepAlive(this);
                    return ToolBarButtonMode.Group;
                }
                if (popupType.IsInstanceOfType(m_parentCommandBar)) {
                    if (!m_parentCommandBar.PaletteMode && !palettePopupType.IsInstanceOfType(m_parentCommandBar)) {
                        return ToolBarButtonMode.Menu;
                    }
                    if (m_parentCommandBar.IsMiniToolbar()) {
                        GC.KeepAlive(this);
                        return ToolBarButtonMode.MiniFrame;
                    }
                    return ToolBarButtonMode.SmartMode;
                }
                else if (menuType.IsInstanceOfType(m_parentCommandBar)) {
                    GC.KeepAlive(this);
                    return ToolBarButtonMode.MenuBar;
                }
                else if (hostType.IsInstanceOfType(m_parentCommandBar)) {
                    GC.KeepAlive(this);
                    return ToolBarButtonMode.MiniFrame;
                }
                else {
                    return ToolBarButtonMode.Regular;
                }
            }
        }

        [Browsable(false)]
        public virtual PopupMenuBar PopupMenuBar
        {
            get {
                return m_popupMenuBar;
            }
        }

        [Description("Ignores image area when rendered and aligns the text to the left bound of menu item.")]
        [Category("FenvaVo")]
        [DefaultValue(false)]
        public bool IgnoreImageArea
        {
            get {
                return m_ignoreImageArea;
            }
            set {
                m_ignoreImageArea = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(true)]
        public bool ClosePopupMenuOnClick
        {
            get {
                return m_closePopupMenuOnClick;
            }
            set {
                m_closePopupMenuOnClick = value;
            }
        }

        [Category("FenvaVo")]
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool Locked
        {
            get {
                return false;
            }
            set {
                m_locked = value;
            }
        }

        [Category("FenvaVo")]
        [Browsable(false)]
        [DefaultValue(true)]
        public virtual bool Editable
        {
            get {
                return m_editable;
            }
            set {
                m_editable = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public virtual bool Popup
        {
            // DrawInternal handles the text of a MenuBar button with Popup set and no image
            // separately.
            get {
                return m_popup;
            }
            set {
                m_popup = value;
            }
        }

        [Browsable(false)]
        public virtual bool CanShowPopupMenu
        {
            get {
                return false;
            }
        }

        [Browsable(false)]
        public virtual bool CanBeSeparated
        {
            get {
                return true;
            }
        }

        [Browsable(false)]
        public Rectangle DisplayedImageRect
        {
            get {
                if (!ShowImage) {
                    return Rectangle.Empty;
                }
                return m_displayedImageRect;
            }
        }

        [Category("FenvaVo")]
        [Editor(typeof(DORVANEXShortcutsCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Edit to assign shortcuts to commands.")]
        public ArrayList ShortcutsCollection
        {
            get {
                CommandEntry cmdEntry = GetCommandEntry();
                if (cmdEntry == null) return null;
                ArrayList list = cmdEntry.ShortcutsCollection;
                GC.KeepAlive(this);
                return list;
            }
        }

        [Browsable(false)]
        public bool DesignMode
        {
            // The base class's design flag. It is separate from GlobalSettings.DesignMode, and
            // this class consults both.
            get {
                return base.DesignMode;
            }
        }


        [Description("Set to true in order to turn this button into a separator.")]
        [DefaultValue(false)]
        [Category("FenvaVo")]
        public override bool IsSeparator
        {
            get {
                return base.IsSeparator;
            }
            // On an actual change at design time, turning into a separator closes an open popup
            // bar, and turning back into a button asks the parent bar to redo its layout.
            set {
                bool oldValue = IsSeparator;
                if (oldValue != value) {
                    base.IsSeparator = value;
                    if (DesignMode) {
                        if (IsSeparator == true) { // From false(button) to true (separator)
                            if (m_popupMenuBar != null) {
                                m_popupMenuBar.Close(false);
                            }
                        }
                        else {  // From true to false
                            if (m_parentCommandBar != null) {
                                m_parentCommandBar.AdjustLayout();
                            }
                        }
                    }
                }
                GC.KeepAlive(this);
            }
        }

        [Description("Set to false in order to hide this button in MRU mode (most recent used commands mode). You can set MenuBar::ShowAllCommands property to control this mode.")]
        [DefaultValue(true)]
        [Category("FenvaVo")]
        public bool BasicCommand
        {
            get {
                return m_basicCommand;
            }
            // Redraws only when the value changes.
            set {
                if (value != m_basicCommand) {
                    m_basicCommand = value;
                    Redraw();
                }
            }
        }

        [DefaultValue(false)]
        [Category("FenvaVo")]
        [Description("If the button is marked as 'CanExecuteDefaultCommand' its command entry can be replaced by last executed command. This flag controls whether the default command stays the same, or not.")]
        public virtual bool ReplaceDefaultCommand
        {
            get {
                return (m_replaceDefaultCommand && ButtonMode != ToolBarButtonMode.Menu && !LargeImageMode);
            }
            set {
                m_replaceDefaultCommand = value;
            }
        }

        [Browsable(false)]
        public bool RarelyUsed
        {
            get {
                return !BasicCommand;
            }
        }

        [DefaultValue("")]
        [Description("Button's tooltip text.")]
        [Category("FenvaVo")]
        public string ToolTipText
        {
            get {
                return m_toolTipText;
            }
            set {
                m_toolTipText = value;
            }
        }

        [DefaultValue("")]
        [Category("FenvaVo")]
        [Description("Text to be shown on Status Bar.")]
        public string MessageString
        {
            // Returns "" without a command entry; the setter drops the value in that case.
            get {
                CommandEntry cmdEntry = GetCommandEntry();
                if (cmdEntry == null) return "";
                string str = cmdEntry.MessageString;
                GC.KeepAlive(this);
                return str;
            }
            set {
                CommandEntry cmdEntry = GetCommandEntry();
                if (cmdEntry != null) {
                    cmdEntry.MessageString = value;
                    PropertyChangedEventArgs args = new PropertyChangedEventArgs("MessageString");
                    OnPropertyChanged(args);
                }
            }
        }

        [Browsable(false)]
        public ArrayList RelatedForms
        {
            get {
                return m_relatedForms;
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool QuickCustomizeMode
        {
            get {
                return m_quickCustomizeMode;
            }
            set {
                m_quickCustomizeMode = value;
            }
        }

        [Browsable(false)]
        public Toolbar QuickCustomizeToolbar
        {
            get {
                return m_quickCustomizeToolbar;
            }
            set {
                m_quickCustomizeToolbar = value;
            }
        }

        [DefaultValue(true)]
        [Browsable(false)]
        public bool HashedCommand
        {
            get {
                return m_hashedCommand;
            }
            set {
                m_hashedCommand = value;
            }
        }

        [Category("FenvaVo")]
        [Description("Usable only for menu buttons. If you set this property to true, the button will be treated as a single entity in Customize mode, but expanded into list of menu items at runtime. For example, this property should be true for Windows List menu item.")]
        [DefaultValue(false)]
        public bool IsItemList
        {
            get {
                return m_IsItemList;
            }
            set {
                m_IsItemList = value;
            }
        }

        [Description("Usable only for menu buttons. Set to true in conjunction with IsItemList property. The button will be automatically expanded into Floating, Dockable, Tabbed Document, Auto Hide, Hide menu item list.")]
        [Category("FenvaVo")]
        [DefaultValue(false)]
        public bool IsWindowPositionMenu
        {
            get {
                return m_IsWindowPositionMenu;
            }
            set {
                m_IsWindowPositionMenu = value;
            }
        }

        [Category("FenvaVo")]
        [Description("Currently not implemented.")]
        [DefaultValue(false)]
        public bool SerializeItemList
        {
            get {
                return m_serializeItemList;
            }
            set {
                m_serializeItemList = value;
            }
        }

        [DefaultValue(true)]
        [Category("FenvaVo")]
        [Description("Button can be added to customize list in Ribbon application.")]
        public virtual bool CanAddToCustomizeList
        {
            get {
                return m_canAddToCustomizeList;
            }
            set {
                m_canAddToCustomizeList = value;
            }
        }

        [Category("FenvaVo - Appearance")]
        public override bool ShowText
        {
            // Decision order: group buttons never show text; a temporary state shows text unless
            // it is Small; on a smart-mode parent the collapse state decides, showing text unless
            // it is Small; a top-level menu button without an image shows text; otherwise text
            // shows only in the Flat and FlatText visual states, or in None on a smart-mode
            // parent. For example, a smart-mode button in the Large state shows text and one in
            // the Small state does not.
            get {
                if (ButtonMode == ToolBarButtonMode.Group) {
                    return false;
                }
                if (m_tempState != ToolbarButtonCollapseState.None) {
                    return (m_tempState != ToolbarButtonCollapseState.Small); 
                }
                if (ParentCommandBar != null && ParentCommandBar.SmartMode && CollapseState != ToolbarButtonCollapseState.None) {
                    return (CollapseState != ToolbarButtonCollapseState.Small);
                }
                if ((ButtonMode == ToolBarButtonMode.MenuBar && DisplayImage == null)) {
                    return true; // first level menu buton shows text only
                }
                return ((VisualState == CommandButtonVisualState.FlatText) ||
                    (VisualState == CommandButtonVisualState.Flat) ||
                    (ParentCommandBar != null && ParentCommandBar.SmartMode && VisualState == CommandButtonVisualState.None));
            }
        }

        [Category("FenvaVo - Appearance")]
        public override bool ShowImage
        {
            // Group buttons always show an image; all others show one only in the None, Flat and
            // FlatSmallImage visual states.
            get {
                if (ButtonMode == ToolBarButtonMode.Group) {
                    return true;
                }
                return ((VisualState == CommandButtonVisualState.None) ||
                    (VisualState == CommandButtonVisualState.Flat) ||
                    (VisualState == CommandButtonVisualState.FlatSmallImage));
            }
        }

        [Browsable(false)]
        public override bool IgnoreLargeIconsMode
        {
            // The parent's setting wins; the value stored through the setter applies only while
            // the button has no parent.
            get
            {
                return (ParentCommandBar != null) ? ParentCommandBar.IgnoreLargeIconsMode : base.IgnoreLargeIconsMode;
            }
            set
            {
                base.IgnoreLargeIconsMode = value;
            }
        }


        [Browsable(false)]
        public virtual bool ShowMenuOnMouseMove
        {
            get
            {
                return true;
            }
        }

        [Browsable(false)]
        public System.Drawing.Image CustomImage
        {
            get {
                return m_customImage;
            }
            // Assigning the current image does nothing. A new value first disposes the current
            // custom bitmap and all three derived copies, so references obtained earlier from
            // CustomImage, FadedImage, ShadowImage or DisabledImage become unusable. A non-null
            // value is then cloned, and each faded, shadow or disabled copy is built only when the
            // command entry has no image of that kind; once the custom copies are cleared, those
            // getters fall through to the entry.
            set {
                Bitmap temp;
                temp = m_customImage;
                if (value != temp) {
                    if (temp != null) {
                        temp.Dispose();
                        m_customImage = null;
                    }
                    temp = m_customDisabledImage;
                    if (temp != null) {
                        temp.Dispose();
                        m_customDisabledImage = null;
                    }
                    temp = m_customFadedImage;
                    if (temp != null) {
                        temp.Dispose();
                        m_customFadedImage = null;
                    }
                    temp = m_customShadowImage;
                    if (temp != null) {
                        temp.Dispose();
                        m_customShadowImage = null;
                    }

                    if (value != null) {
                        // Clone() as Bitmap yields null for an image that is not a Bitmap.
                        m_customImage = value.Clone() as Bitmap;
                        if (FadedImage == null) {
                            temp = m_customImage;
                            m_customFadedImage = DrawManager.CreateFadedImage(temp);
                        }
                        if (ShadowImage == null) {
                            temp = m_customImage;
                            m_customShadowImage = DrawManager.CreateShadowImage(temp, VisualManager.GetInstance().VisualData.ClrBarShadow);
                        }
                        if (DisabledImage == null) {
                            Color colorFace = VisualManager.GetInstance().GetToolbarDisabledColor();
                            Color clrTransparent = TransparentColor;

                            temp = m_customImage;
                            m_customDisabledImage = DrawManager.CreateDisabledImage(temp,
                                VisualManager.GetInstance().GetGrayPercentage(), clrTransparent,
                                false, colorFace,
                                VisualManager.GetInstance().VisualData.ClrBtnHilite);
                        }
                    }

                    PropertyChangedEventArgs args = new PropertyChangedEventArgs("CustomImage");
                    OnPropertyChanged(args);
                }
            }
        }

        [Browsable(false)]
        public virtual Rectangle ArrowRect
        {
            get {
                return m_arrowRect;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Object UserData
        {
            get {
                return m_userData;
            }
            set {
                if (value != m_userData) {
                    m_userData = value;
                    PropertyChangedEventArgs args = new PropertyChangedEventArgs("UserData");
                    OnPropertyChanged(args);
                }
            }
        }


        [Browsable(false)]
        public virtual System.Drawing.Image DisplayImage
        {
            // Allows QAT simplification; other callers use GetDisplayImage(false) to avoid it.
            get {
                return GetDisplayImage(true);
            }
        }

        [Browsable(false)]
        public virtual System.Drawing.Image ShadowImage
        {
            // Same precedence as FadedImage: the custom shadow copy, then the entry's shadow menu
            // image for Menu and SmartMode buttons, then the entry's shadow image.
            get {
                if (m_customShadowImage != null)
                    return m_customShadowImage;

                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;

                if (ButtonMode == ToolBarButtonMode.Menu || ButtonMode == ToolBarButtonMode.SmartMode) {
                    // menu button: take shadow menu image if avaialable
                    if (cmdManager.ShadowMenuImage != null) {
                        Bitmap image = cmdManager.ShadowMenuImage;
                        GC.KeepAlive(this);
                        return image;
                    }
                }

                Bitmap bitmap = cmdManager.ShadowImage;
                GC.KeepAlive(this);
                return bitmap;
            }
        }

        [Browsable(false)]
        public virtual System.Drawing.Image FadedImage
        {
            get {
                if (m_customFadedImage != null) return m_customFadedImage;

                CommandEntry cmdManager = GetCommandEntry();
                if (cmdManager == null) return null;

                if (ButtonMode == ToolBarButtonMode.Menu || ButtonMode == ToolBarButtonMode.SmartMode) {
                    // menu button: take faded menu image if avaialable
                    if (cmdManager.FadedMenuImage != null) {
                        Bitmap image = cmdManager.FadedMenuImage;
                        GC.KeepAlive(this);
                        return image;
                    }
                }

                Bitmap bitmap = cmdManager.FadedImage;
                GC.KeepAlive(this);
                return bitmap;
            }
        }

        [DefaultValue(-1)]
        [Category("FenvaVo")]
        public int CommandIndexInCommandList
        {
            // Returns -1 without a command entry, and the setter does nothing then.
            get {
                if (this.CommandEntry != null) {
                    int value = this.CommandEntry.CommandIndexInCommandList;
                    GC.KeepAlive(this);
                    return value;
                }
                else {
                    GC.KeepAlive(this);
                    return -1;
                }
            }
            set {
                if (this.CommandEntry != null) {
                    this.CommandEntry.CommandIndexInCommandList = value;
                }
                GC.KeepAlive(this);
            }
        }

        [Category("FenvaVo")]
        [Description("Applied to combo box and edit box buttons, which placed on toolbars in StandAlone (non dockable) mode. If true, the button will be automatically resized to take the rest of toolbar space. Can be only one button per toolbar.")]
        [DefaultValue(false)]
        public bool CanStretch
        {
            get {
                return m_canStretch;
            }
            set {
                m_canStretch = value;
            }
        }

        // properties for ButtonGroup buttons only
        [Browsable(false)]
        [DefaultValue(false)]
        public bool LargeIconsDelimiterMode
        {
            get
            {
                return m_largeIconsDelimiterMode;
            }
            set
            {
                m_largeIconsDelimiterMode = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool LargeIconArea
        {
            get
            {
                return m_largeIconArea;
            }
            set
            {
                m_largeIconArea = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StringAlignment TextAlignment
        {
            get {
                return m_textAlignment;
            }
            set {
                m_textAlignment = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool ClickArrow
        {
            get {
                return m_clickArrow;
            }
            set {
                m_clickArrow = value;
            }
        }

        [Browsable(false)]
        [DefaultValue("System.Windows.Forms.Padding(0, 0, 0, 0)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Windows.Forms.Padding Margin
        {
            // Overridden only to change designer attributes; the value is stored and read by the
            // base class.
            get
            {
                return base.Margin;
            }
            set
            {
                base.Margin = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool FirstInGroup
        {
            get {
                return m_firstInGroup;
            }
            set {
                m_firstInGroup = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool LastInGroup
        {
            get {
                return m_lastInGroup;
            }
            set {
                m_lastInGroup = value;
            }
        }

        [Browsable(false)]
        public override VisualStyle VisualStyle
        {
            get { return base.VisualStyle; }
            set { base.VisualStyle = value; }
        }

        [Browsable(false)]
        public bool SmartMode
        {
            get {
                bool result = (ParentCommandBar != null && ParentCommandBar.SmartMode);
                GC.KeepAlive(this);
                return result;
            }
        }

        [Browsable(false)]
        public CommandBarManager CmdBarManager
        {
            get {
                return m_cmdBarManager;
            }
            // The first assignment made while no manager is set wins, and later ones are ignored.
            // It then calls OnCommandBarManagerChanged and replays the ID and command name cached
            // while no manager existed.
            set {
                if (m_cmdBarManager == null) {
                    m_cmdBarManager = value;
                    OnCommandBarManagerChanged();
                    int id = m_cachedID;
                    if (id != -1) {
                        // This reruns the ID setter now that GetCommandManager returns a manager,
                        // so the command entry is created or joined at this point. The cached
                        // value is also the plain ID, which is cleared first so the setter sees a
                        // change and registers the command.
                        base.ID = -1;
                        ID = id;
                        // The cached name is "" unless CommandName was set earlier. The
                        // CommandName setter ignores an empty name, so the entry then keeps its
                        // current name.
                        CommandName = m_cachedCommandName;
                    }
                }
            }
        }

        [Category("FenvaVo")]
        [DefaultValue(false)]
        public override bool Wrap
        {
            get {
                if (ButtonMode == ToolBarButtonMode.Group ) {
                    return false;
                }
                return base.Wrap;
            }
            set {
                base.Wrap = value;
            }
        }

        [Browsable(false)]
        public virtual bool VisibleOnQuickCustomizeMenu
        {
            get { 
                return true; 
            }
        }

        [Browsable(false)]
        public virtual bool DrawDefaultImageOnCustomizeList
        {
            get {
                return true; 
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool HorzOnly
        {
            get { 
                return m_horzOnly; 
            }
            set { 
                m_horzOnly = value; 
            }
        }

        public virtual ToolbarButtonCollapseState MinAllowedCollapseState
        {
            get { 
                if (IsSeparator) {
                    return ToolbarButtonCollapseState.Large;
                }
                return m_minAllowedCollapseState;
            }
            // A value is accepted only when it is not above MaxAllowedCollapseState and differs
            // from the stored one. Rejected values are ignored without an exception, and None is
            // refused at design time. CollapseState is not re-clamped here, so it keeps its value
            // until it is next set.
            set {
                if (GlobalSettings.DesignMode && value == ToolbarButtonCollapseState.None) {
                    GC.KeepAlive(this);
                    return;
                }
                if (value <= MaxAllowedCollapseState && value != m_minAllowedCollapseState) {
                    m_minAllowedCollapseState = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MinAllowedCollapseState"));
                }
            }
        }

        public virtual ToolbarButtonCollapseState MaxAllowedCollapseState
        {
            get { 
                 if (IsSeparator) {
                    return ToolbarButtonCollapseState.Large;
                }
                 return m_maxAllowedCollapseState;
            }
            // Mirror of the minimum: a value is accepted only when it is not below
            // MinAllowedCollapseState and differs from the stored one, None is refused at design
            // time, and CollapseState is not re-clamped.
            set {
                if (GlobalSettings.DesignMode && value == ToolbarButtonCollapseState.None) {
                    GC.KeepAlive(this);
                    return;
                }
                if (value >= MinAllowedCollapseState && value != m_maxAllowedCollapseState) {
                    m_maxAllowedCollapseState = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MaxAllowedCollapseState"));
                }
            }
        }

        public virtual ToolbarButtonCollapseState CollapseState
        {
            get { 
                if (IsSeparator) {
                    return ToolbarButtonCollapseState.Large;
                }
                return m_currentCollapseState;
            }
            // Clamps the value into the allowed range, then resets the cached text size and raises
            // PropertyChanged only if the state actually changes. A value above the maximum is
            // lowered to it, and one below the minimum is raised to it; at design time None is
            // refused before clamping.
            set {
                if (GlobalSettings.DesignMode && value == ToolbarButtonCollapseState.None) {
                    GC.KeepAlive(this);
                    return;
                }
                if (value < MinAllowedCollapseState) {
                    value = MinAllowedCollapseState;
                }
                if (value > MaxAllowedCollapseState) {
                    value = MaxAllowedCollapseState;
                }
                if (m_currentCollapseState != value) {
                    ResetTextSize();
                    m_currentCollapseState = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("CollapseState"));
                }
            }
        }

        [Browsable(false)]
        public virtual bool IsCommand
        {
            get {
                return false; // overriden in the icrhacked commands like windows, recent files etc. which are not really command buttons
            }
        }
        [Browsable(false)]
        [DefaultValue(true)]
        public bool CloseBackstageOnClick
        {
            get { 
                return m_closeBackstageOnClick;
            }
            set { 
                m_closeBackstageOnClick = value;
            }
        }

        public bool IsCustomizeMode()
        {
            // The global customize state applies only to buttons whose bar does not set
            // IgnoreCustomizeMode; a button without a parent is never in customize mode.
            bool is_in_customize = CommandBar.IsCustomizeMode();
    	    if (ParentCommandBar == null || ParentCommandBar.IgnoreCustomizeMode) {
		        is_in_customize = false;
	        }
            GC.KeepAlive(this);
            return is_in_customize;
        }

        public override void OnDraw(Graphics graphics, Rectangle rect)
        {
            // Paints nothing while the button is invisible; otherwise it does a full paint,
            // including the interior fill.
            if (Visible)
                DrawInternal(graphics, rect, true);
        }

        public virtual void OnDrawDesign(Graphics graphics, Rectangle rect)
        {
            // Design time only: if the designer's selection service reports this button as
            // selected, the visual manager draws a design selection over its bounds.
            // ToolbarMenuButton instances are skipped, and without a selection service nothing is
            // drawn.
            if (DesignMode) {
                // custom painting in design time. clear a background
                ISelectionService selSrv = GetService(typeof(ISelectionService)) as ISelectionService;
                if (selSrv == null) {
                    GC.KeepAlive(this);
                    return;
                }
                if (selSrv.GetComponentSelected(this) && !(this is ToolbarMenuButton)) {
                    VisualizationDefBase vd = new VisualizationDefBase(graphics, this.Bounds, this);
                    VisualManager.GetInstance().OnDrawDesignButtonSelection(vd);
                }

            }
            GC.KeepAlive(this);
        }

        public virtual void OnDrawCustomizeSelection(Graphics grph, Rectangle rect)
        {
            // In customize or alt-customize mode outside the designer, a selected button gets a
            // 2-pixel frame inside its rectangle: the local copy of rect shrinks by 1 on each
            // side, so 0,0,24,22 becomes 1,1,22,20. A selected button on a mini-toolbar designer
            // gets the design selection instead.
            if ((IsCustomizeMode() || Toolbar.IsAltCustomization()) &&
                   Selected && !GlobalSettings.DesignMode)
            {
                rect.Inflate(-1, -1);
                using (Pen pen = new Pen(VisualManager.GetInstance().VisualData.ClrBtnText, 2)) {
                    grph.DrawRectangle(pen, rect);
                }
            }

            if (ParentCommandBar != null && ParentCommandBar.IsMiniToolbarDesigner() && 
                Selected) {
                VisualizationDefBase vd = new VisualizationDefBase(grph, this.Bounds, this);
                VisualManager.GetInstance().OnDrawDesignButtonSelection(vd);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Draws one row of the Customize command list and returns the width it used. Ribbon lists
        /// draw the hi-color image (its HDPI form when DisplayHDPIImage is on) and fall back to the
        /// default image; other lists draw DisplayImage. The text starts at xOff = image width + 2
        /// * (text margin + image margin), 8 pixels less on ribbon lists: with 16, 2 and 3 that is
        /// 26, or 18. The return value is xOff plus the measured text width, or xOff alone when
        /// there is no text.
        /// </summary>
        public virtual int OnDrawOnCustomizeList(Graphics graphics, Rectangle rect,
            DrawItemState state, bool useParentPath, bool ribbonApplication)
        {
            bool bIsHighlight = (state & (DrawItemState.HotLight |
                DrawItemState.Selected | DrawItemState.Focus)) != 0;
            bool bIsFocused = (state & DrawItemState.Focus) != 0;

            Image image = ribbonApplication? HiColorImage : DisplayImage;
            if (ribbonApplication) {
                if (DisplayHDPIImage && HDPIHiColorImage != null) {
                    image = HDPIHiColorImage;
                }
                if (image == null && DrawDefaultImageOnCustomizeList) {
                    image = CommandBar.GetDefaultImage();
                }
            }

            CommandObjectParams prms = new CommandObjectParams(false, false, VisualManager.GetInstance().VisualData.GetTextHeight());
            Size sizeImage = GlobalVisualSettings.GetMenuImageSize(prms);
            Size sizeButton = GlobalVisualSettings.GetMenuButtonSize(prms);

            Rectangle rectImage = rect;
            // While the row is highlighted and has an image, the background fill rectangle starts
            // after the image cell.
            if (bIsHighlight && image!=null)
            {
                rectImage.X += sizeButton.Width;
                rectImage.Width -= sizeButton.Width;
            }

            VisualizationDefBase vd = new VisualizationDefBase(graphics, rectImage, this);
            int nImageOffset = sizeImage.Width;
            int nExtraOffset = VisualManager.GetInstance().GetMenuImageMargin();
            Color clrText = VisualManager.GetInstance().OnFillCommandsListBackground(vd, bIsHighlight, nImageOffset, ribbonApplication);
            if (ribbonApplication && bIsFocused) {
                clrText = VisualManager.GetInstance().GetRibbonCommandsListFocusedTextColor();
            }

            rectImage = rect;
            int margin = (VisualManager.GetInstance().GetTextMargin() + nExtraOffset)*2;
            int xOff = sizeImage.Width + margin;
            if (ribbonApplication) {
                xOff -= 8;
                // The image margin is zeroed after it has gone into xOff, so on ribbon lists the
                // image sits flush with the cell's left edge while the text offset still includes
                // the margin.
                nExtraOffset = 0;
            }

            rectImage.X += xOff;
            rectImage.Width -= xOff;
            int nWidth = xOff;

            if (image != null)
            {
                Rectangle r = rect;
                r.Width = sizeButton.Width;
                // Centres the image vertically: a 16-pixel image in a 20-pixel row gets yOff = 10
                // - 8 = 2.
                int heigth = image.Height / 2;
                int yOff = (rect.Height / 2)-heigth;

                DrawButtonImage(graphics, r.Left + nExtraOffset, r.Top + yOff, 
                    image, VisualManager.GetInstance().IsFadeInactiveImage(), 
                    bIsHighlight && VisualManager.GetInstance().IsShadowHighlightedImage(), false, true);
            }

            string s = CommandText;
            // With useParentPath, the ancestors' command names are prefixed without a separator,
            // as in "File" + "Open".
            if (useParentPath) {
                s = this.ParentPath + CommandText;
            }
            if (s.Length > 0)
            {
                using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap)) {
                    format.LineAlignment = StringAlignment.Center;
                    format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;

                    using (SolidBrush br = new SolidBrush(clrText)) {
                        if (GlobalSettings.IsFontSmoothingEnabled) {
                            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                        }
                        graphics.DrawString(s, VisualManager.GetInstance().VisualData.FontRegular, br, rectImage, format);
                        SizeF textSize = graphics.MeasureString(s, VisualManager.GetInstance().VisualData.FontRegular, rectImage.Width, format);
                        nWidth = (int)textSize.Width + xOff;

                    }
                }
            }


            GC.KeepAlive(this);
            return nWidth;
        }

        public virtual int OnDrawOnCustomizeList(Graphics graphics, Rectangle rect,
            DrawItemState state, bool useParentPath)
        {
            return OnDrawOnCustomizeList(graphics, rect, state, useParentPath, false);
        }

        /// <summary>
        /// Fills the button background through the visual manager unless m_bDisableFill is set. The
        /// state becomes Highlighted when requested or when the button is highlighted, and Pressed
        /// overrides that for pressed or checked buttons; in customize mode the state stays 0.
        /// </summary>
        public virtual void FillInterior(Graphics graphics, Rectangle rect, bool bHighlight)
        {
            // Callback method
            if (!m_bDisableFill)
            {
                DrawButtonDef dnd = new DrawButtonDef(graphics, rect, this);
                OnFillDrawButtonDef(dnd);

                dnd.ButtonState = 0;
                if (!IsCustomizeMode())
                {
                    if (bHighlight || Highlighted) dnd.ButtonState = FenvaVo.Shared.ButtonState.Highlighted;
                    if (Pressed || Checked) dnd.ButtonState = FenvaVo.Shared.ButtonState.Pressed;
                }

                VisualManager.GetInstance().OnFillButtonInterior(dnd);
                GC.KeepAlive(this);
            }
        }

        public virtual Size GetTextSize()
        {
            return GetTextSize(false);
        }

        /// <summary>
        /// Asks the base class to update the parent panel over the button's bounds, using the
        /// parent bar as a CommandPanel.
        /// </summary>
        public override void Redraw()
        {
            Rectangle rect = Bounds;
            base.UpdateParentPanel((CommandPanel)ParentCommandBar, rect);
        }

        /// <summary>
        /// Copies layout, state and handlers from another button. The parent and manager are copied
        /// first, so the ID assignment can register with the CommandManager. Width takes the
        /// source's length along its axis, which for a vertical source is its height: a vertical
        /// button 22 wide and 40 tall gives Width 40. The allowed collapse range is written to the
        /// fields directly, and CollapseState then goes through the clamping setter.
        /// </summary>
        public virtual void CopyFrom(ToolbarButton srcButton)
        {
            ParentCommandBar = srcButton.ParentCommandBar;
            CmdBarManager = srcButton.CmdBarManager;
            ID = srcButton.ID;

            Visible = srcButton.Visible;
            Hidden = srcButton.Hidden;

            int width = srcButton.IsHorizontal || srcButton.HorzOnly ? srcButton.Width : srcButton.Bounds.Height;
            Width = width;

            // copy different other parameters
            Text = srcButton.Text;
            Checked = srcButton.Checked;
            Enabled = srcButton.Enabled;

            Locked = srcButton.Locked;
            Editable = srcButton.Editable;
            Popup = srcButton.Popup;
            Selected = srcButton.Selected;

            BasicCommand = srcButton.BasicCommand;
            IsSeparator = srcButton.IsSeparator;
            VisualState = srcButton.VisualState;
            UserData = srcButton.UserData;

            CanUpdateCommandUI = srcButton.CanUpdateCommandUI;

            LargeImageMode = srcButton.LargeImageMode;
            ReplaceDefaultCommand = srcButton.ReplaceDefaultCommand;
            ToolTipText = srcButton.ToolTipText;

            MessageString = srcButton.MessageString;

            m_maxAllowedCollapseState = srcButton.MaxAllowedCollapseState;
            m_minAllowedCollapseState = srcButton.MinAllowedCollapseState;
            CanAddToCustomizeList = srcButton.CanAddToCustomizeList;
            CollapseState = srcButton.CollapseState;

            // The current custom image is disposed before the source's is cloned in with
            // SetCustomImage(..., false), which leaves the source's bitmap untouched.
            if (CustomImage != null) {
                Image temp = CustomImage;
                if (temp != null) temp.Dispose();
                CustomImage = null;
            }
            if (srcButton.CustomImage != null) {
                SetCustomImage(srcButton.CustomImage, false);
            }

            // change executeCommand Handler temporarily to make it unhandled until command manager is located. At that time we have to change ID.
            // If we leave it unhandled, each time this handler is called exception is thrown.
            Delegate delExecuteCommand = srcButton.m_handlers[EventExecuteCommand];

            // If the source has no ExecuteCommand handler, the first button in the command table
            // with the same ID that has an ExecuteCommand or UpdateCommandUI handler supplies the
            // handlers. Otherwise they come from the source with handlersOnly set, so ID and Text
            // are not overwritten again.
            ToolbarButton foundButton = null;
            if (delExecuteCommand == null && CmdBarManager != null) {
                ArrayList buttons = new ArrayList();
                CmdBarManager.FindButtonsInCommandTable(ID, buttons);
                for (int i = 0; i < buttons.Count; i++) {
                    ToolbarButton foundInstance = buttons[i] as ToolbarButton;
                    if (foundInstance != null && 
                        (foundInstance.m_handlers[EventExecuteCommand] != null ||
                        foundInstance.m_handlers[EventUpdateCommandUI] != null)) 
                    {
                        foundButton = foundInstance;
                        break;
                    }
                }
            }

            // if the button is found copy handlers from found button not from itself
            if (foundButton != null) {
                CopyHandlers(foundButton);
            }
            else {
                // copy handles from itself
                CopyHandlers(srcButton, true);
            }
        }

        public virtual void ClearSelectionState()
        {
        }

        /// <summary>
        /// The base button handles no mouse input and returns false from these; derived button
        /// types override them.
        /// </summary>
        public override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            return false;
        }

        public override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseMove(MouseEventArgs e)
        {
            return false;
        }

        public virtual void OnCancelMode()
        {
        }
        public virtual bool SetCursor(Point ptMouse)
        {
            return false;
        }

        /// <summary>
        /// Replaces the custom image with a clone of value and rebuilds only the disabled copy; the
        /// faded and shadow copies are left as they are. With disposeOldImage false the previous
        /// bitmaps are dropped without being disposed, which is how CopyFrom and Clone call it.
        /// Passing the current instance again does nothing.
        /// </summary>
        public void SetCustomImage(Image value, bool disposeOldImage)
        {
            Bitmap old = m_customImage;
            if (value != old) {
                if (old != null && disposeOldImage) { old.Dispose(); }
                m_customImage = null;
                old = m_customDisabledImage;
                if (old != null && disposeOldImage) { old.Dispose(); }
                m_customDisabledImage = null;

                if (value != null) {
                    m_customImage = value.Clone() as Bitmap;
                    // recreate disabled image
                    Color colorFace = VisualManager.GetInstance().GetToolbarDisabledColor();
                    Color clrTransparent = TransparentColor;

                    old = m_customImage;
                    m_customDisabledImage = DrawManager.CreateDisabledImage(old,
                        VisualManager.GetInstance().GetGrayPercentage(), clrTransparent,
                        false, colorFace,
                        VisualManager.GetInstance().VisualData.ClrBtnHilite);
                }

                PropertyChangedEventArgs args = new PropertyChangedEventArgs("CustomImage");
                OnPropertyChanged(args);
            }
        }

        /// <summary>
        /// Text is drawn when ShowText holds and the text is not empty, and always for Menu
        /// buttons.
        /// </summary>
        public virtual bool IsDrawText()
        {
            return (ShowText && (m_text != "")) || ButtonMode == ToolBarButtonMode.Menu;
        }

        public virtual bool IsDroppedDown()
        {
            bool isDown = m_popupMenuBar != null && m_popupMenuBar.Visible;
            GC.KeepAlive(this);
            return isDown;
        }

        public virtual bool IsQuickCustomizeButton()
        {
            return false;
        }
        /// <summary>
        /// Steps the numeric collapse state by one and clamps it into the allowed range. Unlike the
        /// CollapseState setter, it neither resets the cached text size nor raises PropertyChanged.
        /// A separator is forced to Large.
        /// </summary>
        public virtual void SetNextCollapsedState(bool isNext)
        {
            if (IsSeparator) {
                m_currentCollapseState = ToolbarButtonCollapseState.Large;
                return;
            }

            int state = (int)m_currentCollapseState;
            if (isNext) {
                state++;
            }
            else {
                state--;
            }
            // For example, stepping up from the maximum stays at the maximum.
            if (state > (int)MaxAllowedCollapseState) {
                state = (int)MaxAllowedCollapseState;
            }
            if (state < (int)MinAllowedCollapseState) {
                state = (int)MinAllowedCollapseState;
            }
            // adjust
            m_currentCollapseState = (ToolbarButtonCollapseState)state;
        }

        public virtual void SetRectangle(Rectangle rect)
        {
            Bounds = rect;
        }

        public virtual void SetRectangle(Point location, Size size)
        {
            Rectangle rect = new Rectangle(location, size);
            Bounds = rect;
            GC.KeepAlive(this);
        }

        public virtual bool CanGetFocus()
        {
            return true;
        }

        /// <summary>
        /// Considers only this button: returns it when the ID equals id and, if withExecuteHandler
        /// is set, an ExecuteCommand handler is attached; otherwise returns null.
        /// </summary>
        public virtual ToolbarButton ButtonFromID(int id, bool withExecuteHandler)
        {
            if (id == ID) {
                if (withExecuteHandler) {
                    if (HasExecuteHandler()) {
                        return this;
                    }
                    else {
                        return null;
                    }
                }
                else {
                    return this;
                }
            }
            return null; // do all / ok / cancel etc buttons unnecessarily compained about error message here "Unable to retrieve event handler for toolbar button"
        }

        /// <summary>
        /// Builds a ToolbarMenuButton copy through CopyFrom for a drop onto a popup menu; this
        /// button is left unchanged.
        /// </summary>
        public virtual ToolbarButton OnDropOnPopupMenu()
        {
            ToolbarMenuButton pButton = new ToolbarMenuButton();

            // copy properites to the new button
            pButton.CopyFrom(this);

            return pButton;
        }

        /// <summary>
        /// Makes this button's five events mirror src's. Unless handlersOnly is set, the ID and
        /// Text are copied first. For each key the whole current delegate is removed and src's
        /// delegate added, so when src has none the key ends up empty.
        /// </summary>
        public virtual void CopyHandlers(ToolbarButton src, bool handlersOnly)
        {
            if (!handlersOnly) {
                ID = src.ID;
                Text = src.Text;
            }

            CopyBaseHandlers(src);

            // Event handlers (designer does not add handlers to form's instance in InitializeComponents method)
            // Instead it sets underlined commandInstance handlers. To avoid various problems with corrupted handlers list
            // substitute dest button hanlders with source button handlers if source has handlers.

            this.m_handlers.RemoveHandler(EventExecuteCommand, this.m_handlers[EventExecuteCommand]);
            m_handlers.AddHandler(EventExecuteCommand, src.m_handlers[EventExecuteCommand]);

            this.m_handlers.RemoveHandler(EventUpdateCommandUI, this.m_handlers[EventUpdateCommandUI]);
            m_handlers.AddHandler(EventUpdateCommandUI, src.m_handlers[EventUpdateCommandUI]);

            this.m_handlers.RemoveHandler(EventWidthChanging, this.m_handlers[EventWidthChanging]);
            m_handlers.AddHandler(EventWidthChanging, src.m_handlers[EventWidthChanging]);

            this.m_handlers.RemoveHandler(EventParentCommandBarChanging, this.m_handlers[EventParentCommandBarChanging]);
            m_handlers.AddHandler(EventParentCommandBarChanging, src.m_handlers[EventParentCommandBarChanging]);

            this.m_handlers.RemoveHandler(EventParentCommandBarChanged, this.m_handlers[EventParentCommandBarChanged]);
            m_handlers.AddHandler(EventParentCommandBarChanged, src.m_handlers[EventParentCommandBarChanged]);


            GC.KeepAlive(this);
        }

        public virtual void CopyHandlers(ToolbarButton src)
        {
            CopyHandlers(src, false);
        }

        public virtual bool IsInsideResizeArea(Point ptMouse)
        {
            return false;
        }

        /// <summary>
        /// ParentPath followed by CommandName, so "File" and "Open" give "FileOpen".
        /// </summary>
        public override string ToString()
        {
            string str = ParentPath + CommandName;
            GC.KeepAlive(this);
            return str;
        }

        /// <summary>
        /// pt is in screen coordinates and is converted into the parent's client space. The result
        /// is true only when the parent's hit test returns this button, and false without a parent.
        /// </summary>
        public bool ContainsPoint(System.Drawing.Point pt)
        {
            if (m_parentCommandBar == null) {
                return false;
            }
            Point ptMouse = m_parentCommandBar.PointToClient(pt);
            bool result = (m_parentCommandBar.ButtonFromPoint(ptMouse) == this);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// First user shortcut of the command, or null when there is no manager, entry or shortcut.
        /// It goes through CmdBarManager.CmdManager directly rather than GetCommandManager.
        /// </summary>
        public object GetFirstShortcut()
        {
            if (CmdBarManager != null) {

                CommandEntry cmdEntry = CmdBarManager.CmdManager.FindEntryByID(ID);
                if (cmdEntry != null && cmdEntry.UserShortcutsCollection.Count > 0) {
                    object shortcut = cmdEntry.UserShortcutsCollection[0];
                    GC.KeepAlive(this);
                    return shortcut;
                }
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Returns the measured sizes to the -1 sentinel and clears the split lines, so cached
        /// measurements are not reused.
        /// </summary>
        public virtual void ResetTextSize()
        {
            m_cachedTextSizeHorz = new Size(-1, -1);
            m_cachedTextSizeVert = new Size(-1, -1);
            m_textFirstLine = null;
            m_textSecondLine = null;
        }

        // override to let defender init itself
        public virtual bool CanDrop(CommandBar bar)
        {
            return true;
        }

        // override for more delicate determination scheme
        public virtual bool HasExecuteHandler()
        {
            // Checks only this button's own handler list; derived types can widen the test.
            bool result = (m_handlers[EventExecuteCommand] != null);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Empty without a parent; otherwise the parent bar computes the rectangle.
        /// </summary>
        public virtual Rectangle GetKeyTipRect(Size keyTipPanelSize)
        {
            if (ParentCommandBar == null) {
                return Rectangle.Empty;
            }
            return ParentCommandBar.GetKeyTipRect(this, keyTipPanelSize, false);
        }


        /// <summary>
        /// Places the split key tip at the horizontal centre of the arrow area and the vertical
        /// centre of the button, in the parent's client space, then converts to screen coordinates.
        /// An arrow at X 40, width 12, on a button with top 10 and height 22 gives the point 46, 21
        /// before conversion. ParentCommandBar must be set.
        /// </summary>
        public virtual Rectangle GetKeyTipRectSplit(Size keyTipPanelSize)
        {
            Rectangle rectScreen = m_arrowRect;
            rectScreen.Size = keyTipPanelSize;

            int xOffset = m_arrowRect.Width / 2;
            rectScreen.X = m_arrowRect.X + xOffset;
            Rectangle rect = this.Bounds;
            int yOffset;
            Rectangle r;
            r = this.Bounds;
            yOffset = r.Height / 2;
            rectScreen.Y = rect.Top + yOffset;

            Rectangle res = ParentCommandBar.RectangleToScreen(rectScreen);
            GC.KeepAlive(this);
            return res;
        }

        /// <summary>
        /// Picks the image to draw, in this order: none for types whose full name contains
        /// QATCustomizeButton or ToolbarCheckBoxButton; the custom image; menu images for Menu and
        /// SmartMode buttons; disabled and disabled-large images; cold images while not
        /// highlighted; then the large or hi-color image, each in its HDPI form when
        /// DisplayHDPIImage is on. A low-color image or the default image can still replace the
        /// result, and grayscale and QAT simplification come last. canSimplify false suppresses the
        /// QAT form.
        /// </summary>
        public virtual Image GetDisplayImage(bool canSimplify)
        {
            Type type = GetType();
            if (type.FullName.Contains("QATCustomizeButton")) {
                GC.KeepAlive(this);
                return null;
            }
            if (type.FullName.Contains("ToolbarCheckBoxButton")) {
                GC.KeepAlive(this);
                return null;
            }

            if (m_customImage != null) {
                if (ParentCommandBar != null) {
                    Rectangle rect = this.Bounds;
                    DrawButtonDef dnd = new DrawButtonDef(null, rect, this);
                    dnd.Pressed = this.Pressed;
                    dnd.Highlighted = this.Highlighted;
                    dnd.IsDisabled = !Enabled;

                    // The simplified form applies only on a non-popup QAT whose theme asks for
                    // simplified icons. Simplified copies are cached per source image in
                    // m_simpleImages and shared between buttons, so callers must not dispose them.
                    if (VisualManager.GetInstance().IsSimplifiedRibbonQATIcon(dnd) && canSimplify && ParentCommandBar.IsQAT() && !ParentCommandBar.IsPopupQAT()) {
                        Bitmap simple = m_simpleImages.GetValue(m_customImage, i => VisualManager.GetInstance().Simplify((Bitmap)i));
                        GC.KeepAlive(this);
                        return simple;
                    }
                }

                return m_customImage;
            }

            if (ButtonMode == ToolBarButtonMode.Menu || ButtonMode == ToolBarButtonMode.SmartMode) {
                // menu button: take menu image if avaialable
                if (DisplayHDPIImage) {
                    // HDPI menu images are checked first when DisplayHDPIImage is on; the enabled
                    // HDPI menu image is used even in large image mode, unlike the plain MenuImage
                    // below.
                    if (HDPIDisabledMenuImage != null && !Enabled) {
                        return HDPIDisabledMenuImage;
                    }
                    if (HDPIMenuImage != null && Enabled) {
                        return HDPIMenuImage;
                    }
                }
                // The plain menu images apply only outside large image mode and only when
                // MenuImage itself is set, including the disabled case.
                if (MenuImage != null) {
                    if (DisabledMenuImage != null && !Enabled && !LargeImageMode) {
                        return DisabledMenuImage;
                    }
                    else if (MenuImage != null && Enabled && !LargeImageMode) {
                        return MenuImage;
                    }
                }
            }
            if (!Enabled && !LargeImageMode) {
                if (DisplayHDPIImage && HDPIDisabledImage != null) {
                    return HDPIDisabledImage;
                }
                else if (DisabledImage != null) {
                    return DisabledImage;
                }
            }
            if (!Enabled && LargeImageMode) {
                if (DisplayHDPIImage && HDPIDisabledLargeImage != null) {
                    return HDPIDisabledLargeImage;
                }
                else if (DisabledLargeImage != null) {
                    return DisabledLargeImage;
                }
            }
            // The cold image stands in for the normal image while the button is not highlighted.
            if (!Highlighted) {
                if (DisplayHDPIImage && HDPIColdImage != null) {
                    return HDPIColdImage;
                }
                else if (ColdImage != null) {
                    return ColdImage;
                }
            }

            // special case for custom image sizes
            Bitmap hpdiLargeImage = DisplayHDPIImage && HDPILargeImage != null ? HDPILargeImage : LargeImage;
            // Large image mode uses the large image when one exists and falls back to the hi-color
            // image; each prefers its HDPI form when DisplayHDPIImage is on and that form is set.
            Bitmap hpdiHiImage = DisplayHDPIImage && HDPIHiColorImage != null ? HDPIHiColorImage : HiColorImage ;
            Bitmap img = LargeImageMode && hpdiLargeImage != null ? hpdiLargeImage : hpdiHiImage;
            
            Image image = img;
            // When GlobalSettings asks for low-color images and one exists, it replaces everything
            // chosen since the earlier returns.
            if (GlobalSettings.UseLowColorImages && LowColorImage != null) {
                return LowColorImage;
            }
            if (img == null) {
                // With no image at all, a parent that displays default images supplies the shared
                // default image or its disabled form.
                if (ParentCommandBar != null && ParentCommandBar.ObjectDisplaysDefaultImage) {
                    image = Enabled ? CommandBar.GetDefaultImage() : CommandBar.GetDefaultImageDisabled();
                }
            }

            // Create grayscale image
            if (image != null && Toolbar.UseAutoGrayedImages && VisualManager.GetInstance().IsAutoGrayscaleImages()) {
                // Grayscale copies are cached per source image in m_grayImages, created once and
                // kept while the source lives; the cached bitmap is shared, so callers must not
                // dispose it.
                image = m_grayImages.GetValue(image, i => DrawManager.CreateGrayscaleImage(i as Bitmap));
            }

            if (ParentCommandBar != null) {
                Rectangle rect = this.Bounds;
                DrawButtonDef dnd = new DrawButtonDef(null, rect, this);
                dnd.Pressed = this.Pressed;
                dnd.Highlighted = this.Highlighted;
                dnd.IsDisabled = !Enabled;
                if (VisualManager.GetInstance().IsSimplifiedRibbonQATIcon(dnd) && canSimplify && image != null) {
                    if (ParentCommandBar.IsQAT() && !ParentCommandBar.IsPopupQAT()) {
                        Bitmap simple = m_simpleImages.GetValue(image, i => VisualManager.GetInstance().Simplify(i as Bitmap));
                        GC.KeepAlive(this);
                        return simple;
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// Raises WidthChanging and accepts the change; a derived class can override this to return
        /// false and keep the current width.
        /// </summary>
        protected virtual bool OnWidthChanging(ToolBarButtonWidthChangingEventArgs e)
        {
            raise_WidthChanging(this, e);
            bool result = true;
            return result;
        }

        /// <summary>
        /// Returns the AllowChange value left by the handlers.
        /// </summary>
        protected virtual bool OnParentCommandBarChanging(ToolBarButtonParentChagingEventArgs e)
        {
            raise_ParentCommandBarChanging(this, e);
            bool result = e.AllowChange;
            GC.KeepAlive(this);
            return result;
        }

        protected virtual void OnParentCommandBarChanged()
        {
            EventArgs e = new EventArgs();
            raise_ParentCommandBarChanged(this, e);
        }

        protected virtual bool HasHotBorder()
        {
            return true;
        }

        /// <summary>
        /// On a theme change, rebuilds the disabled copy of the custom image with the new colors,
        /// but only when both the custom image and a disabled copy exist; the faded and shadow
        /// copies keep their old colors.
        /// </summary>
        protected void OnVisualManagerChanged(object sender, System.EventArgs e)
        {
            // recreate disabled image
            Bitmap img = m_customDisabledImage;
            if (m_customImage != null && img != null) {
                img.Dispose();
                // create grayed version of the image
                Color colorFace = VisualManager.GetInstance().GetToolbarDisabledColor();
                Color clrTransparent = TransparentColor;

                m_customDisabledImage = DrawManager.CreateDisabledImage(m_customImage,
                    VisualManager.GetInstance().GetGrayPercentage(), clrTransparent,
                    false, colorFace,
                    VisualManager.GetInstance().VisualData.ClrBtnHilite);
            }
        }


        protected virtual void OnCommandBarManagerChanged()
        {
        }

        // Override it with conditions necessary for arrow draw 
        protected virtual bool IsDrawArrow()
        {
            return false;
        }

        public virtual int GetExtraWidth()
        {
            return 0;
        }

        /// <summary>
        /// Top-level menu text is upper-cased when the visual manager asks for it; all other text
        /// is shown as stored.
        /// </summary>
        protected virtual string GetDisplayText()
        {
            if (VisualManager.GetInstance().IsTopLevelMenuItemUpperCase() && ButtonMode == ToolBarButtonMode.MenuBar) {
                string result = m_text.ToUpper();
                GC.KeepAlive(this);
                return result;
            }
            else {
                return m_text;
            }
        }

        /// <summary>
        /// Minimal IDataObject for dragging buttons: the only format is "ToolbarButton", and
        /// autoConvert is ignored.
        /// </summary>
        public virtual bool GetDataPresent(string str, bool autoConvert)
        {
            // IDataObject implementation
            bool result = (str == "ToolbarButton");
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// True for any type this button is an instance of, including base types and implemented
        /// interfaces.
        /// </summary>
        public virtual bool GetDataPresent(Type type)
        {
            return type.IsInstanceOfType(this);
        }

        public virtual bool GetDataPresent(string str)
        {
            bool result = (str == "ToolbarButton");
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns a MemberwiseClone, a shallow copy that shares the handler list, images and
        /// parent references with this button.
        /// </summary>
        public virtual object GetData(string str, bool autoConvert)
        {
            // IDataObject implementation

            if (GetDataPresent(str, autoConvert)) {
                return this.MemberwiseClone();
            }
            return null;
        }

        public virtual object GetData(Type type)
        {
            // IDataObject implementation

            if (GetDataPresent(type)) {
                return this.MemberwiseClone();
            }
            return null;
        }

        public virtual object GetData(string str)
        {
            // IDataObject implementation

            if (GetDataPresent(str)) {
                return this.MemberwiseClone();
            }
            return null;
        }

        /// <summary>
        /// Every SetData overload accepts the call and stores nothing.
        /// </summary>
        public virtual void SetData(string format, bool autoConvert, object data)
        {
        }

        public virtual void SetData(Type format, object data)
        {
        }

        public virtual void SetData(string str, object objecttoset)
        {
        }

        public virtual void SetData(object objecttoset)
        {
        }

        /// <summary>
        /// This overload returns null, while GetFormats() lists "ToolbarButton".
        /// </summary>
        public virtual string[] GetFormats(bool autoConvert)
        {
            return null;
        }

        public virtual string[] GetFormats()
        {
            return new string[] { "ToolbarButton" };
        }

        public bool IsDesignMode()
        {
            // public 
            return this.DesignMode;
        }

        /// <summary>
        /// Builds a command identifier: every character that is not a letter or digit is dropped,
        /// then leading digits 0-9 are removed. "2nd Save-As" becomes "2ndSaveAs" and then
        /// "ndSaveAs"; an all-digit or punctuation-only name becomes "". Char.IsLetterOrDigit also
        /// accepts non-Latin letters and digits, and a null argument throws NullReferenceException.
        /// </summary>
        public string ValidateCommandName(string cmdName)
        {
            char[] chars = cmdName.ToCharArray();
            char[] validChars;
            int charsCount = chars.Length;
            validChars = new char[charsCount];

            for (int i = 0; i < chars.Length; i++) {
                char ch = chars[i];
                if (!Char.IsLetterOrDigit(ch)) {
                    validChars[i] = '*';
                    continue;
                }

                validChars[i] = chars[i];
            }

            // '*' marks rejected characters and is then removed; '*' is itself not a letter or
            // digit, so no input character survives as '*'.
            string tmp = new string(validChars);

            // remove white spaces
            tmp = tmp.Replace("*", "");

            // remove leading digits
            string digits = "1234567890";

            tmp = tmp.TrimStart(digits.ToCharArray());
            GC.KeepAlive(this);
            return tmp;
        }

        /// <summary>
        /// Creates an instance of the runtime type, which therefore needs a public parameterless
        /// constructor, and copies this button into it with no parent. The custom image is then
        /// cleared and set again, so the clone holds its own copy.
        /// </summary>
        public virtual object Clone()
        {
            ToolbarButton pButton = (ToolbarButton)Activator.CreateInstance(GetType());

            pButton.ParentCommandBar = null;
            pButton.CopyFrom(this);

            if (m_customImage != null) {
                pButton.SetCustomImage(null, false);
                pButton.SetCustomImage(m_customImage, false);
            }
            GC.KeepAlive(this);
            return pButton;
        }

        /// <summary>
        /// Writes the keys FromSerializationInfo reads back. Bounds and VisualState are stored as
        /// text in GlobalSettings.SerializationCulture, and the custom image as an Image object.
        /// ShowText and ShowImage are written as well, although FromSerializationInfo does not read
        /// them.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            string rectString;
            EnumConverter enumConverter;
            RectangleConverter rc = new RectangleConverter();
            rectString = rc.ConvertToString(null, GlobalSettings.SerializationCulture, this.Bounds);
            info.AddValue("RectButton", rectString);
            info.AddValue("Visible", Visible);
            info.AddValue("Hidden", Hidden);
            info.AddValue("ButtonText", m_text);
            info.AddValue("ButtonTooltipText", ToolTipText);
            info.AddValue("ShowText", ShowText);
            info.AddValue("ShowImage", ShowImage);
            info.AddValue("Highlighted", Highlighted);
            info.AddValue("Pressed", Pressed);
            info.AddValue("Checked", Checked);
            info.AddValue("Enabled", Enabled);
            info.AddValue("Wrap", Wrap);
            info.AddValue("Editable", Editable);
            info.AddValue("ClosePopupMenuOnClick", ClosePopupMenuOnClick);
            info.AddValue("ButtonID", ID);
            info.AddValue("Locked", m_locked);
            info.AddValue("ShowTooltipAlways", ShowTooltipAlways);
            info.AddValue("CanUpdateCommandUI", CanUpdateCommandUI);
            info.AddValue("Popup", Popup);
            info.AddValue("DisableFill", m_bDisableFill);
            info.AddValue("UserButton", m_bUserButton);
            info.AddValue("IsBasicCommand", BasicCommand);
            info.AddValue("Exclusive", Exclusive);
            info.AddValue("IsSeparator", IsSeparator);

            info.AddValue("CustomImage", m_customImage, typeof(System.Drawing.Image));

            enumConverter = new EnumConverter(typeof(CommandButtonVisualState));
            info.AddValue("VisualState", enumConverter.ConvertToString(null, GlobalSettings.SerializationCulture, VisualState));
            info.AddValue("KeyTip", KeyTip);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Public wrapper over the base GetService, used by the designer helpers below.
        /// </summary>
        public new object GetService(Type service)
        {
            return base.GetService(service);
        }

        /// <summary>
        /// The ISupportCmdUI members map straight onto ID, Enabled, Checked and Text, so updates go
        /// through those setters and their side effects.
        /// </summary>
        public virtual int ObjCommandID()
        {
            return ID;
        }

        public virtual bool ObjEnabled()
        {
            return Enabled;
        }

        public virtual bool ObjChecked()
        {
            return Checked;
        }

        public virtual string ObjText()
        {
            return Text;
        }

        public virtual void UpdateEnabled(bool value)
        {
            Enabled = value;
        }

        public virtual void UpdateChecked(bool value)
        {
            Checked = value;
        }

        public virtual void UpdateText(string value)
        {
            Text = value;
        }

        public virtual bool IsSyncSource()
        {
            return m_syncSource;
        }

        public virtual void SyncronizeWith(ISupportCmdUI source)
        {
        }

        /// <summary>
        /// Adds the shortcut to the shared command entry; without an entry nothing happens.
        /// </summary>
        public void AddShortcut(System.Windows.Forms.Shortcut shortcut)
        {
            CommandEntry cmdEntry = GetCommandEntry();
            if (cmdEntry != null) {
                cmdEntry.AddShortcut(shortcut);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Design-time helper that asks the CommandBarManager designer to remove this button's
        /// generated event handler. It needs an IDesignerHost from GetService whenever
        /// ParentCommandBar is set; without a parent bar nothing happens.
        /// </summary>
        public void RemoveExecuteCommandHandler()
        {
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (ParentCommandBar != null) {
                DORVANEXCommandbarManagerDesigner commandbarManagerDesigner = 
                    (DORVANEXCommandbarManagerDesigner) host.GetDesigner(ParentCommandBar.ParentCommandBarManager);
                if (commandbarManagerDesigner != null) {
                    commandbarManagerDesigner.RemoveEventHandler(this);
                }
            }
        }

        /// <summary>
        /// Asks the manager's designer to point this button's handler at component's handler. The
        /// parent bar's manager is used first, then CmdBarManager.
        /// </summary>
        public void ChangeExecuteCommandHandler(System.ComponentModel.IComponent component)
        {
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (ParentCommandBar != null) {
                DORVANEXCommandbarManagerDesigner   commandbarManagerDesigner = 
                    (DORVANEXCommandbarManagerDesigner) host.GetDesigner(ParentCommandBar.ParentCommandBarManager);
                if (commandbarManagerDesigner != null) {
                    commandbarManagerDesigner.ChangeEventHandler(this, component);
                }
            }
            else if (CmdBarManager != null) {
                DORVANEXCommandbarManagerDesigner commandbarManagerDesigner = 
                    (DORVANEXCommandbarManagerDesigner) host.GetDesigner(CmdBarManager);
                if (commandbarManagerDesigner != null) {
                    commandbarManagerDesigner.ChangeEventHandler(this, component);
                }
            }
        }

        /// <summary>
        /// The ShouldSerialize methods tell the designer whether to emit each property. This one
        /// always returns false, so ID is not emitted.
        /// </summary>
        public bool ShouldSerializeID()
        {
            return false;
        }

        public bool ShouldSerializeQuickCustomizeToolbar()
        {
            return false;
        }

        public bool ShouldSerializeCustomImage()
        {
            if (m_customImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeCmdBarManager()
        {
            return true;
        }

        /// <summary>
        /// Uses the entry's raw getter rather than the properties above, which may fall back to
        /// custom or menu images; the other disabled-image checks below follow the same pattern.
        /// </summary>
        public bool ShouldSerializeDisabledImage()
        {
            CommandEntry cmdEntry = GetCommandEntry();
            if (cmdEntry == null) {
                return false;
            }
            bool result = cmdEntry.GetDisabledImage() != null;
            GC.KeepAlive(this);
            return result;
        }

        public bool ShouldSerializeDisabledMenuImage()
        {
            CommandEntry cmdEntry = GetCommandEntry();
            if (cmdEntry == null) {
                return false;
            }
            bool result = cmdEntry.GetDisabledMenuImage() != null;
            GC.KeepAlive(this);
            return result;
        }

        public bool ShouldSerializeMenuImage()
        {
            if (MenuImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeLowColorImage()
        {
            if (LowColorImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeHiColorImage()
        {
            if (HiColorImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeLargeImage()
        {
            if (LargeImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeDisabledLargeImage()
        {
            CommandEntry cmdEntry = GetCommandEntry();
            if (cmdEntry == null) {
                return false;
            }
            bool result = cmdEntry.GetDisabledLargeImage() != null;
            GC.KeepAlive(this);
            return result;
        }

        public bool ShouldSerializeColdImage()
        {
            if (ColdImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeHDPIDisabledImage()
        {
            CommandEntry cmdEntry = GetCommandEntry();
            if (cmdEntry == null) {
                return false;
            }
            bool result = cmdEntry.GetHDPIDisabledImage() != null;
            GC.KeepAlive(this);
            return result;
        }

        public bool ShouldSerializeHDPIDisabledMenuImage()
        {
            CommandEntry cmdEntry = GetCommandEntry();
            if (cmdEntry == null) {
                return false;
            }
            bool result = cmdEntry.GetHDPIDisabledMenuImage() != null;
            GC.KeepAlive(this);
            return result;
        }

        public bool ShouldSerializeHDPIMenuImage()
        {
            if (HDPIMenuImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeHDPIHiColorImage()
        {
            if (HDPIHiColorImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeHDPILargeImage()
        {
            if (HDPILargeImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeHDPIDisabledLargeImage()
        {
            CommandEntry cmdEntry = GetCommandEntry();
            if (cmdEntry == null) {
                return false;
            }
            bool result = cmdEntry.GetHDPIDisabledLargeImage() != null;
            GC.KeepAlive(this);
            return result;
        }

        public bool ShouldSerializeHDPIColdImage()
        {
            if (HDPIColdImage == null) {
                return false;
            }
            else {
                return true;
            }
        }

        public bool ShouldSerializeVisualStyle()
        { // Obsolete. Ignore this flag.
            // because the flag is not implemented in Designer and designer lets the user check/uncheck this flag for the components that are derived from this type.
            // For some reason the designer does not update it's internals that this flag has changed and still generates initialization lines.
            return false;
        }

        public bool ShouldSerializeSelected()
        { // Obsolete. Ignore this flag.
            // because the flag is not implemented in Designer and designer lets the user check/uncheck this flag for the components that are derived from this type.
            // For some reason the designer does not update it's internals that this flag has changed and still generates initialization lines: 
            return false;
        }

        public bool ShouldSerializeLargeIconsDelimiterMode()
        { // Obsolete. Ignore this flag.
            // because the flag is not implemented in Designer and designer lets the user check/uncheck this flag for the components that are derived from this type.
            // For some reason the designer does not update it's internals that this flag has changed and still generates initialization lines: 
            return false;
        }

        public bool ShouldSerializeLargeIconArea()
        { // Obsolete. Ignore this flag.
            // because the flag is not implemented in Designer and designer lets the user check/uncheck this flag for the components that are derived from this type.
            // For some reason the designer does not update it's internals that this flag has changed and still generates initialization lines: 
            return false;
        }

        public bool ShouldSerializeKeyTip()
        {
            return (KeyTip != null);
        }
        public bool ShouldSerializeKeyTipSplit()
        {
            return (KeyTipSplit != null);
        }

        /// <summary>
        /// All three methods route to raise_ExecuteCommand with this button as sender.
        /// </summary>
        public void OnCommandButtonExecuteCommand(System.Object sender, ExecuteCommandEventArgs e)
        {
            OnExecuteCommand(e);
        }

        public void Fire_ExecuteCommand(ExecuteCommandEventArgs e)
        {
            OnExecuteCommand(e);
        }

        public void OnExecuteCommand(ExecuteCommandEventArgs e)
        {
            raise_ExecuteCommand(this, e);
        }

        /// <summary>
        /// Copies the button's state into a DrawButtonDef for the visual manager. A quick-customize
        /// button shows as checked while highlighted and not dropped down. When the popup bar is
        /// open, the side on which it touches the button is found from the screen edges: the menu's
        /// bottom at the button's top gives Top, its left at the button's right gives Right, and so
        /// on; if no edge matches, the alignment stays None.
        /// </summary>
        protected virtual void OnFillDrawButtonDef(DrawButtonDef vd)
        {
            vd.ButtonParent = this.ParentCommandBar;
            vd.Checked = this.Checked;
            vd.CustomizeMode = IsCustomizeMode();
            vd.AltCustomizeMode = Toolbar.IsAltCustomization();
            vd.IsDisabled = !Enabled;
            vd.IsDroppedDown = IsDroppedDown();
            vd.IsHorizontal = IsHorizontal;
            vd.IsQuickCustomizeButton = IsQuickCustomizeButton();
            if (IsQuickCustomizeButton()) {
                vd.Checked = !(IsDroppedDown()) && Highlighted ? true : false;
            }
            vd.IsQuickCustomizeMode = QuickCustomizeMode;
            // A button without a parent counts as a regular toolbar button.
            vd.RegularToolbarMode = (ParentCommandBar != null)? ParentCommandBar.IsRegularToolbarMode : true;
            vd.Editable = Editable;
            vd.ButtonMode = ButtonMode;
            vd.ConnectToPopupMenu = false;
            vd.MenuToButtonAlignment = DockStyle.None;
            vd.IgnoreLargeIconsMode = IgnoreLargeIconsMode;
            int smartMode = ((m_parentCommandBar != null) && m_parentCommandBar.SmartMode)?1:0;
            vd.SmartMode = (smartMode != 0);
            vd.LargeMode = LargeImageMode;

            Rectangle tmp = ArrowRect;
            vd.ArrowBounds = tmp;

            vd.LastInGroup = LastInGroup;
            vd.FirstInGroup = FirstInGroup;

            if (IsDroppedDown() && m_popupMenuBar != null && m_parentCommandBar != null) {
                Rectangle r = m_popupMenuBar.Bounds;
                Rectangle rWin = m_popupMenuBar.RectangleToScreen(r);

                Rectangle rBtn = this.Bounds;
                Rectangle rBtnWin = m_parentCommandBar.RectangleToScreen(rBtn);
                if (rWin.Bottom == rBtnWin.Top) {
                    vd.MenuToButtonAlignment = DockStyle.Top;
                }
                else if (rWin.Left == rBtnWin.Right) {
                    vd.MenuToButtonAlignment = DockStyle.Right;
                }
                else if (rWin.Top == rBtnWin.Bottom) {
                    vd.MenuToButtonAlignment = DockStyle.Bottom;
                }
                else if (rWin.Right == rBtnWin.Left) {
                    vd.MenuToButtonAlignment = DockStyle.Left;
                }
                vd.ConnectToPopupMenu = m_popupMenuBar.ConnectMenuToParent;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns null until CmdBarManager is set; every command-entry property goes through here.
        /// </summary>
        protected CommandManager GetCommandManager()
        {
            CommandBarManager cmdBarManager = m_cmdBarManager;
            if (cmdBarManager == null) return null;
            CommandManager result = cmdBarManager.CmdManager;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Looks up the entry by the current ID on each call; null without a manager or when no
        /// entry has that ID.
        /// </summary>
        protected CommandEntry GetCommandEntry()
        {
            CommandManager cmdManager = GetCommandManager();
            if (cmdManager == null) return null;
            CommandEntry result = cmdManager.FindEntryByID(ID);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Paints the button. Separators are drawn by the parent bar, or by the visual manager when
        /// unparented, and return early. Otherwise subscribers to the base draw event may take
        /// over, and if they mark it handled nothing else is drawn. The rest fills the background,
        /// sizes and places the image, draws the text, then adds the design selection, the border
        /// and the customize frame, in that order.
        /// </summary>
        protected void DrawInternal(Graphics graphics, Rectangle rect, bool fillInterior)
        {
            if (IsSeparator) {
                // if our button is currently a separator then adjust the rect and just draw it

                if (ParentCommandBar != null) {
                    // if parent is a menu or a toolbar and this separator is a real part of framework (i.e. not a button group member or smart menu button)
                    bool vertical = ParentCommandBar.IsHorizontal;
                    // The separator line runs across the bar, so vertical starts from the bar's
                    // orientation; Wrap makes it horizontal.
                    Rectangle rectSeparator = new Rectangle();
                    ParentCommandBar.OnCalcSeparatorRect(this, ref rectSeparator,
                        ParentCommandBar.IsHorizontal);
                    // In smart-mode menus the separator rectangle is collapsed to zero width, so
                    // no line is drawn.
                    if (SmartMode && (ButtonMode == ToolBarButtonMode.Menu)) {
                        rectSeparator.Inflate(-1, 0);
                        rectSeparator.Width = 0;    //  no lines are drawn in smart mode menu bar
                    }
                    if (Wrap) {
                        vertical = false;
                    }
                    if (!Hidden) {
                        ParentCommandBar.DrawSeparator(graphics,
                            rectSeparator, vertical, LargeIconsDelimiterMode);
                        OnDrawDesign(graphics, rectSeparator);
                    }
                }
                else {
                    // just a pure separator, can't be visible
                    // but we can use theme to draw it
                    ControlVisualDef dd0 = new ControlVisualDef(graphics, rect, this);
                    dd0.IsHorizontal = !IsHorizontal;
                    dd0.IsDialogControl = IsDialogControl;
                    VisualManager.GetInstance().OnDrawSeparator(dd0);
                }
                // A smart-mode menu separator outside large-icon areas still gets the image-area
                // strip drawn by OnFillMenuButtonImageArea.
                if (ButtonMode == ToolBarButtonMode.Menu && SmartMode && !LargeIconsDelimiterMode && !LargeIconArea) {
                    // Draw small button for menu item (menu buttons in ribbon are similar to toolbars.
                    DrawButtonDef dndSeparator = new DrawButtonDef(graphics, rect, this);
                    dndSeparator.SmartMode = true;
                    dndSeparator.ButtonMode = ToolBarButtonMode.Menu;
                    VisualManager.GetInstance().OnFillMenuButtonImageArea(dndSeparator);
                }
                GC.KeepAlive(this);
                return;
            }
            DrawCommandObjectEventArgs drawCmdEventArgs = new DrawCommandObjectEventArgs(this, graphics, rect);
            base.OnDrawCommandObject(drawCmdEventArgs);
            if (drawCmdEventArgs.Handled) {
                GC.KeepAlive(this);
                return;
            }

            Image image = DisplayImage;
            int smartMode = (ParentCommandBar != null && ParentCommandBar.SmartMode) ? 1 : 0;    
            // Large image layout applies only on a smart-mode parent.
            int largeImageMode = (LargeImageMode && (smartMode != 0)) ? 1 : 0;

            bool isCommandCustomizing = IsCustomizeMode();

            // In a mini-toolbar designer the button is drawn as if customizing.
            if (ParentCommandBar != null && ParentCommandBar.IsMiniToolbarDesigner()) {
                isCommandCustomizing = true;
            }

            bool drawArrow = IsDrawArrow();
            InternalImages.GetSize(true);

            DrawButtonDef dnd = new DrawButtonDef(graphics, rect, this);
            if (ParentCommandBar != null) {
                dnd.IsParentDialogControl = ParentCommandBar.IsDialogControl;
            }
            // Highlighted is tested after Pressed, so a pressed and highlighted button starts as
            // Highlighted; OnFillDrawButtonDef then fills in the remaining fields.
            dnd.ButtonState = 0;
            dnd.Checked = Checked;
            if (Pressed) {
                dnd.ButtonState = FenvaVo.Shared.ButtonState.Pressed;
            }
            if (Highlighted) {
                dnd.ButtonState = FenvaVo.Shared.ButtonState.Highlighted;
            }
            OnFillDrawButtonDef(dnd);
            int isGrouButton = (ButtonMode == ToolBarButtonMode.Group && VisualManager.GetInstance().IsGroupButtonSpecialProcessing())?1:0;
            bool drawGrouButton = (isGrouButton != 0);
            if (fillInterior) {
                if (drawGrouButton) {
                    VisualManager.GetInstance().OnFillGroupButton(dnd);
                }
                else {
                    VisualManager.GetInstance().OnFillButtonInterior(dnd);
                }
            }

            // Calculate image size:
            Size sizeImageReal = (image != null && ShowImage) ? image.Size : new Size(0, 0);
            // The image size starts as the real size when an image is shown, otherwise 0x0. In
            // smart menu mode it is capped to the menu image size; otherwise the real size is
            // passed on in cParams. The result is then DPI-scaled.
            Size size = sizeImageReal;

            CommandObjectParams cParams = new CommandObjectParams(SmartMode, LargeImageMode, VisualManager.GetInstance().VisualData.GetTextHeight());
            cParams.IgnoreLargeIconsMode = IgnoreLargeIconsMode;
            if (this.ButtonMode == ToolBarButtonMode.SmartMode) {
                Size sizeMax = GlobalVisualSettings.GetMenuImageSize(cParams);
                if (size.Width > sizeMax.Width || size.Height > sizeMax.Height) {
                    size = sizeMax;
                }
            }
            else {
                // assign actual image size to size variable
				cParams.CurrentImageSize = size;
            }
			// scale this image
			size = GlobalVisualSettings.Scale(size);

            Size sizeMinimum = GlobalVisualSettings.GetImageSize(cParams);
            // Evaluates as (non-empty and below the minimum) or large mode or (design mode with no
            // image while ShowImage is true). So a 12x12 image with a 16x16 minimum is laid out as
            // 16x16, and large mode always uses the minimum size.
            if ((!size.IsEmpty) && (size.Width < sizeMinimum.Width || size.Height < sizeMinimum.Height) ||
                (largeImageMode != 0) || (DesignMode && size.IsEmpty && ShowImage)) { // When we use Arrange buttons.vb form image is not shown for large icon mode. Until Width or Height is changed.
                size = sizeMinimum;
            }

            Rectangle r = rect;

            int left = r.Left;
            int top = r.Top;

            int textAbove = (TextImagePosition == TextImageRelation.ImageAboveText) ? 1 : 0;
            bool isTextAbove = (textAbove != 0);

            // version 9.318: width calculation. (check to profile ribbon toolbar buttons)
            Size sizeText = GetTextSize();
            // The image slot is the button width minus the text width and extra width when
            // horizontal, or the full width when no text is shown; in vertical layout the height
            // is reduced instead. Image-above-text uses the full width and a row of 2 *
            // m_textMargin plus the image height.
            int width;
            int height;
            if (isTextAbove && IsHorizontal) {
                width = r.Width;
                height = 2 * m_textMargin + size.Height;
            }
            else {
                width = (IsHorizontal) ? r.Width - sizeText.Width - GetExtraWidth() : r.Width;
                if (IsHorizontal && !ShowText) {
                    width = r.Width;
                }

                height = (IsHorizontal) ? r.Height : (r.Height - sizeText.Height - GetExtraWidth());
            }

            // Centres the image in that slot: a 40x22 slot and a 16x16 image give the offset 12,
            // 3.
            Point offsetImage = new Point((width - size.Width) / 2, (height - size.Height) / 2);
            Point offsetText = new Point(0, 0);
            // Large mode places the image and text with CalcImageOffset and CalcTextOffset
            // instead.
            if (largeImageMode != 0) {
                // version 9.3 changed  
                offsetImage = CalcImageOffset(r, size);
                offsetText = CalcTextOffset(r, size, sizeText, offsetImage);
            }
            else
            {
                Point ptImageOffset = new Point((width - size.Width) / 2, (height - size.Height) / 2);
                offsetImage = ptImageOffset;
                // Text starts m_textMargin in from the edge along the main axis; the image size is
                // added further down.
                if (IsDrawText()) {
                    if (!isTextAbove || !IsHorizontal) {
                        if (IsHorizontal) {
                            offsetText.X = m_textMargin;
                        }
                        else {
                            offsetText.Y = m_textMargin;
                        }
                    }
                }
            }
            Point pntImageOffset = new Point(offsetImage.X + left, offsetImage.Y + top);
            // The highlight shadow applies only to an enabled, highlighted button that is not
            // pressed, checked or dropped down, outside customizing, and only when the theme
            // enables it.
            bool shadowImage = Highlighted && !isCommandCustomizing && !IsDroppedDown() &&
                VisualManager.GetInstance().IsShadowHighlightedImage() && !Pressed && !Checked && Enabled;
            // Themes that offset pressed buttons move the image down and right by one pixel, and
            // the text down by one pixel (and right by one when horizontal).
            if (Checked || Pressed) {
                if (!isCommandCustomizing && 
                    !VisualManager.GetInstance().IsShadowHighlightedImage() &&
                    VisualManager.GetInstance().IsOffsetPressedButton()) { // <= 5.12.04 main menu button redraw fix 
                    pntImageOffset.Offset(1, 1); // when we click 'LARGE ICONS/SMALL ICONS' button of 'View' menu

                    offsetText.Y = offsetText.Y + 1;
                    if (IsHorizontal) {
                        offsetText.X = offsetText.X + 1;
                    }
                }
            }

            // Inactive images are faded when the button is not highlighted and the theme asks for
            // it.
            bool fadeImage = !Highlighted && VisualManager.GetInstance().IsFadeInactiveImage();
            // Drawn as disabled: at design time when the button is disabled; while customizing
            // when it is not editable; otherwise when it is disabled.
            bool dis =
                (GlobalSettings.DesignMode && !Enabled) || 
                (isCommandCustomizing && !Editable) ||
                (!isCommandCustomizing && !Enabled);

            if (ShowImage) {
                DrawButtonImage(graphics, pntImageOffset.X, pntImageOffset.Y, image, fadeImage, shadowImage, dis, false);
            }

            // draw text
            {
                Color clrText = VisualManager.GetInstance().GetToolbarButtonTextColor(dnd);
                using (SolidBrush br = new SolidBrush(clrText)) {
                    using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap)) {
                        // if we are in large mode, draw text label in one place and return.
                        if (LargeImageMode && ParentCommandBar != null && ParentCommandBar.SmartMode) {
                            // Large mode on a smart-mode bar hands the label to
                            // OnDrawLargeModeText and records the button's own left or top as the
                            // label end.
                            Point ptOffset = new Point(left, offsetText.Y + top);

                            OnDrawLargeModeText(graphics, r, ptOffset, clrText, drawArrow, dis);

                            // assign button offset
                            if (IsHorizontal) {
                                m_endLabelOffset = Bounds.Left;
                            }
                            else {
                                m_endLabelOffset = Bounds.Top;
                            }
                        }
                        else if ((isTextAbove && IsHorizontal) || IsDrawText()) {
                            // Text is drawn for image-above-text layouts and whenever IsDrawText
                            // holds.
                            string text = GetDisplayText();
                            Rectangle rText = r;
                            bool bCenter = true;
                            // For a top-level popup menu button without an image, the StringFormat
                            // alignment is set to Center and the text rectangle is not shifted by
                            // the text offset.
                            if (ButtonMode == ToolBarButtonMode.MenuBar) { // (top level menu buttons only)
                                if (Popup && image == null) {
                                    format.Alignment = StringAlignment.Center;
                                    bCenter = false;
                                }
                            }

                            format.LineAlignment = StringAlignment.Center;
                            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

                            // calc text size
                            Size sizeImg = new Size(0, 0);
                            // With an image shown, horizontal text moves past it by the image
                            // width plus one more margin unless IgnoreImageArea is set, and
                            // vertical text moves below it: a 16-pixel image and a 3-pixel offset
                            // give 3 + 16 + 3 = 22.
                            if (size != sizeImg) {
                                if (ShowImage && (image != null)) {
                                    if (IsHorizontal) {
                                        if (!IgnoreImageArea) {
                                            int x = size.Width + offsetText.X;
                                            offsetText.X = m_textMargin + x;
                                        }
                                    }
                                    else {
                                        int y = size.Height + offsetText.Y;
                                        offsetText.Y = m_textMargin + y;
                                    }
                                }
                            }

                            // Moves the text rectangle to start at the text offset and narrows it
                            // by the same amount, so its right edge stays put.
                            if (bCenter) {
                                int delta = left - rText.X;
                                rText.X = offsetText.X + left;
                                int width2 = rText.Width - delta;
                                rText.Width = width2 - offsetText.X;
                            }

                            Size szeText = GetTextSize();
                            // Records where the label ends. The two Bounds terms cancel, so the
                            // value is the text rectangle's start plus the text size: X 122 and
                            // width 30 give 152.
                            if (IsHorizontal) {
                                Rectangle r0 = Bounds;
                                Point p = rText.Location;
                                Rectangle r1 = Bounds;
                                int nDelta = r0.Left - r1.Left + p.X;
                                m_endLabelOffset = szeText.Width + nDelta;
                            }
                            else {
                                Rectangle r0 = Bounds;
                                Point p = rText.Location;
                                Rectangle r1 = Bounds;
                                int nDelta = r0.Top - r1.Top + p.Y;
                                m_endLabelOffset = szeText.Height + nDelta;
                            }

                            if (IsHorizontal) {
                                rText.Y = rText.Y + offsetText.Y;

                                // Horizontal text is drawn with TextRenderer and the prefix
                                // hidden; it is left-aligned unless TextAlignment is Center.
                                TextFormatFlags flags = TextFormatFlags.HidePrefix |
                                    TextFormatFlags.SingleLine |
                                    TextFormatFlags.VerticalCenter |
                                    TextFormatFlags.PreserveGraphicsClipping;
                                if (TextAlignment == StringAlignment.Center) {
                                    flags = TextFormatFlags.HidePrefix |
                                        TextFormatFlags.HorizontalCenter |
                                        TextFormatFlags.SingleLine |
                                        TextFormatFlags.VerticalCenter |
                                        TextFormatFlags.PreserveGraphicsClipping;
                                }

                                TextRenderer.DrawText(graphics, text, VisualManager.GetInstance().VisualData.FontRegular, rText, clrText, flags);
                            }
                            else {
                                // Vertical text is drawn with GDI+ in the vertical font, rotated
                                // by DirectionVertical, with hotkey prefixes hidden.
                                rText.X = rText.X + offsetText.X;
                                if (bCenter) rText.Y = rText.Y + offsetText.Y;
                                format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
                                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                                RectangleF rTextF = rText;
                                graphics.DrawString(text, VisualManager.GetInstance().VisualData.FontVert, br, rTextF, format);
                            }
                        }
                        else {
                            // With no label drawn, the end offset falls back to the button's own
                            // left or top.
                            if (IsHorizontal) {
                                m_endLabelOffset = Bounds.Left;
                            }
                            else {
                                m_endLabelOffset = Bounds.Top;
                            }
                        }

                        OnDrawDesign(graphics, rect);

                        // The border is drawn for hot-bordered buttons outside customizing, for
                        // checked buttons, and for a dropped-down button in customize mode; group
                        // buttons that the theme draws specially get no border.
                        if ((!isCommandCustomizing && HasHotBorder()) || 
                            Checked || (IsCustomizeMode() && IsDroppedDown())) {
                            if (!drawGrouButton) {
                                VisualManager.GetInstance().OnDrawButtonBorder(dnd);
                            }
                        }

                        OnDrawCustomizeSelection(graphics, rect);
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Large-mode text position: centred horizontally and 6 pixels below the image height, so a
        /// 60-pixel button, 40-pixel text and a 32-pixel image give 10, 38.
        /// </summary>
        protected Point CalcTextOffset(Rectangle rect, Size sizeImage, Size sizeText, Point offsetImage)
        {
            Point retVal = new Point((rect.Width - sizeText.Width) / 2, sizeImage.Height + 6);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Large-mode image position: centred horizontally and m_largeImageMargin + 1 pixels from
        /// the top, so a 32-pixel image in a 60-pixel button gives 14, 3.
        /// </summary>
        protected Point CalcImageOffset(Rectangle rect, Size sizeImage)
        {
            Point retVal = new Point((rect.Width - sizeImage.Width) / 2, m_largeImageMargin + 1);
            GC.KeepAlive(this);
            return retVal;
        }


        /// <summary>
        /// Disposing releases the command registration, the theme subscription and the custom
        /// bitmaps, and the base class is disposed even if that cleanup throws; the finalizer path
        /// disposes only the base class.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                try {
                    DisposeResources();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                base.Dispose(false);
            }
        }
    }
}
