/*
 * Provides a base component for drawable command items: it holds layout and state flags, raises
 * PropertyChanged when most of them change, and exposes DrawCommandObject and RedrawCommandObject
 * events. All three events are stored in one EventHandlerList per instance, keyed by static
 * objects, and each raise_ method looks up the combined delegate and calls it if present. Setters
 * that affect appearance call Redraw, which only raises RedrawCommandObject. UpdateParentPanel
 * lets an item repaint part of a CommandPanel or its visible container. Derived classes override
 * OnDraw, OnCalculateSize, the mouse hooks and GetSubItems to supply their own behavior.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
	[ToolboxItem(false)]
	public class CommandObject : Component, ICommandObject, INotifyPropertyChanged
	{
		private Rectangle		m_bounds;
		private bool			m_wrap;
		private bool			m_visible;
		private bool			m_hidden;
		private bool			m_checked;
		private bool			m_pressed;
		private bool			m_highlighted;
		private bool			m_enabled;
		private bool			m_separator;
		private bool			m_horizontal;
		private bool			m_isDialogControl;
		private bool            m_checkable;
		private bool            m_customLayout;
		// autorepeat enabled 
		private bool            m_autoRepeatEnabled;
		private bool            m_bExplicitDispose;
		private int				m_id;
		private Padding			m_margin;

        /// <summary>
        /// Created in the constructor. Every event accessor and raise_ method goes through it, so
        /// it must exist before any handler is added or any notifying setter runs.
        /// </summary>
        public EventHandlerList	m_handlers;
		/// <summary>
		/// The key objects are static and shared by all instances, but each instance has its own
		/// list, so handlers added to one object are not seen by another.
		/// </summary>
		static private object	EventDrawCommandObject		= new object();
		static private object	EventRedrawCommandObject	= new object();
		static private object	EventPropertyChanged		= new object();

		private VisualStyle		m_visualStyle;
		// This event is supported for any object derived from ICommandObject/CommandObject
		[BrowsableAttribute(false)]
		public event DrawCommandObjectEventHandler DrawCommandObject 
		{
			add {
				m_handlers.AddHandler(EventDrawCommandObject, value);
				GC.KeepAlive(this);
			}
			remove {
				m_handlers.RemoveHandler(EventDrawCommandObject, value);
				GC.KeepAlive(this);
            }
		}

		/// <summary>
		/// Invokes the combined DrawCommandObject delegate with the given sender, and does nothing
		/// when no handler is attached.
		/// </summary>
		public void raise_DrawCommandObject(object @object, DrawCommandObjectEventArgs args) 
		{
			DrawCommandObjectEventHandler h = (DrawCommandObjectEventHandler) m_handlers[EventDrawCommandObject];
			if (h != null)
			{
				h(@object, args);
			}

			GC.KeepAlive(this);
		}
	
		// This event is supported for any object derived from ICommandObject/CommandObject
		[BrowsableAttribute(false)]
		public event EventHandler RedrawCommandObject 
		{
			add {
				m_handlers.AddHandler(EventRedrawCommandObject, value);
				GC.KeepAlive(this);
			}
			remove {
				m_handlers.RemoveHandler(EventRedrawCommandObject, value);
				GC.KeepAlive(this);
			}
		}

		public void raise_RedrawCommandObject(object @object, EventArgs args) 
		{
			EventHandler h = (EventHandler) m_handlers[EventRedrawCommandObject];
			if (h != null)
			{
				h(@object, args);
			}
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Fields whose setters raise PropertyChanged are assigned directly here. Only properties
		/// whose base setters are plain field writes go through setters, so those setters never
		/// touch m_handlers before it is created on the last line. ID starts at -1 and Margin at
		/// all-zero padding.
		/// </summary>
		public CommandObject() : base()
		{
			try
			{
				Checkable = false;
				m_visible		= true;
				m_highlighted	= false;
				m_enabled		= true;
				m_checked		= false;
				m_pressed		= false;
				m_horizontal	= true;
				m_isDialogControl = true;
				m_id			= -1;
				CustomLayout    = false;
				AutoRepeatEnabled = false;
				m_visualStyle   = VisualStyle.None;
				ExplicitDispose = false;
				m_handlers      = new EventHandlerList();
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Replaces this object's draw and redraw handlers with those of src by removing the whole
		/// current combined delegate and adding src's. PropertyChanged handlers are left unchanged.
		/// </summary>
		public void CopyBaseHandlers(CommandObject src)
		{
			m_handlers.RemoveHandler(EventDrawCommandObject,    m_handlers[EventDrawCommandObject]);
			m_handlers.AddHandler(EventDrawCommandObject,       src.m_handlers[EventDrawCommandObject]);
			m_handlers.RemoveHandler(EventRedrawCommandObject,  m_handlers[EventRedrawCommandObject]);
			m_handlers.AddHandler(EventRedrawCommandObject,     src.m_handlers[EventRedrawCommandObject]);
			GC.KeepAlive(this);
        }

		// support for the ICommandObject
		[Category("FenvaVo"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ID 
		{
			get { return m_id; }
			set { m_id = value; }
		}

		[BrowsableAttribute(false)]
		public virtual Rectangle Bounds 
		{
			get			
			{
				return m_bounds;
			}

			set	
			{
				// Compares the whole rectangle, so moving or resizing raises "Bounds", while
				// setting the same value raises nothing.
				if (value != m_bounds)
				{
					m_bounds = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Bounds");
					OnPropertyChanged(e);
				}
			}
		}

		[BrowsableAttribute(false), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Point Location
		{
			get			
			{
				Point p = m_bounds.Location;
				GC.KeepAlive(this);
				return p;
			}

			set
			{
				// Changes only the position inside m_bounds and reports "Location", not "Bounds".
				if (m_bounds.Location != value)
				{
					m_bounds.Location = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Location");
					OnPropertyChanged(e);
				}
			}
		}

		[BrowsableAttribute(false), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int Width 
		{
			get			
			{
				int width = m_bounds.Width;
				GC.KeepAlive(this);
				return width;
			}

			set
			{
				// Unlike Bounds and Location, this writes the width without comparing and raises
				// no PropertyChanged event.
				m_bounds.Width = value;
				GC.KeepAlive(this);
			}
		}

		[Category("FenvaVo")]
		[DefaultValue(false)]
		public virtual bool Wrap 
		{
			get { return m_wrap; }
			
			set
			{
				if (value != m_wrap)
				{
					m_wrap = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Wrap");
					OnPropertyChanged(e);
				}
			}
		}

		[Category("FenvaVo")]
		public virtual bool Visible 
		{
			get { return m_visible; }
			
			set
			{
				// Visibility changes only notify and do not call Redraw; the same holds for Wrap,
				// Hidden, IsSeparator and Margin.
				if (value != m_visible)
				{
					m_visible = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Visible");
					OnPropertyChanged(e);
				}
			}
		}

		[DefaultValue(false), BrowsableAttribute(false)]
		public virtual bool Hidden 
		{
			get { return m_hidden; }
			
			set
			{
				if (value != m_hidden)
				{
					m_hidden = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Hidden");
					OnPropertyChanged(e);
				}
			}
		}


		[Category("FenvaVo"), 
		DefaultValue(true)]
		public virtual bool IsHorizontal 
		{
			get { return m_horizontal; }
			
			set
			{
				if (value != m_horizontal)
				{
					m_horizontal = value;
					// PropertyChanged is raised before Redraw, so listeners see the new value
					// before redraw subscribers repaint. The same order holds in Checked,
					// Highlighted, Pressed, Enabled and IsDialogControl.
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("IsHorizontal");
					OnPropertyChanged(e);
                    Redraw();
				}
			}
		}

		[Browsable(false), 
		Category("FenvaVo"),
		DefaultValue(true)]
		public virtual bool IsDialogControl 
		{
			get { return m_isDialogControl; }
			
			set
			{
				if (value != m_isDialogControl)
				{
					m_isDialogControl = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("IsDialogControl");
					OnPropertyChanged(e);
                    Redraw();
				}
			}
		}

		[Category("FenvaVo"),
		DefaultValue(false)]
		public virtual bool Checked 
		{
			get { return m_checked; }

			set 
			{
				if (value != m_checked)
				{
					m_checked = value;		

					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Checked");
					OnPropertyChanged(e);
                    Redraw();
				}
			}
		}
  		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
		DefaultValue(false), 
		Browsable(false)]
		public virtual bool Highlighted 
		{
			get { return m_highlighted; }
			
			set
			{
				if (value != m_highlighted)
				{
					m_highlighted = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Highlighted");
					OnPropertyChanged(e);
                    Redraw();
				}
			}
		}

		[Category("FenvaVo"), 
		DefaultValue(false)]
		public virtual bool Pressed 
		{
			get { return m_pressed; }
			
			set
			{
				if (value != m_pressed)
				{
					m_pressed = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Pressed");
					OnPropertyChanged(e);
                    Redraw();
				}
			}
		}

		[DefaultValue(true), 
		Category("FenvaVo")]
		public virtual bool Enabled 
		{
			get { return m_enabled; }
			
			set
			{
				if (value != m_enabled)
				{
					m_enabled = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Enabled");
					OnPropertyChanged(e);
                    Redraw();
				}
			}
		}

		[Category("FenvaVo"), 
		DefaultValue(false)]  
		public virtual bool IsSeparator 
		{
			get { return m_separator; }

			set 
			{
				if (m_separator != value)
				{
					m_separator = value;
					// The reported property name is "Separator", not "IsSeparator".
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Separator");
					OnPropertyChanged(e);
				}
			}
		}

		public virtual Padding Margin 
		{
			get { return m_margin; }

			set 
			{
				if (m_margin != value)
				{
					m_margin = value;
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Margin");
					OnPropertyChanged(e);
				}
			}
		}

		/// <summary>
		/// Checkable, CustomLayout, AutoRepeatEnabled, ExplicitDispose and VisualStyle are plain
		/// fields, so setting them raises no event and triggers no redraw.
		/// </summary>
		[DefaultValue(false),
		Browsable(false)]  
		public virtual bool Checkable 
		{
			get { return m_checkable; }
			set { m_checkable = value; }
		}

		[DefaultValue(false), 
		Browsable(false)]  
		public virtual bool CustomLayout 
		{
			get { return m_customLayout; }
			set { m_customLayout = value; }
		}

		[DefaultValue(false), 
		Browsable(false)]
		public virtual bool AutoRepeatEnabled 
		{
			get { return m_autoRepeatEnabled; }
			set { m_autoRepeatEnabled = value; }
		}

		[DefaultValue(false),
		Browsable(false)]
		public bool ExplicitDispose 
		{
			get { return m_bExplicitDispose; }
			set { m_bExplicitDispose = value; }
		}

		[BrowsableAttribute(false)]
		public virtual VisualStyle VisualStyle 
		{
			get { return m_visualStyle; }
			set { m_visualStyle = value; }
		}

		/// <summary>
		/// The base only raises DrawCommandObject and ignores Handled. ColorObject's override shows
		/// how a derived class draws itself when no subscriber handles the paint.
		/// </summary>
		public virtual void OnDraw(System.Drawing.Graphics graphics,
			System.Drawing.Rectangle rect)
		{
			OnDrawCommandObject(new DrawCommandObjectEventArgs(this, graphics, rect));
		}
  
		/// <summary>
		/// Returns the size it is given unchanged; overrides may return a different size.
		/// </summary>
		public virtual Size OnCalculateSize(Size sizeDefault)
		{
			return sizeDefault;
        }

		/// <summary>
		/// Raises RedrawCommandObject only. This object invalidates nothing itself, so nothing
		/// repaints unless a subscriber does it.
		/// </summary>
		public virtual void Redraw()
		{
			OnRedraw(new System.EventArgs());
        }
		
		// used to redraw specific piece of control
		public void UpdateParentPanel(CommandPanel panel, Rectangle rect)
		{
			// Does nothing for a null or disposed panel. In component mode it invalidates the
			// panel's VisibleContainer instead, and skips the repaint if the panel is hidden or
			// has no container. Otherwise it invalidates the panel itself. Update then paints the
			// invalidated area at once rather than waiting for the message loop.
			if (panel != null && !panel.IsDisposed)
			{
				// special case if panel is embedded into parent control
				if (panel.IsComponentMode)
				{
					if (!panel.Hidden)
					{
						Control parent = panel.VisibleContainer;
						if (parent != null)
						{
							parent.Invalidate(rect);
							parent.Update();
						}
					}
				}
				else
				{
					panel.Invalidate(rect);
					panel.Update();
				}
			}
			GC.KeepAlive(this);
		}
	
		// empty member need to handle any command object specific messages or call any related args
		public virtual void OnAdjustLayout() 
		{}


		public virtual bool IsItemCollectionVisible() 
		{ 
			//default implementation. Override this method to return Collection visibility
			return false;
		}

		/// <summary>
		/// The base mouse hooks do nothing and return false.
		/// </summary>
		public virtual bool OnMouseDown(MouseEventArgs e)
		{
			return false;
		}

		public virtual bool OnMouseUp(MouseEventArgs e)
		{
			return false;
		}

		//This is the appropriate hook function to populate a list of "child" CommandObjects
		//which exist within the current object.  This is currently only relevant to CommandObject
		//collections or SubCommandObjects that exist somewhere in the tree
		public virtual void GetSubItems(ArrayList list)
		{
		}
		
		/// <summary>
		/// Public entry point to the protected OnPropertyChanged, so derived overrides still run
		/// when outside code fires the event.
		/// </summary>
		public void Fire_PropertyChanged(PropertyChangedEventArgs e) {OnPropertyChanged(e);}

		// property changed event
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {raise_PropertyChanged(this, e);}

		protected virtual void OnDrawCommandObject(DrawCommandObjectEventArgs e) {raise_DrawCommandObject(this, e);}
		protected virtual void OnRedraw(EventArgs e) {raise_RedrawCommandObject(this, e);}
		
		// This event is supported for any object derived from ICommandObject/CommandObject
		public virtual event PropertyChangedEventHandler PropertyChanged 
		{
			add {
				m_handlers.AddHandler(EventPropertyChanged, value);
				GC.KeepAlive(this);
			}
			remove {
				m_handlers.RemoveHandler(EventPropertyChanged, value);
				GC.KeepAlive(this);
            }
		}

		/// <summary>
		/// Virtual, so a derived class can replace how PropertyChanged is dispatched. The base
		/// calls the combined delegate only when one exists.
		/// </summary>
		public virtual void raise_PropertyChanged(object @object, PropertyChangedEventArgs args)
		{
			PropertyChangedEventHandler h = (PropertyChangedEventHandler) m_handlers[EventPropertyChanged];
			if (h != null)
			{
				h(@object, args);
			}
			GC.KeepAlive(this);

		}
	
		public virtual void InitComplete() {}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally block makes sure Component disposal runs even if OnDispose throws.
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

		private void OnDispose()
		{}
    }
}
