using System;

namespace Renvavex.Generic.Enum
{
    public enum BusinessType
    {
        Temporary = 1,
        Fixed = 2,
        Undefined = 99
    }
}
