/*
 * Uploads CMS log rows to the cloud in batches of at most 100 and keeps the highest uploaded
 * cmsLogRecordID in r_uploadrecord under type 9. Each call resumes after that ID, so rows are sent
 * in order. The cursor moves only after the cloud answers Code 200, so a failed batch is sent
 * again whole on the next call.
 */
using Renvavex.Entity.CMS;
using Renvavex.Entity.PRecord;
using Renvavex.Logic;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using System;
using System.Linq;

namespace Renvavex.Bll.Cloud
{
    /// <summary>
    /// 上传云端 (setting CloudInterface)
    /// </summary>
    public class CloudExecutor
    {
        /// <summary>
        /// 上传进度 r_uploadrecord 的类型: CMS 日志 (RecordId 为已上传到的 cmsLogRecordID)
        /// </summary>
        private const int CMSLogUpload = 9;

        /// <summary>
        /// 上传上次之后的 CMS 日志 (每次至多 100 条) 到云端 /ParkingOffline/CMSLogRecord, 返回上传的条数
        /// </summary>
        public static int UploadCMSLogRecord()
        {
            try
            {
                var progressLogic = new UploadrecordLogic();
                var progress = progressLogic.GetUploadrecord(CMSLogUpload);
                // A missing progress row or an unparsable RecordId gives 0, so the first run
                // starts from the lowest ID.
                long.TryParse(progress?.RecordId, out var last);
                // Rows are ordered by ID ascending, with LIMIT 100 appended to the order clause.
                // For example, cursor 250 selects IDs 251 onward, at most 100 rows.
                var logs = new BaseLogic<CMSLogRecord>().Query("cmsLogRecordID > @last", new { last }, "cmsLogRecordID LIMIT 100");
                if (logs.Count == 0)
                {
                    return 0;
                }
                var answer = RequestPost.PostDataToUrl(JsonModel.Serialize(new { ParkId = SettingHelper.GetXmlFileNodeValue("CloudParkId"), DataList = logs }),
                    SettingHelper.GetXmlFileNodeValue("CloudInterface") + "/ParkingOffline/CMSLogRecord", 30000);
                // The reply is converted to XML. Anything other than Code 200 logs the raw reply
                // and returns 0 with the cursor unchanged.
                if (JsonModel.GetJosnToxml(answer).SelectSingleNode("root/Code")?.InnerText != "200")
                {
                    LogHelper.WriteLog("CMS 日志上传失败: " + answer);
                    return 0;
                }
                // Because the rows are in ascending order, this is the last row's ID, for example
                // 350 when rows 251..350 were sent.
                var uploaded = logs.Max(l => l.cmsLogRecordID).ToString();
                if (progress == null)
                {
                    // The first successful upload creates the progress row. Later uploads update
                    // that row.
                    progressLogic.Insert(new uploadrecord { Id = Guid.NewGuid().ToString("N"), RecordId = uploaded, RecordType = CMSLogUpload, State = 1, CreateTime = DateTime.Now });
                }
                else
                {
                    progressLogic.UpdateReocrdInfo(progress.Id, uploaded, 1);
                }
                return logs.Count;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the query, returns 0 without moving the
                // cursor.
                LogHelper.WriteLog("CMS 日志上传失败: " + ex.Message);
                return 0;
            }
        }
    }
}
