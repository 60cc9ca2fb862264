/*
 * App types by fixed number; None is implicitly 0, and the last two members are aliases sharing
 * earlier values.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum AppType
    {
        None,
        Gardatia = 14,
        ElvaRa = 15,
        PklotApp = 16,
        Goosafe = 37,
        Pklot = PklotApp,
        ElvaRaApp = ElvaRa
    }
}
