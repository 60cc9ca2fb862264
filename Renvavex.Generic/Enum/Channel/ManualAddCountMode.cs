/*
 * Manual count adjustment choices: do nothing 0, subtract one 1, or both 2.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum ManualAddCountMode
    {
        DoNothing = 0,
        Minus1 = 1,
        Both = 2
    }
}
