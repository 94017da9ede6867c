/*
 * Declares a two-member enum whose values are numbered implicitly.
 */
namespace FenvaVo.Silverlight.Planner
{
    public enum PlannerViewMonthStyle
    {
        /// <summary>
        /// Implicitly 0, so an unassigned field of this type equals Full.
        /// </summary>
        Full,

        /// <summary>
        /// Implicitly 1.
        /// </summary>
        CompressWeekend
    }
}
