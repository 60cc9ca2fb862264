/*
 * Exchanges parking data with a road-administration platform over signed HTTP POSTs, and answers
 * the platform's own calls. Outbound methods share one pattern: a random nonce and a seconds count
 * form a SHA-1 checkSum in the query string, the body's data fields get an MD5 sign, and the
 * finished body is MD5-signed again with appKey and a pipe before RequestPost sends it. Replies
 * are read either as XML converted from JSON or as a deserialized CallBackResult. Arrival and
 * departure records move through TrafficUpload values 0, 1, 2 and 3 as InRecordContent,
 * OutRecordContent and FillOutRecordContent report them. Payment data goes out through
 * GetCalculateCharge or UploadOutPayRecord and comes back through PayCallBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Renvavex.WebUI.Areas.LocalInterface.Models.Highway;
using Renvavex.Utility;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using System.Text;
using Renvavex.Utility.Security;
using Renvavex.Utility.SettingOperator;
using System.Xml;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Entity.PRecord;
using System.Data;
using Renvavex.Bll.PRecord;
using System.Threading;
using Renvavex.Logic.FCar;
using Renvavex.Entity.FCar;
using Renvavex.Utility.Format;
using MyLog = Renvavex.Utility.MyLog;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /*
     路政平台接口
     */
    public class HighwayController : ApiController
    {
        #region 统计心跳包内容

        /// <summary>
        /// 统计心跳包内容
        /// </summary>
        [HttpGet]
        public object Heartbeat(string appId, string appKey, string parkingId, string requestUrl)
        {
            // Sends one heartbeat with today's arrival and departure counts and the free-space
            // figure, and returns the platform's server time on success. Answers apiCode 200 with
            // that time, 201 when the platform rejects the packet or the post throws, and 500 when
            // anything before the post throws.
            try
            {

                // The nonce is a GUID with its dashes removed, 32 hex characters; it feeds the
                // SHA-1 checkSum below and is sent again in the query string next to it.
                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                // curTime is whole seconds since 1970 rebuilt from the span's parts, with
                // fractional seconds dropped. Example: 19000 days, 3 h, 4 min, 5 s gives
                // 1641600000 + 10800 + 240 + 5 = 1641611045.
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + ts.Seconds;
                string curtime = curTime.ToString();
                // CheckSum is SHA-1 over appKey + nonce + curtime in UTF-8; the same nonce and
                // curtime go into the URL, so none of the three may change between here and the
                // post.
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                int arrived = 0;
                int left = 0;
                int sumFreeBerth = 0;             //总空位数
                //获取总车位数,减去有效期内固定车和预约车占用的车位数=空车位数
                ParkingAreaLogic configLogic = new ParkingAreaLogic();
                sumFreeBerth = configLogic.GetSumSpaceNum();

                // A negative space count is reported as 0, so freeBerth never goes out negative.
                if (sumFreeBerth < 0)
                {
                    sumFreeBerth = 0;
                }

                InOutRecordLogic inoutLogic = new InOutRecordLogic();
                // Convert.ToDateTime(DateTime.Now.ToShortDateString()) yields today's midnight, so
                // arrivals are counted from midnight until now; the count comes from column Num of
                // the first row and is 0 when no row comes back.
                DataTable dt = inoutLogic.InTraffic(Convert.ToDateTime(DateTime.Now.ToShortDateString()), DateTime.Now);
                if (dt.Rows.Count > 0)
                {
                    arrived = int.Parse(dt.Rows[0]["Num"].ToString());
                }
                else
                {
                    arrived = 0;
                }



                // Departures use the same midnight-to-now window and the same Num column as the
                // arrival count; the DataTable variable is reused.
                dt = inoutLogic.OutTraffic(Convert.ToDateTime(DateTime.Now.ToShortDateString()), DateTime.Now);
                if (dt.Rows.Count > 0)
                {
                    left = int.Parse(dt.Rows[0]["Num"].ToString());
                }
                else
                {
                    left = 0;
                }




                // dateTimeStart is the 1970 epoch converted to local clock time, so subtracting it
                // from a local time gives milliseconds since the Unix epoch; the same conversion
                // recurs in every method below.
                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                // Round-tripping DateTime.Now through its default string form drops the fractional
                // second, so dataTime is a whole number of seconds expressed in milliseconds,
                // always ending in 000.
                Int64 dataTime = (Int64)(Convert.ToDateTime(DateTime.Now.ToString()) - dateTimeStart).TotalMilliseconds;


                // Only these four data fields enter the sign; the body below carries the same
                // names and values and adds the sign itself.
                string dataInfo = JsonModel.DictionarySort(new Dictionary<string, string>() { { "totalArrived", arrived.ToString() }, { "totalLeft", left.ToString() }, { "freeBerth", sumFreeBerth.ToString() }, { "dataTime", dataTime.ToString() } });

                //心跳包的checkSum是取整个包的md5，将data字段排序，转换成JSON字符串，&appKay拼接在JSON的头部;

                dataInfo = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + dataInfo);


                // The body is assembled by hand, so field order is fixed: totalArrived, totalLeft,
                // freeBerth, sign, dataTime, with numbers unquoted.
                StringBuilder sb = new StringBuilder();

                sb.Append("{");
                sb.Append("\"totalArrived\":" + arrived.ToString() + ",");
                sb.Append("\"totalLeft\":" + left.ToString() + ",");
                sb.Append("\"freeBerth\":" + sumFreeBerth.ToString() + ",");
                sb.Append("\"sign\":\"" + dataInfo + "\",");
                sb.Append("\"dataTime\":" + dataTime.ToString());
                sb.Append("}");

                // CheckSumAll hashes appKey, a pipe and the finished body, so it must be taken
                // after the last Append; any later change to sb would leave it stale. It goes to
                // PostDataToUrl as its own argument, apart from the query-string CheckSum.
                string CheckSumAll = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());
                MyLog.WriteLog.WriteLogMessage("心跳内容:" + sb);

                string result = string.Empty;

                // The path ends in parkingId and the query string carries appId, nonce, curTime
                // and checkSum; requestUrl is used as the base exactly as given.
                string url = string.Format(requestUrl + "/service/parking/manage/parkplot/heartbeat/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);

                try
                {

                    // Posts with a 5000 ms timeout argument; a throw lands in the inner catch and
                    // yields apiCode 201, not 500.
                    result = RequestPost.PostDataToUrl(sb.ToString(), url, CheckSumAll, 5000);
                    MyLog.WriteLog.WriteLogMessage("路政心跳返回:" + result);
                    // The JSON reply is turned into XML so fields can be read by path under a root
                    // element; code 0 means accepted. A reply without root/code makes
                    // SelectSingleNode return null, and the InnerText access then throws into the
                    // catch below.
                    XmlDocument xml = XmlHelper.GetJosnToxml(result);
                    if (xml.SelectSingleNode("root/code").InnerText == "0")
                    {
                        // serverTime is epoch milliseconds; added to the local-time epoch it gives
                        // the platform's clock as a local DateTime, returned as text in data.
                        string serverTime = xml.SelectSingleNode("root/data/serverTime").InnerText;
                        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        startTime = startTime.AddMilliseconds(Convert.ToDouble(serverTime));

                        return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "发送成功", data = startTime.ToString() });

                    }
                    else
                    {
                        return ApiResponseHelper.ToJson(new { apiCode = "201", msg = "发送失败" });
                    }


                }
                catch (Exception ex)
                {
                    // A failed post is answered with 201, the same code as a rejection.
                    LogHelper.Write(Level.Error, "Heartbeat_路政心跳包请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                    return ApiResponseHelper.ToJson(new { apiCode = "201", msg = "发送失败" });
                }


            }
            catch (Exception ex)
            {
                // Failures while counting or building the packet, before any post, end here with
                // apiCode 500.
                LogHelper.Write(Level.Error, "Heartbeat_路政心跳包请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }

        #endregion

        #region 统计入场数据

        /// <summary>
        /// 统计入场数据
        /// </summary>
        [HttpGet]
        public object InRecordContent(string appId, string appKey, string parkingId, string requestUrl)
        {
            // Reports recent arrivals one by one: parked records (State 1) not yet uploaded
            // (TrafficUpload 0) whose InTime lies between 28 and 2 seconds ago. Accepted records
            // are collected and switched to TrafficUpload 1 in one update after the loop; rejected
            // or failed ones keep 0. Answers apiCode 200 unless something outside the per-record
            // try throws.
            try
            {
                InOutRecordLogic inoutLogic = new InOutRecordLogic();
                int total = 0;
                // The filter is text with the two times inserted by string.Format; an arrival is
                // visible here only to calls made while its InTime sits inside that 26-second
                // window.
                List<InOutRecord> result = inoutLogic.GetInList(0, 10, ref total, string.Format(" State=1 and TrafficUpload=0 and InTime>='{0}' and InTime<='{1}'", DateTime.Now.AddSeconds(-28), DateTime.Now.AddSeconds(-2)), 0);


                if (result.Count > 0)
                {

                    int sumFreeBerth = 0;             //总空位数
                                                      //获取总车位数,减去有效期内固定车和预约车占用的车位数=空车位数
                    ParkingAreaLogic configLogic = new ParkingAreaLogic();
                    sumFreeBerth = configLogic.GetSumSpaceNum();

                    // Clamped to 0 as in Heartbeat; the total is only the fallback for records
                    // with no ParkingSpace of their own.
                    if (sumFreeBerth < 0)
                    {
                        sumFreeBerth = 0;
                    }

                    string inId = string.Empty;

                    foreach (InOutRecord model in result)
                    {
                        // Nonce, curTime and CheckSum are rebuilt for each record, so every post
                        // carries its own signature.
                        string nonce = Guid.NewGuid().ToString().Replace("-", "");

                        TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                        int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                        string curtime = curTime.ToString();
                        string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                        // seq joins parkingId with the current time down to ten-thousandths of a
                        // second; the one-second sleep at the end of each pass keeps consecutive
                        // values apart.
                        string seq = parkingId + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        // dataTime for an arrival is the record's InTime, not the send time, in
                        // epoch milliseconds.
                        Int64 dataTime = (Int64)(Convert.ToDateTime(model.InTime) - dateTimeStart).TotalMilliseconds;

                        // freeBerth prefers the space count stored on the record and falls back to
                        // the clamped total when ParkingSpace is empty; int.Parse throws on a
                        // non-numeric value, which the outer catch turns into apiCode 500 for the
                        // whole batch.
                        int freeBerth = int.Parse(model.ParkingSpace == "" ? sumFreeBerth.ToString() : model.ParkingSpace); //空车位数

                        //心跳包的checkSum是取整个包的md5，将data字段排序，转换成JSON字符串，&appKay拼接在JSON的头部;
                        string dataInfo = JsonModel.DictionarySort(new Dictionary<string, string>() { { "plateId", model.InPlate }, { "vehicleType", "1" }, { "freeBerth", freeBerth.ToString() }, { "dataTime", dataTime.ToString() } });
                        dataInfo = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"),
                            appKey + dataInfo);

                        StringBuilder sb = new StringBuilder();

                        sb.Append("{");
                        sb.Append("\"seq\":\"" + seq + "\",");
                        sb.Append("\"plateId\":\"" + model.InPlate + "\",");
                        // vehicleType 1, laneType 9 and parkType 1 are the same for every record.
                        sb.Append("\"vehicleType\":" + 1.ToString() + ",");
                        sb.Append("\"laneType\":" + 9.ToString() + ",");
                        sb.Append("\"freeBerth\":" + freeBerth + ",");
                        sb.Append("\"parkType\":" + 1.ToString() + ",");
                        sb.Append("\"sign\":\"" + dataInfo + "\",");
                        sb.Append("\"dataTime\":" + dataTime.ToString());
                        sb.Append("}");
                        // As in Heartbeat, the whole-body MD5 is taken after the closing brace, so
                        // it covers the sign field too.
                        string CheckSumAll = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                        MyLog.WriteLog.WriteLogMessage("入场数据内容:" + sb);
                        string url = string.Format(requestUrl + "/service/parking/data/parkplot/arrive/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);

                        string result1 = string.Empty;
                        try
                        {
                            // 4000 ms timeout argument; an exception is logged with the plate and
                            // the loop goes on, leaving this record at TrafficUpload 0.
                            result1 = RequestPost.PostDataToUrl(sb.ToString(), url, CheckSumAll, 4000);
                            MyLog.WriteLog.WriteLogMessage(model.InPlate + ":路政入场数据返回:" + result1);
                            XmlDocument xml = XmlHelper.GetJosnToxml(result1);

                            // Only code 0 adds the PId to the list; any other code leaves the
                            // record for a later call.
                            if (xml.SelectSingleNode("root/code").InnerText == "0")
                            {
                                // PIds are joined with trailing commas, e.g. accepted PIds 12 and
                                // 15 give "12,15,".
                                inId += model.PId + ",";
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Write(Level.Error, "InRecordContent_入场上传请求", model.InPlate + "_" + ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

                        }
                        // One-second pause after every record, sent or not, so a batch of n
                        // records takes at least n seconds.
                        Thread.Sleep(1000);
                    }



                    if (inId != string.Empty)
                    {
                        // Marks all accepted records as TrafficUpload 1 in one call; Substring
                        // drops the final comma, so "12,15," becomes "12,15".
                        inoutLogic.UpdateTrafficState(inId.Substring(0, inId.Length - 1), 1);
                    }

                }

                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = "" });


            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "InRecordContent_入场上传请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }
        #endregion


        #region 统计出场数据

        /// <summary>
        /// 统计出场数据
        /// </summary>
        [HttpGet]
        public object OutRecordContent(string appId, string appKey, string parkingId, string requestUrl)
        {
            // Reports recent departures: records with State 2 whose arrival was already accepted
            // (TrafficUpload 1) and whose OutTime lies between 28 and 2 seconds ago. Each record's
            // state is updated right after its own post: 2 when the platform answers code 0, 3 for
            // any other code, unchanged when the post throws.
            try
            {
                InOutRecordLogic inoutLogic = new InOutRecordLogic();
                int total = 0;
                // Records are sorted by OutTime and then de-duplicated; the comparer calls two
                // records equal when their PId matches, while the hash comes from ToString().
                // Distinct keeps the first occurrence, so the earliest OutTime for a PId survives.
                List<InOutRecord> result = inoutLogic.GetOutList(0, 10, ref total, string.Format(" State=2 and TrafficUpload=1 and OutTime>='{0}' and OutTime<='{1}'", DateTime.Now.AddSeconds(-28), DateTime.Now.AddSeconds(-2))).OrderBy(t => t.OutTime).ToList().Distinct(new LambdaComparer<InOutRecord>((a, b) => a.PId == b.PId, (obj) => obj.ToString().GetHashCode())).ToList();

                if (result.Count > 0)
                {

                    int sumFreeBerth = 0;             //总空位数
                    sumFreeBerth = new ParkingAreaLogic().GetSumSpaceNum();

                    // Same clamp to zero as the other methods.
                    if (sumFreeBerth < 0)
                    {
                        sumFreeBerth = 0;
                    }

                    string outId = string.Empty;

                    foreach (InOutRecord model in result)
                    {

                        string nonce = Guid.NewGuid().ToString().Replace("-", "");

                        TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                        int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                        string curtime = curTime.ToString();
                        string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                        string seq = parkingId + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                        string inPlate = string.Empty;
                        long dataTime = 0;
                        int parkingTime = 0;
                        Double payMoney = 0;
                        // Defaults; all but payType are overwritten from the record below, and
                        // payType stays "cash" for every departure.
                        string payType = "cash";



                        inPlate = model.OutPlate;
                        TimeSpan connectsTimeSpan = Convert.ToDateTime(model.OutTime).Subtract(Convert.ToDateTime(model.InTime));
                        // parkingTime is the stay in whole seconds with days and hours included:
                        // in 08:00:00, out 10:30:15 gives 2*3600 + 30*60 + 15 = 9015.
                        parkingTime = connectsTimeSpan.Days * 60 * 60 * 24 + connectsTimeSpan.Hours * 60 * 60 + connectsTimeSpan.Minutes * 60 + Convert.ToInt32(connectsTimeSpan.Seconds);

                        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        // dataTime for a departure is the record's OutTime in epoch milliseconds.
                        dataTime = (Int64)(Convert.ToDateTime(model.OutTime) - dateTimeStart).TotalMilliseconds;
                        // Actual is scaled by 100, e.g. 12.5 becomes 1250; every amount this class
                        // sends is scaled the same way, and PayCallBack divides by 100 on the way
                        // back.
                        payMoney = Convert.ToDouble(model.Actual) * 100;



                        // With ParkingOutSpace empty the fallback is the clamped total plus one;
                        // FillOutRecordContent falls back to the total without adding one.
                        int freeBerth = int.Parse(model.ParkingOutSpace == "" ? (sumFreeBerth + 1).ToString() : model.ParkingOutSpace); //空车位数
                        //心跳包的checkSum是取整个包的md5，将data字段排序，转换成JSON字符串，&appKay拼接在JSON的头部;
                        string dataInfo = JsonModel.DictionarySort(new Dictionary<string, string>() { { "plateId", inPlate }, { "vehicleType", "1" }, { "laneType", "9" }, { "parkingTime", parkingTime.ToString() }, { "freeBerth", freeBerth.ToString() }, { "payMoney", payMoney.ToString() }, { "dataTime", dataTime.ToString() } });
                        dataInfo = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"),
                            appKey + dataInfo);

                        StringBuilder sb = new StringBuilder();

                        sb.Append("{");
                        sb.Append("\"seq\":\"" + seq + "\",");
                        sb.Append("\"plateId\":\"" + inPlate + "\",");
                        sb.Append("\"vehicleType\":\"" + 1.ToString() + "\",");
                        sb.Append("\"laneType\":" + 9.ToString() + ",");
                        sb.Append("\"parkingTime\":" + parkingTime.ToString() + ",");
                        sb.Append("\"parkType\":" + 1.ToString() + ",");
                        sb.Append("\"freeBerth\":" + freeBerth.ToString() + ",");
                        sb.Append("\"payMoney\":" + payMoney + ",");
                        sb.Append("\"payType\":\"" + payType + "\",");
                        sb.Append("\"sign\":\"" + dataInfo + "\",");
                        sb.Append("\"dataTime\":" + dataTime.ToString());
                        sb.Append("}");
                        // Whole-body MD5, again taken only after the closing brace.
                        string CheckSumAll = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());
                        MyLog.WriteLog.WriteLogMessage("出场数据内容:" + sb);


                        string url = string.Format(requestUrl + "/service/parking/data/parkplot/leave/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);

                        string result1 = string.Empty;

                        try
                        {
                            // 4000 ms timeout argument; a throw is logged with the plate and
                            // leaves TrafficUpload at 1, so the record stays a candidate for
                            // FillOutRecordContent.
                            result1 = RequestPost.PostDataToUrl(sb.ToString(), url, CheckSumAll, 4000);
                            MyLog.WriteLog.WriteLogMessage(inPlate + ":路政出场数据返回:" + result1);
                            XmlDocument xml = XmlHelper.GetJosnToxml(result1);

                            // Code 0 moves the record to TrafficUpload 2; any other code moves it
                            // to 3, a value FillOutRecordContent selects again.
                            if (xml.SelectSingleNode("root/code").InnerText == "0")
                            {
                                inoutLogic.UpdateTrafficState(model.PId.ToString(), 2);
                            }
                            else
                            {
                                inoutLogic.UpdateTrafficState(model.PId.ToString(), 3);
                            }


                        }
                        catch (Exception ex)
                        {
                            LogHelper.Write(Level.Error, "OutRecordContent_出场包请求", inPlate + "_" + ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

                        }
                        Thread.Sleep(1000);
                    }



                }
                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = "" });


            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "OutRecordContent_出场请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion


        #region  数据上传
        /// <summary>
        /// 数据上传
        /// </summary>
        [HttpGet]
        public object FillOutRecordContent(string appId, string appKey, string parkingId, string requestUrl)
        {
            // Resends in one batch every departed record (State 2) whose TrafficUpload is 0, 1 or
            // 3, with no time limit. A record still at 0 contributes an arrive entry and a leave
            // entry; records at 1 or 3 contribute only a leave entry. After a code 0 reply all of
            // them move to TrafficUpload 2 together; otherwise none change.
            try
            {
                InOutRecordLogic inoutLogic = new InOutRecordLogic();
                int total = 0;
                // Arguments 0 and 80 with no time filter; the list is then sorted by OutTime so
                // entries go out in departure order.
                List<InOutRecord> result = inoutLogic.GetOutList(0, 80, ref total, string.Format(@" State=2 and (TrafficUpload=0 or TrafficUpload=3 or TrafficUpload=1) "))
                    .OrderBy(t => t.OutTime).ToList();

                if (result.Count > 0)
                {


                    int sumFreeBerth = 0;             //总空位数
                                                      //获取总车位数,减去有效期内固定车和预约车占用的车位数=空车位数
                    ParkingAreaLogic configLogic = new ParkingAreaLogic();
                    sumFreeBerth = configLogic.GetSumSpaceNum();

                    if (sumFreeBerth < 0)
                    {
                        sumFreeBerth = 0;
                    }


                    string inId = string.Empty;
                    string inStr = string.Empty;
                    string outRecordString = string.Empty;

                    // One nonce, curTime and CheckSum serve the whole batch, since a single post
                    // is made.
                    string nonce = Guid.NewGuid().ToString().Replace("-", "");

                    TimeSpan ts1 = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                    int curTime1 = ts1.Days * 60 * 60 * 24 + ts1.Hours * 60 * 60 + ts1.Minutes * 60 + Convert.ToInt32(ts1.Seconds);
                    string curtime = curTime1.ToString();
                    string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));


                    foreach (InOutRecord param in result)
                    {
                        // seq is taken here for the arrive entry and taken again before the leave
                        // entry, so the two entries of one record get separate values.
                        string seq = parkingId + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                        string inPlate = string.Empty;
                        long dataTime2 = 0;
                        TimeSpan connectsTimeSpan = new TimeSpan();
                        int parkingTime = 0;
                        Double payMoney = 0;
                        string payType = "cash";


                        inPlate = param.OutPlate;

                        connectsTimeSpan = Convert.ToDateTime(param.OutTime).Subtract(Convert.ToDateTime(param.InTime));
                        // Same whole-second stay as in OutRecordContent.
                        parkingTime = connectsTimeSpan.Days * 60 * 60 * 24 + connectsTimeSpan.Hours * 60 * 60 + connectsTimeSpan.Minutes * 60 + Convert.ToInt32(connectsTimeSpan.Seconds);

                        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        dataTime2 = (Int64)(Convert.ToDateTime(param.OutTime) - dateTimeStart).TotalMilliseconds;

                        payMoney = Convert.ToDouble(param.Actual) * 100;
                        // outSpace falls back to the clamped total without the extra one that
                        // OutRecordContent adds.
                        int outSpace = int.Parse(param.ParkingOutSpace == "" ? sumFreeBerth.ToString() : param.ParkingOutSpace); //空车位数

                        // dataTime is the arrival time for the arrive entry; dataTime2 holds the
                        // departure time for the leave entry.
                        Int64 dataTime = (Int64)(Convert.ToDateTime(param.InTime) - dateTimeStart).TotalMilliseconds;
                        // freeBerth for the arrive entry comes from ParkingSpace, outSpace for the
                        // leave entry from ParkingOutSpace.
                        int freeBerth = int.Parse(param.ParkingSpace == "" ? sumFreeBerth.ToString() : param.ParkingSpace); //空车位数
                        // inPlate was filled from OutPlate above, so the leave entry carries the
                        // exit plate while the arrive entry carries InPlate.
                        string plateNo = param.InPlate;

                        // Only records whose arrival was never accepted get an arrive entry, built
                        // like the body in InRecordContent.
                        if (param.TrafficUpload == 0)
                        {
                            string dataInfo = JsonModel.DictionarySort(new Dictionary<string, string>() { { "plateId", plateNo }, { "vehicleType", "1" }, { "freeBerth", freeBerth.ToString() }, { "dataTime", dataTime.ToString() } });
                            dataInfo = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"),
                                appKey + dataInfo);
                            StringBuilder sb = new StringBuilder();
                            sb.Append("{");
                            sb.Append("\"seq\":\"" + seq + "\",");
                            sb.Append("\"plateId\":\"" + plateNo + "\",");
                            sb.Append("\"vehicleType\":" + 1.ToString() + ",");
                            sb.Append("\"laneType\":" + 9.ToString() + ",");
                            sb.Append("\"freeBerth\":" + freeBerth + ",");
                            sb.Append("\"parkType\":" + 1.ToString() + ",");
                            sb.Append("\"sign\":\"" + dataInfo + "\",");
                            sb.Append("\"dataTime\":" + dataTime.ToString());
                            sb.Append("}");
                            // Entries are joined with commas; the trailing comma is cut when the
                            // array is closed.
                            inStr += sb.ToString() + ",";
                        }

                        // This test repeats the query filter, so every returned record adds a
                        // leave entry and its PId to inId.
                        if (param.TrafficUpload == 0 || param.TrafficUpload == 3 || param.TrafficUpload == 1)
                        {
                            // The leave sign uses the same seven fields as in OutRecordContent.
                            string dataInfo = JsonModel.DictionarySort(new Dictionary<string, string>() { { "plateId", inPlate }, { "vehicleType", "1" }, { "laneType", "9" }, { "parkingTime", parkingTime.ToString() }, { "dataTime", dataTime2.ToString() }, { "freeBerth", outSpace.ToString() }, { "payMoney", payMoney.ToString() } });
                            dataInfo = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"),
                                appKey + dataInfo);
                            seq = parkingId + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                            StringBuilder outStr = new StringBuilder();
                            outStr.Append("{");
                            outStr.Append("\"seq\":\"" + seq + "\",");
                            outStr.Append("\"plateId\":\"" + inPlate + "\",");
                            outStr.Append("\"vehicleType\":\"" + 1.ToString() + "\",");
                            outStr.Append("\"laneType\":" + 9.ToString() + ",");
                            outStr.Append("\"parkingTime\":" + parkingTime.ToString() + ",");
                            outStr.Append("\"parkType\":" + 1.ToString() + ",");
                            outStr.Append("\"freeBerth\":" + outSpace.ToString() + ",");
                            outStr.Append("\"payMoney\":" + payMoney + ",");
                            outStr.Append("\"payType\":\"" + payType + "\",");
                            outStr.Append("\"sign\":\"" + dataInfo + "\",");
                            outStr.Append("\"dataTime\":" + dataTime2.ToString());
                            outStr.Append("}");
                            outRecordString += outStr.ToString() + ",";

                            inId += param.PId + ",";
                        }
                    }

                    // Nothing is sent when both lists are empty; with records present the leave
                    // list has at least one entry.
                    if (inStr.Length > 0 || outRecordString.Length > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("{");
                        // arrive is always present, as an empty array when no record was still at
                        // TrafficUpload 0.
                        if (inStr.Length > 0)
                        {
                            sb.Append("\"arrive\":[" + inStr.Substring(0, inStr.Length - 1) + "],");
                        }
                        else
                        {
                            sb.Append("\"arrive\":[],");
                        }
                        // The batch body has the shape {"arrive":[...],"leave":[...]} with each
                        // element a complete signed entry.
                        sb.Append("\"leave\": [" + outRecordString.Substring(0, outRecordString.Length - 1) + "]");

                        sb.Append("}");

                        // The batch MD5 covers appKey, a pipe and the whole batch body, the
                        // entries' own signs included.
                        string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                        MyLog.WriteLog.WriteLogMessage("补传数据内容:" + sb);
                        string result1 = string.Empty;
                        string url = string.Format(requestUrl + "/service/parking/data/resend/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);
                        try
                        {
                            // 8000 ms timeout argument for the single batch post.
                            result1 = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 8000);
                            MyLog.WriteLog.WriteLogMessage("补传数据返回:" + result1 + ",补传條数:" + result.Count);
                            XmlDocument xml = XmlHelper.GetJosnToxml(result1);
                            if (xml.SelectSingleNode("root/code").InnerText == "0")
                            {
                                // On code 0 every listed PId becomes TrafficUpload 2; on any other
                                // code or a throw the states stay as they were and the records are
                                // offered again by the next call.
                                inoutLogic.UpdateTrafficState(inId.Substring(0, inId.Length - 1), 2);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Write(Level.Error, "FillOutRecordConten_补传数据请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

                        }
                    }



                }
                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = "" });


            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "FillOutRecordConten_补传数据请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }
        #endregion

        #region 测试数据

        /// <summary>
        /// Queries the platform's data endpoint with an empty body and returns the raw reply text
        /// in data.
        /// </summary>
        [HttpGet]
        public object SearchContent(string appId, string appKey, string parkingId, string requestUrl)
        {
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + ts.Seconds;
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parking/query/data/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);

                try
                {

                    // Uses the PostDataToUrl overload without a body signature; a failed post is
                    // only logged, and the method still answers apiCode 200 with empty data.
                    result = RequestPost.PostDataToUrl("", url, 10000);
                    MyLog.WriteLog.WriteLogMessage("测试数据结果:" + result.ToString());

                }
                catch (Exception ex)
                {
                    LogHelper.Write(Level.Error, "SearchContent_上传请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                }
                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = result });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "SearchContent_上传请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion


        #region 配置信息查询

        /// <summary>
        /// 配置信息查询
        /// </summary>
        [HttpGet]
        public object ConfigQuery(string appKey, string requestUrl, string parkingId, string appId)
        {
            // Asks the platform for the lot's parameters with a body holding only dataTime and
            // returns the raw reply in data; a failed post still answers apiCode 200 with empty
            // data. Parameters are bound by name from the query string, so their order differing
            // from the upload methods does not matter to callers.
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                // No string round trip here, so dataTime keeps its milliseconds, unlike Heartbeat.
                Int64 dataTime = (Int64)(DateTime.Now - dateTimeStart).TotalMilliseconds;

                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append("\"dataTime\":" + dataTime.ToString());
                sb.Append("}");
                // sign is MD5 over appKey, a pipe and this one-field body.
                string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parkinglot/download/params/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);

                MyLog.WriteLog.WriteLogMessage("配置信息查询请求:" + url + "_" + sb.ToString());
                try
                {

                    result = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 10000);
                    MyLog.WriteLog.WriteLogMessage("配置信息查询返回:" + result);

                }
                catch (Exception ex)
                {
                    LogHelper.Write(Level.Error, "ConfigQuery_配置信息请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                }
                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = result });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "ConfigQuery_配置信息请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion


        #region 服务注册

        /// <summary>
        /// 服务注册
        /// </summary>
        [HttpGet]
        public object RegisServerAddress(string appKey, string requestUrl, string parkingId, string appId, int urlType, string urlAddress)
        {
            // Registers a callback address with the platform: urlType and urlAddress go into a
            // NotifyInfo together with leftValidTime 15 and the current dataTime, and the raw
            // reply is returned in data.
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                Int64 dataTime = (Int64)(DateTime.Now - dateTimeStart).TotalMilliseconds;

                // This body comes from JsonModel.Serialize rather than by hand, and the MD5 sign
                // is taken over that exact serialized text.
                string str = JsonModel.Serialize<NotifyInfo>(new NotifyInfo()
                {
                    urlType = urlType,
                    url = urlAddress,
                    leftValidTime = 15,
                    dataTime = dataTime
                });

                string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + str.ToString());

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parkinglot/notify/pathurl/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);
                MyLog.WriteLog.WriteLogMessage("注册服务接口的请求:" + url + "_" + str.ToString());
                try
                {
                    // Posts str itself, the same text the sign was computed from.
                    result = RequestPost.PostDataToUrl(str, url, sign, 10000);
                    MyLog.WriteLog.WriteLogMessage("注册服务接口返回:" + result);

                }
                catch (Exception ex)
                {
                    LogHelper.Write(Level.Error, "RegisServerAddress_服务注册请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                }
                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = result });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "RegisServerAddress_服务注册请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion



        #region 批量下载预约信息

        /// <summary>
        /// 批量下载预约信息
        /// </summary>
        [HttpGet]
        public object DownloadReserves(string appKey, string requestUrl, string parkingId, string appId, string reservesDate)
        {
            // Downloads the reservations for reservesDate and turns each reservation with
            // reserveStatus 1 into local fixed-car data; other statuses are skipped. A plate that
            // already has an active BusinessType 7 fixed car gets a validity log unless one with
            // the same window exists; a plate without one gets a new fixed car with its first log.
            // Any exception, including the post and the deserialization, ends in apiCode 500.
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));


                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

                // reservesDate must parse with Convert.ToDateTime; it is sent as epoch
                // milliseconds under reserveDate.
                Int64 reservesTiem = (Int64)(Convert.ToDateTime(reservesDate) - dateTimeStart).TotalMilliseconds;

                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append("\"reserveDate\":" + reservesTiem.ToString());
                sb.Append("}");
                string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parkinglot/download/reserves/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);

                MyLog.WriteLog.WriteLogMessage("预约信息请求:" + url + "_" + sb.ToString());


                // No inner try surrounds this post, so a failure goes straight to the outer catch.
                result = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 10000);
                MyLog.WriteLog.WriteLogMessage("预约信息下载:" + result);
                CallBackResult<List<PReservedInfo>> callResult = JsonModel.DeserializeToModel<CallBackResult<List<PReservedInfo>>>(result);

                // A code other than 0 still ends in apiCode 200 with the import message.
                if (callResult.code == 0)
                {
                    List<PReservedInfo> resultList = callResult.data;

                    if (resultList.Count > 0)
                    {
                        ParkingCarLogic p_Car = new ParkingCarLogic();


                        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));


                        foreach (PReservedInfo model in resultList)
                        {
                            // The lookup runs inside the loop, so a fixed car inserted for an
                            // earlier reservation in this batch is found for later ones with the
                            // same plate.
                            List<ParkingFixCar> isnewFix = p_Car.GetList(string.Format(" RecyclingState=1 and BlackWhite=1 and BusinessType=7"));

                            // A fresh ParkingFixCar stands for not found; the Id null test further
                            // down relies on it staying untouched when no plate matches.
                            ParkingFixCar fixModel = new ParkingFixCar();

                            if (isnewFix.Count > 0)
                            {
                                foreach (ParkingFixCar param in isnewFix)
                                {
                                    // Plate match is exact string equality; the first match wins.
                                    if (param.PlateNo == model.plateId)
                                    {
                                        fixModel = param;
                                        break;
                                    }
                                }
                            }


                            if (model.reserveStatus == 1)
                            {
                                //预约成功
                                DateTime ReserveStart = DateTime.Now;
                                DateTime ReserveEnd = DateTime.Now;

                                // reserveFrom and reserveTo are epoch milliseconds; the ToString
                                // and parse round trip drops the fractional second.
                                ReserveStart = Convert.ToDateTime(startTime.AddMilliseconds(Convert.ToDouble(model.reserveFrom)).ToString());
                                ReserveEnd = Convert.ToDateTime(startTime.AddMilliseconds(Convert.ToDouble(model.reserveTo)).ToString());

                                // The validity log uses the reservation window for both the
                                // Bltime/Eltime and Btime/Etime pairs and carries no charge;
                                // OrderNum keeps the platform's reserveId.
                                Careffectivelog Model = new Careffectivelog();
                                Model.Id = Guid.NewGuid().ToString().Replace("-", "");
                                Model.RenewalPlate = model.plateId;
                                Model.Bltime = Convert.ToDateTime(ReserveStart);
                                Model.Eltime = ReserveEnd;
                                Model.Btime = Model.Bltime;
                                Model.Etime = Model.Eltime;
                                Model.RenewalType = 0;
                                Model.DayNum = 0;
                                Model.Accounts = 0.0;
                                Model.PaidNo = 0.00;
                                Model.CreateId = "系统";
                                Model.CreateTime = DateTime.Now;
                                Model.OperationState = 1;
                                Model.AuditState = 1;
                                Model.OperateType = 1;
                                Model.OrderNum = model.reserveId;


                                if (fixModel.Id != null)
                                {
                                    CareffectiveLogic ca_Log = new CareffectiveLogic();
                                    // Inserting only when GetCareffectivelog finds nothing for
                                    // this car and window means a repeated download of the same
                                    // reservation adds no second log.
                                    if (ca_Log.GetCareffectivelog(fixModel.Id, ReserveStart, ReserveEnd) == null)
                                    {
                                        ca_Log.Insert(Model, fixModel);
                                    }

                                }
                                else
                                {
                                    // The new fixed car is whitelisted (BlackWhite 1), active
                                    // (RecyclingState 1) and BusinessType 7, the same values the
                                    // lookup above searches for and GetCalculateCharge's coupon
                                    // rule checks; its validity is the reservation window.
                                    fixModel.BeginTime = ReserveStart;
                                    fixModel.EndTime = ReserveEnd;
                                    fixModel.PlateNo = model.plateId;
                                    fixModel.Name = "路政预约";
                                    fixModel.Remark = "路政推送的预约数据";
                                    fixModel.UpdateId = "";
                                    fixModel.UpdateTime = DateTime.Now;
                                    fixModel.Channel = "";
                                    fixModel.Phone = "";
                                    fixModel.Address = "";
                                    fixModel.Brand = "";
                                    fixModel.AverageType = 0;
                                    fixModel.BlackWhite = 1;
                                    fixModel.Id = Guid.NewGuid().ToString().Replace("-", "");
                                    fixModel.RecyclingState = 1;
                                    fixModel.ChannelType = 2;
                                    fixModel.ISShow = 1;
                                    fixModel.CarType = 1;
                                    fixModel.Area = "1";
                                    fixModel.CreateTime = DateTime.Now;
                                    fixModel.CreateId = "系统";
                                    fixModel.BusinessType = 7;
                                    // The log is tied to the new car through IId before both are
                                    // inserted in one call.
                                    Model.IId = fixModel.Id;
                                    p_Car.Insert(fixModel, Model);
                                }
                            }
                        }

                    }
                }

                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = "导入成功" });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "DownloadReserves_预约请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion


        #region 受影响的优惠券信息

        /// <summary>
        /// 受影响的优惠券信息
        /// </summary>
        [HttpGet]
        public void GetReduces(string appKey, string requestUrl, string parkingId, string appId, string plateId)
        {
            // Requests the platform's reduce list for plateId with vehicleType 1; the reply is
            // logged and its count read on code 0, and the method returns nothing to its caller.
            // Exceptions are only logged.
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append("\"plateId\":\"" + plateId + "\",");
                sb.Append("\"vehicleType\":" + 1.ToString());
                sb.Append("}");
                string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parkinglot/download/reduces/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);
                MyLog.WriteLog.WriteLogMessage("车辆免费信息请求:" + url + "_" + sb.ToString());

                result = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 10000);
                MyLog.WriteLog.WriteLogMessage("车辆免费信息返回:" + result);

                CallBackResult<BusFreeList> callResult =
                    JsonModel.DeserializeToModel<CallBackResult<BusFreeList>>(result);

                if (callResult.code == 0)
                {
                    int reduceCount = callResult.data.reducesList.Count;
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "GetReduces_路政停车免费信息", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            }
        }


        #endregion


        #region 计费支付信息上传


        /// <summary>
        /// 计费支付信息上传
        /// </summary>
        [HttpGet]
        public void UploadOutPayRecord(string appKey, string requestUrl, string parkingId, string appId, string recordId,string PayMoney)
        {
            // Uploads a charge quote for a vehicle still parked: the record found by recordId must
            // have State 1, otherwise nothing is sent. Total and due money are both PayMoney times
            // 100 with no reduction, and the quote is valid for two minutes. On code 0 the only
            // action is a log line when the reply marks the car as password-free.
            try
            {

                InOutRecordLogic inLog = new InOutRecordLogic();
                InOutRecord inModel = new InOutRecord();

                // With an empty or null recordId inModel stays the fresh record, and its Id test
                // below stops the upload.
                if (recordId != string.Empty && recordId != null)
                {
                    inModel = inLog.GetOutRecord(recordId);
                    if (inModel != null)
                    {
                        // Records in any State other than 1 are dropped by nulling inModel.
                        if (inModel.State != 1)
                        {
                            inModel = null;
                        }
                    }
                }
                if (inModel != null)
                {
                    if (inModel.Id != null)
                    {
                        string nonce = Guid.NewGuid().ToString().Replace("-", "");

                        TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                        int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                        string curtime = curTime.ToString();
                        string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));


                        //计费支付信息
                        OutPayInfo payInfo = new OutPayInfo();

                        // businessId is the entry time as HHmmss, a V and the record Id;
                        // PayCallBack later recovers the Id as the text after the first V.
                        // Example: entry 08:30:15 and Id abc give 083015Vabc.
                        payInfo.businessId = inModel.InTime.Value.ToString("HHmmss") + "V" + inModel.Id;
                        // orderId is the current time to hundredths of a second followed by the
                        // PId.
                        payInfo.orderId = DateTime.Now.ToString("yyyyMMddHHmmssff") + inModel.PId;
                        payInfo.plateId = inModel.InPlate;
                        payInfo.vehicleType = 1;

                        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        Int64 arrivedTime = (Int64)(Convert.ToDateTime(inModel.InTime) - dateTimeStart).TotalMilliseconds;

                        payInfo.arrivedTime = arrivedTime;
                        payInfo.totalMoney = Convert.ToDouble(PayMoney) * 100;
                        payInfo.reduceMoney = 0;
                        payInfo.reduceTime = 0;
                        payInfo.reduceCode = "";
                        payInfo.dueMoney = Convert.ToDouble(PayMoney) * 100;
                        // validityQuoteTime is now plus two minutes in epoch milliseconds.
                        payInfo.validityQuoteTime = (Int64)(DateTime.Now.AddMinutes(2) - dateTimeStart).TotalMilliseconds;
                        payInfo.dataTime = (Int64)(DateTime.Now - dateTimeStart).TotalMilliseconds;

                        string str = JsonModel.Serialize<OutPayInfo>(payInfo);

                        // The sign is taken over the serialized text, and that same text is
                        // posted.
                        string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + str.ToString());


                        string result = string.Empty;

                        string url = string.Format(requestUrl + "/service/parkinglot/submit/payment/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);
                        MyLog.WriteLog.WriteLogMessage("停车缴费上传:" + url + "_" + str.ToString());
                        result = RequestPost.PostDataToUrl(str, url, sign, 10000);
                        MyLog.WriteLog.WriteLogMessage("停车缴费上传返回:" + result);


                        // A reply that cannot be deserialized throws into the catch, which only
                        // logs.
                        CallBackResult<OutPayment> callResult = JsonModel.DeserializeToModel<CallBackResult<OutPayment>>(result);
                        if (callResult.code == 0)
                        {
                            if (callResult.data.passwordFree)
                            {
                                LogHelper.WriteLog(inModel.InPlate + ":为上海停车免密支付车辆");
                            }

                        }

                     }
                }


            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "UploadOutPayRecord_计费支付信息上传", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            }
        }


        #endregion



        #region 查询支付结果

        /// <summary>
        /// 查询支付结果
        /// </summary>
        [HttpGet]
        public void QueryPayResult(string appKey, string requestUrl, string parkingId, string appId, string recordId,string plateNo)
        {
            // Asks the platform for the payment result of a parked vehicle, found by recordId or,
            // when that is empty, by plateNo, and hands a code 0 result to PayCallBack. Records
            // not in State 1 are ignored.
            try
            {


                string nonce = Guid.NewGuid().ToString().Replace("-", "");
                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                InOutRecordLogic inLog = new InOutRecordLogic();
                InOutRecord inModel = new InOutRecord();

                if (recordId != string.Empty && recordId != null)
                {
                    inModel = inLog.GetOutRecord(recordId);
                    if (inModel != null)
                    {
                        if (inModel.State != 1)
                        {
                            inModel = null;
                        }
                    }
                }
                else if (plateNo != string.Empty && inModel.Id == null)
                {
                    // The plate path is taken only when recordId is empty or null; a returned
                    // record without Id counts as not found.
                    inModel = inLog.GetInRecord(plateNo);
                    if (inModel.Id != null)
                    {
                        if (inModel.State != 1)
                        {
                            inModel = null;
                        }
                    }
                    else
                    {
                        inModel = null;
                    }
                }

                if (inModel != null)
                {


                    DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    Int64 dataTime = (Int64)(DateTime.Now - dateTimeStart).TotalMilliseconds;


                    StringBuilder sb = new StringBuilder();
                    sb.Append("{");
                    // bussinessId is the entry date as yyyyMMdd, parkingId left-padded with zeros
                    // to 13 characters, a V and the record Id; parkingId 123 becomes
                    // 0000000000123. The Id still follows a V, as in the form UploadOutPayRecord
                    // sends.
                    sb.Append("\"bussinessId\":\"" + inModel.InTime.Value.ToString("yyyyMMdd") + parkingId.PadLeft(13, '0') + "V" + inModel.Id + "\",");
                    // orderId is the padded parkingId, the entry time as HHmmssff and the PId, so
                    // it depends only on the record and not on when the query runs.
                    sb.Append("\"orderId\":\"" + parkingId.PadLeft(13, '0') + inModel.InTime.Value.ToString("HHmmssff") + inModel.PId + "\",");
                    sb.Append("\"dataTime\":" + dataTime.ToString());
                    sb.Append("}");
                    string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());


                    string result = string.Empty;

                    string url = string.Format(requestUrl + "/service/parkinglot/query/payresult/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);

                    MyLog.WriteLog.WriteLogMessage("支付信息查询请求:" + url + "_" + sb.ToString());


                    result = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 10000);
                    MyLog.WriteLog.WriteLogMessage("支付信息查询返回:" + result);


                    CallBackResult<MobilePayResult> callResult = JsonModel.DeserializeToModel<CallBackResult<MobilePayResult>>(result);

                    if (callResult.code == 0)
                    {
                        // PayCallBack records the payment only when the result's payStatus is 1.
                        PayCallBack(callResult.data);
                    }

                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "QueryPayResult_支付结果查询", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            }
        }


        #endregion


        #region 支付账单下载

        /// <summary>
        /// 支付账单下载
        /// </summary>
        [HttpGet]
        public object DownloadPayResult(string appKey, string requestUrl, string parkingId, string appId, DateTime datetime)
        {
            // Downloads the platform's payment bill for the given date and returns the raw reply
            // in data; a failed post or parse is logged and still answers apiCode 200.
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

                // datetime arrives already parsed by model binding, so no Convert call is needed,
                // unlike the string dates of the other downloads.
                Int64 payDate = (Int64)(datetime - dateTimeStart).TotalMilliseconds;
                Int64 dataTime = (Int64)(DateTime.Now - dateTimeStart).TotalMilliseconds;

                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append("\"payDate\":" + payDate.ToString() + ",");
                sb.Append("\"dataTime\":" + dataTime.ToString());
                sb.Append("}");
                string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parkinglot/download/payresults/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);
                MyLog.WriteLog.WriteLogMessage("支付账单信息下载请求:" + url + "_" + sb.ToString());
                try
                {
                    result = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 10000);
                    MyLog.WriteLog.WriteLogMessage("支付账单信息下载:" + result);

                    CallBackResult<List<PayReconciliation>> callResult = JsonModel.DeserializeToModel<CallBackResult<List<PayReconciliation>>>(result);

                    if (callResult.code == 0)
                    {
                        List<PayReconciliation> list = callResult.data;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Write(Level.Error, "DownloadPayResult_支付账单下载", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                }
                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = result });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "DownloadPayResult_支付账单下载", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion


        #region 发票数据下载

        /// <summary>
        /// 发票数据下载
        /// </summary>
        [HttpGet]
        public object DownloadInvoice(string appKey, string requestUrl, string parkingId, string appId, string InvoiceTime)
        {
            // Downloads invoice data for InvoiceTime, sent as epoch milliseconds under billDate
            // with the current dataTime, and returns the raw reply in data; a failed post or parse
            // is logged and still answers apiCode 200.
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));

                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));


                Int64 dataTime = (Int64)(DateTime.Now - dateTimeStart).TotalMilliseconds;
                // InvoiceTime must parse with Convert.ToDateTime; a bad value throws before any
                // post and yields apiCode 500.
                Int64 billTime = (Int64)(Convert.ToDateTime(InvoiceTime) - dateTimeStart).TotalMilliseconds;

                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append("\"billDate\":" + billTime.ToString() + ",");
                sb.Append("\"dataTime\":" + dataTime.ToString());
                sb.Append("}");
                string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parkinglot/download/billinfos/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);
                MyLog.WriteLog.WriteLogMessage("发票数据下载请求:" + url + "_" + sb.ToString());
                try
                {
                    result = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 10000);
                   
                    CallBackResult<List<Billinfos>> callResult = JsonModel.DeserializeToModel<CallBackResult<List<Billinfos>>>(result);

                    if (callResult.code == 0)
                    {
                        List<Billinfos> list = new List<Billinfos>();

                        list = callResult.data;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Write(Level.Error, "DownloadInvoice_发票数据下载", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                }
                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = result });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "DownloadInvoice_发票数据下载", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion


        #region 批量下载错峰信息

        /// <summary>
        /// 批量下载错峰信息
        /// </summary>
        [HttpGet]
        public object DownloadStagger(string appKey, string requestUrl, string parkingId, string appId, string reservesDate)
        {
            // Downloads off-peak sign-ups for reservesDate and mirrors them into DownloadRecord
            // rows of RecordType 1, matched by the platform's signId and the plate. signStatus 1
            // updates a matching row in State 1 or else inserts a new row; any other status
            // switches a matching row still at PlatformState 1 to PlatformState 2. Answers apiCode
            // 200 even when the platform returns a non-zero code.
            try
            {

                string nonce = Guid.NewGuid().ToString().Replace("-", "");

                TimeSpan ts = DateTime.Now.Subtract(Convert.ToDateTime("1970-01-01 00:00:00"));
                int curTime = ts.Days * 60 * 60 * 24 + ts.Hours * 60 * 60 + ts.Minutes * 60 + Convert.ToInt32(ts.Seconds);
                string curtime = curTime.ToString();
                string CheckSum = JsonModel.Sha1Sign((appKey + nonce + curtime), Encoding.GetEncoding("utf-8"));


                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

                Int64 reservesTiem = (Int64)(Convert.ToDateTime(reservesDate) - dateTimeStart).TotalMilliseconds;

                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                // The date goes out under the name queryDate, as epoch milliseconds.
                sb.Append("\"queryDate\":" + reservesTiem.ToString());
                sb.Append("}");
                string sign = Encrypt.MD5Encrypt(Encoding.GetEncoding("utf-8"), appKey + "|" + sb.ToString());

                string result = string.Empty;

                string url = string.Format(requestUrl + "/service/parkinglot/download/stagger/" + parkingId + "?appId={0}&nonce={1}&curTime={2}&checkSum={3}", appId, nonce, curtime, CheckSum);
                MyLog.WriteLog.WriteLogMessage("错峰信息请求:" + url + "_" + sb.ToString());


                // No inner try surrounds this post, so a failure goes straight to the outer catch
                // and apiCode 500.
                result = RequestPost.PostDataToUrl(sb.ToString(), url, sign, 10000);
                MyLog.WriteLog.WriteLogMessage("错峰信息下载:" + result);
                CallBackResult<List<StaggerInfo>> callResult = JsonModel.DeserializeToModel<CallBackResult<List<StaggerInfo>>>(result);

                if (callResult.code == 0)
                {
                    List<StaggerInfo> resultList = callResult.data;

                    if (resultList.Count > 0)
                    {

                        DownloadRecordLogic p_Car = new DownloadRecordLogic();


                        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));


                        foreach (StaggerInfo model in resultList)
                        {
                            DateTime timeFrom = DateTime.Now;
                            DateTime timeTo = DateTime.Now;
                            // staggerDayFrom and staggerDayTo are epoch milliseconds; the string
                            // round trip drops the fractional second.
                            timeFrom = Convert.ToDateTime(startTime.AddMilliseconds(Convert.ToDouble(model.staggerDayFrom)).ToString());
                            timeTo = Convert.ToDateTime(startTime.AddMilliseconds(Convert.ToDouble(model.staggerDayTo)).ToString());


                            // signId has each single quote doubled before it sits inside the
                            // quoted filter; a null signId leaves nothing between the quotes.
                            List<DownloadRecord> isnewFix = p_Car.GetList(string.Format(" PlatformId='{0}' and RecordType=1", model.signId?.Replace("'", "''")));

                            DownloadRecord fixModel = new DownloadRecord();

                            if (isnewFix.Count > 0)
                            {
                                foreach (DownloadRecord param in isnewFix)
                                {
                                    // Among rows with this signId, the first one with the same
                                    // plate wins.
                                    if (param.PlateId == model.plateId)
                                    {
                                        fixModel = param;
                                        break;
                                    }
                                }
                            }

                            if (model.signStatus == 1)
                            {
                                // An update needs both a match and State 1; a matched row in any
                                // other State leads to a fresh insert instead.
                                if (fixModel.Id != null && fixModel.State == 1)
                                {
                                    fixModel.TimeFrom = timeFrom;
                                    fixModel.TimeTo = timeTo;
                                    fixModel.PlateId = model.plateId;
                                    fixModel.PlatformState = 1;
                                    fixModel.State = 1;
                                    fixModel.UpateTime = DateTime.Now;
                                    p_Car.Update(fixModel);
                                }
                                else
                                {
                                    DownloadRecord param = new DownloadRecord();
                                    param.Id = Guid.NewGuid().ToString().Replace("-", "");

                                    param.RecordType = 1;
                                    param.PlatformId = model.signId;
                                    param.PlateId = model.plateId;
                                    param.ProductId = model.productId;
                                    // staggerCode is stored in ProductInfo and vehicleType in
                                    // CarType.
                                    param.ProductInfo = model.staggerCode;
                                    param.PlatformState = 1;
                                    param.State = 1;
                                    param.TimeFrom = timeFrom;
                                    param.TimeTo = timeTo;
                                    param.CreateTime = DateTime.Now;
                                    param.Remark = string.Empty;
                                    param.CarType = model.vehicleType;
                                    p_Car.Insert(param);
                                }
                            }
                            else
                            {
                                if (fixModel.Id != null)
                                {
                                    // Only rows still at PlatformState 1 are switched to 2; rows
                                    // already at 2 are left alone, so repeating the download
                                    // changes nothing for them.
                                    if (fixModel.PlatformState == 1)
                                    {
                                        fixModel.TimeFrom = timeFrom;
                                        fixModel.TimeTo = timeTo;
                                        fixModel.PlateId = model.plateId;
                                        fixModel.PlatformState = 2;
                                        fixModel.State = 1;
                                        fixModel.UpateTime = DateTime.Now;
                                        p_Car.Update(fixModel);
                                    }

                                }
                            }
                        }

                    }
                }

                return ApiResponseHelper.ToJson(new { apiCode = "200", msg = "success", data = "下载成功" });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "DownloadStagger_错峰信息请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                //写入日志
                return ApiResponseHelper.ToJson(new { apiCode = "500", msg = "faile" });
            }
        }


        #endregion


        #region 查询计费信息

        /// <summary>
        /// 查询计费信息
        /// </summary>
        /// <param name="request">请求参数</param>
        [HttpPost]
        public object GetCalculateCharge([FromBody] HCalculateRequest request)
        {
            // Answers the platform's charge query for a plate still parked: computes the fee up to
            // now, subtracts earlier payments once the last payment is older than CentralTime
            // minutes, and returns the quote with its validity time. Code 0 carries the quote, 202
            // means no parked record was found, 500 means an exception.
            CallBackResult<CalculateChargeInfo> callResult = new CallBackResult<CalculateChargeInfo>();
            CalculateChargeInfo model = new CalculateChargeInfo();
            try
            {

                LogHelper.WriteLog("路政查询计费:" + JsonModel.Serialize<HCalculateRequest>(request));

                InOutRecordLogic inLog = new InOutRecordLogic();
                InOutRecord inModel = new InOutRecord();

                if (request != null && request.plateId != string.Empty)
                {
                    inModel = inLog.GetInRecord(request.plateId);
                    if (inModel != null)
                    {
                        // A record counts only while its State is 1; any other state leads to the
                        // code 202 answer.
                        if (inModel.State != 1)
                        {
                            inModel = null;
                        }
                    }
                }

                if (inModel != null)
                {
                    // CentralTime is read from the settings file and compared with elapsed minutes
                    // below; int.Parse throws if the setting is not a whole number.
                    int CentralTime = int.Parse(SettingHelper.GetXmlFileNodeValue("CentralTime"));
                    // OutTime is set to now and OutPlate copied from InPlate on the loaded record,
                    // so the charge runs up to the moment of the query.
                    inModel.OutTime = System.DateTime.Now;
                    inModel.OutPlate = inModel.InPlate;

                    double payMoney = 0;

                    double FreeCost = 0;
                    int SalesType = 1;
                    string DiscType = "0";

                    ParkingRecordBll parking = new ParkingRecordBll();

                    ParkingCarLogic car_Log = new ParkingCarLogic();

                    // A BusinessType 7 fixed car is the kind DownloadReserves creates from
                    // platform reservations; for such a car the fee is skipped for stays up to 60
                    // minutes and reduced by VouchersMoney beyond that.
                    ParkingFixCar fixModel = car_Log.GetFixCar(request.plateId, inModel.InTime.Value);
                    //固定车订单应用凭证优惠券
                    if (fixModel != null)
                    {
                        if (fixModel.Id != null && fixModel.BusinessType == 7)
                        {
                            // Minutes parked are built from the span's days, hours and minutes,
                            // seconds ignored: 1 h 0 min 59 s counts as 60 and stays free, 1 h 1
                            // min counts as 61. In the free case CalculateCharge is not called and
                            // payMoney stays 0.
                            if (DateTime.Now.Subtract(inModel.InTime.Value).Days*24*60+ DateTime.Now.Subtract(inModel.InTime.Value).Hours*60+ DateTime.Now.Subtract(inModel.InTime.Value).Minutes <= 60)
                            {
                               
                            }
                            else
                            {
                                double coupon = Convert.ToDouble(SettingHelper.GetXmlFileNodeValue("VouchersMoney"));

                                parking.CalculateCharge(inModel, ref payMoney, ref SalesType, ref DiscType, ref FreeCost);
                                // Example: a computed charge of 25 with VouchersMoney 10 leaves
                                // 15.
                                payMoney = payMoney - coupon;
                            }
                        }
                        else
                        {
                            parking.CalculateCharge(inModel, ref payMoney, ref SalesType, ref DiscType, ref FreeCost);
                        }
                    }
                    else
                    {
                        parking.CalculateCharge(inModel, ref payMoney, ref SalesType, ref DiscType, ref FreeCost);
                    }
                    
                    model.parkingId = request.parkingId;
                    model.plateId = request.plateId;
                    // businessId uses the same HHmmss, V, Id form as UploadOutPayRecord, so
                    // PayCallBack can recover the Id when the platform reports a payment.
                    model.businessId = inModel.InTime.Value.ToString("HHmmss") + "V" + inModel.Id;
                    model.orderId = DateTime.Now.ToString("yyyyMMddHHmmssff") + inModel.PId;
                    model.vehicleType = 1;

                    DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    Int64 arrivedTime = (Int64)(Convert.ToDateTime(inModel.InTime) - dateTimeStart).TotalMilliseconds;

                    model.arrivedTime = arrivedTime;
                    model.totalMoney = payMoney * 100;
                    model.reduceMoney = 0;
                    model.reduceTime = 0;
                    model.reduceCode = "";


                    DateTime endtime = Convert.ToDateTime(inModel.OutTime);

                    // Sum of earlier mobile, free, electronic and cash amounts; when it is zero
                    // the whole charge is due.
                    if((inModel.MobileCost + inModel.FreeCost + inModel.ElectronicCost + inModel.CashCost > 0))
                    {
                        // A null PayTimes is treated as 1970, which makes the elapsed minutes very
                        // large, so the subtracting branch is taken.
                        if(System.DateTime.Now.Subtract(new DateTime(inModel.PayTimes?.Ticks ?? new DateTime(1970,1,1).Ticks)).TotalMinutes > CentralTime)
                        {
                            // Example: charge 20, paid 15, last payment 30 minutes ago,
                            // CentralTime 15: 30 > 15 and 15 < 20, so dueMoney = (20 - 15) * 100 =
                            // 500 with a two-minute quote. Paid 20 or more gives dueMoney 0 and a
                            // quote ending now.
                            if(inModel.MobileCost + inModel.FreeCost + inModel.ElectronicCost + inModel.CashCost >= payMoney)
                            {
                                model.dueMoney = 0;
                                endtime =DateTime.Now;
                            }
                            else
                            {
                                model.dueMoney = (payMoney - (inModel.MobileCost.Value + inModel.FreeCost.Value + inModel.ElectronicCost.Value + inModel.CashCost.Value))*100;
                                endtime = Convert.ToDateTime(inModel.OutTime).AddMinutes(2);
                            }
                        }
                        else
                        {
                            // Within CentralTime minutes of the last payment the earlier payments
                            // are not subtracted and the full charge is due.
                            model.dueMoney = payMoney * 100;
                            endtime = Convert.ToDateTime(inModel.OutTime).AddMinutes(2);
                        }
                    }
                    else
                    {
                        model.dueMoney = payMoney * 100;
                        endtime = Convert.ToDateTime(inModel.OutTime).AddMinutes(2);
                    }
                    
                    // validityQuoteTime is endtime in epoch milliseconds: now when earlier
                    // payments already cover the charge, otherwise OutTime, which was set to now,
                    // plus two minutes.
                    Int64 validityQuoteTime = (Int64)(endtime - dateTimeStart).TotalMilliseconds;



                    model.validityQuoteTime = validityQuoteTime;
                    model.remark = "";
                    model.dataTime = (Int64)(DateTime.Now - dateTimeStart).TotalMilliseconds;

                    callResult.code = 0;
                    callResult.message = "success";
                    callResult.data = model;
                }
                else
                {
                    callResult.code = 202;
                    callResult.message = "未找到相关的记录";
                }


                LogHelper.WriteLog("返回结果:" + JsonModel.Serialize(callResult));

                return ApiResponseHelper.ToJson(callResult);

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "GetCalculateCharge_计费信息查询", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                callResult.code = 500;
                callResult.message = "失败";
                return ApiResponseHelper.ToJson(callResult);
            }

        }


        #endregion


        #region 发票信息查询

        /// <summary>
        /// 发票信息查询
        /// </summary>
        /// <param name="request">请求参数</param>
        [HttpPost]
        public object QueryInvoice([FromBody] InvoiceRequest request)
        {

            // Lists the plate's payments of OType 3 with PayType 12, 13 or 99, the values
            // PayCallBack passes on for platform payments, and returns them as invoice entries
            // with code 0, or an empty list when none match. The plate's single quotes are doubled
            // before it enters the filter. No try block surrounds this work, so a failure is left
            // to the framework.
            CallBackResult<List<InvoiceInfo>> callResult = new CallBackResult<List<InvoiceInfo>>();
            List<PayRecord> list = new ChargeRecordLogic().GetPayRecordList(" PlateNo='" + request.plateId?.Replace("'", "''") + "' and OType=3 and PayType in(12,13,99)");
            List<InvoiceInfo> modelList = new List<InvoiceInfo>();

            if (list.Count > 0)
            {

                DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

                foreach (PayRecord param in list)
                {
                    InvoiceInfo model = new InvoiceInfo();
                    // businessId here uses the current time, not a stored one, followed by a V and
                    // the payment record Id.
                    model.businessId = DateTime.Now.ToString("HHmmss") + "V" + param.Id;
                    model.orderId = param.OrderNum;
                    // PayAmount is scaled by 100, like every amount sent to the platform.
                    model.paidMoney = Convert.ToDouble(param.PayAmount) * 100;
                    int payType = 99;
                    // Two PayName texts map to platform payType 3 and 1; every other name becomes
                    // 99.
                    if (param.PayName == "路政微信")
                    {
                        payType = 3;
                    }
                    else if (param.PayName == "路政支付宝")
                    {
                        payType = 1;
                    }
                    model.payType = payType;
                    // PayTime goes out as epoch milliseconds.
                    Int64 payTime = (Int64)(Convert.ToDateTime(param.PayTime) - dateTimeStart).TotalMilliseconds;
                    model.payTime = payTime;

                    modelList.Add(model);
                }
            }

            callResult.code = 0;
            callResult.message = "success";
            callResult.data = modelList;

            return ApiResponseHelper.ToJson(callResult);
        }


        #endregion


        #region 查询车辆位置信息

        /// <summary>
        /// 查询车辆位置信息
        /// </summary>
        /// <param name="request">请求参数</param>
        [HttpPost]
        public object LocationQuery([FromBody] LocationRequset request)
        {
            // The answer comes from QueryLocation, which reports code 202 with a message and no
            // data.
            return ApiResponseHelper.ToJson(QueryLocation(request.plateId));
        }


        #endregion


        #region H5手机支付结果上传

        /// <summary>
        /// H5手机支付结果上传
        /// </summary>
        /// <param name="request">请求参数</param>
        [HttpPost]
        public object MobilePayResult([FromBody] MobilePayResult request)
        {
            // Receives a payment notice from the platform and answers code 0 only when PayCallBack
            // returns "200"; an unpaid status, another operation result or an exception inside
            // PayCallBack all give 202.
            CallBackResult<string> callResult = new CallBackResult<string>();


            if (PayCallBack(request) == "200")
            {
                callResult.code = 0;
                callResult.message = "success";
            }
            else
            {
                callResult.code = 202;
                callResult.message = "失败";
            }

            return ApiResponseHelper.ToJson(callResult);
        }


        #endregion


        /*
         自适应支付结果处理
         */

        #region 返回自适应支付状态

        /// <summary>
        /// 返回自适应支付状态
        /// </summary>
        private string PayCallBack(MobilePayResult mode)
        {
            // Applies a platform payment to the local record through
            // CloudInterfaceController.MobilePayOperate and returns that call's result as text.
            // Returns an empty string when payStatus is not 1 or when anything throws, for example
            // on a null businessId.
            LogHelper.WriteLog("路政支付结果:" + JsonModel.Serialize<MobilePayResult>(mode));
            string status = "";

            try
            {
                // The record Id is the text after the first V of businessId, so 083015Vabc gives
                // abc. Without any V, IndexOf returns -1 and Substring(0) keeps the whole
                // businessId.
                int n = mode.businessId.IndexOf('V');
                string id = mode.businessId.Substring((n + 1));
                if (mode.payStatus == 1)
                {
                    CloudInterfaceController Interface = new CloudInterfaceController();

                    DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));


                    // payTime is epoch milliseconds; it is passed on as local time in
                    // yyyyMMddHHmmss form.
                    string paytime = dateTimeStart.AddMilliseconds(Convert.ToDouble(mode.payTime)).ToString("yyyyMMddHHmmss");
                    // Platform payType 2 maps to local 13, 3 to 12, anything else to 99, the same
                    // set QueryInvoice filters on.
                    int PayType = 99;
                    if (mode.payType == 2)
                    {
                        PayType = 13;
                    }
                    else if (mode.payType == 3)
                    {
                        PayType = 12;
                    }

                    // payMoney is divided by 100, the inverse of the times-100 scaling used on
                    // every amount sent to the platform; the operation's result is turned into the
                    // returned status text.
                    status = Interface.MobilePayOperate(mode.plateId, id, PayType.ToString(), (mode.payMoney/100).ToString(), paytime, mode.orderId, "H5支付").ToString();
                   
                }


            }
            catch (Exception ex)
            {
                // An exception leaves status empty, which MobilePayResult answers with 202.
                LogHelper.Write(Level.Error, "PayCallBack_支付结果", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            }

            return status;

        }



        #endregion



        #region 查询车辆位置信息

        /// <summary>
        /// 查询车辆位置信息
        /// </summary>
        private CallBackResult<LocationInfo> QueryLocation(string plate)
        {
            CallBackResult<LocationInfo> callResult = new CallBackResult<LocationInfo>();

            // Code 202 and a fixed message are set up front and returned as they are; the plate is
            // not consulted and data stays unset.
            callResult.code = 202;
            callResult.message = "無法查询车辆相关位置信息";




            return callResult;
        }


        #endregion

    }
}
