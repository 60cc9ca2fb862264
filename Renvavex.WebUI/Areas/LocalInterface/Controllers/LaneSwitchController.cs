/*
 * Opens or closes lanes according to each channel's OpenHours window. It looks only at channels
 * whose AutoSwitchLaneConfig is 1. On each call it compares the current time with the window and
 * enables or disables a lane only when its State differs from the one it should have. It returns
 * code 200 after the loop, or 500 if any step throws.
 */
using System;
using System.Web;
using System.Web.Http;
using Renvavex.Utility.ResponseModels;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class LaneSwitchController : ApiController
    {
        private Logic.PConfig.ChannelLogic channelLogic;
        public LaneSwitchController()
        {
            channelLogic = new Logic.PConfig.ChannelLogic();

        }
        [HttpGet]
        public Object SwitchLaneConfig()
        {
            try
            {
                var data = this.channelLogic.GetListAll();

                foreach (var p in data)
                {
                    // Spaces are removed and the text is split on '-'. For example "08:00 - 20:00"
                    // gives "08:00" and "20:00", and any parts after the second are ignored.
                    var parts = (p.OpenHours ?? "").Replace(" ", "").Split('-');
                    TimeSpan startTime = new TimeSpan();
                    TimeSpan endTime = new TimeSpan();
                    TimeSpan now = DateTime.Now.TimeOfDay;
                    bool isEnd = false;
                    TimeSpan part1, part2;

                    // A null or empty OpenHours value, a missing dash, or a part that does not
                    // parse as a TimeSpan skips the channel without any change.
                    if (parts.Length < 2 || !TimeSpan.TryParse(parts[0], out startTime) || !TimeSpan.TryParse(parts[1], out endTime))
                        continue;

                    // An end time before the start time means the window runs past midnight. For
                    // example "22:00-06:00" sets isEnd and checks against 06:00–22:00, which is
                    // the closed period.
                    if (endTime < startTime)
                    {
                        isEnd = true;
                        part1 = endTime;
                        part2 = startTime;
                    }
                    else
                    {
                        part1 = startTime;
                        part2 = endTime;
                    }

                    if (p.AutoSwitchLaneConfig == 1) {
                        // Both bounds are inclusive, so at exactly 22:00 in the overnight example
                        // the lane counts as being in the closed period.
                        if (now >= part1 && now <= part2)
                        {
                            if (isEnd) {
                                // State 1 leads only to DisableChannelByID and State 2 only to
                                // EnableChannelByID, so a lane already in the target state is left
                                // alone.
                                if (p.State == 1)
                                {
                                    Utility.Log.LogHelper.WriteLog($"目前時間 {now} / 關閉車道 {p.Id}");
                                    CMS.CMSLogger.CreateCMSDebugLog($"目前時間 {now} / 關閉車道 {p.Id}", Generic.Enum.CMS.CMSLogLevel.Development, Generic.Enum.CMS.CMSLogType.Event, Generic.Enum.SolutionType.SCS_Plugin, Generic.Enum.CMS.CMSGenericEventType.BusinessEvent);
                                    // int.Parse throws on a non-numeric Id. The catch then
                                    // abandons the rest of the loop and returns 500.
                                    channelLogic.DisableChannelByID(int.Parse(p.Id));
                                }
                            }
                            else
                            {
                                if (p.State == 2)
                                {
                                    Utility.Log.LogHelper.WriteLog($"目前時間 {now} / 開啟車道 {p.Id}");
                                    CMS.CMSLogger.CreateCMSDebugLog($"目前時間 {now} / 開啟車道 {p.Id}", Generic.Enum.CMS.CMSLogLevel.Development, Generic.Enum.CMS.CMSLogType.Event, Generic.Enum.SolutionType.SCS_Plugin, Generic.Enum.CMS.CMSGenericEventType.BusinessEvent);
                                    channelLogic.EnableChannelByID(int.Parse(p.Id));
                                }
                            }
                        }
                        else
                        {
                            // Outside the closed period of an overnight window the lane is opened.
                            // With "22:00-06:00" at 23:00, a lane in State 2 is enabled.
                            if (isEnd) {
                                if (p.State == 2)
                                {
                                    channelLogic.EnableChannelByID(int.Parse(p.Id));
                                    CMS.CMSLogger.CreateCMSDebugLog($"目前時間 {now} / 開啟車道 {p.Id}", Generic.Enum.CMS.CMSLogLevel.Development, Generic.Enum.CMS.CMSLogType.Event, Generic.Enum.SolutionType.SCS_Plugin, Generic.Enum.CMS.CMSGenericEventType.BusinessEvent);
                                    Utility.Log.LogHelper.WriteLog($"目前時間 {now} / 開啟車道 {p.Id}");
                                }
                            }
                            else
                            {
                                // Outside a same-day window the lane is closed; this branch writes
                                // only to the file log, not to the CMS log.
                                if (p.State == 1)
                                {
                                    channelLogic.DisableChannelByID(int.Parse(p.Id));
                                    Utility.Log.LogHelper.WriteLog($"目前時間 {now} / 關閉車道 {p.Id}");
                                }
                            }

                        }
                    }
                }

                return ApiResponseHelper.ToJson(new
                {
                    code = 200 ,
                    msg = "success"
                });
            }
            catch (Exception e)
            {
                Utility.Log.LogHelper.WriteLog("SwitchLaneConfig 失敗 " + e.ToString());
                return ApiResponseHelper.ToJson(new
                {
                    code = 500,
                    msg = "failed" 
                });
            }
            
        }
    }
}
