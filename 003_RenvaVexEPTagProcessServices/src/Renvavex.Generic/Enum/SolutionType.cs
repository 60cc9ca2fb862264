using System;

namespace Renvavex.Generic.Enum
{
    public enum SolutionType
    {
        Unclassified = 0,
        Parking = 1,
        EVSE = 2,
    }
}
