/*
 * Marks an app event as uncompleted (0, also the default) or completed (1).
 */
using System;

namespace Renvavex.Generic.Enum
{
    public enum AppEventStatus
    {
        UnCompleted = 0,
        Completed = 1,
    }
}
