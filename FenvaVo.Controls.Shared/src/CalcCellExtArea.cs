/*
 * Three settings: always, never, or only when the collection is empty.
 */
namespace FenvaVo.Controls.Shared
{
public enum CalcCellExtArea
{
	Always = 0,
	Never = 1,
	EmptyCollectionOnly = 2,
}

}
