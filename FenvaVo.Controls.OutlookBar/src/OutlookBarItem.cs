using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using FenvaVo;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.OutlookBar
{
	/// <summary>
	///		The item's click event data.
	/// </summary>
	public class OutlookItemClickEventArgs : EventArgs
	{
		OutlookBarItem m_Item;

		/// <summary>
		///		Constructor for an OutlookItemClickEventArgs object.
		/// </summary>
		/// <param name="Item">The OutlookBarItem.</param>
		public OutlookItemClickEventArgs(OutlookBarItem item)
		{
			m_Item = item;
		}

		/// <summary>
		///		Gets the OutlookBarItem.
		/// </summary>
		public OutlookBarItem Item
		{
			get
			{
				return m_Item;
			}
		}

		/// <summary>
		///		Gets the OutlookBarItem's ID.
		/// </summary>
		public int ID
		{
			get {return m_Item.ID;}
		}

		/// <summary>
		///		Gets the OutlookBarItem's Text.
		/// </summary>
		public string Text
		{
			get {return m_Item.Text;}
		}
	}

	/// <summary>
	///		Defines an item on an OutlookBarChild.
	/// </summary>
	[
	Serializable()
	]
	[ToolboxItem(false)]
	[Designer(typeof(OutlookBarItemDesigner))]
	[DesignerSerializer(typeof(OutlookBarItemSerializer), typeof(CodeDomSerializer))]
	[DefaultEvent("ExecuteCommand")]
	[DesignTimeVisible(false)]
	public class OutlookBarItem : CommandButton,IDataObject,ISerializable,
		ICloneable
	{
		OutlookBarPane			m_parentPane;
		Bitmap					m_hiColorImage;
		Bitmap					m_lowColorImage;
		Bitmap					m_DisabledImage;
		Color					m_transparentColor;
		Image					m_ImageClone;
		Boolean					m_cloneItem;
		String					m_compName;

		/// <summary>
		///		The list of event handlers of the item.
		/// </summary>
		public EventHandlerList	m_handlers;

		//a text margin
		static int	nTextMargin = 2;

		/// <summary>
		///		An OutlookBarItem constructor.
		/// </summary>
		/// <param name="info">SerializationInfo.</param>
		/// <param name="context">StreamingContext.</param>
		public OutlookBarItem(SerializationInfo info,StreamingContext context) :
		  base()
		{
			// Cleared only once deserialization returns, so any exception from
			// FromSerializationInfo disposes the base button before it reaches the caller.
			bool bFinished = false;

			try
			{
				FromSerializationInfo(info,context);

				bFinished = true;
			}
			finally
			{
				if (!bFinished)
				{
					// Releases what the base constructor acquired, because the half-built item is
					// never handed back.
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		///		An OutlookBarItem constructor.
		/// </summary>
		public OutlookBarItem() : base()
		{
			// Same guard as the deserializing constructor: the base is disposed if Init throws.
			bool bFinished = false;

			try
			{
				Init();

				bFinished = true;
			}
			finally
			{
				if (!bFinished)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		///		Initializes defaults, this is called from internal constructors.
		/// </summary>
		public void Init() 
		{
			//some initialization of the item
			Text=@"New Item";
			
			m_parentPane=null;
			
			m_cloneItem=false;

			m_ImageClone=null;

			// Pixels of this colour become transparent in every image assigned later, so it must
			// be set before the images are.
			m_transparentColor=Color.Fuchsia;

			// A fresh list drops every ExecuteCommand subscriber. Deserialization and Recreate
			// also run Init, so a rebuilt item starts with no handlers.
			m_handlers=new EventHandlerList();
		}

		#region Events

		/// <summary>
		///		An event that is raised when the OutlookBarItem is clicked.
		/// </summary>
		public event OutlookItemClickHandler ExecuteCommand
		{
			// EventHandlerList matches keys by reference, and the interned literal
			// "ExecuteCommand" makes add, remove and raise find the same entry, so all three must
			// use the identical literal.
			add {m_handlers.AddHandler("ExecuteCommand",value);}
			remove {m_handlers.RemoveHandler("ExecuteCommand",value);}
		}

		/// <summary>
		///		Invokes the handlers of the ExecuteCommand event.
		/// </summary>
		/// <param name="object">The sender.</param>
		/// <param name="args">OutlookItemClickEventArgs.</param>
		public void raise_ExecuteCommand(object @object,
			OutlookItemClickEventArgs args)
		{
			// The stored delegate combines every subscriber, so one call reaches all of them; with
			// no subscribers the lookup is null and nothing is raised.
			OutlookItemClickHandler handler=
				m_handlers["ExecuteCommand"] as OutlookItemClickHandler;
			if (handler!=null)
				handler(@object,args);
		}
		
		/// <summary>
		///		This method will raise the ExecuteCommand event.
		/// </summary>
		/// <returns>OutlookItemClickEventArgs.</returns>
		public void OnOutlookItemExecuteCommand(object sender,
			OutlookItemClickEventArgs e)
		{
			OnExecuteCommand(e);
		}
		
		/// <summary>
		///		This method will raise the ExecuteCommand event.
		/// </summary>
		/// <param name="e">OutlookItemClickEventArgs.</param>
		public void Fire_ExecuteCommand(OutlookItemClickEventArgs e)
		{
			OnExecuteCommand(e);
		}
		
		/// <summary>
		///		This method will raise the ExecuteCommand event.
		/// </summary>
		/// <param name="e">OutlookItemClickEventArgs.</param>
		public void OnExecuteCommand(OutlookItemClickEventArgs e)
		{
			raise_ExecuteCommand(this,e);
		}
		#endregion Events

		#region SerializationInfo
		/// <summary>
		///		Implements the ISerializable interface and returns the data 
		///		needed to serialize the object.
		/// </summary>
		/// <param name="info">SerializationInfo that the data is stored in.</param>
		/// <param name="context">Describes the source and destination of a 
		///		given serialized stream and provides an additional caller-defined 
		///		context.</param>
		public virtual void GetObjectData(SerializationInfo info,
			StreamingContext context) 
		{

			//write the information for our object
			RectangleConverter validator=new RectangleConverter();
			
			info.AddValue("ComponentName",m_compName);

			//bounds
			Rectangle bounds=Bounds;
			// Bounds are stored as text in GlobalSettings.SerializationCulture, and
			// FromSerializationInfo parses them in the same culture. Changing either side alone
			// breaks reading saved data.
			info.AddValue("Bounds",validator.ConvertToString(null,
				GlobalSettings.SerializationCulture,(object)bounds));

			//visible
			info.AddValue("Visible",Visible);
			
			//text
			info.AddValue("Text",Text);

			//highlit
			info.AddValue("Highlighted",Highlighted);
			
			//checked
			info.AddValue("Checked",Checked);

			//enabled
			info.AddValue("Enabled",Enabled);

 //wrap
			info.AddValue("Wrap",Wrap);

			//id
			info.AddValue("ItemID",ID);

			//IsClone
			info.AddValue("IsClone",IsClone);

			// Stored as objects rather than text, so the pane and image must themselves be
			// serializable by whatever formatter writes this info.
			info.AddValue("ImageClone",ImageClone,typeof(Image));
			info.AddValue("ParentPane",ParentPane,typeof(OutlookBarPane));
		}

		/// <summary>
		///		An internal function to create an OutlookBarItem object from a 
		///		SerializationInfo object.
		/// </summary>
		/// <param name="info">SerializationInfo that the data is stored in.</param>
		/// <param name="context">Describes the source and destination of a 
		///		given serialized stream and provides an additional caller-defined 
		///		context.</param>
		/// <returns>OutlookBarItem new object from the SerializationInfo and 
		///		context.</returns>
		public void CloneFromSerializationInfo(SerializationInfo info,
			StreamingContext context) 
		{
			// Runs Init first, so the item's current handlers, pane link and image clone are reset
			// before the saved values are applied.
			FromSerializationInfo(info,context);
		}

		///<summary>
		///	An internal function to create an OutlookBarItem object from a 
		///	SerializationInfo object.
		/// </summary>
		/// <param name="info">SerializationInfo that the data is stored in.</param>
		/// <param name="context">Describes the source and destination of a 
		///		given serialized stream and provides an additional caller-defined
		///		context.</param>
		/// <returns>OutlookBarItem new object from the SerializationInfo and 
		///		context.</returns>
		public void FromSerializationInfo(SerializationInfo info,
			StreamingContext context) 
		{
			//call our init
			Init();

			//deserialize

			//bounds
			string sBounds;
			RectangleConverter validator=new RectangleConverter();
			
			//bounds
			sBounds=(string)info.GetString("Bounds");
			// Must parse with the culture used in GetObjectData.
			Bounds=(Rectangle)validator.ConvertFromString(null,
				GlobalSettings.SerializationCulture,sBounds);
			
			//ComponentName
			ComponentName=(string)info.GetString("ComponentName");
			
			//Visible
			Visible=(bool)info.GetBoolean("Visible");
			
			//Text
			Text=info.GetString("Text");

			//highlight
			Highlighted=(bool)info.GetBoolean("Highlighted");
			
			//Checked
			Checked=(bool)info.GetBoolean("Checked");
			
			//Enabled
			Enabled=(bool)info.GetBoolean("Enabled");

			//wrap
			Wrap=(bool)info.GetBoolean("Wrap");

			//id
			ID=(int)info.GetInt32("ItemID");

			//IsClone
IsClone=(bool)info.GetBoolean("IsClone");

			// A missing or mistyped value leaves the field null through the "as" cast instead of
			// throwing.
			m_parentPane=info.GetValue("ParentPane",typeof(OutlookBarPane)) 
				as OutlookBarPane;
			m_ImageClone=info.GetValue("ImageClone",typeof(Image)) as Image;
		}

		/// <summary>
		///		This method will recreate one item from another, used in 
		///		OutlookBarPane.DeserializeFromFile().
		/// </summary>
		/// <param name="srcItem">OutlookBarItem.</param>
		public void Recreate(OutlookBarItem srcItem)
		{
			//create some structures
			SerializationInfo	info=new SerializationInfo(typeof(OutlookBarItem),
				new FormatterConverter());

			// Recreate copies through GetObjectData and FromSerializationInfo in memory, so every
			// key written there must also be read back.
			StreamingContext	context=
				new StreamingContext(StreamingContextStates.All);

			//get object data
			srcItem.GetObjectData(info,context);
				
			//now create our object
			CloneFromSerializationInfo(info,context);
		}

		#endregion SerializationInfo

		/// <summary>
		///		Gets or sets the item ID.
		/// </summary>
		[
		Category("FenvaVo"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		]
		public override  int ID
		{
			get {return base.ID;}
			set {base.ID=value;}
		}

		/// <summary>
		///		Gets or sets the item name.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public String ComponentName
		{
			set {m_compName=value;}
			get {return m_compName;}
		}

		/// <summary>
		///		Gets or sets the image position.
		/// </summary>
		[
			Browsable(false)
		]
		public Rectangle ImageBounds
		{
			get 
			{
				//get the outer bounds
				Rectangle	outerBounds=new Rectangle();
				Rectangle	bounds=Bounds;
				Size		imageSize=ImageSize;
			
				//center
				int halfWidth=imageSize.Width/2;
				// X is centred within the item's width and is not offset by Bounds.X; Y follows
				// Bounds.Y. For example, width 100 and a 32-pixel image gives X = 50 - 16 = 34.
				outerBounds.Location=new Point(bounds.Width/2 - halfWidth,
					bounds.Y);
				outerBounds.Size=ImageSize;
			
				return outerBounds;
			}
		}

		/// <summary>
		///		Gets or sets if the item is a clone.  This is only true during
		///		customization, and will not be serialized.
		/// </summary>
		[
			Browsable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool IsClone
		{
			get {return m_cloneItem;}
			set {m_cloneItem=value;}
		}

		/// <summary>
		///		Gets or sets the cloned image for the item, this is a clone of
		///		the item's selected image with a background color.  this is 
		///		only true during customization, and will not be serialized.
		/// </summary>
		[
			Browsable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Image ImageClone
		{
			get {return m_ImageClone;}
			set {m_ImageClone=value;}
		}

		/// <summary>
		///		Gets or sets the text position.
		/// </summary>
		[
			Browsable(false)
		]
		public Rectangle TextBounds
		{
			get 
			{
				//get the outer bounds
				Rectangle outerBounds=new Rectangle();

				//X
				outerBounds=Bounds;

				//Y
				Rectangle imageBounds=ImageBounds;
				// Text starts nTextMargin pixels below the image. An image at Y 10 and height 32
				// puts the text at Y 44.
				outerBounds.Y=imageBounds.Bottom+OutlookBarItem.nTextMargin;

				//height
				VisualManager visual=VisualManager.GetInstance();

				//in this case we can use the bold font - we always want
				//to calculate it in the size
				outerBounds.Height=visual.VisualData.GetTextHeight(true);

				//width
				Graphics graphics=m_parentPane.CreateGraphics();

				//cacluate size of the text
				Size size=TextRenderer.MeasureText(graphics,Text,m_parentPane.Font,
					outerBounds.Size,TextFormatFlags.HorizontalCenter | 
					TextFormatFlags.VerticalCenter);

				//center x
				int halfWidth=Bounds.Width / 2;
				// Centred on the item's width, like the image. Width 100 and text 40 wide gives X
				// = 50 - 20 = 30.
				outerBounds.Location=new Point(halfWidth-size.Width / 2,outerBounds.Y);
				outerBounds.Size=new Size(size.Width,size.Height);

				// The graphics created above are released here on every call, because this getter
				// runs on each layout and paint.
				if (graphics!=null)
				{
					((IDisposable)graphics).Dispose();
				}

				return outerBounds;
			}
		}

		/// <summary>
		///		Returns the image to use based on the current state of the item.
		/// </summary>
		[
		Browsable(false)
		]
		public virtual Image DisplayImage
		{
			get 
			{
				//disabled first
				if (!Enabled)
				{
					// The disabled image is built only from the hi-colour image, so with only a
					// low-colour image a disabled item shows no image.
					return m_DisabledImage;	
				}
					
				//next see if we have a clone (in customization)
				Image imageClone=ImageClone;
				if (imageClone!=null)
				{
					return imageClone;
				}

				if (FenvaVo.Shared.GlobalSettings.UseLowColorImages && 
					LowColorImage!=null) 
				{
					return LowColorImage;
				}
				
				if (HiColorImage!=null) 
				{
	 				return HiColorImage;
				}

				return null;
			}
		}

		/// <summary>
		///		Gets or sets the hi-color (32-bit) image for the item.
		/// </summary>
		[Category("FenvaVo - Images")]
		public virtual  Bitmap HiColorImage
		{
			get {return m_hiColorImage;}
			set  
			{
				//only do something if different than before
				if (value!=m_hiColorImage)
				{
					//set to empty if previous
					if (m_hiColorImage!=null)
					{
						((IDisposable)m_hiColorImage).Dispose();
						// The old copy belongs to this item and is disposed, since the setter
						// always stores its own clone.
						m_hiColorImage=null;
					}

					//also reset disabled image width hi-color
					if (m_DisabledImage!=null)
					{
						((IDisposable)m_DisabledImage).Dispose();
						// The disabled image is derived from the hi-colour one, so it is dropped
						// together with it. Assigning null leaves both empty.
						m_DisabledImage=null;
					}
	
					//make a copy
					if (value!=null)
					{
						// The item keeps a private copy, so the caller's bitmap is never made
						// transparent or disposed here.
						m_hiColorImage=value.Clone() as Bitmap;

						//set all magenta pixels to transparent
						MakeTransparentImage(m_hiColorImage);

						// Create "disabled" image:
						Color clrTransp = VisualManager.GetInstance().GetToolbarDisabledColor();
						// Built after the transparency step, so transparent pixels stay
						// transparent in the greyed version.
						m_DisabledImage = DrawManager.CreateDisabledImage(m_hiColorImage,
								VisualManager.GetInstance().GetGrayPercentage(),
								m_transparentColor,false,clrTransp,
								VisualManager.GetInstance().VisualData.ClrBtnHilite);

						//reset pane
						OutlookBarPane pane=ParentPane;
						if (pane!=null)
						{
							// The image size drives the layout, so the pane is laid out again
							// before it repaints.
							pane.AdjustLayout();
							m_parentPane.Invalidate();
						}
					}
				}
			}
		}
		
		/// <summary>
		///		Gets or sets the lo-color (8 or 4-bit) image for the item.
		/// </summary>
		[Category("FenvaVo - Images")]
		public virtual  Bitmap LowColorImage
		{
			get {return m_lowColorImage;}
			set 
			{
				//only do something if differnt
				if (value!=m_lowColorImage)
				{
					//empty if previous
					if (m_lowColorImage!=null)
					{
						((IDisposable)m_lowColorImage).Dispose();
						m_lowColorImage=null;
					}
			
					//just assume an image and make a copy
					if (value!=null)
					{
						// Private copy, as with the hi-colour image; no disabled image is derived
						// from it.
						m_lowColorImage=value.Clone() as Bitmap;

						//set all magenta pixels to transparent
						MakeTransparentImage(m_lowColorImage);

						//reset pane
						OutlookBarPane pane=ParentPane;
						if (pane!=null)
						{
							pane.AdjustLayout();
							m_parentPane.Invalidate();
						}
					}
				}
			}
		}

		/// <summary>
		///		Gets or sets the transparent color for the item's images.
		/// </summary>
		[Category("FenvaVo - Images")]
		public virtual Color TransparentColor
		{
			get {return m_transparentColor;}
			set
			{
				if (value!=m_transparentColor)
				{
					m_transparentColor=value;
					//reset low and hi-color
					MakeTransparentImage(m_lowColorImage);
					MakeTransparentImage(m_hiColorImage);

					//reset pane
					if (ParentPane!=null && DesignMode)
					{
						// The pane is repainted only at design time.
						ParentPane.Refresh();
					}
				}
			}
		}

		/// <summary>
		///		Gets or sets the image size.
		/// </summary>
		[
			Browsable(false)
		]
		public Size ImageSize
		{
			get 
			{
				Image image=DisplayImage;

				if (image==null)
				{
					// With no image, 32 by 32 is still reserved, so text placement and layout stay
					// stable.
					return new Size(32,32);
				}

				return image.Size;
			}
		}

		/// <summary>
		///		Gets or sets the text displayed in the item.
		/// </summary>
		public override String Text
		{
			set 
			{				
				//set text
				base.Text=value;

				//reset pane so it will resize items
				OutlookBarPane pane=ParentPane;
				if (pane!=null)
				{
					pane.AdjustLayout();
					m_parentPane.Refresh();
				}
			}
		}

		/// <summary>
		///		Gets or sets the parent pane.
		/// </summary>
		[
			Browsable(false)
		]
		public OutlookBarPane ParentPane
		{
			get {return m_parentPane;}
			set 
			{
				// A null value is ignored, so once set the pane link cannot be cleared through
				// this property; only Init resets it.
				if (value!=null)
				{
					m_parentPane=value;
				}
			}
		}		
		/// <summary>
		///		This method sets all transparent to the proper color.
		/// </summary>
		/// <param name="image">Bitmap.</param>
		public void MakeTransparentImage(Bitmap image) 
		{
			// Color.Empty turns transparency off, leaving the image unchanged.
			if (image!=null && m_transparentColor!=Color.Empty)
			{
				image.MakeTransparent(m_transparentColor);
			}
		}

		/// <summary>
		///		This method checks to see if it should serialize m_hiColorImage.
		/// </summary>
		/// <returns>bool true if should serialize m_hiColorImage, false 
		///		otherwise.<returns>
		public bool ShouldSerializeHiColorImage() 
		{
			 if (HiColorImage!=null) return true;
			 return false;
		}

		/// <summary>
		///		This method checks to see if it should serialize m_lowColorImage.
		/// </summary>
		/// <returns>bool true if should serialize m_lowColorImage, false 
		///		otherwise.<returns>
		public bool ShouldSerializeLowColorImage() 
		{
			 if (LowColorImage!=null) return true;
			 return false;
		}

		#region Overrides
		/// <summary>
		///		Check if drag data object is one OutlookBarItem object 
		///		(for IDataObject interface).
		/// </summary>
		/// <param name="str">String</param>
		/// <param name="autoConvert">bool</param>
		/// <returns>
		///		True if object Ok, false if it is not an scaffold pane item object.
		/// </returns>
		public virtual bool GetDataPresent(String str,bool autoConvert) 
		{
			// The format name must match the one GetFormats returns.
			return (str=="OutlookBarItem");
		}

		/// <summary>
		///		Check if drag data object is one OutlookBarItem object 
		///		(for IDataObject interface).
		/// </summary>
		/// <param name="type">Type</param>
		/// <returns>
		///		True if object Ok, false if it is not an scaffold pane item object
		///	</returns>
		public virtual bool GetDataPresent(Type type) 
		{
			// Also true for any base type or interface of this item, including IDataObject.
			return type.IsInstanceOfType(this);
		}

		/// <summary>
		///		Check if drag data object is one OutlookBarItem object 
		///		(for IDataObject interface).
		/// </summary>
		/// <param name="str">String</param>
		/// <returns>
		///		True if object Ok, false if it is not an scaffold pane item object.
		/// </returns>
		public virtual bool GetDataPresent(String str) 
		{
			return (str=="OutlookBarItem");
		}

		/// <summary>
		///		Get the data object instance(for IDataObject interface).
		/// </summary>
		/// <param name="str">String</param>
		/// <param name="autoConvert">bool</param>
		/// <returns></returns>
		public virtual  object GetData(String str,bool autoConvert) 
		{
			if (GetDataPresent(str,autoConvert))
			{
				// A shallow copy: it shares the bitmaps, the handler list and the pane with this
				// item.
				return this.MemberwiseClone();
			}

			return null;
		}

		/// <summary>
		///		Get the data object instance(for IDataObject interface).
		/// </summary>
		/// <param name="type">Type</param>
		/// <returns></returns>
		public virtual  object GetData(Type type) 
		{
			if (GetDataPresent(type))
			{
				return this.MemberwiseClone();
			}

			return null;
		}

		/// <summary>
		///		Get the data object instance(for IDataObject interface).
		/// </summary>
		/// <param name="str">String</param>
		/// <returns></returns>
		public virtual  object GetData(String str) 
		{
			if (GetDataPresent(str))
			{
				return this.MemberwiseClone();
			}

			return null;
		}
		

		/// <summary>
		///		Set data object instance(for IDataObject interface).
		/// </summary>
		/// <param name="str">String</param>
		/// <param name="autoConvert">bool</param>
		/// <param name="object">object</param>
		public virtual  void SetData(String str,bool autoConvert,
			object @object)
		{
		}

		/// <summary>
		///		Set data object instance(for IDataObject interface).
		/// </summary>
		/// <param name="type">Type</param>
		/// <param name="object">object</param>
		public virtual  void SetData(Type type,object @object)
		{
		}
		
		/// <summary>
		///		Set data object instance(for IDataObject interface).
		/// </summary>
		/// <param name="str">String</param>
		/// <param name="object">object</param>
		public virtual  void SetData(String str,object @object)
		{
		}
		
		/// <summary>
		///		Set data object instance(for IDataObject interface).
		/// </summary>
		/// <param name="object">object</param>
		public virtual  void SetData(object @object)
		{
		}

		/// <summary>
		///		Get Available formats.
		/// </summary>
		/// <param name="autoConvert"></param>
		/// <returns>String[]</returns>
		public virtual String[] GetFormats(bool autoConvert) 
		{
			return GetFormats();
		}
		
		/// <summary>
		///		Get Available formats.
		/// </summary>
		/// <returns>String[]</returns>
		public virtual String[] GetFormats() 
		{
			return new String []{"OutlookBarItem"};
		}
		
		/// <summary>
		///		Clone the object.
		/// </summary>
		/// <returns></returns>
		public virtual object Clone() 
		{
			// Creates the runtime type, so every subclass needs a public parameterless
			// constructor.
			OutlookBarItem newItem=
				(OutlookBarItem)Activator.CreateInstance(this.GetType());

			//structure
			newItem.Text=Text;
			newItem.ID=ID;

			//images
			if (!OutlookBarPane.IsInsideSerialization &&
				HiColorImage!=null)
			{
				// The colour is set before the image, so the new item's copy is made transparent
				// with this item's colour.
				newItem.TransparentColor=TransparentColor;
				newItem.HiColorImage=HiColorImage;
			}

			//make sure we do not link our child
			//to this pane!
			newItem.ParentPane=null;

			//in our serialization we wont be a clone, but during
			//drag and drop this is important to set
			if (!OutlookBarPane.IsInsideSerialization)
			{
				// Only drag and drop copies are marked; copies made during pane serialization are
				// not.
				newItem.IsClone=true;
			}
			
			return newItem;
		}

		/// <summary>
		///		Render the bar item border.
		/// </summary>
		/// <param name="graphics">The corresponding Graphics. </param>
		/// <param name="rect">The DrawButtonDef </param>
		public override void OnDraw(Graphics graphics,Rectangle rect)
		{
			//get visual manager
			VisualManager visual=VisualManager.GetInstance();
			// A temporary visual manager is used when the pane opts out of the global one and its
			// style differs from the current style, or when no manager exists.
			if( !m_parentPane.UseGlobalVisualManager || visual==null )
			if( VisualManager.CurrentVisualStyle!=m_parentPane.VisualStyle	||
				visual==null)
			{
				visual=VisualManager.CreateTemporary(m_parentPane.VisualStyle);
			}

			//get image
			Image img=DisplayImage;

			//get the state
			FenvaVo.Shared.ButtonState state=FenvaVo.Shared.ButtonState.Inactive;
			// Pressed or checked draws as pressed; otherwise highlighting draws as hilited, and
			// the default is normal.
			if (!Pressed && !Checked) 
			{
				if (Highlighted)
				{
					state=FenvaVo.Shared.ButtonState.Highlighted;
				}
			}
			else
			{
				state=FenvaVo.Shared.ButtonState.Pressed;
			}

			//get bounds
			Rectangle bounds=ImageBounds;
			// Grown by one pixel on each side, so the fill and the border surround the image
			// rather than cover it.
			bounds.Inflate(1,1);

			DrawButtonDef visData2 =
				new DrawButtonDef(graphics,bounds,this);
			visData2.ButtonState=state;
	
			// The interior is filled before the border, so the border is painted over the fill.
			visual.OnFillOutlookItemInterior(visData2);
			
			//create a draw button def
			DrawButtonDef visData=new DrawButtonDef(graphics,bounds,this);
			visData.ButtonState=state;
		
			//draw
			visual.OnDrawOutlookItemBorder(visData);

			//setup the image rect
			Rectangle imageBounds=ImageBounds;

			if (Pressed)
			{
				// A pressed item shifts its image one pixel down and to the right.
				imageBounds.X++;
				imageBounds.Y++;
			}

			//draw image
			if (img!=null)
			{
				Point pt=imageBounds.Location;
				graphics.DrawImage(img,pt);
			}

			//draw text
			Color clr=visual.GetOutlookBarItemtextColor();
			// Disabled text uses the grayed colour whatever the visual style gives.
			if (!Enabled)
			{
				clr=visual.VisualData.ClrGrayedText;
			}
			StringFormat f=new StringFormat();
			f.LineAlignment=StringAlignment.Center;
			f.Alignment=StringAlignment.Center;
			Rectangle bounds2=TextBounds;
			
			TextRenderer.DrawText(graphics,Text,m_parentPane.Font,
				bounds2,clr,Color.Empty,TextFormatFlags.HorizontalCenter | 
				TextFormatFlags.VerticalCenter);
			
			if (DesignMode)
			{
				// Only at design time, where the selection service is assumed to exist. The
				// selection frame hugs the image bounds.
				if (((ISelectionService)GetService(
					typeof(ISelectionService))).GetComponentSelected(this))
				{
					Rectangle bounds3=ImageBounds;
					VisualizationDefBase visData3 =
						new VisualizationDefBase(graphics,bounds3,this);
				
					visual.OnDrawDesignSelection(visData3);	
				}	
			}
		}

		/// <summary>
		///		Calculates the item size.
		/// </summary>
		/// <param name="sizeDefault">The default size.</param>
		public override Size OnCalculateSize(Size sizeDefault)
		{
			// The default size is ignored; the pane sets Bounds, and the item reports them back.
			return this.Bounds.Size;
		}
		#endregion Overrides
	}
	
	/// <summary>
	///		A collection of OutlookBarItems. Used by the OutlookBarPane.
	/// </summary>
	public class OutlookItemsCollection : CollectionWithEvents 
	{
		OutlookBarPane	m_pane;

		/// <summary>
		///		An OutlookItemsCollection constructor.
		/// </summary>
		/// <param name="pane">OutlookBarPane.</param>
		public OutlookItemsCollection(OutlookBarPane pane) : base()
		{
			m_pane=pane;
		}

		/// <summary>
		///		Gets or sets the OutlookBarItem at the specified index.
		/// </summary>
		public virtual OutlookBarItem this[int index] 
		{
			get {return List[index] as OutlookBarItem;}
			set {List[index]=value;}
		}
		
		/// <summary>
		///		This method will set the item's parent to the OutlookBarPane.
		/// </summary>
		/// <param name="index">Integer.</param>
		/// <param name="item">Object.</param>
		protected override void OnInsertComplete(int index, Object value) 
		{
			// The pane is linked only after insertion completes. Add and the indexer go through
			// List, so these hooks run for them.
			base.OnInsertComplete(index,value);

			//set this here
			OutlookBarItem item=value as OutlookBarItem;
			if (item!=null)
			{
				// Links every inserted item to this collection's pane, which TextBounds and OnDraw
				// need.
				item.ParentPane=m_pane;
			}
		}

		/// <summary>
		///		This method adds an OutlookBarItem to the collection.	
		/// </summary>
		/// <param name="std">Object.</param>
		public override  int Add(object @object)
		{
		   	return List.Add(@object);
		} 
	
		/// <summary>
		///		This method returns the index of the specified OutlookBarItem.	
		/// </summary>
		/// <param name="std">Object.</param>
		public virtual int IndexOf(object @object)
		{
			return List.IndexOf(@object);
		}
	}
}
