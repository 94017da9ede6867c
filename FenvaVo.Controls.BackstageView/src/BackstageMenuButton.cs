using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// Backstage button with a drop-down arrow; a click opens the popup menu of its Menu wrapper
    /// below the button instead of closing the backstage.
    /// </summary>
    [ToolboxItem(false)]
    [Designer(typeof(BackstageMenuButtonDesigner))]
    public class BackstageMenuButton : BackstageButton
    {
        private BackstageMenuButtonWrapper m_menu;

        /// <summary>
        /// Gets or sets the menu button whose popup items this button shows.
        /// </summary>
        [Category("FenvaVo")]
        public BackstageMenuButtonWrapper Menu
        {
            get { return m_menu; }
            set { m_menu = value; }
        }

        [Browsable(false)]
        public override bool IsMenuButton
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the arrow area at the right edge of the client area, which opens the menu.
        /// </summary>
        public Rectangle CalcDesignModeArrowRect()
        {
            Rectangle rect = this.ClinetArea;
            rect.X = rect.Right - 16;
            rect.Width = 16;
            return rect;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rect = CalcDesignModeArrowRect();
            Point center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            Point[] arrow = { new Point(center.X - 3, center.Y - 1), new Point(center.X + 4, center.Y - 1), new Point(center.X, center.Y + 3) };
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.FillPolygon(brush, arrow);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool click = IsPressed;
            base.OnMouseUp(e);
            if (click && m_menu != null)
            {
                m_menu.ShowPopupMenu(PointToScreen(new Point(0, Height)));
            }
        }
    }

    /// <summary>
    /// The menu of a BackstageMenuButton: a menu button that is not placed on a bar and holds the
    /// popup items.
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class BackstageMenuButtonWrapper : ToolbarMenuButton
    {
        /// <summary>
        /// Gets or sets the command bar manager that runs the menu's commands.
        /// </summary>
        public CommandBarManager CommandBarManager
        {
            get { return CmdBarManager; }
            set { CmdBarManager = value; }
        }
    }
}
