/*
 * Returns CMS log records for a requested time range as JSON, leaving out every record at
 * Development level. Each record is copied field by field into a CMSLogRecordModel. The lane name
 * comes from the channel configuration, and timestamps become text. The reply always carries code
 * 200 and the list, which may be empty.
 */
using Renvavex.CMS;
using Renvavex.Entity.PConfig;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.LocalInterface.Models.CMS;
using Renvavex.WebUI.Filters;
using System.Collections.Generic;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class CMSLogController : ApiController
    {
        /// <summary>
        /// Static, so one instance of each logic object is shared by all requests this controller
        /// serves.
        /// </summary>
        private static CMSLogRecordLogic logRecordLogic = new CMSLogRecordLogic();
        private static ChannelLogic channelLogic = new ChannelLogic();

        [HttpPost]
        [AuthorizeChecked(false)]
        public object GetCMSLog([FromBody] QueryCMSLogRecordModel inData)
        {
            var count = 0;
            // The range bounds come straight from the request body; the total written into count
            // is not put into the reply.
            var cmsLogList = logRecordLogic.GetLogs(inData.logRangeStartAt, inData.logRangeEndAt, out count, "", PayType.Current, CMSLogLevel.Debug, -1, -1);

            var rtnList = new List<CMSLogRecordModel>();
            foreach (var p in cmsLogList) {
                // Development-level entries are dropped here, so callers only ever see records at
                // other levels.
                if (p.cmsLogLevel == CMSLogLevel.Development) {
                    continue;
                }

                var m = new CMSLogRecordModel();
                
                m.cmsLogRecordID = p.cmsLogRecordID;
                m.parkingRecordID = p.parkingRecordID;
                m.chargingRecordID = p.chargingRecordID;
                m.identifier = p.identifier;
                m.identifierType = p.identifierType;
                m.laneID = p.laneID;
                // A laneID of 0 leaves laneName unset. The channel list is fetched and mapped
                // again for each record that has a lane, so a lane missing from the map also gets
                // no name.
                if (p.laneID != 0) {
                    var dic = ChannelLogic.LaneConfigListToMap(channelLogic.GetListAll());
                    if (dic.ContainsKey(p.laneID)) {
                        Channel chData = dic[p.laneID];
                        m.laneName = chData.ChannelName;
                    }
                }
                m.businessType = p.businessType;
                // Uses a 24-hour clock with seconds, for example 14:05:09 rather than 2:05 PM.
                m.logAt = p.logAt.ToString("yyyy-MM-dd HH:mm:ss");
                m.laneType = p.laneType;
                m.cmsLogType = p.cmsLogType;
                m.cmsLogLevel = p.cmsLogLevel;
                m.cmsEventType = p.cmsEventType;
                m.cmsEventMsg = p.cmsEventMsg;
                m.deviceType = p.deviceType;
                m.deviceSerial = p.deviceSerial;
                m.deviceName = p.deviceName;
                m.confirmed = p.confirmed;

                rtnList.Add(m);
            }
            
            // Nothing in this method sets another code; an exception from the logic layer
            // propagates out of the action instead.
            return ApiResponseHelper.ToJson(new {code = 200, msg = "success" , data = rtnList});
        }
    }
}
