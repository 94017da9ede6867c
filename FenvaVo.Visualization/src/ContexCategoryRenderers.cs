/*
 * Holds the renderers and text colors used to paint one ribbon context category. On disposal it
 * releases its four ControlRenderer instances.
 */
namespace FenvaVo.Visualization
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using FenvaVo.Shared;
	
	public class ContexCategoryRenderers : IDisposable
	{
		public RibbonContextCategoryColor ContextColor;
		public readonly ControlRenderer CtrlPanelBack = new ControlRenderer();
		public readonly ControlRenderer CtrlCaption = new ControlRenderer();
		public readonly ControlRenderer CtrlDefaultButton = new ControlRenderer();
		public readonly ControlRenderer CtrlTab = new ControlRenderer();
		public Color ColorTabTextNormal;
		public Color ColorTabTextHighlighted;
		public Color ColorTabTextActive;
		public Color ColorCaptionText;

		public void Reset()
		{
		}

		/// <summary>
		/// Renderers are released only when disposing is true. The nested try/finally blocks mean
		/// that if one Dispose throws, the rest still run, in the order tab, default button,
		/// caption, panel back.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}

			try
			{
				((IDisposable)CtrlTab).Dispose();
			}
			finally
			{
				try
				{
					((IDisposable)CtrlDefaultButton).Dispose();
				}
				finally
				{
					try
					{
						((IDisposable)CtrlCaption).Dispose();
					}
					finally
					{
						((IDisposable)CtrlPanelBack).Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Runs the managed cleanup and then tells the GC to skip finalization for this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
