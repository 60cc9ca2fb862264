/*
 * Counter adjustment choice: do nothing 0, subtract one 1, add one 2.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum BarrierControlCountMode
    {
        DoNothing = 0,
        Minus1 = 1,
        Add1 = 2,
    }
}
