/*
 * Paints a ToolStrip by handing the drawing to a VisualManager. Border and background requests
 * become descriptor objects with fixed sizes and flags, and the manager draws from them. The
 * manager comes from VisualProvider when one is set and from VisualManager.GetInstance()
 * otherwise. Separators are drawn as a thin strip inset from the left, item checks are painted
 * only when the global manager allows it, and menu-item backgrounds keep the base painting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
    public class MenuStripRendererEx : ToolStripRenderer
    {
        public MenuStripRendererEx() : base()
        {
            // Each construction writes this type's name into ObjectName.MenuRendererName,
            // overwriting any earlier value.
            ObjectName.MenuRendererName = typeof(MenuStripRendererEx).Name;
            m_visualProvider = null;
        }

		public IVisualizationProvider VisualProvider
		{
			get
			{
				return m_visualProvider;
			}
			set
			{
				m_visualProvider = value;
			}
		}
        
        /// <summary>
        /// Resolves the manager on every call, so a change to VisualProvider takes effect at the
        /// next paint.
        /// </summary>
        protected VisualManager GetVisualManager()
		{
            IVisualizationProvider iVisualizationProvider = m_visualProvider;
            VisualManager manager;
            if (iVisualizationProvider == null)
            {
                manager = VisualManager.GetInstance();
                GC.KeepAlive(this);
                return manager;
            }
            manager = iVisualizationProvider.GetVisualManager();
            GC.KeepAlive(this);
            return manager;
        }

        /// <summary>
        /// Describes the border with 2-pixel edges on all sides, horizontal layout, no floating or
        /// customize state, and nominal 16x16 images on 22x22 buttons, then lets the manager draw
        /// it over the affected bounds.
        /// </summary>
        protected override void OnRenderToolStripBorder(System.Windows.Forms.ToolStripRenderEventArgs e)
        {
            Rectangle bounds = e.AffectedBounds;
            DrawBarBorderDef def = new DrawBarBorderDef(e.Graphics, bounds, this);
            def.LeftBorder = 2;
            def.RightBorder = 2;
            def.TopBorder = 2;
            def.BottomBorder = 2;
            def.IsHorizontal = true;
            def.IsDialogControl = false;
            def.IsRegularToolbarMode = false;
            def.IsFloating = false;
            def.FillAsRegularControlBar = false;
            def.IsQuickCustomizeMode = false;
            def.IgnoreCustomizeMode = true;
            def.IsCustomizeMode = false;
            Size imageSize = new Size(16, 16);
            def.ImageSize = imageSize;
            Size buttonSize = new Size(22, 22);
            def.ButtonSize = buttonSize;
            def.InternalClientRect = bounds;
            GetVisualManager().OnDrawBarBorder(def);
            GC.KeepAlive(this);
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            OnDrawBackground(e);
        }

        /// <summary>
        /// After the base painting, a menu item gets its Bounds filled with solid green; other
        /// items keep only the base result.
        /// </summary>
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            base.OnRenderButtonBackground(e);
            ToolStripMenuItem menuItem = e.Item as ToolStripMenuItem;
            if (menuItem != null)
            {
                Rectangle bounds = menuItem.Bounds;
                e.Graphics.FillRectangle(Brushes.Green, bounds);
            }
            GC.KeepAlive(this);
            return;
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            base.OnRenderMenuItemBackground(e);
            return;
        }
        
        protected void OnDrawBackground(ToolStripRenderEventArgs e)
        {
            Graphics graphics = e.Graphics;
            // Uses the strip's whole client rectangle rather than the event's affected bounds, so
            // the manager always fills the full strip.
            Rectangle bounds = e.ToolStrip.ClientRectangle;
            ControlVisualDef def = new ControlVisualDef(e.Graphics, bounds, this);
            def.IsHorizontal = true;
            def.IsDialogControl = false;
            def.IsRegularToolbarMode = false;
            def.IsFloating = false;
            def.FillAsRegularControlBar = false;
            def.IsQuickCustomizeMode = false;
            def.IgnoreCustomizeMode = true;
            def.IsCustomizeMode = false;
            Size imageSize = new Size(16, 16);
            def.ImageSize = imageSize;
            Size buttonSize = new Size(22, 22);
            def.ButtonSize = buttonSize;
            def.InternalClientRect = bounds;
            GetVisualManager().OnFillBarBackground(def);
            GC.KeepAlive(this);
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle bounds = e.ToolStrip.ClientRectangle;
            // Builds a 2-pixel-high strip at the top of the client area, starting 30 pixels in: a
            // client rectangle at X 0 with width 200 gives X 30 and width 170.
            bounds.Height = 2;
            bounds.Width = bounds.Width - 30;
            bounds.X = bounds.X + 30;
            ControlVisualDef def = new ControlVisualDef(graphics, bounds, this);
            def.IsRegularToolbarMode = true;
            def.PopupMenuMode = true;
            def.IsHorizontal = false;
            def.IsDialogControl = false;
            GetVisualManager().OnDrawSeparator(def);
            GC.KeepAlive(this);
        }
        
        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
		{
			// Checks the global manager, not VisualProvider; when it declines, no check mark is
			// drawn.
			if (VisualManager.GetInstance().IsToolStripMenuCheckPainting())
			{
				base.OnRenderItemCheck(e);
            }
		}
        
        private IVisualizationProvider m_visualProvider;
    }
}
