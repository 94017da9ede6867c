/*
 * Implements a toolbar gallery button for picking a color, showing swatches in a compact embedded
 * gallery and in a larger popup gallery built from the same GalleryGroup objects. InitColorPicker
 * builds the color lists and the groups in a fixed order, giving each group one text slot per
 * swatch so that an item's DataIndex indexes the matching list. Clicks arrive through
 * OnExecuteGalleryCommand or the More Colors dialog. Both record the selection in the two
 * galleries, resolve a Color and assign CurrentColor. That setter redraws, passes the recent
 * colors and the color to every other ColorGalleryButton bound to the same command ID, then raises
 * CurrentColorChanged and PropertyChanged. OnDrawColorCommandObject paints each item by looking up
 * the same lists by group.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using System.ComponentModel;
using System.Reflection;
using System.Collections;
using System.Globalization; // CultureInfo
using System.Threading; // Thread

namespace FenvaVo.ControlBars
{
	[Designer(typeof(ColorGalleryButtonDesigner))]
    public partial class ColorGalleryButton : ToolbarGalleryButton
    {
#region Public Members

        /// <summary>
        /// Ten base theme colors, indexed by the DataIndex of items in the theme group;
        /// FillInheritThemeColors derives its shades from these, so it must run after
        /// FillThemeColors.
        /// </summary>
        public ArrayList m_themeColors;
        /// <summary>
        /// Fifty shades stored row by row, five rows of ten, so the shade of theme color j in row i
        /// sits at index i * 10 + j; for example row 2, column 3 is index 23.
        /// </summary>
        public ArrayList m_inheritThemeColors;
        public ArrayList m_standardColors;
        /// <summary>
        /// Colors picked through the More Colors dialog, newest first and held to at most ten
        /// entries.
        /// </summary>
        public ArrayList m_recentColors;
		public ArrayList m_simpleColors;
		/// <summary>
		/// Selected item in the popup gallery; kept paired with m_selectedCompact by item position
		/// so both galleries mark the same swatch.
		/// </summary>
		public GalleryCommandObject m_selectedObject;
		/// <summary>
		/// Selected item in the compact embedded gallery.
		/// </summary>
		public GalleryCommandObject m_selectedCompact;
		/// <summary>
		/// Groups are told apart by GroupIndex: automatic 0, theme 1, theme shades 2, standard 3,
		/// recent 4, no fill 5, simple 6.
		/// </summary>
		public GalleryGroup m_groupAutomatic;
        public GalleryGroup m_groupStandard;
        public GalleryGroup m_groupThemeMain;
        public GalleryGroup m_groupInheritTheme;
        public GalleryGroup m_groupRecent;
        public GalleryGroup m_groupNoFill;
		public GalleryGroup m_groupSimple;
        /// <summary>
        /// Backing value for CurrentColor; SetCurrentColor writes it without propagation or events.
        /// </summary>
        public Color m_color;
        public MoreColorsMenuButton m_buttonMoreColors;
        /// <summary>
        /// Color reported for the automatic swatch; Color.Empty means the visual manager's window
        /// text color is used instead.
        /// </summary>
        public Color m_autoColor;
        public bool m_bAutomaticButton;
        public bool m_bNoFillButton;
        public bool m_bMoreColorsButton;
        public bool m_bRecentColors;
        public bool m_bSimpleMode;

        /// <summary>
        /// Key under which CurrentColorChanged handlers are stored in m_handlers; being static,
        /// every instance uses the same key object.
        /// </summary>
        public static object EventCurrentColorChanged = new object();   // static

        public static int ColorBarHeight = 4;
#endregion

#region MSDN Constructors
        /// <summary>
        /// If InitColorPicker throws, the finally block disposes the partly built control through
        /// the base class, and the exception still reaches the caller.
        /// </summary>
        public ColorGalleryButton()
        {
            bool bInitialized = false;
            try 
            {
                InitColorPicker();
                bInitialized = true;
            }
            finally 
            {
                // Make sure that this object is disposed if an exception was thrown.
                if (!bInitialized) 
                {
                    base.Dispose(true);
                }
            }
        }
    
#endregion

#region MSDN Events
        /// <summary>
        /// Handlers are kept in the m_handlers list under a key rather than in a delegate field,
        /// which lets CopyFrom move them between buttons.
        /// </summary>
        public event CurrentColorChangedHandler CurrentColorChanged
        {
            add
            {
                m_handlers.AddHandler(EventCurrentColorChanged, value);
                GC.KeepAlive(this);
            }
            remove
            {
                m_handlers.RemoveHandler(EventCurrentColorChanged, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Looks up the combined delegate stored under EventCurrentColorChanged and invokes it;
        /// with no subscribers the lookup yields null and nothing is called.
        /// </summary>
        public void raise_CurrentColorChanged(object sender, CurrentColorChangedEventArgs args)
        {
            CurrentColorChangedHandler handler = (CurrentColorChangedHandler) m_handlers[EventCurrentColorChanged];

            if (handler != null)
            {
                handler(sender, args);
            }

            GC.KeepAlive(this);
        }
#endregion

#region MSDN Properties 
        /// <summary>
        /// The list properties hand out the live ArrayLists, so changes through them show at the
        /// next repaint; each list must hold at least as many entries as its group has slots,
        /// because drawing indexes it by DataIndex, and only the recent list is range-checked.
        /// </summary>
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
        public ArrayList ThemeColors
        {
            set { m_themeColors = value; }
            get { return m_themeColors; }
        }

        [DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
        public ArrayList StandardColors
        {
            set { m_standardColors = value; }
            get { return m_standardColors; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public ArrayList InheritThemeColors
        {
            set { m_inheritThemeColors = value; }
            get { return m_inheritThemeColors; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public ArrayList RecentColors
        {
            set { m_recentColors = value; }
            get { return m_recentColors; }
        }

        [DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ArrayList SimpleColors
        {
            set { m_simpleColors = value; }
            get { return m_simpleColors; }
        }

        /// <summary>
        /// Assigning a color equal to the current one does nothing at all: no redraw, no
        /// propagation and no events.
        /// </summary>
        [Browsable(false)]
        public Color CurrentColor
        {
            set
            {
                if (value != m_color)
                {
                    m_color = value;
                    Redraw();

					// Other buttons registered under the same command ID are brought in line: each
					// gets this button's recent colors and selection through SyncronizeColors and
					// the new color through SetCurrentColor, which neither propagates further nor
					// raises events, so the loop cannot recurse back into this setter.
					CommandManager pCommandMgr = GetCommandManager();

					if (pCommandMgr != null)
					{
						ArrayList objects = pCommandMgr.ObjectsFromCommand(ID);

						if (objects != null)
						{
							for (int i = 0; i < objects.Count; i++)
							{
                                ColorGalleryButton button = objects[i] as ColorGalleryButton;

								if (button != null && !button.Equals(this))
								{
									button.SyncronizeColors(this);
									button.SetCurrentColor(value);
									button.Redraw();
								}
							}
						}
					}
                    
                    // Let folks know that the color changed.
                    CurrentColorChangedEventArgs args = new CurrentColorChangedEventArgs();
                    args.NewColor = value;

                    // PropertyChanged follows only when OnCurrentColorChanged returns true; the
                    // base version always does, so an override can suppress it.
                    if (OnCurrentColorChanged(args))
					{
                        PropertyChangedEventArgs e = new PropertyChangedEventArgs("CurrentColor");
                        OnPropertyChanged(e);
                    }
                }
            }

            get { return m_color; }
        }

        [Browsable(false)]
        public GalleryCommandObject SelectedObject
        {
            get	{
                return m_selectedObject; 
            }
        }

        [Browsable(false)]
        public GalleryCommandObject SelectedCompactObject
        {
            get	{
                return m_selectedCompact; 
            }
        }

		public Color AutomaticColor
		{
			set { m_autoColor = value; }
			get { return m_autoColor; }
		}

		/// <summary>
		/// No popup menu is offered while customize mode is on.
		/// </summary>
		public override bool CanShowPopupMenu
		{
			get {
			   return (IsCustomizeMode()?false:true); 
			}
		}

		public override bool Popup
		{
			get {
				return true;
			}
		}

		/// <summary>
		/// Clearing the flag removes the automatic group from GalleryGroupItems; setting it back to
		/// true only records the flag and does not re-add the group. InitComplete reassigns the
		/// property so a false value loaded earlier still takes effect.
		/// </summary>
		[DefaultValue(true)]
        public bool HasAutomaticButton
        {
            set
            {
                if (!value && GalleryGroupItems.Contains(m_groupAutomatic))
                {
                    GalleryGroupItems.Remove(m_groupAutomatic);
                }

                m_bAutomaticButton = value;
            }
            get	{
                return m_bAutomaticButton; 
            }
        }

		/// <summary>
		/// Same pattern as HasAutomaticButton, for the no-fill group; drawing of the no-fill cell
		/// is also skipped while the flag is false.
		/// </summary>
		[DefaultValue(false)]
		public bool HasNoFillButton
        {
			set
			{
                if (!value && GalleryGroupItems.Contains(m_groupNoFill))
                {
                    GalleryGroupItems.Remove(m_groupNoFill);
                }

				m_bNoFillButton = value;
			}
			get { return m_bNoFillButton; }
        }

		/// <summary>
		/// Acts only on an actual change, adding or removing the single m_buttonMoreColors instance
		/// in PopupMenuButtons; the Contains checks keep it from being listed twice or removed when
		/// absent.
		/// </summary>
		[DefaultValue(true)]
		public bool HasMoreColorsButton
		{
			set
			{
                if (m_bMoreColorsButton != value)
                {
                    m_bMoreColorsButton = value;

                    if (!value)
                    {
                        if (PopupMenuButtons.Contains(m_buttonMoreColors))
                        {
                            PopupMenuButtons.Remove(m_buttonMoreColors);
                        }
                    }
                    else
                    {
                        if (!PopupMenuButtons.Contains(m_buttonMoreColors))
                        {
                            PopupMenuButtons.Add(m_buttonMoreColors);
                        }
                    }

                    GC.KeepAlive(this);
                }
			}
			get
			{
				return m_bMoreColorsButton;
			}
		}

		[DefaultValue(false)]
		public bool IsSimpleMode
        {
			get { return m_bSimpleMode; }

            // Turning simple mode on removes the theme, shade, standard and recent groups and
            // inserts the fifteen-color simple group just after the automatic group. Turning it
            // off changes no groups. Either way recent-color tracking is switched off.
            set
            {                
                bool p_compactMode = true;

				m_bSimpleMode = value;

				if (m_bSimpleMode == p_compactMode)
				{
                    if (GalleryGroupItems.Contains(m_groupStandard))
                    {
                        GalleryGroupItems.Remove(m_groupStandard);
                    }

					if (GalleryGroupItems.Contains(m_groupThemeMain))
					{
						GalleryGroupItems.Remove(m_groupThemeMain);
					}

					if (GalleryGroupItems.Contains(m_groupInheritTheme))
					{
						GalleryGroupItems.Remove(m_groupInheritTheme);
					}

					if (GalleryGroupItems.Contains(m_groupRecent))
					{
						GalleryGroupItems.Remove(m_groupRecent);
					}

					// With the automatic group at index 0, top becomes 1, so the list reads
					// automatic, simple, then whatever remains such as no fill; without an
					// automatic group the simple group goes to position 0.
					int top = 0;

					if (GalleryGroupItems.Contains(m_groupAutomatic))
					{
						top = GalleryGroupItems.IndexOf(m_groupAutomatic) + 1;
					}

					GalleryGroupItems.Insert(top, m_groupSimple);
				}

				m_bRecentColors = false;

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Recent colors cannot be enabled in simple mode; such a request is stored as false.
        /// </summary>
        [DefaultValue(true)]
		public bool UseRecentColors
        {
            set
            {
                if (value && IsSimpleMode)
                {
                    m_bRecentColors = false;
                }
                else
                {
                    m_bRecentColors = value;
                }
            }

			get { return m_bRecentColors; }
        }
#endregion

#region MSDN Public Methods
		/// <summary>
		/// Builds the compact in-toolbar gallery, hidden until laid out, and copies this button's
		/// drawing and column settings onto it so it matches the button's own appearance.
		/// </summary>
		protected override Control CreateEmbeddedControl()
		{
            ColorGalleryControl p_control = new ColorGalleryControl();

            p_control.AlwaysContainerMode = true;
			p_control.Visible = false;
            p_control.Mode = GalleryMode.Compact;
			p_control.BorderStyle = BorderStyle.FixedSingle;

			p_control.DrawCheckBox = DrawCheckBox;
			p_control.DrawMenuMargin = DrawMenuMargin;
			p_control.ShowPressedState = ShowPressedState;
			p_control.ShowCheckedState = ShowCheckedState;
			p_control.BorderImageSpacing = BorderImageSpacing;
			p_control.ImageTextSpacing = ImageTextSpacing;
			p_control.ImageAreaTextSpacing = ImageAreaTextSpacing;
			p_control.Columns = Columns;

            GC.KeepAlive(this);

            return p_control;
		}

		/// <summary>
		/// Custom painter for every gallery item, hooked to DrawCommandObject in InitColorPicker.
		/// It returns early for a missing context, scroll buttons and placeholder items whose
		/// DataIndex is -1; Handled stays false for those, leaving them to default drawing.
		/// </summary>
		protected void OnDrawColorCommandObject(object sender, DrawCommandObjectEventArgs e)
		{
			GalleryControl pControl;
 			GalleryCommandObject pObject;
			bool bHighlighted;
			bool bSelected;
			int nIndex;
			bool bInheritColor;
			bool bIsCompactMode;
			Color clrObject;

		    if (e.Context == null)
            {
                return;
            }

			if (e.CommandObject is GalleryScrollButton)
			{
			    GC.KeepAlive(this);
                return;
			}

			pControl = (GalleryControl) e.Context;
			pObject = (GalleryCommandObject) e.CommandObject;

            if (pObject.DataIndex == -1)
            {
                GC.KeepAlive(this);
                return;
            }

			bIsCompactMode = false;
            
            if (pControl != null && pControl.Mode == GalleryMode.Compact)
			{
				bIsCompactMode = true;
            }

#pragma warning disable CS0168 // The variable 'pHighlightedObject' is declared but never used
			GalleryCommandObject pHighlightedObject = pControl.HighlightedObject as GalleryCommandObject;
#pragma warning restore CS0168 // The variable 'pHighlightedObject' is declared but never used

            // From here on the item is painted entirely by this method.
            e.Handled = true;
			bSelected = false;

			// An item counts as selected if it is the remembered item of either gallery.
			if (m_selectedObject == pObject)
			{
				bSelected = true;
			}

			if (m_selectedCompact == pObject)
			{
				bSelected = true;
			}

			bInheritColor = false;

			// Blue is only a fallback for an item whose group matches none of the lists below.
			clrObject = Color.Blue;

			nIndex = pObject.DataIndex;

			if (m_groupStandard == pObject.RelatedGroup)
			{
				clrObject = (Color) StandardColors[nIndex];
			}

			if (m_groupThemeMain == pObject.RelatedGroup)
			{
				clrObject = (Color)ThemeColors[nIndex];
			}

			if (m_groupInheritTheme == pObject.RelatedGroup)
			{
				clrObject = (Color)m_inheritThemeColors[nIndex];
				bInheritColor = true;
			}

			// The recent list is range-checked because the recent group can gain a slot before its
			// color has been inserted, as happens in OnMoreColorsExecuteCommand.
			if (m_groupRecent == pObject.RelatedGroup && m_recentColors.Count > 0 && nIndex < m_recentColors.Count)
			{
				clrObject = (Color)m_recentColors[nIndex];
			}

			if (m_groupSimple == pObject.RelatedGroup)
			{
				clrObject = (Color)SimpleColors[nIndex];
			}

            Rectangle bound = e.Bounds;

			// Groups 0 and 5 get their own button drawing in black instead of a swatch; the
			// no-fill button is drawn only when HasNoFillButton is set, otherwise the cell is left
			// unpainted.
			if (pObject.RelatedGroup.GroupIndex == 0)
			{
				clrObject = Color.Black;
				DrawAutomaticButton(e.Graphics, bound, pObject.Highlighted, bSelected, clrObject);
                GC.KeepAlive(this);

            }
			else if (pObject.RelatedGroup.GroupIndex == 5)
			{

				clrObject = Color.Black;

				if (HasNoFillButton)
				{
					DrawNoFillButton(e.Graphics, bound, pObject.Highlighted, bSelected, clrObject);
                }

                GC.KeepAlive(this);
            }
			else
			{
				DrawColorObject(e.Graphics, bound, pObject.Highlighted, bSelected, clrObject, bInheritColor, bIsCompactMode);
		    }

            return;
		}

        /// <summary>
        /// Asks the shared VisualManager to paint the toolbar background into rectObject,
        /// describing a horizontal, docked bar outside customize mode with 16-pixel images and
        /// 22-pixel buttons.
        /// </summary>
        protected void FillAutomaticBackground(Graphics graphics, Rectangle rectObject)
        {
            ControlVisualDef data = new ControlVisualDef(graphics, rectObject, this);
            data.IsHorizontal = true;
            data.IsDialogControl = false;
            data.IsRegularToolbarMode = false;
            data.IsFloating = false;
            data.FillAsRegularControlBar = false;
            data.IsQuickCustomizeMode = false;
            data.IgnoreCustomizeMode = true;
            data.IsCustomizeMode = false;
            data.ImageSize = new Size(16, 16);
            data.ButtonSize = new Size(22, 22);
            data.InternalClientRect = rectObject;

            FenvaVo.Visualization.VisualManager.GetInstance().OnFillBarBackground(data);

            GC.KeepAlive(this);
        }

		/// <summary>
		/// Paints one swatch in one of three states. Highlighted takes precedence over selected;
		/// both draw an outer frame, inset one pixel, fill with the color and add a light inner
		/// frame. Plain items get the fill plus a gray frame, unless they are shades or shown in
		/// compact mode.
		/// </summary>
		protected void DrawColorObject(Graphics graphics, Rectangle rectObject, bool highlight, bool selected, Color objColor, bool bInheritItem, bool IsCompactMode)
		{
			Color clrLine;
            Color clrInnerLine;
            SolidBrush solidBrush;

            // Shrinks the rectangle by one because DrawRectangle covers width + 1 pixels: a 16 by
            // 16 cell becomes 15 by 15, so the frame stays inside the bounds, and after
            // Inflate(-1, -1) the highlighted fill is 13 by 13.
            rectObject.Width--;
            rectObject.Height--;

            graphics.FillRectangle(Brushes.White, rectObject);

            if (highlight)
            {
                clrLine = Color.FromArgb(242, 148, 54);
                graphics.DrawRectangle(new Pen(clrLine), rectObject);

                rectObject.Inflate(-1, -1);

                using (solidBrush = new SolidBrush(objColor))
                {
                    if (bInheritItem)
                    {
                        // Shade items fill one extra pixel of height so vertically stacked shades
                        // join without a gap.
                        Rectangle border = rectObject;
                        border.Height++;
                        graphics.FillRectangle(solidBrush, border);
                    }
                    else
                    {
                        graphics.FillRectangle(solidBrush, rectObject);
                    }

                    clrInnerLine = Color.FromArgb(255, 226, 148);
                    graphics.DrawRectangle(new Pen(clrInnerLine), rectObject);
                }
            }
            else if (selected)
            {
                clrLine = Color.FromArgb(239, 72, 16);
                graphics.DrawRectangle(new Pen(clrLine), rectObject);
                rectObject.Inflate(-1, -1);

                using (solidBrush = new SolidBrush(objColor))
                {
                    if (bInheritItem)
                    {
                        Rectangle border = rectObject;
                        border.Height++;
                        graphics.FillRectangle(solidBrush, border);
                    }
                    else
                    {
                        graphics.FillRectangle(solidBrush, rectObject);
                    }

                    clrInnerLine = Color.FromArgb(255, 226, 148);
                    graphics.DrawRectangle(new Pen(clrInnerLine), rectObject);
                }
            }
            else
            {
                using (solidBrush = new SolidBrush(objColor))
                {
                    if (bInheritItem)
                    {
                        Rectangle border = rectObject;
                        border.Height++;
                        graphics.FillRectangle(solidBrush, border);
                    }
                    else
                    {
                        graphics.FillRectangle(solidBrush, rectObject);
                    }

                    // Returning here still leaves the using block, so the brush is disposed;
                    // shades and compact items skip the gray frame.
                    if (bInheritItem || IsCompactMode)
                    {
                        return;
                    }

                    clrLine = Color.FromArgb(197, 197, 197);
                    graphics.DrawRectangle(new Pen(clrLine), rectObject);
                }
            }

            GC.KeepAlive(this);
        }

		/// <summary>
		/// A highlight change repaints both galleries, since the frame must appear on the newly
		/// hovered item and vanish from the old one.
		/// </summary>
		protected void OnHighlightedObjectChanged(object sender, GalleryHighlightChangedEventArgs e)
		{
			if (Gallery != null)
			{
                Gallery.Invalidate();
            }
			
			if (PopupGallery != null)
			{
                PopupGallery.Invalidate();
            }

            GC.KeepAlive(this);
        }

		/// <summary>
		/// Handles the More Colors menu entry: it closes the open popup chain, shows a ColorDialog
		/// and, on OK, applies the chosen color; on Cancel nothing changes.
		/// </summary>
		protected void OnMoreColorsExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			int i;
			Color color;
			GalleryCommandObject pObject = null;

            Highlighted = false;
			Pressed = false;

			// The popup menu is closed first so the modal dialog does not open beneath it; a menu
			// already disposed or disposing is left alone.
			if (Toolbar.CurrentPopupMenu != null && !Toolbar.CurrentPopupMenu.IsDisposed && !Toolbar.CurrentPopupMenu.Disposing)
			{
				Toolbar.CurrentPopupMenu.CloseChain(null, false);
			}

#pragma warning disable CS0168 // The variable 'p_commandBar' is declared but never used
			CommandBar p_commandBar = ParentCommandBar;
#pragma warning restore CS0168 // The variable 'p_commandBar' is declared but never used

            Redraw();

            ColorDialog colorDialog = new ColorDialog();

            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                color = colorDialog.Color;

                // Recent-color bookkeeping runs only outside simple mode with tracking on;
                // otherwise both selections are cleared because the custom color matches no
                // swatch.
                if (!IsSimpleMode && UseRecentColors)
                {
				    // The caption comes from the localized resources for the current thread
				    // culture.
				    CultureInfo local_culture = Thread.CurrentThread.CurrentCulture;
                    string strRecentText = LocalizeManager.GetResourceString("ID_CTRLBARS_COLORBTN_RECENT", local_culture);

                    m_groupRecent.GroupName = strRecentText;

                    // The recent group grows one slot per pick up to ten, and the galleries are
                    // rebuilt so the new slot exists before the color list itself is updated.
                    if (m_groupRecent.GroupTextCollection.Count < 10)
                    {
                        m_groupRecent.GroupTextCollection.Add("");
                        Gallery.RebuildGalleryGroups();
                        Gallery.AdjustLayout();
                        PopupGallery.RebuildGalleryGroups();
                    }

                    // Keeps at most ten colors, newest at index 0: with ten stored, the oldest at
                    // index 9 is dropped and the new one inserted in front, so [A..J] plus K gives
                    // [K, A..I].
                    if (m_recentColors.Count == 10)
                    {
                        m_recentColors.RemoveAt(9);
                        m_recentColors.Insert(0, color);
                    }
                    else
                    {
                        m_recentColors.Insert(0, color);
                    }

                    // Finds the first real item of the recent group in the popup gallery; since
                    // the newest color sits at index 0, that item shows the color just picked.
                    for (i = 0; i < PopupGallery.ItemCollection.Count; i++)
                    {
						pObject = (GalleryCommandObject) PopupGallery.ItemCollection[i];

						if (pObject != null && 
                            pObject.RelatedGroup.GroupIndex == 4 &&
                            pObject.DataIndex != -1)
                        {
                            break;
                        }
                    }

                    // If the loop ran off the end no recent item exists yet, and the selection is
                    // left as it was.
                    if (i < PopupGallery.ItemCollection.Count)
                    {
                        m_selectedObject = pObject;

                        if (PopupGallery != null)
                        {
                            // The compact counterpart is taken at the same position in the
                            // embedded gallery; only positions above zero and within its item
                            // count are mapped.
                            int pos = PopupGallery.ItemCollection.IndexOf(pObject);

                            if (pos > 0 && pos < Gallery.ItemCollection.Count)
                            {
                                m_selectedCompact = Gallery.ItemCollection[pos] as GalleryCommandObject;
                                Gallery.AdjustLayout();
                            }
                        }
                    }

                    // Assigning CurrentColor passes the pick, along with the updated recent list,
                    // to buttons sharing this command and raises the change events.
                    CurrentColor = color;

                    Redraw();
                }
                else
                {
					m_selectedObject = null;
					m_selectedCompact = null;
                    CurrentColor = color;
                    Redraw();
                }
            }

            return;
        }

        /// <summary>
        /// Swatches are square, their side equal to the text height of the regular font: a height
        /// of 15 gives 15 by 15 cells, and simple mode doubles that to 30 by 30.
        /// </summary>
        protected override void OnCalcGalleryObjectSize(CalcCommandObjectSizeEventArgs e)
        {
            e.Handled = true;

			Size size = TextRenderer.MeasureText("Text", VisualManager.GetInstance().VisualData.FontRegular);
			int nSize = size.Height;

			if (IsSimpleMode)
            {
				nSize *= 2;

				e.ObjectSize = new Size(nSize, nSize);
				GC.KeepAlive(this);
                return;
            }

			size.Width = size.Height;

            e.ObjectSize = size;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs when a swatch is clicked in either gallery. It records the clicked item and its
        /// counterpart at the same position in the other gallery, resolves the item's color from
        /// its group, assigns CurrentColor, scrolls the compact selection into view and redraws.
        /// </summary>
        protected override void OnExecuteGalleryCommand(ExecuteCommandEventArgs e)
        {
            GalleryCommandObject gallery = e.CommandObject as GalleryCommandObject;

            if (gallery != null)
            {
                // Items owned by the embedded control are compact-gallery items; any other item is
                // treated as a popup item.
                if (gallery.ParentGalleryControl.Equals(EmbeddedControl))
				{
					m_selectedCompact = gallery;

					int nIndex = Gallery.ItemCollection.IndexOf(gallery);

					if (PopupGallery != null && nIndex > 0 && nIndex < PopupGallery.ItemCollection.Count)
					{
						m_selectedObject = PopupGallery.ItemCollection[nIndex] as GalleryCommandObject;
					}
				}
				else
				{
					// A popup item becomes m_selectedObject, and its compact counterpart is looked
					// up at the same position, above zero and within range.
					m_selectedObject = gallery;

					if (PopupGallery != null)
					{
						int nIndex = PopupGallery.ItemCollection.IndexOf(gallery);
						
						if (nIndex > 0 && nIndex < Gallery.ItemCollection.Count)
						{
							m_selectedCompact = Gallery.ItemCollection[nIndex] as GalleryCommandObject;
						}
					}
				}

                Color color = Color.Blue;

                int nIndex2 = gallery.DataIndex;

                // Placeholder items carry no color; the method returns here without calling the
                // base handler.
                if (nIndex2 == -1)
                {
                    GC.KeepAlive(this);
                    return;
                }

				if (m_groupStandard == gallery.RelatedGroup)
				{
					color = (Color)StandardColors[nIndex2];
				}

				if (m_groupThemeMain == gallery.RelatedGroup)
				{
					color = (Color)ThemeColors[nIndex2];
				}

				if (m_groupInheritTheme == gallery.RelatedGroup)
				{
                    color = (Color)m_inheritThemeColors[nIndex2];
				}

				if (m_groupRecent == gallery.RelatedGroup && m_recentColors.Count > 0 && nIndex2 < m_recentColors.Count)
				{
                    color = (Color)m_recentColors[nIndex2];
				}

				// The automatic swatch yields AutomaticColor, or the visual manager's window text
				// color when that is Color.Empty.
				if (m_groupAutomatic == gallery.RelatedGroup)
				{
					color = AutomaticColor;

					if (AutomaticColor == Color.Empty)
					{
						color = VisualManager.GetInstance().VisualData.ClrWindowText;
					}
				}

				// No fill is reported as Color.Empty.
				if (m_groupNoFill == gallery.RelatedGroup)
				{
					color = Color.Empty;
                }

				if (m_groupSimple == gallery.RelatedGroup)
				{
					color = (Color)SimpleColors[nIndex2];
				}

				CurrentColor = color;

                if (Gallery != null)
                {
                    Gallery.EnsureVisible(m_selectedCompact);
                }

                Redraw();
            }

            // The base handler runs after the color has been applied, and also when the command
            // object is not a gallery item.
            base.OnExecuteGalleryCommand(e);
        }
        
        protected override Point CalcPopupMenuLocation(Rectangle rectRelativeBounds)
        {
            return (base.CalcPopupMenuLocation(rectRelativeBounds));
        }

        /// <summary>
        /// Returns the first group in GalleryGroupItems whose GroupIndex equals nIndex, or null
        /// when none matches, for example index 2 after simple mode removed the shade group.
        /// </summary>
        protected virtual GalleryGroup FindGalleryGroupByIndex(int nIndex)
        {
            GalleryGroup pGroup;
            int i;
            for (i = 0; i < GalleryGroupItems.Count; i++) 
            {
                pGroup = (GalleryGroup) GalleryGroupItems[i];

                if (pGroup.GroupIndex == nIndex)
                {    
                    return (pGroup);
                }
            }
            
            GC.KeepAlive(this);

            return null;
        }

        /// <summary>
        /// In the designer, when PopupMode is switched off, the compact gallery is reparented onto
        /// the command bar, laid out and unhidden; Hidden takes PopupMode, which is false on this
        /// path.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (GlobalSettings.DesignMode && e.PropertyName == "PopupMode" && 
                !PopupMode && Gallery != null && ParentCommandBar != null)
            {
                Gallery.ParentContainer = ParentCommandBar;

                Gallery.AdjustLayout();

                Gallery.Hidden = PopupMode;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Overridable hook for CurrentColor changes; its return value decides whether
        /// PropertyChanged follows.
        /// </summary>
        protected virtual bool OnCurrentColorChanged(CurrentColorChangedEventArgs e)
        {
            raise_CurrentColorChanged(this, e);
            return (true);
        }


        // ********************************************************************************
        // Protected methods. These methods are fairly internal, and would rarely
		// be used by an application program.
        protected override Rectangle GetEmbeddedControlBorder()
        {
            // An empty rectangle reserves no border space around the embedded gallery.
            return (Rectangle.Empty);
        }

        public override int GetExtraWidth()
        {
            // No width is added beyond what the base layout computes.
            return 0;
        }

        // ********************************************************************************

        // ********************************************************************************
        // Public methods. These represent all the methods an application programmer
        // would need to use these classes.
        public override PopupMenuBar  ShowPopupMenu()
        {
            PopupMenuBar popup = null;

            // In the designer no popup is shown and null is returned.
            if (GlobalSettings.DesignMode)
            {
                GC.KeepAlive(this);
                return null;
            }

            popup = base.ShowPopupMenu();

            return popup;
        }
        
        /// <summary>
        /// Replaces the popup gallery with a fresh standard-mode ColorGalleryControl. Handlers are
        /// detached before the old gallery is disposed and reattached before groups are added; the
        /// groups added are the same objects this button holds, so both galleries show one set of
        /// data.
        /// </summary>
        public override void RecreatePopupGallery()
        {
            GalleryControl oldGallery;
            int i = 0;

            SetUpGalleryHandlers(false);

            if (m_popupGallery != null)
            {
                oldGallery = m_popupGallery;
                ((IDisposable) oldGallery).Dispose();
            }

            // Standard mode, popup menu behaviour and selection on mouse up; the scroll bar is
            // hidden when the button cannot be resized.
            m_popupGallery = new ColorGalleryControl();
            m_popupGallery.Mode = GalleryMode.Standard;
            m_popupGallery.PopupMenuMode = true;
            m_popupGallery.RightMargin = RightMargin;            
            m_popupGallery.AlwaysSelectOnMouseUp = true;

            if (ResizeType == QuickCustomizeButtonResizeType.ResizeNone)
            {
                m_popupGallery.ShowScrollBar = false;
            }

            m_popupGallery.Tag = this;

            SetUpGalleryProperties(m_popupGallery);

            Padding objectPadding = new Padding(1, 0, 0, 1);
            m_popupGallery.ObjectAreaPadding = objectPadding;

            SetUpGalleryHandlers(true);

            // ForceEvents is held on while the groups are added, and turned off again only if the
            // gallery is kept.
            m_popupGallery.GalleryGroupItems.ForceEvents = true;

            for (i = 0; i < GalleryGroupItems.Count; i++)
            {
                m_popupGallery.GalleryGroupItems.Add(GalleryGroupItems[i]);
            }

            // A zero item width after adding the groups means no usable layout: the new gallery is
            // detached, disposed and m_popupGallery left null, which SyncronizeColors checks after
            // calling this method.
            if (m_popupGallery.ItemSize.Width == 0)
            {
                SetUpGalleryHandlers(false);
                oldGallery = m_popupGallery;
                if (oldGallery != null)
                {
                    ((IDisposable)oldGallery).Dispose();
                }
                m_popupGallery = null;
            }
            else
            {
                m_popupGallery.GalleryGroupItems.ForceEvents = false;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Makes this button a copy of another ColorGalleryButton; for any other button type only
        /// the base copy is done.
        /// </summary>
        public override void CopyFrom(ToolbarButton button)
        {
            int i;
            base.CopyFrom(button);

            ColorGalleryButton pColorButton = button as ColorGalleryButton;

            if (pColorButton != null)
            {
                // Existing lists and groups are emptied and the embedded control reference dropped
                // before reinitialising.
                m_themeColors.Clear();
                m_inheritThemeColors.Clear();
                m_standardColors.Clear();
                m_recentColors.Clear();

                GalleryGroupItems.Clear();
                
                PopupMenuButtons.Clear();                
                m_embeddedControl = null;
                m_selectedObject = null;

                // InitColorPicker rebuilds lists, groups and the More Colors button with defaults,
                // so the source's flags are copied only afterwards; IsSimpleMode comes after
                // HasAutomaticButton so the simple group is placed relative to the automatic
                // group's final state.
                InitColorPicker();

                CanExecuteDefaultCommand = pColorButton.CanExecuteDefaultCommand;
                InitialHeight = pColorButton.InitialHeight;
                HasAutomaticButton = pColorButton.HasAutomaticButton;
                HasNoFillButton  = pColorButton.HasNoFillButton;
                HasMoreColorsButton = pColorButton.HasMoreColorsButton;
                IsSimpleMode = pColorButton.IsSimpleMode;

                Gallery.AdjustLayout();

                Color color = pColorButton.AutomaticColor;
                AutomaticColor = color;

                color = pColorButton.CurrentColor;
                // SetCurrentColor is used instead of CurrentColor so copying neither propagates to
                // other buttons nor raises events.
                SetCurrentColor(color);
				// This button's CurrentColorChanged subscribers are replaced by the source's
				// combined delegate.
				m_handlers.RemoveHandler(EventCurrentColorChanged, m_handlers[EventCurrentColorChanged]);
				m_handlers.AddHandler(EventCurrentColorChanged, pColorButton.m_handlers[EventCurrentColorChanged]);
			}
			else
			{
				return;
			}

			// The lists are cleared and refilled entry by entry from the source, so this button
			// keeps its own ArrayList objects; menu buttons are added as clones.
			m_themeColors.Clear();
			m_inheritThemeColors.Clear();
			m_standardColors.Clear();
			m_recentColors.Clear();
			m_simpleColors.Clear();
			PopupMenuButtons.Clear();

			for (i = 0; i < pColorButton.PopupMenuButtons.Count; i++)
			{
				ToolbarMenuButton pButton = pColorButton.PopupMenuButtons[i] as ToolbarMenuButton;

				if (pButton != null)
				{
					PopupMenuButtons.Add(pButton.Clone());
				}
			}
            
            for (i = 0; i < pColorButton.ThemeColors.Count; i++)
            {
                m_themeColors.Add(pColorButton.ThemeColors[i]);
            }

            for (i = 0; i < pColorButton.InheritThemeColors.Count; i++)
            {
                m_inheritThemeColors.Add(pColorButton.InheritThemeColors[i]);
            }

            for (i = 0; i < pColorButton.StandardColors.Count; i++)
            {
                m_standardColors.Add(pColorButton.StandardColors[i]);
            }

            for (i = 0; i < pColorButton.RecentColors.Count; i++)
            {
                m_recentColors.Add(pColorButton.RecentColors[i]);
            }

            for (i = 0; i < pColorButton.SimpleColors.Count; i++)
            {
                m_simpleColors.Add(pColorButton.SimpleColors[i]);
            }

            // Recent group and selections are then matched to the source.
            SyncronizeColors(pColorButton);

            return;
        }

        public override void InitComplete()
        {
           // Assigning each flag to itself re-runs its setter once initialization is finished, so
           // a false value set earlier removes its group.
           HasNoFillButton = HasNoFillButton;
           HasAutomaticButton = HasAutomaticButton;

           base.InitComplete();
        }

        /// <summary>
        /// Changes the color and redraws, with no propagation and no events; used when syncing from
        /// another button.
        /// </summary>
        public virtual void SetCurrentColor(Color color)
        {
            if (color != m_color)
            {
                m_color = color;
                Redraw();
            }
        }

        /// <summary>
        /// Copies another button's recent colors and rebuilds the recent group with one slot per
        /// color, then maps the source's selected items onto this button's galleries by item
        /// position. A position of -1 or beyond this gallery's count leaves the old selection in
        /// place, while a source with no selection clears this one.
        /// </summary>
        public virtual void SyncronizeColors(ColorGalleryButton colorButton)
        {
            if (this != null)
            {
                m_recentColors.Clear();

                int i = 0;

                for (i = 0; i < colorButton.RecentColors.Count; i++)
                {
                    m_recentColors.Add(colorButton.RecentColors[i]);
                }

                if (m_recentColors.Count > 0)
                {
                    // Once there are recent colors the group gets its localized caption; with an
                    // empty list the caption and slots are left as they were.
                    CultureInfo local_culture = Thread.CurrentThread.CurrentCulture;
                    string strRecentText = LocalizeManager.GetResourceString("ID_CTRLBARS_COLORBTN_RECENT", local_culture);

                    m_groupRecent.GroupName = strRecentText;
                    m_groupRecent.GroupTextCollection.Clear();

                    for (i = 0; i < m_recentColors.Count; i++)
                    {
                        // Empty strings serve only as slot placeholders; the swatch color is drawn
                        // from m_recentColors.
                        m_groupRecent.GroupTextCollection.Add("");
                    }

                    Gallery.RebuildGalleryGroups();
                    Gallery.AdjustLayout();

                    // The popup gallery may not exist yet; it is created on demand and may still
                    // be null afterwards, hence the second check.
                    if (PopupGallery == null)
                    {
                        RecreatePopupGallery();
                    }

                    if (PopupGallery != null)
                    {
                        PopupGallery.RebuildGalleryGroups();
                    }
                }

				if (colorButton.SelectedObject != null)
				{
					if (colorButton.PopupGallery != null)
					{
						if (PopupGallery == null)
						{
							RecreatePopupGallery();
						}

						// Selection is carried over by position, since the two buttons hold
						// different item objects.
						int nIndex = colorButton.PopupGallery.ItemCollection.IndexOf(colorButton.SelectedObject);

						if (PopupGallery != null && nIndex < PopupGallery.ItemCollection.Count && nIndex != -1)
						{
							m_selectedObject = PopupGallery.ItemCollection[nIndex] as GalleryCommandObject;
						}
					}
				}
				else
				{
					m_selectedObject = null;
				}

				if (colorButton.SelectedCompactObject != null)
				{
					if (colorButton.Gallery != null)
					{
						int nIndex = colorButton.Gallery.ItemCollection.IndexOf(colorButton.SelectedCompactObject);

						if (Gallery != null && nIndex < Gallery.ItemCollection.Count && nIndex != -1)
						{
							m_selectedCompact = Gallery.ItemCollection[nIndex] as GalleryCommandObject;
						}
					}
				}
				else
				{
					m_selectedCompact = null;
				}
			}
		}

        /// <summary>
        /// Resets the button to its default layout and builds all color lists, groups and the More
        /// Colors button. The constructor and CopyFrom both call it; the fill methods must run
        /// theme before shades, and each group gets exactly as many text slots as its list has
        /// colors.
        /// </summary>
        public void InitColorPicker()
        {
            if (string.Empty != null)
                ObjectName.ColorGalleryButtonName = typeof(ColorGalleryButton).Name;

            FillStdColors();
            FillThemeColors();
            FillInheritThemeColors();
            FillSimpleColors();

			m_recentColors = new ArrayList();

			// The default at first.
            MinPopupGalleryColumns = 10;
            // Ten columns line up with the ten theme colors, so each of the five shade rows fills
            // one gallery row under its base colors.
            PopupGalleryColumns = 10;
            MaxCompactGalleryColumns = 10;
            InitialHeight = 35;
            ItemMargin = 1;
			m_selectedObject = null;
			m_selectedCompact = null;

			m_color = Color.Black;
            m_autoColor = Color.Black;

            m_bAutomaticButton = true;
            m_bNoFillButton = false;
            m_bMoreColorsButton = true;
            m_bRecentColors = true;
            m_bSimpleMode = false;

            // These handlers take over item painting and repaint on highlight changes.
            DrawCommandObject += new DrawCommandObjectEventHandler(OnDrawColorCommandObject);
            GalleryHighlightChanged += new GalleryHighlightChangedEventHandler(OnHighlightedObjectChanged);

            // The automatic color button.
            m_groupAutomatic = new GalleryGroup();

            m_groupAutomatic.GroupName = "";        // Text for the left-hand side.
            m_groupAutomatic.GroupIndex = 0;

            m_groupAutomatic.GroupTextCollection.Add("auto");  // Text for the ToolTip.

			GalleryGroupItems.Add(m_groupAutomatic);		//  Object group
            
			CultureInfo local_culture = Thread.CurrentThread.CurrentCulture;
            // The Theme Colors
            m_groupThemeMain = new GalleryGroup();
			m_groupThemeMain.GroupName = LocalizeManager.GetResourceString("ID_CTRLBARS_COLORBTN_THEMECOLORS", local_culture);
            m_groupThemeMain.GroupIndex = 1;
			// The do-while adds exactly count slots, running at 10, 9, ... 1 and stopping when
			// count reaches 0; count must start above zero, since decrementing a uint 0 wraps to
			// uint.MaxValue.
			uint count = 10;

			do
			{
				m_groupThemeMain.GroupTextCollection.Add("");
			}
			while (--count > 0); 

            GalleryGroupItems.Add(m_groupThemeMain);		//  Object group

			m_groupInheritTheme = new GalleryGroup();
			m_groupInheritTheme.GroupName = "";
			m_groupInheritTheme.GroupIndex = 2;
			// Fifty slots, one per shade in m_inheritThemeColors.
			count = 50;

			do
			{
				m_groupInheritTheme.GroupTextCollection.Add("");
			}
			while (--count > 0);

			GalleryGroupItems.Add(m_groupInheritTheme);

			// Standard Colors
			m_groupStandard = new GalleryGroup();
			m_groupStandard.GroupName = LocalizeManager.GetResourceString("ID_CTRLBARS_COLORBTN_STDCOLORS", local_culture);
            m_groupStandard.GroupIndex = 3;
			count = 10;

			do
			{
				m_groupStandard.GroupTextCollection.Add("aa");
			}
            while (--count > 0);

			GalleryGroupItems.Add(m_groupStandard);		//  Object group

			// Recent Colors
			m_groupRecent = new GalleryGroup();
            m_groupRecent.GroupName = "";
            // The recent group starts with no slots; OnMoreColorsExecuteCommand and
            // SyncronizeColors add them.
            m_groupRecent.GroupIndex = 4;

			GalleryGroupItems.Add(m_groupRecent);

			m_groupNoFill = new GalleryGroup();
			m_groupNoFill.GroupTextCollection.Add("NoFill");
			m_groupNoFill.GroupName = "";
			// The no-fill group is added here even though HasNoFillButton defaults to false;
			// InitComplete removes it in that case.
			m_groupNoFill.GroupIndex = 5;

			GalleryGroupItems.Add(m_groupNoFill);

            RightMargin = 0;

			m_buttonMoreColors = new MoreColorsMenuButton();
			m_buttonMoreColors.CanExecuteDefaultCommand = true;

			// CommandName is a fixed identifier, while the visible text comes from the localized
			// resources.
			m_buttonMoreColors.CommandName = "More Colors...";
			m_buttonMoreColors.Text = LocalizeManager.GetResourceString("ID_CTRLBARS_COLORBTN_MORECOLORS", local_culture);

			m_buttonMoreColors.ExecuteCommand += new ExecuteCommandEventHandler(OnMoreColorsExecuteCommand);

            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            // Returning here skips the More Colors image, its registration in PopupMenuButtons and
            // the simple group.
            if (assembly == null)
            {
                GC.KeepAlive(this);                    
                return;
            }

            System.Resources.ResourceManager manager = new System.Resources.ResourceManager("FenvaVoControlBars.Images", assembly);
            // The image is looked up by name in the assembly's resources; the as cast leaves it
            // null if the object is not a Bitmap.
            Bitmap highImage = manager.GetObject("MoreColors1") as Bitmap;

            m_buttonMoreColors.HiColorImage = highImage;

			PopupMenuButtons.Add(m_buttonMoreColors);

			// simple Colors
			m_groupSimple = new GalleryGroup();
			m_groupSimple.GroupName = "";
			// The simple group is built but not added to GalleryGroupItems; only the IsSimpleMode
			// setter inserts it.
			m_groupSimple.GroupIndex = 6;
			count = 15;    

			do
			{
				// Object text for inside gallery.
				m_groupSimple.GroupTextCollection.Add("aa");
            }
            while (--count > 0);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Ten fixed standard colors in the order of the standard group's slots, so DataIndex 0 is
        /// DarkRed and 9 is Purple.
        /// </summary>
        public void FillStdColors()
        {
            m_standardColors = new ArrayList();

            Color color1 = Color.DarkRed;  
            Color color2 = Color.Red;         
            Color color3 = Color.Orange;       
            Color color4 = Color.Yellow;       
            Color color5 = Color.LightGreen;   
            Color color6 = Color.Green;        
            Color color7 = Color.LightBlue;    
            Color color8 = Color.Blue;         
            Color color9 = Color.DarkBlue;     
            Color color10 = Color.Purple;      

			m_standardColors.Add(color1);
			m_standardColors.Add(color2);
			m_standardColors.Add(color3); 
			m_standardColors.Add(color4);
			m_standardColors.Add(color5);
			m_standardColors.Add(color6);
			m_standardColors.Add(color7);
			m_standardColors.Add(color8);
			m_standardColors.Add(color9);
			m_standardColors.Add(color10);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Ten theme colors used both as the theme row and as the bases of every shade row.
        /// </summary>
        public void FillThemeColors()
        {
            m_themeColors = new ArrayList();

            Color color1 = Color.FromArgb(255, 255, 255);
            Color color2 = Color.FromArgb(0, 0, 0);  
            Color color3 = Color.FromArgb(238, 236, 225);    
            Color color4 = Color.FromArgb(31, 73, 125);  
            Color color5 = Color.FromArgb(79, 129, 189); 
            Color color6 = Color.FromArgb(192, 80, 77);  
            Color color7 = Color.FromArgb(155, 187, 89);
            Color color8 = Color.FromArgb(128, 100, 162);      
            Color color9 = Color.FromArgb(75, 172, 198);  
            Color color10 = Color.FromArgb(247, 150, 70); 

			m_themeColors.Add(color1);
			m_themeColors.Add(color2);
			m_themeColors.Add(color3);
			m_themeColors.Add(color4);
			m_themeColors.Add(color5);
			m_themeColors.Add(color6);
			m_themeColors.Add(color7);
			m_themeColors.Add(color8);
			m_themeColors.Add(color9);
			m_themeColors.Add(color10);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds five rows of shades from the ten theme colors. Each color is split into three
        /// components, treated as hue, saturation and luminance, and only the luminance is moved by
        /// the percentage in satVar[row, column]: positive values move it toward 1 and lighter,
        /// negative ones toward 0 and darker.
        /// </summary>
        public void FillInheritThemeColors()
        {
            m_inheritThemeColors = new ArrayList();

            // The first three columns have individual values per row, while columns 3 to 9 share
            // one value per row.
            int[,] satVar = new int[5,10];
      	    satVar[0,0] = -5;
      	    satVar[0,1] = 50;
      	    satVar[0,2] = -10;
      	    satVar[0,3] = 80;
      	    satVar[0,4] = 80;
      	    satVar[0,5] = 80;
      	    satVar[0,6] = 80;
      	    satVar[0,7] = 80;
      	    satVar[0,8] = 80;
      	    satVar[0,9] = 80;
            satVar[1,0] = -15;
      	    satVar[1,1] = 35;
      	    satVar[1,2] = -25;
      	    satVar[1,3] = 60;
      	    satVar[1,4] = 60;
      	    satVar[1,5] = 60;
      	    satVar[1,6] = 60;
      	    satVar[1,7] = 60;
      	    satVar[1,8] = 60;
      	    satVar[1,9] = 60;
      	    satVar[2,0] = -25;
      	    satVar[2,1] = 25;
      	    satVar[2,2] = -50;
      	    satVar[2,3] = 40;
      	    satVar[2,4] = 40;
      	    satVar[2,5] = 40;
      	    satVar[2,6] = 40;
      	    satVar[2,7] = 40;
      	    satVar[2,8] = 40;
      	    satVar[2,9] = 40;
      	    satVar[3,0] = -35;
      	    satVar[3,1] = 15;
      	    satVar[3,2] = -75;
      	    satVar[3,3] = -25;
      	    satVar[3,4] = -25;
      	    satVar[3,5] = -25;
      	    satVar[3,6] = -25;
      	    satVar[3,7] = -25;
      	    satVar[3,8] = -25;
      	    satVar[3,9] = -25;
      	    satVar[4,0] = -50;
      	    satVar[4,1] = 5;
      	    satVar[4,2] = -90;
      	    satVar[4,3] = -50;
      	    satVar[4,4] = -50;
      	    satVar[4,5] = -50;
            satVar[4,6] = -50;
      	    satVar[4,7] = -50;
      	    satVar[4,8] = -50;
      	    satVar[4,9] = -50;

            double dNewLum = 0.0f;

            double dH = 0.0f;
            double dS = 0.0f;
            double dL = 0.0f;
            int i = 0;
            int j = 0;

      	    for (i = 0; i < 5; i++)
      	    {
      		    for (j = 0; j < 10; j++)
      		    {
      			    Color clrTmp = (Color) m_themeColors[j];

					dH = 0.0f;
					dS = 0.0f;
					dL = 0.0f;

                    DrawManager.RGBtoHSL(clrTmp, ref dH, ref dS, ref dL);

      			    // Worked example with luminance 0.5: a value of 80 gives (1 - 0.5) * 80 / 100
      			    // + 0.5 = 0.9, while -25 gives -25 * 0.5 / 100 + 0.5 = 0.375.
      			    if (satVar[i,j] > 0)
      			    {
      				    double dMod = satVar[i, j];
      				    dNewLum = ((1.0 - dL) * dMod / 100.0) + dL;
      			    }
      			    else
      			    {
      				    dNewLum = (satVar[i,j] * dL / 100.0) + dL;
      			    }

                    Color newColor = DrawManager.HLStoRGB_ONE(dH, dNewLum, dS);

      			    // Appended row by row, so row i, column j lands at index i * 10 + j.
      			    m_inheritThemeColors.Add(newColor);
             }
          }

          GC.KeepAlive(this);
        }

		/// <summary>
		/// Fifteen colors for simple mode, matching the fifteen slots of the simple group.
		/// </summary>
		public void FillSimpleColors()
		{
			m_simpleColors = new ArrayList();

			Color color1 = Color.Yellow;
			Color color2 = Color.LightGreen;
			Color color3 = Color.Turquoise;
			Color color4 = Color.Pink;
			Color color5 = Color.Blue;
			Color color6 = Color.Red;
			Color color7 = Color.DarkBlue;
			Color color8 = Color.Teal;
			Color color9 = Color.Green;
			Color color10 = Color.Violet;
			Color color11 = Color.DarkRed;
			Color color12 = Color.DarkOrange;
			Color color13 = Color.DarkGray;
			Color color14 = Color.Gray;
			Color color15 = Color.Black;

			m_simpleColors.Add(color1);
			m_simpleColors.Add(color2);
			m_simpleColors.Add(color3);
			m_simpleColors.Add(color4);
			m_simpleColors.Add(color5);
			m_simpleColors.Add(color6);
			m_simpleColors.Add(color7);
			m_simpleColors.Add(color8);
			m_simpleColors.Add(color9);
			m_simpleColors.Add(color10);
			m_simpleColors.Add(color11);
			m_simpleColors.Add(color12);
			m_simpleColors.Add(color13);
			m_simpleColors.Add(color14);
			m_simpleColors.Add(color15);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Follows the WinForms ShouldSerialize naming convention: AutomaticColor is written by the
		/// designer only when it is not Color.Empty, so the Black default set in InitColorPicker is
		/// written too.
		/// </summary>
		public bool ShouldSerializeAutomaticColor()
		{
			bool result = AutomaticColor != Color.Empty ? true : false;
			GC.KeepAlive(this);
        	return result;
		}

#endregion
	}
}
