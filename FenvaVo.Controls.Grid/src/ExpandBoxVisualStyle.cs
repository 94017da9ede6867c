using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Describes visual appearance for expand boxes. 
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandBoxVisualStyleConverter))]
	public class ExpandBoxVisualStyle
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of ExpandBoxVisualStyle class.
		/// </summary>
		public ExpandBoxVisualStyle()
		{
			// The interior is created here so InteriorColor is never null on a new instance;
			// GridVisualStyleDef sets its StartColor right after construction.
			m_expandBoxInterior = new GridElementColor();
			m_expandBoxInterior.FillMode = GridElementFillMode.All;
		}

		#endregion

		#region Properties

		///<summary>
		///Specifies color of the left and top borders of the expand box.
		///</summary>
		public Color LeftTopBorderColor
		{
			get
			{
				return m_leftTopExpandBoxColor;
			}
			set
			{
				m_leftTopExpandBoxColor = value;
			}
		}

		///<summary>
		///Specifies color of the right and bottom borders of the expand box.
		///</summary>
		public Color RightBottomBorderColor
		{
			get
			{
				return m_rightBottomExpandBoxColor;
			}
			set
			{
				m_rightBottomExpandBoxColor = value;
			}
		}

		///<summary>
		///Gets or sets expand sign color.
		///</summary>
		public Color ExpandSignColor
		{
			get
			{
				return m_expandSignColor;
			}
			set
			{
				m_expandSignColor = value;
			}
		}

		///<summary>
		///Gets or sets collapse sign color.
		///</summary>
		public Color CollapseSignColor
		{
			get
			{
				return m_collapseSignColor;
			}
			set
			{
				m_collapseSignColor = value;
			}
		}

		///<summary>
		///Specifies interior fill style of the expand box.
		///</summary>
		public GridElementColor InteriorColor
		{
			get
			{
				return m_expandBoxInterior;
			}
			set
			{
				m_expandBoxInterior = value;
			}
		}
		
		///<summary>
		///Specifies whether to use optimized method to draw expand box.
		///</summary>
		public bool DrawSystemExpandBox
		{
			get
			{
				return m_drawSystemExpandBox;
			}
			set
			{
				m_drawSystemExpandBox = value;
			}
		}
		
		#endregion
		#region Data members
		private Color m_leftTopExpandBoxColor;
		private Color m_rightBottomExpandBoxColor;
		private Color m_expandSignColor;
		private Color m_collapseSignColor;
		private GridElementColor m_expandBoxInterior;
		/// <summary>
		/// Defaults to false; an instance saved before this field existed also loads with false.
		/// </summary>
		private bool m_drawSystemExpandBox;
		#endregion
	}
}
