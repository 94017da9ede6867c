/*
 * Lays out, paints and drives a vertical menu of OutlookMenuItem entries held in an
 * OutlookMenuItemsCollection, which gives each inserted item this bar as its parent. AdjustLayout
 * stacks the visible items and sizes the panel to fit them, and all painting goes through the
 * shared VisualManager. Each bar registers with the shared MessageFilter when constructed and
 * unregisters when disposed. Up and Down keys move the highlight with wrap-around, and Escape
 * completes a parent OutlookPopupMenu's selection. An executed enabled item is passed by ID to the
 * owning OutlookBarControl, and then the popup's selection is completed.
 */
namespace FenvaVo.Controls.OutlookBar
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    using FenvaVo.Controls.Shared;
    using FenvaVo.Shared;
    using FenvaVo.Shared.Localization;

    using FenvaVo.Visualization;

    #endregion // Using directives.

    /// <summary>
    /// Kept out of the Toolbox and the designer, so instances are created in code rather than
    /// placed on a form.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    [System.ComponentModel.DesignTimeVisible(false)]
    public class OutlookMenuBar : FenvaVo.Controls.Shared.CommandPanel, System.Windows.Forms.IMessageFilter
    {
		#region OutlookMenuBar Class Members

		// Constructors / Destructors


        public OutlookMenuBar(OutlookBarControl outlookbar)
        {
            // Stays false until every step has run; if one throws, the finally disposes the base
            // control and the exception still propagates.
            var succeeded = false;
            try
            {
                // typeof(...).Name is never null, so both type names are always written to the
                // shared ObjectName settings.
                if (typeof(OutlookMenuBar).Name != null)
                {
                    FenvaVo.Shared.ObjectName.OutlookMenuBarName = typeof(OutlookMenuBar).Name;
                }

                if (typeof(OutlookMenuItem).Name != null)
                {
                    FenvaVo.Shared.ObjectName.OutlookMenuItemName = typeof(OutlookMenuItem).Name;
                }

                // Passing this bar lets the collection set each inserted item's ParentCommandBar.
                this.m_menuButtons = new OutlookMenuItemsCollection(this);

                this.HighlightMode = CommandPanelHighlightMode.HighlightColor;

                this.m_outlookbar = outlookbar;

                // Registration is the last real step, so a constructor that fails earlier leaves
                // no registration behind; Dispose(true) removes it.
                FenvaVo.Shared.MessageFilter.GetInstance().RegisterObject(this);

                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Same setup as the other constructor, except that no OutlookBarControl is stored in
        /// m_outlookbar.
        /// </summary>
        public OutlookMenuBar()
        {
            var succeeded = false;
            try
            {
                if (typeof(OutlookMenuBar).Name != null)
                {
                    FenvaVo.Shared.ObjectName.OutlookMenuBarName = typeof(OutlookMenuBar).Name;
                }

                if (typeof(OutlookMenuItem).Name != null)
                {
                    FenvaVo.Shared.ObjectName.OutlookMenuItemName = typeof(OutlookMenuItem).Name;
                }

                this.m_menuButtons = new OutlookMenuItemsCollection(this);

                this.HighlightMode = CommandPanelHighlightMode.HighlightColor;

                FenvaVo.Shared.MessageFilter.GetInstance().RegisterObject(this);

                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The disposing path unregisters from the shared MessageFilter, and the finally still runs
        /// base cleanup if that throws; the finalizer path (A_0 false) runs only base cleanup.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.UnregisterMessageFilter();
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

        #endregion
        #region IMessageFilter Members

        /// <summary>
        /// Only the Win32 key-down and system-key-down messages reach ProcessKeyEventArgs, whose
        /// result decides whether the message is consumed; every other message returns false and is
        /// dispatched normally.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case 256:
                case 260:
                    return this.ProcessKeyEventArgs(ref m);
            }

            return false;
        }

        #endregion

        #region Cleanup

        // Destructors

        private void UnregisterMessageFilter()
        {
            FenvaVo.Shared.MessageFilter.GetInstance().UnRegisterObject(this);
        }

        #endregion

		#endregion // OutlookMenuBar members.


        #region CommandPanel.ItemCollection Interface

        public override FenvaVo.Shared.CollectionWithEvents ItemCollection
        {
            get { return this.m_menuButtons; }
        }
        #endregion // CommandPanel.ItemCollection Interface.

        #region CommandPanel.AdjustLayout Interface

        /// <summary>
        /// The first pass places visible items from (1, 2) downward at the size OnCalculateSize
        /// asks for, summing heights and tracking the widest. The second pass gives every non-null
        /// item that widest width, hidden items included at their last location. For example,
        /// visible items 50, 70 and 60 wide and 20 tall all become 70 wide, and the panel becomes
        /// 72 by 64.
        /// </summary>
        public override void AdjustLayout()
        {
            var nMaxWidth = 0;
            var nActualHeight = 0;
            var nVerticalOffset = new System.Drawing.Point(1, 2);

            // Fill buttons column and calculate the correct buttons width
            nActualHeight = 0;
            for (var nIndex = 0; nIndex < this.ItemCollection.Count; nIndex++)
            {
                var button = (OutlookMenuItem)this.ItemCollection[nIndex];

                if (button != null)
                {
                    if (button.Visible)
                    {
                        // Each item is offered the base column width and row height and may ask
                        // for a different size.
                        var sizeButton = new Size(this.GetColumnWidth(), this.GetRowHeight());
                        var sizeWanted = button.OnCalculateSize(sizeButton);
                        System.Drawing.Rectangle rectangle;

                        nActualHeight += sizeWanted.Height;

                        // The first visible item sits at y = 2 and each later one right below the
                        // one above it, hidden items taking no room. For example, three 20-pixel
                        // rows land at y = 2, 22 and 42.
                        rectangle = new Rectangle(nVerticalOffset, sizeWanted);
                        button.Bounds = rectangle;
                        nVerticalOffset.Y += sizeWanted.Height;

                        nMaxWidth = Math.Max(sizeWanted.Width, nMaxWidth);
                    }
                }
            }

            for (var nIndex = 0; nIndex < this.ItemCollection.Count; nIndex++)
            {
                var abstractMenuButton = (OutlookMenuItem)this.ItemCollection[nIndex];

                if (abstractMenuButton != null)
                {
                    var boundsButton = new Rectangle();

                    var sizeButton = abstractMenuButton.Bounds.Size;

                    var location = abstractMenuButton.Bounds.Location;

                    var absMenu = new Rectangle(location, sizeButton);

                    boundsButton = absMenu;
                    boundsButton.Width = nMaxWidth;

                    abstractMenuButton.Bounds = boundsButton;
                }
            }

            // Adds 2 pixels to the width and 4 to the height beyond the item extents; the items
            // start at x = 1 and y = 2.
            base.Width = nMaxWidth;
            base.Width = base.Width + 2;
            base.Height = nActualHeight;
            base.Height = base.Height + 2;
            base.Height = base.Height + 2;
        }

        /// <summary>
        /// Left empty without calling the base, so resizes, including the ones AdjustLayout makes,
        /// run no base resize handling.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
        }

        #endregion

        #region CommandPanel.HighlightNextButton Interface

        /// <summary>
        /// With nothing highlighted, the start is -1 going forward or Count going backward, so the
        /// first candidate is the first or the last item.
        /// </summary>
        public void HighlightNextButton([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool forward)
        {
            int Index;
            OutlookMenuItem pItem;
            int nMenuSize;

            if (this.HighlightedObject == null)
            {
                nMenuSize = forward ? -1 : this.ItemCollection.Count;
            }
            else
            {
                nMenuSize = ((OutlookMenuItemsCollection)this.ItemCollection).IndexOf(this.HighlightedObject);
            }

            Index = forward ? nMenuSize + 1 : nMenuSize - 1;

            pItem = null;

            int nIndex = 0;

            // Tries at most Count candidates, wrapping below 0 to the last item and past the end
            // to item 0, and stops at the first visible one. With four items, the third
            // highlighted and the fourth hidden, forward tries index 3, skips it and lands on
            // index 0.
            while (nIndex < this.ItemCollection.Count)
            {
                if (Index < 0)
                {
                    Index = this.ItemCollection.Count - 1;
                }

                if (Index > (this.ItemCollection.Count - 1))
                {
                    Index = 0;
                }

                pItem = (OutlookMenuItem)this.ItemCollection[Index];

                if (pItem.Visible)
                {
                    break;
                }

                Index = forward ? Index + 1 : Index - 1;

                nIndex = nIndex + 1;
            }

            // nIndex stays below Count only when the loop stopped on a visible item; if every item
            // is hidden or the collection is empty, the highlight is unchanged.
            if ((pItem != null) && (nIndex <= (this.ItemCollection.Count - 1)))
            {
                this.ChangeHighlightedButton(pItem);
            }
            else
            {
                System.GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Clears the old item's highlight and sets the new one's, skipping both when the button is
        /// already the highlighted one.
        /// </summary>
        public void ChangeHighlightedButton(OutlookMenuItem button)
        {
            if (button != this.HighlightedObject)
            {
                if (this.HighlightedObject != null)
                {
                    this.HighlightedObject.Highlighted = false;
                }

                if (button != null)
                {
                    button.Highlighted = true;
                }

                this.HighlightedObject = button;
            }

            // A null button also clears Highlighted on every item in the collection, not just on
            // the tracked one.
            if (button == null)
            {
                var i = 0;

                if (0 < this.m_menuButtons.Count)
                {
                    do
                    {
                        this.m_menuButtons[i].Highlighted = false;

                        i = i + 1;
                    } while (i < this.m_menuButtons.Count);
                }

                this.HighlightedObject = null;
            }
        }

        #endregion

        #region CommandPanel.OnPaint Interface

        /// <summary>
        /// Describes the bar to the VisualManager as a horizontal, non-floating bar outside every
        /// customize mode, with 16 by 16 images and 22 by 22 buttons; Bounds is passed as the outer
        /// rectangle and ClientRectangle as the inner one.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            ControlVisualDef pDef;

            Rectangle boundInternalClient;
            Size size, imageSize;

            Rectangle bounds = this.Bounds;

            pDef = new ControlVisualDef(e.Graphics, bounds, this);

            pDef.IsHorizontal = true;
            pDef.IsDialogControl = false;
            pDef.IsRegularToolbarMode = false;
            pDef.IsFloating = false;
            pDef.FillAsRegularControlBar = false;
            pDef.IsQuickCustomizeMode = false;
            pDef.IgnoreCustomizeMode = true;
            pDef.IsCustomizeMode = false;

            imageSize = new Size(16, 16);
            pDef.ImageSize = imageSize;

            size = new Size(22, 22);
            pDef.ButtonSize = size;

            boundInternalClient = this.ClientRectangle;
            pDef.InternalClientRect = boundInternalClient;

            VisualManager.GetInstance().OnFillBarBackground(pDef);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Base painting runs first, so the 2-pixel border on each side is drawn over it; here
        /// Bounds is passed as both rectangles.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            DrawBarBorderDef pDef;

            Rectangle bounds = this.Bounds;

            pDef = new DrawBarBorderDef(e.Graphics, bounds, this);

            pDef.LeftBorder = 2;
            pDef.RightBorder = 2;
            pDef.TopBorder = 2;
            pDef.BottomBorder = 2;

            pDef.IsHorizontal = true;
            pDef.IsDialogControl = false;
            pDef.IsRegularToolbarMode = false;
            pDef.IsFloating = false;
            pDef.FillAsRegularControlBar = false;
            pDef.IsQuickCustomizeMode = false;
            pDef.IgnoreCustomizeMode = true;
            pDef.IsCustomizeMode = false;

            Size imageSize = new Size(16, 16);
            pDef.ImageSize = imageSize;

            Size size;
            size = new Size(22, 22);
            pDef.ButtonSize = size;

            pDef.InternalClientRect = bounds;

            FenvaVo.Visualization.VisualManager.GetInstance().OnDrawBarBorder(pDef);
            System.GC.KeepAlive(this);
        }

        #endregion

        #region CommandPanel.OnPreProcessMessage Interface

        /// <summary>
        /// Escape does nothing unless the parent is an OutlookPopupMenu; Down highlights the next
        /// visible item, Up the previous one, and other keys are ignored.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            OutlookPopupMenu pPopupMenu;

            Keys key = e.KeyCode;

            if (key != System.Windows.Forms.Keys.Escape)
            {
                if (key != System.Windows.Forms.Keys.Up)
                {
                    if (key != System.Windows.Forms.Keys.Down)
                    {
                        System.GC.KeepAlive(this);
                    }
                    else
                    {
                        this.HighlightNextButton(true);
                    }
                }
                else
                {
                    this.HighlightNextButton(false);
                }
            }
            else
            {
                pPopupMenu = this.Parent as OutlookPopupMenu;
                if (pPopupMenu != null)
                {
                    pPopupMenu.CompleteSelection();
                }
            }
        }

        /// <summary>
        /// Acts only while this bar holds mouse capture, and then marks every key handled,
        /// including keys the other overload ignores.
        /// </summary>
        public virtual void OnKeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (this.Capture)
            {
                this.OnKeyDown(e);
                e.Handled = true;
            }

            System.GC.KeepAlive(this);
        }
        #endregion

        #region CommandPanel.ExecuteCommand Interface

        /// <summary>
        /// raise_ExecuteCommand is called for every command, enabled or not. Only an enabled
        /// OutlookMenuItem is passed by ID, with the parent popup, to the OutlookBarControl, and
        /// then the popup's selection is completed; anything else returns right after
        /// raise_ExecuteCommand.
        /// </summary>
        protected override void OnExecuteCommand(FenvaVo.Controls.Shared.ExecuteCommandEventArgs e)
        {
            // Proxy event to parent.
            this.raise_ExecuteCommand(this, e);

            OutlookPopupMenu pPopupMenu = this.Parent as OutlookPopupMenu;

            // Proceed.
            var menuItem = e.CommandObject as OutlookMenuItem;
            if ((menuItem != null) && menuItem.Enabled)
            {
                this.m_outlookbar.ProcessMenuCommand(menuItem.ID, pPopupMenu);
            }

            if ((menuItem == null) || !menuItem.Enabled)
            {
                System.GC.KeepAlive(this);

                return;
            }

            pPopupMenu.CompleteSelection();
            System.GC.KeepAlive(this);
        }

        #endregion

        // Fields
        private OutlookMenuItemsCollection m_menuButtons;
        /// <summary>
        /// Receives menu commands; only the constructor that takes an OutlookBarControl sets it.
        /// </summary>
        private OutlookBarControl m_outlookbar;
    }
}
