/*
 * Labels which way an app event travels, inbound 1 or outbound 2.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum AppEventDirection
    {
        InBound = 1,
        OutBound = 2
    }
}
