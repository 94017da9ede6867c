using System.Collections.Generic;
using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
	public partial class VisualManager2010
	{
		/// <summary>
		/// Creates the manager for one Office 2010 colour scheme; its renderers are created up front,
		/// since Dispose releases them without null checks.
		/// </summary>
		public VisualManager2010(Office2010Style style)
		{
			m_Office2010Style = style;
			ContextCategoryRendererCollectionEx = new Dictionary<RibbonContextCategoryColor, ContexCategoryRenderersEx>();
			RibbonBtnMinimizeIcon = new ImageListEx();
			CtrlRibbonCategoryTabFrame = new ControlRenderer();
			CtrlRibbonPanelBack = new ControlRenderer();
			CtrlRibbonBtnGroupSeparator = new ControlRenderer();
			CtrlRibbonBtnBsNormal = new ControlRenderer();
			CtrlRibbonBtnBsView = new ControlRenderer();
			RibbonBtnBsViewIcon = new ImageListEx();
			RibbonBtnBsListIcon = new ImageListEx();
			RibbonBsSeparatorHorz = new ImageListEx();
			RibbonBsSeparatorVert = new ImageListEx();
			CtrlRibbonBsPanelBack = new ControlRenderer();
			CtrlRibbonBsBtnPush = new ControlRenderer();
			CtrlRibbonBtnMainColorized = new ControlRenderer();
			CtrlRibbonBtnBsNormalColorized = new ControlRenderer();
			CtrlRibbonBtnBsViewColorized = new ControlRenderer();
			CtrlSysBtnBackClose_Normal = new ControlRenderer();
			CtrlSysBtnBackClose_Small = new ControlRenderer();
			CtrlRibbonBtnRadio = new ControlRenderer();
			CtrlRibbonBtnPush = new ControlRenderer();
			CtrlRibbonBtnGroup = new ControlRenderer();
		}

		/// <summary>
		/// Draws the horizontal separator of a popup menu: a dark line over a light one.
		/// </summary>
		protected void DrawSeparator2(ControlVisualDef vd)
		{
			DrawSeparator(vd.Graphics, vd.RectArea, PenSeparatorDark, PenSeparator2, true);
		}
	}
}
