/*
 * A Toolbar that works as a floating popup menu, unless IsRegularToolbarMode is set, in which case
 * most overrides simply defer to the Toolbar base. TrackPopupMenu lays the bar out with
 * AdjustLayout, hosts it in a PopupMenu frame and calls TakeInput, which makes it
 * CurrentPopupMenu. From then on PreFilterMessage watches application-wide messages and closes the
 * chain of open menus on outside clicks or activation changes. CloseChain and HideChain walk up
 * through TopLevelBar and Parent links to the enclosing PopupMenuBars. Shared static state
 * (m_currentlyOpenedBar, CurrentPopupMenu, Toolbar.m_currentMiniToolbar) ties the open menus
 * together. Three timers drive show-all expansion and scrolling, and an optional embedded control
 * can be resized by dragging a grip.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars.Design;
using FenvaVo.Controls.Shared;
using FenvaVo.Design;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	[ToolboxItem(false)]
    public partial class PopupMenuBar : Toolbar, IMessageFilter
	{
		/// <summary>
		/// Milliseconds the show-all button must stay highlighted before the menu expands. Init
		/// copies it into the timer, so a change only affects bars initialized afterwards.
		/// </summary>
		public static int ShowAllDelay = 2000;
		/// <summary>
		/// Milliseconds between scroll steps while the pointer rests on a scroll arrow. Each tick
		/// moves m_scrollOffset by one item and lays the menu out again.
		/// </summary>
		public static int ScrollDelay = 80;
		public static int SeparatorHeight = 8;

		/// <summary>
		/// Set by OnMouseDown once a press gets past the resize and non-left-button checks. At the
		/// end of OnMouseUp it is one of the two conditions that close the chain.
		/// </summary>
		protected bool m_clickHere;
		protected bool m_hasScroll;
        /// <summary>
        /// Re-entrancy guard for AdjustLayout, which returns at once while it is set. Laying out
        /// items changes their state, and OnButtonPropertyChanged reacts to such changes by calling
        /// AdjustLayout again.
        /// </summary>
        protected bool m_bInAdjustLayout = false;
        /// <summary>
        /// Embedded control set through AddInternalControl. AdjustLayout places it above the items,
        /// and it is the only thing the resize grip resizes.
        /// </summary>
        protected Control m_internalControl = null;
		/// <summary>
		/// Shared across all instances: the bar most recently shown by TrackPopupMenu. The next
		/// TrackPopupMenu closes it first, and Close clears it only when it points to the closing
		/// bar.
		/// </summary>
		protected static PopupMenuBar m_currentlyOpenedBar = null;

		#region attributes
		/// <summary>
		/// Enabled only while the show-all button is highlighted (see
		/// OnShowAllButtonPropertyChanged). Its tick disables it and calls Expand, so it fires at
		/// most once per hover.
		/// </summary>
		protected readonly Timer m_timerShowAll;
		/// <summary>
		/// Enabled while the pointer is inside m_scrollDownArea. AdjustLayout switches it off as
		/// soon as nothing is left to scroll.
		/// </summary>
		protected readonly Timer m_timerScrollDown;
		/// <summary>
		/// Enabled only while the pointer is inside m_scrollUpArea and m_scrollOffset is above
		/// zero. AdjustLayout switches it off when the offset is back at zero.
		/// </summary>
		protected readonly Timer m_timerScrollUp;

		/// <summary>
		/// Screen position of the mouse recorded when TakeInput grabs input.
		/// </summary>
		protected Point m_pointMouseHot;
		/// <summary>
		/// Backs IsRegularToolbarMode. While true, layout, closing, input and most mouse handling
		/// use plain Toolbar behaviour. Init clears it.
		/// </summary>
		protected bool	m_regularToolbar;

        /// <summary>
        /// Not part of ItemCollection. This class lays it out, draws it and hit-tests it itself,
        /// and AdjustLayout hides it whenever IsShowAllCommands reports that nothing is collapsed.
        /// </summary>
        protected readonly ShowAllButton m_showAllButton;
        /// <summary>
        /// Set when a press on the show-all button expanded the menu. The next OnMouseUp then only
        /// clears it and releases capture, so that release is not treated as a click on whatever
        /// item now lies under the pointer.
        /// </summary>
        protected bool m_showAllClicked;

        /// <summary>
        /// Client rectangles of the scroll arrows. Each is Rectangle.Empty when that arrow is not
        /// needed, which also makes its hover test in OnMouseMove always fail.
        /// </summary>
        protected Rectangle m_scrollDownArea;
        protected Rectangle m_scrollUpArea;
        /// <summary>
        /// Counts scroll steps; see the item loop in AdjustLayout for how it maps to hidden items.
        /// It is never negative, because the up-scroll tick clamps it at zero.
        /// </summary>
        protected int m_scrollOffset;

        protected Size m_resizeBoxSize;
        protected PopupMenuResizeType m_resizeType;

		/// <summary>
		/// Client rectangle of the resize grip. AdjustLayout recomputes it and leaves it empty when
		/// PopupResizeType is None. OnMouseDown, SetCursor and OnPaint all read it.
		/// </summary>
		protected Rectangle m_rectResizeArea;
		/// <summary>
		/// True from a left press in the grip until the left button is released. Meanwhile
		/// OnMouseMove resizes instead of highlighting, and PreFilterMessage lets mouse messages
		/// pass untouched.
		/// </summary>
		protected bool m_resizeMode;
		/// <summary>
		/// Screen point that the next resize delta is measured from. OnMouseMove moves it to the
		/// pointer whenever a dimension actually changed, so deltas do not accumulate.
		/// </summary>
		protected Point m_resizeHotPoint;
		/// <summary>
		/// Set by any resize move, so that OnMouseUp rebuilds the frame shadow only when the size
		/// really changed.
		/// </summary>
		protected bool m_resized;

		/// <summary>
		/// Widest item that AdjustLayout has measured. It only ever grows, and OnMouseMove uses it
		/// as the minimum width while resizing.
		/// </summary>
		protected int m_maxMenuItemWidth;

		private bool m_closeMenuBarOnClick;
		private bool m_disposeOnClose;
		private PopupMenuResizeType m_popupResizeType;
		private Size m_minControlSize;
		private bool m_disposeItemsOnClear;
		private int m_minHeight;
		/// <summary>
		/// When set, AdjustLayout gives every item MinWidth as its width and, unless
		/// IgnoreFixedHeight is set, uses MinHeight as the available height.
		/// </summary>
		private bool m_treatMinSizeAsFixedSize;
		private object m_context;
		/// <summary>
		/// Read only by Close. CloseChain and HideChain return early in exclusive context menu mode
		/// regardless of this flag.
		/// </summary>
		private bool m_closeInExclusiveContextMenuMode;
		private bool m_allowKeyboardInput;
		private bool m_ignoreAdjustLayout;
		/// <summary>
		/// Lets TreatMinSizeAsFixedSize fix the width while the height is still computed from the
		/// screen.
		/// </summary>
		private bool m_ignoreFixedHeight;
		#endregion

        #region Events

		/// <summary>
		/// Occurs when the menu is closed.
		/// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Occurs when an item of this popup menu is clicked
        /// </summary>
        public event PopupMenuItemClickEventHandler ItemClick;

		#endregion

		/// <summary>Initializes the class</summary>
		private void Init()
		{
			FenvaVo.Shared.ObjectName.PopupMenuBarName = typeof(PopupMenuBar).Name;

			// Keyboard handling stays active even while a mouse button is held down.
			m_processKeyDownWhenMousePressed = true;

            IgnoreAdjustLayout = false;

			// With DisposeOnClose true, Close leaves Parent attached and then disposes the
			// PopupMenu frame. Setting it false detaches the bar first, so the bar survives for
			// reuse.
			this.DisposeOnClose = true;
			DisposeItemsOnClear = false;
			CloseMenuBarOnClick = false;
			m_processMnemonic = true;
			ShowToolTips = false;
			// Resets the shared open-bar pointer, so initializing any bar forgets the previously
			// tracked open bar without closing it.
			m_currentlyOpenedBar = null;
			m_subMenusWithDelay = true;

			QuickCustomizeMode = false;

			m_bShowDisabledCaptionButtons = false;

			IgnoreFixedHeight = false;
			CloseInExclusiveContextMenuMode = false;
			Context = null;
			MinHeight = 0;
			CanBeClosed = false;
			this.CanAddToManager = false;
			m_regularToolbar = false;

			// Popup menus use a one-pixel border on each side. AdjustLayout adds these borders to
			// the item width.
			LeftBorder = 1;
			RightBorder = 1;
			m_bInAdjustLayout = false;
                            
            // The show-all button belongs to this bar but stays hidden until AdjustLayout decides
            // that some items are collapsed.
            m_showAllButton.ParentCommandBar = this;
            m_showAllButton.Hidden = true;

			// All three timers share OnTimerTick, which tells them apart by sender. The button and
			// timers must already exist here, because Init dereferences them.
			m_timerShowAll.Interval = PopupMenuBar.ShowAllDelay;
			m_timerShowAll.Tick += new EventHandler(OnTimerTick);
            m_showAllButton.PropertyChanged += OnShowAllButtonPropertyChanged;

            this.m_timerScrollDown.Interval = PopupMenuBar.ScrollDelay;
            this.m_timerScrollDown.Tick += new System.EventHandler(this.OnTimerTick);

            this.m_timerScrollUp.Interval = PopupMenuBar.ScrollDelay;
            this.m_timerScrollUp.Tick += new System.EventHandler(this.OnTimerTick);

			m_showAllClicked = false;
			// No scroll arrows exist until the first layout finds that the items overflow.
			this.m_scrollUpArea = Rectangle.Empty;
			this.m_scrollDownArea = Rectangle.Empty;

			this.m_internalControl = null;
		}

        #region Finalization
		/// <summary>
		/// When disposing, m_Dispose runs first, while items, handlers and timers are still alive.
		/// Base disposal, the show-all button and the three timers follow. Each step sits in a
		/// finally block, so a throw from an earlier step does not skip the later ones.
		/// Finalizer-style calls only reach the base.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					m_Dispose();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						try
						{
							((System.IDisposable)(this.m_showAllButton)).Dispose();
						}
						finally
						{
							try
							{
								((System.IDisposable)(this.m_timerScrollUp)).Dispose();
							}
							finally
							{
								try
								{
									((System.IDisposable)(this.m_timerScrollDown)).Dispose();
								}
								finally
								{
									((System.IDisposable)(this.m_timerShowAll)).Dispose();
								}
							}
						}
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Ends an active edit in the captured button, shuts down mini toolbar state, empties the
		/// item collection and clears the shared CurrentPopupMenu pointer if it refers to this bar.
		/// </summary>
		private void m_Dispose()
		{
			if (m_capturedButton is ToolbarFocusableButton)
			{
				((ToolbarFocusableButton)(m_capturedButton)).EndEdit(false);
			}

			if (IsMiniToolbar())
			{
				CloseMiniMenu();
				// Clears the shared mini toolbar flags, so no other code keeps routing to a
				// toolbar that is going away.
				Toolbar.IsMiniToolbarActive = false;
				Toolbar.m_currentMiniToolbar = null;
			}

			if (ItemCollection != null)
			{
                // Timer handlers are removed before the items are touched, so no tick can
                // re-layout a collection that is half cleared. Removing a fresh delegate works
                // because delegates compare by target and method.
                m_timerShowAll.Tick -= new System.EventHandler(this.OnTimerTick);
                this.m_timerScrollDown.Tick -= new System.EventHandler(this.OnTimerTick);
                this.m_timerScrollUp.Tick -= new System.EventHandler(this.OnTimerTick);

                // Events are turned off so that removing and clearing items does not raise change
                // notifications back into this bar.
                ItemCollection.DisableEvents = true;

				// Every item is detached from this bar. Items marked ExplicitDispose are also
				// removed and disposed, and i-- makes sure the element that shifts into slot i is
				// not skipped. Example: with [A(explicit), B], i=0 removes A, B moves to index 0,
				// i becomes -1, and the loop's ++ revisits index 0 for B.
				for (int i = 0; i < ItemCollection.Count; i++)
				{
					ToolbarButton tbutton = (ToolbarButton)ItemCollection[i];
					tbutton.ParentCommandBar = null;
					if (tbutton.ExplicitDispose)
					{
						ItemCollection.Remove(tbutton);
                        if (tbutton != null)
                            tbutton.Dispose();
						i--;
					}
				}

				// The remaining items are disposed by Clear only if DisposeItemsOnClear is set,
				// which Init turns off by default.
				ItemCollection.DisposeElementsOnClear = DisposeItemsOnClear;
				ItemCollection.Clear();
			}

			m_showAllButton.PropertyChanged -= OnShowAllButtonPropertyChanged;

			// Clears the shared pointer only when it refers to this bar, so another menu that is
			// still open is not forgotten.
			if (CurrentPopupMenu == this)
			{
				CurrentPopupMenu = null;
			}
		}
        #endregion Finalization

		#region IMessageFilter Members

		/// <summary>
		/// IMessageFilter hook that sees messages for the whole application before they are
		/// dispatched. Only the bar that is CurrentPopupMenu reacts, so a chain of open submenus
		/// handles each message once. Returning true swallows the message. Most branches close
		/// menus and still return false, so the message reaches its target.
		/// </summary>
		public override bool PreFilterMessage(ref Message m)
		{
			// ignore messages for inactive popup menus
			if (this != CurrentPopupMenu)
			{
				return false;
			}

			switch (m.Msg)
			{
				// Activation changes or a cancel-mode request close the whole chain and any mini
				// toolbar. The message itself is still delivered.
				case 0x0006: //WM_ACTIVATE
				case 0x001c: //WM_ACTIVATEAPP
				case 0x001f: //WM_CANCELMODE
					CloseChain(null, false);
					if (Toolbar.m_currentMiniToolbar != null)
						Toolbar.m_currentMiniToolbar.Close(false);
					return false;
			}

			// Customize Mode
			if (m.Msg > 0x00000400 && _IsCustomizeMode())
			{
				// for popup menus with shortcuts
				if (!GlobalSettings.DesignMode)
				{					
					CloseChain(null, false);
				}

				return false;
			}

			// The main handling runs outside customize mode, or when customize mode is ignored,
			// which TrackPopupMenu sets for menus it opens.
			if (!_IsCustomizeMode() || IgnoreCustomizeMode)
			{
				if (!IsRegularToolbarMode && Visible)
				{
					switch (m.Msg)
					{
						// keyboard messages are processed separately
						case 0x0100: //WM_KEYDOWN
						case 0x0104: //WM_SYSKEYDOWN
							// Key presses go to the base filter while m_currentPopupMenuBar is
							// set. Otherwise ProcessKeyEventArgs handles them here, and its result
							// decides whether the message is swallowed.
							if (m_currentPopupMenuBar != null)
							{
								break;
							}
							return ProcessKeyEventArgs(ref m);

						case 0x0086: //WM_NCACTIVATE
						case 0x00a1: //WM_NCLBUTTONDOWN
						case 0x00a4: //WM_NCRBUTTONDOWN
						{
							// A non-client activation or click closes the chain up to the Toolbar
							// that hosts the clicked window, if it has one. That toolbar is passed
							// as barLast, so it stays open.
							Control control = Control.FromHandle(m.HWnd);
							Toolbar parentToolbar = null;
							if (control != null)
							{
								parentToolbar = control.Parent as Toolbar;
							}
							CloseChain(parentToolbar, false);
							if (Toolbar.m_currentMiniToolbar != null)
								Toolbar.m_currentMiniToolbar.Close(false);
							return false;
						}

						case 0x0021: //WM_MOUSEACTIVATE
						case 0x0201: //WM_LBUTTONDOWN
						case 0x0202: //WM_LBUTTONUP
						case 0x0204: //WM_RBUTTONDOWN
						case 0x0205: //WM_RBUTTONUP
						{
							//When resizing do not move focus
							if (m_resizeMode)
								return false;

							// A press on the mini toolbar shown with this menu is left to the toolbar, so its
							// button runs the command while the menu keeps the input (its keys).
							if (IsMiniToolbarConnectedMenu && Toolbar.m_currentMiniToolbar != null && m.HWnd == Toolbar.m_currentMiniToolbar.Handle)
								return false;

							// disable Right button in active mini toolbar
							if (m.Msg == 0x0204 && Toolbar.IsMiniToolbarActive)
								return false;

							// A right-button release is ignored unless a mini toolbar is active.
							if (m.Msg == 0x0205 && !Toolbar.IsMiniToolbarActive)
								return false;

							ToolbarButton menu = ParentMenuButton;
							if (Parent != null)	
							{
								Rectangle clientRect;
								Point mousePosConverted;
								Point mousePos = Control.MousePosition;
								clientRect = RectangleToScreen(ClientRectangle);
								// Only presses and releases outside this popup's screen rectangle
								// can close it. Clicks inside go on to the base filter.
								if (!clientRect.Contains(mousePos)) // mouse outside this popup menu
								{
									// An outside release only counts when no submenu of this bar
									// is open (CanCloseChain). Outside presses always count.
									if (CanCloseChain() || m.Msg != 0x0202) // left button released or another popup is active
									{
										if ((m.Msg == 0x0201 /*left button down*/) || (m.Msg == 0x0204 /*right button down*/))
										{
											// For an exclusive parent menu button, an outside
											// press closes the whole chain and is swallowed, so it
											// never reaches the window underneath.
											if (menu != null && menu.Exclusive)
											{
												CloseChain(null, false);
												return true;
											}
										}

										// Without a parent menu button there is no ancestor button
										// to test, so the whole chain closes.
										if (menu == null)
										{
											CloseChain(null, false);
											break;
										}

										mousePosConverted = Control.MousePosition;
										mousePosConverted = PointToClient(mousePosConverted);

										bool topLevelButtonOpenedThisBar = false;
										ICommandObject hotButton = null;
										// Finds which ancestor bar, and which of its objects, lies
										// under the pointer. The flag is set when that object is
										// the button that opened the bar directly below it in this
										// chain.
										CommandBar barLast = TopLevelBarAndButtonFromPoint(mousePosConverted, ref hotButton, ref topLevelButtonOpenedThisBar);
										
										// A release over no bar, on a menu opened from a mini
										// toolbar button, closes this chain, the globally tracked
										// open popup and the mini toolbar's chain.
										if (barLast == null &&
											ParentMenuButton != null &&
											m.Msg == 0x0202 &&
											ParentMenuButton.ParentCommandBar != null &&
											ParentMenuButton.ParentCommandBar.IsMiniToolbar())
										{
											CloseChain(null, false);
											if (Toolbar.m_currentOpenedPopupMenu != null)
											{
												Toolbar.m_currentOpenedPopupMenu.CloseChain(null, false);
												if (Toolbar.m_currentMiniToolbar != null)
													Toolbar.m_currentMiniToolbar.CloseChain(null, false);
											}
											break;
										}

										// In smart mode a left release outside never closes the
										// menu; only presses do.
										bool smartMode = (barLast != null) ? barLast.SmartMode : SmartMode;
										if (smartMode && m.Msg == 0x0202 /*left button up*/)
										{
											break;
										}

										// A focusable button (the captured one, or else the parent
										// menu button) that is highlighted or pressed can veto the
										// close through AllowClosePopupWhenHighlighted. The
										// message then passes on unchanged.
										ToolbarFocusableButton focusable = m_capturedButton as ToolbarFocusableButton;
										if (focusable == null)
										{
											focusable = menu as ToolbarFocusableButton;
										}

										if (focusable != null &&
											(focusable.Highlighted || focusable.Pressed) &&
											!focusable.AllowClosePopupWhenHighlighted())
										{
											return false;
										}

										// The menu closes unless the pointer is over the very
										// button that opened it, in which case that button handles
										// the click. A right press on such a button in a
										// smart-mode bar closes it anyway.
										if (!topLevelButtonOpenedThisBar ||
											(barLast != null && barLast.SmartMode && m.Msg == 0x0204))
										{
											if (Toolbar.m_currentMiniToolbar != null && 
												!this.IsMiniToolbarConnectedMenu)
											{
												//don't close original toolbar
												Close(false);
											}
											else
											{
												// Closes up to the bar under the pointer and keeps
												// that bar open. With barLast null the whole chain
												// closes.
												CloseChain(barLast, false);
												if (Toolbar.m_currentMiniToolbar != null)
													Toolbar.m_currentMiniToolbar.Close(false);
											}
										}
									}
								}
							}
							break;
						}
					}
				}
			}

			// Messages not settled above are passed to the base filter.
			return base.PreFilterMessage(ref m);
		}
			
		#endregion

        #region WndProc Forward
        /// <summary>
        /// PopupMenuBar main Window processing procedure - overrided for WndProc Forward implementation
        /// </summary>
        /// <param name="m">IN/OUT Message</param>
        protected override void WndProc(ref Message m)
        {
            // In popup mode, mouse releases and left double-clicks are turned into OnMouseUp and
            // OnMouseDoubleClick right here and never reach base.WndProc.
            try
            {
                if (!IsRegularToolbarMode)
                {
                    switch (m.Msg)
                    {
                        case (int)Win32.WparamMsg.WM_LBUTTONUP:
                        case (int)Win32.WparamMsg.WM_RBUTTONUP:
                            // BlockNextMouseEvent swallows exactly one release and then resets
                            // itself.
                            if (BlockNextMouseEvent)
                            {
                                BlockNextMouseEvent = false;
                            }
                            else
                            {
                                // lParam carries x in its low 16 bits and y in its high 16 bits.
                                // The Int16 casts keep negative coordinates. Example: lParam
                                // 0xFFFB000A gives x = 10, y = -5.
                                MouseButtons b = (m.Msg == ((int)Win32.WparamMsg.WM_LBUTTONUP)) ? 
                                    (MouseButtons.Left) : ( MouseButtons.Right);

                                MouseEventArgs ev = new MouseEventArgs(b, 1, (Int16)m.LParam.ToInt32(), (Int16)(m.LParam.ToInt32() >> 16), 0);
                                this.OnMouseUp(ev);
                            }
                            return;

                        case (int)Win32.WparamMsg.WM_LBUTTONDBLCLK:
                            {
                                // Only the left double-click message reaches this case, so the
                                // button is always Left.
                                MouseButtons b = (m.Msg == ((int)Win32.WparamMsg.WM_LBUTTONDBLCLK)) ? 
                                    (MouseButtons.Left) : ( MouseButtons.Right);

                                MouseEventArgs ev = new MouseEventArgs(b, 1, (Int16)m.LParam.ToInt32(), (Int16)(m.LParam.ToInt32() >> 16), 0);
                                this.OnMouseDoubleClick(ev);
                            }
                            return;
                    }
                }

                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                // Any exception thrown while handling a message is shown in a message box instead
                // of propagating out of the window procedure.
                MessageBox.Show(ex.Message, "Exception");
            }
        }
        #endregion

        #region Closing

		/// <summary>
		/// Does nothing in exclusive context menu mode unless CloseInExclusiveContextMenuMode is
		/// set. Otherwise the order is: hide the bar and its frame, release capture, restore the
		/// top-level bar's state and CurrentPopupMenu, save items in customize mode, call
		/// base.Close, raise Closed, and finally detach the bar or dispose the frame.
		/// </summary>
		public override void Close(bool setCaptureToTopLevelBar)
		{
			if (!CommandPanel.ExclusiveContextMenuMode || this.CloseInExclusiveContextMenuMode)
			{
                // In regular toolbar mode only the base close runs, and none of the popup
                // bookkeeping below.
                if (IsRegularToolbarMode)
                {
                    base.Close(setCaptureToTopLevelBar);
                    return;
                }

				// Resets the menu bar's Alt press counter.
				MenuBar.AltPressCount = 0;

				// hide all
				Hide();
                // The Parent is normally the PopupMenu frame made by TrackPopupMenu, so it is
                // hidden too. A frame that is already being disposed is left alone.
                if (Parent != null &&
                    !Parent.Disposing &&
                    !Parent.IsDisposed)
                {
				    Parent.Hide();
                }
       
				Capture = false;

				if (TopLevelBar != null)
				{
					// let menubar be in capture mode, if something was recently captured
					if (!setCaptureToTopLevelBar)
					{
						TopLevelBar.ClearCaptureState();
						
						if (TopLevelBar is Toolbar && !_IsCustomizeMode())
							((Toolbar)TopLevelBar).ChangeHighlightedButton(null);
					}

					// Finds the nearest PopupMenuBar above this one. It starts at TopLevelBar and
					// climbs Parent links, going through VisibleContainer for component-mode bars.
					// That bar becomes CurrentPopupMenu, so a parent menu resumes receiving
					// filtered messages when its submenu closes. The result is null when no popup
					// lies above.
					Type type = typeof(PopupMenuBar);
					CommandBar barRoot = TopLevelBar;

					if (!type.IsInstanceOfType(barRoot))
					{
						barRoot = barRoot.Parent as CommandBar;
						if (barRoot != null)
						{
							// search for the parent PopupMenuBar
							while (barRoot != null)
							{
								if (barRoot.IsComponentMode)
								{
									barRoot = barRoot.VisibleContainer as CommandBar;
								}
								if (barRoot == null || type.IsInstanceOfType(barRoot))
								{
									break;
								}

								barRoot = barRoot.Parent as CommandBar;
							}
						}
					}

					CurrentPopupMenu = barRoot as PopupMenuBar; 
				}

				// In customize mode SaveState copies the current items back into the parent menu
				// button, so edits made in the open menu are kept.
				if (_IsCustomizeMode() || Toolbar.IsAltCustomization()) 
				{
					if (this.Parent != null && !GlobalSettings.DesignMode)
					{
						// copy rest of buttons to ParentButton
						SaveState();
					}
				}

				// The base close runs before the Closed event is raised.
				base.Close(setCaptureToTopLevelBar);

				// raise Closed event
				OnClosed(new EventArgs());

				// if the Toolbar isn't disposed on Close
				if (!DisposeOnClose)
				{
					// free the control
					Parent = null;

					// After detaching, a top-level bar that is not a popup menu, when it is a
					// Toolbar, clears its popup menu state.
					if (!(TopLevelBar is PopupMenuBar))
					{
						Toolbar tl = TopLevelBar as Toolbar;
						if (tl != null)
						{
							tl.ClearPopupMenuState();
						}
					}
				}

				// With DisposeOnClose set, Parent is still attached, so the frame is disposed
				// here. As in any WinForms control, disposing the frame also disposes its child
				// controls, this bar included.
				if (Parent != null &&
                    !Parent.Disposing &&
                    !Parent.IsDisposed)
			    {
                    Control par = Parent;
                    if (par != null)
                        par.Dispose();
                }

				// Clears the shared open-bar pointer only if it refers to this bar.
				if (m_currentlyOpenedBar == this)
				{
					m_currentlyOpenedBar = null;
				}
			}
		}

		/// <summary>
		/// Closes this bar and each enclosing PopupMenuBar, stopping before barLast. Example: with
		/// menu bar &gt; popup A &gt; popup B, calling B.CloseChain(A) closes only B, while
		/// B.CloseChain(null) closes B and A and stops when no popup is left above. Finally
		/// CurrentPopupMenu becomes barLast when it is a popup, and null otherwise.
		/// </summary>
		public override void CloseChain(CommandBar barLast, bool setCaptureToTopLevelBar)
		{
			// In exclusive context menu mode this is a no-op, even for bars whose
			// CloseInExclusiveContextMenuMode is set.
			if (CommandPanel.ExclusiveContextMenuMode)
				return;

			// A component-mode barLast is replaced by its VisibleContainer before the comparisons
			// below.
			if (barLast != null && barLast.IsComponentMode)
			{
				barLast = barLast.VisibleContainer as CommandBar;
			}

            if (IsRegularToolbarMode)
            {
                base.CloseChain(barLast, setCaptureToTopLevelBar);
                return;
            }
    
			EnableSubMenuTimer(false);

			Type type = typeof(PopupMenuBar);

			CommandBar bar = this;

			// The next bar is read from TopLevelBar before Close runs, since Close can detach or
			// dispose the current bar.
			while (bar != barLast && bar != null)
			{
				// save reference to parent popup menu
				CommandBar prevBar = bar;

				// move to the parent popup menu
				bar = bar.TopLevelBar;

				// close the first bar
				prevBar.Close(setCaptureToTopLevelBar);							

				if (bar == null)
				{
					break;
				}

				// search the PopupMenuBar
				if (!type.IsInstanceOfType(bar))
				{
					bar = bar.Parent as CommandBar;
					if (bar == null)
					{
						break;
					}

					while (!type.IsInstanceOfType(bar))
					{
						bar = bar.Parent as CommandBar;
						if (bar == null)
						{
							break;
						}
					}
						
					if (bar == null)
					{
						break;
					}

					// the PopupMenuBar is found
				}
	
				// Also stops when the climb lands exactly on barLast, which stays open.
				if (bar == barLast)
					break;	
			}

			CurrentPopupMenu = barLast as PopupMenuBar;
		}

		/// <summary>
		/// Walks the same chain as CloseChain but only releases capture and hides each bar. It does
		/// not call Close, raise Closed, dispose anything or change CurrentPopupMenu. OnMouseUp
		/// uses it to make menus vanish before a command runs, and closes them properly afterwards.
		/// </summary>
		public override void HideChain(CommandBar barLast)
		{
			if (CommandPanel.ExclusiveContextMenuMode)
				return;

            if (IsRegularToolbarMode)
            {
                base.HideChain(barLast);
                return;
            }

			EnableSubMenuTimer(false);

			Type type = typeof(PopupMenuBar);

			CommandBar bar = this;

			while (bar != barLast && bar != null)
			{
				CommandBar prevBar = bar;
				bar = bar.TopLevelBar;
				prevBar.Capture = false;		// release capture from all recently captured PopupMenus
				prevBar.Visible = false;		// hide all PopupMenus

				if (bar != null)			
				{
					if (!type.IsInstanceOfType(bar))
					{
						bar = bar.Parent as CommandBar;
						if (bar == null)
						{
							break;
						}

						while (!type.IsInstanceOfType(bar))
						{
							bar = bar.Parent as CommandBar;
							if (bar == null)
							{
								break;
							}
						}
						if (bar == null)
						{
							break;
						}
					}
				}

				if (bar == barLast)
					return;	
			}
		}

		#endregion Closing
		
		public bool CloseMenuBarOnClick
		{
			get { return m_closeMenuBarOnClick; }
			set { m_closeMenuBarOnClick = value; }
		}

		public bool DisposeOnClose
		{
			get { return m_disposeOnClose; }
			set { m_disposeOnClose = value; }
		}

		/// <summary>
		/// A popup menu is never dockable, and setting the value is ignored. Only regular toolbar
		/// mode forwards both to the base.
		/// </summary>
		public override bool CanBeDocked
		{
			get
			{
				if (IsRegularToolbarMode)
				{
					return base.CanBeDocked;
				}
				return false;
			}
			set 
			{ 
				if (IsRegularToolbarMode)
				{
					base.CanBeDocked = value;
				}
			}
		}

		[Browsable(false)]
		public PopupMenuResizeType PopupResizeType
		{
			get { return m_popupResizeType; }
		}

		[Browsable(false)]
		public Size MinControlSize
		{
			get { return m_minControlSize; }
			set { m_minControlSize = value; }
		}

		[Browsable(false)]
		public override bool IsRegularToolbarMode
		{
			get { return m_regularToolbar; }
		}

		public bool DisposeItemsOnClear
		{
			get { return m_disposeItemsOnClear; }
			set { m_disposeItemsOnClear = value; }
		}

		/// <summary>
		/// Popup items stack vertically. Only regular toolbar mode, or an empty bar in customize
		/// mode, counts as horizontal.
		/// </summary>
		[Browsable(false)]
		public override bool IsHorizontal
		{
			get
			{
                if (IsRegularToolbarMode)
                {
                    return true;
                }
				else if (IsCustomizeMode() && ItemCollection.Count == 0)
					return true;
				else
				{
					return false;
				}
			}
		}
		
		[Browsable(false)]
		public bool HasScroll
		{
			get { return m_hasScroll; }
			set { }
		}

		[Browsable(false)]
		public override bool IgnoreLargeIconsMode
		{
			// Popup menus always ignore the large-icons setting.
			get { return true; }
		}

		public int MinHeight
		{
			get { return m_minHeight; }
			set { m_minHeight = value; }
		}

		public bool TreatMinSizeAsFixedSize
		{
			get { return m_treatMinSizeAsFixedSize; }
			set { m_treatMinSizeAsFixedSize = value; }
		}

		/// <summary>
		/// True only when the menu was opened from a button showing text, and the visual manager
		/// connects popups to their parent button for this orientation and smart-mode setting.
		/// </summary>
		public override bool ConnectMenuToParent
		{
			get 
			{
				if (ParentMenuButton == null)
				{
					return false;
				}

                bool barIsHorizontal = TopLevelBar == null ? false : TopLevelBar.IsHorizontal;

				bool b = VisualManager.GetInstance().IsConnectPopupMenuBarToParentButton(
                    barIsHorizontal,
					SmartMode);

				if ((ParentMenuButton.ButtonMode == ToolBarButtonMode.ImageAndText ||
					ParentMenuButton.ButtonMode == ToolBarButtonMode.TextOnly) &&
					b) 
					return true;
					
				return false;
			}
		}

		#region NClip 3.0.1.0 
		#pragma warning disable 1591
		/// <summary>
		/// Converts the opening button's bounds from its own bar's client coordinates, through
		/// screen coordinates, into this bar's client coordinates. It is empty when there is no
		/// button or no owning bar.
		/// </summary>
		protected override Rectangle RectParentMenuButton
		{
			get 
			{
				ToolbarMenuButton Button = ParentMenuButton;
				if (Button == null)
				{
					return Rectangle.Empty;
				}

				CommandBar bar = Button.ParentCommandBar;
				if (bar == null)
				{
					return Rectangle.Empty;
				}

				Rectangle r = Button.Bounds;
				r = bar.RectangleToScreen(r);
				r = RectangleToClient(r);

				return r;
			}
		}
		#pragma warning restore 1591
		#endregion
        
		[Browsable(false)]
		public virtual Object Context
		{
			get { return m_context; }
			set { m_context = value; }
		}

		/// <summary>
		/// Get or sets if this menubar will be closed, when CommandPanel.ExclusiveContextMenuMode is active.
		/// True - this PopupMenuBar will be closed
		/// False, default - it will not be closed
		/// </summary>
		[Browsable(false)]
		public bool CloseInExclusiveContextMenuMode
		{
			get { return m_closeInExclusiveContextMenuMode; }
			set { m_closeInExclusiveContextMenuMode = value; }
		}

		/// <summary>
		/// Gets or sets if unprocessed keys are left to other handlers
		/// </summary>
		public bool AllowKeyboardInput
		{
			get { return m_allowKeyboardInput; }
			set { m_allowKeyboardInput = value; }
		}

		/// <summary>
		/// Gets or sets if AdjustLayout is skipped
		/// </summary>
		public bool IgnoreAdjustLayout
		{
			get { return m_ignoreAdjustLayout; }
			set { m_ignoreAdjustLayout = value; }
		}

		/// <summary>
		/// Gets or sets if the fixed height is ignored when the layout is adjusted
		/// </summary>
		[Browsable(false)]
		public bool IgnoreFixedHeight
		{
			get { return m_ignoreFixedHeight; }
			set { m_ignoreFixedHeight = value; }
		}

		/// <summary>
		/// Open PopupMenu, gets input
		/// </summary>
		public override void TakeInput()
		{
			// In popup mode, and outside customize mode, takes capture away from the top-level
			// bar, records the pointer, captures the button under it and becomes CurrentPopupMenu,
			// which makes PreFilterMessage start reacting. In customize mode nothing happens, not
			// even the base call.
			if (IsRegularToolbarMode)
			{
				base.TakeInput();
			}
			else
			{
				if (!_IsCustomizeMode())
				{
					if (TopLevelBar != null)
					{
						TopLevelBar.Capture = false;
					}

					// Take input here
					m_capturedHere = true;
					m_pointMouseHot = Control.MousePosition;

					m_startTrackFromRegularButton = false;
					Point point = Control.MousePosition;
					Point p = PointToClient(point);
					m_capturedButton = ButtonFromPoint(p);
					CurrentPopupMenu = this;

					base.TakeInput();
				}
			}
		}

		/// <summary>
		/// Simulates MouseMove message (used for Auto hide functionality)
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		public void SimulateMouseMove(MouseEventArgs e)
		{
			OnMouseMove(e);
		}

		#region Finders
		/// <summary>
		/// Find the Menu Bar or CommandBar parent of this PopupMenuBar
		/// </summary>
		public Toolbar FindMenuBar()
		{
			// Walks up TopLevelBar links to the first bar that has no TopLevelBar and is not a
			// popup menu. It returns null if the walk ends at a popup or reaches a bar that is not
			// a Toolbar.
			Toolbar parent = this;

			while (parent != null)
			{
				if (parent.TopLevelBar == null && !(parent is PopupMenuBar))
				{
					return parent;
				}
				parent = parent.TopLevelBar as Toolbar;
			}

			return null;
		}

		/// <summary>
		/// Find the Customize Bar that 'owns' this PopupMenuBar (if exists).
		/// </summary>
		public CustomizeMenuBar FindCustomizeBar()
		{
			// Returns the first CustomizeMenuBar in the TopLevelBar chain that itself has a
			// TopLevelBar, or null.
			Toolbar parent = this;

			while (parent != null)
			{
				if ((parent.TopLevelBar != null) && (parent is CustomizeMenuBar))
				{
					return parent as CustomizeMenuBar;
				}
				parent = parent.TopLevelBar as Toolbar;
			}

			return null;
		}
		#endregion

		#region New VisualManager
		/// <summary>
		/// Adjust sizes and positions of all items.
		/// </summary>
		public override void AdjustLayout()
		{
			// Skipped while a layout is already running or IgnoreAdjustLayout is set. Regular
			// toolbar mode uses the base layout.
			if (m_bInAdjustLayout || IgnoreAdjustLayout)
			{
				return;
			}

            if (IsRegularToolbarMode)
            {
                base.AdjustLayout();
                return;
            }
		
			bool needResize;

			m_rectResizeArea = Rectangle.Empty;

			// The default width is 50. A text-bearing parent button raises it to the button width
			// plus 10; for example, an 80-pixel button gives 90.
			int newMenuSize = 50;
			if (this.ParentMenuButton != null)
				if (this.ParentMenuButton.ButtonMode == ToolBarButtonMode.ImageAndText ||
					this.ParentMenuButton.ButtonMode == ToolBarButtonMode.TextOnly)
				{
					Rectangle r = this.RectParentMenuButton;
					newMenuSize = r.Width + 10;
				}

			int resizeArea;
			resizeArea = GetResizeAreaHeight();

			// needResize means a grip is shown at all. needResize1 marks the top-edge types (LT,
			// RT), which put the grip above the content.
			needResize = (PopupResizeType != PopupMenuResizeType.None);
			bool needResize1 = (PopupResizeType == PopupMenuResizeType.ResizeLT) ||
				(PopupResizeType == PopupMenuResizeType.ResizeRT);

			Control internalControl = this.m_internalControl;

			Rectangle rect = new Rectangle();

			// The embedded control goes to the top-left inside the border, pushed down by the grip
			// height when the grip is at the top. rect keeps its bounds so the items can start
			// below it.
			if (internalControl != null)
			{
				rect = internalControl.Bounds;
				if (needResize1 && needResize)
				{
					internalControl.Location = new Point(this.LeftBorder ,this.TopBorder + resizeArea);
				}
				else
				{
					internalControl.Location = new Point(this.LeftBorder ,this.TopBorder);
				}
				rect.Location = internalControl.Location;
			}

			// With items, the menu is laid out item by item. Without items, the else branch sizes
			// the menu around the embedded control alone.
			if (this.ItemCollection != null && this.ItemCollection.Count != 0)
			{

			//Screen rect
			Rectangle screenBounds = GlobalUtils.GetScreenBounds(GlobalUtils.GetScreenRect(this));

			// The available height starts as the height of the screen that contains the bar.
			int workHeight = screenBounds.Height;

			// Under a horizontal, text-bearing parent button (and not while resizing), the
			// available height becomes the larger of the space below and above the button.
			// Example: screen 1080, button top 300 and height 20 gives max(1080-300-20-1, 299) =
			// 759.
			if (ParentMenuButton != null && ParentMenuButton.ParentCommandBar != null &&
				((ToolbarButton)ParentMenuButton).IsHorizontal && ParentMenuButton.ButtonMode != ToolBarButtonMode.Image && ParentMenuButton.ButtonMode != ToolBarButtonMode.Text && !m_resizeMode)
			{
				if (ParentMenuButton.ParentCommandBar.VisibleContainer != null) 
				{
					Point point = this.ParentMenuButton.Bounds.Location;
					Point pointScreen = ParentMenuButton.ParentCommandBar.VisibleContainer.PointToScreen(point);
					workHeight = Math.Max(workHeight - pointScreen.Y - this.ParentMenuButton.Bounds.Height - 1, pointScreen.Y - 1);
				}
			} 
			else if (TreatMinSizeAsFixedSize && !IgnoreFixedHeight) 
			{
				workHeight = MinHeight;
			}

			// Collection events stay disabled until the items are placed, so resizing items does
			// not start a nested layout.
			m_bInAdjustLayout = true;
			ItemCollection.DisableEvents = true;

			CommandObjectParams objectParams = new CommandObjectParams(false, 
                false,
				VisualManager.GetInstance().VisualData.GetTextHeight());
			Size buttonSize = GlobalVisualSettings.GetMenuButtonSize(objectParams);

			// Fix the minimum size of the command bar.
			buttonSize.Height = Math.Max(buttonSize.Height, VisualManager.GetInstance().VisualData.GetTextHeight(true));

			// Besides refreshing command state, this unhides every item, so the visibility rules
			// below start from a clean slate.
			RaiseUpdateCommandUI();

			// The show-all button is shown only when some items are collapsed (IsShowAllCommands
			// false). Its height is then reserved at the bottom.
			m_showAllButton.Hidden = IsShowAllCommands();

			Size showAllButtonSize = m_showAllButton.OnCalculateSize(buttonSize);
			int showAllButtonHeight = (m_showAllButton.Hidden) ? 0 : showAllButtonSize.Height;
			if (TreatMinSizeAsFixedSize)
			{
				buttonSize.Width = MinWidth;
			}

			Size scrollButtonSize = GlobalVisualSettings.GetMenuButtonSize(objectParams);

			// Height reserved for the down-scroll arrow. It is set back to zero later if no
			// scrolling is needed.
			int dynamicSize = scrollButtonSize.Height;

			int yTop;
			if (internalControl != null)
				yTop = rect.Bottom;
			else
				yTop = TopBorder;

			int y = yTop;
			int x = LeftBorder;

			int xMenuSize = Math.Max(newMenuSize, rect.Width);

			bool needScroll = false;

			int usedHeight = 0;

			// if we need scroll, move all new items down to show arrow up
			if (m_scrollOffset > 0) 
			{
				// When scrolled, the first item starts one button height lower, leaving room for
				// the up arrow.
				y = buttonSize.Height + yTop;
				usedHeight = buttonSize.Height;
			}

			if (TreatMinSizeAsFixedSize)
			{
				xMenuSize = MinWidth;
			}

			// Counts only items that pass the collapse filter, so scrolling skips shown items and
			// not collapsed ones.
			int buttonCount = 0;

			if (ItemCollection.Count > 0)
			{
				for (int i = 0; i < ItemCollection.Count; i++)
				{
					ToolbarButton tbutton = (ToolbarButton)ItemCollection[i];

					if (tbutton.Visible == false)
					{
						continue;
					}

					// hide separators NOT in design mode
					if ((!GlobalSettings.DesignMode) && tbutton.IsSeparator)
					{ 
						// Outside design mode a separator is shown only between two visible
						// non-separators, so leading, trailing and doubled separators disappear.
						// The exception is a first-position separator under an embedded control in
						// smart mode: it keeps its current state.
						ToolbarButton prevVisibleButton = FindLastVisibleButton(i - 1, true) as ToolbarButton,
							nextVisibleButton = FindNextVisibleButton(i + 1, true) as ToolbarButton;

						if (prevVisibleButton != null && !prevVisibleButton.IsSeparator &&
							nextVisibleButton != null && !nextVisibleButton.IsSeparator)
						{
							tbutton.Hidden = false;
						}
						else if (!((i == 0) && m_internalControl != null && this.SmartMode))
						{
							tbutton.Hidden = true;
							continue;
						}
					}

					// An item is hidden when MRU is off or it is rarely used, unless
					// ShowAllCommands or customize mode is on. With MRU off this hides every item
					// unless ShowAllCommands is true; TrackPopupMenu sets ShowAllCommands to
					// !UseMRUCommands to cover that.
					if ((!MenuBar.UseMRUCommands || tbutton.RarelyUsed) &&
						!ShowAllCommands && !CommandBar.IsCustomizeMode()) 
					{
						tbutton.Hidden = true;
					}
					else
					{
						++buttonCount;
						// Items counted before m_scrollOffset are hidden. Offset n hides the first
						// n-1 counted items. Example: offset 3 hides counted items 1 and 2; offset
						// 1 hides none but still reserves the up-arrow row.
						if (buttonCount < this.m_scrollOffset)
						{
							tbutton.Hidden = true;
							continue;
						}

						// Every item is measured against the same base size. In fixed-size mode
						// the width is forced to MinWidth.
						Size butSize = tbutton.OnCalculateSize(buttonSize);
						if (TreatMinSizeAsFixedSize)
						{
							butSize.Width = MinWidth;
						}

						Point butPt = new Point(x, y);
						tbutton.SetRectangle(butPt, butSize);

						y += butSize.Height;
						usedHeight += butSize.Height;

						// Outside smart mode, non-separator items get a one-pixel gap below them.
						if (!tbutton.IsSeparator &&
                            !this.SmartMode)
						{
							++y;
							++usedHeight;
						}

						if (!TreatMinSizeAsFixedSize)
						{
							// The menu width follows the widest item and never drops below
							// MinWidth.
							xMenuSize = Math.Max(MinWidth, Math.Max(butSize.Width ,xMenuSize));
						}

						m_maxMenuItemWidth = Math.Max(m_maxMenuItemWidth, butSize.Width);
					}

					// hide what is over | we need scroll
					if (y > ((workHeight - dynamicSize - showAllButtonHeight)))
					{
						tbutton.Hidden = true;
						needScroll = true;
					}
				}
			}

			// Smart mode adds one pixel at the bottom and draws a first-position separator under
			// an embedded control as a large-icons delimiter.
			if (this.SmartMode)
			{
				++y;
				++usedHeight;
				if (this.ItemCollection.Count > 0 && m_internalControl != null)
				{
					ToolbarButton separatorCheckButton = (ToolbarButton)ItemCollection[0];
					if (separatorCheckButton.IsSeparator)
					{
						separatorCheckButton.LargeIconsDelimiterMode = true;
					}
				}
			}

			// In design mode a DesignCloseButton must be present. An existing one is stretched to
			// the menu width; otherwise one is inserted at index 0 and its height added. In both
			// cases it keeps its previous position.
			if (GlobalSettings.DesignMode)
			{
				bool bresult = false; 
				for (int i = 0; i < ItemCollection.Count; i++)
				{
					if (((ToolbarButton)ItemCollection[i]).GetType().Equals(typeof(DesignCloseButton)))
					{
						bresult = true;				
						Size newSize = ((ToolbarButton)ItemCollection[i]).OnCalculateSize(buttonSize);
						newSize.Width = xMenuSize;
						Rectangle rr = ((ToolbarButton)ItemCollection[i]).Bounds;
						Point newPoint = new Point(rr.X, rr.Y);
			
						((ToolbarButton)ItemCollection[i]).SetRectangle(newPoint, newSize);
					}
				}
	
				if (!bresult)
				{
					//add Close button
					DesignCloseButton button = new DesignCloseButton();
					ItemCollection.Insert(0, button);
					Size newSize = button.OnCalculateSize(buttonSize);
					newSize.Width = xMenuSize;
					Rectangle rr = button.Bounds;
					Point newPoint = new Point(rr.X, rr.Y);
					button.SetRectangle(newPoint, newSize);

					y += newSize.Height;
					usedHeight += newSize.Height;
				}
	
			}

			// Every item gets the common menu width, so highlights span the whole menu.
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				((ToolbarButton)ItemCollection[i]).Width = xMenuSize;
			}

			if (needScroll)
			{
				// The down arrow sits at the bottom of the available height, just above the
				// show-all button.
				y = workHeight - dynamicSize - showAllButtonHeight;
				m_scrollDownArea = new Rectangle(this.LeftBorder, y, xMenuSize, buttonSize.Height);
				
			} 
			else 
			{
				// Without overflow, the down area and its timer are cleared and the arrow row is
				// not counted in the height.
				m_scrollDownArea = Rectangle.Empty;
				m_timerScrollDown.Enabled = false;
				dynamicSize = 0;
			}

			if (m_scrollOffset > 0) 
			{
				// The up arrow sits at the top border, over the row reserved when the offset is
				// above zero.
				m_scrollUpArea = new Rectangle(this.LeftBorder, this.TopBorder, xMenuSize, buttonSize.Height);
			}
			else 
			{
				m_scrollUpArea = Rectangle.Empty;
				m_timerScrollUp.Enabled = false;
			}

			// height covers everything down to the last item plus the arrow, show-all and bottom
			// border, minus one. Example: y=200, no arrow, no show-all, border 1 gives 200.
			// usedHeight counts the same rows, excluding the embedded control.
			int height = showAllButtonHeight + (BottomBorder + (dynamicSize + y)) - 1;
			usedHeight = BottomBorder + (dynamicSize + showAllButtonHeight + usedHeight) - 1;

			if (needResize) 
			{
				if (needResize1) //resize from top
				{
					// A top grip sits at the top border, where the embedded control was already
					// pushed down.
					m_rectResizeArea = new Rectangle(this.LeftBorder, this.TopBorder, xMenuSize, resizeArea);
				}
				else
				{
					// A bottom grip starts right at the end of the content, and the grip height is
					// added to the total.
					m_rectResizeArea = new Rectangle(this.LeftBorder, height - 1, xMenuSize, resizeArea);

					height = resizeArea + height;
					usedHeight = resizeArea + usedHeight;
				}
			}

			Width = RightBorder + (xMenuSize + LeftBorder);
			// The height never drops below MinHeight.
			Height = Math.Max(MinHeight, height);
			Control internalCtrl = m_internalControl;
			if (internalCtrl != null)
			{
				// The embedded control follows the menu width, except during a drag, when the user
				// sets its size.
				if (internalCtrl.Width != xMenuSize && !m_resizeMode)
				{
					m_internalControl.Width = xMenuSize;
				}
			}

			if (!m_showAllButton.Hidden) 
			{
				// The show-all button is placed below the down arrow, if one exists.
				Rectangle rect3 = new Rectangle(this.LeftBorder, dynamicSize + y, xMenuSize, showAllButtonSize.Height);
				m_showAllButton.SetRectangle(rect3);

                usedHeight = dynamicSize + usedHeight;
            }

			ItemCollection.DisableEvents = false;
			// AdjustParentLocation is a no-op here, but is skipped in design mode.
			if(!GlobalSettings.DesignMode)
				AdjustParentLocation();
			m_bInAdjustLayout = false;

			Control internalControl2 = m_internalControl;
			// If the embedded control plus the item rows would exceed the available height, the
			// control is shrunk to fit. Example: available 600, used 150, control 500 gives a
			// control height of 450.
			if ((internalControl2 != null) && ((internalControl2.Height + usedHeight) > workHeight))
			{
				Size oldSize = m_internalControl.Size;
				oldSize.Height = workHeight - usedHeight;
				m_internalControl.Size = oldSize;
			}
			}
			else
			{

			// Without items, the menu wraps the embedded control plus borders, plus the grip when
			// shown, and is at least MinWidth wide.
			if (m_internalControl != null) 
			{
				int ww = RightBorder + LeftBorder;
				rect.Width = rect.Width + ww;

				int hh = BottomBorder + TopBorder;
				rect.Height = rect.Height + hh;

				if (needResize) 
				{
					rect.Height = rect.Height + resizeArea;
				}
				rect.Width = Math.Max(rect.Width, MinWidth);

				Size newSize = rect.Size;
				Size = newSize;
									
				if (needResize) 
				{
					if (needResize1)
					{
						m_rectResizeArea = new Rectangle(this.LeftBorder, TopBorder, rect.Width, resizeArea);
					} else 
					{
						// A bottom grip ends one pixel plus the bottom border above the menu
						// bottom. Example: bottom 200, grip 11, border 1 puts the grip top at 187.
						// Its width then loses both side borders.
						int vvv = -1 - resizeArea - this.BottomBorder;

						m_rectResizeArea = new Rectangle(this.LeftBorder, rect.Bottom + vvv, rect.Width, resizeArea);
					}

					int val1 = (int)(m_rectResizeArea.Width - this.LeftBorder);
					m_rectResizeArea.Width =  val1 - this.RightBorder;					
				}
			} 
			else 
			{
				// With neither items nor an embedded control, the menu is the default width by 25
				// pixels.
				Width = newMenuSize;
				Height = 25;
			}

			m_bInAdjustLayout = false;
			}
		}
		#endregion

		#region protected virtual methods
		/// <summary>
		/// Find the menu button of the parent toolbar that opened this PopupMenuBar
		/// </summary>
		/// <returns>
		///		A valid ToolbarMenuButton if successful, otherwise a null value.
		/// </returns>
		public ToolbarMenuButton FindParentMenuButton()
		{
			// Scans the top-level bar's items for a menu button whose PopupMenuBar is this bar,
			// and returns the first match. It returns null when there is no top-level Toolbar or
			// no such button.
			Toolbar parent = TopLevelBar as Toolbar;
			if (parent == null)
			{
				return null;
			}

			ToolbarButtonCollection buttons = (ToolbarButtonCollection)parent.ItemCollection;
			for (int i = 0; i < buttons.Count; i++)
			{
				ToolbarMenuButton menuButton = buttons[i] as ToolbarMenuButton;
				if (menuButton != null)
				{
					if (menuButton.PopupMenuBar == this)
					{
						return menuButton;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Shows this bar at a screen location. It first closes previously opened menus and lets
		/// the manager cancel, then lays the bar out, builds a hidden PopupMenu frame of the same
		/// size, moves the bar into it and keeps the frame inside the working area. Only then does
		/// it show the frame and take input. It returns false only when the manager cancels. parent
		/// must not be null, because its TopLevelControl becomes the frame's parent.
		/// </summary>
		public bool TrackPopupMenu(System.Drawing.Point location, System.Windows.Forms.Control parent, CommandBarManager manager)
		{
			if (m_currentlyOpenedBar != null)
			{
				m_currentlyOpenedBar.Close(false);
			}

			if (CurrentPopupMenu != null)
			{
				CurrentPopupMenu.CloseChain(null, false);
			}

			// Makes every item point back to this bar before it is laid out.
			UpdateButtonParent();

			PopupMenu frameWnd;

			// Shows everything when MRU mode is off; otherwise the menu starts collapsed.
			ShowAllCommands = !MenuBar.UseMRUCommands;
			ShowPopupMenuEventArgs e = new ShowPopupMenuEventArgs(this, null);
			if (manager != null)
			{
				manager.OnBeforeShowPopupMenu(e);
				if (e.Cancel)
				{
					return false;
				}
			}

			// The layout must run first, because the frame takes its size from this bar.
			AdjustLayout();

			frameWnd = new PopupMenu();
			frameWnd.Parent = parent.TopLevelControl;
			frameWnd.Size = this.Size;
			frameWnd.Location = location;
			frameWnd.Visible = false;
			frameWnd.CreateControl();

			ParentCommandBarManager = manager;

			// reparent
			this.Parent = frameWnd;

			// adjust toolbar's location
			Point pt = new Point(0, 0);
			// The bar fills the frame from its top-left corner, so its Bounds match its client
			// area. The mouse handlers rely on that.
			this.Location = pt;

			// Lets PreFilterMessage handle this menu even when customize mode is on.
			IgnoreCustomizeMode = true;

			Rectangle normalRect = frameWnd.Bounds;
			Size size = normalRect.Size;
			Rectangle rcScreen = new Rectangle(location,size);

			// Moves the requested rectangle so it fits inside the screen's working area.
			Rectangle workingRc = FenvaVo.Shared.GlobalUtils.AdjustRectToWorkingArea(rcScreen);

			Point p = workingRc.Location;
			// With the form as its parent the frame is a child control (Mono), placed in the
			// form's client coordinates and kept inside its client area, which clips it.
			if (frameWnd.Parent != null)
			{
				p = FenvaVo.Shared.GlobalUtils.AdjustPointToClientArea(frameWnd.Parent, p, size);
			}
			frameWnd.Location = p;

			// The shadow is built after the final location is set.
			frameWnd.InitShadow();

			frameWnd.Visible = true;
			this.Visible = true;
			m_currentlyOpenedBar = this;

			// Makes this bar CurrentPopupMenu, so the message filter starts closing it on outside
			// clicks.
			TakeInput();

			Refresh();

			if (manager != null)
			{
				manager.OnAfterShowPopupMenu(e);
			}

			return true;
		}

		/// <summary>
		/// Adjust Layout and expand menu
		/// </summary>
		public virtual void Expand()
		{
			// Turns collapsing off and hides the show-all button. The re-layout then shows every
			// item.
			ShowAllCommands = true;

			this.m_showAllButton.Hidden = true;

			HaltProcessingMouseMove = false;
			AdjustLayout();
			Refresh();
		}

		/// <summary>
		/// Fill separator visualization defininitons and draw visualization itself
		/// </summary>
		/// <param name="grph">Graphics</param>
		/// <param name="rect">Separator rectangle</param>
		/// <param name="horz">Separator horizontal flag</param>
		/// <param name="largeIconDelimiter">Large icon delimiter flag</param>
		public override void DrawSeparator(Graphics grph, Rectangle rect, bool horz, bool largeIconDelimiter)
		{
			// Separators in a popup are always drawn with IsHorizontal false, whatever horz says.
			ControlVisualDef def = new ControlVisualDef(grph, rect, this);

			FillControlVisualDef(def);

			def.IsHorizontal = false;
			def.LargeIconDelimiter = largeIconDelimiter;

			VisualManager.GetInstance().OnDrawSeparator(def);
		}

		/// <summary>
		/// Embeds a control into this popup menu
		/// </summary>
		/// <param name="control">Control to embed, or null to remove the current one</param>
		public void AddInternalControl(Control control)
		{
			// Detaches and unhooks any previous control before replacing it. HookInternalControl
			// reads m_internalControl, so unhooking must happen before the field changes and
			// hooking after. Passing null only removes the current control.
			Control oldControl = m_internalControl;
			if (oldControl != null)
			{
				oldControl.Parent = null;
				HookInternalControl(false);
			}

			m_internalControl = control;
			if (control != null)
			{
				control.Parent = this;
				HookInternalControl(true);
				// The embedded control is given priority in the shared message filter.
				MessageFilter.GetInstance().ChangePriority(m_internalControl, true);
			}

			// Item highlighting over the embedded control is turned off whenever such a control
			// exists.
			RemoveHighlightingOverEmbeddedControl = m_internalControl != null;
		}

		/// <summary>
		/// Gets the embedded control
		/// </summary>
		public override Control GetInternalControl()
		{
			return m_internalControl;
		}

		/// <summary>
		/// Gets the resize area rectangle
		/// </summary>
		public Rectangle GetResizeRect()
		{
			return m_rectResizeArea;
		}

		public override void RemoveHighlighting()
		{
			// Closes an open submenu of this bar, handing capture back, and clears this bar's
			// highlight.
			PopupMenuBar popupMenu = m_currentPopupMenuBar;
			if (popupMenu != null)
			{
				popupMenu.Close(true);
			}
			ChangeHighlightedButton(null);
		}

		public override Rectangle GetKeyTipRect(CommandObject @object, Size keyTipPanelSize, bool ignoreLargeMode)
		{
			// The key tip is anchored at the horizontal centre of the item image and the vertical
			// centre of the item. Example: an image at x=4 with width 16 and an item at y=40 with
			// height 22 give (12, 51). Tips for items hidden under the scroll arrows or scrolled
			// out of view return Rectangle.Empty.
			ToolbarButton button = @object as ToolbarButton;
			if (button == null)
			{
				return Rectangle.Empty;
			}

			Rectangle bounds = @object.Bounds;
			Rectangle keyTipRect = bounds;
			keyTipRect.Size = keyTipPanelSize;

			Rectangle imageRect = button.DisplayedImageRect;
			keyTipRect.X = imageRect.X + imageRect.Width / 2;
			keyTipRect.Y = bounds.Y + bounds.Height / 2;

			Rectangle visibleRect = ClientRectangle;
			visibleRect.Y = m_scrollUpArea.Height + visibleRect.Y;
			visibleRect.Height = visibleRect.Height - m_scrollUpArea.Height;
			visibleRect.Height = visibleRect.Height - m_scrollDownArea.Height;

			if (!keyTipRect.IntersectsWith(visibleRect))
			{
				return Rectangle.Empty;
			}

			return RectangleToScreen(keyTipRect);
		}

		public virtual bool ShouldCloseOnSelectionChange()
		{
			return true;
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			// A menu tied to a mini toolbar takes input back when the pointer enters it while
			// another mini-toolbar-related menu is current. In popup mode only the capture flag is
			// set, and the base is not called.
			if (IsMiniToolbarConnectedMenu || IsMiniToolbar())
			{
				if (CurrentPopupMenu != null &&
					(CurrentPopupMenu.IsMiniToolbar() || CurrentPopupMenu.IsMiniToolbarConnectedMenu))
				{
					TakeInput();
				}
			}

			if (IsRegularToolbarMode)
			{
				base.OnMouseEnter(e);
			}
			else
			{
				m_capturedHere = true;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A right press at run time (outside customize mode) is routed and capture is
			// released, unless the menu is connected to a mini toolbar, which only gets the base
			// handling.
			if (!IsDesignMode() && !CommandBar.IsCustomizeMode() && e.Button == MouseButtons.Right)
			{
				if (IsMiniToolbarConnectedMenu)
				{
					base.OnMouseDown(e);
				}
				else
				{
					RouteMouseDown(e);
					base.OnMouseDown(e);
					Capture = false;
				}
				return;
			}

			if (IsRegularToolbarMode)
			{
				base.OnMouseDown(e);
				return;
			}

			if (IsMiniToolbar())
			{
				CloseMiniMenu();
			}

			try
			{
				// A press in the grip starts a resize, but only with an embedded control. Capture
				// is taken and shadow drawing paused. This cast requires the Parent to be the
				// PopupMenu frame.
				if (m_rectResizeArea.Contains(e.Location) && m_internalControl != null)
				{
					Capture = true;
					m_resizeMode = true;
					m_resizeHotPoint = PointToScreen(e.Location);
					((PopupMenu)Parent).DisableDrawShadow = true;
					m_resized = false;
					return;
				}

				Control topLevelControl = TopLevelControl;
				Point point = new Point(e.X, e.Y);
				Point pointScreen = PointToScreen(point);

				// point is in client coordinates. Bounds matches the client area because the bar
				// sits at 0,0 in its frame.
				if (e.Button != MouseButtons.Left && Bounds.Contains(point))
				{
					base.OnMouseDown(e);
					Capture = false;
					return;
				}

				m_clickHere = true;

				// An outside press on a root popup closes the chain and forwards the press to the
				// window under the pointer, so the click still acts there. A left press is not
				// forwarded when the parent button is in design mode or its text is "Next Item".
				if (!Bounds.Contains(point) && TopLevelBar == null)
				{
					CloseChain(null, false);
					RouteMouseDown(e);
					base.OnMouseDown(e);
					if (e.Button == MouseButtons.Left)
					{
						if (ParentMenuButton != null && !ParentMenuButton.DesignMode &&
							string.Compare(ParentMenuButton.Text, "Next Item") != 0)
						{
							GlobalUtils.ForwardMouseMessage(topLevelControl, pointScreen, 0x0201 /*WM_LBUTTONDOWN*/);
						}
					}
					else if (e.Button == MouseButtons.Right)
					{
						GlobalUtils.ForwardMouseMessage(topLevelControl, pointScreen, 0x0204 /*WM_RBUTTONDOWN*/);
					}
					return;
				}

				if (_IsCustomizeMode())
				{
					base.OnMouseDown(e);
					return;
				}

				// An outside press on a submenu does nothing if it lands on a button of an
				// ancestor bar. Otherwise it closes up to that bar, forwards the press and clears
				// the top-level highlight.
				if (!Bounds.Contains(point))
				{
					bool topLevelButtonOpenedThisBar = false;
					ICommandObject hotObject = null;
					CommandBar bar = TopLevelBarAndButtonFromPoint(point, ref hotObject, ref topLevelButtonOpenedThisBar);
					ToolbarButton hotButton = hotObject as ToolbarButton;
					if (bar == null || hotButton == null)
					{
						CloseChain(bar, false);
						if (e.Button == MouseButtons.Left)
						{
							if (ParentMenuButton != null && !ParentMenuButton.DesignMode &&
								string.Compare(ParentMenuButton.Text, "Next Item") != 0)
							{
								GlobalUtils.ForwardMouseMessage(topLevelControl, pointScreen, 0x0201 /*WM_LBUTTONDOWN*/);
							}
						}
						else if (e.Button == MouseButtons.Right)
						{
							GlobalUtils.ForwardMouseMessage(topLevelControl, pointScreen, 0x0204 /*WM_RBUTTONDOWN*/);
						}

						Toolbar topBar = TopLevelBar as Toolbar;
						if (topBar != null)
						{
							topBar.ChangeHighlightedButton(null);
						}
					}
					return;
				}

				// A press on the visible show-all button expands the menu. The matching release is
				// then ignored through m_showAllClicked.
				if (!m_showAllButton.Hidden && m_showAllButton.Bounds.Contains(point))
				{
					m_showAllClicked = true;
					Expand();
				}

				ToolbarButton button = ButtonFromPoint(point);
				if (button != null)
				{
					// Records whether the press hit the item's arrow part. OnMouseUp then skips
					// closing and running the default command.
					button.ClickArrow = button.ArrowRect.Contains(point);
				}

				ToolbarFocusableButton focusable = button as ToolbarFocusableButton;
				// An enabled, non-popup focusable item gets the press itself, and capture is
				// released afterwards.
				if (focusable != null && focusable.Enabled && !focusable.PopupMode)
				{
					focusable.OnMouseDown(e);
					RouteMouseDown(e);
					base.OnMouseDown(e);
					Capture = false;
					return;
				}

				ToolbarButton highlighted = m_highlightedButton;
				// Pressing an item other than the highlighted one ends any edit in the highlighted
				// item.
				if (highlighted != button)
				{
					ToolbarFocusableButton editedButton = highlighted as ToolbarFocusableButton;
					if (editedButton != null)
					{
						editedButton.EndEditByTab();
					}
				}

				base.OnMouseDown(e);
				// Capture is kept only when tracking started from a regular button in palette
				// mode.
				if (!m_startTrackFromRegularButton || !PaletteMode)
				{
					Capture = false;
				}
			}
			catch (Exception)
			{
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// During a resize, a non-left release keeps capture so the drag continues. A left
			// release ends it, turns shadow drawing back on and rebuilds the shadow only if the
			// size changed.
			if (m_resizeMode)
			{
				if (e.Button != MouseButtons.Left)
				{
					Capture = true;
				}
				else
				{
					Capture = false;
					m_resizeMode = false;
					((PopupMenu)Parent).DisableDrawShadow = false;
					if (m_resized)
					{
						((PopupMenu)Parent).InitShadow();
						Parent.Refresh();
						m_resized = false;
					}
					this.Cursor = Cursors.Default;
				}
				return;
			}

			if (m_showAllClicked)
			{
				m_showAllClicked = false;
				Capture = false;
				return;
			}

			if (IsRegularToolbarMode)
			{
				base.OnMouseUp(e);
				return;
			}

			Point point = e.Location;

			// While mouse-move processing is halted, only a focusable item under the pointer
			// receives the release.
			if (HaltProcessingMouseMove)
			{
				ToolbarButton focusedButton = ButtonFromPoint(point);
				if (focusedButton is ToolbarFocusableButton)
				{
					focusedButton.OnMouseUp(e);
				}
				return;
			}

			// In design mode a right release opens the designer context menu, then falls through
			// to the non-left path.
			if (e.Button == MouseButtons.Right && GlobalSettings.DesignMode)
			{
				OnShowDesignContextMenu(e);
			}

			if (e.Button != MouseButtons.Left)
			{
				base.OnMouseUp(e);
				return;
			}

			bool selectMenuButton = false;

			// selectMenuButton is true only for run-time menu buttons. A design-time menu button
			// is made the designer's selection instead.
			if (Bounds.Contains(point))
			{
				ToolbarButton hitButton = ButtonFromPoint(point);
				if (PaletteMode && hitButton == null)
				{
					if (m_highlightedButton != null)
					{
						CloseChain(null, false);
					}
					return;
				}

				if (hitButton is ToolbarMenuButton)
				{
					selectMenuButton = !hitButton.IsDesignMode();
					if (hitButton.IsDesignMode())
					{
						ISelectionService selection = hitButton.GetService(typeof(ISelectionService)) as ISelectionService;
						if (selection != null)
						{
							ArrayList selected = new ArrayList();
							selected.Add(hitButton);
							selection.SetSelectedComponents(selected);
							Invalidate();
						}
					}
				}
			}

			// In customize mode at run time, or in design mode for anything other than a run-time
			// menu button, a submenu leaves the release to the base.
			if ((_IsCustomizeMode() && !GlobalSettings.DesignMode) || (GlobalSettings.DesignMode && !selectMenuButton))
			{
				if (TopLevelBar != null)
				{
					base.OnMouseUp(e);
					return;
				}
			}

			if (Bounds.Contains(point))
			{
				ToolbarButton button = ButtonFromPoint(point);
				// A release on empty space re-takes input to keep the menu active, unless the
				// first child toolbar has its own popup open.
				if (button == null)
				{
					RouteMouseUp(e);
					base.OnMouseUp(e);
					if (Controls.Count != 0)
					{
						Toolbar childToolbar = Controls[0] as Toolbar;
						if (childToolbar != null && childToolbar.IsPopupMenuOpened())
						{
							return;
						}
					}
					TakeInput();
					return;
				}

				// A disabled menu button only routes the release. One with items or Popup set lets
				// the base open its submenu instead of running a command.
				if (button is ToolbarMenuButton)
				{
					if (!button.Enabled)
					{
						RouteMouseUp(e);
						base.OnMouseUp(e);
						return;
					}

					if (button.IsDesignMode())
					{
						ISelectionService selection = button.GetService(typeof(ISelectionService)) as ISelectionService;
						if (selection != null)
						{
							ArrayList selected = new ArrayList();
							selected.Add(button);
							selection.SetSelectedComponents(selected);
						}
					}

					ToolbarMenuButton menuButton = (ToolbarMenuButton)button;
					if (menuButton.PopupMenuButtons.Count > 0 || menuButton.Popup)
					{
						base.OnMouseUp(e);
						return;
					}
				}

				// A release is a click only when it is a single click on the same item that was
				// pressed, and that item is not a separator.
				if (e.Clicks == 1 && button == m_capturedButton && !button.IsSeparator)
				{
					if (button.IsDesignMode())
					{
						return;
					}

					PopupMenuItemClickEventArgs args = new PopupMenuItemClickEventArgs(button);
					// ItemClick handlers can set Handled to stop all further processing, including
					// closing.
					OnPopupMenuItemClick(args);
					if (args.Handled)
					{
						return;
					}

					if (button.OnMouseUp(e))
					{
						return;
					}

					if (IsMiniToolbar())
					{
						CloseMiniMenu();
						return;
					}

					CommandBarManager manager = ParentCommandBarManager;
					// The chain is hidden before the command runs and really closed after it, so
					// the menus disappear first.
					if (button.ClosePopupMenuOnClick && !button.ClickArrow)
					{
						HideChain(null);
						if (Toolbar.IsMiniToolbarActive && Toolbar.m_currentMiniToolbar != null)
						{
							Toolbar.m_currentMiniToolbar.Close(false);
						}
					}

					if (!QuickCustomizeMode)
					{
						// The default command runs for items that are not focusable and were not
						// pressed on their arrow. If the parent button replaces its default
						// command, it copies this item's handlers.
						if (button.CanExecuteDefaultCommand && !(button is ToolbarFocusableButton) && !button.ClickArrow)
						{
							OnExecuteCommand(manager, button);
							if (ParentMenuButton != null &&
								ParentMenuButton.CanExecuteDefaultCommand &&
								ParentMenuButton.ReplaceDefaultCommand)
							{
								ParentMenuButton.CopyHandlers(button);
							}
						}
					}
					else if (ParentMenuButton != null)
					{
						// In quick-customize mode, the item whose ID is 57345 resets the
						// quick-customize toolbar. Any other item whose ID is not -1 toggles
						// Checked and shows or hides the toolbar button held in its UserData to
						// match.
						if (button.ID == 57345)
						{
							ParentMenuButton.QuickCustomizeToolbar.Reset();
						}
						else if (button.ID != -1)
						{
							button.Checked = !button.Checked;
							if (ParentMenuButton.QuickCustomizeToolbar != null)
							{
								ToolbarButton targetButton = button.UserData as ToolbarButton;
								if (targetButton != null)
								{
									targetButton.Visible = button.Checked;
								}
							}
						}
					}

					if (button.ClosePopupMenuOnClick && !button.ClickArrow)
					{
						CloseChain(null, false);
					}

					RouteMouseUp(e);
					base.OnMouseUp(e);
					return;
				}

				// In design mode a single click executes the item's command and closes this bar.
				if (GlobalSettings.DesignMode)
				{
					Capture = false;
					m_resizeInitiated = false;
					if (e.Clicks != 1)
					{
						return;
					}
					OnExecuteCommand(ParentCommandBarManager, button);
					Close(false);
					return;
				}

				base.OnMouseUp(e);
				// Separators, and items that do not close the menu on click, leave the menu open.
				if (!button.ClosePopupMenuOnClick || button.IsSeparator)
				{
					return;
				}
			}
			else
			{
				// For an outside release, ancestor design-time buttons are selected. Over an
				// image-only button that opened this bar, the menu stays open. Over a text button
				// that opened it, the first release only arms CloseMenuBarOnClick and a later one
				// closes the menu.
				bool topLevelButtonOpenedThisBar = false;
				ICommandObject hotObject = null;
				TopLevelBarAndButtonFromPoint(point, ref hotObject, ref topLevelButtonOpenedThisBar);
				SelectButtonDesignMode(point);
				ToolbarButton hotButton = hotObject as ToolbarButton;
				if (hotButton != null && topLevelButtonOpenedThisBar)
				{
					if (hotButton.ButtonMode != ToolBarButtonMode.ImageAndText &&
						hotButton.ButtonMode != ToolBarButtonMode.TextOnly)
					{
						return;
					}

					if (!CloseMenuBarOnClick)
					{
						CloseMenuBarOnClick = true;
						return;
					}
				}
			}

			// Whatever got here closes the whole chain, provided a press started in this bar or
			// the bar has a parent.
			if (m_clickHere || TopLevelBar != null)
			{
				CloseChain(null, false);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			// At run time this is the base behaviour. In design mode a double-click on a real item
			// (ID not -1, not a separator) adds an ExecuteCommand handler for it through the
			// designer.
			if (!GlobalSettings.DesignMode)
			{
				base.OnMouseDoubleClick(e);
				return;
			}

			Point point = new Point(e.X, e.Y);
			if (Bounds.Contains(point))
			{
				ToolbarButton button = ButtonFromPoint(point);
				if (button != null && button.IsDesignMode() && button.ID != -1 && !button.IsSeparator)
				{
					IEventBindingService eventBinding = button.GetService(typeof(IEventBindingService)) as IEventBindingService;
					if (eventBinding != null)
					{
						DORVANEXToolBarDesigner.AddOnExecuteCmdHandler(eventBinding, button);
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Resizes the embedded control and the bar together. delta is hot point minus pointer,
			// so it is positive when the pointer moved up or left. The minimum size is the
			// control's MinimumSize, with the width at least m_maxMenuItemWidth.
			if (m_resizeMode && m_internalControl != null)
			{
				Point pointScreen = PointToScreen(e.Location);
				Point delta = m_resizeHotPoint - (Size)pointScreen;
				Size minSize = m_internalControl.MinimumSize;
				minSize.Width = Math.Max(m_maxMenuItemWidth, minSize.Width);

				int heightChange = 0;
				// A bottom grip on the height only: moving down grows. Example: height 200 and the
				// pointer 15 pixels lower give delta.Y = -15 and a new height of 215; the bar
				// grows by the same 15.
				if (PopupResizeType == PopupMenuResizeType.ResizeLB)
				{
					int newHeight = m_internalControl.Height - delta.Y;
					if (newHeight < minSize.Height)
					{
						newHeight = minSize.Height;
					}
					heightChange = m_internalControl.Height - newHeight;
					m_internalControl.Height = newHeight;

					Size size = Size;
					size.Height = size.Height - heightChange;
					Size = size;
				}
				else if (PopupResizeType == PopupMenuResizeType.ResizeLT)
				{
					// A top grip on the height only: moving up grows, and the frame moves up by
					// the same amount, so the bottom edge stays put.
					int newHeight = m_internalControl.Height + delta.Y;
					if (newHeight < minSize.Height)
					{
						newHeight = minSize.Height;
					}
					heightChange = newHeight - m_internalControl.Height;
					m_internalControl.Height = newHeight;

					Point location = Parent.Location;
					location.Y = location.Y - heightChange;
					Parent.Location = location;

					Size size = Size;
					size.Height = size.Height + heightChange;
					Size = size;
				}
				else if (PopupResizeType == PopupMenuResizeType.ResizeRB)
				{
					// A bottom-right grip on both dimensions. The hot point moves only on an axis
					// that changed, so a clamped axis keeps counting from where it stopped.
					Size newSize = m_internalControl.Size - (Size)delta;
					if (newSize.Width < minSize.Width)
					{
						newSize.Width = minSize.Width;
					}
					if (newSize.Height < minSize.Height)
					{
						newSize.Height = minSize.Height;
					}

					Size change = m_internalControl.Size - newSize;
					m_internalControl.Size = newSize;
					Size = Size - change;

					if (change.Width != 0)
					{
						m_resizeHotPoint.X = pointScreen.X;
					}
					if (change.Height != 0)
					{
						m_resizeHotPoint.Y = pointScreen.Y;
					}
				}
				else if (PopupResizeType == PopupMenuResizeType.ResizeRT)
				{
					Size newSize = new Size();
					// A top-right grip: moving up grows the height, moving right grows the width,
					// and the frame moves up to keep the bottom edge fixed.
					newSize.Height = m_internalControl.Size.Height + delta.Y;
					newSize.Width = m_internalControl.Size.Width - delta.X;
					if (newSize.Width < minSize.Width)
					{
						newSize.Width = minSize.Width;
					}
					if (newSize.Height < minSize.Height)
					{
						newSize.Height = minSize.Height;
					}

					Size change = new Size();
					change.Height = newSize.Height - m_internalControl.Size.Height;
					change.Width = m_internalControl.Size.Width - newSize.Width;
					m_internalControl.Size = newSize;

					Point location = Parent.Location;
					location.Y = location.Y - change.Height;
					Parent.Location = location;

					Size size = Size;
					size.Height = size.Height + change.Height;
					size.Width = size.Width - change.Width;
					Size = size;

					if (change.Width != 0)
					{
						m_resizeHotPoint.X = pointScreen.X;
					}
					if (change.Height != 0)
					{
						m_resizeHotPoint.Y = pointScreen.Y;
					}
				}

				m_resized = true;
				// Only the height-only types set heightChange, and for them the hot point moves on
				// both axes.
				if (heightChange != 0)
				{
					m_resizeHotPoint = pointScreen;
				}
			}
			else
			{
				if (!m_showAllButton.Hidden)
				{
					if (m_showAllButton.Bounds.Contains(e.X, e.Y))
					{
						ChangeHighlightedButton(null);
						m_showAllButton.Highlighted = true;
					}
					else
					{
						m_showAllButton.Highlighted = false;
					}
				}

				// Hovering over a scroll arrow starts its timer and leaving it stops it.
				// Up-scrolling also needs an offset above zero.
				m_timerScrollDown.Enabled = m_scrollDownArea.Contains(e.X, e.Y);
				m_timerScrollUp.Enabled = m_scrollUpArea.Contains(e.X, e.Y) && m_scrollOffset > 0;

				if (HaltProcessingMouseMove)
				{
					SetCursor(DORVANEXHitTest.None, e.Location);
				}

				base.OnMouseMove(e);
			}
		}

		/// <summary>
		/// Clears the show-all highlight and resets the cursor for the pointer's current position.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			m_showAllButton.Highlighted = false;
			Point point = PointToClient(Control.MousePosition);
			SetCursor(DORVANEXHitTest.None, point);
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// The new parent may need repositioning, except in design mode.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (!GlobalSettings.DesignMode)
			{
				AdjustParentLocation();
			}
		}

		protected override bool SetCursor(DORVANEXHitTest hitTest, Point pt)
		{
			// Over the grip, or during a drag, shows the diagonal cursor for the right-hand grip
			// types and the vertical cursor for LB and LT, and reports the cursor as handled.
			if ((PopupResizeType != PopupMenuResizeType.None && m_rectResizeArea.Contains(pt)) || m_resizeMode)
			{
				if (PopupResizeType != PopupMenuResizeType.ResizeLB && PopupResizeType != PopupMenuResizeType.ResizeLT)
				{
					this.Cursor = Cursors.SizeNWSE;
				}
				else
				{
					this.Cursor = Cursors.SizeNS;
				}
				return true;
			}

			return base.SetCursor(hitTest, pt);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Nothing happens when only shortcuts are processed or the bar is hidden.
			if (Toolbar.m_ProcessShortcutsOnly || !Visible)
			{
				return;
			}

			// While a mouse button is down, only Alt and Escape are handled, unless key handling
			// during presses is allowed.
			if (!ProcessKeyDownWhenMousePressed() &&
				Control.MouseButtons != MouseButtons.None &&
				e.KeyCode != Keys.Menu &&
				e.KeyCode != Keys.Escape)
			{
				return;
			}

			ToolbarFocusableButton focusable = m_capturedButton as ToolbarFocusableButton;
			// An edit control focused inside the captured item keeps every key except Tab and Alt.
			if (focusable != null && focusable.FocusableControl != null && focusable.FocusableControl.Focused &&
				e.KeyCode != Keys.Tab && e.KeyCode != Keys.Menu)
			{
				return;
			}

			bool shift = e.Modifiers == Keys.Shift;
			e.Handled = true;

			CommandPanel panel = GetInternalControl() as CommandPanel;
			// With an embedded CommandPanel, Down on the last item or Up on the first moves the
			// highlight into the panel.
			if (panel != null)
			{
				ICommandObject lastObject = FindLastVisibleButton(ItemCollection.Count - 1, false);
				ICommandObject firstObject = FindNextVisibleButton(0, false);
				if (e.KeyCode == Keys.Down && m_highlightedButton == lastObject)
				{
					ChangeHighlightedButton(null);
					panel.HighlightFirstLastCommandObject(true);
					return;
				}

				if (e.KeyCode == Keys.Up && m_highlightedButton == firstObject)
				{
					ChangeHighlightedButton(null);
					panel.HighlightFirstLastCommandObject(false);
					return;
				}
			}

			switch (e.KeyCode)
			{
				case Keys.Tab:
				{
					// Tab is left unhandled under a focusable parent button. Otherwise Shift+Tab
					// moves back, and Tab moves forward or expands the menu through the show-all
					// logic. A newly highlighted focusable item starts editing.
					if (ParentMenuButton is ToolbarFocusableButton)
					{
						e.Handled = false;
						return;
					}

					if (focusable != null)
					{
						focusable.EndEditByTab();
					}

					if (shift)
					{
						InitiatedByKeyboard = true;
						HighlightNextButton(false, false);
					}
					else if (!OnHighlightShowAllButtonByKey())
					{
						InitiatedByKeyboard = true;
						HighlightNextButton(true, false);
					}

					ToolbarFocusableButton nextFocusable = m_highlightedButton as ToolbarFocusableButton;
					if (nextFocusable != null)
					{
						nextFocusable.BeginEdit(true);
					}
					return;
				}

				case Keys.Enter:
					// Enter runs the highlighted item, or else the captured one. With neither, the
					// key is left unhandled.
					if (m_highlightedButton != null)
					{
						ProcessButton(m_highlightedButton);
					}
					else if (m_capturedButton != null)
					{
						ProcessButton(m_capturedButton);
					}
					else
					{
						e.Handled = false;
					}
					return;

				case Keys.Menu:
					CloseChain(null, false);
					Toolbar.m_MenuClosedByAlt = true;
					return;

				case Keys.Escape:
				{
					// In a smart-mode first-level popup, Escape closes a connected mini toolbar,
					// or else closes this menu and clears the parent's captured button. Elsewhere
					// the parent bar retakes input with the opening button captured and keyboard
					// mode on, and this menu closes handing capture back.
					Toolbar parentBar = TopLevelBar as Toolbar;
					if (SmartMode && !(parentBar is PopupMenuBar))
					{
						if (IsMiniToolbarConnectedMenu && Toolbar.m_currentMiniToolbar != null)
						{
							Toolbar.m_currentMiniToolbar.Close(false);
							return;
						}

						Close(false);
						if (parentBar != null)
						{
							parentBar.SetCapturedButton(null);
						}
						e.Handled = true;
						return;
					}

					if (parentBar != null)
					{
						parentBar.TakeInput();
						parentBar.ClosedByEscape = true;
						parentBar.InitiatedByKeyboard = true;
						parentBar.SetCapturedButton(ParentMenuButton);
						HaltProcessingMouseMove = false;
					}
					Close(true);
					return;
				}

				case Keys.End:
				{
					if (ItemCollection.Count <= 0)
					{
						return;
					}

					ToolbarButton lastButton = FindLastVisibleButton(ItemCollection.Count - 1, false) as ToolbarButton;
					if (lastButton != null)
					{
						InitiatedByKeyboard = true;
						ChangeHighlightedButton(lastButton);
					}
					return;
				}

				case Keys.Home:
				{
					ToolbarButton firstButton = FindNextVisibleButton(0, false) as ToolbarButton;
					if (firstButton != null)
					{
						InitiatedByKeyboard = true;
						ChangeHighlightedButton(firstButton);
					}
					return;
				}

				case Keys.Left:
				{
					// Left closes a submenu, which returns to its parent popup. In a first-level
					// popup it closes the chain and moves the menu bar highlight one item back;
					// this does not happen in smart mode.
					if (TopLevelBar is PopupMenuBar)
					{
						Close(true);
						return;
					}

					Toolbar menuBar = FindMenuBar();
					if (menuBar == null || SmartMode)
					{
						return;
					}

					CloseChain(null, true);
					menuBar.InitiatedByKeyboard = true;
					menuBar.HighlightNextButton(false, true);
					return;
				}

				case Keys.Up:
					InitiatedByKeyboard = true;
					HighlightNextButton(false, false);
					return;

				case Keys.Right:
				{
					// Right opens the highlighted item's submenu if it has one. Otherwise a
					// first-level popup moves on to the next menu bar item.
					if (ShowPopupMenu(m_highlightedButton, true, true))
					{
						return;
					}

					Toolbar menuBar = FindMenuBar();
					if (menuBar != null && !SmartMode)
					{
						CloseChain(null, true);
						menuBar.InitiatedByKeyboard = true;
						menuBar.HighlightNextButton(true, true);
					}
					e.Handled = true;
					return;
				}

				case Keys.Down:
					// Down past the last visible item expands a collapsed menu; otherwise it moves
					// the highlight forward.
					if (OnHighlightShowAllButtonByKey())
					{
						return;
					}
					InitiatedByKeyboard = true;
					HighlightNextButton(true, false);
					return;
			}

			// Keys that none of the cases above handle are left to other handlers when
			// AllowKeyboardInput is set.
			if (AllowKeyboardInput)
			{
				e.Handled = false;
			}

			if (!e.Control)
			{
				// Without Ctrl the key is tried as a mnemonic. Letter key codes equal their
				// upper-case characters, so the cast yields the letter.
				ProcessMnemonic((char)e.KeyCode);
			}
		}

		/// <summary>
		/// Draws on top of the base painting, in order: show-all button, scroll arrows, resize
		/// grip, and an embedded panel that is in component mode.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (!m_showAllButton.Hidden)
			{
				m_showAllButton.OnDraw(e.Graphics, m_showAllButton.Bounds);
			}

			OnDrawScrollButton(e.Graphics, m_scrollDownArea, true);
			OnDrawScrollButton(e.Graphics, m_scrollUpArea, false);

			if (PopupResizeType != PopupMenuResizeType.None)
			{
				VisualizationDefBase def = new VisualizationDefBase(e.Graphics, m_rectResizeArea, this);
				VisualManager.GetInstance().OnDrawPopupMenuResizeArea(def, PopupResizeType);
			}

			CommandPanel panel = m_internalControl as CommandPanel;
			if (panel != null && panel.IsComponentMode)
			{
				panel.OnDraw(e.Graphics, panel.Bounds);
			}
		}

		/// <summary>
		/// In a classic popup this shades each run of consecutive rarely used items as one block.
		/// Example: for items A, B(rare), C(rare), D, the block spans from B's top to D's top and
		/// is drawn when D is reached. A run at the end stretches to the bottom of the last visible
		/// item.
		/// </summary>
		protected override void OnFillBackground(Graphics graphics)
		{
			if (IsRegularToolbarMode || SmartMode)
			{
				base.OnFillBackground(graphics);
				return;
			}

			int lastVisible = ItemCollection.Count - 1;
			while (lastVisible >= 0 && ((ToolbarButton)ItemCollection[lastVisible]).Hidden)
			{
				lastVisible--;
			}

			// Nothing to shade when every item is hidden.
			if (lastVisible < 0)
			{
				return;
			}

			bool startGroup = true;
			Rectangle rect = Rectangle.Empty;

			for (int i = 0; i <= lastVisible; i++)
			{
				ToolbarButton button = (ToolbarButton)ItemCollection[i];
				if (button.Hidden)
				{
					continue;
				}

				// separator before rarely used items belongs to the group
				if (button.IsSeparator && i < lastVisible && ((ToolbarButton)ItemCollection[i + 1]).RarelyUsed)
				{
					continue;
				}

				bool groupEnded = false;
				if (button.RarelyUsed)
				{
					if (startGroup)
					{
						startGroup = false;
						rect = button.Bounds;
					}

					if (i != lastVisible)
					{
						continue;
					}

					rect.Height = button.Bounds.Bottom - rect.Y;
				}
				else
				{
					if (!startGroup)
					{
						rect.Height = button.Bounds.Y - rect.Y;
						groupEnded = true;
					}

					startGroup = true;
					if (!groupEnded)
					{
						continue;
					}
				}

				ControlVisualDef def = new ControlVisualDef(graphics, rect, this);
				FillControlVisualDef(def);
				VisualManager.GetInstance().OnHighlightRarelyUsedMenuItems(def);
			}
		}

		protected override void OnButtonPropertyChanged(ToolbarButton button, PropertyChangedEventArgs e)
		{
			// Highlight changes, and any change in regular mode, go to the base. Pressed and
			// Checked are ignored. Every other property change re-lays out, stretches and repaints
			// the menu.
			if (e.PropertyName == "Highlighted" || IsRegularToolbarMode)
			{
				base.OnButtonPropertyChanged(button, e);
				return;
			}

			if (e.PropertyName != "Pressed" && e.PropertyName != "Checked")
			{
				AdjustLayout();
				Stretch(-1, true, false);
				Invalidate();
			}
		}

		protected override bool OnExecuteCommand(CommandBarManager manager, ToolbarButton button)
		{
			// Executing the show-all button expands the menu instead of running a command.
			if (button.GetType().Equals(typeof(ShowAllButton)))
			{
				Expand();
				return true;
			}

			return base.OnExecuteCommand(manager, button);
		}

		protected override void OnExecuteCommand(ExecuteCommandEventArgs e)
		{
			// A menu owned by a customize bar ignores commands whose ParentPanel is not that bar.
			CustomizeMenuBar customizeBar = FindCustomizeBar();
			if (customizeBar != null && e.ParentPanel != customizeBar)
			{
				return;
			}

			base.OnExecuteCommand(e);
		}

		protected override void OnCustomizeModeChanged(EventArgs e)
		{
			base.OnCustomizeModeChanged(e);
			// Leaving customize mode closes the menu.
			if (!_IsCustomizeMode())
			{
				Close(false);
			}
		}

		/// <summary>
		/// Selects the button under the mouse and shows the design time context menu
		/// </summary>
		protected virtual void OnShowDesignContextMenu(MouseEventArgs e)
		{
			// Selects the design-time item under the pointer and asks the manager's designer to
			// show its context menu at the mouse position.
			Point point = new Point(e.X, e.Y);
			if (!Bounds.Contains(point))
			{
				return;
			}

			ToolbarButton button = ButtonFromPoint(point);
			if (button != null && button.IsDesignMode())
			{
				ISelectionService selection = button.GetService(typeof(ISelectionService)) as ISelectionService;
				if (selection != null)
				{
					ArrayList selected = new ArrayList();
					selected.Add(button);
					selection.SetSelectedComponents(selected);
					Invalidate();
				}

				IDesignerHost host = button.CmdBarManager.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null)
				{
					DORVANEXCommandbarManagerDesigner designer = host.GetDesigner(button.CmdBarManager) as DORVANEXCommandbarManagerDesigner;
					designer.ShowPopupButtonContextMenu(Control.MousePosition, this);
				}
			}
		}

		/// <summary>
		/// Selects the design time button of a parent bar under the mouse
		/// </summary>
		protected virtual void SelectButtonDesignMode(Point pointMouse)
		{
			// Moves the designer selection to an ancestor bar's design-time button under the
			// pointer. It repaints that bar and the bars of previously selected menu buttons, so
			// old and new highlights both update.
			bool topLevelButtonOpenedThisBar = false;
			ICommandObject hotObject = null;
			CommandBar bar = TopLevelBarAndButtonFromPoint(pointMouse, ref hotObject, ref topLevelButtonOpenedThisBar);
			ToolbarButton button = hotObject as ToolbarButton;
			if (button != null && button.IsDesignMode())
			{
				ICollection previousSelection = null;
				ISelectionService selection = button.GetService(typeof(ISelectionService)) as ISelectionService;
				if (selection != null)
				{
					previousSelection = selection.GetSelectedComponents();
					ArrayList selected = new ArrayList();
					selected.Add(button);
					selection.SetSelectedComponents(selected);
				}

				if (bar != null)
				{
					bar.Invalidate();
				}

				if (previousSelection != null && previousSelection.Count > 0)
				{
					foreach (object component in previousSelection)
					{
						ToolbarMenuButton menuButton = component as ToolbarMenuButton;
						if (menuButton != null && menuButton.ParentCommandBar != null)
						{
							menuButton.ParentCommandBar.Invalidate();
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises ItemClick
		/// </summary>
		protected virtual void OnPopupMenuItemClick(PopupMenuItemClickEventArgs e)
		{
			// The delegate is copied first, so a handler removed during the call does not affect
			// this raise.
			PopupMenuItemClickEventHandler handler = ItemClick;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Processes ExecuteCommand internal controls events
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Event arguments</param>
		private void OnInternalControlExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			// Forwards embedded CommandPanel commands to the overridable hook, which does nothing
			// here.
			this.OnInternalControlExecuteCommand(e);
		}

		/// <summary>
		/// Processes ExecuteCommand internal controls events
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected virtual void OnInternalControlExecuteCommand(ExecuteCommandEventArgs e)
		{
		}

		/// <summary>
		/// Find the toplevel command bar and command object from the specified client point.
		/// </summary>
		/// <param name="pointClient">client point</param>
		/// <param name="hotButton">The button.</param>
		/// <param name="topLevelButtonOpenedThisBar">set to true if the found button opened
		/// the bar of this chain below it.</param>
		/// <returns>
		/// Found top level command bar, or null if none contains the point.
		/// </returns>
		protected virtual CommandBar TopLevelBarAndButtonFromPoint(Point pointClient, 
			ref ICommandObject hotButton, ref bool topLevelButtonOpenedThisBar)
		{
			// convert the point from this control to screen
			Point point = PointToScreen(pointClient);

			// Walks up from TopLevelBar. For each bar, the screen point is converted to that bar's
			// client coordinates, or to its VisibleContainer's in component mode, and the first
			// bar that contains it wins. hotButton and the flag are written only on a hit, so on a
			// null result they keep their incoming values.
			CommandBar thisBar = this;
			CommandBar commandBar = this.TopLevelBar;

            while (commandBar != null)
            {
                CommandBar lastCommandBar = commandBar;
                Toolbar toolbar = commandBar as Toolbar;

                Point point1;
                if (commandBar.IsComponentMode)
                {
                    point1 = commandBar.VisibleContainer.PointToClient(point);
                }
                else
                {
                    point1 = commandBar.PointToClient(point);
                }

                if ((commandBar.IsComponentMode &&
                    commandBar.VisibleContainer.ClientRectangle.Contains(point1)) ||
                    commandBar.ClientRectangle.Contains(point1))
                {
                    if (toolbar != null)
                    {
                        hotButton = toolbar.ButtonFromPoint(point1);
                    }
                    else
                    {
                        hotButton = commandBar.ObjectFromPoint(point1);
                    }

                    ToolbarButton button = hotButton as ToolbarButton;
                    if (button != null)
                    {
                        // True when the hit button is the one that opened the bar directly below
                        // it in the chain.
                        topLevelButtonOpenedThisBar = button.PopupMenuBar == thisBar;
                    }

                    return commandBar;
                }

                // thisBar follows one step behind, so each candidate is tested against the bar it
                // may have opened.
                thisBar = commandBar;
                commandBar = commandBar.TopLevelBar;
                // When the TopLevelBar links run out, up to two Parent links are climbed to find a
                // bar that continues the chain, which covers bars embedded inside other bars.
                if (commandBar == null)
                {
                    lastCommandBar = lastCommandBar.Parent as CommandBar;
                    if (lastCommandBar != null)
                    {
                        if (lastCommandBar.TopLevelBar != null)
                        {
                            commandBar = lastCommandBar.TopLevelBar;
                        }
                        else
                        {
                            lastCommandBar = lastCommandBar.Parent as CommandBar;
                            if (lastCommandBar != null)
                            {
                                commandBar = lastCommandBar.TopLevelBar;
                            }
                        }
                    }
                }
            }

			return null;
		}

		/// <summary>
		/// Move all PopupMenu buttons back to menu button
		/// </summary>
		protected virtual void SaveState()
		{
			// Replaces the parent button's item list with this menu's items, leaving out the
			// design close button. Clear is told not to dispose its elements, since the same
			// button objects may be added back below.
			if (ParentMenuButton != null)
			{
				ParentMenuButton.PopupMenuButtons.DisposeElementsOnClear = false;
				ParentMenuButton.PopupMenuButtons.Clear();

				for (int i = 0; i < ItemCollection.Count; i++)
				{
					ToolbarButton button = (ToolbarButton)ItemCollection[i];
					if (!button.GetType().Equals(typeof(DesignCloseButton)))
					{
						ParentMenuButton.PopupMenuButtons.Add(button);
					}
				}
			}
		}

		/// <summary>
		/// Called on drop event when one button is dragged over another one
		/// </summary>
		/// <param name="idxTarget">Targer index</param>
		/// <param name="button">Button added to the menu popup</param>
		protected override void OnDrop(int idxTarget, ToolbarButton button)
		{
			// A dropped button is first converted by OnDropOnPopupMenu, and the converted button
			// is what gets inserted.
			ToolbarButton newButton = button.OnDropOnPopupMenu();
			base.OnDrop(idxTarget,newButton);
		}

		/// <summary>
		/// Expands the menu when the keyboard moves past the last visible button
		/// while the show all button is visible
		/// </summary>
		/// <returns>True if the menu was expanded</returns>
		protected virtual bool OnHighlightShowAllButtonByKey()
		{
			// Only in a collapsed menu with the show-all button visible, and only when the
			// highlight is on the last visible item: the first item is highlighted and the menu
			// expanded. Otherwise false is returned, so the caller moves the highlight normally.
			if (!ShowAllCommands && !m_showAllButton.Hidden)
			{
				if (FindLastVisibleButton(ItemCollection.Count - 1, true) != m_highlightedButton)
				{
					return false;
				}

				ChangeHighlightedButton(ItemCollection[0] as ToolbarButton);
				this.Expand();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets this as parent for all buttons in the collection
		/// </summary>
		protected void UpdateButtonParent()
		{
			// Sets ParentCommandBar on every item to this bar.
			if (ItemCollection != null)
			{
				for (int i = 0; i < ItemCollection.Count; i++)
				{
					ToolbarButton pButton = ItemCollection[i] as ToolbarButton;

					pButton.ParentCommandBar = this;
				}
			}
		}

		/// <summary>
		/// Called to aprropriately set parents locations
		/// </summary>
		protected virtual void AdjustParentLocation()
		{
		}

		/// <summary>
		/// Called to determine whether hidden buttons should be shown as well
		/// </summary>
		/// <returns>True if shown</returns>
		protected virtual bool IsShowAllCommands()
		{
			// With MRU on, not showing all, and outside customize mode, this returns true only if
			// no item is rarely used. The first rarely used item makes it false, which means the
			// show-all button is needed. In every other case it is true.
			if (MenuBar.UseMRUCommands && !ShowAllCommands && !CommandBar.IsCustomizeMode())
			{
				for (int i = 0; i < ItemCollection.Count; i++)
				{
					ToolbarButton tbutton = (ToolbarButton)ItemCollection[i];

					if ((MenuBar.UseMRUCommands) && (!tbutton.RarelyUsed) && (!ShowAllCommands))
					{
						continue;
					}

					return false;
				}

				return true;
			}

			return true;
		}

		/// <summary>
		/// Calls Update Command UI for all posible ToolbarButton
		/// </summary>
		protected void RaiseUpdateCommandUI()
		{
			// Unhides each item and refreshes command state for visible items that support it, so
			// the layout starts from current enabled and checked states.
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ToolbarButton tbutton = (ToolbarButton)ItemCollection[i];
				tbutton.Hidden = false;

				if (tbutton.CanUpdateCommandUI && tbutton.Visible)
				{
					tbutton.Raise_UpdateCommandUI();
				}
			}
		}

		/// <summary>
		/// Raises Closed
		/// </summary>
		protected virtual void OnClosed(EventArgs e)
		{
			// After the Closed handlers run, a MenuBar parent is repainted so its opened button no
			// longer looks open.
			EventHandler handler = Closed;
			if (handler != null)
			{
				handler(this, e);
			}

			MenuBar menu = TopLevelBar as MenuBar;
			if (menu != null)
			{
				// update the MenuBar's UI because this PopupMenu has been closed
				menu.Invalidate();
			}
		}

		/// <summary>
		/// Determines if the chain can be closed
		/// </summary>
		protected virtual bool CanCloseChain()
		{
			// False while the first child toolbar or this bar has a popup open. PreFilterMessage
			// uses it to ignore outside releases that belong to an open submenu.
			if (Controls.Count > 0)
			{
				Toolbar control = Controls[0] as Toolbar;
				if ((control != null) && control.IsPopupMenuOpened())
				{
					return false;
				}
			}

			return !IsPopupMenuOpened();
		}

		/// <summary>
		/// Gets the resize area height
		/// </summary>
		/// <returns>
		/// Resize area height
		/// </returns>
		protected int GetResizeAreaHeight()
		{
			// Fixed grip height of 11 pixels, used both for layout and for the hit area.
			return 11;
		}

		#endregion

		private void OnShowAllButtonPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Starts the show-all timer when the button becomes highlighted and stops it when the
			// highlight goes away, so the menu expands only after a continuous hover of
			// ShowAllDelay.
			ShowAllButton button = sender as ShowAllButton;
			if (button != null && e.PropertyName.Equals("Highlighted"))
			{
				m_timerShowAll.Enabled = button.Highlighted;
			}
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			// The show-all timer is one-shot: it disables itself and expands the menu.
			if (sender == m_timerShowAll)
			{
				m_timerShowAll.Enabled = false;
				Expand();
			}
			else if (sender == m_timerScrollDown)
			{
				// There is no upper bound here. When the last item fits, AdjustLayout finds no
				// overflow and switches this timer off.
				m_scrollOffset = m_scrollOffset + 1;
				AdjustLayout();
				Refresh();
			}
			else if (sender == m_timerScrollUp)
			{
				m_scrollOffset = m_scrollOffset - 1;
				// The offset is clamped at zero, and at zero AdjustLayout switches the up timer
				// off.
				if (m_scrollOffset < 0)
				{
					m_scrollOffset = 0;
				}
				AdjustLayout();
				Refresh();
			}
		}

		private void HookInternalControl(bool set)
		{
			// Only a CommandPanel exposes ExecuteCommand, so other embedded controls are neither
			// hooked nor unhooked.
			CommandPanel panel = m_internalControl as CommandPanel;
			if (panel != null)
			{
				if (set)
				{
					panel.ExecuteCommand += new ExecuteCommandEventHandler(OnInternalControlExecuteCommand);
				}
				else
				{
					panel.ExecuteCommand -= new ExecuteCommandEventHandler(OnInternalControlExecuteCommand);
				}
			}
		}
	}
}
