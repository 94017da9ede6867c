/*
 * A ribbon customize menu that handles a single left click itself. An item carrying another button
 * in UserData toggles that button's visibility, and any other item with a command ID forwards that
 * ID to ParentRibbonControl; in both cases the menu chain is closed. On disposal it un-highlights
 * and un-presses the parent menu button.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;

namespace FenvaVo.ControlBars.Ribbon
{
    public class CustomizePopupMenuBar : PopupMenuBar
    {
        private RibbonControl m_parentRibbonControl;
        public CustomizePopupMenuBar(CommandBar topLevelCommandBar, ToolbarMenuButton parentMenuButton) : base(topLevelCommandBar, parentMenuButton)
        {
        }

        public CustomizePopupMenuBar()
        {
        }
        /// <summary>
        /// Called from Dispose so that the menu button which opened this popup is not left drawn as
        /// highlighted or pressed.
        /// </summary>
        private void ResetParentMenuButton()
        {
            if (base.ParentMenuButton != null)
            {
                base.ParentMenuButton.Highlighted = false;
                base.ParentMenuButton.Pressed = false;
            }
            GC.KeepAlive(this);
        }

        public FenvaVo.ControlBars.Ribbon.RibbonControl ParentRibbonControl
        {
            get
            {
                return m_parentRibbonControl;
            }
            set
            {
                m_parentRibbonControl = value;
            }
        }
        /// <summary>
        /// Fixed at true for this menu.
        /// </summary>
        public override bool SmartMode
        {
            get
            {
                return true;
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releases of any other mouse button return without reaching base.OnMouseUp, so they
            // are ignored entirely.
            if (e.Button != MouseButtons.Left)
            {
                GC.KeepAlive(this);
                return;
            }

            // Only single-click releases inside the client area are handled here; double clicks
            // and releases outside fall through to base.OnMouseUp.
            if (e.Clicks == 1)
            {
                Point location = e.Location;
                Rectangle bounds = this.ClientRectangle;
                if (bounds.Contains(location))
                {
                    ToolbarButton clickedButton = this.ButtonFromPoint(e.Location);
                    if (clickedButton == null)
                    {
                        GC.KeepAlive(this);
                        return;
                    }
                    if (clickedButton.UserData != null)
                    {
                        // UserData is expected to hold a ToolbarButton, and a hidden one here is
                        // about to be shown.
                        ToolbarButton targetButton = clickedButton.UserData as ToolbarButton;
                        if (!targetButton.Visible)
                        {
                            Toolbar ownerToolbar = targetButton.ParentCommandBar as Toolbar;
                            if (ownerToolbar != null)
                            {
                                // Removing and re-adding with events disabled moves the hidden
                                // button to the end of its toolbar's items without raising
                                // collection events. For example, items A, B, C with B hidden
                                // become A, C, B, and then B is made visible.
                                ownerToolbar.ItemCollection.DisableEvents = true;
                                ownerToolbar.ItemCollection.Remove(targetButton);
                                ownerToolbar.ItemCollection.Add(targetButton);
                                ownerToolbar.ItemCollection.DisableEvents = false;
                            }
                        }
                        targetButton.Visible = !targetButton.Visible;
                        this.CloseChain(null, false);
                    }
                    else
                    {
                        // An ID of -1 is skipped, so the click is consumed without closing the
                        // menu or calling base. Any other ID expects ParentRibbonControl to be
                        // set.
                        int commandId = clickedButton.ID;
                        if (commandId != -1)
                        {
                            CloseChain(null, false);
                            this.ParentRibbonControl.ProcessContextMenuCommand(commandId);
                        }
                    }
                    GC.KeepAlive(this);
                    return;
                }
            }
            base.OnMouseUp(e);
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Runs before the base disposal, and the finally block still disposes the base
                    // if the reset throws.
                    ResetParentMenuButton();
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
    }
}
