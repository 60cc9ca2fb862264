/*
 * Log levels from Off 1 upward; Debug and Trace share 6, several members are aliases, and
 * Development is 8, above ALL.
 */
using System;

namespace Renvavex.Generic.Enum.CMS
{
    public enum CMSLogLevel
    {
        Off = 1,
        Fatal = 2,
        Error = 3,
        Warning = 4,
        Info = 5,
        Debug = 6,
        Trace = 6,
        ALL = 7,
        DEBUG = Debug,
        INFO = Info,
        Information = Info,
        LogWarning = Warning,
        Development = 8
    }
}
