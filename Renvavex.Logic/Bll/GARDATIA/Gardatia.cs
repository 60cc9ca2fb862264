/*
 * Reports a paid parking session to the Gardatia cloud. The site ID and the cloud base URL come
 * from the XML settings, the request body is posted as JSON, and the reply's "result" field
 * decides the boolean result. Any failure is logged and turned into false, so callers only ever
 * see true or false.
 */
using Newtonsoft.Json.Linq;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using System;

namespace Renvavex.Bll.GARDATIA
{
    /// <summary>
    /// Gardatia App 云 (GardatiaCloudAPIUrl)
    /// </summary>
    public class Gardatia
    {
        /// <summary>
        /// 通知 Gardatia 车辆已缴清 (POST {GardatiaCloudAPIUrl}/notify/app/paid); 云端答 result success 则为 true
        /// </summary>
        public bool NotifyAPPPaid(string plateNo, DateTime inTime, DateTime payTime)
        {
            // Both times use the compact yyyyMMddHHmmss form, so 14:05:09 on a day ends in 140509.
            var request = new
            {
                site_id = SettingHelper.GetXmlFileNodeValue("GardatiaSiteID"),
                plate = plateNo,
                entry_time = inTime.ToString("yyyyMMddHHmmss"),
                pay_time = payTime.ToString("yyyyMMddHHmmss")
            };
            try
            {
                // TrimEnd drops a trailing slash from the configured base URL so the path never
                // gets a double slash. The call waits up to 10000 ms.
                var answer = RequestPost.PostDataToUrl(JsonModel.Serialize(request), SettingHelper.GetXmlFileNodeValue("GardatiaCloudAPIUrl").TrimEnd('/') + "/notify/app/paid", 10000);
                LogHelper.WriteLog($"[gardatia] {plateNo} 通知已繳費 => {answer}");
                // A reply that is not JSON throws and ends as false in the catch. A reply without
                // "result" reads as null and also gives false.
                return (string)JObject.Parse(answer)["result"] == "success";
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"[gardatia] {plateNo} 通知已繳費失敗 => {ex.Message}");
                return false;
            }
        }
    }
}
