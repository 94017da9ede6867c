using System.ComponentModel;

namespace FenvaVo.Design
{
	/// <summary>
	/// Passing false keeps the marked type out of the Visual Studio toolbox.
	/// </summary>
	public class CyteTiaItemAttribute : System.ComponentModel.ToolboxItemAttribute
	{	
		public CyteTiaItemAttribute(bool defaultType):base(defaultType)
		{}
	}

	/// <summary>
	/// Prevents this component from appearing in the toolbox.
	/// </summary>
	[
	CyteTiaItemAttribute(false)  // affects VS Toolbox
	]
	public class DORVANEXBitmap : Component 
	{
		/// <summary>
		/// The private constructor stops this component from being created by outside code or the
		/// designer.
		/// </summary>
		private DORVANEXBitmap()
		{}
	}
}
