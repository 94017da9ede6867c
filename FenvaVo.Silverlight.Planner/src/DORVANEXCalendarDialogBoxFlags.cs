using System;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Флаги режимов работы диалогового окна для выбора даты (перечисление - множество).
    /// </summary>
    [Flags]
    public enum DORVANEXCalendarDialogBoxFlags
    {
        /// <summary>
        /// Не отображать дополнительные кнопки в диалоговом окне.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Отображать кнопку для перехода к месяцу, предшествующему текущему.
        /// </summary>
        ShowButtonPrev = 0x0001,

        /// <summary>
        /// Отображать кнопку для перехода к месяцу, следующему за текущим.
        /// </summary>
        ShowButtonNext = 0x0002,

        /// <summary>
        /// Отображать кнопку для перехода к сегодняшнему месяцу.
        /// </summary>
        ShowButtonToday = 0x0004,

        /// <summary>
        /// Отображать день недели для выбранной даты.
        /// </summary>
        ShowDayOfWeek = 0x0008,

        /// <summary>
        /// Отображать все  дополнительные кнопки в диалоговом окне.
        /// </summary>
        All = ShowButtonPrev | ShowButtonNext | ShowButtonToday | ShowDayOfWeek,
    }
}
