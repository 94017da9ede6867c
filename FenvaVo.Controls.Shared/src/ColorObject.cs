/*
 * Defines a checkable command object that paints a color swatch, and two event-argument types.
 * ColorObject.OnDraw first offers the paint to DrawCommandObject subscribers through
 * DrawCommandObjectEventArgs. If no subscriber marks it Handled, OnDraw asks the VisualManager
 * singleton to draw a frame for the chosen style, then fills the remaining rectangle with the
 * color. ExecuteCommandEventArgs carries a command object, an integer command ID and, optionally,
 * the panel it belongs to.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
	// button object to use with colors
	public class ColorObject : CommandObject
	{
		private bool            m_customColor;
		private Color			m_color;
		private bool			m_isStandardButton;
		private ColorObjectStyle m_style;

		/// <summary>
		/// Every public constructor sets Checkable to true, replacing the false that the base
		/// constructor sets. On an exception it disposes the base Component before rethrowing.
		/// </summary>
		public ColorObject(Color color, bool isCustomColor, ColorObjectStyle style) : base()
		{
			try
			{
				m_color				= color;
				m_customColor		= isCustomColor;
				m_style             = style;
				Checkable			= true;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		public ColorObject(Color color, bool isCustomColor) : base()
		{
			try
			{
				m_color				= color;
				m_customColor		= isCustomColor;
				m_style             = ColorObjectStyle.Standard;
				Checkable			= true;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// The color made by this constructor is never marked as custom.
		/// </summary>
		public ColorObject(Color color, ColorObjectStyle style) : base()
		{
			try
			{
				m_color				= color;
				m_customColor		= false;
				m_style             = style;
				Checkable			= true;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		public ColorObject(Color color) : base()
		{
			try
			{
				m_color				= color;
				m_customColor		= false;
				m_style             = ColorObjectStyle.Standard;
				Checkable			= true;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Leaves m_color at Color.Empty, so OnDraw fills white, and leaves m_style at the enum's
		/// zero value.
		/// </summary>
		private ColorObject() : base()
		{
			try
			{
				Checkable = true;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		public Color ColorValue
		{
			get
			{
				return m_color;
			}	
			// Raises PropertyChanged with the name "Value", not "ColorValue", and only when the
			// color actually changes. Unlike Checked, it does not call Redraw.
			set
			{
				if ( m_color != value )
				{
					m_color = value;					
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Value");
					OnPropertyChanged(e);
				}
			}
		}

        public bool IsCustomColor 
		{ 
			get 
			{ 
				return m_customColor; 
			} 
		}

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			DrawCommandObjectEventArgs args = new DrawCommandObjectEventArgs(this, graphics, rect);
			OnDrawCommandObject(args);
			// A subscriber that sets Handled takes over the whole paint, so no frame or fill is
			// drawn.
			if (args.Handled)
			{
				GC.KeepAlive(this);
				return;
			}

			DrawButtonDef drawDef	= new DrawButtonDef(graphics, rect, this);

			drawDef.Checked			= this.Checked;
			drawDef.Pressed			= this.Pressed;
			drawDef.Highlighted		= this.Highlighted;
			drawDef.IsDisabled		= !Enabled;

			switch (m_style)
			{
				case ColorObjectStyle.Standard:
					VisualManager.GetInstance().OnDrawStandardColorButton(drawDef);
                    // The fill area is read back from drawDef after the visual manager has drawn
                    // the standard button.
                    rect = drawDef.RectArea;
					break;
				case ColorObjectStyle.Office:
					VisualManager.GetInstance().OnFillButtonInterior(drawDef);
					VisualManager.GetInstance().OnDrawButtonBorder(drawDef);
					// For a 20x20 rect at (0,0), Inflate gives (3,3,14,14) and the decrements give
					// 13x13, so DrawRectangle outlines pixels 3 through 16. Below, Inflate gives
					// (4,4,11,11) and the increments give 12x12, so the fill covers pixels 4
					// through 15, just inside that border.
					rect.Inflate(-3, -3);
					--rect.Width;
					--rect.Height;

					using (Pen pen = new Pen(VisualManager.GetInstance().VisualData.ClrBtnShadow))
					{
						graphics.DrawRectangle(pen, rect);
					}

					rect.Inflate(-1, -1);
					++rect.Width;
					++rect.Height;
					break;

			}

			// An empty color is painted as white.
			using (SolidBrush myBrush = new SolidBrush(ColorValue.IsEmpty ? Color.White : ColorValue))
			{
				graphics.FillRectangle(myBrush, rect);
			}

			GC.KeepAlive(this);
		}

		private void OnDispose()
		{}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					OnDispose();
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

	/// <summary>
	/// Handled starts false. Context is a free slot that handlers may set and that this type never
	/// reads. Dispose only calls the empty OnDispose.
	/// </summary>
	public class DrawCommandObjectEventArgs : System.ComponentModel.HandledEventArgs, IDisposable
	{
		private System.Drawing.Graphics	m_graphics;
		private System.Drawing.Rectangle	m_bounds;
		private CommandObject				m_object;
		private object						m_context;

		public DrawCommandObjectEventArgs(CommandObject @object, System.Drawing.Graphics graphics, System.Drawing.Rectangle rect)
		{
			Handled		= false;
			m_object	= @object;
			m_graphics	= graphics;
			m_bounds	= rect;
		}

		private void OnDispose() {}

		public System.Drawing.Graphics Graphics	{ get { return m_graphics; } }
		public System.Drawing.Rectangle  Bounds	{ get { return m_bounds; } }
		public CommandObject	CommandObject	{ get { return m_object; } }
		public object Context { get { return m_context; } set { m_context = value; } }

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				OnDispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}

	public class ExecuteCommandEventArgs : IDisposable
	{
		private CommandPanel	m_panel;
		private ICommandObject  m_commandObject;
		private int				m_objectID;

		public ExecuteCommandEventArgs(CommandPanel panel, ICommandObject @object, int commandID)
		{
			m_panel			= panel;
			m_commandObject = @object;
			m_objectID		= commandID;
		}

		/// <summary>
		/// ParentPanel is null for args built with this constructor.
		/// </summary>
		public ExecuteCommandEventArgs(ICommandObject @object, int commandID)
		{
			m_panel			= null;
			m_commandObject = @object;
			m_objectID		= commandID;
		}

		private ExecuteCommandEventArgs()
		{
		}

		public CommandPanel ParentPanel { get { return m_panel; } }
		public ICommandObject CommandObject { get { return m_commandObject; } }
		public int CommandID { get { return m_objectID; } }
		
		private void OnDispose() {}
	
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
    }
}
