namespace FenvaVo.ControlBars.Ribbon
{
	#region Using directives
	using FenvaVo.ControlBars;
	using FenvaVo.Shared;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.Resources;
	using System.Windows.Forms;
	#endregion

	/// <summary>
	/// Provides the common functionality for scrollable palette button popups.
	/// This class should be used as a base for all popup menu bars, which have
	/// palette-style representation (like ToolbarPaletteButton or
	/// SmartHintPopupMenu).
	/// </summary>
	public class ScrollablePalettePopupBar : PopupMenuBar
	{
		/// <summary>
		/// Palette mode with a one-pixel border on every side; both constructors share this setup.
		/// </summary>
		void CommonInit()
		{
			base.PaletteMode = true;
			base.LeftBorder = 1;
			base.TopBorder = 1;
			base.RightBorder = 1;
			base.BottomBorder = 1;
		}

		public ScrollablePalettePopupBar(CommandBar topLevelCommandBar, ToolbarMenuButton parentMenuButton) : base(topLevelCommandBar, parentMenuButton)
		{
			bool fInit = false;
			// A failure in CommonInit disposes the control before the exception escapes the
			// constructor.
			try
			{
				CommonInit();
				fInit = true;
			}
			finally
			{
				if (!fInit)
					base.Dispose(true);
			}
		}

		public ScrollablePalettePopupBar()
		{

			bool fInit = false;
			try
			{
				CommonInit();
				fInit = true;
			}
			finally
			{
				if (!fInit)
					base.Dispose(true);
			}


		}


		#region Custom methods
		private void DoDispose()
		{
		}
		#endregion

		#region Custom overrides

		/// <summary>
		/// Performs additional drawing of the scroll button bar background.
		/// Important: ScrollablePalettePopupBar will not draw control's background
		/// when overriden.
		/// </summary>
		public override void OnDrawBackground(Graphics grph)
		{
			base.OnDrawBackground(grph);
		}
		#endregion

		#region Layout event handlers (overrides)
		/// <summary>
		/// Draws the popup bar over its client rectangle.
		/// </summary>
		/// <param name="e">Paint event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws over the whole client area in OnPaint, while background painting and filling
			// are left empty, so nothing is painted beneath it first.
			Rectangle rect = this.ClientRectangle;
			base.OnDraw(e.Graphics, rect);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnFillBackground(Graphics graphics)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Release the managed resources you added in
				// this derived class here.
				try
				{
					// The finally block ensures base disposal still runs even if DoDispose throws.
					DoDispose();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}

			// Call Dispose in the base class.
			base.Dispose(false);
		}

		#endregion


		public static int LeftMargin = 2;
		public static int TopMargin = 2;
	}
}
