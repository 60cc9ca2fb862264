/*
 * Slot count source: System 1 or SR810 2, plus one alias.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum ParkingSlotCountMode
    {
        System = 1,
        SR810 = 2,
        SR810計數模式 = SR810
    }
    
}
