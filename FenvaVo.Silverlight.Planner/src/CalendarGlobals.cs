/*
 * Defines fixed earliest and latest calendar dates as shared read-only static values.
 */
using System;

namespace FenvaVo.Silverlight.Planner
{
	public class CalendarGlobals
	{
		public static readonly DateTime DateMinValue = new DateTime(1601, 1, 1);
		public static readonly DateTime DateMaxValue = new DateTime(3000, 12, 31);
	}
}
