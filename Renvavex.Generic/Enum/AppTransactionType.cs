/*
 * Two transaction kinds; FullPaidAmount and PartialAmount are aliases equal to 1 and 2.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum AppTransactionType
    {
        WithAmount = 1,
        WithoutAmount = 2,
        FullPaidAmount = WithAmount,
        PartialAmount = WithoutAmount
    }
}
