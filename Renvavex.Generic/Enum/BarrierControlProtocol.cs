/*
 * Barrier control protocols numbered from 0, so an unset value means the first member.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum BarrierControlProtocol
    {
        VZDryContact = 0,
        SR710WtihKG510 = 1,
        SR810 = 2,
    }
}
