/*
 * Fuzzy recognition switch: Disabled is 0, the default, and Enabled is 1.
 */
using System;

namespace Renvavex.Generic.Enum.Channel
{
    public enum FuzzyRecMode
    {
        Disabled = 0,
        Enabled = 1,
    }
}
