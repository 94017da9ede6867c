using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Defines visual appearance for filter button.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(FilterButtonVisualStyleConverter))]
	public class FilterButtonVisualStyle
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the FilterButtonVisualStyle class.
		/// </summary>
		public FilterButtonVisualStyle()
		{
			// Both gradients start non-null so IsEmpty and InitFilterButtonStyle can use them
			// directly; assigning null through a setter makes IsEmpty throw.
			m_highlightedColor = new GridElementColor();
			m_highlightedColorForMarkedColumn = new GridElementColor();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets visual style of the filter button when the mouse pointer is over the button.
		/// </summary>
		public GridElementColor HighlightedColor
		{
			get
			{
				return m_highlightedColor;
			}
			set
			{
				m_highlightedColor = value;
			}
		}

		/// <summary>
		/// Gets or sets visual style of the filter button when the mouse pointer is over the button and the column is in the Group Area or selected.
		/// </summary>
		public GridElementColor HighlightedColorForMarkedColumn
		{
			get
			{
				return m_highlightedColorForMarkedColumn;
			}
			set
			{
				m_highlightedColorForMarkedColumn = value;
			}
		}

		/// <summary>
		/// Gets or sets border color of the filter button when the mouse pointer is over the button.
		/// </summary>
		public Color HighlightedBorderColor
		{
			get
			{
				return m_highlightedBorderColor;
			}
			set
			{
				m_highlightedBorderColor = value;
			}
		}

		/// <summary>
		/// Gets or sets border color of the filter button when the mouse pointer is over the button and the column is in the Group Area or selected.
		/// </summary>
		public Color HighlightedBorderColorForMarkedColumn
		{
			get
			{
				return m_highlightedBorderColorForMarkedColumn;
			}
			set
			{
				m_highlightedBorderColorForMarkedColumn = value;
			}
		}

		/// <summary>
		/// Gets whether all FilterButtonVisualStyle properties are empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// True only when both gradients and both border colors are empty; a new instance
				// passes, while one made by InitFilterButtonStyle does not.
				return 
					m_highlightedColor.IsEmpty
					&& m_highlightedColorForMarkedColumn.IsEmpty
					&& m_highlightedBorderColor.IsEmpty
					&& m_highlightedBorderColorForMarkedColumn.IsEmpty;
			}
		} 
		#endregion

		#region Members
		private GridElementColor m_highlightedColor;
		private GridElementColor m_highlightedColorForMarkedColumn;

		private Color m_highlightedBorderColor = Color.Empty;
		private Color m_highlightedBorderColorForMarkedColumn = Color.Empty;
		#endregion
	}
}
