/*
 * Weekdays from Monday 0 to Sunday 6, unlike DayOfWeek, where Sunday is 0.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum Days
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
    }
}
