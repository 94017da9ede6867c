/*
 * Flags picking owner-drawn calendar parts; OwnerDrawAll, 31, sets all five bits.
 */
using System;

namespace FenvaVo.Controls.Shared
{

[Flags]
public enum CalendarDrawMode
{
	Normal = 0,
	OwnerDrawCaption = 1,
	OwnerDrawBackground = 2,
	OwnerDrawDate = 4,
	OwnerDrawWeekNumber = 8,
	OwnerDrawWeekDay = 16,
	OwnerDrawAll = 31,
}

}
