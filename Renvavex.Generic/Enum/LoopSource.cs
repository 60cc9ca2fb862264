/*
 * Loop signal source: None 0, loop service 1 or SR810 2.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum LoopSource
    {
        None = 0,
        LoopService = 1,
        SR810 = 2,
    }
}
