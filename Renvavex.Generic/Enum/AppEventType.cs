/*
 * Kinds of app event, numbered Entrance 1, Exit 2 and Paid 3.
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum AppEventType
    {
        Entrance = 1,
        Exit = 2,
        Paid = 3
    }
}
