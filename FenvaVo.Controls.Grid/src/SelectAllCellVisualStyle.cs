using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Describes visual attributes of the "Select All" cell.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SelectAllCellVisualStyleConverter))]
	public class SelectAllCellVisualStyle
	{
		/// <summary>
		/// Initializes a new instance of the SelectAllCellVisualStyle class.
		/// </summary>
		/// <param name="leftTop">Specifies color of the left and top borders.</param>
		/// <param name="rightBottom">Specifies color of the right and bottom borders.</param>
		/// <param name="back">Specifies back color of the "Select All" cell.</param>
		/// <param name="startGradient">Specifies the starting color of the gradient used in the "Select All" triangle.</param>
		/// <param name="endGradient">Specifies the ending color of the gradient used in the "Select All" triangle.</param>
		/// <param name="triangleLine">Specifies color of the "Select All" triangle border.</param>
		public SelectAllCellVisualStyle(Color leftTop, Color rightBottom, Color back, Color startGradient, Color endGradient, Color triangleLine)
		{
			// Each color is stored as given; Color.Empty is accepted as is.
			m_leftTopLineColor      = leftTop;
			m_rightBottomLineColor  = rightBottom;

			m_backColor            = back;

			m_triangleStartGradientColor = startGradient;
			m_triangleEndGradientColor  = endGradient;
			m_triangleLineColor    = triangleLine;
		}

		/// <summary>
		/// Specifies color of the left and top borders.
		/// </summary>
		public Color LeftTopLine
		{
			get
			{
				return m_leftTopLineColor;
			}
			set
			{
				m_leftTopLineColor= value;
			}
		}

		/// <summary>
		/// Specifies color of the right and bottom borders.
		/// </summary>
		public Color RightBottomLine
		{
			get
			{
				return m_rightBottomLineColor;
			}
			set
			{
				m_rightBottomLineColor = value;
			}
		}

		/// <summary>
		/// Specifies back color of the "Select All" cell.
		/// </summary>
		public Color Back
		{
			get
			{
				return m_backColor;
			}
			set
			{
				m_backColor = value;
			}
		}

		/// <summary>
		/// Specifies the starting color of the gradient used in the "Select All" triangle.
		/// </summary>
		public Color TriangleStartGradient
		{
			get
			{
				return m_triangleStartGradientColor;
			}
			set
			{
				m_triangleStartGradientColor = value;
			}
		}

		/// <summary>
		/// Specifies the ending color of the gradient used in the "Select All" triangle.
		/// </summary>
		public Color TriangleEndGradient
		{
			get
			{
				return m_triangleEndGradientColor;
			}
			set
			{
				m_triangleEndGradientColor = value;
			}
		}

		/// <summary>
		/// Specifies color of the "Select All" triangle border.
		/// </summary>
		public Color TriangleLine
		{
			get
			{
				return m_triangleLineColor;
			}
			set
			{
				m_triangleLineColor = value;
			}
		}

		/// <summary>
		/// Initializes an instance of the SelectAllCellVisualStyle class.
		/// </summary>
		public SelectAllCellVisualStyle()
		{
		}

		#region Data members

		/// <summary>
		/// Without the full constructor, every color stays Color.Empty, because the parameterless
		/// constructor sets nothing.
		/// </summary>
		private Color m_leftTopLineColor;
		private Color m_rightBottomLineColor;
		private Color m_backColor;
		private Color m_triangleStartGradientColor;
		private Color m_triangleEndGradientColor;
		private Color m_triangleLineColor;

		#endregion
	}

}
