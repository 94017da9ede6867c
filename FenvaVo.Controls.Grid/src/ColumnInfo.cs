/*
 * Holds one grid column's settings as public fields; CopyFrom copies every setting except
 * SavedIndex and Changed, then flags the target as modified.
 */
namespace FenvaVo.Controls.Grid;
using System;


[Serializable]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage","CA2211:NonConstantFieldsShouldNotBeVisible")]
public class ColumnInfo
{
	public string Name;
	public int Width;
	public int DataColumnIndex;
	public bool Visible;
	public bool ReadOnly;

	public GridDataType DataType;
	public GridCellVisualStyle VisualStyle;

	public float Weight;

	public bool ShowImage;
	public bool ShowText;
	public bool Changed;

	public int SavedIndex;

	public void CopyFrom(ColumnInfo src)
	{
		Name = src.Name;
		Width = src.Width;
		DataColumnIndex = src.DataColumnIndex;
		Visible = src.Visible;
		ReadOnly = src.ReadOnly;
		DataType = src.DataType;
		VisualStyle = src.VisualStyle;
		Weight = src.Weight;
		ShowImage = src.ShowImage;
		ShowText = src.ShowText;
		// Changed is set rather than copied, so every CopyFrom marks the target modified, even
		// when src itself was unchanged.
		Changed = true;
	}
}
