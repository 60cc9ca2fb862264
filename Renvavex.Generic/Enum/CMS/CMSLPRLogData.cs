/*
 * LPR log data class deriving from CMSGenericLogData and holding lane fields.
 */
using System;

namespace Renvavex.Generic.Enum.CMS
{
    public class CMSLPRLogData : CMSGenericLogData
    {
        private bool inOutType;
        private int laneID;
        private string laneCarType;
    }
}
