using System;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// День, с которого начинается неделя в календаре.
    /// </summary>
    /// <remarks>
    /// Соответствие значений перечисления и значений <see cref="DayOfWeek"/>.
    /// <code>
    /// Sunday=<see cref="DayOfWeek.Sunday"/>
    /// Monday=<see cref="DayOfWeek.Monday"/>
    /// Tuesday=<see cref="DayOfWeek.Tuesday"/>
    /// Wednesday=<see cref="DayOfWeek.Wednesday"/>
    /// Thursday=<see cref="DayOfWeek.Thursday"/>
    /// Friday=<see cref="DayOfWeek.Friday"/>
    /// Saturday=<see cref="DayOfWeek.Saturday"/>
    /// System=<see cref="DORVANEXGlobals.DayOfWeekDefault"/>
    /// </code>
    /// </remarks>
    public enum CalendarWeekStart
    {
        /// <summary>
        /// Неделя будет начинаться с воскресенья.
        /// </summary>
        Sunday = (int)DayOfWeek.Sunday,

        /// <summary>
        /// Неделя будет начинаться с понедельника.
        /// </summary>
        Monday = (int)DayOfWeek.Monday,

        /// <summary>
        /// Неделя будет начинаться с вторника.
        /// </summary>
        Tuesday = (int)DayOfWeek.Tuesday,

        /// <summary>
        /// Неделя будет начинаться со среды.
        /// </summary>
        Wednesday = (int)DayOfWeek.Wednesday,

        /// <summary>
        /// Неделя будет начинаться с четверга.
        /// </summary>
        Thursday = (int)DayOfWeek.Thursday,

        /// <summary>
        /// Неделя будет начинаться с пятницы.
        /// </summary>
        Friday = (int)DayOfWeek.Friday,

        /// <summary>
        /// Неделя будет начинаться с субботы.
        /// </summary>
        Saturday = (int)DayOfWeek.Saturday,

        /// <summary>
        /// Неделя будет начинаться с дня <see cref="DORVANEXGlobals.DayOfWeekDefault"/>.
        /// </summary>
        System = 7
    }
}
