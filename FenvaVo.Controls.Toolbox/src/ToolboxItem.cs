/*
 * Represents one entry in a toolbox group. It holds text, colours, a tooltip and a small image,
 * and draws itself through the toolbox's visual manager. An item reaches its toolbox only through
 * BaseGroup, which the items collection sets on insert. Until then Toolbox is null, and property
 * setters skip relayout and repaint. ExecuteCommand subscribers live in a per-item handler list so
 * that Clone can carry them over to the copy. The item also implements IDataObject, so that a
 * request for the "ToolboxItem" format yields a shallow copy of the item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Toolbox
{
	
	/// <summary>
	/// Hidden from the design surface and the toolbox; ExecuteCommand is the event the designer
	/// wires by default.
	/// </summary>
	[DesignTimeVisible(false)]
	[Designer(typeof(ToolboxItemDesigner))]
	[ToolboxItem(false)]
	[DefaultEvent("ExecuteCommand")]
	public class ToolboxItem : CommandButton, IDataObject, ICloneable
	{
		/// <summary>
		/// If Init throws, the base component is disposed before the exception leaves the
		/// constructor.
		/// </summary>
		public ToolboxItem()
		{
			bool initialized = false;
			try
			{
				Init();
				initialized = true;
			}
			finally
			{
				if (!initialized)
					base.Dispose(true);
			}
		}
		
		/// <summary>
		/// Resets every field to its default. The Fuchsia key here is the default that
		/// ShouldSerializeTransparentColor compares against. The handler list must exist before any
		/// ExecuteCommand subscription, and calling Init again replaces it, dropping earlier
		/// subscribers.
		/// </summary>
		public void Init()
		{
			Text = "ToolboxItem";
			m_transparentColor = Color.Fuchsia;
			m_hiColorImage = null;
			m_rectBounds = Rectangle.Empty;
			m_bVisible = true;
			m_clrText = Color.Empty;
			m_clrTextHot = Color.Empty;
			Enabled = true;
			m_handlers = new System.ComponentModel.EventHandlerList();
			m_toolTipText = null;
		}
		
		
		#region Interface Events

		/// <summary>
		/// Subscribers are stored in m_handlers under the EventExecuteCommand key instead of a
		/// delegate field, so Clone can read and copy them.
		/// </summary>
		public event ToolboxItemClickHandler ExecuteCommand
		{
			add
			{
				m_handlers.AddHandler(EventExecuteCommand, value);
				GC.KeepAlive(this);
			}
			remove
			{
				m_handlers.RemoveHandler(EventExecuteCommand, value);
				GC.KeepAlive(this);
			}
		}
		
		/// <summary>
		/// Looks up the combined delegate for the key; with no subscribers the lookup is null and
		/// nothing is invoked.
		/// </summary>
		public void raise_ExecuteCommand(object @object, ToolboxItemClickEventArgs args)
		{
			var toolboxItemClickHandler = (ToolboxItemClickHandler)m_handlers[EventExecuteCommand];
			if (toolboxItemClickHandler != null)
			{
				toolboxItemClickHandler(@object, args);
			}
			GC.KeepAlive(this);
		}
		
		#endregion

		
		#region Class Member Implementation

		/// <summary>
		/// Empty means OnDraw uses the visual manager's text colour; setting it repaints the owning
		/// toolbox when the item is attached.
		/// </summary>
		[Browsable(false)]
		public Color ColorText
		{
			get
			{
				return m_clrText;
			}
			set
			{
				m_clrText = value;
				if (Toolbox != null)
				{
					Toolbox.Refresh();
				}
				GC.KeepAlive(this);
			}
		}
		
		/// <summary>
		/// Unlike ColorText, setting this triggers no repaint.
		/// </summary>
		[Browsable(false)]
		public Color ColorTextHot
		{
			get
			{
				return m_clrTextHot;
			}
			set
			{
				m_clrTextHot = value;
			}
		}
		
		/// <summary>
		/// Null means no tooltip, and then the value is not serialized.
		/// </summary>
		[Description("ToolboxItem's ToolTip Text")]
		public string ToolTipText
		{
			get
			{
				return m_toolTipText;
			}
			set
			{
				m_toolTipText = value;
			}
		}
		
		
		/// <summary>
		/// Overridden only to hide the inherited value from the property grid; storage stays in the
		/// base class.
		/// </summary>
		[Browsable(false)]
		public override int ID
		{
			get
			{
				return base.ID;
			}
			set
			{
				base.ID = value;
			}
		}
		
		[Browsable(false)]
		public override bool Wrap
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return base.Wrap;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				base.Wrap = value;
			}
		}
		
		[Browsable(false)]
		public override bool IsSeparator
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return base.IsSeparator;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				base.IsSeparator = value;
			}
		}
		
		
		/// <summary>
		/// Virtual hook for the image that OnDraw and OnDrawPaletteToolboxItem draw; here it is
		/// HiColorImage, or null when none is set.
		/// </summary>
		[Browsable(false)]
		public virtual Image DisplayImage
		{
			get
			{
				if (HiColorImage != null)
					return HiColorImage;
				else
					return null;
			}
		}
		
		/// <summary>
		/// Images larger than 16 pixels in either dimension are rejected before anything changes:
		/// 16x16 passes, 16x17 throws. The item keeps its own clone, so MakeTransparent never
		/// alters the caller's bitmap. A replaced clone is disposed, and assigning null disposes
		/// the current one. Assigning the instance already stored skips the swap but still
		/// relayouts the toolbox.
		/// </summary>
		[Category("FenvaVo - Images")]
		public virtual Bitmap HiColorImage
		{
			get
			{
				return m_hiColorImage;
			}
			set
			{
				if (value != null && (value.Size.Width > 16 || value.Size.Height > 16))
				{
					throw new ArgumentException("Invalid size, you should have image less or equal than 16x16 ");
				}
				
				var bitmap = m_hiColorImage;
				if (value != bitmap)
				{
					if (bitmap != null)
					{
						((IDisposable) bitmap).Dispose();
						m_hiColorImage = null;
					}
					if (value != null)
					{
						var bitmap2 = value.Clone() as Bitmap;
						m_hiColorImage = bitmap2;
						MakeTransparentImage(bitmap2);
					}
				}
				if (Toolbox != null)
				{
					Toolbox.AdjustLayout();
					Toolbox.Invalidate();
				}
				GC.KeepAlive(this);
			}
		}
		
		/// <summary>
		/// A new key is reapplied to the stored copy in place, so pixels made transparent under an
		/// earlier key stay transparent.
		/// </summary>
		[Category("FenvaVo - Images")]
		public virtual Color TransparentColor
		{
			get
			{
				return m_transparentColor;
			}
			set
			{
				if (value != m_transparentColor)
				{
					m_transparentColor = value;
					var bitmap = m_hiColorImage;
					if (bitmap != null)
					{
						MakeTransparentImage(bitmap);
					}
				}
			}
		}
		
		
		/// <summary>
		/// Set by ToolboxItemsCollection when the item is inserted; Toolbox and all drawing reach
		/// the control through it.
		/// </summary>
		[Browsable(false)]
		public ToolboxGroup BaseGroup
		{
			get
			{
				return m_baseGroup;
			}
			set
			{
				m_baseGroup = value;
			}
		}
		
		/// <summary>
		/// Null while the item has no group, so callers must check it before use.
		/// </summary>
		[Browsable(false)]
		public ToolboxControl Toolbox
		{
			get
			{
				if (BaseGroup != null)
				{
					var toolbox = BaseGroup.Toolbox;
					GC.KeepAlive(this);
					return toolbox;
				}
				GC.KeepAlive(this);
				return null;
			}
		}
		
		/// <summary>
		/// Text width feeds layout, so a change relayouts and then repaints the attached toolbox.
		/// </summary>
		[Description("ToolboxItem's Text")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				if (Toolbox != null)
				{
					Toolbox.AdjustLayout();
					Toolbox.Refresh();
				}
				GC.KeepAlive(this);
			}
		}

		
		/// <summary>
		/// Modifies the given bitmap in place. Nothing happens for a null image, an Empty key, or a
		/// bitmap whose raw format is Icon.
		/// </summary>
		public void MakeTransparentImage(Bitmap image)
		{
			if (image != null && m_transparentColor != Color.Empty)
			{
				if (image.RawFormat.Equals(ImageFormat.Icon))
				{
					GC.KeepAlive(this);
				}
				else
				{
					image.MakeTransparent(m_transparentColor);
				}
			}
			GC.KeepAlive(this);
		}
		
		#endregion
		
		#region INTERNAL Member Implementation

		/// <summary>
		/// These ShouldSerialize methods follow the designer convention: a property is written to
		/// designer code only when it differs from the default that Init sets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeHiColorImage()
		{
			bool result;
			if (HiColorImage != null)
				result = true;
			else 
				result = false;
			return result;
		}

		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeColorText()
		{
			bool result;
			if (ColorText == Color.Empty)
				result = false;
			else
				result = true;
			GC.KeepAlive(this);
			return result;
		}

		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeColorTextHot()
		{
			bool result;
			if (ColorTextHot == Color.Empty)
				result = false;
			else
				result = true;
			GC.KeepAlive(this);
			return result;
		}

		private Bitmap m_hiColorImage;
		private Color m_transparentColor;
		private Color m_clrText;
		private Color m_clrTextHot;
		private bool m_bVisible;
		private Rectangle m_rectBounds;
		private string m_toolTipText;

		/// <summary>
		/// Fuchsia must stay in step with the default in Init, or the designer emits or omits the
		/// value incorrectly.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeTransparentColor()
		{
			bool result;
			Color color = Color.Fuchsia;
			if (TransparentColor == color)
				result = false;
			else
				result = true;
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeToolTipText()
		{
			bool result;
			if (m_toolTipText == null)
				result = false;
			else
				result = true;
			GC.KeepAlive(this);
			return result;
		}

		
		#endregion
		#region High Level Commands Implementation

		/// <summary>
		/// Matches the ToolboxItemClickHandler signature, so it can be attached to another item's
		/// event to forward its clicks. The sender is ignored, and this item is raised as the
		/// sender.
		/// </summary>
		public void OnToolboxItemExecuteCommand(object sender, ToolboxItemClickEventArgs e)
		{
			OnExecuteCommand(e);
		}

		/// <summary>
		/// Both entry points end in raise_ExecuteCommand with this item as the sender.
		/// </summary>
		public void Fire_ExecuteCommand(ToolboxItemClickEventArgs e)
		{
			OnExecuteCommand(e);
		}
		
		public void OnExecuteCommand(ToolboxItemClickEventArgs e)
		{
			raise_ExecuteCommand(this, e);
		}

		#endregion
		#region Interface Member Implementation

		/// <summary>
		/// Only the exact, case-sensitive format name "ToolboxItem" is recognised; autoConvert is
		/// ignored.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetDataPresent(string str, [MarshalAs(UnmanagedType.U1)] bool autoConvert)
		{
			var result = str == "ToolboxItem";
			GC.KeepAlive(this);
			return result;
		}

		
		/// <summary>
		/// True when the item is an instance of the given type, so asking for ToolboxItem or
		/// CommandButton both succeed.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetDataPresent(Type type)
		{
			var result = type.IsInstanceOfType(this);
			return result;
		}

		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetDataPresent(string str)
		{
			var result = str == "ToolboxItem";
			GC.KeepAlive(this);
			return result;
		}
		
		/// <summary>
		/// Returns a MemberwiseClone instead of this instance; the copy shares the image, handler
		/// list and group references with the original. An unrecognised format gives null.
		/// </summary>
		public virtual object GetData(string str, [MarshalAs(UnmanagedType.U1)] bool autoConvert)
		{
			if (GetDataPresent(str, autoConvert))
				return MemberwiseClone();
			return null;
		}

		public virtual object GetData(Type type)
		{
			if (GetDataPresent(type))
				return MemberwiseClone();
			return null;
		}
		
		public virtual object GetData(string str)
		{
			if (GetDataPresent(str))
				return MemberwiseClone();
			return null;
		}
		
		public virtual void SetData(string format, [MarshalAs(UnmanagedType.U1)] bool autoConvert, object data)
		{
		}

		public virtual void SetData(Type format, object data)
		{
		}
		
		public virtual void SetData(string str, object @object)
		{
		}
		
		public virtual void SetData(object @object)
		{
		}

		public virtual string[] GetFormats([MarshalAs(UnmanagedType.U1)] bool autoConvert)
		{
			return null;
		}

		/// <summary>
		/// Lists the single format that GetDataPresent(string) accepts.
		/// </summary>
		public virtual string[] GetFormats()
		{
			var stringArray = new string[1];
			stringArray[0] = "ToolboxItem";
			return stringArray;
		}

		#endregion

		#region Cloning Implementation

		/// <summary>
		/// Creates the runtime type through its parameterless constructor, so derived classes need
		/// one. The transparent colour is set before the image so that the copy's MakeTransparent
		/// uses the right key. The image setter clones the bitmap, so the two items do not share
		/// it. An image error is shown in a message box and cloning continues.
		/// </summary>
		public virtual object Clone()
		{
			var toolboxItem = (ToolboxItem)System.Activator.CreateInstance(GetType());
			toolboxItem.Text = Text;
			toolboxItem.ID = ID;
			toolboxItem.BaseGroup = BaseGroup;
			if (HiColorImage != null)
			{
				try
				{
					var transparentColor = TransparentColor;
					toolboxItem.TransparentColor = transparentColor;
					if (HiColorImage != null)
					{
						toolboxItem.HiColorImage = HiColorImage;
					}
				}
				catch (Exception exception)
				{
					MessageBox.Show(exception.Message);
				}
			}
			
			// CopyBaseHandlers runs first. Then the copy's own ExecuteCommand delegate is removed
			// and replaced by this item's, so the original's subscribers also receive the copy's
			// events.
			toolboxItem.CopyBaseHandlers(this);
			toolboxItem.m_handlers.RemoveHandler(EventExecuteCommand, toolboxItem.m_handlers[EventExecuteCommand]);
			toolboxItem.m_handlers.AddHandler(EventExecuteCommand, m_handlers[EventExecuteCommand]);
			GC.KeepAlive(this);
			return toolboxItem;
		}

		#endregion

		#region Visual Manager Methods

		/// <summary>
		/// Requires BaseGroup and its Toolbox, which are dereferenced before the Toolbox null
		/// check. Draws a full-width row: background and border come from the toolbox's visual
		/// manager, the image sits at the left, and the text follows, ellipsised at the end.
		/// Palette-mode groups go to OnDrawPaletteToolboxItem instead.
		/// </summary>
		public virtual void OnDraw(Graphics graphics, Rectangle rect, VisualManager manager)
		{
			if (Visible)
			{
				// In this mode, items whose top lies above the caption area's bottom are not
				// painted at all.
				if (BaseGroup.Toolbox.Mode == ToolboxMode.VSDotNet2003Mode &&
				    Bounds.Y < BaseGroup.CaptionArea.Bottom)
				{
					GC.KeepAlive(this);
				}
				else
				{
					if (BaseGroup.GroupMode == ToolboxGroupMode.PaletteMode)
					{
						OnDrawPaletteToolboxItem(graphics, rect, manager);
					}
					else
					{
						var bounds = Bounds;
						// The background starts at x = 1 whatever Bounds.X is, spans the items
						// area width minus one, and is one pixel taller than the item.
						var drawButtonDef = new DrawButtonDef(graphics, new Rectangle
						                                                {
							                                                X = 1,
							                                                Y = Bounds.Y,
							                                                Width = BaseGroup.ItemsArea.Width - 1,
							                                                Height = (bounds.Height + 1)
						                                                },
						                                      this);
						
						drawButtonDef.ButtonState = FenvaVo.Shared.ButtonState.Inactive;
						drawButtonDef.Checked = Checked;

						// Each later assignment wins, so Highlighted overrides the selected
						// (Pressed) state, which overrides Inactive.
						if (Toolbox.SelectedItem == this)
						{
							drawButtonDef.ButtonState = FenvaVo.Shared.ButtonState.Pressed;
						}

						if (Highlighted)
						{
							drawButtonDef.ButtonState = FenvaVo.Shared.ButtonState.Highlighted;
						}

						if (Toolbox != null)
						{
							var visualManager = Toolbox.GetVisualManager();
							visualManager.OnFillToolboxItemInterior(drawButtonDef);
							visualManager.OnDrawToolboxItemBorder(drawButtonDef);
						}

						var displayImage = DisplayImage;

						if (displayImage != null)
						{
							var section = displayImage.Size;
							// The image is drawn only when the items area is more than twice its
							// width; a 16-pixel image needs an area wider than 32 pixels.
							if (BaseGroup.ItemsArea.Width > section.Width << 1)
							{
								var location = Bounds.Location;
								var bBounds = Bounds;
								var section2 = displayImage.Size;
								// Vertical centring: for a 24-pixel row and a 16-pixel image, Y
								// moves down by 12 - 8 = 4.
								var value = section2.Height / 2;
								var value2 = bBounds.Height / 2 - value;
								location.Y += value2;
								graphics.DrawImage(displayImage, location);
							}
						}
						var itemsTextHorzOffset = BaseGroup.Toolbox.ItemsTextHorzOffset;
						var imageSize = BaseGroup.Toolbox.ImageSize;
						// The text box is clipped to the items area width, then moved right past
						// the image slot and gap. With X 0, width 200, image width 16 and offset
						// 4, the text gets X 20 and width 180.
						bounds.Width = Math.Min(bounds.Width, BaseGroup.ItemsArea.Width);
						bounds.X += imageSize.Width;
						bounds.X += itemsTextHorzOffset;
						bounds.Width -= imageSize.Width;
						bounds.Width -= itemsTextHorzOffset;
						if (bounds.Right > BaseGroup.ItemsArea.Right)
						{
							var itemsArea = BaseGroup.ItemsArea;
							var value3 = bounds.Width - bounds.Right;
							bounds.Width = itemsArea.Right + value3;
						}
						
						Font font;
						Color color;
						// Disabled items use the grayed colour and ignore ColorText. Enabled items
						// use ColorText unless it is Empty, in which case the manager's menu text
						// colour for the current button state applies.
						if (Enabled == false)
						{
							font = manager.VisualData.FontRegular;
							color = manager.VisualData.ClrGrayedText;
						}
						else
						{
							var menuItemTextColor = manager.GetMenuItemTextColor(drawButtonDef);
							font = manager.VisualData.FontRegular;
							Color color2;
							if (ColorText == Color.Empty)
							{
								color2 = menuItemTextColor;
							}
							else
							{
								color2 = ColorText;
							}
							color = color2;
						}
						TextRenderer.DrawText(graphics, Text, font, bounds, color, Color.Empty,
							TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
						GC.KeepAlive(this);
					}
				}
			}
		}
		
		
		public override Size OnCalculateSize(Size sizeDefault)
		{
			if (!Visible)
			{
				Size value = new Size(0, 0);
				var result = value;
				GC.KeepAlive(this);
				return result;
			}
			
			Size value2 = new Size(0, 0);
			var result2 = value2;
			GC.KeepAlive(this);
			return result2;
		}
		
		/// <summary>
		/// Draws the item as a tile at its own Bounds, with the image centred both ways and no
		/// text. A 24x24 tile and a 16x16 image put the image at offset (4, 4).
		/// </summary>
		public virtual void OnDrawPaletteToolboxItem(Graphics graphics, Rectangle rect, VisualManager manager)
		{
			var bounds = Bounds;
			
			var drawButtonDef = new DrawButtonDef(graphics, bounds, this);
			drawButtonDef.ButtonState = FenvaVo.Shared.ButtonState.Inactive;
			drawButtonDef.Checked = Checked;
			
			if (Toolbox.SelectedItem == this)
			{
				drawButtonDef.ButtonState = FenvaVo.Shared.ButtonState.Pressed;
			}
			
			if (Highlighted)
			{
				drawButtonDef.ButtonState = FenvaVo.Shared.ButtonState.Highlighted;
			}
			
			if (Toolbox != null)
			{
				var visualManager = Toolbox.GetVisualManager();
				visualManager.OnFillToolboxItemInterior(drawButtonDef);
				visualManager.OnDrawToolboxItemBorder(drawButtonDef);
			}
			
			Image displayImage = this.DisplayImage;
			
			if (displayImage != null)
			{
				var location = Bounds.Location;
				var bounds2 = Bounds;
				var section2 = displayImage.Size;
				var value = section2.Width / 2;
				var value2 = bounds2.Width / 2 - value;
				location.X += value2;
				var bounds3 = Bounds;
				var section3 = displayImage.Size;
				var value3 = section3.Height / 2;
				var value4 = bounds3.Height / 2 - value3;
				location.Y += value4;
				graphics.DrawImage(displayImage, location);
			}
			
			GC.KeepAlive(this);
		}

		#endregion

		/// <summary>
		/// One key shared by every item's handler list; EventHandlerList matches it by reference,
		/// not by its text.
		/// </summary>
		private static object EventExecuteCommand = "ExecuteCommand";
		
		#region Class Event Handlers
		//Implementes delegation for event registration
		public EventHandlerList m_handlers;
		private ToolboxGroup m_baseGroup;
		#endregion
	}
}
