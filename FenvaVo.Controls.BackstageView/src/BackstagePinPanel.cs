/*
 * Shows a scrollable list of pin buttons for the backstage view, each a 45-pixel row with a main
 * area and a pin area. Each change to the item collection re-parents buttons to this panel,
 * recomputes their bounds in AdjustLayout and repaints. The mouse handlers track one highlighted
 * and one pressed button across down, move and up. A release on the pressed button either toggles
 * its pin and raises PinStateChanged, or, at run time, may leave backstage mode and then raises
 * the execute command with the button's ID.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Resources;

using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Controls.Shared;

using FenvaVo.ControlBars;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// Summary description for BackstagePinPanel.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(BackstagePinPanel))]
    [Designer(typeof(BackstagePinPanelDesigner))]
    [Description("Displays a list of FenvaVo pin buttons.")]
    public class BackstagePinPanel : CommandPanel
    {
        /// <summary>
        /// BackstagePinPanel buttons collection
        /// </summary>
        private CollectionWithEvents        m_buttons = null;
        /// <summary>
        /// Scroll objects
        /// </summary>
        private VScrollBar                  m_vScrollBar;
        private int                         m_nVertScrollOffset;
        private int                         m_nVertScrollTotal;
        private int                         m_nVertScrollPage;
        /// <summary>
        /// Native width of the scroll bar, captured before the bar is collapsed to zero width;
        /// AdjustLayout restores it only while the content is taller than the client area.
        /// </summary>
        private int                         m_nVScrolWidth;
        /// <summary>
        /// Other fields
        /// </summary>
        private System.Drawing.Image        m_buttonImage;
        private System.Drawing.Image        m_pinOnImage;
        private System.Drawing.Image        m_pinOffImage;
        /// <summary>
        /// Band reserved between the last pinned and the first unpinned button. It stays Empty when
        /// there is no such boundary, which also suppresses the dashed line in OnPaint.
        /// </summary>
        private System.Drawing.Rectangle    m_rectSeparator;
        /// <summary>
        /// Button under the last left press; OnMouseUp acts only if the release lands on this same
        /// button.
        /// </summary>
        private BackstagePinButton          m_pressedButton;
        /// <summary>
        /// Button last under the pointer. Its highlight flags are cleared when the pointer moves
        /// onto another button or leaves the panel.
        /// </summary>
        private BackstagePinButton          m_highlightedButton;
        /// <summary>
        /// Scroll step in pixels, used as the bar's SmallChange.
        /// </summary>
        private int                         m_nRowHeight = 10;
        /// <summary>
        /// Current vertical scroll position in pixels, subtracted from every row's Y in
        /// AdjustLayout. OnVScroll sets it from the bar and AdjustScroll resets it to zero.
        /// </summary>
        private int                         ScrollOffset = 0;
        /// <summary>
        /// Pixel height of all rows, gaps and the separator as laid out by the last AdjustLayout
        /// call.
        /// </summary>
        private int                         m_totalHeight = 0;
        /// <summary>
        /// How far the content overflows the client height. A non-zero value left over once the
        /// content fits tells AdjustLayout to reset the offset and lay out again.
        /// </summary>
        private int                         ScrollMaxOffset = 0;
        /// <summary>
        /// Read in OnMouseUp to decide whether a main-area click leaves backstage mode; it starts
        /// as true.
        /// </summary>
        private bool                        m_bCloseBackstageOnClick;
        /// <summary>
        /// Constructor
        /// </summary>
        public BackstagePinPanel()
        {
            // On any failure the partly built control is disposed and the exception rethrown, so
            // no half-initialized panel is left behind.
            try
            {
                m_buttonImage = null;
                m_pinOnImage = null;
                m_pinOffImage = null;

                m_rectSeparator = Rectangle.Empty;

                // With this subscription, changes to the item list re-parent buttons and relayout
                // the panel through OnCollectionChanged.
                m_buttons = new CollectionWithEvents();
                m_buttons.CollectionChanged += new CollectionChangedHandler(OnCollectionChanged);

                SetStyle(ControlStyles.SupportsTransparentBackColor, true);

                BackColor = Color.FromArgb(255, Color.White);

                m_bCloseBackstageOnClick = true;

                m_nVertScrollOffset = 0;
                m_nVertScrollTotal = 0;
                m_nVertScrollPage = 0;
                m_nVScrolWidth = 0;

                // The bar stays Visible and docked right but is collapsed to width zero;
                // AdjustLayout shows it by restoring m_nVScrolWidth when the rows overflow.
                m_vScrollBar = new VScrollBar();
                Controls.Add(m_vScrollBar);
                m_vScrollBar.Dock = DockStyle.Right;
                m_vScrollBar.Visible = true;
                m_vScrollBar.Scroll += new ScrollEventHandler(OnVScroll);
                m_nVScrolWidth = m_vScrollBar.Width;
                m_vScrollBar.Width = 0;
                m_vScrollBar.SmallChange = m_nRowHeight;
            }
            catch
            {
                Dispose(true);
                throw;
            }

			System.GC.KeepAlive(this);
		} 
        /// <summary>
        /// Events
        /// </summary>
        public event BackstagePinButtonHandler PinStateChanged;
        #region Properties

        /// <summary>
        /// Content visibility makes the designer serialize the buttons themselves rather than the
        /// property reference. The getter recreates the collection if the field is null, so it
        /// never returns null.
        /// </summary>
        [Browsable(true)]
        [Editor(typeof(BackstagePinButtonsCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public override CollectionWithEvents ItemCollection
        {
            get
            {
                if (m_buttons == null)
                {
                    m_buttons = new CollectionWithEvents();
                }

                return m_buttons;
            }
        }
        /// <summary>
        /// Gets or sets the BackstagePinPanel button image.
        /// </summary>
        public System.Drawing.Image ButtonImage
        {
            get
            {
                return m_buttonImage;
            }
            set
            {
                m_buttonImage = value;
            }
        }
        /// <summary>
        /// Gets or sets the BackstagePinPanel pin on image.
        /// </summary>
        public System.Drawing.Image PinOnImage
        {
            get
            {
                return m_pinOnImage;
            }
            set
            {
                m_pinOnImage = value;
            }
        }
        /// <summary>
        /// Gets or sets the BackstagePinPanel pin off image.
        /// </summary>
        public System.Drawing.Image PinOffImage
        {
            get
            {
                return m_pinOffImage;
            }
            set
            {
                m_pinOffImage = value;
            }
        }
        /// <summary>
        /// Gets or sets if clicking this pin button should close backstage view.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool CloseBackstageOnClick
        {
            get
            {
                return m_bCloseBackstageOnClick;
            }
            set
            {
                m_bCloseBackstageOnClick = value;
            }
        }
        /// <summary>
        /// Return the VscrollBar.
        /// </summary>
        [Browsable(false)]
        public VScrollBar ScrollBar
        {
            get
            {
                return m_vScrollBar;
            }
        }
        #endregion
        #region Events Override
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }
        /// <summary>
        /// A resize scrolls back to the top before layout, so the old offset cannot exceed the new
        /// overflow range.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            AdjustScroll();
            AdjustLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The separator is a dashed light gray line drawn 3 pixels above the bottom of its
            // 10-pixel band. For a band from Y 92 to 102, the line runs at Y 99 across the band's
            // width.
            if (!m_rectSeparator.IsEmpty)
            {
                Pen pen = new Pen(System.Drawing.Color.LightGray);
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                pen.DashOffset = 20;
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                Point end = new Point(m_rectSeparator.Right, m_rectSeparator.Bottom-3);
                Point start = new Point(m_rectSeparator.X, m_rectSeparator.Bottom-3);

                e.Graphics.DrawLine(pen, start, end);
            }

			System.GC.KeepAlive(this);
		}

        //-----------------------------------------------
        // Called when the panel collection changes
        //-----------------------------------------------
        protected void OnCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Added pin buttons get this panel as ParentPanel. A Refresh action whose element is a
            // pin button re-parents every item, casting each one to BackstagePinButton. For any
            // action, bounds are recomputed and the panel repainted.
            if (e.Element != null)
            {
                BackstagePinButton pButton = e.Element as BackstagePinButton;
                if (pButton != null)
                {
                    if (e.Action == CollectionChangeAction.Add)
                    {
                        pButton.ParentPanel = this;
                    }
                    else if (e.Action == CollectionChangeAction.Refresh)
                    {
                        for ( int i = 0; i < ItemCollection.Count ; i++ )
                            (this.ItemCollection[i] as BackstagePinButton).ParentPanel = this;
                    }
                }
            }

            AdjustLayout();
            Refresh();
        }

        protected void OnVScroll(object sender, ScrollEventArgs e)
        {
            // The scroll value works directly as a pixel offset because AdjustLayout sets Maximum
            // to the total content height in pixels.
            ScrollOffset = e.NewValue;
            AdjustLayout();
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                // check if not left mouse button
                if (e.Button != MouseButtons.Left)
                {
                    base.OnMouseDown(e);
                    return; 
                }

                Point point = new Point(e.X, e.Y);

                // The main area is tested before the pin area, so a point inside both presses the
                // main button. Left presses are not passed to the base handler.
                CommandObject obj = (CommandObject)ObjectFromPoint(point);
                BackstagePinButton pButton = obj as BackstagePinButton;
                if (pButton != null)
                {
                    if (pButton.ButtonRect.Contains(point))
                    {
                        pButton.Pressed = true;
                        m_pressedButton = pButton;
                    }
                    else if (pButton.PinRect.Contains(point))
                    {
                        pButton.PinPressed = true;
                        m_pressedButton = pButton;
                    }

                    Refresh();
                }
            }
            catch (InvalidOperationException ex)
            {
                // Invalid operations during mouse handling are shown in a message box instead of
                // leaving the event handler.
                MessageBox.Show(ex.Message, "InvalidOperationException");
            }

            System.GC.KeepAlive(this);
		}
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only a move onto a button changes state. Moving over empty space leaves the
            // highlights as they are until OnMouseLeave.
            Point point = new Point(e.X, e.Y);

            BackstagePinButton pButton = ObjectFromPoint(point) as BackstagePinButton;

            if (pButton != null)
            {
                if (m_highlightedButton != null)
                {
                    m_highlightedButton.Highlighted = false;
                    m_highlightedButton.PinHighlighted = false;
                }

                // Moving from the pressed button onto another one cancels the press, so that
                // button shows as released.
                if (m_pressedButton != null && !m_pressedButton.Equals(pButton))
                {
                    m_pressedButton.Pressed = false;
                    m_pressedButton.PinPressed = false;
                }

                // Moving from the main area to the pin area swaps the highlight and drops a
                // main-area press; the next branch does the reverse. Each branch repaints only
                // when the highlight flag actually flips.
                if (pButton.PinRect.Contains(point) && !pButton.PinHighlighted)
                {
                    pButton.PinHighlighted = true;
                    pButton.Highlighted = false;
                    if (pButton.Pressed)
                    {
                        pButton.Pressed = false;
                    }
                    Refresh();
                }
                else if (pButton.ButtonRect.Contains(point) && !pButton.Highlighted)
                {
                    pButton.Highlighted = true;
                    pButton.PinHighlighted = false;
                    if (pButton.PinPressed)
                    {
                        pButton.PinPressed = false;
                    }
                    Refresh();
                }

                m_highlightedButton = pButton;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                // check if not left mouse button
                if (e.Button != MouseButtons.Left)
                {
                    base.OnMouseUp(e);
                    return;
                }

                Point point = new Point(e.X, e.Y);

                BackstagePinButton pButton = ObjectFromPoint(point) as BackstagePinButton;
                // A release counts only over the button that received the press. Releasing
                // elsewhere leaves m_pressedButton set.
                if (pButton != null && pButton.Equals(m_pressedButton))
                {
                    if (pButton.PinRect.Contains(point))
                    {
                        if (pButton.PinPressed)
                        {
                            // Toggling the pin raises PinStateChanged for this button.
                            pButton.PinOn = !pButton.PinOn;
                            pButton.PinPressed = false;

                            OnPinStateChanged(this, new BackstagePinButtonEventArgs(pButton));
                        }
                    }
                    else if (pButton.ButtonRect.Contains(point))
                    {
                        if (pButton.Pressed)
                        {
                            pButton.Pressed = false;
                            // The released state is painted before backstage mode is left and the
                            // command runs.
                            Refresh();

                            // In design mode a click only updates the visual state. At run time
                            // backstage mode is left first, when that is enabled and a ribbon is
                            // set, and the command is raised afterwards with the button's ID.
                            if (GlobalSettings.DesignMode == false)
                            {
                                if (m_bCloseBackstageOnClick == true && BackstageButton.RibbonControl != null)
                                {
                                    BackstageButton.RibbonControl.ExitBackstageMode();
                                }

                                OnExecuteCommand(new ExecuteCommandEventArgs((ICommandObject)pButton, pButton.ID));
                            }
                        }
                    }

                    m_pressedButton = null;
                }
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show(ex.Message, "InvalidOperationException");
            }

            System.GC.KeepAlive(this);
		}

        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                // Leaving the panel clears the highlight and press flags on both tracked buttons.
                // The fields still refer to those buttons afterwards.
                base.OnMouseLeave(e);

                if (m_highlightedButton != null)
                {
                    m_highlightedButton.Highlighted = false;
                    m_highlightedButton.PinHighlighted = false;
                }

                if (m_pressedButton != null)
                {
                    m_pressedButton.Pressed = false;				
                    m_pressedButton.PinPressed = false;
                }

                Refresh();
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show(ex.Message, "InvalidOperationException");
            }

			System.GC.KeepAlive(this);
		}
        #endregion
        #region Events Virtual

        /// <summary>
        /// Raises PinStateChanged with this panel as sender, whatever sender is passed in; nothing
        /// happens when no handler is attached.
        /// </summary>
        public virtual void OnPinStateChanged(object sender, BackstagePinButtonEventArgs e)
        {
            if (this.PinStateChanged != null)
                this.PinStateChanged(this, e);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Stacks buttons top to bottom at full width, each 45 pixels tall with a 1-pixel gap,
        /// starting at minus ScrollOffset. One 10-pixel separator band goes before the first
        /// unpinned button that directly follows a pinned one. Example with pinned, pinned,
        /// unpinned, unpinned and offset 0: buttons at Y 0 and 46, separator from 92 to 102,
        /// buttons at 102 and 148, total 194.
        /// </summary>
        public override void AdjustLayout()
        {
            int fixedHeight = CalcFixedHeight();
            Rectangle r = ClientRectangle;
            // CalcFixedHeight predicts overflow before positioning, so the rows can be narrowed by
            // the scroll bar's current width.
            if (fixedHeight > ClientRectangle.Height)
            {
                m_vScrollBar.Enabled = true;
                r.Width = r.Width - m_vScrollBar.Width;
            }

            // Adjust Buttons
            Point curPos = new Point(0, 0);

            // Adjust current position to scroll offset
            curPos.Y = curPos.Y - ScrollOffset;
            // Total height counts each button plus its 1 pixel gap, and the separator band.
            m_totalHeight = 0;

            m_rectSeparator = Rectangle.Empty;
            for (int i = 0 ; i < ItemCollection.Count ; i++ )
            {
                var button = (BackstagePinButton)this.ItemCollection[i];

                // m_rectSeparator was cleared above, so its IsEmpty check limits the band to the
                // first pinned-to-unpinned boundary.
                if ( i != 0 && !button.PinOn && m_rectSeparator.IsEmpty && ((BackstagePinButton)this.ItemCollection[i-1]).PinOn)
                {
                    m_rectSeparator = new Rectangle(curPos, new Size(r.Width, 10));
                    curPos.Y += 10;
                    m_totalHeight += 10;
                }

                button.Bounds = new Rectangle(curPos, new Size(r.Width, 45));

                curPos.Y += button.Bounds.Height;
                curPos.Y += 1;

                m_totalHeight += button.Bounds.Height + 1;
            }

            m_vScrollBar.Minimum = 0;

            // With a total of 194 and a client height of 150, the bar gets its native width,
            // Maximum 194 and LargeChange 150, and ScrollMaxOffset becomes 44. The bar's value can
            // then reach Maximum minus LargeChange plus 1, here 45.
            if (m_totalHeight > ClientRectangle.Height)
            {
                m_vScrollBar.Enabled = true;
                m_vScrollBar.Width = m_nVScrolWidth;
                m_vScrollBar.Maximum = m_totalHeight;
                m_vScrollBar.LargeChange = Math.Max(1, ClientRectangle.Height);

                ScrollMaxOffset = m_totalHeight - ClientRectangle.Height;
            }
            else
            {
                m_vScrollBar.Width = 0;
                m_vScrollBar.Maximum = 0;
                m_vScrollBar.Enabled = false;

                // When content that used to overflow now fits, the offset is zeroed and layout
                // runs once more so the rows move back to Y 0. The repeat stops because
                // ScrollMaxOffset is now 0.
                if (ScrollMaxOffset != 0)
                {
                    ScrollMaxOffset = 0;
                    ScrollOffset = 0;

                    AdjustLayout();
                }
            }
        }

        /// <summary>
        /// Returns the height the rows need without scrolling: 46 pixels per button, plus 10 for
        /// the separator under the same boundary rule as AdjustLayout. Two pinned buttons followed
        /// by two unpinned ones give 194. The result does not depend on ScrollOffset or control
        /// size.
        /// </summary>
        public int CalcFixedHeight()
        {
            int height = 0;
            bool separatorAdded = false;
            for (int i = 0 ; i < ItemCollection.Count ; i++ )
            {
                BackstagePinButton button = (BackstagePinButton)this.ItemCollection[i];
                if ( i != 0 && !button.PinOn && !separatorAdded && ((BackstagePinButton)this.ItemCollection[i-1]).PinOn)
                {
                    height += 10;
                    separatorAdded = true;
                }
                height += 46;
            }

			System.GC.KeepAlive(this);
			return height;
        }

        public void AdjustScroll()
        {
            // Returns to the top by resetting the bar value, the offset and the overflow mark; the
            // next AdjustLayout recomputes the range.
            m_vScrollBar.Value = 0;
            ScrollMaxOffset = 0;
            ScrollOffset = 0;
        }

        //--------------------------------------------------
        // Reorder a pin button base on its pin state
        //--------------------------------------------------
        public void AdjustPinPos(BackstagePinButton button)
        {
            // Buttons that are not in this panel's list are ignored.
            if (!ItemCollection.Contains(button))
            {
    			System.GC.KeepAlive(this);
				return;
			}

            // WM_SETREDRAW with 0 suspends painting while the list is reordered and laid out.
            // Turning it back on with 1 does not repaint by itself, so a repaint must be requested
            // separately.
            Win32API.SendMessage(this.Handle, Win32.WM_SETREDRAW, 0, 0); // disable redrawing

            int pos;

            // add the button in a position depending on its pin state
            if (button.PinOn)
                pos = 0;
            else
                pos = ItemCollection.Count - 1;

            // DisableEvents is held around the move, and layout is redone explicitly right after.
            ItemCollection.DisableEvents = true;
            ItemCollection.Remove(button);
            ItemCollection.Insert(pos, button);
            ItemCollection.DisableEvents = false;

            AdjustLayout();

            Win32API.SendMessage(this.Handle, Win32.WM_SETREDRAW, 1, 0); // enable redrawing
            
			System.GC.KeepAlive(this);
		}

        /// <summary>
        /// Appends the button at the end, then lays out and repaints. It does not reorder by pin
        /// state; AdjustPinPos does that.
        /// </summary>
        public void AddPinButton(BackstagePinButton button)
        {
            ItemCollection.Add(button);

            AdjustLayout();
            Refresh();
        }
        #endregion
        #region Serialization
        /// <summary>
        /// Follows the ShouldSerialize naming pattern the designer serializer reads, so the image
        /// is written only when one is set. The two pin-image methods below work the same way.
        /// </summary>
        public bool ShouldSerializeButtonImage()
        {
            if ( m_buttonImage == null )
            {
                return false;
            }

            return true;
        }

        public bool ShouldSerializePinOnImage()
        {
            if ( m_pinOnImage == null )
            {
                return false;
            }

            return true;
        }

        public bool ShouldSerializePinOffImage()
        {
            if ( m_pinOffImage == null )
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
