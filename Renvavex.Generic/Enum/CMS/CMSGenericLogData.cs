/*
 * Empty base class with only a parameterless constructor, extended by CMSLPRLogData.
 */
using System;

namespace Renvavex.Generic.Enum.CMS
{
    public class CMSGenericLogData
    {
        public CMSGenericLogData()
        {
        }
    }
}
