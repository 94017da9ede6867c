using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FenvaVo.ControlBars.Design;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents an edit box button in ToolbarCommandBar objects.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultEvent("ExecuteCommand")]
	[DesignerSerializer(typeof(ToolbarEditBoxButtonSerializer), typeof(CodeDomSerializer))]
	[Serializable]
	public class ToolbarEditBoxButton: ToolbarFocusableButton, ISerializable
	{
		public ToolbarEditBoxButton()
		{
			bool bSuccessfulCompletion = false;

			// If Init throws, the partly built button is disposed before the exception leaves the
			// constructor.
			try
			{
				Init();

				bSuccessfulCompletion = true;
			}
			finally
			{
				if (!bSuccessfulCompletion)
				{
					base.Dispose(true);
				}
			}
		}


#region ISerializable members

		/// <summary>
		/// Initializes the button properties.
		/// </summary>
		protected void Init()
		{
			base.Init();

			// Edit boxes are horizontal only and start at the default width.
			Width = DefaultWidth;
			HorzOnly = true;
		}


		/// <summary>
		/// Deserializes button data from the <paramref name="info"/> into an object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object from which data will be deserialized.</param>
		/// <param name="context">The structure representing the source and destination of a serialized stream.</param>
		protected void FromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			base.FromSerializationInfo(info, context);

			// A serialized width of zero falls back to the stored edit box width so the button
			// does not end up with no width.
			if (Width == 0)
			{
				Width = m_EditBoxWidth;
			}
		}


		/// <summary>
		/// Initializes a button from the specified <paramref name="info"/> and <paramref name="context"/> parameters.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object from which data will be deserialized.</param>
		/// <param name="context">The structure representing the source and destination of a serialized stream.</param>
		protected ToolbarEditBoxButton(SerializationInfo info, StreamingContext context)
		{
			bool bSuccessfulCompletion = false;

			try
			{
				// Init runs first so the defaults are in place; deserialized values then overwrite
				// them.
				Init();
				FromSerializationInfo(info, context);

				bSuccessfulCompletion = true;
			}
			finally
			{
				if (!bSuccessfulCompletion)
				{
					base.Dispose(true);
				}
			}
		}


		/// <summary>
		/// Clones data from the specified <paramref name="info"/> object and the <paramref name="context"/>.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object from which data will be deserialized.</param>
		/// <param name="context">The structure representing the source and destination of a serialized stream.</param>
		protected override void CloneFromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			base.CloneFromSerializationInfo(info, context);

			// Same zero-width fallback as in FromSerializationInfo, applied when cloning.
			if (Width == 0)
			{
				Width = m_EditBoxWidth;
			}
		}

#endregion // ISerializable members


