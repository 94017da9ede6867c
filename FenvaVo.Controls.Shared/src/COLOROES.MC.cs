/*
 * Enumerates five color object styles, numbered zero through four.
 */
namespace FenvaVo.Controls.Shared
{
public enum ColorObjectStyle
{
	Standard = 0,
	Office = 1,
	Custom = 2,
	ColorAt = 3,
	Fixed = 4,
}

}
