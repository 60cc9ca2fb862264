/*
 * Names the two environment modes, Test as 1 and Production as 2.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum AppEnvMode
    {
        Test = 1,
        Production = 2,
    }
}
