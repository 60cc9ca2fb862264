/*
 * One CMS log record for cloud upload, mixing enum-typed fields with plain ints and with strings
 * for ids and timestamps.
 */
using Renvavex.Generic.Function;
using System;

namespace Renvavex.Generic.Model.Cloud
{
    public class CloudCMSLogRecordInfo
    {
        public string cmsLogRecordID { get; set; }
        public string parkingRecordID { get; set; }
        public string chargingRecordID { get; set; }
        public Renvavex.Generic.Enum.BusinessType businessType { get; set; }
        /// <summary>
        /// Timestamp kept as a string, so its format is whatever the code filling it writes;
        /// nothing here checks it.
        /// </summary>
        public string logAt { get; set; }
        public Renvavex.Generic.Enum.SolutionType solutionType { get; set; }
        public Renvavex.Generic.Enum.CMS.CMSLogType cmsLogType { get; set; }
        public Renvavex.Generic.Enum.CMS.CMSLogLevel cmsLogLevel { get; set; }
        public string identifier { get; set; }
        public Renvavex.Generic.Enum.IdentifierType identifierType { get; set; }
        public int cmsEventType { get; set; }
        public string cmsEventMsg { get; set; }
        public string logData { get; set; }
        /// <summary>
        /// This and the other int fields accept any number; no enum type restricts their values.
        /// </summary>
        public int laneID { get; set; }
        public int inoutType { get; set; }
        public int deviceType { get; set; }
        public string deviceSerial { get; set; }
        public string deviceName { get; set; }
        public int confirmed { get; set; }
        /// <summary>
        /// PayType here is the enum in Renvavex.Generic.Enum, fully qualified, not the Map class of
        /// the same name.
        /// </summary>
        public Renvavex.Generic.Enum.PayType payType { get; set; }
        public int alarm { get; set; }
    }
}
