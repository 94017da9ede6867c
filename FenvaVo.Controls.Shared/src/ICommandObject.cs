using System.Drawing;
using System.Collections;
using System.Windows.Forms;


namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// This interface describes a command object for using in the
	/// <see cref="FenvaVo.Controls.Shared.CommandPanel"/> control.
	/// </summary>
	public interface ICommandObject
	{
		/// <summary>
		/// Gets or sets the command ID.
		/// </summary>
		int ID{get;set;}

		/// <summary>
		/// Gets or sets bounds of the object.
		/// </summary>
		Rectangle Bounds{get;set;}

		/// <summary>
		/// Gets or sets if the command wrapped or unwrapped.
		/// </summary>
		bool Wrap{get;set;}

		/// <summary>
		/// Gets if the command object is visible.
		/// </summary>
		bool Visible{get;}

		/// <summary>
		/// Gets or sets the hidden state for the command object.
		/// </summary>
		bool Hidden{get;set;}

		/// <summary>
		/// Gets or sets the checked state for the command object.
		/// </summary>
		bool Checked{get;set;}

		/// <summary>
		/// Gets or sets the hightlighted state for the command object.
		/// </summary>
		bool Highlighted{get;set;}

		/// <summary>
		/// Gets or sets the pressed state for the command object.
		/// </summary>
		bool Pressed{get;set;}

		/// <summary>
		/// Gets or sets the enabled state for the command object.
		/// </summary>
		bool Enabled{get;set;}

		/// <summary>
		/// Gets or sets an ability to be checked for the command object.
		/// </summary>
		bool Checkable{get;set;}

		/// <summary>
		/// Gets or sets an ability to be a separator for the command object.
		/// </summary>
		bool IsSeparator{get;set;}

		/// <summary>
		/// Gets or sets an ability to be a horizontal separator for the command object.
		/// </summary>
		/// <remarks>If the value true it means that a separator is horizontal.</remarks>
		bool IsHorizontal{get;set;}

		/// <summary>
		/// Gets or sets an ability to be a dialog control for the command object.
		/// </summary>
		bool IsDialogControl{get;set;}

		/// <summary>
		/// Gets or sets an ability to use auto-repeat for the command object.
		/// </summary>
		/// <remarks>This feature allows to generate a sequence of messages if
		/// a user hold down the left button of mouse.</remarks>
		bool AutoRepeatEnabled{get;set;}

		/// <summary>
		/// Gets or sets an ability to draw the command object separately.
		/// </summary>
		/// <remarks>If the value true it means that the command object will be
		/// drawn separately (not in a row with other command objects). But
		/// the presence of a custom layout doesn't mean that the
		/// command object will not be affected by its bounds.</remarks>
		bool CustomLayout{get;set;}

		/// <summary>
		/// Gets or sets the margin for the command object.
		/// </summary>
		/// <remarks>A margin is the space between a command object and the
		/// bounding rectangle of its parent command container.</remarks>
		Padding Margin{get;set;}

		/// <summary>
		/// Draws the command object to the specified graphics using the
		/// specified bounding rectangle.
		/// </summary>
		/// <param name="graphics">A graphics object for painting.</param>
		/// <param name="rect">The bounding rectangle which the command object
		/// to be to drawn.</param>
		void OnDraw(Graphics graphics, Rectangle rect);

		/// <summary>
		/// Gets the optimal size of the command object to be drawn based on
		/// the specified default size.
		/// </summary>
		/// <param name="sizeDefault">The default size of the command object.</param>
		/// <returns>The optimal size of the command object in pixels.</returns>
		Size OnCalculateSize(Size sizeDefault);

		/// <summary>
		/// Occurs when the left mouse button or the right mouse is pressed
		/// while the mouse pointer is over the command object.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the
		/// event data.</param>
		/// <returns>The value true if particular processing must be done.</returns>
		bool OnMouseDown(MouseEventArgs e);

		/// <summary>
		/// Occurs when the left mouse button or the right mouse is released
		/// while the mouse pointer is over the command object.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the
		/// event data.</param>
		/// <returns>The value true if particular processing must be done.</returns>
		bool OnMouseUp(MouseEventArgs e);

		/// <summary>
		/// Gets command object's child elements.
		/// </summary>
		/// <param name="list">A list of child elements. Derived class should
		/// call base.GetSubItems method to make items returned by the
		/// base class visible in the result list.</param>
		void GetSubItems(ArrayList list);
	}
}