#region Public properties

		/// <summary>
		/// Indicates whether the button has a hot border.
		/// </summary>
		/// <value>
		/// Always true.
		/// </value>
		[Browsable(false)]
		public override bool HasHotBorder
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Indicates whether the button ignores the large icons mode.
		/// </summary>
		/// <value>
		/// Always true.
		/// </value>
		[Browsable(false)]
		public override bool IgnoreLargeIconsMode
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Returns the embedded text box control.
		/// </summary>
		/// <value>
		/// Returns the text box control or null if the button's custom text box control is not a text box.
		/// </value>
		[Browsable(false)]
		public virtual TextBox EmbeddedTextBox
		{
			get
			{
				return FocusableControl as TextBox;
			}
		}


		/// <summary>
		/// Indicates whether the text should be visible or not.
		/// </summary>
		/// <value>
		/// true to indicate that the text should be visible; otherwise false.
		/// </value>
		[Browsable(false)]
		[Category("FenvaVo - Appearance")]
		public override bool	ShowText
		{
			get
			{
				// In smart mode on the toolbar, text visibility follows the collapse state: it
				// shows in the Large and Intermediate states and is hidden in the others.
				if (ParentCommandBar != null && ParentCommandBar.SmartMode && ButtonMode != ToolBarButtonMode.MenuItem)
				{
					switch (m_tempState)
					{
					case ToolbarButtonCollapseState.CollapseOff:
						return CollapseState == ToolbarButtonCollapseState.Large ||
							   CollapseState == ToolbarButtonCollapseState.Intermediate;

					case ToolbarButtonCollapseState.Large:
					case ToolbarButtonCollapseState.Intermediate:
						return true;

					default:
						return false;
					}
				}

				if (ButtonMode == ToolBarButtonMode.MenuItem)
				{
					// Buttons in the separate menu are always visible.
					return true;
				}

				return VisualState == CommandButtonVisualState.Full;
			}
		}


		/// <summary>
		/// Indicates whether the image should be visible or not.
		/// </summary>
		/// <value>
		/// <b>True</b> to indicate that the image should be visible; otherwise <b>false</b>.
		/// </value>
		[Browsable(false)]
		[Category("FenvaVo - Appearance")]
		public override bool	ShowImage
		{
			get
			{
				// In smart mode the image shows only in the Large collapse state, so it hides
				// before the text does as the bar collapses.
				if (ParentCommandBar != null && ParentCommandBar.SmartMode && ButtonMode != ToolBarButtonMode.MenuItem)
				{
					switch (m_tempState)
					{
					case ToolbarButtonCollapseState.CollapseOff:
						return CollapseState == ToolbarButtonCollapseState.Large;

					case ToolbarButtonCollapseState.Large:
						return true;

					default:
						return false;
					}
				}

				return base.ShowImage;
			}
		}


		/// <summary>
		/// Gets a value indicating whether the button shows a large image.
		/// </summary>
		/// <value>
		/// Always <b>false</b>.
		/// </value>
		[Browsable(false)]
		public override bool LargeImageMode
		{
			get
			{
				return false;
			}
		}	// LargeImageMode


		/// <summary>
		/// Determines whether the control can execute the default command.
		/// </summary>
		/// <value>
		/// true to indicate that the button executes the default command; otherwise false.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool CanExecuteDefaultCommand
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Returns a value indicating whether the button can be separated from other buttons.
		/// </summary>
		/// <value>
		/// true to indicate that the button can be separated from other buttons; otherwise false.
		/// </value>
		[Browsable(false)]
		public override bool CanBeSeparated
		{
			get
			{
				return false;
			}
		}

#endregion // Public properties


