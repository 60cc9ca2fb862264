/*
 * Business categories Temporary 1, Fixed 2 and Undefined 99; every other member is an alias, so
 * ToString may return any name sharing a value.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum BusinessType
    {
        Temporary = 1,
        Fixed = 2,
        Undefined = 99,
        一般臨停 = Temporary,
        ShortTime = Temporary,
        Normal = Temporary,
        TempPay = Temporary,
        月租 = Fixed,
        Member = Fixed,
        MonthlyPay = Fixed,
        不明確 = Undefined
    }
}
