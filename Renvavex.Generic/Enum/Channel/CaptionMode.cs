/*
 * Caption device modes, VZ 1 and SR810 2; 0 has no named member.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum CaptionMode
    {
        VZ = 1,
        SR810 = 2,
    }
}
