using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
	//============================================================
	// CommandButton_

	/// <summary>
	/// Implements together with <see cref="CommandObject"/> and <see cref="CommandObjectsCollection"/>
	/// the behavior like the buttons on a toolbars in MFC. These controls can be drawn in Windows XP visual style.
	/// </summary>
	/// <example>The sample shows how to create 5 <shortname>CommandButtons</shortname> and pass it to a <see cref="CommandBarMenu"/> object. 
	/// <code lang="CPP">
	/// CommandButton *pButton1 = new CommandButton(&quot;A command button 1&quot;);
	/// CommandButton *pButton2 = new CommandButton(&quot;A command button 2&quot;);
	/// CommandButton *pButton3 = new CommandButton(&quot;A command button 3&quot;);
	/// CommandButton *pButton4 = new CommandButton(&quot;A command button 4&quot;);
	/// CommandButton *pButton5 = new CommandButton(&quot;A command button 5&quot;);
	/// 
	/// CommandBarMenu *pBarMenu = new CommandBarMenu();
	/// pBarMenu->InitCommandBarMenu();
	/// pBarMenu->GetCollection()->Add(pButton1);
	/// pBarMenu->GetCollection()->Add(pButton2);
	/// pBarMenu->GetCollection()->Add(pButton3);
	/// pBarMenu->GetCollection()->Add(pButton4);
	/// pBarMenu->GetCollection()->Add(pButton5);
	/// pBarMenu->GetCollection()->RebuildDefaultLayout(pBarMenu->GetFont());
	/// </code>
	/// </example>
	[ToolboxItem(false)]
	public class CommandButton : CommandObject
	{
		#region Properties

		/// <summary>
		/// Gets or sets control's text label. 
		/// </summary>
		/// <remarks>
		/// Changes of this property will raise an event if the value has been changed.
		/// End-user can change the text by clicking a button with the right mouse button in customize mode. In this case, the value will be changed.
		/// </remarks>
		[
		Category("FenvaVo"),
		Description("Button's text label. Can be changed by user at run-time in customize mode.")
		]
		public virtual string Text
		{
			get
			{
				return m_text;
			}

			set 
			{
				// A null current text always counts as a change, so the event fires even when null
				// is assigned again. CompareTo uses the current culture's comparison, and any
				// non-null text compared with a null value counts as different.
				if (m_text == null || m_text.CompareTo(value) != 0)
				{
					m_text = value;
					// fire event
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Text");
					OnPropertyChanged(e);
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag that specifies how button's image and text will be displayed if the button is located on a 
		/// toolbar, on a menu bar, in a popup menu bar or on a popup palette.
		/// </summary>
		/// <remarks>
		/// Changes of this property raise an event if the value has been changed.
		/// End-user can change the flag by clicking a button with the right mouse button in customize mode. In this case, the value will be changed.
		/// </remarks>
		[
		Category("FenvaVo - Appearance"),
		Description("Specifies how button's image and text displayed when button is located on toolbar, menu bar, popup menu bar and popup palette. Reflects to the state displayed in customize mode."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public CommandButtonVisualState VisualState
		{
			get
			{
				return m_visualState;
			}

			set
			{
				if ( value != m_visualState )
				{
					// The event is raised only on a real change. ShowText and ShowImage follow
					// from this value.
					m_visualState = value;
					// fire event
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("VisualState");
					OnPropertyChanged(e);
				}
			}
		}

		/// <summary>
		/// Gets if the text mast be displayed.
		/// </summary>
		[
		Category("FenvaVo"),
		DefaultValue(true)
		]
		public virtual bool ShowText
		{
			get
			{
				// Every mode except ImageOnly shows text.
				return m_visualState != CommandButtonVisualState.ImageOnly;
			}
			set
			{
				// Hiding the text shows the image alone; showing it again brings back image and text.
				if (value != ShowText)
					VisualState = value ? CommandButtonVisualState.ImageAndText : CommandButtonVisualState.ImageOnly;
			}
		}

		/// <summary>
		/// Gets if the image mast be displayed.
		/// </summary>
		[
		Category("FenvaVo"),
		DefaultValue(true)
		]
		public virtual bool ShowImage
		{
			get
			{
				// Only the two modes that include an image show one. Any other mode hides the
				// image.
				return m_visualState == CommandButtonVisualState.ImageAndText || m_visualState == CommandButtonVisualState.ImageOnly;
			}
			set
			{
				if (value != ShowImage)
					VisualState = value ? CommandButtonVisualState.ImageAndText : CommandButtonVisualState.TextOnlyAlways;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates the position of the text relative to the image. 
		/// </summary>
		[
		Category("FenvaVo"),
		DefaultValue(TextImageRelation.ImageBeforeText),
		Browsable(false)
		]
		public TextImageRelation TextImagePosition
		{
			get
			{
				return m_textImageRelation;
			}
			set
			{
				if ( m_textImageRelation != value )
				{
					m_textImageRelation = value;
					// fire event
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("TextImagePosition");
					OnPropertyChanged(e);
                    // The event fires before the redraw, so handlers see the new value first.
                    Redraw();
				}
			}
		}

		/// <summary>
		/// Get or sets an identifier of an image from the toolbar's bitmap.
		/// </summary>
		[
		Browsable(false)
		]
		public IMAGES_IDS InternalImageID
		{
			get
			{
				return m_internalImageID;
			}
			set
			{
				if ( m_internalImageID != value )
				{
					m_internalImageID = value;
					// fire event
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("InternalImageID");
					OnPropertyChanged(e);
                    // The event fires before the redraw, and the redraw uses the new image ID.
                    Redraw();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag that specifies how the button's image should be rendered if 
		/// it is the a large icon and a command bar displays small images. 
		/// </summary>
		/// <value><b>True</b> if the large image is not converted to the small image, <b>False</b> otherwise. The default value is <b>True</b>.</value>
		[
		Browsable(false),
		DefaultValue(true)
		]
		public virtual bool IgnoreLargeIconsMode
		{
			get
			{
				return m_IgnoreLargeIconsMode;
			}
			set
			{
				// No change event or redraw is raised here. A caller that needs a repaint must
				// request one itself.
				m_IgnoreLargeIconsMode = value;
			}
		}

		#endregion

		#region Constructors, Destructor
		/// <summary>
		/// Creates a default <shortname>CommandButton</shortname> instance. 
		/// </summary>
		public CommandButton()
		{
			bool success = false;
			try
			{
				// NoImage makes OnDraw skip the internal image and OnCalculateSize return
				// sizeDefault unchanged.
				m_internalImageID = IMAGES_IDS.NoImage;
				// This goes through the property setter, which raises no event, so construction
				// does not notify listeners.
				IgnoreLargeIconsMode = true;
				success = true;
			}
			finally
			{
				if (!success)
				{
					// If field setup throws, the base part is disposed here so a half-built button
					// does not keep base resources. The exception still propagates to the caller.
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Destroys the <shortname>CommandButton</shortname>.
		/// </summary>
		/// <param name="disposing">True - if .Dispose() has been invoked.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The parameterless Dispose below is called first. The finally block makes
					// sure base.Dispose(true) still runs if that call throws.
					Dispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// Finalizer path: only the base class is told, and the button's own members are
				// left alone.
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Called when the button is being disposed.
		/// </summary>
		void Dispose()
		{
		}
		#endregion
		
		#region Overridden members of the CommandObject
		/// <summary>
		/// Default implementation of the drawing member. 
		/// </summary>
		/// <param name="graphics">A <see cref="Graphics"/> object to draw.</param>
		/// <param name="rectDest">A <see cref="Rectangle"/> structure specifies where the control to draw.</param>
		/// <remarks>Desired to be overriden in a derived class. In a derived class should call base class's implementation first.</remarks>
		public override void OnDraw(Graphics graphics, Rectangle rectDest)
		{
			// Invisible or hidden buttons return before any handler is raised, so draw subscribers
			// are not called for them.
			if ( !Visible || Hidden )
			{
				// do not draw
				return;
			}

			DrawCommandObjectEventArgs eventArgs = new DrawCommandObjectEventArgs(this, graphics, rectDest);
			base.OnDrawCommandObject(eventArgs);
			// A subscriber that sets Handled takes over all drawing, and none of the default
			// separator, background, border or image drawing runs.
			if ( eventArgs.Handled == true )
			{
				// Keeps this object reachable until the early return, so it is not collected while
				// a draw handler's result is still in use.
				GC.KeepAlive(this);
				return;
			}

			DrawButtonDef commandButtonDef = new DrawButtonDef(graphics, rectDest, this);
			commandButtonDef.Highlighted = Highlighted;
			commandButtonDef.Pressed = Pressed;
			commandButtonDef.Checked = Checked;
			// Disabled is the inverse of Enabled. Checked is still drawn for disabled buttons.
			commandButtonDef.IsDisabled = (Enabled == false) ? true : false;
			commandButtonDef.IgnoreLargeIconsMode = IgnoreLargeIconsMode;

			// disabled button can not be pressed or highlighted
			if ( !Enabled )
			{
				// Forcing these off after copying the state means a disabled button never draws as
				// hot or pressed, whatever the input state is.
				commandButtonDef.Highlighted = false;
				commandButtonDef.Pressed = false;
			}

			VisualManager mgr;
			// A button whose style differs from the global one gets a temporary manager, so it can
			// look different without changing the shared instance.
			if (VisualStyle == VisualManager.CurrentVisualStyle )
			{
				// use existing manager 
				mgr = VisualManager.GetInstance();
			}
			else
			{
				// create a temporary manager with the necessary visual style
				mgr = VisualManager.CreateTemporary( VisualStyle );
			}

			if ( IsSeparator )
			{
				// draw separator
				ControlVisualDef drawControlDef = new ControlVisualDef(graphics, rectDest, this);
				// Separators use only the control definition, and the image, pressed and checked
				// state are not used for them.
				mgr.OnDrawSeparator( drawControlDef );
			}
			else
			{
				bool bInternalImage = false;

				// draw internal image if requested
				if (InternalImageID != IMAGES_IDS.NoImage)
				{
					// The image ID is stored on the same definition before the fill and border
					// calls, so all three manager calls see one consistent state.
					commandButtonDef.ImageID = InternalImageID;
					bInternalImage = true;
				}

				// draw background
				mgr.OnFillButtonInterior(commandButtonDef);

				// draw border
				mgr.OnDrawButtonBorder(commandButtonDef);

				if ( bInternalImage )
				{
					// draw internal image if requested
					mgr.OnDrawInternalImageButton(commandButtonDef);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Calculates the button's size.
		/// </summary>
		/// <param name="sizeDefault">A default size. Always a zero size.</param>
		/// <returns>A calculated size of the button.</returns>
		public override Size OnCalculateSize(Size sizeDefault)
		{
			Size size = sizeDefault;

			// depending on image size and on the text
			if (InternalImageID != IMAGES_IDS.NoImage)
			{
				// we calculate the size of the button depending on image, not text 
				// for a moment we do not allow to draw text on the image buttons 
				Size imageSize = InternalImages.GetSize(true);
				// Worked example: a 16x16 internal image with the default margin of 7 gives 23x23.
				// Since sizeDefault is zero, Max returns 23x23.
				imageSize.Width += DefaultMarginForButtonWithInternalImage;
				imageSize.Height += DefaultMarginForButtonWithInternalImage;
				// Max keeps any larger default size that a caller passes in. The text is never
				// measured, so a button without an internal image keeps sizeDefault.
				size.Width = Math.Max(imageSize.Width, size.Width);
				size.Height = Math.Max(imageSize.Height, size.Height);
			}

			// Keeps the button alive until its size has been fully computed.
			GC.KeepAlive(this);
			return size;
		}

		#endregion

		#region Private members

		Image m_image;
		IMAGES_IDS m_internalImageID;
		CommandButtonVisualState m_visualState;
		// image position
		ContentAlignment m_imageAlign;
		// text position
		ContentAlignment m_textAlign;
		// image and text relative position
		TextImageRelation m_textImageRelation;
		// A text of the button
		protected string m_text;
		bool m_IgnoreLargeIconsMode;

		#endregion

		#region Constants
		/// <summary>
		/// Gets/Sets a default increase of the button size.
		/// </summary>
		/// <remarks>
		/// The button will consists of an image, that equals to the same image, displayed on the toolbar and
		/// the gap with the value those used to be added to this image. The property specifies the gap size.
		/// </remarks>
		[Browsable(false)]
		public static int DefaultMarginForButtonWithInternalImage=7;
		#endregion
	}
}
