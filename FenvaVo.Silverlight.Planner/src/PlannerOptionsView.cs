using System.Windows;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Options of one planner view.
    /// </summary>
    public abstract class PlannerOptionsView
    {
        protected PlannerOptionsView()
        {
            DayCaptionAlignment = TextAlignment.Left;
        }

        /// <summary>
        /// Alignment of the date in the caption of each day.
        /// </summary>
        public TextAlignment DayCaptionAlignment { get; set; }
    }

    /// <summary>
    /// Options of the day view: time scale and which bars are shown.
    /// </summary>
    public class PlannerOptionsViewDay : PlannerOptionsView
    {
        public PlannerOptionsViewDay()
        {
            TimeScale = PlannerTimeScale.TimeScale30;
            IsTimelineVisible = true;
            IsDayCaptionVisible = true;
            IsDurationVisible = true;
        }

        public PlannerTimeScale TimeScale { get; set; }
        public bool IsTimelineVisible { get; set; }
        public bool IsDayCaptionVisible { get; set; }
        public bool IsDurationVisible { get; set; }

        /// <summary>
        /// Minutes of one row of the time scale.
        /// </summary>
        public static int GetTimeScaleInMinuts(PlannerTimeScale timeScale)
        {
            return (timeScale == PlannerTimeScale.TimeScale60) ? 60 : 30;
        }
    }

    /// <summary>
    /// Options of the week view: how the seven days share the cells and how items are drawn.
    /// </summary>
    public class PlannerOptionsViewWeek : PlannerOptionsView
    {
        public PlannerViewWeekStyle Style { get; set; }
        public PlannerViewItemStyle ItemStyle { get; set; }
    }

    /// <summary>
    /// Options of the month view: weekend columns, item drawing and the row of weekday names.
    /// </summary>
    public class PlannerOptionsViewMonth : PlannerOptionsView
    {
        public PlannerOptionsViewMonth()
        {
            IsDayOfWeekNamesVisible = true;
        }

        public PlannerViewMonthStyle Style { get; set; }
        public PlannerViewItemStyle ItemStyle { get; set; }
        public bool IsDayOfWeekNamesVisible { get; set; }
    }
}
