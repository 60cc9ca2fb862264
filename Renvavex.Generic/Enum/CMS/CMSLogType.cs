/*
 * Log type categories; System and Operating take the implicit values 0 and 1.
 */
using System;

namespace Renvavex.Generic.Enum.CMS
{
    public enum CMSLogType
    {
        System,
        Operating,
        UseFul = 2,
        Debug = 3,
        Normal = 4,
        EventLog = 5,
        Event = 6,
        CMS = 7,
        /// <summary>
        /// DEBUG is 8 while Debug is 3, and NORMAL (19) differs from Normal (4) in the same way;
        /// only letter case tells these names apart.
        /// </summary>
        DEBUG = 8,
        Runtime = 9,
        BasicLog = 10,
        Application = 11,
        DebugLog = 12,
        APCNONE = 13,
        App = 14,
        BizLogic = 15,
        Generic = 16,
        STDOUT = 17,
        Console = 18,
        NORMAL = 19,
        OldDB_IOLog = 20,
        Client = 21,
        Error = 22
    }
}
