/*
 * A ribbon context menu that turns ExclusiveContextMenuMode on when it is built and off again when
 * it closes, hides or is disposed. When it takes input it remembers the popup menu that was
 * current before it, and Close or CloseChain hands Toolbar.CurrentPopupMenu back to that menu. A
 * clicked command closes both menus first and then passes the command ID to ParentRibbonControl.
 */
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using System;
using System.Runtime.ExceptionServices;
using FenvaVo.ControlBars;

namespace FenvaVo.ControlBars.Ribbon
{
    public class ContextPopupMenuBar : PopupMenuBar
    {
        private RibbonControl m_parentRibbonControl;
        private PopupMenuBar m_currentPopupMenuBar;

        public ContextPopupMenuBar()
        {
            // constructed stays false only if the assignments throw, and in that case the base
            // disposal runs before the exception propagates.
            bool constructed = false;
            try
            {
                CommandPanel.ExclusiveContextMenuMode = true;
                m_currentPopupMenuBar = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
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
        private void ReleaseExclusiveMode()
        {
            CommandPanel.ExclusiveContextMenuMode = false;
        }
        public override void TakeInput()
        {
            // Remembers the menu that was current before this one and clears its highlighted
            // button, so it shows no selection while this menu has input. If this menu is already
            // current, the stored menu is kept.
            if (Toolbar.CurrentPopupMenu != this)
            {
                PopupMenuBar currentMenu = Toolbar.CurrentPopupMenu;
                m_currentPopupMenuBar = currentMenu;
                if (currentMenu != null)
                {
                    currentMenu.ChangeHighlightedButton(null);
                }
            }
            base.TakeInput();
        }
        public override void Close(bool setCaptureToTopLevelBar)
        {
            CommandPanel.ExclusiveContextMenuMode = false;
            base.Close(setCaptureToTopLevelBar);
            // After the base close, the remembered menu becomes current again and receives input,
            // but only if it is not this menu and is not disposed.
            PopupMenuBar previousMenu = m_currentPopupMenuBar;
            if (previousMenu != null && previousMenu != this && !previousMenu.IsDisposed)
            {
                Toolbar.CurrentPopupMenu = m_currentPopupMenuBar;
                m_currentPopupMenuBar.TakeInput();
            }
            GC.KeepAlive(this);
        }
        public override void CloseChain(CommandBar barLast, bool setCaptureToTopLevelBar)
        {
            CommandPanel.ExclusiveContextMenuMode = false;
            base.CloseChain(barLast, setCaptureToTopLevelBar);
            // Unlike Close, this only restores the current-menu pointer; it neither checks
            // IsDisposed nor calls TakeInput on the previous menu.
            PopupMenuBar previousMenu = m_currentPopupMenuBar;
            if (previousMenu != null && previousMenu != this)
            {
                Toolbar.CurrentPopupMenu = previousMenu;
            }
            GC.KeepAlive(this);
        }
        public override void HideChain(CommandBar barLast)
        {
            CommandPanel.ExclusiveContextMenuMode = false;
            base.HideChain(barLast);
        }
        protected override bool OnExecuteCommand(CommandBarManager manager, ToolbarButton button)
        {
            if (this.ParentRibbonControl != null)
            {
                PopupMenuBar previousMenu;
                // The ID is read before anything closes. The previous menu is closed and its
                // reference cleared before this menu's own CloseChain, because otherwise
                // CloseChain would make the closed menu current again.
                int commandId = button.ID;
                previousMenu = m_currentPopupMenuBar;
                if (previousMenu != null)
                {
                    Toolbar.CurrentPopupMenu = previousMenu;
                    m_currentPopupMenuBar.CloseChain(null, false);
                    m_currentPopupMenuBar = null;
                }
                CloseChain(null, false);
                this.ParentRibbonControl.ProcessContextMenuCommand(commandId);
            }
            GC.KeepAlive(this);
            // Reports the command as handled even when no ParentRibbonControl is set, in which
            // case nothing else happens.
            return true;
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Exclusive mode is cleared first, and the finally block still runs the base
                // disposal if that throws.
                try
                {
                    ReleaseExclusiveMode();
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
