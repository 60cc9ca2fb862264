/*
 * Direction In 1 or Out 2; the other four members are aliases.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum InOutType
    {
        In = 1,
        Out = 2,
        IN = In,
        Entry = In,
        OUT = Out,
        Exit = Out
    }
}
