/*
 * Builds CMS log records from three public entry points, each of which fills a different set of
 * fields. All three send the record through one private writer, which stamps the local time and
 * inserts the row. Any exception from the insert is swallowed, so callers never see a logging
 * failure, and a lost record leaves no trace.
 */
using Renvavex.Entity.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.PConfig;
using System;

namespace Renvavex.CMS
{
    /// <summary>
    /// CMS 日志: 写入 r_cmslogrecord, 写入失败不影响调用者
    /// </summary>
    public class CMSLogger
    {
        /// <summary>
        /// A single static instance is reused by every write from every caller.
        /// </summary>
        private static readonly CMSLogRecordLogic logic = new CMSLogRecordLogic();

        public static void CreateCMSDebugLog(string message, CMSLogLevel level = CMSLogLevel.Debug, CMSLogType logType = CMSLogType.Debug,
            SolutionType solution = SolutionType.Parking, CMSGenericEventType eventType = CMSGenericEventType.Message)
        {
            Write(new CMSLogRecord { cmsEventMsg = message, cmsLogLevel = level, cmsLogType = logType, solutionType = solution, cmsEventType = eventType });
        }

        /// <summary>
        /// Info logs always tag the identifier as a plate recognition result and the solution as
        /// parking. The lane enum is stored as its integer value.
        /// </summary>
        public static void CreateCMSInfoLog(string message, GenericDeviceType videoDevType, string recognizedData, LaneType lane, int channelId,
            BusinessType businessType, CMSLogLevel cmsLogLevel, CMSLogType logType = CMSLogType.EventLog, CMSGenericEventType eventType = CMSGenericEventType.Message)
        {
            Write(new CMSLogRecord
            {
                cmsEventMsg = message,
                deviceType = videoDevType,
                identifier = recognizedData,
                identifierType = IdentifierType.LPR,
                laneType = (int)lane,
                laneID = channelId,
                businessType = businessType,
                cmsLogLevel = cmsLogLevel,
                cmsLogType = logType,
                solutionType = SolutionType.Parking,
                cmsEventType = eventType
            });
        }

        /// <summary>
        /// id may be null, which leaves the parking record ID null. Otherwise its ToString text is
        /// used, so any object type is accepted.
        /// </summary>
        public static void CreateCMSLog(object id, string s, BusinessType businessType, string plateNo, IdentifierType identifierType, SolutionType solution,
            CMSLogType logType, CMSLogLevel level, CMSGenericEventType eventType, string log)
        {
            Write(new CMSLogRecord
            {
                parkingRecordID = id?.ToString(),
                cmsEventMsg = s,
                businessType = businessType,
                identifier = plateNo,
                identifierType = identifierType,
                solutionType = solution,
                cmsLogType = logType,
                cmsLogLevel = level,
                cmsEventType = eventType,
                logData = log
            });
        }

        private static void Write(CMSLogRecord record)
        {
            try
            {
                // The timestamp is set here rather than by callers, so each record carries the
                // moment of insertion in local server time.
                record.logAt = DateTime.Now;
                logic.Insert(record);
            }
            catch (Exception)
            {
                // 日志写入失败不影响业务
            }
        }
    }
}
