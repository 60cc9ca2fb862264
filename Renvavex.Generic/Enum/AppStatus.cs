/*
 * App status steps; Paid is 2 and Exit 3, the reverse of AppEventType, so casting between them
 * mismatches.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum AppStatus
    {
        Entrance = 1,
        Paid = 2,
        Exit = 3,
    }
}
