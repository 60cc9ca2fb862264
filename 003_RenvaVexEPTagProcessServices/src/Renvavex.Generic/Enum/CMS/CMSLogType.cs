using System;

namespace Renvavex.Generic.Enum.CMS
{
    public enum CMSLogType
    {
        System,
        Operating,
    }
}
