/*
 * Implements a Windows Forms navigation bar that shows one active pane plus a page button for each
 * pane, in either a classic layout or an Office 2003 layout with a caption, a splitter and a
 * bottom toolbar. OnAddPane pairs each pane with a page button and a toolbar button whose ID is
 * the pane's index, so indexes in m_OutlookPanes, m_Buttons and toolbar IDs must stay aligned.
 * Layout always runs through RecalcLayout: it trims the visible button count to fit, then
 * RecalcActivePage sizes the active pane, AdjustLocations places buttons and panes, and
 * AdjustToolbarLocation places the splitter and toolbar. In the Office 2003 layout,
 * m_nVisiblePageButtons divides panes into stacked buttons (lower indexes) and toolbar icons (the
 * rest); splitter drags, the customize menu and menu commands change it. State is saved and
 * restored through ISerializable.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.OutlookBar
{
	#region OutlookBarControl

	/// <summary>
	/// Provides the OutlookBarControl.
	/// </summary>
	[Serializable()]//Serializable class - binary serialization
    [ToolboxItem(true)]
    [Designer(typeof(OutlookBarDesigner))]
	[ToolboxBitmap(typeof(OutlookBarControl)), 
    Description("Provides FenvaVo OutlookBar Control"),
    LicenseProvider(typeof(DORVANEXLicenseProvider)),
    DesignerSerializer(typeof(OutlookBarSerializer),
    typeof(CodeDomSerializer))
    ]
	public partial class OutlookBarControl : System.Windows.Forms.Control, ISerializable, ISupportCustomLayout
	{
	#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
        public OutlookBarControl()
        {
            #region Protect
            // The success flag is set only as the last statement of the try block, so any
            // exception during construction makes the finally block dispose the base control
            // instead of leaving a half-built control.
            bool success = false;
            try
            {
            #endregion Protect

            m_Buttons = new OutlookPageButtonsCollection(this);
            m_OutlookPanes = new OutlookBarPanesCollection(this);
            
            m_toolbar = new OutlookToolBar();
            this.Controls.Add(m_toolbar);
            
            // Init validates the license, which throws when validation fails, so a failed check
            // ends in the disposal path above.
            Init();

            #region Protect
            success = true;
            }
            finally
            {
                if (success == false)
                    base.Dispose(true);
            }
            #endregion Protect
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public OutlookBarControl(SerializationInfo info, StreamingContext context)
		{
			#region Protect
			// Same disposal guard as the default constructor; any failure while reading the
			// serialization info disposes the base control.
			bool success = false;
			try
			{
			#endregion Protect

            // Init runs first so every field has its default; the stored values below then
            // overwrite only what was saved.
            Init();
		
			//Restore additional members
			m_ActivePage = info.GetInt32("ActivePage");
			// Assigning through the property rather than the field makes toolbar visibility follow
			// the flag and runs a layout pass.
			IsLook2003 = info.GetBoolean("IsLook2003");
			OutlookBarPane pane = null;
			
			// Keys mirror GetObjectData: pane i is read under "Pane" followed by i written twice,
			// so i = 3 reads "Pane33" and i = 12 reads "Pane1212".
			int cntOutlookPanes = info.GetInt32("OutlookPanesCount");
			m_OutlookPanes = new OutlookBarPanesCollection(this);
            // Events stay off while panes are re-added; OnAddPane is called directly for each
            // pane so its page button and toolbar button are created.
            m_OutlookPanes.DisableEvents = true;
			for (int i=0; i < cntOutlookPanes; i++)
			{
				// For each OutlookPane from the serialization info,
				// restore the panes
                OutlookBarPane oldPane = info.GetValue(("Pane" + i.ToString() + i.ToString()) , typeof(OutlookBarPane)) as OutlookBarPane;
                // A fresh pane is built and given the stored pane's state through Recreate; the
                // fresh pane, not the stored object, is added and wired up.
                pane = new OutlookBarPane();
                pane.Recreate(oldPane);
                m_OutlookPanes.Add(pane);
                // OnAddPane takes the new pane's index from m_OutlookPanes.Count - 1, so it must
                // run right after Add, before the next pane is appended.
                OnAddPane(pane);
			}
            m_OutlookPanes.DisableEvents = false;
            // Restored after the loop because each OnAddPane call increments
            // m_nVisiblePageButtons; the saved count then replaces that running tally.
            VisiblePageButtons = info.GetInt32("VisiblePageButtons");
			#region Protect
            success = true;
            }
            finally
            {
                if (success == false)
                    base.Dispose(true);
            }
            #endregion Protect
		}

        /// <summary>
        /// Initialize object
        /// </summary>
        public void Init()
        {
            // license check
            m_license = LicenseManager.Validate(typeof(OutlookBarControl), this);

            // m_ButtonHeight is used only by the classic layout; caption and toolbar heights apply
            // to the Office 2003 layout, and the toolbar height can grow later in
            // RecalcToolBarHeigt.
            m_ActivePage = 0;
            m_ButtonHeight = 22;
            m_ActivePageHeight = 0;
            m_Buttons = new OutlookPageButtonsCollection(this);
            m_OutlookPanes = new OutlookBarPanesCollection(this);
            m_CaptionHeight = 29;
            m_ToolbarHeight = 28;
            m_isLook2003 = true;
            m_useGlobalVisualManager = false;
            m_visualStyle = VisualStyle.Office2003;
            m_SplitterHeight = 8;
            m_rectSplitterArea = new Rectangle(0, 0, 0, 0);
            m_bTrackMode = false;

            m_nVisiblePageButtons = 0;
            // A maximum of -1 means not yet known, so CanShowMorePageButtons returns false until
            // AdjustToolbarLocation sets it to the pane count in the Office 2003 layout.
            m_nMaxVisiblePageButtons = -1;
            m_toolbar = new OutlookToolBar();
            this.Controls.Add(m_toolbar);
            m_toolbar.Visible = true;
            // Toolbar buttons carry the pane index as their ID, so a toolbar click reaches
            // SetActivePage through OnButtonClick with that index.
            m_toolbar.ExecuteCommand += new ExecuteCommandEventHandler(this.OnButtonClick);
            sizeImage = new System.Drawing.Size(16, 15);
            nTextMargin = 4;
            nTopEdgeHeight = 0;

            m_nHiddenPanes = 0;
            m_closeByCustomize = false;

			// Global notifier handlers are attached only outside design mode;
			// ReleaseGlobalHandlers detaches them under the same condition, so the two must stay
			// in step.
			if (!GlobalSettings.DesignMode)
			{
				FenvaVo.Shared.GlobalNotifier.GetInstance().LocaleChanged +=new FenvaVo.Shared.LocaleChangedEventHandler(OnLocaleChanged);
				FenvaVo.Shared.GlobalNotifier.GetInstance().PopupMenuOpening +=new System.EventHandler(OnShowControlBarsPopupMenu);

			}
        }

        /// <summary>
        /// Initialize control.
        /// </summary>
        public void Initialize()
        {
            // Requires a parent; with Parent null this throws. Each call adds another handler, so
            // calling it twice makes every parent resize run SizeChangedEvent twice.
            Parent.SizeChanged += new EventHandler(this.SizeChangedEvent);
        }

        #region Destructor implementation

        /// <summary>
        /// Detaches the handlers registered at the global notifier.
        /// </summary>
        private void ReleaseGlobalHandlers()
        {
            #region Do not change

            // Removing with newly created delegates works because delegate equality compares
            // target and method, not the delegate instance.
            if (!GlobalSettings.DesignMode)
			{
				FenvaVo.Shared.GlobalNotifier.GetInstance().LocaleChanged -= new FenvaVo.Shared.LocaleChangedEventHandler(OnLocaleChanged);
                FenvaVo.Shared.GlobalNotifier.GetInstance().PopupMenuOpening -= new System.EventHandler(OnShowControlBarsPopupMenu);
			}

            #endregion
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // On explicit disposal the global handlers are removed first, and the finally block
            // ensures base disposal runs even if removal throws; the finalizer path leaves managed
            // handlers alone.
            if (disposing)
            {
                try
                {
                    ReleaseGlobalHandlers();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion Destructor implementation

	#endregion

	#region Properties 
	/// <summary>
	/// Sets and gets the owner form that will receive all broadcast messages.
	/// </summary>
	[Browsable(false)]
	public System.Windows.Forms.Form ParentForm
	{
        get { return m_parentForm; }
        set { m_parentForm = value;	}
	}


	/// <summary>
	/// Sets/gets the collection contain the 'page' buttons
	/// </summary>
	[Browsable(false)]
	public OutlookPageButtonsCollection OutlookButtons
	{
        get { return m_Buttons; }
        set { m_Buttons = value; }
	}

	/// <summary>
	/// Sets/gets the collection containing the OutlookBar 'panes'.
	/// </summary>
	[Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public OutlookBarPanesCollection OutlookPanes
	{
        get { return m_OutlookPanes; }
        set { m_OutlookPanes = value; }
	}

	/// <summary>
	/// Sets/gets the active 'pane' index.
	/// </summary>
	[Browsable(false)]
	public int ActivePage
	{
        get { return m_ActivePage; }
        set {SetActivePage(value);}
	}

	/// <summary>
	/// Sums the heights of the first m_nVisiblePageButtons buttons, skipping hidden panes; with 3
	/// visible buttons of 32 and pane 1 hidden the result is 64. Button i is paired with pane i, so
	/// both collections must be in the same order.
	/// </summary>
	public int CalcVisibleButtonsHeight()
	{
        // calc button size
        if (m_Buttons != null && m_Buttons.Count > 0)
        {
            int height = 0;
            for (int i = 0; i < m_nVisiblePageButtons; ++i)
            {
                OutlookPageButton button = m_Buttons[i];
                OutlookBarPane pane = m_OutlookPanes[i];

                if (pane != null && pane.Hidden == false)
                {
                    height += button.ButtonHeight;
                }
            }

            return height;
        }

        return 0;
	}

	/// <summary>
	/// Totals every non-null button regardless of the visible count or hidden state, unlike
	/// CalcVisibleButtonsHeight.
	/// </summary>
	public int CalcButtonsHeight()
	{
        // calc button size
        if (m_Buttons == null)
        {
            return 0;
        }

        int height = 0;
        for (int i = 0; i < m_Buttons.Count; ++i)
        {
            OutlookPageButton button = m_Buttons[i];
            if (button == null)
                continue;
            height += button.ButtonHeight;
        }

        return height;
	}

    /// <summary>
    /// recalc content flag
    /// </summary>
    [Browsable(false)]
    public int RecalcContent
    {
        // Reports the flag as 0 or 1.
        get { return m_RecalcContent ? 1 : 0; }
    }

    /// <summary>
    /// Gets and sets a value indicating if the look2003 flag.
    /// </summary>
    [Category("FenvaVo")]
    public bool IsLook2003
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_isLook2003; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            m_isLook2003 = value;
            // The toolbar follows this flag alone here, whereas the VisualStyle setter shows it
            // only when the style is also Office 2003 compatible.
            m_toolbar.Visible = value;

            RecalcLayout();
        }
    }

    /// <summary>
    /// Gets or sets a value indicating the visual style of the control.
    /// </summary>
    [Category("FenvaVo")]
    public VisualStyle VisualStyle
    {
        get
        {
            // With the global manager on, the getter ignores m_visualStyle and reports the global
            // style.
            if (UseGlobalVisualManager)
            {
                VisualStyle result = VisualManager.CurrentVisualStyle;
                return result;
            }

            return m_visualStyle;
        }

        set
        {
            // The setter does nothing while the global manager is in use or the value is
            // unchanged; otherwise the toolbar is shown only when both the Look2003 flag and a
            // compatible style hold.
            if (!UseGlobalVisualManager && value != m_visualStyle)
            {
                m_visualStyle = value;

                if (m_isLook2003 && IsOffice2003CompatibleStyle())
                {
                    m_toolbar.Visible = true;
                }
                else
                {
                    m_toolbar.Visible = false;
                }

                // RecalcLayout calls RecalcActivePage again after trimming buttons, so the final
                // active height reflects the trimmed visible count.
                RecalcActivePage();
                RecalcLayout();

                Refresh();
            }
        }
    }

    /// <summary>
    /// Sets/gets flag determining if the visual attributes of the control are
    /// influenced by the global VisualManager.
    /// </summary>
    [Category("FenvaVo")]
    public bool UseGlobalVisualManager
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_useGlobalVisualManager; }

        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            m_useGlobalVisualManager = value;

            if (value)
            {
                // The global style is captured into m_visualStyle, so turning the global manager
                // off later keeps the last global style rather than the earlier local one.
                m_visualStyle = VisualManager.CurrentVisualStyle;
            }

            RecalcActivePage();
            RecalcLayout();

            Refresh();
        }
    }

    /// <summary>
    /// Sets/gets the number of the visible page buttons
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int VisiblePageButtons
    {
        get { return m_nVisiblePageButtons; }
        // Writes the field directly with no clamping and no layout pass; callers must call
        // RecalcLayout for the change to show.
        set { m_nVisiblePageButtons = value; }
    }

	#endregion

	#region Methods

	/// <summary>Adds a new page (OutlookBarPane).</summary>
	public void AddPage(OutlookBarPane pane)
	{
		m_OutlookPanes.Add(pane);
    }

	public void OnAddPane(OutlookBarPane pane)
	{
		// In design mode, if a page button already carries the newest pane's index, no second
		// button is created; only the layout is refreshed.
		if (FenvaVo.Shared.GlobalSettings.DesignMode)
		{
			int Index = m_OutlookPanes.Count - 1;
			for (int i = 0; i < m_Buttons.Count; ++i)
			{
				if (m_Buttons[i].PageIndex == Index)
				{
                    RecalcActivePage();
					AdjustLocations();

					return;
				}
			}
		}


		// Every new pane starts as a stacked button, raising the visible count; RecalcLayout may
		// hide it again if it does not fit.
		m_nVisiblePageButtons++;

        // new button ------------------------
		OutlookPageButton button = new OutlookPageButton(this, 0);
		button.Text = pane.Text;

        // add to list
		m_Buttons.Add(button);

		this.Controls.Add(button);

        // index of new button
		int nIndex = m_OutlookPanes.Count - 1;

		// The index is Count - 1, which is correct only if the pane was appended last before this
		// call.
		button.PageIndex = nIndex;
		button.ParentPane = pane;

        // -----------------------------------
		pane.ParentButton = button;
		// The pane becomes a child control here so AdjustLocations can size and place it.
		this.Controls.Add(pane);
		//-----------------------------------

        if (m_toolbar.ItemCollection.Count <= 0)
        {
            // The first pane added to an empty toolbar also creates the customize button, so that
            // button is always the toolbar's first item; later calls find Count > 0 and skip it.
            OutlookCustomizeButton customButtom = new OutlookCustomizeButton();
            customButtom.Text = "";
            customButtom.OutlookBar = this;
            m_toolbar.ItemCollection.Add(customButtom);
        }

		OutlookToolbarButton toolbarButton = new OutlookToolbarButton(pane);
		toolbarButton.Text = pane.Text;
		// The ID equals the pane index; RebuildToolBar compares it with m_nVisiblePageButtons and
		// OnButtonClick passes it to SetActivePage.
		toolbarButton.ID = nIndex;
		m_toolbar.ItemCollection.Add(toolbarButton);

        RecalcActivePage();
        AdjustLocations();
    }

	public virtual void SetActivePage(int Index)
	{
		// range validation
		if (Index >= m_OutlookPanes.Count)
		{
			return;
		}

		OutlookBarPane pane = m_OutlookPanes[Index];

		// Indexes beyond the last pane were rejected just above, so m_ActivePage only takes a
		// value below the pane count through this method.
		pane.IsActive = true;
		m_ActivePage = Index;

        // recalc and update appearance
		RecalcLayout();
		// The pane adjusts its own contents after RecalcLayout has given it its bounds, so this
		// order must be kept.
		pane.AdjustLayout();

		if (m_isLook2003 && IsOffice2003CompatibleStyle())
		{
			m_toolbar.Invalidate();
		}

		// Only the caption strip is invalidated so the new pane's text is drawn;
		// OutlookPageChanged is raised even when Index equals the current page.
		RefreshCaption();
        OnOutlookPageChanged();
    }

	public virtual void RecalcLayout()
	{
        #region Buttons & pages
        // recalc toolbar size if necessary
        RecalcToolBarHeigt();

        // Trimming applies only to the Office 2003 layout; the classic layout always shows every
        // button.
        if (m_isLook2003 && IsOffice2003CompatibleStyle())
        {
            // check if the visible buttons won't fit form's height
            int h = ClientRectangle.Height;
            if (h > 0)
            {
                // h becomes the space left after caption and toolbar; a client height of 500 gives
                // 500 - 29 - 28 = 443.
                h -= (m_CaptionHeight + m_ToolbarHeight);

                // For ordinary sizes (h << 1) / 2 equals h, so this compares the visible button
                // height with the remaining space.
                if (CalcVisibleButtonsHeight() > ((h << 1) / 2) )
                {
                    // Removes one visible button at a time until the buttons fit in the remaining
                    // height. Example: h = 400, buttons of 32, 10 visible (320 > 400 is false)
                    // means nothing changes; with h = 300, buttons shrink until the visible
                    // height is at most 300.
                    for (int i = 0; i < m_Buttons.Count - 1; ++i)
                    {
                        // CanShowFewerPageButtons stops the loop's effect once the count reaches 0
                        // or when every pane is hidden.
                        if (this.CanShowFewerPageButtons())
                        {
                            m_nVisiblePageButtons--;
                            // This stops once the buttons fit in the space, so the loop hides
                            // only as many buttons as needed.
                            if (CalcVisibleButtonsHeight() <= h)
                            {
                                break;
                            }
                        }
                    }
                }
            }
		}
		#endregion Buttons
		// ----------------------
        RecalcActivePage();
		// AdjustToolbarLocation runs after AdjustLocations and reads the trimmed visible count, so
		// the splitter and toolbar match the buttons just placed.
		AdjustLocations();
		AdjustToolbarLocation();
	}

	public virtual void RemovePage(int Index)
	{
		// Out-of-range indexes are ignored without error; this method itself touches only the pane
		// collection.
		if (Index >= 0 && Index < m_OutlookPanes.Count)
		{
			m_OutlookPanes.RemoveAt(Index);
		}
	}

    #region Events
    #region Client events

    [Category("OutlookBar")]
    public event OutlookItemClickHandler OutlookItemClick;

    public virtual void OnOutlookItemClick(OutlookItemClickEventArgs e)
    {
        // Raised only when at least one handler is attached; derived classes can override to
        // intercept.
        if (OutlookItemClick != null)
            OutlookItemClick(this, e);
    }

    [Category("OutlookBar")]
    public event OutlookPageButtonClickHandler OutlookPageButtonClick;

    public virtual void OnOutlookPageButtonClick(OutlookPageButtonClickEventArgs e)
    {
        if (OutlookPageButtonClick != null)
            OutlookPageButtonClick(this, e);
    }

    #endregion Client events
    #endregion Events

    public void RecalcActivePage()
    {
        // With no buttons there is nothing to size and m_ActivePageHeight keeps its previous
        // value.
        if (m_Buttons == null || m_Buttons.Count == 0)
        {
            return;
        }

        if (m_isLook2003 && IsOffice2003CompatibleStyle())
        {
            // calc button size
            int buttonsHeight = CalcVisibleButtonsHeight();

            int h = ClientRectangle.Height;

            // Example: client height 500, visible buttons 96, toolbar 28 gives 376; the caption
            // and splitter are subtracted later in AdjustLocations.
            m_ActivePageHeight = (h - buttonsHeight) -  m_ToolbarHeight;
        }
        else
        {
            // Classic layout counts every pane, hidden ones included, at m_ButtonHeight each: 4
            // panes in 300 pixels give 300 - 88 = 212.
            int nTotalButtons, nTotalButtonHeights;
            Rectangle rect;

            rect = ClientRectangle;
            nTotalButtons = m_OutlookPanes.Count;
            nTotalButtonHeights = nTotalButtons*m_ButtonHeight;
            m_ActivePageHeight = rect.Height-nTotalButtonHeights;
        }
    }

	public void AdjustLocations()
	{
		if (m_isLook2003 && IsOffice2003CompatibleStyle())
		{
			m_rectCaption = ClientRectangle;
            m_rectCaption.Size = new Size(ClientRectangle.Width, m_CaptionHeight);

            // The caption is offset by nTopEdgeHeight minus one; with the default of 0 and a
            // client Y of 0 it starts at -1.
            m_rectCaption.Y = nTopEdgeHeight + (m_rectCaption.Y - 1);
		}

		// Recounted on every pass from the panes' Hidden flags.
		m_nHiddenPanes = 0;

		// Running total of stacked button heights already placed, used to stack the next button
		// below the previous one.
		int nLastButtonY = 0;
		int nNumButtonsShown = 0;
		int nCurPane = 0;

		if (m_OutlookPanes.Count > 0)
		{
			{
				int nButtonHeight, nPaneHeight;
				int nButtonY, nYIncrement;

				// Starts one ahead of nNumButtonsShown, so in the classic layout the active pane's
				// top is totalVisItems times the button height, directly under its own button.
				int totalVisItems = 1;
                for (int i = 0; i < m_OutlookPanes.Count; ++i, ++nCurPane)
                {
				
					OutlookBarPane pane = m_OutlookPanes[nCurPane];
					if (pane == null)
						continue;

					// if the pane is disabled, hide it
					if (pane.Hidden) 
					{
						pane.Size = new Size(0, 0);
						pane.ParentButton.Size = new Size(0, 0);

						m_nHiddenPanes++;
						nNumButtonsShown++;
						totalVisItems++;
						continue;
					}

					if (m_isLook2003 && IsOffice2003CompatibleStyle())
					{		
                        // Panes at or past the visible count have no stacked button; the active
                        // one among them still fills the area under the caption, and the rest
                        // collapse.
                        if (nNumButtonsShown >= m_nVisiblePageButtons)
                        {
                            if (nNumButtonsShown == this.m_ActivePage)
                            {
                                int nPageSize = m_ActivePageHeight;

                                // With an active height of 376, caption 29 and splitter 8, the
                                // pane is placed at y 29 with height 339.
                                Rectangle r = new Rectangle(0, m_CaptionHeight, ClientRectangle.Width, 
                                    nPageSize - m_CaptionHeight - m_SplitterHeight);

                                pane.Bounds = r;
                                pane.ParentButton.Size = new Size(0, 0);

                                nNumButtonsShown++;
                                totalVisItems++;
                                continue;
                            }
                            else
                            {
                                pane.Size = new Size(0, 0);
                                pane.ParentButton.Size = new Size(0, 0);

                                nNumButtonsShown++;
                                totalVisItems++;
                                continue;
                            }
                        }

						int nPageSizeY;

						// nPageSizeY is used only to size the active pane below; inactive panes
						// are collapsed.
						if (m_ActivePage == nNumButtonsShown)
						{
							nPageSizeY = m_ActivePageHeight;
						}
						else
						{
							nPageSizeY = pane.ParentButton.ButtonHeight;
						}

						// Stacked buttons start where the active area ends: with active height 376
						// and buttons of 32 they land at 376, 408 and 440, ending right above the
						// toolbar.
						int nTmpLastButtonY = m_ActivePageHeight + nLastButtonY; 
						nLastButtonY = pane.ParentButton.ButtonHeight + nLastButtonY;
						pane.ParentButton.Location = new Point (0, nTmpLastButtonY);
                        pane.ParentButton.Size = new Size(ClientRectangle.Width, pane.ParentButton.ButtonHeight);

                        if (nNumButtonsShown == this.m_ActivePage)
                        {
                            pane.Bounds = new Rectangle(0, m_CaptionHeight, ClientRectangle.Width, 
                                nPageSizeY - m_CaptionHeight - m_SplitterHeight);
                        }
                        else
                        {
                            pane.Size = new Size(0, 0);
                        }
					}
					else
					{

						/* Set the Y pos. for each of the buttons and the active page */
						if (nNumButtonsShown <= m_ActivePage)
						{
							nButtonHeight = m_ButtonHeight;
							nYIncrement   = (int) (((double)totalVisItems) * ((double)nButtonHeight));
						}
						else
						{
							nButtonHeight = m_ButtonHeight;
							nYIncrement   = (int) (((double)nButtonHeight) * ((double)nNumButtonsShown)) + m_ActivePageHeight;
						}

						// Example with button height 22, active index 1 and active height 212:
						// button 0 at y 0, button 1 at 22, the pane at 44 with height 212, button
						// 2 at 256 and button 3 at 278.
						if (m_ActivePage == nNumButtonsShown)
						{
							nPaneHeight = m_ActivePageHeight;
						}
						else
						{
							nPaneHeight= nButtonHeight;
						}

						if (nNumButtonsShown <= m_ActivePage)
						{
							/* Set the Y position for each button */
							nButtonY= (int) (((double)nButtonHeight) * ((double)nNumButtonsShown));
						}
						else
						{
							/* Set the Y position for each button */
							nButtonY= (int) (((double)nButtonHeight) * ((double)nNumButtonsShown) + ((double)m_ActivePageHeight));
						}

						// set button's bounds
						pane.ParentButton.Location = new Point(0, nButtonY);
                        pane.ParentButton.Size = new Size(ClientRectangle.Width, m_ButtonHeight);

						/* Position the active page if this is the active page */
						if (nNumButtonsShown == m_ActivePage)
						{
							pane.Location = new Point (0, nYIncrement);
                            pane.Size = new Size(ClientRectangle.Width, nPaneHeight);
						}
						else
						{
							pane.Size = new Size(0, 0);
						}
					}
					// Advances once for each pane that reached the end of the loop body; hidden
					// and toolbar-only panes advanced earlier before their continue.
					nNumButtonsShown++;
					totalVisItems++;
				}


			}
		}
	}
	 
	public void AdjustToolbarLocation()
	{
		if (m_isLook2003 && IsOffice2003CompatibleStyle())
		{
			// The splitter sits directly above the stacked buttons: 500 - 96 - 8 - 28 = 368 for a
			// 500-pixel client with 96 pixels of buttons.
			int nYPosition = ClientRectangle.Height - CalcVisibleButtonsHeight();
			nYPosition = nYPosition - (m_SplitterHeight + m_ToolbarHeight);
            m_rectSplitterArea = new Rectangle(new Point(0, nYPosition), new Size(ClientRectangle.Width, m_SplitterHeight));
			m_toolbar.Location = new Point(0, ClientRectangle.Height - m_ToolbarHeight);
			m_toolbar.Size = new Size(ClientRectangle.Width, m_ToolbarHeight);
			// Rebuilt here because toolbar visibility depends on the visible count that
			// RecalcLayout has just finalised.
			RebuildToolBar();

			// The upper limit counts every pane, hidden ones included.
			m_nMaxVisiblePageButtons = m_OutlookPanes.Count;
		}
		else
		{
			// does some hiding
			m_toolbar.Bounds = Rectangle.Empty;
		}
    }

    /// <summary>
    /// Recalc layout when parent's size has changed.
    /// </summary>
	public void SizeChangedEvent(object sender, System.EventArgs e)
	{
		Size size = (sender as Control).ClientRectangle.Size;

        // Only the height follows the parent's client height; the width is kept.
        this.Size = new Size(base.Size.Width, size.Height);
		RecalcActivePage();
		RecalcLayout();
	}

    /// <summary>
    /// Raises the SizeChanged event.
    /// </summary>
	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);

		// Active page height is recomputed before the full layout pass, then the whole control is
		// repainted.
		RecalcActivePage();
		RecalcLayout();

		Refresh();
	}

	public void Fire_OutlookItemClick(OutlookItemClickEventArgs e)
	{
		// Handlers receive a new args object built from e.Item, not e itself.
		OutlookItemClickEventArgs args = new OutlookItemClickEventArgs(e.Item);

		if (OutlookItemClick != null)
			OutlookItemClick(this, args);
	}

	public void Fire_OutlookPageButtonClick(OutlookPageButtonClickEventArgs e)
	{
		// As with Fire_OutlookItemClick, a new args object is built from e.PageButton and passed
		// on.
		OutlookPageButtonClickEventArgs eArg = new OutlookPageButtonClickEventArgs(e.PageButton);

		if (OutlookPageButtonClick != null)
			OutlookPageButtonClick(this, eArg);
	}

    public int GetActualPaneCount()
	{
		// Counts panes whose Hidden flag is false; used to disable both button-count changes when
		// every pane is hidden.
		int total = 0;
		for (int i = 0; i < OutlookPanes.Count; ++i)
		{
			if (OutlookPanes[i].Hidden == false)
			{
				total++;
			}
		}

		return total;
	}

	[return: MarshalAs(UnmanagedType.U1)]
    public bool CanShowMorePageButtons()
	{
		if (this.GetActualPaneCount() == 0)
			return false;

		// While the maximum is still -1 this returns false, so "show more" stays disabled until
		// the first Office 2003 layout pass.
		return m_nVisiblePageButtons < m_nMaxVisiblePageButtons;
	}

    [return: MarshalAs(UnmanagedType.U1)]
    public bool CanShowFewerPageButtons()
	{
		if (this.GetActualPaneCount() == 0)
			return false;

		// Lower bound is zero; the count itself is changed in OnShowFewerPageButtons, OnMouseMove
		// and RecalcLayout.
		return m_nVisiblePageButtons > 0;
	}

    public virtual void ProcessMenuCommand(int ID, OutlookPopupMenu PopupMenu)
	{
		// The command numbers match ShowMoreButtonID, ShowFewerButtonID and
		// ShowNavigationPaneButtonID.
		switch (ID)
		{
			case 10:
				this.OnShowMorePageButtons();
				break;

			case 11:
				this.OnShowFewerPageButtons();
				break;

			case 12:
			{
				// The popup selection is completed before the modal dialog opens; layout and
				// repaint run after ShowDialog returns.
				PopupMenu.CompleteSelection();
				OutlookNavigationPane navigationPane = new OutlookNavigationPane(this);
				// The owner is null when the parent is not a Form, because the as cast yields
				// null.
				navigationPane.Owner = this.Parent as Form;
				navigationPane.ShowDialog();
				RecalcLayout();
				Refresh();
				break;
			}
		}
	}

    [return: MarshalAs(UnmanagedType.U1)]
    public bool SetPanesOrder(ArrayList pageOrder)
    {
        // pageOrder[i] is the old index of the pane to place at position i; with [2, 0, 1] the old
        // third pane moves to the front.
        if (pageOrder.Count != m_OutlookPanes.Count)
            return false;

        ArrayList paneCollection = new ArrayList();

        OutlookBarPane activePane = null;

        // The current order and the active pane are captured before anything is removed, since
        // removal changes the indexes.
        for (int i = 0; i < m_OutlookPanes.Count; ++i)
        {
            OutlookBarPane pane = m_OutlookPanes[i];
            paneCollection.Add(pane);
            if (i == this.ActivePage)
            {
                activePane = pane;
            }
        }

        int count = m_OutlookPanes.Count;
        for (int i = 0; i < count; ++i)
        {
            OutlookBarPane pane = paneCollection[i] as OutlookBarPane;
            m_OutlookPanes.Remove(pane);
            pane.ParentButton = null;
        }

        // Toolbar items, page buttons and both counters are reset so the re-added panes start from
        // an empty state.
        m_toolbar.ItemCollection.Clear();
        m_Buttons.Clear();

        m_nVisiblePageButtons = 0;
        m_nMaxVisiblePageButtons = -1;

        for (int i = 0; i < paneCollection.Count; ++i)
        {
            int index = (int)pageOrder[i];
            OutlookBarPane pane = paneCollection[index] as OutlookBarPane;
            m_OutlookPanes.Add(pane);
        }

        // If the previously active pane is hidden, the first non-hidden pane in the new order
        // becomes active.
        if (activePane != null && (m_OutlookPanes.Count > 0) && activePane.Hidden)
        {
            for (int i = 0; i < m_OutlookPanes.Count; ++i)
            {
                if (m_OutlookPanes[i].Hidden == false)
                {
                    this.ActivePage = i;
                    break;
                }
            }
        }

        this.RecalcLayout();
        return true;
    }

	protected override object GetService(Type serviceType)
	{
		return base.GetService (serviceType);
	}

	public void RebuildToolBar()
	{
		// Each item is cast to OutlookToolbarButton, including the customize button, which is
		// reached through that cast.
		for (int i = 0; i < m_toolbar.ItemCollection.Count; ++i)
		{
            OutlookToolbarButton button = (OutlookToolbarButton)m_toolbar.ItemCollection[i];
            OutlookCustomizeButton customButtom = button as OutlookCustomizeButton;

            // A pane already shown as a stacked button has its toolbar icon hidden; with 2 visible
            // buttons and panes 0 to 3, only icons 2 and 3 remain.
            if (button.ID < m_nVisiblePageButtons)
            {
                button.Visible = false;
            }
            // The customize button is shown even if its ID falls below the visible count; in
            // design mode this loop never shows anything.
            if (button.ID >= m_nVisiblePageButtons || customButtom != null)
            {
                if (!GlobalSettings.DesignMode)
                    button.Visible = true;
            }
            // This check runs last, so a hidden pane's icon stays hidden even after the step above
            // showed it.
            if (button != null && customButtom == null && button.ParentPane.Hidden)
            {
                button.Visible = false;
            }
        }
        m_toolbar.AdjustLayout();
        m_toolbar.Refresh();
	}

	public int RecalcToolBarHeigt()
	{
        // The height only grows: it starts from the current value and rises to the tallest
        // measured button that has an image.
        int newHeight = m_ToolbarHeight;
		for (int i = 0; i < m_toolbar.ItemCollection.Count; ++i)
		{
            OutlookToolbarButton button = (OutlookToolbarButton)m_toolbar.ItemCollection[i];
            // Every button is measured against the same 25 by 28 probe size.
            Size size = new Size(25, 28);
            Size size1 = button.OnCalculateSize(size);

            if (button.DisplayImage != null && size1.Height > newHeight)
            {
                newHeight = size1.Height;
            }
        }

        m_ToolbarHeight = newHeight;
        return newHeight;
	}

    /// <summary>
    /// Raises the Paint event.
    /// </summary>
    /// <param name="e">A PaintEventArgs that contains the event data.</param>
	protected override void OnPaint(PaintEventArgs e)
	{
		// The global visual manager is used unless this control opts out; in that case a temporary
		// manager is built whenever the global style differs or no global instance exists.
		VisualManager currentVisualManager = VisualManager.GetInstance();

        // if this control does not use the global visual manager
        if (m_useGlobalVisualManager == false || currentVisualManager == null)
        {
            // if current visual manager visual style is not the same as this controls visual style
            if (VisualManager.CurrentVisualStyle != this.VisualStyle || currentVisualManager == null)
            {
                // create the temporary visual manager
                currentVisualManager = VisualManager.CreateTemporary(this.VisualStyle);
            }
        }

        // fill background
        ControlVisualDef def;
        def = new ControlVisualDef(e.Graphics, this.ClientRectangle, this);

        // The whole client area is filled first; caption and splitter are drawn over it only in
        // the Office 2003 layout.
        currentVisualManager.OnFillBarBackground(def);

        if (m_isLook2003 && IsOffice2003CompatibleStyle())
        {
            OnDrawCaption(e.Graphics, currentVisualManager);

            def = new ControlVisualDef(e.Graphics, m_rectSplitterArea, this);
            currentVisualManager.OnDrawOutlookBarSplitter(def);
        }
	}

    protected override void OnCreateControl()
    {
		#region Do not change
    	// The control does not take focus, paints everything itself and is double buffered to
    	// reduce flicker during layout changes.
    	SetStyle(ControlStyles.Selectable, false);
		SetStyle(ControlStyles.StandardClick, true);
		SetStyle(ControlStyles.UserMouse, true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		SetStyle(ControlStyles.UserPaint, true);
		SetStyle(ControlStyles.DoubleBuffer, true);
		#endregion
	}

	#endregion
 
	#region organized methods (containers)

	#region member functions

    /// <summary>
    /// Draws the caption of the active page.
    /// </summary>
    protected virtual void OnDrawCaption(Graphics graph, VisualManager manager)
    {
        Rectangle rect = this.m_rectCaption;
        string text = "";

        // The caption shows the active pane's text, and stays empty when there are no panes or the
        // index is past the end.
        if (m_OutlookPanes.Count > 0)
        {
            int pageIndex = m_ActivePage;
            if (pageIndex < m_OutlookPanes.Count)
            {
                text = m_OutlookPanes[pageIndex].Text;
            }
        }

        // for design time control does display the caption
        if (this.DesignMode && m_OutlookPanes.Count == 0)
        {
            // In the designer, an empty bar shows its site name so it can still be identified.
            text = this.Site.Name;
        }

        DrawOutlookCaptionDef def;
        def = new DrawOutlookCaptionDef(graph, rect, this);

        def.Text = text;

        manager.OnDrawOutlookBarCaption(def);
    }

    protected virtual void OnButtonClick(object sender, ExecuteCommandEventArgs e)
    {
        // The command ID is the toolbar button's ID, which OnAddPane set to the pane index.
        SetActivePage((int)e.CommandID);
    }

    protected virtual void OnShowControlBarsPopupMenu(object sender, EventArgs e)
    {
        // Any popup menu opening through the global notifier closes an open customize menu.
        if (m_customizeMenu != null)
        {
            m_customizeMenu.Close();
        }
    }

    protected virtual void OnCustomizeMenuItemClick(object sender, ToolStripItemClickedEventArgs e)
    {
        if (e.ClickedItem.Tag != null)
        {
            // Only pane entries carry a Tag (the toolbar button ID); the three command items have
            // none and are handled by their own Click handlers.
            int index = (int)e.ClickedItem.Tag;
            this.ActivePage = index;
        }
    }

	/// <summary>
	/// Constructs the customize button for the OutlookBar.
	/// </summary>
	protected virtual void BuildCustomizePopupMenu()
	{
        // The current thread culture selects the localized texts of the three command items.
        CultureInfo locale = System.Threading.Thread.CurrentThread.CurrentCulture;

        // customize menu
        m_customizeMenu = new ContextMenuStrip();
        // A new menu is created on every build, so entries reflect the current visible count and
        // toolbar layout.
        if (m_customizeMenu != null)
        {
            GlobalUtils.EnableWindowRoundedCorners(m_customizeMenu.Handle, GlobalSettings.WindowCornersType);
        }
        m_customizeMenu.Renderer = new MenuStripRendererEx();
        m_customizeMenu.VisibleChanged += new EventHandler(OnMenuVisibleChanged);
        m_customizeMenu.ItemClicked += new ToolStripItemClickedEventHandler(OnCustomizeMenuItemClick);

        menuItem1 = new ToolStripMenuItem();
        menuItem1.Text = LocalizeManager.GetResourceString("ID_OUTLOOK_NAVIG_SHOWMORE", locale);
        menuItem1.Click +=new EventHandler(this.ShowMoreButtonsItemClick);

        menuItem2 = new ToolStripMenuItem();
        menuItem2.Text = LocalizeManager.GetResourceString("ID_OUTLOOK_NAVIG_SHOWFEWER", locale);
        menuItem2.Click +=new EventHandler(this.ShowFewerButtonsItemClick);

        menuItem3 = new ToolStripMenuItem();
        menuItem3.Text = LocalizeManager.GetResourceString("ID_OUTLOOK_NAVIG_OPTIONS", locale);
        menuItem3.Click +=new EventHandler(this.ShowNavPaneItemClick);

		// Toolbar items are scanned from last to first, so the menu lists pane entries in reverse
		// toolbar order.
		for (int i = m_toolbar.ItemCollection.Count - 1; i >= 0; --i)
		{
            OutlookToolbarButton button = (OutlookToolbarButton)m_toolbar.ItemCollection[i];
            OutlookCustomizeButton customButtom = m_toolbar.ItemCollection[i] as OutlookCustomizeButton;

            // button is not shown
            if (button != null && customButtom == null && 
				button.ID >= m_nVisiblePageButtons && button.ParentPane.Hidden == false
				&& button.Bounds == Rectangle.Empty)
			{
                // A pane gets a menu entry only if it is not a stacked button, not hidden, and its
                // toolbar button has empty bounds, so it is otherwise unreachable.
                ToolStripMenuItem menuItem = new ToolStripMenuItem();
				menuItem.Text = button.ParentPane.Text;
                menuItem.Image = button.DisplayImage; 
                menuItem.Tag = button.ID; 
                m_customizeMenu.Items.Add(menuItem);
			}
		}

        // The separator appears only when pane entries precede the command items.
        if (m_customizeMenu.Items.Count > 0)
        {
            ToolStripSeparator separator = new ToolStripSeparator();
            m_customizeMenu.Items.Add(separator);
        }

        m_customizeMenu.Items.Add(menuItem1);
        m_customizeMenu.Items.Add(menuItem2);
        m_customizeMenu.Items.Add(menuItem3);

        for (int i = 0; i < m_customizeMenu.Items.Count; ++i)
        {
            ToolStripMenuItem menuItem = m_customizeMenu.Items[i] as ToolStripMenuItem;
            if (menuItem != null)
            {
				// Separators fail the as cast and keep their size; only menu items are resized.
				AdjustMenuItemSize(menuItem);
            }
        }
	}

	/// <summary>
	/// Refreshes the pane's caption.
	/// </summary>
	protected void RefreshCaption()
	{
		// Only the caption rectangle is repainted, not the whole control.
		this.Invalidate(m_rectCaption);
	}

    protected void OnShowMorePageButtons()
    {
        // No bound check here; callers rely on CanShowMorePageButtons, and RecalcLayout may trim
        // the count again if the buttons no longer fit.
        m_nVisiblePageButtons++;
        RecalcLayout();
    }

    protected void OnShowFewerPageButtons()
    {
        // Like OnShowMorePageButtons, this relies on callers checking CanShowFewerPageButtons
        // first.
        m_nVisiblePageButtons--;
        RecalcLayout();
    }

    /// <summary>
    /// Raises the MouseDown event.
    /// </summary>
    /// <param name="e">
    /// A MouseEventArgs that contains the event data.
    /// </param>
    protected override void OnMouseDown(MouseEventArgs e)
	{
		// In the classic layout there is no splitter, so the event goes straight to the base
		// class.
		if (m_isLook2003 == false) 
		{
			base.OnMouseDown(e);
			return;
		}

		// Non-left presses return without calling the base handler.
		if (e.Button != MouseButtons.Left)
		{
			return;
		}

        // Pressing on the splitter starts tracking and captures the mouse, so moves outside the
        // control still arrive until the button is released.
        if (m_rectSplitterArea.Contains(e.X, e.Y))
        {
            m_bTrackMode = true;
            this.Capture = true;
        }

		base.OnMouseDown(e);
	}

    /// <summary>
    /// Raises the MouseUp event.
    /// </summary>
    /// <param name="e">
    /// A MouseEventArgs that contains the event data.
    /// </param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
		if (m_isLook2003 == false) 
		{
			base.OnMouseUp(e);
			return;
		}

		// Releasing the left button ends any splitter drag and restores the cursor.
		if (e.Button == MouseButtons.Left)
		{
			m_bTrackMode = false;
			this.Capture = false;
			this.Cursor = Cursors.Default;
		}

        base.OnMouseUp(e);
    }

    /// <summary>
    /// Raises the MouseLeave event.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e) 
    {
        // The resize cursor set over the splitter is reset when the pointer leaves.
        this.Cursor = Cursors.Default;
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Raises the MouseMove event.
    /// </summary>
    /// <param name="e">
    /// A MouseEventArgs that contains the event data.
    /// </param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
		// Splitter handling applies only to the Office 2003 layout and needs at least one button.
		if (m_isLook2003 == false) 
		{
			base.OnMouseMove(e);
			return;
		}

        if (m_Buttons.Count == 0)
		{
			base.OnMouseMove(e);
			return;
		}

        // set default cursor
        this.Cursor = Cursors.Default;

        Point mouse = new Point(e.X, e.Y);

        // is the mouse above the splitter
        if (m_rectSplitterArea.Contains(mouse) || m_bTrackMode == true)
        {
            // The resize cursor shows while hovering over the splitter or during a drag.
            this.Cursor = Cursors.SizeNS;
        }

        // During a drag, offset is positive when the pointer is above the splitter, which
        // increases the visible button count.
        if (this.Capture == true && m_bTrackMode == true)
        {
            int visPageIndex, deltaButtonCount; // vis - visible
            int offset, buttonIndex;
            int abs;

            // get mouse position
            Point pos = new Point(e.X, e.Y);

            // *** Calculate button index and new visible count

            // get mouse offset from splitter bottom
            offset = m_rectSplitterArea.Y - pos.Y;

            // get button count in the offset range
            int size = 0;
            buttonIndex = 0;
            abs = Math.Abs(offset);

            // Heights accumulate from the first button; the loop breaks at the first button whose
            // running total is below the pointer distance. With buttons of 32, a 20-pixel move
            // gives 0 and no change, while 40 or 100 pixels break at i = 0, giving buttonIndex -1
            // and a step of one.
            for (int i = 0; i < m_Buttons.Count; ++i)
            {
                OutlookPageButton button = m_Buttons[i] as OutlookPageButton;
                OutlookBarPane pane = m_OutlookPanes[i];
                if (pane == null)
                {
                    continue;
                }

                size += button.ButtonHeight;

                if (abs > size)
                {
                    buttonIndex = i - 1;
                    break;
                }
            }

            deltaButtonCount = Math.Abs(buttonIndex);
			int value;
            // check direction
            if (offset > 0)
            {
                value = deltaButtonCount;
            }
            else
            {
                value = -deltaButtonCount;
            }

            // Movements too small to pass a button return here without changing anything.
            if (value == 0)
                return;

            visPageIndex = this.m_nVisiblePageButtons + value; // new visible index
            // The new count must stay within 0 and the pane count; the following RecalcLayout
            // moves the splitter, so the next offset is measured from its new position.
            if (visPageIndex <= m_OutlookPanes.Count && visPageIndex >= 0)
            {
                this.m_nVisiblePageButtons += value;
                RecalcLayout();
                Invalidate(m_rectCaption);
            }
        }

        base.OnMouseMove(e);
    }

    protected void ShowMoreButtonsItemClick(object sender, EventArgs e)
    {
        OnShowMorePageButtons();
    }

    protected void ShowFewerButtonsItemClick(object sender, EventArgs e)
    {
        bool refrash = false; 
        // refrash is true when the splitter rectangle has a positive height, as after an Office
        // 2003 layout pass; the caption is then invalidated after the change.
        if (m_rectSplitterArea.Top < m_rectSplitterArea.Bottom)
            refrash = true;
        OnShowFewerPageButtons();
        if (refrash)
            RefreshCaption();
    }

    protected void ShowNavPaneItemClick(object sender, EventArgs e)
    {
        // Same dialog flow as menu command 12, but without completing a popup selection first.
        OutlookNavigationPane navigationPane = new OutlookNavigationPane(this);
        navigationPane.Owner = this.Parent as Form;
        navigationPane.ShowDialog();
        RecalcLayout();
        Refresh();

    }

	protected void OnMenuVisibleChanged(object sender, EventArgs e)
	{
		// When the menu hides, this records whether the pointer was on the customize button, so
		// the click that closed the menu does not immediately reopen it.
		if (m_customizeMenu.Visible == false)
		{
			// 
			// try to check whether the click was on the toolbar and hide the menu
			//
			OutlookCustomizeButton customButtom = null;
			for (int i = 0; i < m_toolbar.ItemCollection.Count; ++i)
			{
				OutlookCustomizeButton b   = m_toolbar.ItemCollection[i] as OutlookCustomizeButton;
				if (b != null)
				{
					customButtom = b;
					break;
				}
			}

			if (customButtom != null)
			{
				Point pt = Control.MousePosition;
				// The screen position is converted to toolbar coordinates because the customize
				// button's Bounds are relative to the toolbar.
				pt = m_toolbar.PointToClient(pt);

				Rectangle rect = customButtom.Bounds;
				if (rect.Contains(pt))
				{
					m_closeByCustomize = true;
				}
				else
				{
					m_closeByCustomize = false;
				}
			}
			else
			{
				m_closeByCustomize = false;
			}
		}
	}

    protected void AdjustMenuItemSize(ToolStripMenuItem menuItem)
    {
        if (menuItem != null)
        {
            // AutoSize is turned off so the explicit height assigned below is kept.
            menuItem.AutoSize = false; 

            Size size = menuItem.Size;

            CommandObjectParams param = new CommandObjectParams();
            // Items keep the width their texts need and take the height of a standard menu button.
            Size size1 = GlobalVisualSettings.GetMenuButtonSize(param);
            size.Height = size1.Height;

            menuItem.Size = size;
        }
    }

	public void ShowCustomizePopupMenu(Point pt, [MarshalAs(UnmanagedType.U1)] bool show)
	{
        // The menu is rebuilt on every request, then the two count items are enabled from the
        // current limits.
        BuildCustomizePopupMenu();

        bool item1Enabled = CanShowMorePageButtons();
        bool item2Enabled = CanShowFewerPageButtons();

        menuItem1.Enabled = item1Enabled;
        menuItem2.Enabled = item2Enabled;

		// If the menu closed some other way it always opens. If a click on the customize button
		// closed it, the shared toggle alternates: open on one request, stay closed on the next.
		// The toggle is static, so all bars share it.
		if (m_closeByCustomize == false)
		{
			m_customizeMenu.Show(pt);
			s_customizeMenuToggle = (!s_customizeMenuToggle);
		}
		else
		{
			if (s_customizeMenuToggle)
			{
				m_customizeMenu.Show(pt);
				s_customizeMenuToggle = (!s_customizeMenuToggle);
			}
			else
			{
				s_customizeMenuToggle = (!s_customizeMenuToggle);
			}
		}
	}

    public void OnOutlookPageChanged()
    {
        // Raised after each SetActivePage call, even when the page index is unchanged.
        EventArgs e = new EventArgs();
        if (OutlookPageChanged != null)
            OutlookPageChanged(this, e);
    }

    [Category("OutlookBar")]
    public event System.EventHandler OutlookPageChanged;

	#region Serialization Members
	// Stream Format & Versioning
	
	// Must implement a custom serialization constructor and that
	// function. To enforce this, Serializable is set as an attribute
	// on this class.
	public virtual void GetObjectData(SerializationInfo info,
		StreamingContext context)
	{
		// Keys here must match the deserialization constructor exactly; VisiblePageButtons is
		// restored there only after all panes are re-added.
		info.AddValue("ActivePage", ActivePage);
		info.AddValue("IsLook2003", IsLook2003);
		info.AddValue("VisiblePageButtons", VisiblePageButtons);
		OutlookBarPane pane;
		int cntOutlookPanes = m_OutlookPanes.Count;
		info.AddValue("OutlookPanesCount", cntOutlookPanes);
		// Each pane is stored under "Pane" plus its index written twice, such as Pane00 or
		// Pane1010.
		for (int i=0; i < m_OutlookPanes.Count; i++)
		{
			// For each OutlookPane, store them seperately, along with their 
			// name (Pane00, Pane11, ...)
			string strPaneName = "Pane" + i.ToString() + i.ToString();
			pane = m_OutlookPanes[i];
			info.AddValue(strPaneName, pane, typeof(OutlookBarPane));
		}
	}

	#endregion

    public void Recreate(OutlookBarControl newOutlookBar)
    {
        // Pane state is copied by position, so this bar needs at least as many panes as
        // newOutlookBar.
        for (int i = 0; i < newOutlookBar.OutlookPanes.Count; ++i)
        {
            OutlookBarPane srcPane = newOutlookBar.OutlookPanes[i] as OutlookBarPane;
            this.OutlookPanes[i].Recreate(srcPane);
        }

        // Layout runs before the active page is set, so SetActivePage lays out with the refreshed
        // pane data.
        RecalcLayout();

        ActivePage = newOutlookBar.ActivePage;
    }

	#region ILayoutableControl members
	
	/// <summary>
	/// Get the type of the control. Affects the layout behavior of the control.
	/// </summary>
	public virtual LayoutType GetLayoutType()
	{
		// The control reports LayoutType.Other to the custom layout logic.
		return LayoutType.Other;
	}
		
	/// <summary>
	/// Get the location where the control appears after arrangement.
	/// </summary>
	public virtual FenvaVo.Shared.DockEdge GetDockEdge()
	{
		// The dock edge is derived from the current Dock value.
		FenvaVo.Shared.DockEdge result = GlobalUtils.DockEdgeFromDockStyle(this.Dock);
		return result;
	}
		
	/// <summary>
	/// Indicates if the control is explicity excluded from the automatic layout.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool ExplicitExclude()
	{
		// The control never excludes itself from automatic layout.
		return false;
	}
		
	/// <summary>
	/// Return the preferred new control's bounds.
	/// </summary>
	public virtual Rectangle AdjustBounds()
	{
		// Returns Rectangle.Empty in every case.
		return Rectangle.Empty;
	}
	#endregion
	#endregion member functions
    #region LocaleChanged handler

    public virtual void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
    {
		XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(e.LocaleXML));
		// External entities are not resolved and whitespace nodes are skipped, so the scan below
		// sees only elements and text.
		reader.XmlResolver = null;
		reader.WhitespaceHandling = WhitespaceHandling.None;
		reader.MoveToContent();
		
		// The document's first element must be named "root"; otherwise the locale update is
		// ignored.
		if (String.Compare(reader.Name, "root") != 0)
		{
			return;
		}

		if (reader.Read())
		{
		
			while(true)
			{
				// Scans for an OutlookBarControl element whose Name attribute equals this
				// control's Name and whose next node is a Text element, as in <OutlookBarControl
				// Name="bar1"><Text>Nav</Text>.
				if (String.Compare(reader.Name, "OutlookBarControl") == 0)
				{
					string strControlName = reader.GetAttribute("Name");
					if (String.Compare(this.Name, strControlName) == 0)
					{
						//The next element must be 'Text'
						reader.Read();
						if (String.Compare(reader.Name, "Text") == 0)
						{
							break;
						}
					}
				}

				// If the input ends before a match, Text is left unchanged.
				if (reader.Read() == false)
				{
					return;
				}
			}

			// The Text element's content replaces the control's Text.
			this.Text = (reader.ReadElementString());

		}


	}
    #endregion
	
	#endregion organized methods (containers)

	#region Member variables	
	
    #region Member variables unique for OutlookBarControl

    /// <summary>
    /// the control's license
    /// </summary>
    private License m_license = null;

    /// <summary>
    /// Buttons maintained by this outlook bar
    /// </summary>
    private OutlookPageButtonsCollection m_Buttons;

    /// <summary>
    /// panes maintained by this outlook bar
    /// </summary>
    private OutlookBarPanesCollection m_OutlookPanes;

    /// <summary>
    /// Index into m_OutlookPanes, compared against the position counters in AdjustLocations.
    /// </summary>
    private int m_ActivePage;

    /// <summary>
    /// Button height for the classic layout only; Office 2003 buttons use their own ButtonHeight.
    /// </summary>
    private int m_ButtonHeight;

    /// <summary>
    /// Computed by RecalcActivePage and consumed by AdjustLocations.
    /// </summary>
    private int m_ActivePageHeight;

    private bool m_isLook2003;

    /// <summary>
    /// Recomputed on each AdjustLocations pass.
    /// </summary>
    private int m_nHiddenPanes;

    private VisualStyle m_visualStyle;

    private bool m_useGlobalVisualManager;

    #endregion

    #region Member variables for Office 2003 mode

    private int m_CaptionHeight;

	/// <summary>
	/// Rebuilt in each ShowCustomizePopupMenu call; null until the first request.
	/// </summary>
	public ContextMenuStrip m_customizeMenu;

	/// <summary>
	/// Bottom toolbar holding the customize button and one icon per pane.
	/// </summary>
	private OutlookToolBar m_toolbar;

    /// <summary>
    /// Starts at 28 and can only grow through RecalcToolBarHeigt.
    /// </summary>
    private int m_ToolbarHeight;

    private int m_SplitterHeight;

    /// <summary>
    /// Stays all zero until AdjustToolbarLocation runs in the Office 2003 layout; mouse handlers
    /// hit-test against it.
    /// </summary>
    private Rectangle m_rectSplitterArea;
	
    /// <summary>
    /// True only between a left press on the splitter and the next left release.
    /// </summary>
    private bool m_bTrackMode;

    /// <summary>
    /// Number of leading panes shown as stacked buttons; the rest appear as toolbar icons.
    /// </summary>
    private int m_nVisiblePageButtons;

    /// <summary>
    /// Upper bound for the visible count, -1 until AdjustToolbarLocation sets it.
    /// </summary>
    private int m_nMaxVisiblePageButtons;

    #endregion Office 2003 mode

	/// <summary>The parent form</summary>
	private System.Windows.Forms.Form m_parentForm;

    /// <summary>
    /// Caption strip, set by AdjustLocations and used for drawing and invalidation.
    /// </summary>
    private Rectangle m_rectCaption;

    private System.Drawing.Size sizeImage;

    private int nTextMargin;

    /// <summary>
    /// Vertical offset added to the caption position in AdjustLocations.
    /// </summary>
    private int nTopEdgeHeight;

    public ToolStripMenuItem menuItem1;

    public ToolStripMenuItem menuItem2;

    public ToolStripMenuItem menuItem3;

    /// <summary>
    /// Set by OnMenuVisibleChanged and read by ShowCustomizePopupMenu.
    /// </summary>
    public bool m_closeByCustomize;

    /// <summary>
    /// Toggled each time the customize menu is requested.
    /// </summary>
    private static bool s_customizeMenuToggle = true;

    /// <summary>
    /// Command numbers handled by ProcessMenuCommand.
    /// </summary>
    public static int ShowMoreButtonID = 10;

    public static int ShowFewerButtonID = 11;

    public static int ShowNavigationPaneButtonID = 12;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private bool m_RecalcContent;
	#endregion
}
#endregion OutlookBarControl
}