#region Public methods

		/// <summary>
		/// Draws a command button.
		/// </summary>
		/// <param name="graphics">
		/// The <see cref="System.Drawing.Graphics"/> object to draw to.
		/// </param>
		/// <param name="rect">
		/// The <see cref="Rectangle"/> to draw the button within.
		/// </param>
		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			// Vertical buttons fall back to the base drawing; CalcEmbeddedControlRect returns an
			// empty rectangle for them too.
			if (!IsHorizontal)
			{
				base.OnDraw(graphics, rect);

				return;
			}

			// event handling
			DrawCommandObjectEventArgs ev = new DrawCommandObjectEventArgs(this, graphics, rect);
			OnDrawCommandObject(ev);
			
			// A handler that sets Handled replaces all of the drawing below.
			if(ev.Handled)
			{
				GC.KeepAlive(this);
				return;
			}

			if (ButtonMode == ToolBarButtonMode.MenuItem)
			{
				DrawMenuItem(graphics, rect, DisplayImage);
			}
			else
			{
				base.OnDraw(graphics, rect);
			}

			AdjustRect();

			// Outside the designer, a disabled button still paints as enabled in customize mode;
			// in customize mode a non-editable button always paints as disabled.
			bool bIsDisabled = (!Enabled && (GlobalSettings.DesignMode || !IsCustomizeMode()))
				|| (IsCustomizeMode() && !Editable);

			bool bSmart = ParentCommandBar != null && ParentCommandBar.SmartMode;

			// Draw border:
			Rectangle rectBorder = GetEmbeddedControlBorder();

			if (ButtonMode != ToolBarButtonMode.MenuItem && !bSmart)
			{
				// original algorithm (+graphics artefact at the right)
				rectBorder.Inflate(-1, 1);
			}
			else
			{
				// fix of artifacts
				rectBorder.Y = Bounds.Y;
				rectBorder.Height = Bounds.Height;

				if (!bSmart)
				{
					rectBorder.Width -= 1;
				}
			}

			// Paint
			bool bHilite = Highlighted;

			// In the designer the box never draws as highlighted.
			if (DesignMode)
			{
				bHilite = false;
			}

			DrawEditDef def = new DrawEditDef(graphics, rectBorder, this);

			def.Highlighted = bHilite;
			def.Disabled = bIsDisabled;
			def.Flat = Flat;
			def.ButtonMode = ButtonMode;
			def.SmartMode = bSmart;

			VisualManager.GetInstance().OnDrawEditBorder(def);

			// Fill interior
			rectBorder.Inflate(-1, -1);
			def.ModifyRectArea(rectBorder);

			VisualManager.GetInstance().OnFillEditBoxInterior(def);

			// Define the text color:
			DrawButtonDef buttonDef = new DrawButtonDef(graphics, rectBorder, this);
			buttonDef.Highlighted = bHilite;
			buttonDef.IsDisabled = bIsDisabled;
			buttonDef.ButtonMode = ButtonMode;
			buttonDef.SmartMode = bSmart;
			buttonDef.QueryColorForEditPart = true;

			// The brush is disposed in the finally block below, so it is released on every return
			// path, the design-mode return included.
			SolidBrush textColor = new SolidBrush(VisualManager.GetInstance().GetToolbarButtonTextColor(
				buttonDef));

			try
			{
				if (FocusableControl != null)
				{
					Color clrBack = VisualManager.GetInstance().GetEditControlBkColor();
					FocusableControl.BackColor = clrBack;
				}

				// NOTE: Render text afterwards because the text box control has a fixed background
				// color and cannot handle the transparent surface color.
				string strText = m_controlText;

				// With empty text nothing is drawn, so the border and fill alone remain.
				if (strText.Length > 0)
				{
					Rectangle rectTextArea = (FocusableControl != null)
						? FocusableControl.Bounds
						: rectBorder;

					Rectangle rectText = rectTextArea;
					// Widens the text area by two pixels on each side so the first and last glyphs
					// are not clipped at the text box edges.
					rectText.Inflate(2, 0);

					StringFormat format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox);

					try
					{
						format.Trimming = StringTrimming.EllipsisCharacter;
		
						graphics.DrawString(strText, VisualManager.GetInstance().VisualData.FontRegular, textColor, rectText, format);
					}
					finally
					{
						format.Dispose();
					}
				}

				// In design mode the designer highlight is drawn and the method returns before the
				// customize-mode selection frame.
				if (GlobalSettings.DesignMode)
				{
					//-----------------------
					// Design mode. Draw hilite
					//-----------------------
					Rectangle rectHilite = rect;
					rectHilite.Inflate(-1, -1);

					OnDrawDesign(graphics, rectHilite);
					return;
				}

				if (!IsCustomizeMode() && !Toolbar.IsAltCustomization())
				{
					return;
				}

				if (!Selected)
				{
					return;
				}

				// The selection frame is drawn only in customize or alt-customize mode and only
				// for the selected button, one pixel inside the button with a two-pixel pen.
				rect.Inflate(-1, -1);

				using (Pen pne = new Pen(VisualManager.GetInstance().VisualData.ClrBtnText, 2))
				{
					graphics.DrawRectangle(pne, rect);
				}
			}
			finally
			{
				textColor.Dispose();
			}

			GC.KeepAlive(this);
		}


		/// <summary>
		/// Called by the framework when the owner toolbar is about to leave the "designer", "alt-customize" or a
		/// similar mode.
		/// </summary>
		public override void OnCancelMode()
		{
			base.OnCancelMode ();
		}


		/// <summary>
		/// Called when the mouse button is pressed.
		/// </summary>
		/// <param name="e">The information related to a mouse event.</param>
		/// <returns>true to receive all input (even input that is outside the button) until the mouse button is
		/// released; otherwise false.</returns>
		public override bool OnMouseDown(MouseEventArgs e)
		{
			// In the designer a click selects this button through the selection service and
			// captures the mouse, without running the base click handling.
			if (GlobalSettings.DesignMode)
			{
				ISelectionService selSrv = GetService(typeof(ISelectionService)) as ISelectionService;

				if (selSrv != null)
				{
					ArrayList toSelect = new ArrayList ();
					toSelect.Add (this);
					selSrv.SetSelectedComponents (toSelect);
					ParentCommandBar.Invalidate ();
				}

				GC.KeepAlive(this);
				return true;
			}
			
			return base.OnMouseDown(e);
		}


		/// <summary>
		/// Sets the mouse cursor.
		/// </summary>
		/// <param name="ptMouse">The current mouse position.</param>
		/// <returns>true if the cursor should be changed; otherwise false.</returns>
		public override bool SetCursor(Point ptMouse)
		{
			if (m_parentCommandBar == null || FocusableControl == null || !Visible || Hidden)
			{
				return false;
			}

			// To avoid a I-beam cursor blinking over the text box region use special processing
			// if the text box is not visible.
			bool bSetCursor = false;
			
			// The I-beam is set here only while the text box is hidden, outside customize mode,
			// and only if the mouse is over the box's screen rectangle; otherwise the base cursor
			// logic runs.
			if (!FocusableControl.Visible && !IsCustomizeMode() && Enabled)
			{
				Rectangle rectBox = FocusableControl.ClientRectangle;
				// MousePosition is in screen coordinates, so the box rectangle is converted to
				// screen coordinates before the hit test.
				rectBox = FocusableControl.RectangleToScreen(rectBox);

				Point ptCur = System.Windows.Forms.Control.MousePosition;

				bSetCursor = rectBox.Contains(ptCur);
			}

			if (bSetCursor)
			{
				m_parentCommandBar.Cursor = Cursors.IBeam;

				GC.KeepAlive(this);
				return true;
			}

			return base.SetCursor(ptMouse);
		}


		/// <summary>
		/// Creates an exact copy of this object.
		/// </summary>
		/// <returns>
		/// An object that is an exact copy of this object and does not share any references.
		/// </returns>
		public override object Clone()
		{
			return base.Clone();
		}

		/// <summary>
		/// Copies the properties and other specific data from the specified button.
		/// </summary>
		/// <param name="button">
		/// The source <see cref="ToolbarButton"/> object to copy from.
		/// </param>
		public override void CopyFrom(ToolbarButton button)
		{
			base.CopyFrom (button); 

			// The cast assumes the focusable control is a TextBox; a control of another type here
			// throws InvalidCastException.
			if (FocusableControl != null)
			{
				((TextBox) FocusableControl).BorderStyle = BorderStyle.None;
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Executed when a button becomes the focus target.
		/// </summary>
		/// <param name="byTab">
		/// true if the focus is moved to the button via the TAB key.
		/// </param>
		public override void BeginEdit(bool byTab)
		{
			base.BeginEdit(byTab);

			if (FocusableControl != null)
			{
				TextBox tbox = FocusableControl as TextBox;

				if (tbox != null)
				{
					tbox.SelectAll();
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns the selection background color for buttons of this type.
		/// </summary>
		/// <returns>
		/// The selection background color.
		/// </returns>
		public override Color GetSelectionBackColor()
		{
			Color clrResult = VisualManager.GetInstance().GetEditSelectedBackColor();
															  
			GC.KeepAlive(this);
			return clrResult;
		}


		/// <summary>
		/// Returns a value indicating whether the designer should serialize the visibility of this button.
		/// </summary>
		/// <returns>
		/// true if the designer should serialize the data; false if the designer should discard the data for serialization.
		/// </returns>
		public bool ShouldSerializeVisible()
		{
			// Visibility is serialized only for horizontal buttons.
			return IsHorizontal;
		}


		/// <summary>
		/// Returns the bounds of the border described by this button's <see cref="FocusableControl"/>.
		/// </summary>
		/// <returns>The rectangle representing the button's text box border.</returns>
		protected override Rectangle GetEmbeddedControlBorder()
		{
			// Accomodate the actual embedded control size
			Rectangle rectResult = Bounds;

			int iHeight = VisualManager.GetInstance().VisualData.FontRegular.Height;
			// The border height comes from the font height plus the vertical offsets and two
			// pixels for the border lines; e.g. a font of 13, VertBorderOffset 2 and VertPadding 1
			// give 18.
			rectResult.Height = iHeight + VertBorderOffset + VertPadding + 2;

			int iComboBorderOffset = 0;
				// Show embedded control border around icon and text

			if (ShowText || ShowImage || HasHotBorder)
			{
				iComboBorderOffset = HorzBorderOffset + 1;
			}

			if (EmbeddedControl != null)
			{
				rectResult = EmbeddedControl.Bounds;
				rectResult.Height = iHeight + VertBorderOffset + VertPadding + 2;

				// Adjust Y and X
				Rectangle rectBounds = Bounds;
				// Centers the border vertically in the button; if the border is taller than the
				// button the offset is negative and the border starts above the button top.
				int iVertOffset = (rectBounds.Height - rectResult.Height)/2;

				rectResult.Y = rectBounds.Top + iVertOffset;
				// Widens the border by the same horizontal offset that CalcEmbeddedControlRect
				// removes, so the drawn border encloses the embedded control.
				rectResult.Inflate(iComboBorderOffset, 0);
			}
			else
			{
				rectResult.Inflate(-1, -1);
			}

			if (ButtonMode == ToolBarButtonMode.MenuItem) 
			{
				rectResult.Y -= 1;
				rectResult.Height += 1;
			}

			if (ParentCommandBar != null && ParentCommandBar.SmartMode)
			{
				// add border
				rectResult.Height = Bounds.Height - 2;
			}

			GC.KeepAlive(this);
			return rectResult;
		}


		/// <summary>
		/// Returns the area that the embedded control covers when it is embedded into the
		/// command bar.
		/// </summary>
		/// <returns>The rectangle that represents the area covered by the embedded control.</returns>
		protected override Rectangle CalcEmbeddedControlRect()
		{
			// If the button is horizontal, let's recompute the control's coords and size
			if (!IsHorizontal)
			{
				return Rectangle.Empty;
			}

			Rectangle rectBounds = Bounds;

			int iVertBorder = VisualManager.GetInstance().VisualData.FontRegular.Height;
			int iContentHeight = VertPadding + (iVertBorder + VertBorderOffset);

			int iControlPad = 0;

			if (ButtonMode == ToolBarButtonMode.MenuItem)
			{
				iControlPad = ControlPadding;
			}

			int iHorzBorder = 0;
				// Do not outline image+text with the text box border

			if (ShowImage || ShowText || HasHotBorder)
			{
				iHorzBorder = HorzBorderOffset + 1;
			}

			// The box spans the button width minus a border offset on each side (shifted left by
			// one to double), the menu-item padding and the end label offset; e.g. width 120,
			// HorzBorderOffset 2, padding 0, label offset 10 gives 120 - 6 - 0 - 10 = 104.
			int iWidth = rectBounds.Width - (iHorzBorder << 1) - iControlPad - m_endLabelOffset;

			int iHeight = rectBounds.Height;
			// Centers the content height within the button height; an odd remainder is dropped by
			// integer division, so the box sits one pixel nearer the top.
			int iVertCenter = (iHeight - iContentHeight)/2;

			Rectangle rectControl = new Rectangle(
				m_endLabelOffset + iHorzBorder + iControlPad,
				iVertCenter + rectBounds.Top + 1,
				rectBounds.Left + iWidth,
				iContentHeight);

			GC.KeepAlive(this);
			return rectControl;
		}


		/// <summary>
		/// Creates the embedded text box control.
		/// </summary>
		/// <returns>The new text box control.</returns>
		protected override System.Windows.Forms.Control CreateEmbeddedControl()
		{
			// A single-line, non-wrapping box, as the button's bounds hold one line of text. It
			// does not size itself: the button gives it its bounds, and takes its width from Width.
			TextBox tb = new TextBox();
			tb.Multiline = false;
			tb.WordWrap = false;
			tb.AutoSize = false;

			GC.KeepAlive(this);
			return tb;
		}

		/// <summary>
		///  Implements the <see cref="ISerializable.GetObjectData"/> method required by the
		///  ISerializable interface. This method is called by the runtime during serialization.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		/// <summary>
		/// Syncronizes the states of the button with the source button.
		/// </summary>
		/// <param name="source">The source of state data.</param>
		public override void SyncronizeWith(ISupportCmdUI source)
		{
			ToolbarEditBoxButton tbSource = source as ToolbarEditBoxButton;

			// Only the text is copied, and only from another edit box button; any other source is
			// ignored.
			if (tbSource != null)
			{
				ControlText = tbSource.ControlText;
			}

			GC.KeepAlive(this);
		}

#endregion // Public methods


#region Private members

		/// <summary>
		/// Releases all resources used by the control.
		/// </summary>
		/// <param name="disposing">
		/// Value indicating whether the method has been called directly or indirectly by a user's code. Managed and unmanaged resources can be disposed when
		/// parameter value equals 'true'. Only unmanaged resources should be released when parameter is 'false'.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose (false);
			}
		}

#endregion
	}
}
