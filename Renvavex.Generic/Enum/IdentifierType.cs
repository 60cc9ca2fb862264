/*
 * Identifier kinds: Loop 0 (the default), LPR 1 and OutRecord 2.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum IdentifierType
    {
        Loop = 0,
        LPR = 1,
        OutRecord = 2
    }
}
