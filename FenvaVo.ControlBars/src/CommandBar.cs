/*
 * Implements a command bar control on top of CommandPanel. The bar can sit in a dock row, float in
 * its own host, or stand alone on an ordinary control. The bar tracks its dock row and the
 * borders, gripper and caption around its button area. The geometry helpers (GetGripperSize,
 * BuildCaptionRect, BuildBorderRect, InternalClientRect, CalcTotalSize, ExcludeNCArea) all derive
 * from the same border fields, gripper thickness and caption size, so changing one affects hit
 * testing, drawing and sizing together. The mouse handlers start either a drag, which is handed to
 * the parent DockBar or the CommandBarManager, or an edge resize that goes through ResizeBar.
 * Placement is saved and restored through ISerializable, and the recent-position fields let a
 * double click switch between floating and the last docked spot.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Visualization;
using SharedUtils = FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	[ToolboxItem(false)]
	public partial class CommandBar : FenvaVo.Controls.Shared.CommandPanel, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Set directly by both constructors. Only the ParentCommandBarManager setter registers the
		/// bar in the manager's collections and subscribes it to customize-mode and visual-manager
		/// notifications.
		/// </summary>
		private CommandBarManager m_commandBarManager = null;

		/// <summary>
		/// Extra pixels added to the measured caption text height (or width, for a side caption) in
		/// GetCaptionSize.
		/// </summary>
		public static int CaptionMargin = 1;
		/// <summary>
		/// Copied into each new tooltip's AutomaticDelay by CreateToolTip, so changing it affects
		/// only tooltips created afterwards.
		/// </summary>
		public static int ToolTipAutoDelay = 400;

		/// <summary>
		/// Position of the close button inside m_captionButtons. AddCloseButton inserts it there,
		/// and AdjustCaptionLayout disables the button at this index when CanBeClosed is false. At
		/// 0, the close button is laid out first, at the right end of the caption.
		/// </summary>
		public static int CloseCaptionButtonIndex = 0;

		/// <summary>
		/// Shared by every bar. Stretch cancels the mode of this object whenever it is a
		/// ToolbarButton.
		/// </summary>
		public static object LastFocusedObject = null;

		/// <summary>
		/// Width given to both the left and right scroll buttons by AdjustLayout.
		/// </summary>
		public static int ScrollButtonWidth = 13;

		/// <summary>
		/// Order matters: AdjustCaptionLayout places index 0 at the right edge of the caption and
		/// each later button further to the left.
		/// </summary>
		protected ArrayList m_captionButtons = null;       // CaptionCommandButtons in the caption
		protected bool m_bShowDisabledCaptionButtons = true;

		/// <summary>
		/// Height given to the separator of a wrapped button by OnCalcSeparatorRect.
		/// </summary>
		public static int LineOffset = 0;

		// Stretching and floating support
		public static int ResizingStep = 5;
		/// <summary>
		/// True from a mouse-down on a floating border until the next mouse-up. While it is set,
		/// OnMouseMove resizes the bar through ResizeBar instead of dragging it.
		/// </summary>
		protected bool m_resizing = false;

		/// <summary>
		/// Set for the duration of OnExecuteCommand and cleared in its finally block, so it is
		/// false again even when a handler throws.
		/// </summary>
		protected bool m_insideExecuteCommand = false;

		/// <summary>
		/// Starts at -1 after Init. In design mode the ID setter keeps it unique against the
		/// manager's NextToolBarID.
		/// </summary>
		private int m_ID;

		// Used also in serialization
		private CommonStateSerializer m_commonStateSerializer = null;
		/// <summary>
		/// The row the bar is docked in, or null while floating or stand-alone. CurrentDockEdge,
		/// CurrentDockRowIndex, IsHorizontal and GetGripperSize fall back to defaults when it is
		/// null.
		/// </summary>
		private DockBarRow m_currentRow;

		// Stretching and floating support
		private System.Drawing.Point m_trackingHotPointOld;
		
		// Tracking and floating support
		private bool m_floating;

		private System.Drawing.Point m_delta;

		/// <summary>
		/// Border thickness in pixels per side. SetFloatMode sets all four to 3 when floating and 2
		/// when docked, and every geometry helper subtracts them.
		/// </summary>
		private int m_borderLeft;
		private int m_borderTop;
		private int m_borderRight;
		private int m_borderBottom;

		private bool m_showAllCommands;
		private SharedUtils.DockEdge m_resizeEdge;
		/// <summary>
		/// Last docked row saved by StoreRecentPos. DockToRecentPos uses it, together with the
		/// index, edge and offset below, to put the bar back where it was.
		/// </summary>
		private DockBarRow m_recentRow;
		private int m_recentRowIndex;
		private SharedUtils.DockEdge m_recentDockEdge;
		private int m_recentDockOffset;
		/// <summary>
		/// Bounds of the floating host when the bar last floated. It stays empty until then, and
		/// SetFloatMode and DockToRecentPos treat empty as "no recorded size".
		/// </summary>
		private System.Drawing.Rectangle m_recentFloatingRect;
		/// <summary>
		/// Row index reported by CurrentDockRowIndex while the bar is in no row. Init sets it to
		/// -1.
		/// </summary>
		private int m_temporaryRowIndex;
		private CaptionCommandButton m_closeButton;
		private bool m_canBeClosed;
		private FenvaVo.Controls.Shared.ToolTipEx m_toolTip;
		private bool m_showToolTips;
		private ArrayList m_associatedForms;
		private bool m_standAloneMode;
		private bool m_exclusiveRow;
		private bool m_ignoreRowHeight;
		private bool m_smartMode;
		private static System.Drawing.Bitmap DefaultImage;
		private static System.Drawing.Bitmap DefaultImageDisabled;

		private System.EventHandler m_standAloneModeChanged;
		private System.EventHandler m_dockRowChanged;
		private System.EventHandler m_floatModeChanged;
		private System.EventHandler m_commandBarManagerChanged;
		private ToolbarButtonClickHandler m_toolbarButtonClick;
		private ToolbarButtonShowTooltipHandler m_toolbarButtonShowTooltip;

		private int m_nOffset;
		/// <summary>
		/// Mouse position, in client coordinates, where the current drag or resize began. ResizeBar
		/// measures movement from it, and EndTrack resets it to Point.Empty.
		/// </summary>
		private System.Drawing.Point m_trackingHotPoint;
		/// <summary>
		/// Copy of Bounds, refreshed on every size change and when tracking ends. It is also
		/// written to and read from the serialized state.
		/// </summary>
		private System.Drawing.Rectangle m_virtualRect;
		private bool m_forceIgnoreRowHeight;
		private bool m_blockNextMouseEvent;
		private SharedUtils.DockEdge m_captionAlignment;
		private bool m_ignoreCustomizeMode;
		private int m_captionButtonGap;
		private int m_minWidth;
		private bool m_bCanBeDocked;
		private bool m_bPaletteMode;
		private bool m_ignoreLargeIconsMode;
		private bool m_isUserDefined;
		private CommandBar m_topLevelBar;
		private bool m_CanAddToManager;
		private bool m_quickCustomizeMode;
		/// <summary>
		/// Public storage behind LayoutInfo; it is visible to the designer serializer through that
		/// property.
		/// </summary>
		public FenvaVo.Design.Shared.CommandBarInfo m_layout;
		private bool m_canFloat;
		private bool m_canTrack;
		private bool m_disableMenuShadow;
		private int m_offset;
		private bool m_disposeOnCommandBarManagerCleanUp;
		private int m_captionHeightDelta;
		private bool m_bNeedUpdateCommonState;

		// command bar manager events
		public event System.EventHandler StandAloneModeChanged
		{
			// MethodImplOptions.Synchronized on an instance accessor locks the bar itself, so adds
			// and removes on any of these events are serialized against each other.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_standAloneModeChanged = (System.EventHandler) System.Delegate.Combine(this.m_standAloneModeChanged, value);
				// GC.KeepAlive only keeps this bar reachable until this point and changes no
				// state. The same call recurs throughout the class.
				System.GC.KeepAlive(this);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_standAloneModeChanged = (System.EventHandler) System.Delegate.Remove(this.m_standAloneModeChanged, value);
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_StandAloneModeChanged(object value0, System.EventArgs value1)
		{
			// Copying the delegate to a local before the null check means a handler removed
			// between the check and the call cannot cause a null invocation.
			System.EventHandler handler0 = this.m_standAloneModeChanged;
			if (handler0 != null)
				handler0(value0, value1);
		}

		/// <summary>
		/// Raised by the CurrentDockRow setter, and only when the row reference actually changes.
		/// </summary>
		public event System.EventHandler DockRowChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_dockRowChanged = (System.EventHandler) System.Delegate.Combine(this.m_dockRowChanged, value);
				System.GC.KeepAlive(this);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_dockRowChanged = (System.EventHandler) System.Delegate.Remove(this.m_dockRowChanged, value);
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_DockRowChanged(object value0, System.EventArgs value1)
		{
			System.EventHandler handler0 = this.m_dockRowChanged;
			if (handler0 != null)
				handler0(value0, value1);
		}

		/// <summary>
		/// Raised by SetFloatMode right after m_floating flips but before the borders and size are
		/// recalculated, so handlers still see the old border widths.
		/// </summary>
		public event System.EventHandler FloatModeChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_floatModeChanged = (System.EventHandler) System.Delegate.Combine(this.m_floatModeChanged, value);
				System.GC.KeepAlive(this);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_floatModeChanged = (System.EventHandler) System.Delegate.Remove(this.m_floatModeChanged, value);
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_FloatModeChanged(object value0, System.EventArgs value1)
		{
			System.EventHandler handler0 = this.m_floatModeChanged;
			if (handler0 != null)
				handler0(value0, value1);
		}


		/// <summary>
		/// Raised at the end of the ParentCommandBarManager setter when the manager changes. The
		/// stand-alone branch of that setter returns before reaching it.
		/// </summary>
		public event System.EventHandler CommandBarManagerChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_commandBarManagerChanged = (System.EventHandler) System.Delegate.Combine(this.m_commandBarManagerChanged, value);
				System.GC.KeepAlive(this);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_commandBarManagerChanged = (System.EventHandler) System.Delegate.Remove(this.m_commandBarManagerChanged, value);
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_CommandBarManagerChanged(object value0, System.EventArgs value1)
		{
			System.EventHandler handler0 = this.m_commandBarManagerChanged;
			if (handler0 != null)
				handler0(value0, value1);
		}

		/// <summary>
		/// Raised from OnExecuteCommand before the command is routed. When the click came from
		/// inside a popup menu, the event carries a clone of the button.
		/// </summary>
		public event ToolbarButtonClickHandler ToolbarButtonClick
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_toolbarButtonClick = (ToolbarButtonClickHandler) System.Delegate.Combine(this.m_toolbarButtonClick, value);
				System.GC.KeepAlive(this);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_toolbarButtonClick = (ToolbarButtonClickHandler) System.Delegate.Remove(this.m_toolbarButtonClick, value);
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_ToolbarButtonClick(object value0, ToolbarButtonClickEventArgs value1)
		{
			ToolbarButtonClickHandler handler0 = this.m_toolbarButtonClick;
			if (handler0 != null)
				handler0(value0, value1);
		}

		/// <summary>
		/// Raised by HandleTooltip before the tip is shown. HandleTooltip reads TipText,
		/// TipDescription, TipImage and TipIcon back from the args afterwards, so handlers can
		/// replace any of them.
		/// </summary>
		public event ToolbarButtonShowTooltipHandler ToolbarButtonShowTooltip
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_toolbarButtonShowTooltip = (ToolbarButtonShowTooltipHandler) System.Delegate.Combine(this.m_toolbarButtonShowTooltip, value);
				System.GC.KeepAlive(this);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_toolbarButtonShowTooltip = (ToolbarButtonShowTooltipHandler) System.Delegate.Remove(this.m_toolbarButtonShowTooltip, value);
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void raise_ToolbarButtonShowTooltip(object value0, ToolbarButtonShowTooltipEventArgs value1)
		{
			ToolbarButtonShowTooltipHandler handler0 = this.m_toolbarButtonShowTooltip;
			if (handler0 != null)
				handler0(value0, value1);
		}

		/// <summary>
		/// Copies another bar's settings into this one by writing srcBar into a fresh
		/// SerializationInfo with GetObjectData and reading it back through
		/// CloneFromSerializationInfo. Only what GetObjectData and the common-state serializer
		/// write is copied. As a side effect, srcBar's recent position is refreshed by its
		/// StoreRecentPos.
		/// </summary>
		public void Recreate(CommandBar srcBar)
		{
			System.Runtime.Serialization.SerializationInfo info0;
			info0 = new System.Runtime.Serialization.SerializationInfo(typeof(CommandBar), new System.Runtime.Serialization.FormatterConverter());
			System.Runtime.Serialization.StreamingContext context0;
			context0 = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.All);
			srcBar.GetObjectData(info0, context0);
			CloneFromSerializationInfo(info0, context0);
		}

		/// <summary>
		/// Assigning null runs the property setter's detach path: the bar leaves the manager's
		/// CommandBars and its customize-mode and visual-manager handlers are unhooked.
		/// </summary>
		private void CleanUp()
		{
			ParentCommandBarManager = (CommandBarManager) null;

			RemoveCloseButton();

			ArrayList arrayList0 = m_captionButtons;
			if (arrayList0 != null)
				arrayList0.Clear();
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// base.Dispose runs in finally, so the control is still disposed when CleanUp throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					CleanUp();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}

		public virtual void Destroy()
		{
			this.DestroyHandle();
		}

		/// <summary>
		/// Fields that Init does not touch (tooltip flag, associated forms, caption button list)
		/// are set before Init runs. Init then resets everything else to its defaults.
		/// </summary>
		public CommandBar()
			: base()
		{
			try
			{
				this.m_showToolTips = true;
				this.m_associatedForms = new ArrayList();
				this.m_captionButtons = new ArrayList();
				this.m_bShowDisabledCaptionButtons = true;
				this.CanAddToManager = true;
				this.AutoSize = false;
				Init();
				// Assigned to the field rather than the property, so the new bar is not registered
				// with any manager here.
				this.m_commandBarManager = null;
				return;
			}
			catch (System.Exception)
			{
				// A partially built control is disposed before the exception propagates.
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Deserialization constructor. The owning manager arrives through
		/// StreamingContext.Context; any other context object leaves the bar without one. The field
		/// is set directly, so the bar is not added to the manager's collections here.
		/// </summary>
		protected CommandBar(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			try
			{
				this.m_commandBarManager = context.Context as CommandBarManager;
				FromSerializationInfo(info, context);
			}
			catch (System.Exception)
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Calls Init first so that every value not read below keeps its default. The common-state
		/// block is read before the bar's own keys. Rectangles and enums are stored as strings
		/// converted with GlobalSettings.SerializationCulture, the same culture GetObjectData
		/// writes with.
		/// </summary>
		private void FromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			Init();
			m_commonStateSerializer.Read(info, context);

			RectangleConverter rectangleConverter0;
			rectangleConverter0 = new RectangleConverter();
			EnumConverter enumConverter0 = new EnumConverter(typeof(SharedUtils.DockEdge));

			// Assigned to the field rather than through SetFloatMode, so borders and size are not
			// recalculated here; the stored border widths are read next instead.
			m_floating = info.GetBoolean("Floating");
			VirtualRect = (Rectangle) rectangleConverter0.ConvertFromString(null, SharedUtils.GlobalSettings.SerializationCulture, info.GetString("VirtualRect"));
			m_borderLeft = info.GetInt32("LeftBorder");
			m_borderTop = info.GetInt32("TopBorder");
			m_borderRight = info.GetInt32("RightBorder");
			m_borderBottom = info.GetInt32("BottomBorder");
			// Goes through the ExclusiveRow setter, which stretches the bar and re-lays out its
			// current row when the stored value differs from the Init default of false.
			ExclusiveRow = info.GetBoolean("ExclusiveRow");

			string strParam;
			// The caption alignment text is read here but converted to DockEdge further down,
			// together with the recent dock edge.
			strParam = info.GetString("CaptionAlignment");

			m_ID = info.GetInt32("ID");
			Name = info.GetString("Name");
			IgnoreCustomizeMode = info.GetBoolean("IgnoreCustomizeMode");
			m_recentRowIndex = info.GetInt32("RecentRowIndex");
			string strParam0;
			strParam0 = info.GetString("RecentDockEdge");
			m_recentDockOffset = info.GetInt32("RecentDockOffset");
			m_recentFloatingRect = (Rectangle) rectangleConverter0.ConvertFromString(null, SharedUtils.GlobalSettings.SerializationCulture, info.GetString("RecentFloatingRect"));
			CaptionAlignment = (SharedUtils.DockEdge) enumConverter0.ConvertFromString(null, SharedUtils.GlobalSettings.SerializationCulture, strParam);
			m_recentDockEdge = (SharedUtils.DockEdge) enumConverter0.ConvertFromString(null, SharedUtils.GlobalSettings.SerializationCulture, strParam0);
			CaptionButtonGap = info.GetInt32("CaptionButtonGap");
			PaletteMode = info.GetBoolean("PaletteMode");
			MinWidth = info.GetInt32("MinimalWidth");
			IsUserDefined = info.GetBoolean("IsUserDefined");
			// GetBoolean throws when a key is absent. The empty catch lets streams without these
			// four keys load. The first missing key skips the rest of the block, and those
			// properties keep their Init defaults.
			try
			{
				IgnoreLargeIconsMode = info.GetBoolean("IgnoreLargeIconsMode");
				m_ignoreRowHeight = info.GetBoolean("IgnoreRowHeight");
				CanTrack = info.GetBoolean("CanTrack");
				CanFloat = info.GetBoolean("CanFloat");
			}
			catch (System.Exception)
			{
			}

			// User-defined bars get their close button as soon as they are restored. Other bars
			// get it in OnCreateControl.
			if (IsUserDefined)
			{
				AddCloseButton();
			}
		}

		/// <summary>
		/// StoreRecentPos runs first, so the Recent* values written below describe where the bar is
		/// right now. Every key written here is read back by FromSerializationInfo, so names and
		/// value formats must stay in step on both sides.
		/// </summary>
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			RectangleConverter rectangleConverter0;
			rectangleConverter0 = new RectangleConverter();
			EnumConverter enumConverter0 = new EnumConverter(typeof(SharedUtils.DockEdge));
			m_commonStateSerializer.Write(info, context);
			StoreRecentPos();
			info.AddValue("Floating", this.m_floating);
			Rectangle rectangle0 = VirtualRect;
			info.AddValue("VirtualRect", rectangleConverter0.ConvertToString(null, SharedUtils.GlobalSettings.SerializationCulture, rectangle0));
			info.AddValue("LeftBorder", m_borderLeft);
			info.AddValue("TopBorder", m_borderTop);
			info.AddValue("RightBorder", m_borderRight);
			info.AddValue("BottomBorder", m_borderBottom);
			info.AddValue("ExclusiveRow", ExclusiveRow);
			info.AddValue("CaptionAlignment", enumConverter0.ConvertToString(null, SharedUtils.GlobalSettings.SerializationCulture, CaptionAlignment));
			info.AddValue("ID", m_ID);
			info.AddValue("Name", this.Name);
			info.AddValue("IgnoreCustomizeMode", IgnoreCustomizeMode);
			info.AddValue("RecentRowIndex", m_recentRowIndex);
			info.AddValue("RecentDockEdge", enumConverter0.ConvertToString(null, SharedUtils.GlobalSettings.SerializationCulture, m_recentDockEdge));
			info.AddValue("RecentDockOffset", m_recentDockOffset);
			info.AddValue("RecentFloatingRect", rectangleConverter0.ConvertToString(null, SharedUtils.GlobalSettings.SerializationCulture, m_recentFloatingRect));
			info.AddValue("PaletteMode", PaletteMode);
			info.AddValue("MinimalWidth", MinWidth);
			info.AddValue("CaptionButtonGap", CaptionButtonGap);
			info.AddValue("IsUserDefined", IsUserDefined);
			info.AddValue("IgnoreLargeIconsMode", IgnoreLargeIconsMode);
			info.AddValue("IgnoreRowHeight", this.m_ignoreRowHeight);
			info.AddValue("CanFloat", CanFloat);
			info.AddValue("CanTrack", CanTrack);
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Follows the WinForms ShouldSerialize convention: the designer writes
		/// ParentCommandBarManager only when a manager is set.
		/// </summary>
		public bool ShouldSerializeParentCommandBarManager()
		{
			if (m_commandBarManager == null)
				return false;
			return true;
		}

		/// <summary>
		/// The designer writes TopLevelBar only when it is non-null.
		/// </summary>
		public bool ShouldSerializeTopLevelBar()
		{
			if (TopLevelBar == (CommandBar) null)
				return false;
			return true;
		}

		/// <summary>
		/// VisualStyle is never written by the designer serializer. The property below also hides
		/// it with DesignerSerializationVisibility.Hidden.
		/// </summary>
		public bool ShouldSerializeVisualStyle()
		{
			return false;
		}

		/// <summary>
		/// Unlike the deserialization constructor, this also applies the restored common state to
		/// the live control and re-lays out the caption buttons, because it runs on an already
		/// created bar.
		/// </summary>
		protected virtual void CloneFromSerializationInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			FromSerializationInfo(info, context);
			m_commonStateSerializer.ApplyRestoredInfo(this);
			AdjustCaptionLayout();
		}

		[Category("FenvaVo")]
		[Browsable(false)]
		public virtual int ID
		{
			get
			{		
				return this.m_ID;
			}
			// Outside design mode any value is stored as given. In design mode, once the host has
			// finished loading, an ID already handed out is replaced. Example with NextToolBarID
			// 5: setting 7 keeps 7 and moves NextToolBarID to 8; setting 3 changes the ID to 5 and
			// moves NextToolBarID to 6.
			set
			{		
				if (this.m_ID != value)
				{
					this.m_ID = value;
					if (SharedUtils.GlobalSettings.DesignMode)
					{
						// While the designer host is still loading, stored IDs are restored
						// unchanged and NextToolBarID is not touched.
						if (base.DesignMode && (GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost).Loading)
						{
							System.GC.KeepAlive(this);
							return;	
						}

						if (ParentCommandBarManager != null)
						{
							if (ParentCommandBarManager.NextToolBarID <= value)
								ParentCommandBarManager.NextToolBarID = this.m_ID + 1;
							else
								this.m_ID = ParentCommandBarManager.NextToolBarID++;
						}
						System.GC.KeepAlive(this);
					}
				}
			}
		}

		[Browsable(false)]
		public virtual CommandBarManager ParentCommandBarManager
		{
			get
			{
				return this.m_commandBarManager;
			}
			set
			{
				CommandBarManager commandBarManager0 = this.m_commandBarManager;

				// Reference comparison, so assigning the same manager again is a no-op and does
				// not redock the bar.
				if ((object) commandBarManager0 != (object) value)
				{
					if (commandBarManager0 != null)
					{
						// In component mode the bar never joins the manager's collections or
						// customize-mode events, so only the global visual-manager handler is
						// detached for it.
						if (!IsComponentMode)
						{
							if (m_commandBarManager.CommandBars.Contains(this))
								m_commandBarManager.CommandBars.Remove(this);
							if (CommandBarManager.CustomizeManager != null)
								CommandBarManager.CustomizeManager.CustomizeModeChanged -= OnCustomizeModeChanged;
						}
						
						SharedUtils.GlobalNotifier.GetInstance().VisualManagerChanged -= OnVisualManagerChanged;
					}

					this.m_commandBarManager = value;
					if (!IsComponentMode)
					{
						// in stand alone mode toolbars don't have to be added tocommandbars collection
						if (m_standAloneMode && m_commandBarManager != null)
						{
							if (!m_commandBarManager.StandAloneBars.Contains(this))
								m_commandBarManager.StandAloneBars.Add(this);
							// Returning here skips the customize-mode and visual-manager
							// subscriptions and the CommandBarManagerChanged notification below.
							return;
						}

						CommandBarManager commandBarManager1 = this.m_commandBarManager;
						if (commandBarManager1 != null && !commandBarManager1.CommandBars.Contains(this))
						{
							// In the designer, while the manager is still initializing, the bar is
							// neither docked nor added here.
							if (!base.DesignMode || !commandBarManager1.IsInitProcess())
							{
								// A dockable bar is docked at its current edge and row index
								// unless the manager is initializing and the bar already has a
								// parent control. A non-dockable bar, or one skipped that way, is
								// only listed in CommandBars when CanAddToManager allows it.
								if (this.CanBeDocked &&
									(!commandBarManager1.IsInitProcess() || commandBarManager1.IsInitProcess() && base.Parent == null))
								{
									commandBarManager1.DockCommandBar(this, CurrentDockEdge, CurrentDockRowIndex);
								}
								else if (this.CanAddToManager)
								{
									m_commandBarManager.CommandBars.Add(this);
								}
							}
						}

						// Subscribed whenever a manager is set outside component mode, matching
						// the unsubscribe done for the old manager above.
						if (m_commandBarManager != null &&
							CommandBarManager.CustomizeManager != null)
							CommandBarManager.CustomizeManager.CustomizeModeChanged += OnCustomizeModeChanged;
					}

					if (m_commandBarManager != null)
						SharedUtils.GlobalNotifier.GetInstance().VisualManagerChanged += OnVisualManagerChanged;
					OnCommandBarManagerChanged(new System.EventArgs());
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual DockBarRow CurrentDockRow
		{
			get
			{
				return this.m_currentRow;
			}
			set
			{
				// Leaving the old row goes through DockBarRow.RemoveCommandBar.
				// SetRefToCurrentDockRow then stores the new row, calls OnSetNewRow and stretches
				// the bar to the row's free space.
				DockBarRow dockBarRow0 = this.m_currentRow;
				if ((object) dockBarRow0 != (object) value)
				{
					if (dockBarRow0 != null)
						dockBarRow0.RemoveCommandBar(this);
					SetRefToCurrentDockRow(value);
					OnDockRowChanged(new System.EventArgs());
				}

				// The designer's change service is notified on every assignment, including one
				// that leaves the row unchanged.
				if (base.DesignMode)
					(GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService).OnComponentChanged(this, null, null, null);
			}
		}

		[Browsable(false)]
		public DockBar CurrentDockBar
		{
			// Null while the bar is not in a row; otherwise the DockBar that owns the current row.
			get
			{
				DockBarRow dockBarRow0 = this.m_currentRow;
				if (dockBarRow0 == null)
					return null;
				DockBar dockBar0 = dockBarRow0.ParentDockBar;
				System.GC.KeepAlive(this);
				return dockBar0;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("FenvaVo")]
		public virtual int CurrentDockRowIndex
		{
			// While the bar is in no row, this returns the index remembered by the setter, which
			// is -1 after Init.
			get
			{
				DockBarRow dockBarRow0 = this.m_currentRow;
				if (dockBarRow0 == null)
					return this.m_temporaryRowIndex;
				int i0 = dockBarRow0.RowIndex;
				System.GC.KeepAlive(this);
				return i0;
			}
			set
			{
				// Without a manager the assignment is ignored.
				if (ParentCommandBarManager != null)
				{
					// Getting CurrentDockEdge is very costly operation in docked state,
					// because it involves the whole dockrow structure. So, we should
					// try to avoid accessing this property in sutuations when result is
					// predictable (e.g. in Floating state)
					if (CurrentDockEdge == SharedUtils.DockEdge.None)
						m_temporaryRowIndex = value;
					else
						ParentCommandBarManager.DockCommandBar(this, value);
				}
			}
		}

		[Browsable(false)]
		public int InternalOffset
		{
			get
			{
				return this.m_nOffset;
			}
			set
			{
				this.m_nOffset = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override VisualStyle VisualStyle
		{
			get
			{
				return base.VisualStyle;
			}
			set
			{
				base.VisualStyle = value;
			}
		}

		[Browsable(false)]
		public bool IsFloating
		{
			get
			{
				return this.m_floating;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Point TrackingHotPoint
		{
			get
			{
				return m_trackingHotPoint;
			}
			set
			{
				this.m_trackingHotPoint = value;
			}
		}

		[Browsable (false)]
		protected override Size DefaultSize
		{
			// Zero wide and 26 pixels high. OnCreateControl later grows each dimension to InitSize
			// when it is smaller.
			get
			{
				Size ret = new Size(0, 26);
				Size scaled = ret;
				System.GC.KeepAlive(this);
				return scaled;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle VirtualRect
		{
			get
			{
				return m_virtualRect;
			}
			set
			{
				m_virtualRect = value;
			}
		}

		[Browsable(false)]
		public override Rectangle InternalClientRect
		{
			// Example, docked in a horizontal row at 100x26 with borders of 2 and a gripper Left
			// of 8: width 100-2-2-8-0 = 88, height 26-2-2-0-0 = 22, X 0+8+2 = 10, Y 0+0+2 = 2. A
			// docked bar has a zero caption, so the switch below changes nothing.
			get
			{
				Rectangle rectLocation;
				// Component mode starts from Bounds, so the result is in parent coordinates rather
				// than starting at 0,0.
				if (IsComponentMode)
					rectLocation = this.Bounds;
				else
					rectLocation = base.ClientRectangle;

				Rectangle rectGripperSize;
				rectGripperSize = GetGripperSize();
				Rectangle rectGripper = GetGripperSize();
				// GetGripperSize encodes the gripper thickness per side as Left, Top, Right and
				// Bottom, so these subtractions remove it from whichever side it occupies.
				int width0 = rectLocation.Width - LeftBorder - RightBorder - rectGripperSize.Left;
				rectLocation.Width = width0 - rectGripper.Right;
				Rectangle rectGrip = GetGripperSize();
				Rectangle rectGripp = GetGripperSize();
				int height0;
				height0 = rectLocation.Height - TopBorder - BottomBorder - rectGrip.Top;
				rectLocation.Height = height0 - rectGripp.Bottom;
				Rectangle rectGrippe = GetGripperSize();
				int Left = rectGrippe.Left + LeftBorder;
				rectLocation.X = rectLocation.X + Left;
				Rectangle rectGripp2 = GetGripperSize();
				int Top = rectGripp2.Top + TopBorder;
				rectLocation.Y = rectLocation.Y + Top;

				// Non-zero only while floating. Floating example at 100x40 with borders of 3 and a
				// 15-pixel top caption: the rectangle starts as (3,3,94,34) and becomes
				// (3,18,94,19).
				Size caption = GetCaptionSize();
				switch (CaptionAlignment)
				{
					case SharedUtils.DockEdge.Top:
						rectLocation.Height = rectLocation.Height - caption.Height;
						rectLocation.Y = caption.Height + rectLocation.Y;
						break;
					case SharedUtils.DockEdge.Bottom:
						rectLocation.Height = rectLocation.Height - caption.Height;
						break;
					case SharedUtils.DockEdge.Left:
						rectLocation.Width = rectLocation.Width - caption.Width;
						rectLocation.X = caption.Width + rectLocation.X;
						break;
					case SharedUtils.DockEdge.Right:
						rectLocation.Width = rectLocation.Width - caption.Width;
						break;
					default:
						break;
				}
				System.GC.KeepAlive(this);
				return rectLocation;
			}
		}
        
		/// <summary>
		/// The DefaultValue of 2 matches the docked border width that Init and SetFloatMode assign.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(2)]
		public virtual int LeftBorder
		{
			get
			{
				return this.m_borderLeft;
			}
			set
			{
				m_borderLeft = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(2)]
		public virtual int RightBorder
		{
			get
			{
				return this.m_borderRight;
			}
			set
			{
				m_borderRight = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(2)]
		public virtual int TopBorder
		{
			get
			{
				return this.m_borderTop;
			}
			set
			{
				m_borderTop = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(2)]
		public virtual int BottomBorder
		{
			get
			{
				return this.m_borderBottom;
			}
			set
			{
				m_borderBottom = value;
			}
		}

		[Browsable(false)]
		public virtual bool IsHorizontal
		{
			get
			{
				// In component mode the orientation follows the containing bar; popup menu bars
				// always count as horizontal. Without a containing bar, and when not in a row, the
				// result is true.
				if (IsComponentMode)
				{
					CommandBar commandBar0;
					commandBar0 = VisibleContainer as CommandBar;
					if (commandBar0 != null)
					{
						System.Type type0 = typeof(PopupMenuBar);
						System.Type type1 = typeof(PalettePopupMenuBar);
						if (type0.IsInstanceOfType(commandBar0) || type1.IsInstanceOfType(commandBar0))
						{
							System.GC.KeepAlive(this);
							return true;
						}
						bool b0 = commandBar0.IsHorizontal;
						System.GC.KeepAlive(this);
						return b0;
					}

					System.GC.KeepAlive(this);
					return true;
				}

				DockBarRow dockBarRow0 = this.m_currentRow;
				if (dockBarRow0 != null)
				{
					bool b0 = dockBarRow0.IsHorizontal;
					System.GC.KeepAlive(this);
					return b0;
				}

				System.GC.KeepAlive(this);
				return true;
			}
		}

		[DefaultValue(false)]
		[Category("FenvaVo")]
		[Description("Should not be used in StandAlone mode. Tells the command bar to take the full dock row (other command bars can't be docked at the same row.")]
		public virtual bool ExclusiveRow
		{
			get
			{
				return m_exclusiveRow;
			}
			set
			{
				if (this.m_exclusiveRow != value)
				{
					m_exclusiveRow = value;
					// Turning the option on moves a docked bar to the next row of its DockBar.
					// Turning it off leaves the bar where it is; both directions stretch the bar
					// and re-lay out its row.
					if (value)
					{
						if (CurrentDockRow != (DockBarRow) null)
							CurrentDockRow.ParentDockBar.DockCommandBarToNextRow(this);
					}
					Stretch(-1, true, false);
					DockBarRow dockBarRow0 = m_currentRow;
					if (dockBarRow0 != null)
						dockBarRow0.AdjustLayout();
				}
				System.GC.KeepAlive(this);
			}
		}

		[DefaultValue(false)]
		[Description("Height of command bar is not adjusted to dock row height, e.g the height of command bar is always preserved.")]
		[Category("FenvaVo")]
		public bool IgnoreRowHeight
		{
			get
			{
				// True when the flag is set, when the bar owns its row exclusively, or while
				// CommandBarManager.SerializationComplete is 0.
				return m_ignoreRowHeight ||
						ExclusiveRow ||
						CommandBarManager.SerializationComplete == 0;
			}
			set
			{
				if (m_ignoreRowHeight != value)
				{
					m_ignoreRowHeight = value;
					Stretch(-1, true, false);
					DockBarRow dockBarRow0 = m_currentRow;
					if (dockBarRow0 != null)
						dockBarRow0.AdjustLayout();
				}
				System.GC.KeepAlive(this);
			}
		}

		[Browsable(false)]
		public bool ForceIgnoreRowHeight
		{
			get
			{
				return m_forceIgnoreRowHeight;
			}
			set
			{
				m_forceIgnoreRowHeight = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		public bool BlockNextMouseEvent
		{
			get
			{
				return this.m_blockNextMouseEvent;
			}
			set
			{
				m_blockNextMouseEvent = value;
			}
		}

		[Browsable(false)]
		[Category("FenvaVo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SharedUtils.DockEdge CaptionAlignment
		{
			get
			{
				return this.m_captionAlignment;
			}
			set
			{
				m_captionAlignment = value;
			}
		}
		
		[Browsable(false)]
		[DefaultValue(false)]
		public bool IgnoreCustomizeMode
		{
			get
			{
				return this.m_ignoreCustomizeMode;
			}
			set
			{
				m_ignoreCustomizeMode = value;
			}
		}

		[Description("Spacing between caption buttons.")]
		[DefaultValue(1)]
		[Category("FenvaVo")]
		public int CaptionButtonGap
		{
			get
			{
				return m_captionButtonGap;
			}
			set
			{
				m_captionButtonGap = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("FenvaVo")]
		[Description("Side of parent frame command bar is docked at. Can't be used in StandAlone mode.")]
		[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXDockEdgeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public SharedUtils.DockEdge CurrentDockEdge
		{
			get
			{
				DockBarRow dockBarRow0 = this.m_currentRow;
				if (dockBarRow0 == null)
					return SharedUtils.DockEdge.None;
				SharedUtils.DockEdge dockEdge0 = dockBarRow0.CurrentDockEdge;
				System.GC.KeepAlive(this);
				return dockEdge0;
			}
			set
			{
				if (ParentCommandBarManager == null)
				{
					// Without a manager the edge is only translated into a WinForms Dock style.
					Dock = SharedUtils.GlobalUtils.DockStyleFromDockEdge(value);
					System.GC.KeepAlive(this);
					return;
				}

				// Choosing None switches the bar to stand-alone mode instead of docking it.
				if (value == SharedUtils.DockEdge.None)
				{
					IsStandAloneMode = true;
					return;
				}

				IsStandAloneMode = false;
				// Any other edge leaves stand-alone mode first, which docks at the top, and then
				// redocks at the requested edge with the current row index.
				ParentCommandBarManager.DockCommandBar(this, value, CurrentDockRowIndex);
			}
		}

		[Category("FenvaVo")]
		[DefaultValue(24)]
		[Description("Minimal width of command bar.")]
		[Browsable(false)]
		public int MinWidth
		{
			get
			{
				return m_minWidth;
			}
			set
			{
				m_minWidth = value;
			}
		}

		[DefaultValue(true)]
		[Browsable(false)]
		[Category("FenvaVo")]
		public virtual bool CanBeDocked
		{
			get
			{
				return m_bCanBeDocked;
			}
			set
			{
				m_bCanBeDocked = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("FenvaVo")]
		public bool PaletteMode
		{
			get
			{
				return this.m_bPaletteMode;
			}
			set
			{
				m_bPaletteMode = value;
			}
		}

		[Description("Enables or disables caption Close button.")]
		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool CanBeClosed
		{
			get
			{
				return this.m_canBeClosed;
			}
			set
			{
				// Every assignment, including true, removes the close button. Only AddCloseButton
				// creates it again.
				m_canBeClosed = value;
				RemoveCloseButton();
			}
		}

		[Description("Enables or disables MRU commands mode. If false, all popup menu buttons with BasicCommand property set to false will be hidden and \"Expand\" button will be displayed at the bottom of popup menus (if a popup menu has non-basic hidden commands).")]
		[DefaultValue(true)]
		[Category("FenvaVo")]
		public bool ShowAllCommands
		{
			get
			{
				return m_showAllCommands;
			}
			set
			{
				m_showAllCommands = value;

				// The value is pushed up the TopLevelBar chain. Each parent's own setter walks the
				// chain above it as well, so every ancestor ends up with the same value.
				CommandBar pTopLevelBar = this.TopLevelBar;
				if (pTopLevelBar != null)
				{
					while (pTopLevelBar != null)
					{
						pTopLevelBar.ShowAllCommands = value;
						pTopLevelBar = pTopLevelBar.TopLevelBar;
					}
				}
				System.GC.KeepAlive(this);
			}
		}

		[Browsable(false)]
		public FenvaVo.Controls.Shared.ToolTipEx ToolTipControl
		{
			get
			{
				return this.m_toolTip;
			}
		}

		[DefaultValue(true)]
		[Category("FenvaVo")]
		[Description("Specifies whether toolbar buttons located on command bar can show tooltips.")]
		public bool ShowToolTips
		{
			get
			{
				return m_showToolTips;
			}
			set
			{
				m_showToolTips = value;
				// Switches the tooltip control on or off at once, besides storing the flag read by
				// HandleTooltip.
				m_toolTip.Active = value;
				System.GC.KeepAlive(this);
			}
		}

		[Category("FenvaVo")]
		[Description("In StandAlone mode command bar can be placed on any other control, but can't be dragged and docked at a dock row. In StandAlone mode you can use Dock property to align command bar at the top or bottom of its parent control.")]
		[DefaultValue(false)]
		public bool IsStandAloneMode
		{
			get
			{
				return this.m_standAloneMode;
			}
			set
			{
				// Ignored while the control is disposing and for MenuBar instances, which keep
				// their mode.
				if (!Disposing && !typeof(MenuBar).IsInstanceOfType(this))
				{
					if (this.m_standAloneMode != value)
					{
						bool fOldStandAloneMode = m_standAloneMode;
						// Entering stand-alone mode: the bar leaves floating mode, is stretched to
						// its natural size, leaves its row and is recorded in the manager's
						// StandAloneBars.
						if (fOldStandAloneMode == (bool) false)
						{
							SetFloatMode(false);
							Stretch(-1, true, false);

							CurrentDockRow = (DockBarRow) null;
							if (m_commandBarManager != (CommandBarManager) null)
							{
								if (!ParentCommandBarManager.StandAloneBars.Contains(this))
									ParentCommandBarManager.StandAloneBars.Add(this);
								// A bar without a parent, or any bar in the designer, is placed on
								// the manager's ParentForm.
								if (base.Parent == null || base.DesignMode)
									base.Parent = m_commandBarManager.ParentForm;
							}
							// The bar is moved to the top-left corner of LayoutController's inner
							// rectangle.
							System.Drawing.Rectangle virtualRect = LayoutController.GetInstance().m_rectInner;
							Point location = virtualRect.Location;
							base.Location = location;
						}

						m_standAloneMode = value;
						if (m_standAloneMode == (bool) false)
						{
							// Leaving stand-alone mode requires a manager, because the bar is
							// docked at the top edge through it.
							if (m_commandBarManager == (CommandBarManager) null)
								throw (new System.ApplicationException("You should set ParentCommandBarManager first."));

							Dock = DockStyle.None;
							m_commandBarManager.DockCommandBar(this, SharedUtils.DockEdge.Top, false);
						}
						else
						{
							// With both flags false, AddCloseButton creates nothing afterwards, so
							// a stand-alone bar keeps no close button.
							m_bShowDisabledCaptionButtons = false;

							CanBeClosed = false;
						}

						// Fire notification
						EventArgs eventArgs = new EventArgs();
						OnStandAloneModeChanged(eventArgs);
					}
				}
			}
		}

		[Category("FenvaVo")]
		[Description("In this mode toolbar won't be resized to show large icons.")]
		[DefaultValue(false)]
		public virtual bool IgnoreLargeIconsMode
		{
			get
			{
				return m_ignoreLargeIconsMode;
			}
			set
			{
				m_ignoreLargeIconsMode = value;
			}
		}

		[Browsable(false)]
		public ArrayList AssociatedForms
		{
			get
			{
				return m_associatedForms;
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		public bool IsUserDefined
		{
			get
			{
				return m_isUserDefined;
			}
			set
			{
				m_isUserDefined = value;
			}
		}

		[Browsable(false)]
		public virtual bool IsRegularToolbarMode
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		public CommandBar TopLevelBar
		{
			get
			{
				return m_topLevelBar;
			}
			set
			{
				m_topLevelBar = value;
			}
		}

		[DefaultValue(true)]
		[Browsable(false)]
		public bool CanAddToManager
		{
			get
			{
				return this.m_CanAddToManager;
			}
			set
			{
				m_CanAddToManager = value;
			}
		}

		[DefaultValue(false)]
		[Browsable(false)]
		public bool QuickCustomizeMode
		{
			get
			{
				return m_quickCustomizeMode;
			}
			set
			{
				m_quickCustomizeMode = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public FenvaVo.Design.Shared.CommandBarInfo LayoutInfo
		{
			get
			{
				return m_layout;
			}
			set
			{
				m_layout = value;
			}
		}

		[DefaultValue(false)]
		[Browsable(false)]
		public override bool AlwaysSelectOnMouseUp
		{
			get
			{
				return base.AlwaysSelectOnMouseUp;
			}
		}

		[DefaultValue(false)]
		[Browsable(false)]
		public override bool SizeToObjectArea
		{
			get
			{
				return base.SizeToObjectArea;
			}
		}

		[Description("Use this property to dock command bar to top or bottom in StandAlone mode only.")]
		[Category("FenvaVo")]
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				if (base.Dock != value)
				{
					// In stand-alone mode only Top, Bottom and None are accepted; other styles are
					// ignored without any change. Outside stand-alone mode the style is always
					// forced to None, because placement comes from the dock rows.
					if (IsStandAloneMode == true)
					{
						switch (value)
						{
							case DockStyle.Top:
							case DockStyle.Bottom:
							case DockStyle.None:
								base.Dock = value;
								break;
							default:
								System.GC.KeepAlive(this);
								return;
						}
					}
					else
						base.Dock = DockStyle.None;

					// The manager's parent form is laid out again so that other bars and the
					// client area follow the new dock style.
					if (ParentCommandBarManager != null)
						LayoutController.GetInstance().AdjustLayout(ParentCommandBarManager.ParentForm);

					System.GC.KeepAlive(this);
				}
			}
		}

		[Description("Use this property to put command bar in the Smart Mode. In this mode command bar behaves as a Ribbon panel with smart layout and can display buttons with large images.")]
		[Category("FenvaVo")]
		public virtual bool SmartMode
		{
			get
			{
				return m_smartMode;
			}
			set
			{
				// The layout is redone only when the value actually changes.
				if (value != m_smartMode)
				{
					m_smartMode = value;
					AdjustLayout();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("If false, toolbar does not display customize (shevron) button when docked. Displays only shevron in StandAlone mode.")]
		[Category("FenvaVo")]
		public virtual bool HasCustomizeButton
		{
			get
			{
				// The base bar reports no customize button and ignores assignments. InsertButton
				// relies on this when it decides where -1 appends.
				return false;
			}
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Enable or disable floating mode")]
		[DefaultValue(true)]
		[Category("FenvaVo")]
		public bool CanFloat
		{
			get
			{
				return m_canFloat;
			}
			set
			{
				m_canFloat = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Enable or disable tracking of toolbar by mouse.")]
		[DefaultValue(true)]
		[Category("FenvaVo")]
		public bool CanTrack
		{
			get
			{
				return m_canTrack;
			}
			set
			{
				m_canTrack = value;
			}
		}

		[Browsable(false)]
		public virtual bool ConnectMenuToParent
		{
			get
			{
				return false;
			}
		}

		[DefaultValue(false)]
		[Browsable(false)]
		public bool DisableMenuShadow
		{
			get
			{
				return m_disableMenuShadow;
			}
			set
			{
				m_disableMenuShadow = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(4)]
		public int WrapButtonsOffset
		{
			get
			{
				return m_offset;
			}
			set
			{
				m_offset = value;
			}
		}

		[DefaultValue(true)]
		[Browsable(false)]
		public bool DisposeOnCommandBarManagerCleanUp
		{
			get
			{
				return m_disposeOnCommandBarManagerCleanUp;
			}
			set
			{
				m_disposeOnCommandBarManagerCleanUp = value;
			}
		}

		[Browsable(false)]
		public virtual bool ObjectDisplaysDefaultImage
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		[DefaultValue(0)]
		public int CaptionHeightDelta
		{
			get
			{
				return m_captionHeightDelta;
			}
			set
			{
				m_captionHeightDelta = value;
			}
		}

		[Browsable(false)]
		public virtual bool NeedUpdateCommonState
		{
			get
			{
				return m_bNeedUpdateCommonState;
			}
			set
			{
				m_bNeedUpdateCommonState = value;
			}
		}

		public static bool IsCustomizeMode()
		{
			// The designer always counts as customize mode; at run time the manager decides.
			if (SharedUtils.GlobalSettings.DesignMode)
				return true;
			return CommandBarManager.IsCustomizeMode();
		}

		public void UpdateVirtualRect()
		{
			Rectangle rect0 = this.Bounds;
			VirtualRect = rect0;
		}

		public Size GetDockedSize(SharedUtils.DockEdge edge)
		{
			// Returns the current size for every edge.
			return base.Size;
		}

		public void SetFloatMode(bool mode)
		{
			// Borders are set to 3 for floating and 2 for docked before any size is computed,
			// because CalcTotalSize and Stretch depend on them.
			if (m_floating != mode)
			{
				m_floating = mode;
				OnFloatModeChanged(new System.EventArgs());

				if (m_floating)
				{
					m_borderLeft = 3;
					m_borderTop = 3;
					m_borderRight = 3;
					m_borderBottom = 3;
				}
				else
				{
					m_borderLeft = 2;
					m_borderTop = 2;
					m_borderRight = 2;
					m_borderBottom = 2;
				}

				Rectangle rectRecent = GetRecentFloatingSize();
				if (m_floating)
				{
					// A fixed-size bar reuses the width of its last floating host when one is
					// recorded. Otherwise it is stretched to its natural layout and sized to
					// CalcTotalSize. An AutoSize bar is always stretched strictly and resized to
					// CalcTotalSize.
					if (!AutoSize)
					{
						if (rectRecent.IsEmpty)
						{
							Stretch(-1, true, false);
							Rectangle rectTotal = CalcTotalSize();
							base.Size = rectTotal.Size;
						}
						else
						{
							Stretch(rectRecent.Width, true, true);
						}
					}
					else
					{
						Stretch(-1, true, true);
						Rectangle rectTotal = CalcTotalSize();
						base.Size = rectTotal.Size;
					}
				}
				// The caption buttons are shown or hidden to match the new mode and placed at the
				// right of the caption.
				AdjustCaptionLayout();
			}
		}

		// called when command bar is created
		// just after it's member variables set and previous member variables cleared.
		protected void Init()
		{
			// Puts the bar back into an undocked, non-floating state with docked borders, a top
			// caption, no recent position and a fresh tooltip. Both constructors and
			// FromSerializationInfo call it before anything else.
			SharedUtils.ObjectName.CommandBarName = typeof(CommandBar).Name;

			// The default images are static, so they are loaded once and then shared by every bar.
			if (DefaultImage == (Bitmap) null)
			{
				System.Resources.ResourceManager ResourceManager0;
				System.Reflection.Assembly assembly0 = System.Reflection.Assembly.GetExecutingAssembly();
				ResourceManager0 = new System.Resources.ResourceManager("FenvaVoControlBars.Images", assembly0);
				DefaultImage = ResourceManager0.GetObject("Default_Image2016") as System.Drawing.Bitmap;
				DefaultImageDisabled = ResourceManager0.GetObject("Default_Image2016") as System.Drawing.Bitmap;
			}

			m_ID = -1;
			m_currentRow = null;
			m_floating = false;
		
			ExclusiveRow = false;

			NeedUpdateCommonState = true;

			m_borderLeft = 2;
			m_borderTop = 2;
			m_borderRight = 2;
			m_borderBottom = 2;

			this.m_captionAlignment = SharedUtils.DockEdge.Top;

			this.m_virtualRect = System.Drawing.Rectangle.Empty;
			
			this.m_recentFloatingRect = System.Drawing.Rectangle.Empty;
			this.m_recentRow = (DockBarRow) null;
			this.m_recentRowIndex = 0;
			this.m_recentDockEdge = SharedUtils.DockEdge.Top;
			this.m_recentDockOffset = 0;
			this.m_resizing = false;
			this.m_resizeEdge = SharedUtils.DockEdge.None;

			this.m_blockNextMouseEvent = false;
			this.m_disposeOnCommandBarManagerCleanUp = true;

			this.m_trackingHotPoint = System.Drawing.Point.Empty;
			
			this.m_ignoreCustomizeMode = false;
			this.m_temporaryRowIndex = -1;
			this.m_commonStateSerializer = new CommonStateSerializer();

			this.m_minWidth = 24;
	
			this.m_canBeClosed = true;
			this.m_bCanBeDocked = true;

			this.m_bPaletteMode = false;

			// All commands are shown unless MenuBar.UseMRUCommands is set.
			this.m_showAllCommands = MenuBar.UseMRUCommands == (bool) false;

			// CreateToolTip disposes any tooltip already present, so running Init again does not
			// leave an old one behind.
			CreateToolTip();
			this.m_captionButtonGap = 1;

			this.m_standAloneMode = false;

			m_isUserDefined = false;
			m_topLevelBar = null;
			m_ignoreRowHeight = false;
			m_forceIgnoreRowHeight = false;
			m_ignoreLargeIconsMode = false;
			m_smartMode = false;
			m_canFloat = true;
			m_canTrack = true;

		}

		public virtual void ClearCaptureState()
		{}

		// Stretching and floating support
		public virtual void Stretch(int newSize, bool horz, bool strict)
		{
			// The base stretch only cancels the mode of the last focused toolbar button. newSize,
			// horz and strict are not used here.
			if (LastFocusedObject != (object) null)
			{
				ToolbarButton pButton = LastFocusedObject as ToolbarButton;

				if (pButton != (ToolbarButton) null)
					pButton.OnCancelMode();
			}
			System.GC.KeepAlive(this);
		}

		public override void AdjustLayout()
		{
			// The caption buttons are placed before the scroll buttons.
			AdjustCaptionLayout();

			if (EnableScrolling)
			{
				// Both scroll buttons take the full client height at ScrollButtonWidth. Example:
				// client area X 10, width 88 gives a left button at X 10 and a right button at X
				// 98-13 = 85.
				Rectangle rect; rect = InternalClientRect;
				Rectangle rectl; rectl = rect;
				rectl.Width = ScrollButtonWidth;

				if (base.LeftScroll.Visible)
					base.LeftScroll.Bounds = rectl;
				if (base.RightScroll.Visible)
				{
					rectl.X = rect.Right - rectl.Width;
					base.RightScroll.Bounds = rectl;
				}
				System.GC.KeepAlive(this);
			}

		}

		public virtual int ExcludeNCArea(int value, bool horz, bool exclude)
		{
			// Converts a length along one axis between the bar's outer size and its client size:
			// exclude subtracts borders, gripper and caption, and the other direction adds them.
			// Example, horizontal docked bar with borders of 2 and a gripper Left of 8: 8+2+2+0 =
			// 12, so 100 becomes 88 and 88 becomes 100.
			Size caption = GetCaptionSize();
			if (horz)
			{
				Rectangle rectGrippe;
				rectGrippe = GetGripperSize();
				Rectangle rectGripper;
				rectGripper = GetGripperSize();
				int width0;
				width0 = LeftBorder + RightBorder + rectGripper.Right;
				int offset0 = rectGrippe.Left + width0;
				if (exclude)
					value = value - offset0;
				else
					value = offset0 + value;

				// A caption only adds width when it sits on the left or right, and only adds
				// height when it sits at the top or bottom.
				if (CaptionAlignment == SharedUtils.DockEdge.Left || CaptionAlignment == SharedUtils.DockEdge.Right)
				{
					if (exclude)
						value = value - caption.Width;
					else
						value = caption.Width + value;
				}
			}
			else
			{
				Rectangle rectGripp;
				rectGripp = GetGripperSize();
				Rectangle rectGripp2;
				rectGripp2 = GetGripperSize();
				int height0 = BottomBorder + TopBorder + rectGripp2.Bottom;
				int offset1 = rectGripp.Top + height0;
				if (exclude)
					value = value - offset1;
				else
					value = offset1 + value;

				if (CaptionAlignment == SharedUtils.DockEdge.Top || CaptionAlignment == SharedUtils.DockEdge.Bottom)
				{
					if (exclude)
						value = value - caption.Height;
					else
						value = caption.Height + value;
				}
			}
			System.GC.KeepAlive(this);
			return value;
		}

		public virtual System.Drawing.Size GetCaptionSize()
		{
			// Disposed or docked bars have no caption, so every caller gets 0 x 0 outside floating
			// mode.
			if (!base.IsDisposed && !base.Disposing)
			{
				// if not in floating mode return nothing
				if (!IsFloating)
					return new Size(0, 0);

				Size result = new Size(0, 0);

				bool fVert;
				// For a top or bottom caption, button widths add up and the height is the tallest
				// button. For a side caption the roles of width and height swap.
				if (CaptionAlignment == SharedUtils.DockEdge.Top || CaptionAlignment == SharedUtils.DockEdge.Bottom)
					fVert = true;
				else
					fVert = false;

				ArrayList arrayList0 = m_captionButtons;
				if (arrayList0 != null)
				{
					for (int i = 0; i < m_captionButtons.Count; ++i)
					{
						CaptionCommandButton pButton;
						pButton = m_captionButtons[i] as CaptionCommandButton;

						Size sizeButton = pButton.Size;
						if (fVert)
						{
							result.Height = System.Math.Max(result.Height, sizeButton.Height);
							result.Width = sizeButton.Width + result.Width;
						}
						else
						{
							result.Width = System.Math.Max(result.Width, sizeButton.Width);
							result.Height = sizeButton.Height + result.Height;
						}
					}
				}

				// Measuring needs a Graphics from the control; it is disposed on the normal return
				// path.
				Graphics graphics0 = this.CreateGraphics();
				StringFormat stringFormat0;

				{
					StringFormatFlags stringFormatFlags0;
					if (fVert)
						stringFormatFlags0 = StringFormatFlags.NoWrap;
					else
						stringFormatFlags0 = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
					stringFormat0 = new StringFormat(stringFormatFlags0);
				}
				try
				{
					// The sample text measures one line of caption text in the bar's Font, with a
					// 100-pixel layout width. Example, top caption, one 16x14 button, sample
					// measured as 24x13: height max(13,14)+1 = 15, width 16+24 = 40.
					SizeF sizeF0 = graphics0.MeasureString("AAA", this.Font, 100, stringFormat0);
					Size size0 = sizeF0.ToSize();

					if (fVert)
					{
						result.Height = System.Math.Max(size0.Height, result.Height) + CaptionMargin;
						result.Width = size0.Width + result.Width;
					}
					else
					{
						result.Width = System.Math.Max(size0.Width, result.Width) + CaptionMargin;
						result.Height = size0.Height + result.Height;
					}

					if (graphics0!= null)
						((System.IDisposable)graphics0).Dispose();
					System.GC.KeepAlive(this);
					return result;
				}
				finally
				{
					((System.IDisposable)stringFormat0).Dispose();
				}
			}
			return new Size(0, 0);
		}

		public virtual void AdjustCaptionLayout()
		{
			// Buttons are laid out right to left from the right edge of the caption, each
			// vertically centred and separated by CaptionButtonGap. Example: caption right 97,
			// 16-pixel buttons, gap 1: first button at X 81, next right edge 80, second button at
			// X 64.
			Rectangle rect0 = BuildCaptionRect();
			int right = rect0.Right;
			ArrayList arrayList0 = m_captionButtons;
			if (arrayList0 != null)
			{
				for (int i = 0; i < m_captionButtons.Count; ++i)
				{
					CaptionCommandButton pButton;
					pButton = m_captionButtons[i] as CaptionCommandButton;
					bool fFloating = IsFloating;

					// Only the button at CloseCaptionButtonIndex is disabled when closing is not
					// allowed; nothing here enables it again.
					if (i == CloseCaptionButtonIndex)
					{
						if (CanBeClosed == false)
							pButton.Enabled = false;
					}

					pButton.Visible = fFloating;
					if (fFloating)
					{
						Rectangle Rect = new Rectangle();
						Size defaultSize = pButton.DefaultSize;
						Rect.Size = defaultSize;
						Size size0 = Rect.Size;
						// Centring uses TopBorder plus half the spare caption height. Example:
						// caption 15 high, button 14 high, border 3 gives Y 3.
						Rect.Y = TopBorder + (rect0.Height - size0.Height) / 2;
						Rect.X = right - Rect.Width;
						pButton.Bounds = Rect;
						right = Rect.X - CaptionButtonGap;
					}
				}
			}
		}

		public virtual System.Drawing.Rectangle CalcTotalSize()
		{
			int heightOffset;
			int widthOffset;

			// The base CalcClientSize returns an empty rectangle, so in this class the result is
			// just the border, gripper and caption overhead.
			Rectangle result = CalcClientSize();

			Rectangle rectGripp;
			rectGripp = GetGripperSize();
			Rectangle rectGrippe;
			rectGrippe = GetGripperSize();

			// Adds borders and gripper thickness on both axes. Example, floating bar with a client
			// of 80x20, borders of 3 and a 40x15 top caption: height 20+6+15 = 41, width
			// max(86,40) = 86.
			heightOffset = BottomBorder + TopBorder + rectGrippe.Bottom + rectGripp.Top;
			result.Height = result.Height + heightOffset;

			Rectangle rectGripper; rectGripper = GetGripperSize();
			Rectangle rectGripper_; rectGripper_ = GetGripperSize();

			widthOffset = RightBorder + LeftBorder + rectGripper_.Right + rectGripper.Left;
			result.Width = result.Width + widthOffset;

			Size caption = GetCaptionSize();
	
			switch (CaptionAlignment)
			{
				case SharedUtils.DockEdge.Top :
				case SharedUtils.DockEdge.Bottom :
					result.Height = caption.Height + result.Height;
					result.Width = System.Math.Max(result.Width, caption.Width);
					break;
				case SharedUtils.DockEdge.Left :
				case SharedUtils.DockEdge.Right :
					result.Width = caption.Width + result.Width;
					result.Height = System.Math.Max(result.Height, caption.Height);
					break;
				default :
					break;
			}
			System.GC.KeepAlive(this);
			return result;
		}

		public virtual System.Drawing.Rectangle CalcClientSize()
		{
			// Base bars report no content; derived bars supply the space their buttons need.
			return Rectangle.Empty;
		}

		public virtual System.Drawing.Rectangle GetRecentFloatingSize()
		{
			// The rectangle recorded by StoreRecentPos while floating, or empty if the bar has
			// never floated.
			return this.m_recentFloatingRect;
		}

		public virtual System.Drawing.Rectangle BuildCaptionRect()
		{
			return BuildCaptionRect(false);
		}

		public virtual System.Drawing.Rectangle BuildCaptionRect(bool clipCaptionButtons)
		{
			// The caption band is placed inside the borders on the side named by CaptionAlignment.
			// Its thickness comes from GetCaptionSize, so the band is empty unless the bar floats.
			Rectangle rectCaption = new Rectangle(0, 0, 0, 0);
			Size captionSize = GetCaptionSize();
			switch (CaptionAlignment)
			{
				case SharedUtils.DockEdge.Top :
					{
						// Example, floating 100-wide bar with borders of 3 and a 15-pixel caption:
						// location (3,3), width 100-3-3-0 = 94, height 15.
						Rectangle rectGripperSize; rectGripperSize = GetGripperSize();
						Rectangle rectGripper = GetGripperSize();
						Point location0 = new Point(LeftBorder + rectGripper.Left, TopBorder + rectGripperSize.Top);
						rectCaption.Location = location0;
						Rectangle rectGrip = GetGripperSize();
						int width0 = base.Width - LeftBorder - RightBorder;
						rectCaption.Width = width0 - rectGrip.Left;
						rectCaption.Height = captionSize.Height;
					}
					break;
				case SharedUtils.DockEdge.Bottom :
					{
						Rectangle rectGripp;
						rectGripp = GetGripperSize();
						Rectangle rectGrippe = GetGripperSize();
						int y0 = base.Height - BottomBorder - captionSize.Height;
						Point location1 = new Point(LeftBorder + rectGrippe.Left, y0 - rectGripp.Bottom);
						rectCaption.Location = location1;
						Rectangle rectGripper = GetGripperSize();
						int width1 = base.Width - LeftBorder - RightBorder;
						rectCaption.Width = width1 - rectGripper.Left;
						rectCaption.Height = captionSize.Height;
					}
					break;
				case SharedUtils.DockEdge.Left :
					{
						Rectangle rectGripper_; rectGripper_ = GetGripperSize();
						Rectangle rectGripper = GetGripperSize();
						Point location4 = new Point(LeftBorder + rectGripper.Left, TopBorder + rectGripper_.Top);
						rectCaption.Location = location4;
						rectCaption.Width = captionSize.Width;
						Rectangle rectGripp; rectGripp = GetGripperSize();
						Rectangle rectGrippe;
						rectGrippe = GetGripperSize();
						int height2 = base.Height - TopBorder - BottomBorder - rectGripp.Top;
						rectCaption.Height = height2 - rectGrippe.Bottom;
					}
					break;
				case SharedUtils.DockEdge.Right :
					{
						Rectangle rectGripper_; rectGripper_ = GetGripperSize();
						Rectangle rectGripper = GetGripperSize();
						int left0 = base.Width - RightBorder - captionSize.Width;
						Point location2 = new Point(left0 - rectGripper.Right, TopBorder + rectGripper_.Top);
						rectCaption.Location = location2;
						rectCaption.Width = captionSize.Width;
						Rectangle rectGripp; rectGripp = GetGripperSize();
						Rectangle rectGrippe;
						rectGrippe = GetGripperSize();
						int height3 = base.Height - TopBorder - BottomBorder - rectGripp.Top;
						rectCaption.Height = height3 - rectGrippe.Bottom;
					}
					break;
				default :
					break;
			}
			// Clipping cuts the caption back to the left edge of the leftmost visible button,
			// which leaves the space for the title text. In the example above, a close button at X
			// 81 gives width 81-3 = 78.
			if (clipCaptionButtons && m_captionButtons != null)
			{
				int right = rectCaption.Right;
				for (int i = m_captionButtons.Count - 1; i >= 0; --i)
				{
					CaptionCommandButton pButton;
					pButton = m_captionButtons[i] as CaptionCommandButton;

					if (pButton.Visible)
					{
						Rectangle rectButton;
						rectButton = pButton.Bounds;
						right = System.Math.Min(right, rectButton.Left);
					}
				}
				rectCaption.Width = right - rectCaption.Left;
			}

			System.GC.KeepAlive(this);
			return rectCaption;
		}

		public virtual System.Drawing.Rectangle BuildBorderRect(SharedUtils.DockEdge edge)
		{
			// Each band is one pixel thinner than its border. Example with borders of 3 on a
			// 100-wide bar: the right band starts at X 100+1-3 = 98 and is 2 wide. Edges other
			// than the four sides give an empty rectangle.
			Rectangle rectBorder; rectBorder = new Rectangle();
			switch (edge)
			{
				case SharedUtils.DockEdge.Top :
					rectBorder.X = 0;
					rectBorder.Y = 0;
					rectBorder.Width = base.Width;
					rectBorder.Height = TopBorder - 1;
					break;
				case SharedUtils.DockEdge.Bottom :
				{
					rectBorder.X = 0;

					int offset0 = 1 - BottomBorder;
					rectBorder.Y = base.Bottom + offset0;
					rectBorder.Width = base.Width;
					rectBorder.Height = BottomBorder - 1;
				}
					break;
				case SharedUtils.DockEdge.Left :
					rectBorder.X = 0;
					rectBorder.Y = 0;
					rectBorder.Width = LeftBorder - 1;
					rectBorder.Height = base.Height;
					break;
				case SharedUtils.DockEdge.Right :
				{
					int offset1 = 1 - RightBorder;
					rectBorder.X = base.Width + offset1;
					rectBorder.Y = 0;
					rectBorder.Width = RightBorder - 1;
					rectBorder.Height = base.Height;
				}
					break;
				default :
					break;
			}
			System.GC.KeepAlive(this);
			return rectBorder;
		}

		public virtual System.Drawing.Rectangle BuildGripperRect()
		{
			// Only a docked bar with a gripper has a gripper rectangle; a floating bar gets an
			// empty one, so HitTest never reports Gripper for it.
			Rectangle rectGripper; rectGripper = new Rectangle(0, 0, 0, 0);
			Rectangle rectGr;
			rectGr = GetGripperSize();
			if (!IsFloating && !rectGr.IsEmpty)
			{
				rectGripper = base.ClientRectangle;
				rectGripper.X = LeftBorder + rectGripper.X;
				rectGripper.Y = TopBorder + rectGripper.Y;
				int width0 = rectGripper.Width - LeftBorder;
				rectGripper.Width = width0 - RightBorder;
				int height0 = rectGripper.Height - TopBorder;
				rectGripper.Height = height0 - BottomBorder;
				// The inner area is narrowed to the gripper thickness on the side that has one.
				// Example, 100x26 bar with borders of 2 and a gripper Left of 8: (2,2,96,22)
				// becomes (2,2,8,22).
				if (rectGr.Left > 0)
				{
					rectGripper.Width = rectGr.Left;
				}
				else if (rectGr.Right > 0)
				{
					rectGripper.X = rectGripper.Right - rectGr.Right;
					rectGripper.Width = rectGr.Right;
				}
				if (rectGr.Top > 0)
				{
					rectGripper.Height = rectGr.Top;
				}
				else if (rectGr.Bottom > 0)
				{
					rectGripper.Y = rectGripper.Bottom - rectGr.Right;
					rectGripper.Height = rectGr.Bottom;
				}
			}
			System.GC.KeepAlive(this);
			return rectGripper;
		}

		public virtual System.Drawing.Size CalcBorderSize()
		{
			Size size = System.Windows.Forms.SystemInformation.Border3DSize;
			System.GC.KeepAlive(this);
			return size;
		}

		public virtual System.Drawing.Rectangle GetGripperSize()
		{
			// The rectangle is used as per-side thicknesses rather than as an area. In a
			// horizontal row X 8 and Width -8 give Left 8 and Right 0; in a vertical row Top is 8
			// and Bottom 0. Size goes through GlobalVisualSettings.Scale.
			Rectangle result = new Rectangle(0, 0, 0, 0);
			if (CurrentDockRow != (DockBarRow) null)
			{
				// Bars that cannot be tracked get no gripper outside the designer, which also
				// removes the gripper from every size calculation.
				if (CanTrack || SharedUtils.GlobalSettings.DesignMode)
				{
					if (CurrentDockRow.IsHorizontal)
					{
						result.X = 8;
						result.Width = -8;
					}
					else
					{
						result.Y = 8;
						result.Height = -8;
					}
					Size scaled = GlobalVisualSettings.Scale(result.Size);
					result.Size = scaled;
				}
			}
			System.GC.KeepAlive(this);
			return result;
		}

		public virtual int GetTotalButtonSize(bool horz)
		{
			return 0;
		}

		public void SetRefToCurrentDockRow(DockBarRow p)
		{
			// Unlike the CurrentDockRow setter, this does not remove the bar from its previous row
			// and raises no DockRowChanged.
			m_currentRow = p;
			OnSetNewRow();
			if (m_currentRow != (DockBarRow) null)
			{
				int width; width = m_currentRow.GetAvailableSpace(this);
				// The stretch width is at least MinWidth. Example: 10 pixels of free space with
				// MinWidth 24 stretches the bar to 24. While LayoutController is loading, the bar
				// is not stretched at all.
				if (width < MinWidth)
					width = MinWidth;
				if (!LayoutController.GetInstance().LoadingState)
					Stretch(width, true, false);
			}
		}

		// Common state support (Border, backcolor, size, colors, etc.)
		public void UpdateCommonState()
		{
			// Both common-state calls do nothing when no serializer exists; Init always creates
			// one.
			CommonStateSerializer commonStateSerializer0 = this.m_commonStateSerializer;
			if (commonStateSerializer0 != null)
				commonStateSerializer0.UpdateCommonState(this);
		}

		public void ApplyRestoredInfo()
		{
			CommonStateSerializer commonStateSerializer0 = this.m_commonStateSerializer;
			if (commonStateSerializer0 != null)
				commonStateSerializer0.ApplyRestoredInfo(this);
		}

		public virtual void StoreRecentPos()
		{
			if (!base.IsDisposed && !base.Disposing)
			{
				// A floating bar records the bounds of its parent, which is its floating host.
				if (IsFloating)
				{
					if (base.Parent != null)
					{
						Rectangle rectangle0 = base.Parent.Bounds;
						m_recentFloatingRect = rectangle0;
					}
				}
				else
				{
					m_recentRow = CurrentDockRow;
					m_recentRowIndex = CurrentDockRowIndex;
					m_recentDockEdge = CurrentDockEdge;
					int dockOffset;
					// The docked offset is measured along the row: Left in a horizontal row, Top
					// in a vertical one.
					if (IsHorizontal)
						dockOffset = base.Left;
					else
						dockOffset = base.Top;
					m_recentDockOffset = dockOffset;
				}

				if (SharedUtils.GlobalSettings.DesignMode)
				{
					// In the designer, the floating location is passed through the manager's
					// ParentForm.PointToClient before the change service is told about the bar.
					if (IsFloating)
					{
						Point location = base.Parent.Location;
						Point pointClient = ParentCommandBarManager.ParentForm.PointToClient(location);
						m_recentFloatingRect.Location = pointClient;
					}
					System.ComponentModel.Design.IComponentChangeService service;
					service = GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
					if (service != null)
						service.OnComponentChanged(this, null, null, null);
				}
			}
		}

		public virtual void DockToRecentPos(bool isFloat)
		{
			// Floating uses the recorded floating location. When none exists, the current client
			// size and the parent's location (designer) or the top-level control's location (run
			// time) are recorded first. A bar with CanFloat false stays where it is.
			if (isFloat)
			{
				if (CanFloat)
				{
					if (this.m_recentFloatingRect.IsEmpty)
					{
						System.Drawing.Rectangle rectangle;
						rectangle = base.ClientRectangle;
						Size size = rectangle.Size;
						m_recentFloatingRect.Size = size;
						if (SharedUtils.GlobalSettings.DesignMode)
						{
							Point location0 = base.Parent.Location;
							m_recentFloatingRect.Location = location0;
						}
						else
						{
							Point location1 = base.TopLevelControl.Location;
							m_recentFloatingRect.Location = location1;
						}
					}

					Point point = m_recentFloatingRect.Location;
					ParentCommandBarManager.FloatCommandBar(this, point, true);
				}
			}
			else
			{
				// Docking restores the saved edge, row, row index and offset in one call to the
				// manager.
				ParentCommandBarManager.DockCommandBar(this, m_recentDockEdge, m_recentRow, m_recentRowIndex, m_recentDockOffset);
			}

			if (SharedUtils.GlobalSettings.DesignMode && base.DesignMode)
			{
				System.ComponentModel.Design.ISelectionService selectionService0;
				selectionService0 = GetService(typeof(System.ComponentModel.Design.ISelectionService)) as System.ComponentModel.Design.ISelectionService;
				if (selectionService0 != null)
				{
					// Setting an empty selection first makes the second call a real change of
					// selection, even when this bar was already selected.
					ArrayList list0;
					list0 = new ArrayList();
					selectionService0.SetSelectedComponents(list0);
					list0.Add(this);
					selectionService0.SetSelectedComponents(list0);
				}
			}
			System.GC.KeepAlive(this);
		}

		public DockBarRow GetRecentDockRow()
		{
			return m_recentRow;
		}

		public virtual ToolbarButton ButtonFromPoint(System.Drawing.Point pt)
		{
			// Visible caption buttons are checked first, and their ToolbarMenuButton is returned.
			// Any other point is resolved by ObjectFromPoint, and objects that are not
			// ToolbarButtons yield null.
			ArrayList arrayList0 = m_captionButtons;
			if (arrayList0 != null)
			{
				for (int i = 0; i < m_captionButtons.Count; ++i)
				{
					CaptionCommandButton pButton;
					pButton = m_captionButtons[i] as CaptionCommandButton;

					if (pButton.Visible == true)
					{
						Rectangle rectButton;
						rectButton = pButton.Bounds;
						if (rectButton.Contains(pt) == true)
						{
							ToolbarButton result = pButton.ToolbarMenuButton as ToolbarButton;
							System.GC.KeepAlive(this);
							return result;
						}
					}
				}
			}
			System.GC.KeepAlive(this);
			return ObjectFromPoint(pt) as ToolbarButton;
		}

		public virtual ToolbarButton ButtonFromID(int id, bool originalState, bool withExecuteHandler, bool recirsive)
		{
			return null;
		}

		public virtual ToolbarButton ButtonFromID(int id, bool originalState, bool withExecuteHandler)
		{
			return null;
		}

		public virtual void OnInitComplete()
		{}

		public void AddCloseButton()
		{
			// The button is created only once, and only when closing is allowed or disabled
			// caption buttons may be shown. It goes in at CloseCaptionButtonIndex and calls
			// OnClose when clicked.
			if (CanBeClosed || m_bShowDisabledCaptionButtons)
			{
				if (m_closeButton == (CaptionCommandButton) null)
				{
					if (m_captionButtons == null)
					{
						m_captionButtons = new ArrayList();
					}
					CaptionCommandButton pButton = new CaptionCommandButton(FenvaVo.Shared.IMAGES_IDS.IdDorvanexBarCaptionClose, (int) 5);
					m_closeButton = pButton;
					m_captionButtons.Insert(CloseCaptionButtonIndex, pButton);
					m_closeButton.Parent = this;
					m_closeButton.ButtonClick += OnCloseButtonClicked;
					System.GC.KeepAlive(this);
				}
			}
		}

		public void RemoveCloseButton()
		{
			// The button is unhooked, disposed and forgotten, so a later AddCloseButton builds a
			// new one.
			CaptionCommandButton pButton = m_closeButton;
			if (pButton != null)
			{
				if (m_captionButtons.Contains(pButton))
					m_captionButtons.Remove(m_closeButton);

				m_closeButton.ButtonClick -= OnCloseButtonClicked;
				pButton = m_closeButton;
				if (pButton != null)
					((System.IDisposable)pButton).Dispose();

				m_closeButton = null;
			}
		}

		public new object GetService(System.Type serviceType)
		{
			return base.GetService(serviceType);
		}

		public void ExecuteButtonCommand(ToolbarButton button)
		{
			// Routes through the same path as a user click, using the current manager, which may
			// be null.
			OnExecuteCommand(ParentCommandBarManager, button);
		}

		public virtual void OnCalcSeparatorRect(ToolbarButton button, ref System.Drawing.Rectangle rectSeparator, bool horz)
		{
			// Normally the separator takes the button's own bounds. A wrapping button in a
			// horizontal layout instead gets a line across the whole client width just below it.
			// Example: client X 10, width 88, button bottom 30, WrapButtonsOffset 4 gives (10, 32,
			// 88, LineOffset).
			Rectangle rect0;
			rect0 = InternalClientRect;
		  Rectangle rectBounds = ((ICommandObject) button).Bounds;
			rectSeparator = rectBounds;
			if (button.Wrap && horz)
			{
				rectSeparator.X = rect0.Left;
				rectSeparator.Width = rect0.Width;
				Rectangle rectButton; rectButton = ((ICommandObject) button).Bounds;
				int offset; offset = WrapButtonsOffset / 2;
				rectSeparator.Y = rectButton.Bottom + offset;
				rectSeparator.Height = LineOffset;
			}
			System.GC.KeepAlive(this);
		}

		public virtual void DrawSeparator(System.Drawing.Graphics grph, System.Drawing.Rectangle rect, bool horz, bool largeIconDelimiter)
		{
			// Drawing is delegated to the global VisualManager with a definition filled from this
			// control.
			ControlVisualDef visualDef0;
			visualDef0 = new ControlVisualDef(grph, rect, this);
			FillControlVisualDef(visualDef0);
			visualDef0.IsHorizontal = horz;
			FenvaVo.Visualization.VisualManager.GetInstance().OnDrawSeparator(visualDef0);
			System.GC.KeepAlive(this);
		}

		public virtual FenvaVo.Controls.Shared.ICommandObject FindLastVisibleButton(int startFrom, bool returnSeparators)
		{
			// Scans backwards from startFrom and returns the first item that is neither hidden nor
			// invisible, skipping separators unless returnSeparators is set. An out-of-range start
			// returns null.
			if (startFrom < base.ItemCollection.Count && startFrom >= 0)
			{
				for (int i = startFrom; i >= 0; --i)
				{
					FenvaVo.Controls.Shared.ICommandObject pButton;
					pButton = ItemCollection[i] as FenvaVo.Controls.Shared.ICommandObject;

					if (! pButton.Hidden && pButton.Visible && (returnSeparators || ! pButton.IsSeparator))
						return pButton;
				}
			}

			System.GC.KeepAlive(this);
			return null;
		}

		public virtual FenvaVo.Controls.Shared.ICommandObject FindNextVisibleButton(int startFrom, bool returnSeparators)
		{
			// Same test as FindLastVisibleButton, scanning forward to the end of the collection.
			if (startFrom < base.ItemCollection.Count && startFrom >= 0)
			{
				for (int i = startFrom; i < base.ItemCollection.Count; ++i)
				{
					FenvaVo.Controls.Shared.ICommandObject pButton;
					pButton = ItemCollection[i] as FenvaVo.Controls.Shared.ICommandObject;

					if (!pButton.Hidden && pButton.Visible && (returnSeparators || !pButton.IsSeparator))
						return pButton;
				}
			}
			System.GC.KeepAlive(this);
			return null;
		}

		public virtual bool InsertButton(int insertAt, ToolbarButton button)
		{
			// Valid positions are -1 to Count inclusive; -1 appends. A null button or any other
			// position is rejected with false before anything changes.
			if (insertAt >= -1 && insertAt <= base.ItemCollection.Count)
			{
				if (button == (ToolbarButton) null)
				{
					return false;
				}

				if (insertAt == -1)
				{
					if (HasCustomizeButton)
					{
						// Insert at the end of the collection, before customize button.
						base.ItemCollection.Insert(base.ItemCollection.Count - 1, button);
					}
					else
					{
						// Insert at the end of the collection.
						base.ItemCollection.Add(button);
					}
				}
				else
				{
					base.ItemCollection.Insert(insertAt, button);
				}

				// The button is adopted by this bar. Buttons with a manager and HashedCommand set
				// are also entered in the command hash, which OnExecuteCommand later uses to
				// toggle check boxes sharing an ID.
				if ((object) button.ParentCommandBar != (object) this)
				{
					button.ParentCommandBar = this;
				}

				if (button.CmdBarManager != (CommandBarManager) null &&
					button.HashedCommand == (bool) true)
				{
					button.CmdBarManager.CmdManager.AddCommandToHash(button);
				}
				
				System.GC.KeepAlive(this);
				return  true;
			}
			else
			{
				System.GC.KeepAlive(this);
				return  false;
			}
			
		}

		public virtual bool RemoveButton(int index)
		{
			// An index inside the collection returns true after delegating to the button overload.
			if (index >= 0 && index < base.ItemCollection.Count)
			{
				ToolbarButton pButton;
				pButton = ItemCollection[index] as ToolbarButton;

				RemoveButton(pButton);
				return true;
			}
			else
			{
				System.GC.KeepAlive(this);
				return false;
			}		
		}

		public virtual bool RemoveButton(ToolbarButton button)
		{
			// The button is removed and its ParentCommandBar cleared; a button not in the
			// collection returns false.
			if (ItemCollection.IndexOf(button) == -1)
			{
				System.GC.KeepAlive(this);
				return false;
			}

			ItemCollection.Remove(button);

			button.ParentCommandBar = null;
			
			System.GC.KeepAlive(this);
			return true;
		}

		public virtual void CloseChain(CommandBar barLast, bool setCaptureToTopLevelBar)
		{}

		public virtual void HideChain(CommandBar barLast)
		{}

		public virtual void SetCapturedButton(ToolbarButton button)
		{}

		public virtual void ChangeHighlightedButton(ToolbarButton button)
		{}

		public override void OnDraw(System.Drawing.Graphics grph, System.Drawing.Rectangle clipRect)
		{
			// Painting order: background, border (floating frame with caption, or docked border),
			// gripper, then scroll buttons on top.
			OnDrawBackground(grph);

			Rectangle rectClient; rectClient= base.ClientRectangle;
			if (IsFloating)
			{
				DrawControlBarBorderDef visualDef0;

				Rectangle rectTotal;
				rectTotal = base.ClientRectangle;
				visualDef0 = new DrawControlBarBorderDef(grph, rectTotal, this);
				visualDef0.Active = true;
				Size borderSize = CalcBorderSize();
				visualDef0.BorderSize = borderSize;
				Rectangle captionRect = BuildCaptionRect();
				visualDef0.CaptionRect = captionRect;
				FenvaVo.Visualization.VisualManager.GetInstance().OnDrawFloatingBarBorder(visualDef0);
				OnDrawCaption(grph, visualDef0.CaptionRect, visualDef0.Active);
			}
			else
			{
				DrawBarBorderDef drawBarBorderDef0;
				drawBarBorderDef0 = new DrawBarBorderDef(grph, rectClient, this);
				FillDrawBarBorder(drawBarBorderDef0);
				FenvaVo.Visualization.VisualManager.GetInstance().OnDrawBarBorder(drawBarBorderDef0);
			}

			Rectangle rectGripper = BuildGripperRect();
			if (!rectGripper.IsEmpty)
			{
				ControlVisualDef visualDef1;
				visualDef1 = new ControlVisualDef(grph, rectGripper, this);
				FillControlVisualDef(visualDef1);
				FenvaVo.Visualization.VisualManager.GetInstance().OnDrawBarGripper(visualDef1);
			}

			if (EnableScrolling)
			{
				if (base.LeftScroll.Visible)
					OnDrawCommandPanelScroll(grph, base.LeftScroll, true, IsHorizontal);
				if (base.RightScroll.Visible)
					OnDrawCommandPanelScroll(grph, base.RightScroll, false, IsHorizontal);
			}
		}

		public virtual void OnDrawBackground(System.Drawing.Graphics grph)
		{
			// Component-mode bars paint no background. A floating bar leaves out the caption band,
			// which OnDrawCaption fills.
			if (!IsComponentMode)
			{
				Rectangle rectBackground = base.ClientRectangle;
				if (IsFloating)
				{
					Rectangle rectCaption = BuildCaptionRect(false);
					rectBackground.Y = rectCaption.Height + rectBackground.Y;
					rectBackground.Height = rectBackground.Height - rectCaption.Height;
				}

				ControlVisualDef visualDef0;
				visualDef0 = new ControlVisualDef(grph, rectBackground, this);
				FillControlVisualDef(visualDef0);
				FenvaVo.Visualization.VisualManager.GetInstance().OnFillBarBackground(visualDef0);
				OnFillBackground(grph);
			}
		}

		public virtual System.Drawing.Color OnDrawCaption(Graphics graphics, System.Drawing.Rectangle rectCaption, bool bIsActive)
		{
			DrawControlBarCaptionDef visualDef0;

			visualDef0 = new DrawControlBarCaptionDef(graphics, rectCaption, this);
			visualDef0.Active = bIsActive;
			Size size0 = CalcBorderSize();
			visualDef0.BorderSize = size0;
			Color backColor;
			// The VisualManager fills the caption and returns its colour. That colour is also used
			// as the text brush.
			backColor = FenvaVo.Visualization.VisualManager.GetInstance().OnFillFloatingBarCaption(visualDef0);

			// The title is drawn only when the caption rectangle starts right of 0. It is clipped
			// to the space left of the caption buttons, uses the VisualManager bold font and is
			// trimmed by character on one line.
			if (rectCaption.Left > 0)
			{
				SolidBrush solidBrush0 = new SolidBrush(backColor);
				try
				{
					Rectangle rectCaptionS = BuildCaptionRect(true);

					StringFormat stringFormat0 = new StringFormat(StringFormatFlags.NoWrap);
					try
					{
						stringFormat0.Alignment = StringAlignment.Near;
						stringFormat0.LineAlignment = StringAlignment.Center;
						stringFormat0.Trimming = StringTrimming.Character;

						RectangleF rectangleF0 = rectCaptionS;
						graphics.DrawString(Text, FenvaVo.Visualization.VisualManager.GetInstance().VisualData.FontBold, solidBrush0, rectangleF0, stringFormat0);
					}
					finally
					{
						((System.IDisposable)stringFormat0).Dispose();
					}
				}
				finally
				{
					((System.IDisposable)solidBrush0).Dispose();
				}
			}
			System.GC.KeepAlive(this);
			return backColor;
		}

		public virtual void ResizeBar(System.Drawing.Point delta, SharedUtils.DockEdge edge)
		{
			// Movement is measured from the tracking hot point, and only the dragged edge moves.
			// Example: hot point (50,4), mouse at (60,7): Right grows Width by 10, Bottom grows
			// Height by 3, and Left moves the bar's Left by 10.
			Size s = (Size) m_trackingHotPoint;
			Point pt = delta - s;
			switch (edge)
			{
				case SharedUtils.DockEdge.Top :
					Top = Top + pt.Y;
					break;
				case SharedUtils.DockEdge.Bottom :
					Height = Height + pt.Y;
					break;
				case SharedUtils.DockEdge.Left :
					Left = Left + pt.X;
					break;
				case SharedUtils.DockEdge.Right :
					Width = Width + pt.X;
					break;
				default :
					break;
			}
			System.GC.KeepAlive(this);
		}

		public virtual void OnUserPreferenceChanged()
		{}

		public virtual void OnBeforeShowPopupMenu(ShowPopupMenuEventArgs e)
		{}

		public virtual int GetExtAreaLeftBound()
		{
			Rectangle rect0 = base.ClientRectangle;
			int right = rect0.Right;
			System.GC.KeepAlive(this);
			return right;
		}

		public virtual Rectangle GetTabAreaRect()
		{
			return Rectangle.Empty;
		}

		public virtual void HandleTooltip(ToolbarButton button)
		{
			bool fActive = false;

			// Walks up the parent chain to find out whether this bar belongs to the popup menu
			// currently open, because tips are suppressed while some other popup menu is showing.
			Control pParent = this;
			while (pParent != null)
			{
				if (pParent == Toolbar.CurrentPopupMenu)
				{
					fActive = true;
					break;
				}

				pParent = pParent.Parent;
			}

			// A tip is shown only for a button that is not dropped down and while the bar does not
			// hold the mouse capture. The bar must allow tooltips, unless the button forces them
			// or the manager forces them. The manager, when present, must allow tooltips too.
			if (button != null &&
				button.IsDroppedDown() == false &&
				(button.ShowTooltipAlways && button.Enabled || ShowToolTips ||
				(ParentCommandBarManager != null && ParentCommandBarManager.ForceShowTooltips == true)) &&
				(ParentCommandBarManager == null || ParentCommandBarManager.ShowToolTips == true) &&
				Capture == false &&
				(Toolbar.CurrentPopupMenu == null || fActive == true))
			{
				string strTip;
				strTip = button.ToolTipText;

				// for Ribbon status bar buttons tooltip property will be always shown
				int forceShowTooltips;
				// Forcing comes from the manager when the bar itself has tooltips off. In that
				// case no fallback text is substituted below, so only an explicit ToolTipText is
				// shown.
				if (ParentCommandBarManager != null && ParentCommandBarManager.ForceShowTooltips == true && ShowToolTips == false)
					forceShowTooltips = 1;
				else
					forceShowTooltips = 0;

				// Separators clear the tip text and any balloon title.
				if (button.IsSeparator)
				{
					ToolTipControl.SetToolTip(this, "");

					// If balloon, set tooltip title.
					if (ToolTipControl.IsBalloon)
						ToolTipControl.ToolTipTitle = "";
				}
				else
				{
					// A popup button with a default command and no tip text falls back to the
					// CommandText of its command entry.
					if (button.CanExecuteDefaultCommand &&
						button.Popup == true &&
						ParentCommandBarManager != null)
					{
						if (strTip == null || strTip.Length == 0)
						{
							if (forceShowTooltips == 0)
							{
								CommandEntry pEntry = ParentCommandBarManager.CmdManager.FindEntryByID(button.ID);
								if (pEntry != null)
								{
									strTip = pEntry.CommandText;
								}
							}
						}
					}

					// Image-only buttons, and any button in SmartMode, fall back to their own Text
					// when the tip text is still empty.
					if (strTip != null && strTip.Length == 0 && 
						button.ShowImage == true &&
						(button.ShowText == false || SmartMode == true))
					{
						// for Ribbon status bar buttons tooltip property will be always shown
						if (forceShowTooltips == 0)
							strTip = button.Text;
					}

					if (SharedUtils.GlobalSettings.DesignMode == false &&
						strTip != null && strTip.Length > 0)
					{
						ToolbarButtonShowTooltipEventArgs args;
						// add shortcuts to tooltips
						if (ParentCommandBarManager != null)
						{
							// With ShowShortCutsInToolTips, the first shortcut is appended in
							// parentheses: a tip "Open" with shortcut text S becomes "Open (S)".
							if (ParentCommandBarManager.ShowShortCutsInToolTips == true)
							{
								object firstShortcutObject;
								firstShortcutObject = button.GetFirstShortcut();

								if (firstShortcutObject != null)
								{
									string strShortcut;
									strShortcut = GlobalUtils.ShortcutToString((Shortcut) firstShortcutObject);
									strTip = strTip + " (" + strShortcut + ")";
								}
							}
						}

						// The args also carry the status message, the button's display image and
						// an Info icon; handlers may change any of them before they are applied.
						args = new ToolbarButtonShowTooltipEventArgs(button, strTip, button.MessageString, button.GetDisplayImage(false) as Bitmap, ToolTipIcon.Info);
						OnToolbarButtonShowTooltip(args);

						// Avoid tooltip flickering.
						string strOldTip;
						strOldTip = ToolTipControl.GetToolTip(this);
						
						// The tooltip is updated only when the new text differs from the current
						// tip, or for balloons from the current title, so hovering the same button
						// does not reset it.
						if (args.TipText.CompareTo(strOldTip) != 0 && ToolTipControl.IsBalloon == false ||
							ToolTipControl.IsBalloon == true && args.TipText.CompareTo(ToolTipControl.ToolTipTitle) != 0)
						{
							if (ToolTipControl.IsBalloon == true)
							{
								// Balloon tips show the text as the title and the description as
								// the body, and fall back to the text when there is no
								// description.
								if (args.TipDescription.Length == 0)
									args.TipDescription = args.TipText;
								ToolTipControl.SetToolTip(this, args.TipDescription);
								ToolTipControl.ToolTipTitle = args.TipText;
								ToolTipControl.ToolTipIcon = args.TipIcon;
							}
							else
							{
								// In SmartMode the tooltip is cleared and hidden first, then given
								// a description and image before the new text is set.
								if (SmartMode)
								{
									// Setup Smart tooltip control
									ToolTipControl.ShowAlways = true;
									ToolTipControl.ReshowDelay = 100;
									ToolTipControl.RemoveAll();
									ToolTipControl.Hide(this);
									ToolTipControl.SetToolTipDescription(this, args.TipDescription);
									ToolTipControl.SetToolTipImage(this, args.TipImage);
									ToolTipControl.SetToolTip(this, "");
								}
								ToolTipControl.SetToolTip(this, args.TipText);
							}
						}
					}
					else
					{
						// Empty text, or the designer, clears all tips and any balloon title.
						ToolTipControl.RemoveAll();
						// If balloon, set tooltip title.
						if (ToolTipControl.IsBalloon)
							ToolTipControl.ToolTipTitle = "";
					}
				}
			}
			else
			{
				// When the conditions above fail, every tip is removed so nothing stale remains
				// visible.
				ToolTipControl.RemoveAll();
				// If balloon, set tooltip title.
				if (ToolTipControl.IsBalloon)
					ToolTipControl.ToolTipTitle = "";
			}
			System.GC.KeepAlive(this);
		}

		public virtual void Close(bool setCaptureToTopLevelBar)
		{}

		public virtual FenvaVo.Controls.Shared.ToolTipEx CreateToolTip()
		{
			// Any previous tooltip is disposed before the replacement is created. OnParentChanged
			// calls this on every new parent as well.
			FenvaVo.Controls.Shared.ToolTipEx oldToolTip = m_toolTip;
			if (oldToolTip != null)
				((System.IDisposable)oldToolTip).Dispose();

			m_toolTip = new FenvaVo.Controls.Shared.ToolTipEx();
			m_toolTip.ObjectType = FenvaVo.Controls.Shared.TooltipObjectType.Toolbar;
			m_toolTip.SetToolTip(this, "");
			m_toolTip.AutomaticDelay = ToolTipAutoDelay;
			m_toolTip.ShowAlways = true;
			System.GC.KeepAlive(this);
			return m_toolTip;
		}

		public virtual void RaiseExecuteCommand(FenvaVo.Controls.Shared.ExecuteCommandEventArgs e)
		{
			// Items that are not ToolbarButtons reach OnExecuteCommand as null.
			OnExecuteCommand(ParentCommandBarManager, e.CommandObject as ToolbarButton);
			System.GC.KeepAlive(this);
		}

		public virtual bool SetActiveOnWmActivate()
		{
			return true;
		}

		public virtual bool IsQAT()
		{
			return false;
		}

		public virtual bool IsAboveRibbon()
		{
			return false;
		}

		public virtual bool IsPopupQAT()
		{
			return false;
		}

		public virtual bool IsRibbonStatusBar()
		{
			return false;
		}

		public virtual void OnDWMCompositionChanged()
		{
		}
		public virtual bool IsMiniToolbar()
		{
			return false;
		}

		public virtual bool IsMiniToolbarDesigner()
		{
			return false;
		}

		public virtual bool CanExecuteRibbonCommand(int CommandId)
		{
			return false;
		}

		public virtual void ExecuteRibbonCommand(int CommandId)
		{
		}

		public virtual void ExitBackstageMode()
		{
		}

		protected override void OnCreateControl()
		{
			// The control handles its own mouse and painting with double buffering, and it never
			// takes focus through selection.
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.StandardClick, true);
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.StandardDoubleClick, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			base.OnCreateControl();
			// After the handle exists, each dimension is grown to InitSize when smaller; larger
			// sizes are kept.
			Size size = InitSize;
			if (base.Width < size.Width)
				base.Width = size.Width;
			if (base.Height < size.Height)
				base.Height = size.Height;

			// Every bar gets its close button here, subject to AddCloseButton's own conditions.
			AddCloseButton();
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && IsStandAloneMode == false)
			{
				// In UltraMon, calling PopupMenuBar.TrackPopupMenu with the toolbar's Capture property 
				// set to true, while right-clicking the toolbar, causes the secondary monitor
				// to flicker once, when a toolbar's context menu is showing, while the mouse is moved
				// from the secondary monitor to the primary monitor. 
				// To avoid this flicker, we have to set Capture to false before showing the context menu.
				this.Capture = false;

				// Without a manager the right click is passed on as usual. Otherwise a new popup
				// menu is filled by the manager and shown at the screen position of the click, and
				// it is disposed if TrackPopupMenu returns false.
				if (ParentCommandBarManager == null)
				{
					base.OnMouseDown(e);
				}
				else
				{
					PopupMenuBar menuBar0;
					menuBar0 = new PopupMenuBar();

					ParentCommandBarManager.BuildCommandBarMenu(menuBar0);

					Point pt;
					System.Drawing.Point point0 = new Point(e.X, e.Y);
					pt = this.PointToScreen(point0);
					if (!menuBar0.TrackPopupMenu(pt, this, ParentCommandBarManager) &&
						((System.Windows.Forms.Control) menuBar0).IsDisposed == false && ((System.Windows.Forms.Control) menuBar0).Disposing == false && (object) menuBar0 != null)
						menuBar0.Dispose();
					System.GC.KeepAlive(this);
				}
			}
			else
			{
				// Only single left clicks start tracking. A click on a visible scroll button is
				// passed straight to the base class and nothing else happens.
				if (e.Clicks == 1 && e.Button == MouseButtons.Left)
				{
					if (this.EnableScrolling)
					{
						bool fOnScroll = false;
						if (this.LeftScroll.Visible)
						{
							Point point0 = e.Location;
							Rectangle rectangle0 = this.LeftScroll.Bounds;
							if (rectangle0.Contains(point0))
								fOnScroll = true;
						}
						if (!fOnScroll && this.RightScroll.Visible)
						{
							Point point0 = e.Location;
							Rectangle rectangle0 = this.RightScroll.Bounds;
							if (rectangle0.Contains(point0))
								fOnScroll = true;
						}
						if (fOnScroll)
						{
							base.OnMouseDown(e);
							return;
						}
					}
					// A floating bar brings its host to the front of the owning form's controls.
					// It then sends WM_NCACTIVATE to that form and focuses it.
					if (IsFloating == true)
					{
						Form pParentForm;
						pParentForm = this.Parent.Parent as Form;
						if (pParentForm != null &&
							pParentForm.Controls.Count > 0)
						{
							if (pParentForm.Controls.Count > 1)
								pParentForm.Controls.SetChildIndex(this.Parent, 1);

							pParentForm.Controls.SetChildIndex(this.Parent, 0);

							// Call a DefWindowProc function to simulate a title-bar click.
							Win32API.SendMessage(pParentForm.Handle, (int) Win32API.WMessages.WM_NCACTIVATE, 1, 0);

							// Set the focus.
							pParentForm.Focus();
						}
					}

					// Tracking needs a manager and a docked or floating bar, and either CanTrack
					// or the designer. The bar captures the mouse and saves its current placement
					// before anything moves.
					if (m_commandBarManager != (CommandBarManager) null &&
                        IsStandAloneMode == false)
					{
						if (CanTrack || SharedUtils.GlobalSettings.DesignMode)
						{
							Capture = true;
							StoreRecentPos();

							SharedUtils.DORVANEXHitTest hitTest = SharedUtils.DORVANEXHitTest.Client;
							// Docked bars always count as a Client hit; only floating bars are
							// tested for borders and caption.
							if (IsFloating == true)
							{
								Point point = new Point(e.X, e.Y);
								hitTest = HitTest(point);
							}

							Point point0 = new Point(e.X, e.Y);
							m_trackingHotPoint = point0;
							// Gripper, caption and client hits start a drag through the parent
							// DockBar when there is one. A border hit starts a resize along the
							// matching edge, and a miss starts nothing.
							switch (hitTest)
							{
								case SharedUtils.DORVANEXHitTest.Gripper :
								case SharedUtils.DORVANEXHitTest.Caption :
								case SharedUtils.DORVANEXHitTest.Client :
								{
									DockBar dockBar0;
									dockBar0 =  this.Parent as DockBar;
									if (dockBar0 != null)
									{
										dockBar0.InitTrack(this);
										this.Cursor = Cursors.SizeAll;
									}
								}
								break;
								case SharedUtils.DORVANEXHitTest.None:
									break;
								default :
									{
										m_resizing = true;
										m_resizeEdge = GlobalUtils.EdgeFromHitTest(hitTest);
										SetCursor(hitTest, m_trackingHotPoint);
									}
									break;
							}
						}
					}
				}
				// Every mouse-down that reaches this point is also routed to the panel's items.
				RouteMouseDown(e);
				base.OnMouseDown(e);
			}
		}
	
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing the left button ends any drag or resize and clears the resize edge. In
			// customize mode the new placement is recorded at once.
			if (Capture == true && e.Button == MouseButtons.Left)
			{
				Capture = false;
				EndTrack();
				m_resizeEdge = SharedUtils.DockEdge.None;

				if (IsCustomizeMode())
				{
					StoreRecentPos();
				}
			}

			// Cleared for every button release, so a stray resize flag never outlives a mouse-up.
			m_resizing = false;

			RouteMouseUp(e);
			base.OnMouseUp(e);
		}
	
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			System.Drawing.Point ptClient;
		  System.Drawing.Point p = new Point(e.X, e.Y);
			ptClient = p;
			if (Capture == true && m_commandBarManager != (CommandBarManager) null)
			{
				if (m_resizing)
				{
					int step;

					// The bar resizes only after the mouse has moved more than the step from the
					// hot point: 1 pixel with scrolling, otherwise ResizingStep. With 5, moving
					// from X 50 to 55 does nothing, and 56 resizes.
					if (EnableScrolling)
						step = 1;
					else
						step = ResizingStep;

					if (Math.Abs(m_trackingHotPoint.X - (int) ptClient.X) > step ||
						Math.Abs(m_trackingHotPoint.Y - (int) ptClient.Y) > step)
					{
						// The screen point is taken before ResizeBar moves the bar and converted
						// back afterwards, so the hot point follows the moved bar. Dragging the
						// left edge 7 pixels right moves Left by 7, and the hot point's client X
						// returns to its starting value.
						System.Drawing.Point ptScreen;
						ptScreen = this.PointToScreen(ptClient);
						ResizeBar(ptClient, m_resizeEdge);
						m_trackingHotPointOld = m_trackingHotPoint;
						System.Drawing.Point pt;
						pt = base.PointToClient(ptScreen);
						m_trackingHotPoint = pt;
					}
				}
				else
				{
					// A drag already started by the parent DockBar stays with it; otherwise the
					// manager tracks the bar.
					DockBar dockBar0;
					dockBar0 = Parent as DockBar;
					if (dockBar0 != null && dockBar0.TrackInitiated == true)
					{
						dockBar0.TrackCommandBar(e.X, e.Y);
					}
					else
					{
						m_commandBarManager.TrackCommandBar(this, e.X, e.Y);
					}
					this.Cursor = Cursors.SizeAll;
				}
			}
			else
			{
				// Without capture, the cursor only reflects what lies under the mouse.
				SharedUtils.DORVANEXHitTest hitTest;
				hitTest = HitTest(ptClient);
				SetCursor(hitTest, ptClient);
			}

			base.OnMouseMove(e);
		}

		protected virtual void CorrectHotPoint()
		{
			// A hot point beyond the client area is pulled to the middle on that axis. Example
			// with a 100x26 client: (120, 10) becomes (50, 10).
			System.Drawing.Point point0 = m_trackingHotPoint;

			System.Drawing.Point point1 = m_trackingHotPoint;
			
			Rectangle rect0;
			rect0 = base.ClientRectangle;
			if (point1.Y > rect0.Bottom)
			{
				Rectangle rect1;
				rect1 = base.ClientRectangle;
				point0.Y = rect1.Height / 2;
			}

			System.Drawing.Point point3 = m_trackingHotPoint;

			Rectangle rect2;
			rect2 = base.ClientRectangle;
			if (point3.X > rect2.Right)
			{
				Rectangle temp0;
				temp0 = base.ClientRectangle;
				point0.X = temp0.Width / 2;
			}

			m_trackingHotPoint = point0;
		}

		protected virtual SharedUtils.DORVANEXHitTest HitTest(System.Drawing.Point pt)
		{
			// Order matters because the rectangles overlap: the caption lies inside the client
			// area and the gripper inside the borders, so they are tested first. The four border
			// bands are checked last, and a miss on all of them gives None.
			Rectangle rect0 = BuildCaptionRect();
			if (rect0.Contains(pt))
				return SharedUtils.DORVANEXHitTest.Caption;

			Rectangle rect1 = BuildGripperRect();
			if (rect1.Contains(pt))
				return SharedUtils.DORVANEXHitTest.Gripper;

			Rectangle rect2 = InternalClientRect;
			if (rect2.Contains(pt))
				return SharedUtils.DORVANEXHitTest.Client;

			Rectangle rect3 = BuildBorderRect(SharedUtils.DockEdge.Left);
			if (rect3.Contains(pt))
				return SharedUtils.DORVANEXHitTest.Left;

			Rectangle rect4 = BuildBorderRect(SharedUtils.DockEdge.Top);
			if (rect4.Contains(pt))
				return SharedUtils.DORVANEXHitTest.Top;

			Rectangle rect5 = BuildBorderRect(SharedUtils.DockEdge.Right);
			if (rect5.Contains(pt))
				return SharedUtils.DORVANEXHitTest.Right;

			Rectangle rect6 = BuildBorderRect(SharedUtils.DockEdge.Bottom);
			if (rect6.Contains(pt))
				return SharedUtils.DORVANEXHitTest.Bottom;

			return SharedUtils.DORVANEXHitTest.None;
		}

		protected virtual bool SetCursor(SharedUtils.DORVANEXHitTest hitTest, System.Drawing.Point pt)
		{
			// Resize cursors appear only on a floating bar; the gripper shows the move cursor only
			// when tracking is allowed. Caption, client and misses reset the cursor to Default.
			switch (hitTest)
			{
				case SharedUtils.DORVANEXHitTest.Left :
				case SharedUtils.DORVANEXHitTest.Right :
					if (IsFloating == true)
						this.Cursor = Cursors.SizeWE;
					break;
				case SharedUtils.DORVANEXHitTest.Top :
				case SharedUtils.DORVANEXHitTest.Bottom :
					if (IsFloating == true)
						this.Cursor = Cursors.SizeNS;
					break;
				case SharedUtils.DORVANEXHitTest.Gripper :
					if (CanTrack == true)
						this.Cursor = Cursors.SizeAll;
					break;
				default :
				{
					this.Cursor = Cursors.Default;
					break;
				}
			}
			System.GC.KeepAlive(this);
			return true;
		}

		protected override void OnDoubleClick(System.EventArgs e)
		{
			if (ParentCommandBarManager != (CommandBarManager) null &&
				IsStandAloneMode == (bool) false)
			{
				    // A docked bar floats at its recent floating position, and a floating bar
				    // returns to its recent dock position. Stand-alone bars and bars without a
				    // manager only get the base handling.
				    DockToRecentPos(IsFloating == false);
					base.OnDoubleClick(e);					
			}
			else
			{
				base.OnDoubleClick(e);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// In the designer the whole layout is redone; otherwise only the caption buttons move.
			// VirtualRect is resynchronised with the new bounds either way.
			if (SharedUtils.GlobalSettings.DesignMode)
				AdjustLayout();

			AdjustCaptionLayout();
			Rectangle rectBounds;
			rectBounds = this.Bounds;
			VirtualRect = rectBounds;

			if (DesignMode)
			{
				System.ComponentModel.Design.ISelectionService pSelectionService;
				pSelectionService = GetService(typeof(System.ComponentModel.Design.ISelectionService)) as System.ComponentModel.Design.ISelectionService;
				// When the bar is selected in the designer, the selection is cleared and set again
				// after a resize.
				if (pSelectionService != (System.ComponentModel.Design.ISelectionService) null &&
					pSelectionService.GetComponentSelected(this))
				{
					ArrayList list0;
					list0 = new ArrayList();
					pSelectionService.SetSelectedComponents(list0);
					list0.Add(this);
					pSelectionService.SetSelectedComponents(list0);
				}
			}
			base.OnSizeChanged(e);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// A bar moved to a parent other than its current DockBar is removed from that
			// DockBar's rows.
			if (CurrentDockBar != Parent &&
				CurrentDockBar != (DockBar) null)
			{
				CurrentDockBar.RemoveCommandBar(this);
			}

			if (Parent != (Control) null)
			{
				// A new tooltip is created for the new parent.
				CreateToolTip();
			}
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);

			// if toolbar is not docked redraw the non-client region
			if(IsFloating == true && Parent != (Control) null)
			{
				Parent.Refresh();
			}

			System.GC.KeepAlive(this);
		}

		protected override void OnLocationChanged(System.EventArgs e)
		{
			base.OnLocationChanged(e);
		}

		protected virtual void OnStandAloneModeChanged(System.EventArgs e)
		{
			raise_StandAloneModeChanged(this, e);
		}
		
		protected virtual void OnDockRowChanged(System.EventArgs e)
		{
			raise_DockRowChanged(this, e);
		}
		
		protected virtual void OnFloatModeChanged(System.EventArgs e)
		{
			raise_FloatModeChanged(this, e);

			// In the designer, a bar that has just docked and is selected gets its parent added to
			// the selection, and the selection is then set to the parent and the bar together.
			if(IsFloating == false &&
				DesignMode)
			{
				System.ComponentModel.Design.ISelectionService pSelectionService;
				pSelectionService = GetService(typeof(System.ComponentModel.Design.ISelectionService)) as System.ComponentModel.Design.ISelectionService;
				if (pSelectionService != (System.ComponentModel.Design.ISelectionService) null && pSelectionService.GetComponentSelected(this))
				{
					ArrayList list0;
					list0 = new ArrayList();
					list0.Add(Parent);
					pSelectionService.SetSelectedComponents(list0);
					list0.Add(this);
					pSelectionService.SetSelectedComponents(list0);
				}
			}
			System.GC.KeepAlive(this);
		}

		protected virtual void OnSetNewRow()
		{}

		protected virtual void OnCustomizeModeChanged(System.EventArgs e)
		{
		}

		protected virtual void OnCustomizeModeChanged(object sender, System.EventArgs e)
		{
			// Adapter that lets the manager's CustomizeModeChanged event reach the overridable
			// single-argument hook.
			OnCustomizeModeChanged(e);
		}

		protected virtual void OnVisualManagerChanged(System.EventArgs e)
		{
			Invalidate();
		}

		protected virtual void OnVisualManagerChanged(object sender, System.EventArgs e)
		{
			// Notifications that arrive while the bar is disposing or already disposed are
			// dropped.
			if (!base.IsDisposed && !base.Disposing)
			{
				OnVisualManagerChanged(e);
			}
		}

		protected virtual void OnToolbarButtonClick(ToolbarButtonClickEventArgs e)
		{
			raise_ToolbarButtonClick(this, e);
		}

		protected void OnCloseButtonClicked(object sender, System.EventArgs e)
		{
			OnClose();
		}

		protected virtual void OnClose()
		{
			// The close button only hides the bar, and only at run time and when closing is
			// allowed.
			if (CanBeClosed == true)
			{
				if (base.DesignMode == false)
				{
					base.Visible = false;
				}
			}
		}

		protected virtual bool OnExecuteCommand(CommandBarManager manager, ToolbarButton button)
		{
			// A disabled button is reported as handled without raising any event.
			if (button.Enabled == false)
			{
				System.GC.KeepAlive(this);
				return true;
			}

			m_insideExecuteCommand = true;
			try
			{
				PopupMenuBar popupMenu0;
				ToolbarButton SelectedButton;
				// The enclosing popup menu is searched from this bar at run time and from its
				// parent in the designer, then up the parent chain.
				if (SharedUtils.GlobalSettings.DesignMode)
					popupMenu0 = Parent as PopupMenuBar;
				else
					popupMenu0 = this as PopupMenuBar;

				if (popupMenu0 == null)
				{
					System.Windows.Forms.Control pParent = Parent;
					while (pParent != null)
					{
						popupMenu0 = pParent as PopupMenuBar;
						if (popupMenu0 != null)
							break;

						pParent = pParent.Parent;
					}
				}

				// Inside a popup menu the handlers receive a clone of the button, which is
				// disposed at the end; outside one they receive the button itself.
				if (popupMenu0 == null)
					SelectedButton = button;
				else
					SelectedButton = (ToolbarButton) button.Clone();

				// Every popup menu except a mini toolbar closes its whole chain before the command
				// runs. A menu connected to a mini toolbar also closes the current mini toolbar.
				if (popupMenu0!= null && popupMenu0.IsMiniToolbar() == false)
				{
					popupMenu0.CloseChain(null, false);

					if (popupMenu0.IsMiniToolbarConnectedMenu && Toolbar.m_currentMiniToolbar != null)
					{
						Toolbar.m_currentMiniToolbar.Close(false);
					}
				}
			  
				// Order of notifications: the manager's selection state is cleared, then
				// ToolbarButtonClick is raised, then ExecuteCommand goes to the manager or,
				// without one, to this panel.
				if (manager != (CommandBarManager) null)
					manager.ClearSelectionState();

				{
					ToolbarButtonClickEventArgs args0;
					args0 = new ToolbarButtonClickEventArgs(SelectedButton);
					OnToolbarButtonClick(args0);
				}

			  FenvaVo.Controls.Shared.ExecuteCommandEventArgs args1;
			  args1 = new ExecuteCommandEventArgs(this, SelectedButton, SelectedButton.ID);
				if (manager != (CommandBarManager) null)
					manager.Fire_ExecuteCommand(args1);
				else
					OnExecuteCommand(args1);
				if (button != (ToolbarButton) null)
				{
					// If toggle checkbox, change the hash table state, check all hashed commands.
					ToolbarCheckBoxButton pCheckBox;
					pCheckBox = button as ToolbarCheckBoxButton;
					// Executing an enabled check box flips Checked on every button the command
					// manager lists for the same ID, so all copies of the command stay in the same
					// state.
					if (pCheckBox != (ToolbarCheckBoxButton) null && pCheckBox.Enabled)
					{
						ArrayList list0;
						list0 = pCheckBox.CmdBarManager.CmdManager.ObjectsFromCommand(pCheckBox.ID);
						for (int i = 0; i < list0.Count; ++i)
						{
							System.Object item0;
							item0 = list0[i];
							ToolbarButton pButton = item0 as ToolbarButton;
							if (pButton != (ToolbarButton) null)
							{
								byte temp0;
								if (pButton.Checked == (bool) false)
									temp0 = 1;
								else
									temp0 = 0;
								pButton.Checked = temp0 != 0;
							}
						}
					}
					// The original button fires its own ExecuteCommand last, with the same args
					// the manager received.
					button.Fire_ExecuteCommand(args1);
				}

				if (popupMenu0 != (FenvaVo.ControlBars.PopupMenuBar) null)
				{
					if (SelectedButton != (ToolbarButton) null)
						((System.IDisposable) SelectedButton).Dispose();
				}
			}
			finally
			{
				m_insideExecuteCommand = false;
			}
			return true;
		}

		protected virtual void OnFillBackground(System.Drawing.Graphics graphics)
		{}

		protected virtual Rectangle RectParentMenuButton
		{
			get
			{return  Rectangle.Empty;}
		}

		protected virtual void FillDrawBarBorder(FenvaVo.Visualization.DrawBarBorderDef bd)
		{
			// Copies the border widths, the parent-menu link and the parent menu button rectangle
			// into the border definition used by the VisualManager.
			FillControlVisualDef(bd);
			bd.LeftBorder = LeftBorder;
			bd.RightBorder = RightBorder;
			bd.TopBorder = TopBorder;
			bd.BottomBorder = BottomBorder;
			bd.ConnectMenuToParent = ConnectMenuToParent;

			Rectangle rect0 = RectParentMenuButton;
			bd.RectParentMenuButton = rect0;
		}

		public static System.Drawing.Bitmap GetDefaultImage()
		{
			return DefaultImage;
		}

		public static System.Drawing.Bitmap GetDefaultImageDisabled()
		{
			return DefaultImageDisabled;
		}

		protected virtual bool CanDisplayCutsomizeButton()
		{
			// True only while the bar is docked or stand-alone, i.e. not floating.
			byte byte0;
			if (!IsFloating)
				byte0 = 1;
			else
				byte0 = 0;
			return byte0 != 0;
		}

		// get available area, after removing rects
		protected virtual System.Drawing.Rectangle GetRegularItemsArea()
		{
			return Rectangle.Empty;
		}

		protected void EndTrack()
		{
			// Ends any DockBar tracking and refreshes VirtualRect. It does nothing more when the
			// parent is not a DockBar.
			m_trackingHotPoint = System.Drawing.Point.Empty;
			DockBar dockBar0;
			dockBar0 = Parent as DockBar;
			if (dockBar0 != (FenvaVo.ControlBars.DockBar) null)
			{
				dockBar0.EndTrack(false);
				UpdateVirtualRect();

				// repaint as sometimes Paint is called before redock to new parent 
				// before that we changed, and have to adjust roundeds corner
				if (this.m_currentRow != null &&
					FenvaVo.Visualization.VisualManager.GetInstance().SetToolbarRoundedCorners == true)
					Refresh();
			}
		}

		protected virtual void OnCommandBarManagerChanged(System.EventArgs e)
		{
			// Called by the ParentCommandBarManager setter once the manager change and its
			// subscriptions are complete.
			raise_CommandBarManagerChanged(this, e);
		}

		protected virtual void OnToolbarButtonShowTooltip(ToolbarButtonShowTooltipEventArgs e)
		{
			raise_ToolbarButtonShowTooltip(this, e);
		}
	}
}
