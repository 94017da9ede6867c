using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The tools of the ImageEditor; the value is also the index of the tool button and of its
	/// image in the tool strip. The tools up to ModeEllipse draw, the others are one-shot
	/// commands.
	/// </summary>
	public enum ImageEditMode
	{
		ModeUndefined = -1,
		ModePen = 0,
		ModeFill,
		ModePick,
		ModeLine,
		ModeSquare,
		ModeEllipse,
		ModeCopy,
		ModePaste,
		ModeClear
	}

	/// <summary>
	/// The magnified editing grid of the ImageEditor: one cell per pixel of EditedImage. The
	/// left button paints with the editor's selected colour, the right button with transparent,
	/// using the editor's current tool.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class ImageEditorArea : Control
	{
		private readonly ImageEditor m_editor;
		private Bitmap m_image;
		private Bitmap m_backup;
		private Point m_startPixel;
		private bool m_tracking;
		private MouseButtons m_trackButton;

		public ImageEditorArea(ImageEditor editor)
		{
			m_editor = editor;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			m_image = new Bitmap(16, 16);
		}

		/// <summary>
		/// Gets or sets the edited image; the area works on its own copy.
		/// </summary>
		public Bitmap EditedImage
		{
			get { return m_image; }
			set
			{
				Bitmap old = m_image;
				m_image = value == null ? new Bitmap(16, 16) : new Bitmap(value);
				if (old != null)
				{
					old.Dispose();
				}
				Invalidate();
				OnImageChanged();
			}
		}

		/// <summary>
		/// Puts a copy of the image on the clipboard.
		/// </summary>
		public void CopyImage()
		{
			Clipboard.SetImage(new Bitmap(m_image));
		}

		/// <summary>
		/// Replaces the image with the clipboard bitmap, scaled to the image size.
		/// </summary>
		public void PasteImage()
		{
			if (!Clipboard.ContainsImage())
			{
				return;
			}
			Image pasted = Clipboard.GetImage();
			if (pasted == null)
			{
				return;
			}
			Bitmap result = new Bitmap(m_image.Width, m_image.Height);
			using (Graphics g = Graphics.FromImage(result))
			{
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.DrawImage(pasted, new Rectangle(0, 0, result.Width, result.Height));
			}
			pasted.Dispose();
			EditedImage = result;
			result.Dispose();
		}

		/// <summary>
		/// Makes every pixel transparent.
		/// </summary>
		public void ClearImage()
		{
			using (Graphics g = Graphics.FromImage(m_image))
			{
				g.Clear(Color.Transparent);
			}
			Invalidate();
			OnImageChanged();
		}

		/// <summary>
		/// Gets the rectangle of one pixel cell on the screen of the area.
		/// </summary>
		protected Rectangle CellRect(int x, int y)
		{
			int cell = CellSize;
			Point origin = GridOrigin;
			return new Rectangle(origin.X + x * cell, origin.Y + y * cell, cell, cell);
		}

		protected int CellSize
		{
			get
			{
				int cell = Math.Min((ClientSize.Width - 1) / Math.Max(1, m_image.Width), (ClientSize.Height - 1) / Math.Max(1, m_image.Height));
				return Math.Max(1, cell);
			}
		}

		protected Point GridOrigin
		{
			get
			{
				int cell = CellSize;
				return new Point((ClientSize.Width - cell * m_image.Width) / 2, (ClientSize.Height - cell * m_image.Height) / 2);
			}
		}

		/// <summary>
		/// Gets the pixel under a point of the area, or (-1,-1) outside the grid.
		/// </summary>
		public Point PixelFromPoint(Point pt)
		{
			int cell = CellSize;
			Point origin = GridOrigin;
			int x = (pt.X - origin.X) / cell;
			int y = (pt.Y - origin.Y) / cell;
			if (pt.X < origin.X || pt.Y < origin.Y || x >= m_image.Width || y >= m_image.Height)
			{
				return new Point(-1, -1);
			}
			return new Point(x, y);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(SystemColors.Control);
			int cell = CellSize;
			for (int y = 0; y < m_image.Height; y++)
			{
				for (int x = 0; x < m_image.Width; x++)
				{
					Rectangle rect = CellRect(x, y);
					Color color = m_image.GetPixel(x, y);
					if (color.A < 255)
					{
						g.FillRectangle(Brushes.White, rect);
					}
					if (color.A > 0)
					{
						using (SolidBrush brush = new SolidBrush(color))
						{
							g.FillRectangle(brush, rect);
						}
					}
				}
			}
			Point origin = GridOrigin;
			using (Pen pen = new Pen(SystemColors.ControlDark))
			{
				for (int x = 0; x <= m_image.Width; x++)
				{
					g.DrawLine(pen, origin.X + x * cell, origin.Y, origin.X + x * cell, origin.Y + cell * m_image.Height);
				}
				for (int y = 0; y <= m_image.Height; y++)
				{
					g.DrawLine(pen, origin.X, origin.Y + y * cell, origin.X + cell * m_image.Width, origin.Y + y * cell);
				}
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Point pixel = PixelFromPoint(e.Location);
			if (pixel.X < 0 || (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right))
			{
				return;
			}
			Color color = DrawColor(e.Button);
			switch (m_editor.CurrentTool)
			{
				case ImageEditMode.ModePen:
					m_tracking = true;
					m_trackButton = e.Button;
					SetPixel(pixel, color);
					break;
				case ImageEditMode.ModeFill:
					FloodFill(pixel, color);
					break;
				case ImageEditMode.ModePick:
					m_editor.SelectedColor = m_image.GetPixel(pixel.X, pixel.Y);
					break;
				case ImageEditMode.ModeLine:
				case ImageEditMode.ModeSquare:
				case ImageEditMode.ModeEllipse:
					m_tracking = true;
					m_trackButton = e.Button;
					m_startPixel = pixel;
					m_backup = new Bitmap(m_image);
					DrawShape(pixel, color);
					break;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!m_tracking)
			{
				return;
			}
			Point pixel = PixelFromPoint(e.Location);
			if (pixel.X < 0)
			{
				return;
			}
			Color color = DrawColor(m_trackButton);
			if (m_editor.CurrentTool == ImageEditMode.ModePen)
			{
				SetPixel(pixel, color);
			}
			else if (m_backup != null)
			{
				DrawShape(pixel, color);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_tracking = false;
			if (m_backup != null)
			{
				m_backup.Dispose();
				m_backup = null;
			}
		}

		private Color DrawColor(MouseButtons button)
		{
			return button == MouseButtons.Right ? Color.Transparent : m_editor.SelectedColor;
		}

		private void SetPixel(Point pixel, Color color)
		{
			if (m_image.GetPixel(pixel.X, pixel.Y).ToArgb() != color.ToArgb())
			{
				m_image.SetPixel(pixel.X, pixel.Y, color);
				Invalidate(CellRect(pixel.X, pixel.Y));
				OnImageChanged();
			}
		}

		/// <summary>
		/// Redraws the line, rectangle or ellipse from the pixel the drag started on to the
		/// given pixel over the image as it was when the drag started.
		/// </summary>
		private void DrawShape(Point pixel, Color color)
		{
			using (Graphics g = Graphics.FromImage(m_image))
			{
				g.CompositingMode = CompositingMode.SourceCopy;
				g.DrawImageUnscaled(m_backup, 0, 0);
			}
			int x1 = Math.Min(m_startPixel.X, pixel.X), x2 = Math.Max(m_startPixel.X, pixel.X);
			int y1 = Math.Min(m_startPixel.Y, pixel.Y), y2 = Math.Max(m_startPixel.Y, pixel.Y);
			switch (m_editor.CurrentTool)
			{
				case ImageEditMode.ModeLine:
					DrawLine(m_startPixel, pixel, color);
					break;
				case ImageEditMode.ModeSquare:
					for (int x = x1; x <= x2; x++)
					{
						m_image.SetPixel(x, y1, color);
						m_image.SetPixel(x, y2, color);
					}
					for (int y = y1; y <= y2; y++)
					{
						m_image.SetPixel(x1, y, color);
						m_image.SetPixel(x2, y, color);
					}
					break;
				case ImageEditMode.ModeEllipse:
					DrawEllipse(x1, y1, x2, y2, color);
					break;
			}
			Invalidate();
			OnImageChanged();
		}

		private void DrawLine(Point from, Point to, Color color)
		{
			int dx = Math.Abs(to.X - from.X), dy = -Math.Abs(to.Y - from.Y);
			int sx = from.X < to.X ? 1 : -1, sy = from.Y < to.Y ? 1 : -1;
			int err = dx + dy;
			int x = from.X, y = from.Y;
			while (true)
			{
				m_image.SetPixel(x, y, color);
				if (x == to.X && y == to.Y)
				{
					break;
				}
				int e2 = 2 * err;
				if (e2 >= dy)
				{
					err += dy;
					x += sx;
				}
				if (e2 <= dx)
				{
					err += dx;
					y += sy;
				}
			}
		}

		private void DrawEllipse(int x1, int y1, int x2, int y2, Color color)
		{
			double cx = (x1 + x2) / 2.0, cy = (y1 + y2) / 2.0;
			double rx = (x2 - x1) / 2.0, ry = (y2 - y1) / 2.0;
			int steps = Math.Max(8, (int)(4 * (rx + ry + 1)));
			for (int i = 0; i < steps; i++)
			{
				double angle = 2 * Math.PI * i / steps;
				int x = (int)Math.Round(cx + rx * Math.Cos(angle));
				int y = (int)Math.Round(cy + ry * Math.Sin(angle));
				m_image.SetPixel(x, y, color);
			}
		}

		/// <summary>
		/// Fills the 4-connected area of pixels of the same colour as the start pixel.
		/// </summary>
		private void FloodFill(Point start, Color color)
		{
			int target = m_image.GetPixel(start.X, start.Y).ToArgb();
			if (target == color.ToArgb())
			{
				return;
			}
			Stack stack = new Stack();
			stack.Push(start);
			while (stack.Count > 0)
			{
				Point p = (Point)stack.Pop();
				if (p.X < 0 || p.Y < 0 || p.X >= m_image.Width || p.Y >= m_image.Height ||
					m_image.GetPixel(p.X, p.Y).ToArgb() != target)
				{
					continue;
				}
				m_image.SetPixel(p.X, p.Y, color);
				stack.Push(new Point(p.X + 1, p.Y));
				stack.Push(new Point(p.X - 1, p.Y));
				stack.Push(new Point(p.X, p.Y + 1));
				stack.Push(new Point(p.X, p.Y - 1));
			}
			Invalidate();
			OnImageChanged();
		}

		private void OnImageChanged()
		{
			if (m_editor != null && m_editor.IsHandleCreated)
			{
				m_editor.UpdatePreviewImage();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_image != null)
				{
					m_image.Dispose();
					m_image = null;
				}
				if (m_backup != null)
				{
					m_backup.Dispose();
					m_backup = null;
				}
			}
			base.Dispose(disposing);
		}
	}
}
