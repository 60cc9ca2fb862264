/*
 * Carries CMS log data: CMSLogRecordModel is one log entry tied to parking or charging records, a
 * lane and a device, and QueryCMSLogRecordModel holds the filters for looking entries up. Times
 * and IDs travel as strings, while the business, solution, log, level, event and device kinds are
 * enums.
 */
using Renvavex.Entity;
using Renvavex.Entity.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Utility;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMS
{
    public class CMSLogRecordModel
    {
        public long cmsLogRecordID { get; set; }
        public string parkingRecordID { get; set; }
        public string chargingRecordID { get; set; }
        public BusinessType businessType { get; set; }
        public string identifier { get; set; }
        public IdentifierType identifierType { get; set; }
        /// <summary>
        /// Kept as a string, and nothing here parses or checks its date format.
        /// </summary>
        public string logAt { get; set; }
        public SolutionType solutionType { get; set; }
        public CMSLogType cmsLogType { get; set; }
        public CMSLogLevel cmsLogLevel { get; set; }
        public CMSGenericEventType cmsEventType { get; set; }
        public string cmsEventMsg { get; set; }
        public int laneID { get; set; }
        public string laneName { get; set; }
        public string deviceSerial { get; set; }
        public int laneType { get; set; }
        public GenericDeviceType deviceType { get; set; }
        public string deviceName { get; set; }
        public short confirmed { get; set; }
    }

    public class QueryCMSLogRecordModel
    {
        public string logID { get; set; }
        public string parkingRecordID { get; set; }
        public string chargingRecordID { get; set; }
        public string logRangeStartAt { get; set; }
        public string logRangeEndAt { get; set; }
        /// <summary>
        /// This is an int with no nullable form, so an unset value arrives as 0.
        /// </summary>
        public int latestRecordNum { get; set; }
        public CMSLogType logType { get; set; }
        public string logContent { get; set; }
        public string laneID { get; set; }
        public string deviceSerial { get; set; }
        public int inOutType { get; set; }
        /// <summary>
        /// This is a plain int, while the log entry uses GenericDeviceType, so matching the two
        /// needs a cast.
        /// </summary>
        public int deviceType { get; set; }
        public string deviceName { get; set; }
    }
}
