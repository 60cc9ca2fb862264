/*
 * Answers calls from the cloud platform against the local parking data, and pushes local records
 * up to the cloud. The inbound pushes (fee quotes, mobile payments, coupons, point redemptions,
 * no-plate QR scans) share one pattern: an action reads its payload or query values, a worker
 * method reports a string status code such as "200", "201" or "202", and the action maps that code
 * to a JSON reply of Code and Message. The mobile-payment, coupon and point-redemption workers
 * refuse an order number already stored as a ChargeRecord, update the in/out record and save a new
 * ChargeRecord. The mobile-payment and point-redemption workers also send an underscore-separated
 * lane message to ServerIP on port 8830 when the car is already waiting at an exit. The upload
 * actions read rows still flagged for upload, post each one to CloudUrl, and clear the flag only
 * for accepted reply codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using Renvavex.Bll.Cloud;
using Renvavex.Bll.Device;
using Renvavex.Bll.PRecord;
using Renvavex.Entity.FCar;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PCharge;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Define;
using Renvavex.Logic.FCar;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PCharge;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Security;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet;
using Renvavex.WebUI.Areas.LocalInterface.Models.Clound;
using Renvavex.WebUI.Filters;
using Renvavex.Logic.Sys;
using Renvavex.Entity.Sys;
using Renvavex.WebUI.WebUtil;
using Renvavex.Utility.MyLog;
using Renvavex.WebUI.Areas.PConfig.Models;
using System.Data;
using Renvavex.Generic.Enum;
using static Renvavex.Logic.Pbusiness.CouponConfigLogic;
using System.Net.Http.Headers;
using Renvavex.CMS;
using Renvavex.Entity.CMS;
using Renvavex.Generic.Enum.CMS;
using Log = Renvavex.Utility.Log;
using MyLog = Renvavex.Utility.MyLog;
using ResponseModels = Renvavex.Utility.ResponseModels;
using JsonXml = Renvavex.Utility.JsonXml;
using PayType = Renvavex.Generic.Enum.PayType;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// 所有雲端調用本系统接口信息
    /// </summary>
    public class CloudInterfaceController : ApiController
    {
        #region 公共参数
        /// <summary>
        /// 停车场編號(雲端上傳記錄時使用)
        /// </summary>
        public string ParkId = SettingHelper.GetXmlFileNodeValue("CloudParkId");
        /// <summary>
        /// 雲端的連接Url
        /// </summary>
        public string CloudUrl = SettingHelper.GetXmlFileNodeValue("CloudInterface");
        /// <summary>
        /// API连接Url
        /// </summary>
        public string ApiServer = SettingHelper.GetXmlFileNodeValue("ApiServer");
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string ServerIP = SettingHelper.GetXmlFileNodeValue("ServerIP");
        /// <summary>
        /// 自动代付费类型
        /// </summary>
        public string InductiveType = SettingHelper.GetXmlFileNodeValue("InductivePay");
        /// <summary>
        /// 双向代缴费编码
        /// </summary>
        public string TWPayCode = SettingHelper.GetXmlFileNodeValue("HighwaysId");
        /// <summary>
        /// 第三方停车场编码
        /// </summary>
        public string CMJParkingCode = SettingHelper.GetXmlFileNodeValue("CMJParkingCode");
        #endregion
        BarrierExecutor _barrierExecutor;
        /// <summary>
        /// Shared instance that AddFixCar uses to find the plate's existing in-lot record before it
        /// generates a new entrance record. The other actions create their own InOutRecordLogic
        /// locally.
        /// </summary>
        InOutRecordLogic _inOutRecordLogic = new InOutRecordLogic();
        /// <summary>
        /// 计费请求
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [Filters.RequsetValid]
        public object CloudCalculateCost([FromBody]CloundEncryptionRequest<CalculateRequest> request)
        {
            // The payload sits in Parame of the wrapper type, and the RequsetValid filter on this
            // action runs before the body executes. Only plateNo and recordId are read from it.
            var req = request.Parame;

            string message;
            string plateNo = req.plateNo; string recordId = req.recordId;
            // CalculateCostOperate sets the out code: "200" with a result, "202" when no open
            // record matches, "500" when an exception was caught. The code is tested together with
            // the result because after an exception the returned object can still be a partly
            // filled instance.
            ChargeCalculate mode = CalculateCostOperate(plateNo, recordId, out message);
            if (message == "200" && mode != null)
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success", Data = mode });
            }
            else if (message == "202")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 202, Message = "沒有查詢到對應的停車資訊" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 500, Message = "failed" });
            }
        }

        /// <summary>
        /// 計算准出費用(測試使用)
        /// </summary>
        /// <param name="plateNo"></param>
        /// <param name="recordId"></param>
        /// <returns></returns>
        [HttpGet]
        public object CalculateCost(string plateNo, string recordId)
        {
            // Same lookup and code-to-reply mapping as CloudCalculateCost. Here the two
            // identifiers arrive as query parameters and no request filter is applied, so the
            // action can be called directly.
            string message;
            ChargeCalculate mode = CalculateCostOperate(plateNo, recordId, out message);
            if (message == "200" && mode != null)
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success", Data = mode });
            }
            else if (message == "202")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 202, Message = "沒有查詢到對應的停車資訊" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 500, Message = "failed" });
            }
        }
        /// <summary>
        /// 计算费用
        /// </summary>
        /// <param name="plateNo"></param>
        /// <param name="recordId"></param>
        /// <returns></returns>
        private ChargeCalculate CalculateCostOperate(string plateNo, string recordId, out string code)
        {
            // Builds the fee quote for one vehicle that has not left. A recordId is preferred over
            // plateNo, and the chosen record must have State 1 (the value the upload queries pair
            // with vehicles not yet out). The record's exit fields are set in memory,
            // ParkingRecordBll prices the stay, and the result reports the total, what was paid,
            // the discount and what is still payable. NoPlateInOutOperate and GetOutPayRecord call
            // this method too and rely on the same code values.
            LogHelper.WriteLog(plateNo + ",计费请求......" + recordId);
            ChargeCalculate mode = null;
            try
            {
                InOutRecordLogic ilogc = new InOutRecordLogic();
                //開始搜尋記錄映射到mode裡面
                InOutRecord ioRecord = new InOutRecord();


                // A recordId counts as absent when it is null, empty, or exactly the two-character
                // text of two double quotes. A record found by id whose State is not 1 is treated
                // as not found.
                if (recordId != string.Empty && recordId != null && recordId != "\"\"")
                {
                    ioRecord = ilogc.GetCardlessIdRecord(recordId);
                    if (!(ioRecord != null && ioRecord.State == 1))
                        ioRecord = null;
                }
                else if (plateNo != string.Empty && ioRecord.Id == null && plateNo != null && plateNo != "\"\"")
                {
                    // Reached only when no usable recordId was given. The record is taken from the
                    // plate's in-lot record and, as with the id lookup, is accepted only with
                    // State 1 and a non-null Id.
                    ioRecord = ilogc.GetInRecord(plateNo);
                    if (!(ioRecord != null && ioRecord.Id != null && ioRecord.State == 1))
                        ioRecord = null;
                }

                // A failed lookup has left ioRecord null at this point, so the method ends with
                // code "202" and a null result.
                if (ioRecord != null && ioRecord.Id != null)
                {
                    ParkingRecordBll bll = new ParkingRecordBll();
                    mode = new ChargeCalculate();
                    // Both settings go through int.Parse, so a missing or non-numeric value throws
                    // and the method returns code "500". CentralTime is a number of minutes: after
                    // PayTimes, payable is reported as 0 for that long, and the same value is
                    // returned as facilityDuration.
                    int CentralTime = int.Parse(SettingHelper.GetXmlFileNodeValue("CentralTime"));
                    // MobileFixRules selects the CalculateCharge overload below. A value of 1 uses
                    // the five-argument form; any other value uses the form with the extra
                    // argument 3. VouchersPayOperate and IntegralPayOperate make the same choice.
                    int MobileFixRules = int.Parse(SettingHelper.GetXmlFileNodeValue("MobileFixRules"));
                    // CalculateCharge receives the record as if the car were leaving: the exit
                    // plate copies the entry plate, and the exit time is set just below.
                    ioRecord.OutPlate = ioRecord.InPlate;
                    // A recorded ChargingTime fixes the quote at that moment. Without one, the
                    // stay is priced up to the current time.
                    if (!(ioRecord.ChargingTime.HasValue && ioRecord.ChargingTime.ToString() != ""))
                    {
                        ioRecord.OutTime = DateTime.Now;
                    }
                    else
                    {
                        ioRecord.OutTime = ioRecord.ChargingTime;
                    }
                    double total = 0;
                    double CashCost = 0;
                    double discount = 0;
                    int chargeType = 1;
                    string service = "0";
                    int imDelayPay = 1;
                    string paytime = string.Empty;
                    // A car standing at an exit lane has OutNum set and non-zero. If a pay record
                    // for that lane was created within the last 4 minutes, its Payment caps the
                    // total and its CreateTime becomes calculateTime. Example: a pay record
                    // created 3 minutes ago with Payment 80 sets CashCost to 80 and imDelayPay to
                    // 2; one created 5 minutes ago is ignored.
                    if (ioRecord.OutNum != null && ioRecord.OutNum != 0)
                    {
                        OutPayRecordLogic pcrdLogic = new OutPayRecordLogic();
                        Renvavex.Entity.PRecord.OutPayRecord payOutRecord = pcrdLogic.GetOutPayRecord(ioRecord.Id, ioRecord.OutNum.Value);
                        if (payOutRecord != null)
                        {
                            if (payOutRecord.CreateTime >= DateTime.Now.AddMinutes(-4))
                            {
                                CashCost = payOutRecord.Payment.Value;
                                paytime = payOutRecord.CreateTime.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                                imDelayPay = 2;
                            }
                        }
                    }

                    // total, chargeType, service and discount come back through the ref arguments;
                    // the starting values here are only the values passed in.
                    if (MobileFixRules == 1)
                    {
                        bll.CalculateCharge(ioRecord, ref total, ref chargeType, ref service, ref discount);
                    }
                    else
                    {
                        bll.CalculateCharge(ioRecord, ref total, ref chargeType, ref service, 3, ref discount);
                    }
                    // When the record has both a TemporaryCost and ElectronicHours, TemporaryCost
                    // is subtracted from the discount that CalculateCharge returned. Example:
                    // discount 30 and TemporaryCost 10 leave a discount of 20.
                    if (ioRecord.TemporaryCost != 0 && ioRecord.ElectronicHours != 0)
                    {
                        discount = discount - ioRecord.TemporaryCost.Value;
                    }
                    // The amount on a recent exit pay record is an upper bound for the total.
                    // Example: total 120 with CashCost 100 becomes 100, while total 90 with
                    // CashCost 100 stays 90. A CashCost of 0 means no recent pay record, so there
                    // is no cap.
                    if (total > CashCost && CashCost != 0)
                    {
                        total = CashCost;
                    }

                    //计算时长
                    TimeSpan ts = DateTime.Now.Subtract(ioRecord.InTime.Value);
                    //入场时长
                    int iday = ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes;
                    // Duration in whole minutes from entry to now, rounded up when more than 2
                    // seconds of the next minute have passed. Example: 1 h 5 min 3 s gives 65 + 1
                    // = 66, while 1 h 5 min 2 s gives 65. It is measured to now even when OutTime
                    // came from ChargingTime.
                    if (ts.Seconds > 2) iday = iday + 1;

                    mode.inTime = ioRecord.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');

                    mode.recordId = ioRecord.Id;

                    // The quote time is the recent pay record's creation time when that record
                    // applied; otherwise it is the exit time set above.
                    if (imDelayPay == 2)
                    {
                        mode.calculateTime = paytime;
                    }
                    else
                    {
                        mode.calculateTime = ioRecord.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                    }
                    mode.amount = total;
                    mode.serviceDuration = iday;//停车时长
                    mode.facilityDuration = CentralTime;//设施停车时长
                    // The discount returned to the caller is the record's stored ElectronicCost
                    // plus the discount from CalculateCharge. paid, just below, counts only mobile
                    // and cash payments.
                    mode.discount = ioRecord.ElectronicCost + discount;
                    mode.paid = ioRecord.MobileCost + ioRecord.CashCost;

                    mode.plateNo = ioRecord.InPlate;

                    // Rules for payable: a zero total owes nothing, and with no payments and no
                    // PayTimes the whole total is owed. Otherwise paid adds mobile, cash, free and
                    // electronic amounts plus the discount, and payable is the remainder unless
                    // paid covers the total or the grace window after PayTimes is still open.
                    // Example: total 100, mobile 30, electronic 10 and discount 5 give paid 45 and
                    // payable 55.
                    if (total != 0)
                    {
                        // The .Value reads require all four cost fields to be populated on the
                        // record. An unset field throws here, and the quote ends with code "500".
                        double paid = ioRecord.MobileCost.Value + ioRecord.CashCost.Value + ioRecord.FreeCost.Value + ioRecord.ElectronicCost.Value + discount;
                        if (paid != 0 || ioRecord.PayTimes != null)
                        {
                            if (paid >= total)
                            {
                                mode.payable = 0;
                            }
                            else
                            {
                                if (ioRecord.PayTimes != null)
                                {//简单处理当前时间在支付时间之后都允许查询
                                    // The grace window runs from PayTimes for CentralTime minutes.
                                    // Example: PayTimes 10:00 with CentralTime 15 reports payable
                                    // 0 until 10:15, even if paid is below the total; after that
                                    // the remainder is reported.
                                    if (Convert.ToDateTime(ioRecord.PayTimes).AddMinutes(CentralTime) >= DateTime.Now)
                                    {
                                        mode.payable = 0;
                                    }
                                    else
                                    {
                                        mode.payable = total - paid;
                                    }
                                }
                                else
                                {
                                    mode.payable = total - paid;
                                }

                            }
                        }
                        else
                        {
                            mode.payable = total;
                        }
                    }
                    else
                    {
                        mode.payable = 0;
                    }
                    LogHelper.WriteLog("查询结果:" + JsonXml.JsonModel.Serialize(mode));
                    code = "200";
                }
                else
                {
                    code = "202";
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged with its stack trace and becomes code "500". mode may
                // already be non-null here, which is why callers test the code before using the
                // result.
                LogHelper.Write(Log.Level.error, "CalculateCostOperate_云端计算总费用", ex.Message + "_" + ex.StackTrace);
                code = "500";
            }
            return mode;
        }
        /// <summary>
        /// 移动支付推送
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [Filters.RequsetValid]
        public object CloudMobilePay([FromBody]CloundEncryptionRequest<MobilePayRequest> request)
        {
            // The payload fields pass straight to MobilePayOperate. payTime is expected in
            // yyyyMMddHHmmss form, and payable as text that converts to a number.
            var req = request.Parame;

            LogHelper.WriteLog("移动支付推送:" + JsonXml.JsonModel.Serialize(req));

            // MobilePayOperate returns one of these codes, and each becomes the matching JSON
            // reply below: "200" saved; "201" order number already stored; "202" no record for
            // recordId; "203" the save affected no rows; "206" payType has no local pay type;
            // "500" an exception occurred.
            string message = MobilePayOperate(req.plateNo, req.recordId, req.payType, req.payable, req.payTime, req.orderNo, req.payWay);
            if (message == "200")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success" });
            }

            else if (message == "203")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 203, Message = "系統處裡數據失敗" });
            }
            else if (message == "206")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 206, Message = "支付類型錯誤" });
            }
            else if (message == "202")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 202, Message = "没有查詢到對應的停車資訊" });
            }
            else if (message == "201")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 201, Message = "支付訂單重複推送" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 500, Message = "failed" });
            }
        }
        /// <summary>
        /// 移动支付(测试使用)
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object MobilePayCallBack(string plateNo, string recordId, string payType, string payable, string payTime, string orderNo, string payWay)
        {
            // payTime is parsed here only to build the log text. The parse sits outside any try
            // block, so a value not in yyyyMMddHHmmss form throws from this action before
            // MobilePayOperate runs.
            LogHelper.WriteLog("支付推送:" + plateNo + ",支付金額:" + payable + ",支付时间:" + DateTime.ParseExact(payTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString());

            // Same worker and same code mapping as CloudMobilePay, reached with query parameters
            // and without the request filter.
            string message = MobilePayOperate(plateNo, recordId, payType, payable, payTime, orderNo, payWay);

            if (message == "200")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success" });
            }

            else if (message == "203")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 203, Message = "系統處理數據失敗" });
            }
            else if (message == "206")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 206, Message = "支付類型錯誤" });
            }
            else if (message == "202")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 202, Message = "沒有查詢到對應的停車資訊" });
            }
            else if (message == "201")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 201, Message = "支付訂單重複推送" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 500, Message = "failed" });
            }
        }
        /// <summary>
        /// 移动支付
        /// </summary>
        /// <param name="plateNo"></param>
        /// <param name="recordId"></param>
        /// <param name="payType"></param>
        /// <param name="payable"></param>
        /// <returns></returns>
        public string MobilePayOperate(string plateNo, string recordId, string payType, string payable, string payTime, string orderNum, string payWay)
        {
            #region 移动支付
            // Records one mobile payment pushed by the cloud, using the order number as the key
            // against repeats. If a ChargeRecord with that number exists, nothing changes and
            // "201" is returned. Otherwise the record's MobileCost and PayTimes are updated and
            // saved together with a new ChargeRecord. If the car is already waiting at an exit
            // lane with a fresh pay record, the lane client is told about the payment.
            string message = "";

            try
            {

                ChargeRecordLogic pcrdLogic = new ChargeRecordLogic();
                // GetChargeRecord looks up the order number to detect repeats. A second push of
                // the same order ends here with "201", whether or not the first push reached its
                // lane message.
                ChargeRecord chrlg = pcrdLogic.GetChargeRecord(orderNum);
                if (chrlg == null)
                {
                    InOutRecordLogic ilogc = new InOutRecordLogic();
                    InOutRecord mode = new InOutRecord();
                    // Unlike CalculateCostOperate, this fetches the record by id with no State
                    // filter, so a payment for a car that has already left is still booked. State
                    // only changes ChargeRemark below.
                    mode = ilogc.GetOutRecord(recordId);
                    if (mode != null && mode.Id != null)
                    {

                        // GetPayTypeId translates the cloud's payType into the local pay-type id.
                        // A null or empty result refuses the push with "206" before anything is
                        // written.
                        string paytype = SettingHelper.GetPayTypeId(payType);
                        if (paytype != null && paytype != string.Empty)
                        {
                            // The text is parsed as yyyyMMddHHmmss, then converted to the current
                            // culture's default text and back with Convert.ToDateTime. The
                            // PayTimes value that ends up stored is the pushed time, to the
                            // second.
                            DateTime payDate = DateTime.ParseExact(payTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                            payTime = payDate.ToString();
                            // The pushed amount is added to the mobile payments already on the
                            // record. Example: MobileCost 30 with payable "20" gives 50. payable
                            // must convert to a double; otherwise the push returns "500".
                            mode.MobileCost = mode.MobileCost + Convert.ToDouble(payable);
                            mode.PayTimes = Convert.ToDateTime(payTime == "" ? DateTime.Now.ToString() : payTime);
                            chrlg = new ChargeRecord();
                            // Rid is a new GUID written as 32 hex digits without dashes. OrderNum
                            // keeps the cloud order number, so the next push with that number is
                            // caught as a repeat.
                            chrlg.Rid = Guid.NewGuid().ToString().Replace("-", "");
                            chrlg.OrderNum = orderNum;
                            // recordId must be numeric text because LogId is stored as a 64-bit
                            // number. A non-numeric id throws, and the push returns "500".
                            chrlg.LogId = Convert.ToInt64(recordId);
                            chrlg.MembersId = "0";
                            chrlg.PlateNo = mode.InPlate;
                            chrlg.PayAmount = Convert.ToDouble(payable);
                            // OType marks the charge as a mobile payment. PayType is the local id
                            // from GetPayTypeId, parsed as an integer.
                            chrlg.OType = (int)PType.mobilepay;//支持类型
                            chrlg.PayType = int.Parse(paytype);//支付类型
                            chrlg.PayTime = mode.PayTimes;
                            chrlg.ChargeState = 1;
                            chrlg.CreateTime = DateTime.Now;
                            chrlg.CreateName = "系统";
                            chrlg.ORemark = payWay;
                            // State 1 and any other state produce different ChargeRemark texts,
                            // which is how a payment that arrives after exit can be told apart.
                            if (mode.State == 1)
                                chrlg.ChargeRemark = "正常推送收費";
                            else
                                chrlg.ChargeRemark = "已出場再推送";
                            chrlg.TimeNum = 0;
                            chrlg.Num = 0;
                            chrlg.EquipmentNo = "System-Server";
                            // MobilePayOperates saves the record and the charge, and a positive
                            // result counts as success. The lane message below needs all of these:
                            // an exit plate, a non-zero exit lane, State 1, a non-zero Payment,
                            // and a pay record for that lane created within the last 6 minutes.
                            if (pcrdLogic.MobilePayOperates(mode, chrlg, null) > 0)
                            {
                                if (!string.IsNullOrEmpty(mode.OutPlate))
                                {
                                    if (mode.OutNum != null && mode.OutNum != 0)
                                    {
                                        if (mode.State == 1)
                                        {
                                            if (mode.Payment != 0)
                                            {
                                                OutPayRecordLogic pcrdLogic1 = new OutPayRecordLogic();
                                                Renvavex.Entity.PRecord.OutPayRecord payOutRecord = pcrdLogic1.GetOutPayRecord(recordId, mode.OutNum.Value);
                                                if (payOutRecord != null)
                                                {
                                                    if (payOutRecord.CreateTime >= DateTime.Now.AddMinutes(-6))
                                                    {
                                                        // GetChargeIpPort returns comma-separated values for
                                                        // the exit lane. Fields 0 and 1 go into the lane
                                                        // message, and field 2 equal to "1" skips the
                                                        // background UnattendedOperate. With fewer than
                                                        // three fields an index error is thrown and caught,
                                                        // and the result becomes "500" even though the
                                                        // payment was already saved, so a repeat push then
                                                        // gets "201".
                                                        string paykey = SettingHelper.GetChargeIpPort(mode.OutNum.ToString());
                                                        LogHelper.WriteLog(plateNo + ":出口手机移动支付,记录Id:" + recordId + "_" + paykey);
                                                        if (paykey.Split(',')[2].ToString() != "1")
                                                        {
                                                            UnattendedRecord uatd_record = new UnattendedRecord();
                                                            uatd_record.mode = mode;
                                                            uatd_record.Payment = 0;
                                                            uatd_record.ClientName = "System-Server";
                                                            // UnattendedOperate runs on a separate thread so the
                                                            // cloud's push is answered without waiting for it.
                                                            // LoopUnattendedOperate catches everything, because
                                                            // an unhandled exception on a plain thread ends the
                                                            // process.
                                                            System.Threading.Thread thread1 = new System.Threading.Thread(LoopUnattendedOperate);
                                                            object obj = uatd_record;
                                                            thread1.Start(obj);
                                                        }
                                                        ParkingRecordBll bll = new ParkingRecordBll();
                                                        // Lane message fields, joined by underscores, in
                                                        // this order: a fixed prefix, the exit plate, the
                                                        // pushed amount, the record id, the exit lane, the
                                                        // two lane fields from paykey (the second must parse
                                                        // as an integer), and a stamp written with the
                                                        // literal pattern yyyyMMddhhssmmfff.
                                                        string sendMsg = "OUT支付_" + mode.OutPlate + "_" + payable + "_" + mode.Id + "_" + mode.OutNum + "_" + paykey.Split(',')[0].ToString() + "_" + int.Parse(paykey.Split(',')[1].ToString()) + "_" + DateTime.Now.ToString("yyyyMMddhhssmmfff");
                                                        LogHelper.WriteLog(sendMsg);
                                                        bll.SendClintInfo(ServerIP, 8830, sendMsg);
                                                    }
                                                }
                                            }

                                        }
                                    }

                                }
                                // Set only after the save and the optional lane message both
                                // finished without throwing.
                                message = "200";
                            }
                            else
                            {
                                message = "203";
                            }
                            // Runs after both the success branch and the "203" branch. A PayType
                            // of 4 requests an electronic invoice for the order, with the pushed
                            // amount and the fixed type argument "01".
                            if (chrlg.PayType == 4)
                            {
                                InvoiceRecordBll invoce = new InvoiceRecordBll();
                                invoce.ElectronicInvoiceOperate(chrlg.PlateNo, mode.Id, chrlg.OrderNum, chrlg.PayAmount.ToString(), "01");
                            }



                        }
                        else
                        {
                            message = "206";
                        }
                    }
                    else
                    {
                        message = "202";
                    }

                }
                else
                {
                    message = "201";

                }



            }
            catch (Exception ex)
            {
                // Parse failures, lookup errors and save exceptions all end here. The plate is
                // logged with the stack trace, and the caller receives "500".
                LogHelper.Write(Log.Level.error, "MobilePayOperate_移动支付推送", plateNo + "_" + ex.Message + "_" + ex.StackTrace);
                message = "500";
            }
            LogHelper.WriteLog("支付推送返回结果:" + message);

            return message;
            #endregion
        }

        /// <summary>
        /// Thread entry point for the background exit close-out started by MobilePayOperate. The
        /// argument must be an UnattendedRecord; any other value, or a null mode, throws inside the
        /// try and is only logged. Payment and client name pass to
        /// ParkingRecordBll.UnattendedOperate unchanged.
        /// </summary>
        public void LoopUnattendedOperate(object o)
        {
            try
            {
                ParkingRecordBll bll = new ParkingRecordBll();
                UnattendedRecord uatd_record = o as UnattendedRecord;
                bll.UnattendedOperate(uatd_record.mode, uatd_record.Payment, uatd_record.ClientName);//移动支付异步闭环记录
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "LoopUnattendedOperate_移动支付异步闭环记录", ex.Message + "_" + ex.StackTrace.ToString(), "系统", "系统");
            }
        }

        /// <summary>
        /// 優惠卷推送
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [Filters.RequsetValid]
        public object CloudVouchersPay(
            [FromBody]CloundEncryptionRequest<VouchersRequest> request
            )
        {
            // Books exactly one coupon. couponId is passed whole, without the comma splitting done
            // by VouchersPayCallBack. No pay type, business type or POS is passed, so the usage
            // limits in VouchersPayOperate never apply on this route.
            var req = request.Parame;

            LogHelper.WriteLog("优惠卷推送:" + JsonXml.JsonModel.Serialize(req));

            string message;
            // The returned code drives the reply. The out message the worker sets is not sent back
            // on this route.
            var res = this.VouchersPayOperate(req.plateNo, req.recordId, req.couponType, req.couponMoney, req.couponTime, req.couponId, req.storeName, out message);


            if (res == "200")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success" });
            }

            else if (res == "203")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 203, Message = "系統處理數據失敗" });
            }
            else if (res == "202")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 202, Message = "沒有查詢到對應的停車資訊" });
            }
            else if (res == "201")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 201, Message = "支付訂單重複推送" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 500, Message = "failed" });
            }
        }
        /// <summary>
        /// 优惠卷(测试使用)
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object VouchersPayCallBack(string plateNo, string recordId, string couponType, string couponMoney, string couponTime, string couponId, string storeName, string payType = "", string businessType = "", string posID = "")
        {

            // Entry point that also accepts the newer payType, businessType and posID fields. It
            // normalises them, then runs VouchersPayOperate once for each comma-separated coupon
            // id and replies with the last coupon's code and message. Unlike the other push
            // routes, the reply Message is the worker's own text, so the limit refusals "205" and
            // "206" reach the caller with their counts.
            string logMessageHeader = "VoucherPayCallBack";

            LogHelper.WriteLog("折扣券推送 => PosID : " + posID + " / " + plateNo + " / 券碼 : " + couponId + " / couponType : " + couponType + " / couponMoney : " + couponMoney + " / couponTime : " + couponTime + " / storename : " + storeName + " / payType : " + payType + " / businessType : " + businessType);
            CMSLogger.CreateCMSDebugLog("折扣券推送 => PosID : " + posID + " / " + plateNo + " / 券碼 : " + couponId + " / couponType : " + couponType + " / couponMoney : " + couponMoney + " / couponTime : " + couponTime + " / storename : " + storeName + " / payType : " + payType + " / businessType : " + businessType, CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

            string repMSG = "";
            string message = "500";

            // Split always yields at least one element, so the loop below runs at least once.
            // Example: "A1,B2" processes A1 and then B2; if A1 succeeds and B2 is a repeat, the
            // reply is 201 even though A1 was booked.
            string[] multiple_couponIds = couponId.Split(',');

            PayType _payType = PayType.Unknown;
            // An empty payType keeps Unknown, which turns off the usage-limit checks in
            // VouchersPayOperate. A non-numeric value is logged and also leaves Unknown.
            if (payType != "")
            {
                try
                {
                    _payType = (PayType)int.Parse(payType);
                    // The Chungyoung pay type is replaced by a sub-type chosen from couponType:
                    // "1" gives Chongyang_Times, "2" gives Chongyang_Amount and "3" gives
                    // Chongyang_Rate. Any other couponType keeps Chungyoung.
                    if (_payType == PayType.Chungyoung)
                    { //如果是傳入合作方折扣卷
                        var realDiscountType = "";
                        if (couponType == "1") { _payType = PayType.Chongyang_Times; realDiscountType = "合豐時數券"; }
                        if (couponType == "2") { _payType = PayType.Chongyang_Amount; realDiscountType = "合豐金額券"; }
                        if (couponType == "3") { _payType = PayType.Chongyang_Rate; realDiscountType = "合豐費率券"; }
                        CMSLogger.CreateCMSDebugLog(logMessageHeader + " 偵測到為合豐折扣券 轉換子類別為 = " + realDiscountType, CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                        LogHelper.WriteLog(logMessageHeader + " 偵測到為合豐折扣券 轉換子類別為 = " + realDiscountType);
                    }
                }
                catch (Exception ex)
                {
                    CMSLogger.CreateCMSDebugLog(logMessageHeader + " 轉換 PayType 失敗 error = " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                }
            }


            // 紀錄為哪一台繳費機折扣
            int _posID = 0;
            string posName = "";
            // posID is expected to contain a dash, with an integer after the first dash. Example:
            // "POS-3" gives _posID 3 and a device lookup by the serial "pos-3"; that device's Name
            // becomes posName, which later fills DiscountedBy and EquipmentNo. A parse failure
            // keeps 0 and an empty name, an unknown serial keeps the name empty, and the coupon is
            // processed either way.
            if (posID != "")
            {
                try
                {
                    _posID = int.Parse(posID.Split('-')[1]);
                    CMSLogger.CreateCMSDebugLog($"{logMessageHeader} PosID = {_posID}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

                    var deviceInfo = _deviceInfoLogic.GetDeviceInfoBySerialNumber($"pos-{_posID}");
                    if (deviceInfo != null)
                    {
                        posName = deviceInfo.Name;
                        CMSLogger.CreateCMSDebugLog(logMessageHeader + " 此折扣繳費機名稱 = " + deviceInfo.Name, CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                    }
                    else
                    {
                        CMSLogger.CreateCMSDebugLog($"{logMessageHeader} 沒有找到對應的 PosID = {_posID}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                    }
                }
                catch (Exception ex)
                {
                    CMSLogger.CreateCMSDebugLog(logMessageHeader + " 轉換 PosID 失敗 error = " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                }
            }

            for (int i = 0; i < multiple_couponIds.Length; i++)
            {
                // message and repMSG are overwritten on every pass, so only the last coupon's
                // outcome is kept. Every coupon is attempted even when an earlier one was refused.
                message = VouchersPayOperate(plateNo, recordId, couponType, couponMoney, couponTime, multiple_couponIds[i], storeName, out repMSG, _payType, businessType, _posID, posName);
            }

            LogHelper.WriteLog("折扣券返回 => code : " + message + " / message : " + repMSG);
            CMSLogger.CreateCMSDebugLog("折扣券返回 => code : " + message + " / message : " + repMSG, CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

            // The worker returns numeric text, so int.Parse turns it back into the numeric Code of
            // the reply.
            return ApiResponseHelper.ToJson(
                    new { Code = int.Parse(message), Message = repMSG });

        }
        /// <summary>
        /// 时数券计费
        /// </summary>
        /// <param name="plateNo"></param>
        /// <param name="recordId"></param>
        /// <param name="couponsTime"></param>
        /// <returns></returns>
        [HttpGet]
        public object TimeCouponsCalculate(string plateNo, string recordId, string couponsTime)
        {
            // Quotes the money value of a time coupon without booking anything. The vehicle is
            // found by plate among in-lot records.
            InOutRecordLogic ilogc = new InOutRecordLogic();
            InOutRecord ioRecord = new InOutRecord();
            ioRecord = ilogc.GetInRecord(plateNo);
            if (ioRecord != null && ioRecord.Id != null)
            {
                double payamount = 0;
                double timeCost = Convert.ToDouble(SettingHelper.GetXmlFileNodeValue("VouchersMoney"));
                // Priced with the VouchersMoney setting: whole hours at the hourly price, plus
                // half that price for any leftover minutes; integer division drops the partial
                // hour. Example: VouchersMoney 40 and 90 minutes give 40 × 1 + 20 = 60, 120
                // minutes give 80, and 30 minutes give 0 + 20 = 20. VouchersPayOperate and
                // IntegralPayOperate use the same rule.
                payamount = timeCost * (int.Parse(couponsTime) / 60);//一小时
                if ((int.Parse(couponsTime) % 60) != 0)
                {//半小时
                    payamount = payamount + timeCost / 2;
                }
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success", Data = payamount.ToString() });

            }
            else
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 202, Message = "没有查詢到對應的停車資訊" });
            }

        }

        /// <summary>
        /// Books one coupon against a parking record. The coupon id is the key against repeats, and
        /// the coupon type decides how the record's costs change. Pay-type rules can cap how often
        /// a coupon is used for the same stay, and a CouponDiscountRecord is inserted before the
        /// ChargeRecord is saved. It returns "200", "201" (repeat), "202" (no record), "203" (save
        /// failed), "205" or "206" (over a limit), or "500", and message always carries the
        /// matching text.
        /// </summary>
        private string VouchersPayOperate(string plateNo, string recordId, string couponType, string couponMoney, string couponTime, string couponId, string storeName, out string message, PayType _payType = PayType.Unknown, string businessType = "", int PosID = 0, string PosName = "")
        {
            string resultCode = "";
            string logMessageHeader = "VouchersPayOperate";
            try
            {
                ChargeRecordLogic pcrdLogic = new ChargeRecordLogic();
                // A ChargeRecord whose OrderNum equals this coupon id means the coupon was already
                // booked. Nothing else is touched, and "201" is returned.
                ChargeRecord chrlg = pcrdLogic.GetChargeRecord(couponId);
                if (chrlg == null)
                {
                    InOutRecordLogic ilogc = new InOutRecordLogic();
                    InOutRecord mode = new InOutRecord();
                    // The record is fetched by id with no State filter, so coupons can be booked
                    // after exit. A null result and a result without Id both lead to "202".
                    mode = ilogc.GetOutRecord(recordId);
                    if (mode == null)
                    {
                        resultCode = "202";
                        message = "没有查詢到對應的停車資訊";
                    }
                    else if (mode.Id != null)
                    {

                        double payamount = 0;
                        // ChargeRemark is the value stored as the charge record's PayType. It
                        // starts at 5, and coupon types outside 1 to 3 keep that value and book an
                        // amount of 0.
                        int ChargeRemark = 5;

                        double discount = 0; // 這筆優惠費用
                        // discount is stored as the coupon's DiscountValue: minutes for a time
                        // coupon, money for an amount coupon, and 0 for a rate coupon.
                        // equivalentFee is the coupon's money value and becomes
                        // EquivalentDiscountFee.
                        double equivalentFee = 0; // 這張優惠需要減少多少優惠費用

                        List<CouponDiscountRecord> historyRecordsBySelf;
                        List<CouponDiscountRecord> historyRecordsTotal = new List<CouponDiscountRecord>();


                        switch (couponType)
                        {
                            case "1":
                                // 優惠卷 - 時數卷
                                ChargeRemark = (int)PayType.Timing;
                                CMSLogger.CreateCMSDebugLog($"_payType = {_payType}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                                // A known pay type from the caller replaces the default Timing pay
                                // type in the stored charge.
                                if (_payType != PayType.Unknown) ChargeRemark = (int)_payType;

                                // DiscountRules decides how a time coupon is applied. A value of 1
                                // extends the paid-through time and credits the hourly-price
                                // value; any other value prices the covered minutes with the real
                                // tariff and credits that amount as FreeCost.
                                var discountRule = int.Parse(SettingHelper.GetXmlFileNodeValue("DiscountRules"));
                                CMSLogger.CreateCMSDebugLog($"DiscountRule = {discountRule}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

                                double timeCost = Convert.ToDouble(SettingHelper.GetXmlFileNodeValue("VouchersMoney"));
                                discount = double.Parse(couponTime);
                                // Same hourly rule as TimeCouponsCalculate: 90 minutes at
                                // VouchersMoney 40 come to 60.
                                payamount = timeCost * (int.Parse(couponTime) / 60);//一小时

                                if ((int.Parse(couponTime) % 60) != 0)
                                {//半小时
                                    payamount = payamount + timeCost / 2;
                                }

                                if (discountRule == 1)
                                {
                                    // PayTimes moves forward by the coupon minutes, counted from
                                    // entry when nothing was paid yet. Example: entry at 08:00, no
                                    // PayTimes and a 120-minute coupon give PayTimes 10:00, and a
                                    // further 60-minute coupon gives 11:00. CalculateCostOperate
                                    // treats PayTimes plus CentralTime as a window in which
                                    // nothing is payable.
                                    if (mode.PayTimes == null || mode.PayTimes.ToString() == "")
                                    {
                                        mode.PayTimes = Convert.ToDateTime(mode.InTime).AddMinutes(int.Parse(couponTime));
                                    }
                                    else
                                    {
                                        mode.PayTimes = Convert.ToDateTime(mode.PayTimes).AddMinutes(int.Parse(couponTime));
                                    }
                                    // Under rule 1 the hourly value is credited both to
                                    // ElectronicCost, which counts toward paid in
                                    // CalculateCostOperate, and to OtherCost.
                                    mode.ElectronicCost = mode.ElectronicCost + Convert.ToDouble(payamount);//手机支付金额 
                                    mode.OtherCost = mode.OtherCost + Convert.ToDouble(payamount);//手机支付金额
                                    equivalentFee = Convert.ToDouble(payamount);
                                }
                                else
                                {
                                    ParkingRecordBll pkbll = new ParkingRecordBll();
                                    // The fee is computed on a clone, so the exit plate and the
                                    // virtual exit time (InTime plus the coupon minutes) are not
                                    // written to mode. Example: a 60-minute coupon is worth what
                                    // the tariff charges for the first hour of this stay, and that
                                    // amount is added to FreeCost.
                                    InOutRecord rd = mode.Clone();
                                    rd.OutTime = Convert.ToDateTime(mode.InTime).AddMinutes(int.Parse(couponTime));
                                    rd.OutPlate = mode.InPlate;
                                    double ReFee = 0; double Balance = 0;
                                    int number = 1; string ordernum = "0";
                                    // This is the five-argument overload. Only ReFee is read
                                    // afterwards, as the fee for the covered minutes.
                                    pkbll.CalculateCharge(rd, ref ReFee, ref number, ref ordernum, ref Balance);
                                    payamount = ReFee;  // Price
                                    CMSLogger.CreateCMSDebugLog($"{logMessageHeader} => discountPayAmount = {payamount}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                                    mode.FreeCost = mode.FreeCost + Convert.ToDouble(payamount);//优惠金额
                                    equivalentFee = Convert.ToDouble(payamount);
                                    CMSLogger.CreateCMSDebugLog($"{logMessageHeader} => ioRecord.FreeCost = {mode.FreeCost}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

                                }
                                break;
                            case "2":
                                // 優惠卷 - 金額卷

                                ChargeRemark = (int)PayType.Amount;
                                if (_payType != PayType.Unknown) ChargeRemark = (int)_payType;

                                // An amount coupon books no minutes, so couponTime becomes "0" for
                                // the charge record's TimeNum.
                                couponTime = "0";
                                ParkingRecordBll bll = new ParkingRecordBll();
                                // io is the same object as mode, not a copy. The exit plate and
                                // exit time written here stay on mode, which is why they are
                                // cleared again below when the car is not at an exit lane.
                                InOutRecord io = mode;
                                io.OutPlate = mode.InPlate;
                                io.OutTime = DateTime.Now;
                                // The coupon's face value is both the stored discount and
                                // equivalentFee. It is also added to ElectronicCost and OtherCost.
                                payamount = Convert.ToDouble(couponMoney);
                                discount = payamount;
                                mode.ElectronicCost = mode.ElectronicCost + Convert.ToDouble(couponMoney);//手机支付金额 
                                mode.OtherCost = mode.OtherCost + Convert.ToDouble(couponMoney);//手机支付金额
                                equivalentFee = Convert.ToDouble(couponMoney);
                                // This local holds the MobileFixRules setting and chooses the
                                // CalculateCharge overload just as CalculateCostOperate does. The
                                // fee is priced up to now.
                                int CentralTime = int.Parse(SettingHelper.GetXmlFileNodeValue("MobileFixRules"));
                                double total = 0;
                                double CashCost = 0;
                                int chargeType = 1;
                                string service = "0";
                                if (CentralTime == 1)
                                {
                                    bll.CalculateCharge(io, ref total, ref chargeType, ref service, ref CashCost);
                                }
                                else
                                {
                                    bll.CalculateCharge(io, ref total, ref chargeType, ref service, 3, ref CashCost);
                                }

                                // 金額卷 如果付費夠 就改支付結束 可出場時間
                                if ((mode.MobileCost.Value + mode.CashCost.Value + mode.FreeCost.Value + mode.ElectronicCost.Value) >= total)
                                {
                                    // If all payments, including this coupon, cover the current
                                    // total, PayTimes becomes now, which opens the CentralTime
                                    // grace window in CalculateCostOperate. Example: total 100
                                    // with mobile 60 and a 40 coupon sets PayTimes; with a 30
                                    // coupon it does not.
                                    mode.PayTimes = DateTime.Now;
                                }
                                // Without an exit lane the car is still parked, so the exit values
                                // set for pricing are removed before the record is saved.
                                if (mode.OutNum == null || mode.OutNum == 0)
                                {
                                    mode.OutPlate = null;
                                    mode.OutTime = null;
                                }
                                break;

                            case "3":
                                // 費率卷

                                mode.BusinessType = int.Parse(businessType);

                                // A rate coupon changes the record's BusinessType to the parsed
                                // businessType, so an empty or non-numeric value throws and the
                                // coupon returns "500". The stored pay type is the caller's, and
                                // the booked amount stays 0.
                                ChargeRemark = (int)_payType;

                                break;
                        }

                        CMSLogger.CreateCMSDebugLog(logMessageHeader + " 生成本次折扣券記錄 ..", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                        LogHelper.WriteLog(logMessageHeader + " 生成本次折扣券記錄 ..");

                        // The discount record is built before the limit checks so it can be
                        // counted in the related total. It is inserted only after both checks
                        // pass.
                        CouponDiscountRecord couponDiscount = new CouponDiscountRecord();
                        couponDiscount.CouponID = couponId;
                        couponDiscount.ParkingRecordID = recordId;
                        couponDiscount.Identifier = mode.InPlate;
                        couponDiscount.DiscountedAt = DateTime.Now;
                        // DiscountedBy is the POS device name, empty when no device was resolved.
                        couponDiscount.DiscountedBy = PosName;
                        couponDiscount.StoreName = storeName;
                        couponDiscount.DiscountValue = discount;

                        // 舊的票沒有使用 modify-oldcms 這個分支上傳，所以 BusinessType 為空，因此要做防呆判斷
                        if (businessType != "")
                        {
                            // A non-numeric businessType is only logged, and the record keeps its
                            // default BusinessType.
                            try
                            {
                                couponDiscount.BusinessType = int.Parse(businessType);
                            }
                            catch (Exception ex)
                            {
                                CMSLogger.CreateCMSDebugLog(logMessageHeader + " 可能發生 BusinessType 轉換類別失敗  " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                            }
                        }

                        // A couponType that is not an integer is logged, and these three fields
                        // stay unset, but booking continues.
                        try
                        {
                            couponDiscount.DiscountType = (DiscountType)int.Parse(couponType);
                            couponDiscount.EquivalentDiscountFee = equivalentFee;
                            couponDiscount.PayType = _payType;

                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog(logMessageHeader + " 可能發生 CouponType 轉換類別失敗  " + ex.ToString());
                            CMSLogger.CreateCMSDebugLog(logMessageHeader + " 可能發生 CouponType 轉換類別失敗  " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

                            LogHelper.WriteLog(logMessageHeader + " businessType = " + businessType + " / couponType = " + couponType + " / error = " + ex.ToString());
                            CMSLogger.CreateCMSDebugLog(logMessageHeader + " businessType = " + businessType + " / couponType = " + couponType + " / error = " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                        }

                        List<Renvavex.Generic.Enum.PayType> relatedCouponConfig_payType = new List<PayType>();

                        // Usage limits apply only when the caller supplied a pay type. The rule is
                        // looked up by pay type, discount type and storeName with trailing spaces
                        // trimmed; without a matching rule there is no limit.
                        if (_payType != PayType.Unknown)
                        {
                            // 限制同個 Condition 使用次數
                            var discountType = (DiscountType)int.Parse(couponType);
                            CMSLogger.CreateCMSDebugLog($"{logMessageHeader} Get CouponConfig By Condition payType = {_payType} / discountType = {discountType} / storeName = {storeName}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                            CMSLogger.CreateCMSDebugLog($"{logMessageHeader} Get CouponConfig By Condition payType = {(int)_payType} / discountType = {(int)discountType} / storeName = {storeName}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                            var couponConfig = _couponConfigLogic.GetByCondition(_payType, discountType, storeName.TrimEnd());

                            if (couponConfig != null)
                            {
                                CMSLogger.CreateCMSDebugLog($"{logMessageHeader} 找到對應規則，自身上限 : {couponConfig.SelfSubmitTimesLimit} / 關聯上限 : {couponConfig.RelatedTotalSubmitTimesLimit}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

                                // Self count: earlier discount records for this parking record
                                // with the same pay type, discount type and store. The store name
                                // is passed as received, without the trim used for the rule
                                // lookup.
                                historyRecordsBySelf = _couponDiscountRecordLogic.GetAllCouponDiscountRecordByParkingRecordIDAndCondition(recordId, _payType, discountType, storeName);

                                CMSLogger.CreateCMSDebugLog($"{logMessageHeader} 查詢自身歷史折抵記錄，發現 {historyRecordsBySelf.Count} 筆", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                                // Earlier records reaching the limit refuse this coupon, so at
                                // most SelfSubmitTimesLimit coupons of this kind are accepted per
                                // stay. Example: limit 2 with two earlier records returns "205",
                                // and the message shows 3. Nothing is inserted or saved on this
                                // path.
                                if (historyRecordsBySelf.Count >= couponConfig.SelfSubmitTimesLimit)
                                {
                                    message = string.Format("自身提交次數 = [{0}] / 超過自身上限 = [{1}]", (historyRecordsBySelf.Count + 1), couponConfig.SelfSubmitTimesLimit);
                                    return "205";
                                }


                                // Total count: every discount record of this parking record plus
                                // the one being added. The new coupon therefore counts when its
                                // own pay type is among the related ones.
                                historyRecordsTotal = _couponDiscountRecordLogic.GetAllDiscountRecordByParkingRecordID(recordId);
                                historyRecordsTotal.Add(couponDiscount);

                                // Maps every coupon rule by id through ListToDict so related ids
                                // can be turned into pay types.
                                var id2Config = ListToDict(_couponConfigLogic.GetList());

                                if (couponConfig.RelatedCouponConfigIDs != null)
                                {
                                    // RelatedCouponConfigIDs is a slash-separated list of ids,
                                    // with spaces ignored. Example: "3 / 7" yields ids 3 and 7 and
                                    // adds the pay types of those two rules. Non-numeric entries
                                    // are logged and skipped; a numeric id with no rule throws
                                    // from the dictionary, and the coupon returns "500".
                                    foreach (var cID in couponConfig.RelatedCouponConfigIDs.Replace(" ", "").Split('/'))
                                    {
                                        int cID2;
                                        if (int.TryParse(cID, out cID2))
                                        {
                                            PayType realPayType = (PayType)id2Config[cID2].PayType;
                                            relatedCouponConfig_payType.Add(realPayType);
                                        }
                                        else
                                        {
                                            LogHelper.WriteLog($"關聯的折扣 ID {cID} 解析失敗");
                                        }
                                    }
                                }

                                // 拿 historyRecordsTotal 和 relatedCouponConfig_payType 做交集，確認總提交次數有沒有超過上限。

                                int totalSubmitTimes = 0;
                                // Counts records whose pay type is one of the related pay types.
                                // The rule's own pay type counts only when it appears in its
                                // related list.
                                foreach (var historyRecords in historyRecordsTotal)
                                {
                                    if (relatedCouponConfig_payType.Contains(historyRecords.PayType)) totalSubmitTimes += 1;
                                }

                                // This count already includes the new coupon, so only strictly
                                // greater refuses; like the self check, this allows exactly the
                                // limit. Example: limit 3, related types A and B, history A, A, B
                                // plus a new A gives 4 and returns "206".
                                if (totalSubmitTimes > couponConfig.RelatedTotalSubmitTimesLimit)
                                {
                                    message = string.Format("總提交次數 = [{0}] / 超過關聯上限 = [{1}]", totalSubmitTimes, couponConfig.RelatedTotalSubmitTimesLimit);
                                    return "206";
                                }
                            }
                            else
                            {
                                CMSLogger.CreateCMSDebugLog(logMessageHeader + " 沒有找到對應規則，無上限限制", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                            }
                        }

                        // The discount record is written before the charge. If
                        // MobileVouchersOperate later fails with "203", this insert stays.
                        _couponDiscountRecordLogic.Insert(couponDiscount);

                        CMSLogger.CreateCMSDebugLog(logMessageHeader + " insert couponDiscountRecord success", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                        LogHelper.WriteLog(logMessageHeader + " insert couponDiscountRecord success");



                        CMSLogger.CreateCMSDebugLog(logMessageHeader + " 生成 ChargeRecord", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                        LogHelper.WriteLog( logMessageHeader + " 生成 ChargeRecord");

                        chrlg = new ChargeRecord();
                        chrlg.Rid = Guid.NewGuid().ToString().Replace("-", "");
                        // OrderNum holds the coupon id, which is what the repeat check at the
                        // start of this method looks for.
                        chrlg.OrderNum = couponId;
                        chrlg.LogId = Convert.ToInt64(recordId);
                        chrlg.MembersId = "0";
                        chrlg.PlateNo = mode.InPlate;
                        chrlg.PayAmount = Convert.ToDouble(payamount);
                        // OType marks a coupon charge. PayType is the ChargeRemark resolved from
                        // the coupon type and the caller's pay type.
                        chrlg.OType = (int)PType.coupons;
                        chrlg.PayType = ChargeRemark;
                        chrlg.PayTime = DateTime.Now;
                        chrlg.ChargeState = 1;
                        chrlg.CreateTime = DateTime.Now;
                        chrlg.CreateName = "系统";
                        chrlg.ORemark = "";
                        // A store name made of two single quotes is stored as an empty OrgId.
                        chrlg.OrgId = (storeName == "''" ? "" : storeName);
                        if (mode.State == 1)
                            chrlg.ChargeRemark = "正常推送收費";
                        else
                            chrlg.ChargeRemark = "已出場在推送";
                        // TimeNum is the coupon minutes for a time coupon and 0 for an amount
                        // coupon. For other types couponTime must still parse as an integer, or
                        // the method returns "500".
                        chrlg.TimeNum = int.Parse(couponTime);
                        chrlg.Num = 0;
                        // Charges from a resolved POS carry its device name; all others carry the
                        // server marker.
                        chrlg.EquipmentNo = (PosName == "" ? "System-Server" : PosName);
                        // MobileVouchersOperate saves the updated record and the charge, and a
                        // positive result means success.
                        if (pcrdLogic.MobileVouchersOperate(mode, chrlg, null) > 0)
                        {
                            message = "success";
                            resultCode = "200";
                        }
                        else
                        {
                            resultCode = "203";
                            message = "系統處理數據失敗";
                        }

                    }
                    else
                    {
                        resultCode = "202";
                        message = "没有查詢到對應的停車資訊";
                    }

                }
                else
                {
                    message = "支付訂單重複推送";
                    resultCode = "201";
                }
            }
            catch (Exception ex)
            {
                // All exceptions end here, including parse failures of couponTime, couponType or
                // businessType and errors in the rule lookup. The caller receives "500" and a
                // generic message.
                LogHelper.Write(Log.Level.error, "VouchersPayOperate_折扣券推送", ex.Message + "_" + ex.StackTrace);


                CMSLogger.CreateCMSDebugLog(logMessageHeader + " error = " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                LogHelper.WriteLog(logMessageHeader + " error = " + ex.ToString());

                message = "未知錯誤";
                resultCode = "500";
            }

            return resultCode;
        }

        /// <summary>
        /// 积分兑换推送
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [Filters.RequsetValid]
        public object CloudIntegralPay(
            [FromBody]CloundEncryptionRequest<IntegralRequest> request
            )
        {
            // Reads the plate, record, money, minutes and order number from the payload and maps
            // IntegralPayOperate's code to a reply. IntegralPayOperate returns only 200, 201, 202,
            // 203 and 500, so no "206" reply occurs on this route.
            var req = request.Parame;
            LogHelper.WriteLog(req.plateNo + ",积分兑换推送......");

            string message = IntegralPayOperate(req.plateNo, req.recordId, req.integralMoney, req.integralTime, req.orderNo);
            if (message == "200")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success" });
            }

            else if (message == "203")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 203, Message = "系统处理数据失败" });
            }

            else if (message == "202")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 202, Message = "没有查询到相应的停车信息" });
            }
            else if (message == "201")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 201, Message = "支付订单重复推送" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 500, Message = "faile" });
            }
        }
        /// <summary>
        /// 积分兑换(测试使用)
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object IntegralPayCallBack(string plateNo, string recordId, string integralMoney, string integralTime, string orderNo)
        {
            // Same worker and same code mapping as CloudIntegralPay, called with query parameters
            // and without the request filter. The worker's code is also logged.
            LogHelper.WriteLog(plateNo + ",积分兑换推送......");

            string message = IntegralPayOperate(plateNo, recordId, integralMoney, integralTime, orderNo);
            LogHelper.WriteLog("积分返回:" + message);
            if (message == "200")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success" });
            }

            else if (message == "203")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 203, Message = "系统处理数据失败" });
            }

            else if (message == "202")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 202, Message = "没有查询到相应的停车信息" });
            }
            else if (message == "201")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 201, Message = "支付订单重复推送" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 500, Message = "faile" });
            }
        }
        /// <summary>
        /// 积分兑换
        /// </summary>
        /// <param name="plateNo"></param>
        /// <param name="recordId"></param>
        /// <param name="integralMoney"></param>
        /// <param name="integralTime"></param>
        /// <returns></returns>
        private string IntegralPayOperate(string plateNo, string recordId, string integralMoney, string integralTime, string orderNum)
        {
            // Books a points redemption, which arrives either as minutes (integralTime) or as
            // money (integralMoney), with the order number as the key against repeats. Minutes are
            // applied like a time coupon, or as ElectronicHours depending on DiscountRules; money
            // is applied like an amount coupon. The record is saved with a ChargeRecord of pay
            // type integralpay. When the car is already at an exit lane with a recent pay record
            // and is now covered, the lane is notified.
            string message = "";
            try
            {
                ChargeRecordLogic pcrdLogic = new ChargeRecordLogic();
                ChargeRecord chrlg = pcrdLogic.GetChargeRecord(orderNum);
                if (chrlg == null)
                {
                    InOutRecordLogic ilogc = new InOutRecordLogic();
                    InOutRecord mode = new InOutRecord();

                    mode = ilogc.GetOutRecord(recordId);
                    // A record without Id leads to "202".
                    if (mode.Id != null)
                    {
                        double payamount = 0;
                        int ChargeRemark = (int)PayType.integralpay;

                        // Minutes apply only when integralTime is non-empty and integralMoney is
                        // "0" or empty. Money applies only when integralMoney is non-empty and
                        // integralTime is "0" or empty. When both are given and non-zero, neither
                        // branch changes the record, and a charge of 0 is still booked.
                        if (integralTime != "" && (integralMoney == "0" || integralMoney == ""))
                        {
                            int discountRule = int.Parse(SettingHelper.GetXmlFileNodeValue("DiscountRules"));

                            // Rule 1 matches the time coupon: the hourly value is credited to
                            // ElectronicCost and OtherCost, and PayTimes moves forward by the
                            // minutes, counted from PayTimes or from entry.
                            if (discountRule == 1)
                            {
                                double timeCost = Convert.ToDouble(SettingHelper.GetXmlFileNodeValue("VouchersMoney"));
                                payamount = timeCost * (int.Parse(integralTime) / 60);//一小时
                                if ((int.Parse(integralTime) % 60) != 0)
                                {//半小时
                                    payamount = payamount + timeCost / 2;
                                }
                                if (mode.PayTimes == null || mode.PayTimes.ToString() == "")
                                {
                                    mode.PayTimes = Convert.ToDateTime(mode.InTime).AddMinutes(int.Parse(integralTime));

                                }
                                else
                                {
                                    mode.PayTimes = Convert.ToDateTime(mode.PayTimes).AddMinutes(int.Parse(integralTime));
                                }
                                mode.ElectronicCost = mode.ElectronicCost + Convert.ToDouble(payamount);//手机支付金额 
                                mode.OtherCost = mode.OtherCost + Convert.ToDouble(payamount);//手机支付金额
                            }
                            else
                            {
                                // Otherwise the minutes are added to ElectronicHours. payamount is
                                // still 0 here, so OtherCost gains nothing and the charge carries
                                // amount 0 with the minutes in TimeNum. CalculateCostOperate reads
                                // ElectronicHours when it decides whether TemporaryCost is taken
                                // out of the discount.
                                mode.ElectronicHours = mode.ElectronicHours + int.Parse(integralTime);
                                mode.OtherCost = mode.OtherCost + Convert.ToDouble(payamount);//手机支付金额 
                            }
                        }
                        else
                        {
                            if (integralMoney != "")
                            {
                                if (integralTime == "0" || integralTime == "")
                                {
                                    // A money redemption is handled like an amount coupon. io is
                                    // mode itself, the money goes to ElectronicCost and OtherCost,
                                    // and PayTimes becomes now if all payments cover the current
                                    // total.
                                    integralTime = "0";
                                    ParkingRecordBll bll = new ParkingRecordBll();
                                    InOutRecord io = mode;
                                    io.OutPlate = mode.InPlate;
                                    io.OutTime = DateTime.Now;
                                    payamount = Convert.ToDouble(integralMoney);
                                    mode.ElectronicCost = mode.ElectronicCost + Convert.ToDouble(integralMoney);//手机支付金额 
                                    mode.OtherCost = mode.OtherCost + Convert.ToDouble(integralMoney);//手机支付金额

                                    int CentralTime = int.Parse(SettingHelper.GetXmlFileNodeValue("MobileFixRules"));
                                    double total = 0;
                                    double CashCost = 0;
                                    int chargeType = 1;
                                    string service = "0";
                                    if (CentralTime == 1)
                                    {
                                        bll.CalculateCharge(io, ref total, ref chargeType, ref service, ref CashCost);
                                    }
                                    else
                                    {
                                        bll.CalculateCharge(io, ref total, ref chargeType, ref service, 3, ref CashCost);
                                    }

                                    if ((mode.MobileCost.Value + mode.CashCost.Value + mode.FreeCost.Value + mode.ElectronicCost.Value) >= total)
                                    {//时间赋值操作
                                        mode.PayTimes = DateTime.Now;
                                    }
                                    if (mode.OutNum == null || mode.OutNum == 0)
                                    {//重置出场时间为空
                                        mode.OutPlate = null;
                                        mode.OutTime = null;
                                    }
                                }
                            }

                        }

                        // The charge record is built in every branch, including those that left
                        // payamount at 0.
                        chrlg = new ChargeRecord();
                        chrlg.Rid = Guid.NewGuid().ToString().Replace("-", "");
                        chrlg.OrderNum = orderNum;
                        chrlg.LogId = Convert.ToInt64(recordId);
                        chrlg.MembersId = "0";
                        chrlg.PlateNo = mode.InPlate;
                        chrlg.PayAmount = Convert.ToDouble(payamount);
                        // The charge uses the coupon OType with pay type integralpay, so
                        // redemptions sit with coupon charges but can be told apart by PayType.
                        chrlg.OType = (int)PType.coupons;
                        chrlg.PayType = ChargeRemark;
                        chrlg.PayTime = DateTime.Now;
                        chrlg.ChargeState = 1;
                        chrlg.CreateTime = DateTime.Now;
                        chrlg.CreateName = "系统";
                        chrlg.ORemark = "";
                        if (mode.State == 1)
                            chrlg.ChargeRemark = "正常推送收費";
                        else
                            chrlg.ChargeRemark = "已出场在推送";
                        // An empty integralTime is stored as 0 minutes. A non-numeric value
                        // throws, and the method returns "500".
                        chrlg.TimeNum = int.Parse((integralTime == "" ? "0" : integralTime));
                        chrlg.Num = 0;
                        chrlg.EquipmentNo = "System-Server";
                        // ChargeRecordLogic.MobilePayOperate saves the record and the charge. The
                        // exit-lane conditions that follow are the same as for mobile pay, except
                        // that the pay record must be at most 5 minutes old.
                        if (pcrdLogic.MobilePayOperate(mode, chrlg, null) > 0)
                        {
                            if (!string.IsNullOrEmpty(mode.OutPlate))
                            {
                                if (mode.OutNum != null && mode.OutNum != 0)
                                {
                                    if (mode.State == 1)
                                    {
                                        if (mode.Payment != 0)
                                        {
                                            OutPayRecordLogic pcrdLogic1 = new OutPayRecordLogic();
                                            Renvavex.Entity.PRecord.OutPayRecord payOutRecord = pcrdLogic1.GetOutPayRecord(recordId, mode.OutNum.Value);
                                            if (payOutRecord != null)
                                            {
                                                if (payOutRecord.CreateTime >= DateTime.Now.AddMinutes(-5))
                                                {
                                                    string paykey = SettingHelper.GetChargeIpPort(mode.OutNum.ToString());

                                                    LogHelper.WriteLog(plateNo + ":出口手机会员积分支付,记录Id:" + recordId + "_" + paykey);
                                                    // The record is read back after saving, so the
                                                    // coverage test uses the stored totals. paiy sums
                                                    // the cash, free, mobile and electronic amounts.
                                                    mode = ilogc.GetOutRecord(recordId);
                                                    double paiy = mode.CashCost.Value + mode.FreeCost.Value + mode.MobileCost.Value + mode.ElectronicCost.Value;
                                                    if (mode.PayTimes != null || paiy != 0)
                                                    {
                                                        int CentralTime = int.Parse(SettingHelper.GetXmlFileNodeValue("CentralTime"));
                                                        // The lane is notified if either the grace window
                                                        // after PayTimes is open or the payments reach
                                                        // Payment. Convert.ToDateTime of a null PayTimes
                                                        // gives DateTime.MinValue, so without PayTimes only
                                                        // the payment test can pass. Example: Payment 50
                                                        // with paiy 50 qualifies, and so does paiy 40 with
                                                        // PayTimes 5 minutes ago and CentralTime 15.
                                                        if (Convert.ToDateTime(mode.PayTimes).AddMinutes(CentralTime) >= DateTime.Now || paiy >= mode.Payment)
                                                        {
                                                            ParkingRecordBll bll = new ParkingRecordBll();
                                                            // Here UnattendedOperate runs on the request thread
                                                            // before the lane message is sent, unlike the
                                                            // background thread on the mobile-pay path. Field 2
                                                            // of paykey equal to "1" skips it.
                                                            if (paykey.Split(',')[2].ToString() != "1")
                                                            {
                                                                bll.UnattendedOperate(mode, 0, "System-Server");
                                                            }
                                                            // The amount field carries paiy, the total paid on
                                                            // the record, not just this redemption. paykey field
                                                            // 1 is inserted as text.
                                                            string sendMsg = "OUT支付_" + mode.OutPlate + "_" + paiy + "_" + mode.Id + "_" + mode.OutNum + "_" + paykey.Split(',')[0].ToString() + "_" + paykey.Split(',')[1].ToString() + "_" + DateTime.Now.ToString("yyyyMMddhhssmmfff");
                                                            bll.SendClintInfo(ServerIP, 8830, sendMsg);
                                                        }
                                                    }

                                                }
                                            }
                                        }

                                    }
                                }

                            }
                            message = "200";
                        }
                        else
                        {
                            message = "203";
                        }
                    }
                    else
                    {
                        message = "202";
                    }
                }
                else
                {
                    message = "201";
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "IntegralPayOperate_积分兑换推送", ex.Message + "_" + ex.StackTrace);
                message = "500";
            }
            LogHelper.WriteLog("积分兑换推送返回:" + message);
            return message;
        }

        #region 无牌车扫码进出
        /// <summary>
        /// 无牌车扫码进出
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object ScanningCodeInOut(string channlID, string ticketCode, string type, string verificationCode)
        {
            InOutRecordLogic inlog = new InOutRecordLogic();
            LogHelper.WriteLog(channlID + ":無牌车扫码进出场:" + verificationCode);

            // NoPlateInOutOperate reports "200", "202", "203", "208" (a fee is still owed at exit)
            // or "209" (no entry record matches the scan). Data is the entry result, which is null
            // on the exit path.
            string ResultCode = "";
            NoPlateResult mode = NoPlateInOutOperate(channlID, ticketCode, type, verificationCode, out ResultCode);
            if (ResultCode == "200")
            {
                return ApiResponseHelper.ToJson(
                   new { Code = 200, Message = "success", Data = mode });
            }
            else if (ResultCode == "203")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 203, Message = "系统处理数据失败" });
            }
            else if (ResultCode == "209")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 209, Message = "無效验证码" });
            }
            else if (ResultCode == "208")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 208, Message = "未支付需支付费用" });
            }
            else if (ResultCode == "202")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 202, Message = "没有查询到相应的停车信息" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 500, Message = "faile" });
            }
        }
        /// <summary>
        /// 无牌车扫码进出
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Filters.RequsetValid]
        public object NoPlateScanningInOut([FromBody]CloundEncryptionRequest<NoPlateScanningRequest> request)
        {
            var req = request.Parame;

            LogHelper.WriteLog(req.channlID + ",無牌车扫码进出......");
            string ResultCode = "";
            // Same worker and same mapping as ScanningCodeInOut, with the fields taken from the
            // payload after the request filter has run.
            NoPlateResult mode = NoPlateInOutOperate(req.channlID, req.ticketCode, req.type, req.verificationCode, out ResultCode);
            if (ResultCode == "200")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = "success", Data = mode });
            }
            else if (ResultCode == "203")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 203, Message = "系统处理数据失败" });
            }
            else if (ResultCode == "209")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 209, Message = "無效验证码" });
            }
            else if (ResultCode == "208")
            {
                return ApiResponseHelper.ToJson(
                    new { Code = 208, Message = "未支付需支付费用" });
            }
            else if (ResultCode == "202")
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 202, Message = "没有查询到相应的停车信息" });
            }
            else
            {
                return ApiResponseHelper.ToJson(
                     new { Code = 500, Message = "faile" });
            }
        }
        /// <summary>
        /// Handles a QR scan by a vehicle without a readable plate. Type "1" is an entry: a recent
        /// entry record with the no-plate placeholder gets a generated plate, and the entry lane is
        /// notified. Any other type is an exit: the ticket code finds the in-lot record,
        /// CalculateCostOperate prices it, and only a zero payable closes the record and notifies
        /// the lane. No exception is caught here, so errors propagate to the calling action.
        /// </summary>
        private NoPlateResult NoPlateInOutOperate(string channlID, string ticketCode, string type, string verificationCode, out string resultCode)
        {

            resultCode = "";
            LogHelper.WriteLog(channlID + ":無牌车扫码进出场:" + verificationCode);
            InOutRecordLogic inlog = new InOutRecordLogic();
            NoPlateResult mode = null;
            List<InOutRecord> info;
            if (type == "1")
            {
                info = null;
                // Without a verification code, any placeholder entry on that channel is accepted
                // through GetInNoPlateList. With a code, the record must have State 1, the
                // placeholder plate, the scanned lane, an InLogoNo equal to the code, and an age
                // of at most 4 minutes. Single quotes are doubled so the values stay inside the
                // SQL literals, and a non-numeric channel becomes lane 0.
                if (verificationCode == string.Empty || verificationCode == "\"\"")
                {
                    info = inlog.GetInNoPlateList("無牌車", channlID);
                }
                else
                {
                    int channelNo;
                    int.TryParse(channlID, out channelNo);
                    info = inlog.GetList(string.Format(" State=1 and InPlate='無牌車' and InNum={0} and InLogoNo='{1}' and InTime>='{2}'", channelNo, (verificationCode ?? "").Replace("'", "''"), DateTime.Now.AddMinutes(-4).ToString()));
                }
                if (info.Count > 0)
                {
                    // Only the first match is used. The new plate is a fixed prefix character
                    // followed by ConvertHelper.GetRandomNum(7), and the scanner receives it as
                    // plateNo for later payment lookups.
                    InOutRecord ioRecord = info[0];
                    string plate = "無" + ConvertHelper.GetRandomNum(7);
                    if (inlog.UpdateNoPlate(ioRecord.Id, "無牌車扫码进场", plate) > 0)
                    {
                        mode = new NoPlateResult();
                        mode.recordId = ioRecord.Id;
                        mode.plateNo = plate;

                        ParkingRecordBll bllp = new ParkingRecordBll();
                        // INScanning message with the channel and a timestamp, sent to ServerIP on
                        // port 8830 once the plate was stored.
                        var sendMsg = ("INScanning_" + channlID + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                        bllp.SendClintInfo(ServerIP, 8830, sendMsg);

                        resultCode = "200";
                    }
                    else
                    {
                        resultCode = "203";
                    }
                }
                else
                {
                    resultCode = "209"; //無效的code
                }
            }
            else
            {

                // The ticket code is matched against InLogoNo on in-lot placeholder records, and
                // the first match is priced with its own entry plate and id.
                List<InOutRecord> lstInRecord = inlog.GetList(string.Format(" State=1 and InPlate='無牌車' and InLogoNo='{0}'", (ticketCode ?? "").Replace("'", "''")));
                if (lstInRecord.Count > 0)
                {
                    InOutRecord ioRecord = lstInRecord[0];
                    ChargeCalculate calculateMode = CalculateCostOperate(ioRecord.InPlate, ioRecord.Id, out resultCode);
                    if (resultCode == "200" && calculateMode != null)
                    {
                        // Only a settled quote on a non-empty channel lets the car out. A
                        // remaining fee or an empty channel returns "208" and leaves the record as
                        // it was.
                        if (calculateMode.payable == 0 //款项已结清
                        && channlID != string.Empty)
                        {
                            ParkingRecordBll bll = new ParkingRecordBll();
                            // The exit values are filled in memory: now as the exit time, the
                            // entry plate as both exit plates, the scanned channel as the exit
                            // lane (it must be numeric), and the quoted amount as Payment.
                            // UnattendedOperate then closes the record.
                            ioRecord.OutTime = DateTime.Now;
                            ioRecord.OutPlate = ioRecord.InPlate;
                            ioRecord.OutPorrectionPlate = ioRecord.InPlate;
                            ioRecord.OutNum = int.Parse(channlID);
                            ioRecord.Payment = calculateMode.amount;
                            if (bll.UnattendedOperate(ioRecord, 0, "System-Server") > 0)
                            {
                                string paykey = "";
                                paykey = "OK";
                                // OUTScanning message with the channel, a fixed OK marker, 0, the
                                // entry and exit times as default text, and a timestamp. It is
                                // sent only when UnattendedOperate reports a positive result, but
                                // the code is "200" either way.
                                var sendMsg = ("OUTScanning_" + channlID + "_" + paykey + "_" + 0 + "_" + ioRecord.InTime + "_" + DateTime.Now + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                                bll.SendClintInfo(ServerIP, 8830, sendMsg);
                            }
                            resultCode = "200";
                        }
                        else
                        {
                            resultCode = "208";
                        }
                    }
                    else
                    {
                        // Any code from CalculateCostOperate other than "200", including "500", is
                        // reported as "202".
                        resultCode = "202";
                    }
                }
                else
                {
                    resultCode = "202";
                }

            }
            return mode;
        }

        #endregion


        #region 云端服务调用
        #region 固定车操作
        #region 月租车记录上传
        /// <summary>
        /// 添加固定车
        /// </summary>
        [HttpPost]
        public object AddFixCar([FromBody]FixCarRequest mode)
        {
            // Creates a fixed vehicle pushed by the cloud. The plate is stripped of dashes and
            // spaces, and if an active vehicle with that plate exists, it is first updated and
            // snapshotted into a FixCarLog. A new vehicle and its validity log are then inserted
            // whether or not one existed. With GenerateEntranceRecord 1, an entrance record is
            // also created through ChargeClinetRecordController; failures there are only logged.
            string operationName = "AddFixCar";


            try
            {
                ParkingCarLogic bll = new ParkingCarLogic();
                mode.PlateNo = mode.PlateNo.Replace("-", "").Replace(" ", "");
                // The lookup uses the upper-cased, trimmed plate, the same form stored on the new
                // vehicle.
                var carRecord = bll.GetPlateNum(mode.PlateNo.ToUpper().Trim());//此处影响在站上点击异常提报车数据的问题
                if (carRecord != null)
                {
                    if (carRecord.RecyclingState == 1)
                    {
                        LogHelper.WriteLog(mode.PlateNo + " => 重複車牌添加 !!!!!!");
                        FixCarLogLogic car_log = new FixCarLogLogic();
                        // An existing active vehicle gets UpdateState with state 1 and the
                        // requester as updater. Its reloaded row is then stored as JSON in a
                        // FixCarLog with RecordType 1 and OType 2.
                        bll.UpdateState(carRecord.Id, mode.CreateId, 1);//回收状态更新
                        ParkingFixCar entless = bll.Get(carRecord.Id);
                        FixCarLog log = new FixCarLog();
                        log.Id = Guid.NewGuid().ToString().Replace("-", "");
                        log.RecordType = 1;
                        log.PlateNo = entless.PlateNo;
                        log.RecordId = entless.Id;
                        log.Content = JsonHelper.ToJson(entless);
                        log.UpdateId = mode.CreateId;
                        log.UpdateTime = DateTime.Now;
                        log.OType = 2;//月租车改标为2
                        car_log.Insert(log);
                    }
                }

                // Defaults for the new vehicle: active, ChannelType 2, shown, area "1", colour 0,
                // average type 0, and Upload 1 so that FixCarUpload sends it to the cloud.
                ParkingFixCar entity = new ParkingFixCar();
                entity.Id = Guid.NewGuid().ToString().Replace("-", "");
                entity.PlateNo = mode.PlateNo.ToUpper().Trim();
                entity.RecyclingState = 1;
                entity.ChannelType = 2;
                entity.ISShow = 1;
                entity.CarType = mode.CarType;
                entity.Area = "1";
                entity.CreateTime = DateTime.Now;
                entity.CreateId = mode.CreateId;
                entity.BeginTime = Convert.ToDateTime(mode.BeginTime);
                entity.EndTime = Convert.ToDateTime(mode.EndTime);
                entity.BlackWhite = mode.BlackWhite;
                // Null text fields are stored as empty strings. Remark is assigned again further
                // down, and that later fixed text is what gets stored.
                entity.Remark = mode.Remark == null ? "" : mode.Remark;
                entity.Phone = mode.Phone == null ? "" : mode.Phone;
                entity.Address = mode.Address == null ? "" : mode.Address;
                entity.Brand = mode.Brand == null ? "" : mode.Brand;
                entity.Name = mode.Name;
                entity.Color = 0;
                entity.PlaceNum = mode.PlaceNum;
                entity.BusinessType = mode.BusinessType;
                entity.AverageType = 0;
                entity.Upload = 1;
                entity.Remark = "移動端推送操作";
                Careffectivelog log1 = new Careffectivelog();
                log1.Id = Guid.NewGuid().ToString().Replace("-", "");
                log1.IId = entity.Id;
                log1.RenewalPlate = entity.PlateNo.ToUpper().Trim();
                // The validity log starts at midnight of the begin day, because BeginTime is cut
                // to its date through ToShortDateString and parsed back. Example: a BeginTime at
                // 14:30 becomes 00:00 of the same day, while the end stays exactly EndTime.
                log1.Bltime = Convert.ToDateTime((entity.BeginTime.Value.ToShortDateString()));
                log1.Eltime = entity.EndTime;
                log1.Btime = log1.Bltime;
                log1.Etime = log1.Eltime;
                log1.RenewalType = 0;
                log1.RenewalPrice = 0;
                log1.DayNum = 0;
                log1.Accounts = 0;
                log1.PaidNo = 0;
                log1.CreateId = mode.CreateId;
                log1.CreateTime = DateTime.Now;
                log1.OperationState = 1;//录入
                log1.AuditState = 1;
                log1.OperateType = 1;//新增
                log1.BType = entity.BusinessType;
                log1.Upload = 1;
                log1.SourceType = 2;//1-后台，2-云端，3-移动
                // OrderNum reuses the log's own id, so each pushed creation has a unique order
                // number.
                log1.OrderNum = log1.Id;
                log1.Describe = "移動端推送操作";



                // The vehicle and its validity log are inserted together. An exception here
                // returns 500 before any entrance record is attempted.
                bll.Insert(entity, log1);

                if (mode.GenerateEntranceRecord == 1)
                {
                    try
                    {
                        var deviceID = mode.DeviceType;
                        CMSLogger.CreateCMSDebugLog($@"{operationName} 新增月租車 [{entity.PlateNo}]，自動重新產生入場紀錄  ", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                        LogHelper.WriteLog($@"{operationName} 新增月租車 [{entity.PlateNo}]，自動重新產生入場紀錄 ");

                        LogHelper.WriteLog($@"{operationName} 嘗試找到舊的進場記錄 [{entity.PlateNo}]");


                        string area;
                        string inNum;
                        // An existing in-lot record supplies the area and lane for the new
                        // entrance record. Without one, GetInArea's comma-separated default gives
                        // the area as field 0 and the lane as field 1.
                        InOutRecord record = _inOutRecordLogic.GetInRecord(entity.PlateNo);
                        if (record != null)
                        {
                            LogHelper.WriteLog($"{operationName} 找到舊的進場記錄 [{entity.PlateNo}] 於\u3000[{record.InTime}] 進場");
                            area = record.Area;
                            inNum = record.InNum.ToString();
                        }
                        else
                        {
                            LogHelper.WriteLog($@"{operationName} 沒有找到舊的進場記錄 [{entity.PlateNo}] 使用預設區域以及預設車道");
                            string inArea = SettingHelper.GetInArea();
                            area = inArea.Split(',')[0];
                            inNum = inArea.Split(',')[1];
                        }


                        ChargeClinetRecordController chargeController = new ChargeClinetRecordController();
                        string inTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        // Device type 5 is handled apart: the plate gets a flap- prefix, and the
                        // lane comes from field 6 of the '|'-separated device info looked up with
                        // the plate plus an -on suffix. Other device types use the stripped plate
                        // and the lane found above. Both paths call ManualAddInRecord with the
                        // current time and init set to false.
                        if (deviceID != 5)
                        {
                            string strippedPlate = entity.PlateNo;
                            strippedPlate = strippedPlate.Replace(" ", "").Replace("-", "");

                            CMSLogger.CreateCMSDebugLog($@"新增月租車 [{entity.PlateNo}]，自動重新產生入場紀錄 / 操作人 : {mode.Operator} / 車號 : {strippedPlate}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

                            LogHelper.WriteLog($@"新增月租車 [{entity.PlateNo}]，自動重新產生入場紀錄 / 操作人 : {mode.Operator} / 車號 : {strippedPlate}");

                            bool init = false;
                            chargeController.ManualAddInRecord(strippedPlate, inTime, inNum, area, mode.Operator, init);

                        }
                        else
                        {
                            string manualplateno = "flap-" + mode.PlateNo;
                            string plateno = "flap-" + mode.PlateNo + "-on";
                            CMSLogger.CreateCMSDebugLog($@"手動新增入場紀錄 / 操作人 : {mode.Operator} / 車號 : {manualplateno}", CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);

                            var deviceInfo = SettingHelper.GetInOutDeviceInfo(plateno, "", deviceID.ToString());
                            var arr = deviceInfo.Split('|');
                            CMSLogger.CreateCMSDebugLog("deviceInfo[6] = " + arr[6], CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                            inNum = arr[6];
                            CMSLogger.CreateCMSDebugLog("laneID = " + inNum, CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                            bool init = false;
                            chargeController.ManualAddInRecord(manualplateno, inTime, inNum, area, mode.Operator, init);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Entrance-record errors are only logged. The vehicle is already inserted,
                        // and the reply stays 200.
                        LogHelper.WriteLog("手動新增入場紀錄 / 錯誤 => " + ex.ToString());

                        CMSLogger.CreateCMSDebugLog("手動新增入場紀錄 / 錯誤 => " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                    }
                }

                return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, " AddFixCar_添加固定車信息", ex.Message + "_" + ex.StackTrace);

                CMSLogger.CreateCMSDebugLog(" AddFixCar_添加固定車信息" + ex.ToString(), CMSLogLevel.Debug, CMSLogType.UseFul, SolutionType.SmartParkCMS, CMSGenericEventType.Task);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        /// <summary>
        /// 固定车续期充值
        /// </summary>
        [HttpPost]
        public object FixCarCareffective([FromBody]EffectiveRecord mode)
        {
            // Records a renewal pushed by the cloud for vehicle RecordId, moves the vehicle's
            // EndTime to the new Etime, and saves both together. There is no try block, so an
            // unparseable date or amount propagates out of the action.
            CareffectiveLogic bll = new CareffectiveLogic();
            ParkingFixCar entity = new ParkingCarLogic().GetFixCarInfo(mode.RecordId);
            if (entity != null)
            {
                Careffectivelog cmode = new Careffectivelog();
                cmode.Id = Guid.NewGuid().ToString().Replace("-", "");
                cmode.IId = mode.RecordId;
                cmode.RenewalPlate = mode.PlateNo;
                cmode.Btime = Convert.ToDateTime(mode.Btime);
                cmode.Etime = Convert.ToDateTime(mode.Etime);
                // The latest stored log's period becomes Bltime/Eltime, the period before this
                // renewal. A first renewal copies its own new period.
                Careffectivelog log = bll.GetCareffectivelog(cmode.IId);
                if (log == null)
                {
                    cmode.Bltime = cmode.Btime;
                    cmode.Eltime = cmode.Etime;
                }
                else
                {
                    cmode.Bltime = log.Btime;
                    cmode.Eltime = log.Etime;
                }
                // An empty renewal type or price becomes 0 before parsing.
                cmode.RenewalType = int.Parse(mode.RenewalTypeId == "" ? "0" : mode.RenewalTypeId);
                cmode.RenewalPrice = Convert.ToDouble((mode.RenewalPrice == "" ? "0" : mode.RenewalPrice));
                TimeSpan ts = cmode.Etime.Value.Subtract(cmode.Btime.Value);
                cmode.DayNum = ts.Days;
                // Accounts divides the days by 60 with integer division before multiplying by the
                // price. Example: 90 days at price 300 gives 1 × 300 = 300, and 59 days gives 0.
                cmode.Accounts = ((ts.Days / 60) * cmode.RenewalPrice); //计算费用
                cmode.PaidNo = Convert.ToDouble(mode.Accounts);
                cmode.Describe = mode.OperateTime + "云端续费充值," + mode.Remark;
                cmode.CreateId = mode.OperateName;
                cmode.CreateTime = DateTime.Now;
                cmode.OperationState = 1;//录入
                cmode.AuditState = 1;
                cmode.OperateType = 1;//新增
                cmode.BType = entity.BusinessType;
                cmode.Upload = 1;
                cmode.SourceType = 2;//1-后台，2-云端，3-移动
                cmode.OrderNum = mode.OrderNo;

                // Upload 1 on both objects queues them for FixCarUpload and
                // CareffectiveRecordUpload.
                entity.EndTime = cmode.Etime;
                entity.UpdateTime = DateTime.Now;
                entity.UpdateId = mode.OperateName;
                entity.Upload = 1;
                bll.Insert(cmode, entity);
                return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });
            }
            else
            {
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的车辆信息" });
            }

        }
        /// <summary>
        /// 固定车续期取消
        /// </summary>
        /// <param name="orderNo">充值订单号</param>
        [HttpGet]
        public object FixCarCareffectiveCancel(string orderNo, string OperateName, string OperateTime)
        {
            CareffectiveLogic bll = new CareffectiveLogic();
            ParkingCarLogic pkbll = new ParkingCarLogic();
            // Finds a renewal with OperationState 1 by order number, with single quotes doubled
            // for the SQL literal, and marks it with state 2 and Upload 1.
            List<Careffectivelog> info = bll.GetCareffectivelogList(string.Format("1=1 and OperationState=1 and OrderNum='{0}'", (orderNo ?? "").Replace("'", "''")));
            if (info.Count > 0)
            {
                Careffectivelog mode = info[0];
                mode.UpdateId = OperateName;
                mode.UpdateTime = DateTime.Now;
                mode.OperationState = 2;
                mode.UpdateRemark = OperateName + ":云平台取消了续期:" + OperateTime;
                mode.Upload = 1;
                if (bll.Update(mode) > 0)
                {
                    // After cancelling, whatever GetCareffectivelog returns for the vehicle sets
                    // its end time; with no log, the end time becomes midnight today. The reply is
                    // 200 once a renewal was found, whether or not Update changed a row.
                    Careffectivelog cmode = bll.GetCareffectivelog(mode.IId);
                    if (cmode != null)
                    {
                        pkbll.UpdateEndTime(mode.IId, cmode.Etime.Value);
                    }
                    else
                    {
                        pkbll.UpdateEndTime(mode.IId, Convert.ToDateTime(DateTime.Now.ToShortDateString()));
                    }
                }
                return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });
            }
            else
            {
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的车辆信息" });
            }
        }
        #endregion
        #endregion
        #region 电子签单记录上传
        /// <summary>
        /// Applies an electronic sign-bill pushed by the cloud to the plate's in-lot record:
        /// FreeLogo 2 on the record, a zero-amount charge and a SignbillRecord, all saved by
        /// ChargeRecordLogic.ElectronicSignBill. Visit and audit times must parse as dates,
        /// otherwise the action throws, because there is no try block.
        /// </summary>
        [HttpPost]
        public object ElectronicSignBill([FromBody]SignbillRecordInfo model)
        {
            LogHelper.WriteLog($@"電子签单推送:{model.PlateNo}");
            InOutRecordLogic ilog = new InOutRecordLogic();
            InOutRecord ioRecord = new InOutRecord();
            ioRecord = ilog.GetInRecord(model.PlateNo);
            if (ioRecord != null && ioRecord.Id != null)
            {
                ioRecord.FreeLogo = 2;//电子签单
                ChargeRecordLogic mode = new ChargeRecordLogic();
                ChargeRecord jlMode = new ChargeRecord();
                jlMode.Rid = Guid.NewGuid().ToString().Replace("-", "");
                jlMode.OrderNum = model.OrderNo;
                jlMode.EquipmentNo = "";
                jlMode.LogId = Convert.ToInt64(ioRecord.Id);
                jlMode.MembersId = "0";
                jlMode.PlateNo = model.PlateNo;
                jlMode.PayAmount = 0;
                jlMode.FreeId = model.FreeId;
                jlMode.OType = (int)PType.sign;//支持类型
                // The charge has PayType 2, Num 1 and amount 0. EquipmentNo is assigned twice, and
                // the later server marker is the value kept.
                jlMode.PayType = 2;//支付类型
                jlMode.PayTime = DateTime.Now;
                jlMode.ChargeState = 1;
                jlMode.CreateTime = DateTime.Now;
                jlMode.CreateName = "系统";
                jlMode.ORemark = "签单全免";
                jlMode.ChargeRemark = "";
                jlMode.TimeNum = 0;
                jlMode.Num = 1;
                jlMode.EquipmentNo = "System-Server";
                SignbillRecord signbillmode = new SignbillRecord();
                // The id is the first 8 bytes of a new GUID read as a signed 64-bit integer, so
                // its text form can be negative.
                signbillmode.Id = System.BitConverter.ToInt64(System.Guid.NewGuid().ToByteArray(), 0).ToString();
                signbillmode.OrderNo = model.OrderNo;
                signbillmode.PlateNo = model.PlateNo;
                signbillmode.State = 1;
                signbillmode.RecordId = ioRecord.Id;
                signbillmode.CompanyName = model.CompanyName;
                signbillmode.VisitingName = model.VisitingName;
                signbillmode.Phone = model.Phone;
                signbillmode.Reason = model.Reason;
                signbillmode.VisitingTime = Convert.ToDateTime(model.VisitingTime);
                signbillmode.AuditName = model.AuditName;
                signbillmode.AuditTime = Convert.ToDateTime(model.AuditTime);
                signbillmode.CreateTime = DateTime.Now;
                signbillmode.Remark = string.Empty;
                if (mode.ElectronicSignBill(ioRecord, jlMode, signbillmode) > 0)
                {

                    return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });
                }
                else
                {
                    return ApiResponseHelper.ToJson(new { Code = 203, Message = "系统处理数据失败" });
                }
            }
            else
            {
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的车辆信息" });
            }
        }
        #endregion
        #region 共享停车位扫描入场
        /// <summary>
        /// 共享停车位扫描入场
        /// </summary>
        [HttpGet]
        public object SharedScanningApproach(string plateNo)
        {
            // Re-admits a shared-space vehicle. Only an in-lot record with SharedLogo 2 is updated
            // through UpdateSharedWay and announced with a SharedEnter message; every other
            // outcome returns 202.
            LogHelper.WriteLog("共享车位入场:" + plateNo);
            try
            {
                InOutRecordLogic bll = new InOutRecordLogic();
                InOutRecord model = bll.GetInRecord(plateNo);
                if (model != null)
                {
                    if (model.SharedLogo == 2)//共享车位离场未归还
                    {
                        bll.UpdateSharedWay(model.PId);
                        ParkingRecordBll bllp = new ParkingRecordBll();
                        // SharedEnter message with the plate, record id, entry lane and a
                        // timestamp, sent to ServerIP on port 8830.
                        var sendMsg = "SharedEnter_" + model.InPlate + "_" + model.Id + "_" + model.InNum + "_" + DateTime.Now.ToString("yyyyMMddhhssmmfff");
                        bllp.SendClintInfo(ServerIP, 8830, sendMsg);
                        return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });

                    }
                }
                else
                {
                    return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的停车信息" });
                }
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的停车信息" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "SharedScanningApproach_共享车位入场", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 固定车过期扫描入场
        /// <summary>
        /// 固定车过期扫描入场
        /// </summary>
        [HttpGet]
        public object FixCarScanningApproach(string plateNo)
        {
            // Sends the same SharedEnter message for an expired fixed vehicle, but only when its
            // in-lot record entered within the last 10 minutes. It changes no data.
            LogHelper.WriteLog("固定车过期入场:" + plateNo);
            try
            {
                InOutRecordLogic bll = new InOutRecordLogic();
                InOutRecord model = bll.GetInRecord(plateNo);
                if (model != null)
                {
                    if (model.InTime >= DateTime.Now.AddMinutes(-10))
                    {
                        ParkingRecordBll bllp = new ParkingRecordBll();
                        var sendMsg = "SharedEnter_" + model.InPlate + "_" + model.Id + "_" + model.InNum + "_" + DateTime.Now.ToString("yyyyMMddhhssmmfff");
                        bllp.SendClintInfo(ServerIP, 8830, sendMsg);
                        return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });

                    }

                }
                else
                {
                    return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的停车信息" });
                }
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的停车信息" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "FixCarScanningApproach_固定车过期入场", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 拍照获取图片
        /// <summary>
        /// Returns the entry photo, the exit photo or both of a record as Base64: type 1 for entry,
        /// 2 for exit, 3 for both. Stored paths are appended to the ApiServer setting before
        /// loading. Any other type, a record without photos, or no record at all gives 202.
        /// </summary>
        [HttpGet]
        public object ImageToObtain(string recordId, int type)
        {
            try
            {
                InOutRecordLogic ilogc = new InOutRecordLogic();
                InOutRecord mode = ilogc.GetOutRecord(recordId);
                if (mode != null && mode.Id != null)
                {
                    var ApiIp = SettingHelper.GetXmlFileNodeValue("ApiServer");
                    PImageInfo info = new PImageInfo();
                    info.RecordId = recordId;
                    if (type == 1 || type == 3)
                    {
                        if (mode.InCarImg != string.Empty && mode.InCarImg != null)
                        {
                            info.InImage = UtilCommon.ImgToBase64String(ApiIp + mode.InCarImg);
                        }
                    }
                    if (type == 2 || type == 3)
                    {
                        if (mode.OutCarImg != string.Empty && mode.OutCarImg != null)
                        {
                            info.OutImage = UtilCommon.ImgToBase64String(ApiIp + mode.OutCarImg);
                        }
                    }
                    if (info.InImage == null && info.OutImage == null)
                    {
                        return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的记录信息" });
                    }
                    else
                    {
                        return ApiResponseHelper.ToJson(new { Code = 200, Message = "success", Data = info });
                    }
                }
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的记录信息" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "ImageToObtain_车牌图片获取", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 获取电子优惠卷类型

        /// <summary>
        /// Lists the discount definitions of the electronic free type, copying five fields of each.
        /// An empty list gives 202.
        /// </summary>
        [HttpGet]
        public object GetElectronicFree()
        {
            try
            {
                OptimalFreeLogic m = new OptimalFreeLogic();
                List<OptimalFree> lstOptimal = m.GetList((int)FreeType.electronicFree);
                List<OptimalFreeInfo> optimalInfo = new List<OptimalFreeInfo>();
                if (lstOptimal.Count > 0)
                {
                    foreach (var item in lstOptimal)
                    {
                        OptimalFreeInfo info = new OptimalFreeInfo();
                        info.Fid = item.Fid;
                        info.Type = item.Type;
                        info.Name = item.Name;
                        info.AmountTime = item.AmountTime;
                        info.Remark = item.Remark;
                        optimalInfo.Add(info);
                    }
                    return ApiResponseHelper.ToJson(new { Code = 200, Message = "success", Data = optimalInfo });
                }
                else
                {
                    return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的记录信息" });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "ImageToObtain_车牌图片获取", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 获取支付二维码

        /// <summary>
        /// Quotes the fee for the car with the latest pay record on a lane. An empty channel
        /// becomes lane 0, the pay record must be at most 3 minutes old, and CalculateCostOperate
        /// produces the quote from the pay record's plate and record id.
        /// </summary>
        [HttpGet]
        public object GetOutPayRecord(string channel, string parkId)
        {
            OutPayRecordLogic bll = new OutPayRecordLogic();
            Renvavex.Entity.PRecord.OutPayRecord outmode = bll.GetOutPayRecord(int.Parse(channel == string.Empty ? "0" : channel));
            if (outmode != null)
            {
                if (outmode.CreateTime >= DateTime.Now.AddMinutes(-3))
                {
                    string message;
                    ChargeCalculate calculateMode = CalculateCostOperate(outmode.PlateNo, outmode.RecordId, out message);
                    if (message == "200" && calculateMode != null)
                    {

                        return ApiResponseHelper.ToJson(
                            new { Code = 200, Message = "success", Data = calculateMode });

                    }
                    else if (message == "202")
                    {
                        return ApiResponseHelper.ToJson(
                            new { Code = 202, Message = "没有查询到相应的停车信息" });
                    }
                    else
                    {
                        return ApiResponseHelper.ToJson(
                            new { Code = 500, Message = "faile" });
                    }
                }
            }
            return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的记录信息" });


        }
        #endregion
        #region 栏杆机开关闸操作
        /// <summary>
        /// Passes a barrier open/close request to the lane host. The reply is 200 unless sending
        /// threw.
        /// </summary>
        [HttpGet]
        public object RailingMachineOpenClose(string channel, string ipInfo, string operateType, string deviceType)
        {
            LogHelper.WriteLog("栏杆机开关闸操作,通道:" + channel + ",设备IP:" + ipInfo);
            if (RailingMachineOperate(channel, ipInfo, operateType, deviceType) == "200")
            {
                return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });

            }
            else
            {
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        /// <summary>
        /// Only device type "5" sends anything: a RailingMachine message with the channel, the
        /// device address, the operation and a timestamp. Other device types also report "200"
        /// without sending.
        /// </summary>
        private string RailingMachineOperate(string channel, string ipInfo, string operateType, string deviceType)
        {
            string message = "";
            try
            {
                if (deviceType == "5")
                {
                    ParkingRecordBll bllp = new ParkingRecordBll();
                    var sendMsg = ("RailingMachine_" + channel + "_" + ipInfo + "_" + operateType + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                    bllp.SendClintInfo(ServerIP, 8830, sendMsg);
                }

                message = "200";
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "RailingMachineOperate_栏杆机开闸关闸操作", ex.Message + "_" + ex.StackTrace);
                message = "500";
            }
            return message;
        }
        #endregion
        #region 车牌校正上传
        /// <summary>
        /// Posts a corrected entry plate for a record to the cloud's
        /// /ParkingOffline/InPlateCorrection path and logs the reply. Errors are logged and
        /// rethrown to the caller.
        /// </summary>
        public void InPlateCorrection(string recordId, string plateNo)
        {
            try
            {

                //先做记录上传
                string ss = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(new PlateCorrectionRecord
                {
                    ParkId = this.ParkId,
                    RecordId = recordId,
                    PlateNo = plateNo
                }), CloudUrl + "/ParkingOffline/InPlateCorrection", 10000);
                MyLog.WriteLog.WriteLogMessage(plateNo + ":车牌校正:" + ss);

            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "InPlateCorrection_入场车牌的校正上传", ex.Message + "_" + ex.StackTrace);
                throw ex;
            }
        }
        #endregion
        #region 出入场记录上传
        /// <summary>
        /// Uploads in two phases. First come up to 50 exited records still flagged for upload whose
        /// exit was at least one minute ago: each record's entry is sent first when ISUpload is 1,
        /// then the exit with its charges, and accepted ids are marked in a finally block. Second
        /// come up to 50 records with State 1 and ISUpload 1 that entered at least two minutes ago,
        /// sent as entries in entry order. An exception in the first phase is rethrown after the
        /// marking, so the second phase does not run.
        /// </summary>
        [HttpPost]
        public void InOutRecordUpload()
        {
            //出口初始化
            InOutRecordLogic inlogc = new InOutRecordLogic();
            int total = 0;
            // The area and channel lists are loaded once and passed to SendInRecord, which uses
            // them to turn ids into names.
            List<ParkingArea> plist = new ParkingAreaLogic().GetList();
            List<Channel> clist = new ChannelLogic().GetList();
            string resultC; string logmessageOut = ""; string logmessageIn = "";

            try
            {
                //出口记录上传
                List<InOutRecord> listOut = inlogc.GetOutList(0, 50, ref total,
                        string.Format(" State=2 and (ISUpload=2 or ISUpload=1) and OutTime<='{0}'", DateTime.Now.AddMinutes(-1)));
                if (listOut.Count > 0)
                {
                    // Business types and discount definitions are loaded once for the name lookups
                    // inside the loop.
                    var bussType = new BusinessTypeLogic().GetList();
                    var optList = new OptimalFreeLogic().GetList();
                    string ioIds = string.Empty;
                    foreach (InOutRecord mode in listOut)
                    {
                        // All record ids are joined into one comma list so that a single
                        // GetRecordList query fetches the charges for the whole batch. Each record
                        // later selects its own rows by LogId.
                        ioIds = ioIds + mode.Id + ",";
                    }
                    DataTable dt=null;
                    if(ioIds!=string.Empty)
                    {
                        ioIds = ioIds.Substring(0, ioIds.Length - 1);
                        dt = new Logic.PRecord.ChargeRecordLogic().GetRecordList(ioIds);
                    }                                      
                    foreach (var mode in listOut)
                    {
                        string ms = "-100";
                        // ISUpload 1 means the entry has not been accepted yet, so it is sent
                        // first, and the exit follows only if the cloud answered 200 or 201.
                        // ISUpload 2 goes straight to the exit.
                        if (mode.ISUpload == 1)
                        {
                            ms = SendInRecord(mode, ParkId, ApiServer, Key, CloudUrl, plist, clist);
                        }
                        if (ms == "200" || ms == "201" || mode.ISUpload == 2)
                        {
                            if (mode.State == 2)//出场记录
                            {
                                OutRecordInfo info = new OutRecordInfo();
                                info.RecordId = mode.Id.ToString();
                                info.ParkId = ParkId;

                                info.LMemberId = mode.MembersId.ToString();
                                // The business type falls back to the temporary-vehicle text when
                                // no business type id matches.
                                string BusiType = "临时车";

                                foreach (var n in bussType)
                                {
                                    if (mode.BusinessType.ToString() == n.BId)
                                    {
                                        BusiType = n.BusinessName;
                                        break;
                                    }
                                }
                                info.BusinessType = BusiType;
                                string logoName = string.Empty;
                                foreach (var item in clist)
                                {
                                    if (mode.OutNum.ToString() == item.Id)
                                    {
                                        logoName = item.ChannelName;
                                        break;
                                    }
                                }
                                info.OutNum = logoName;

                                info.OutPlateImg = "";
                                info.OutDate = mode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                                info.OutDiscernPlate = mode.OutPlate;
                                info.OutAffirmPlate = mode.OutPorrectionPlate;

                                info.PlateSimilar = mode.InOutSimilar.ToString();
                                info.CarType = mode.CarType;
                                info.OutPlateImg = mode.OutCarImg;
                                info.Accounts = Convert.ToDouble(mode.Actual);
                                info.CashMoney = mode.CashCost.Value;
                                info.MobileMoney = mode.MobileCost.Value;
                                info.ElectronicMoney = mode.ElectronicCost.Value;
                                info.FreeMoney = mode.FreeCost.Value;
                                // The electronic amount reported as spent is capped at Accounts.
                                // Example: Accounts 50 with ElectronicMoney 80 gives 50, and
                                // ElectronicMoney 30 gives 30.
                                if (info.ElectronicMoney >= info.Accounts)
                                {
                                    info.ElectronicActual = info.Accounts;
                                }
                                else
                                {
                                    info.ElectronicActual = info.ElectronicMoney;
                                }
                                info.ORemark = mode.ORemark + " " + mode.Remark;
                                // The pay time and operate time fall back to the exit time when
                                // unset.
                                info.PayDate = mode.PayTimes == null ? mode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : mode.PayTimes.Value.ToString("yyyy-MM-dd HH:mm:ss");
                                info.OperateId = mode.OperateId;
                                info.OperateTime = mode.OperateTime == null ? mode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-') : mode.OperateTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');

                                List<PayRecordInfo> payLst = new List<PayRecordInfo>();
                                // These are the rows of the batch charge table that belong to this
                                // record. Each becomes a PayRecordInfo; FreeId is resolved to the
                                // discount name when present, and an empty Code is read as pay
                                // type 0.
                                DataRow[] rows = dt.Select(" LogId=" + mode.Id);
                                for (int i = 0; i < rows.Length; i++)
                                {
                                    var row = rows[i];
                                    PayRecordInfo payinfo = new PayRecordInfo();
                                    payinfo.RecordId = row["LogId"].ToString();
                                    payinfo.PlateNo = row["PlateNo"].ToString();
                                    payinfo.ParkId = ParkId;
                                    payinfo.PayMoney = Convert.ToDouble(row["PayAmount"] == null ? "0" : row["PayAmount"].ToString());
                                    payinfo.TimeNum = Convert.ToInt32(row["TimeNum"] == null ? "0" : row["TimeNum"].ToString());
                                    payinfo.FreeNum = int.Parse(row["Num"] == null ? "0" : row["Num"].ToString());
                                    payinfo.PayType = int.Parse(row["Code"].ToString() == "" ? "0" : row["Code"].ToString());//支付类型
                                    if (!string.IsNullOrEmpty(row["FreeId"].ToString()))
                                    {
                                        foreach (OptimalFree item in optList)
                                        {
                                            if (item.Fid == row["FreeId"].ToString())
                                            {
                                                payinfo.FreeDescribe = item.Name;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        payinfo.FreeDescribe = "";
                                    }

                                    payinfo.TerminalName = row["EquipmentNo"] == null ? "" : row["EquipmentNo"].ToString();
                                    payinfo.OrderNo = row["OrderNum"].ToString();
                                    payinfo.OperateId = row["CreateName"].ToString();
                                    payinfo.OperateTime = Convert.ToDateTime(row["CreateTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                                    payinfo.PayTime = Convert.ToDateTime(row["PayTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                                    payinfo.Remark = row["ChargeRemark"].ToString() + " " + row["ORemark"].ToString();
                                    payinfo.OrgName = row["OrgId"].ToString();
                                    payLst.Add(payinfo);
                                }

                                OutPayRecordInfo pinfo = new OutPayRecordInfo();
                                pinfo.OutRecord = info;
                                pinfo.DataList = payLst;

                                // The exit record and its charges go up together as one
                                // OutPayRecordInfo. The reply's Code is read from the JSON
                                // converted to XML, at root/Code.
                                resultC = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(pinfo).ToString(), CloudUrl + "/ParkingOffline/OutRecord", 10000);
                                MyLog.WriteLog.WriteLogMessage(info.OutDiscernPlate + ":出场上传返回:" + resultC);
                                string rs = JsonModel.GetJosnToxml(resultC).SelectSingleNode("root/Code").InnerText;
                                // 202 also counts as done, so a record the cloud has no match for
                                // is not sent again.
                                if (rs == "200" || rs == "202")//// 202 为系统上的数据不存在对应信息
                                {
                                    logmessageOut = logmessageOut + mode.PId + ",";
                                }
                            }
                            else
                            {
                                logmessageIn = logmessageIn + mode.PId + ",";

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "InOutRecordUpload_出口记录上传," + logmessageIn, ex.Message + "_" + ex.StackTrace);
                throw;
            }
            finally
            {
                // This runs even when the loop threw, so records the cloud already accepted are
                // marked and not sent again. Exit ids are marked with 2 and entry ids with 1.
                if (logmessageOut != string.Empty)
                    inlogc.UpdateInOutUpload(2, logmessageOut.Substring(0, logmessageOut.Length - 1));

                if (logmessageIn != string.Empty)
                    inlogc.UpdateInOutUpload(1, logmessageIn.Substring(0, logmessageIn.Length - 1));
            }
            try
            {
                // Oldest entries go first, each at least two minutes after entry. A reply of 200
                // or 201 marks the record uploaded.
                List<InOutRecord> listIn = inlogc.GetInList(0, 50, ref total,
                    string.Format(" State=1 and ISUpload=1 and InTime<='{0}'", DateTime.Now.AddMinutes(-2)), SqlSugar.OrderByType.Asc);
                if (listIn.Count > 0)
                {
                    string logNo = string.Empty;
                    foreach (InOutRecord mode in listIn)
                    {
                        string ms = SendInRecord(mode, ParkId, ApiServer, Key, CloudUrl, plist, clist);
                        if (ms == "200" || ms == "201")
                        {
                            logNo = logNo + mode.PId + ",";
                        }
                    }
                    if (logNo != string.Empty)
                    {
                        inlogc.UpdateInOutUpload(1, logNo.Substring(0, logNo.Length - 1));
                    }
                    
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "InOutRecordUploadN_入口记录上传", ex.Message + "_" + ex.StackTrace);
                throw ex;
            }
        }
        #endregion
        #region 值班号记录上传
        /// <summary>
        /// Uploads closed duty shifts (DState 2) still flagged Upload 1, one post each; a 200 or
        /// 201 reply sets Upload 2 and saves the shift. The action replies 200 whether or not the
        /// cloud accepted them. An exception stops the loop with 500, and the marks already saved
        /// stay.
        /// </summary>
        [HttpPost]
        public object DutyRecordUpload()
        {
            ChargeDutyLogic bll = new ChargeDutyLogic();
            try
            {
                var list = bll.GetDutyRecordList(string.Format(" DState=2 and Upload=1"));
                if (list.Count > 0)
                {
                    foreach (var mode in list)
                    {
                        Dutyinfo info = new Dutyinfo();
                        info.ParkId = ParkId;
                        info.DutyName = mode.DutyName;
                        info.Btime = mode.Btime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.Etime = mode.Etime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.Payment = mode.Payment.Value;
                        info.Actual = mode.Actual.Value;
                        info.CNum = mode.CNum.Value;
                        info.FreeMoney = mode.FreeMoney.Value;
                        info.FreeNum = mode.FreeNum.Value;
                        info.PreferentialMoney = mode.PreferentialMoney;
                        info.PreferentialNum = mode.PreferentialNum.Value;
                        info.Describe = mode.Describe;
                        info.CreateTime = mode.DutyTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.AuditName = mode.AuditName == null ? "" : mode.AuditName;
                        // AuditTime uses the default date text, while the other times use
                        // yyyy-MM-dd HH:mm:ss.
                        if (mode.AuditTime.HasValue)
                            info.AuditTime = mode.AuditTime.ToString();
                        else
                            info.AuditTime = "";
                        info.AuditRemark = mode.AuditRemark == null ? "" : mode.AuditRemark;
                        info.DState = mode.DState.Value;
                        info.FinanceName = mode.FinanceName == null ? "" : mode.FinanceName;
                        if (mode.FinanceTime.HasValue)
                            info.FinanceTime = mode.FinanceTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        else
                            info.FinanceTime = "";
                        info.FinanceRemark = mode.FinanceRemark == null ? "" : mode.FinanceRemark;
                        info.LogType = mode.LogType.Value;
                        // Code is read from the reply through the JSON-to-XML conversion at
                        // root/Code. A reply without that node throws, which ends the loop with
                        // 500.
                        var ss = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(info).ToString(), CloudUrl + "/ParkingOffline/DutyRecord", 10000);
                        MyLog.WriteLog.WriteLogMessage(mode.Id + ",值班记录返回:" + ss);
                        string rs = JsonModel.GetJosnToxml(ss).SelectSingleNode("root/Code").InnerText;
                        if (rs == "200" || rs == "201")
                        {
                            mode.Upload = 2;
                            bll.Update(mode);
                        }

                    }
                    return ApiResponseHelper.ToJson(
                                new { Code = "200", Message = "success", Data = "" });

                }
                else
                {
                    return ApiResponseHelper.ToJson(
                             new { Code = "200", Message = "success", Data = "" });
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "DutyRecordUpload_值班记录上传", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = "500", Message = "faile" });
            }
        }
        #endregion
        #region 心跳信息记录上传
        /// <summary>
        /// Sends one heartbeat containing space counts, today's entry and exit traffic, software
        /// heartbeat status and hardware status. It replies 200 once the post returned, whatever
        /// the cloud answered.
        /// </summary>
        [HttpPost]
        public object HeartUpload()
        {
            try
            {
                HeartbeatInfo info = new HeartbeatInfo();
                info.ParkId = ParkId;
                int temporaryCount = 0; int chargeNum = 0, fixNum = 0;
                ParkingAreaLogic bll = new ParkingAreaLogic();
                // GetSpaceNum fills the three counts by reference, and chargeNum is reported as
                // TotalNum.
                bll.GetSpaceNum(ref temporaryCount, ref chargeNum, ref fixNum);
                int InTraffic = 0, OutTraffic = 0;
                InOutRecordLogic inlogc = new InOutRecordLogic();
                // Traffic is counted from midnight today to now, reading Num from the first row.
                // An empty table counts as 0.
                DataTable _dtInRecord = inlogc.InTraffic(Convert.ToDateTime(DateTime.Now.ToShortDateString()), DateTime.Now);
                if (_dtInRecord.Rows.Count > 0)
                {
                    InTraffic = int.Parse(_dtInRecord.Rows[0]["Num"].ToString());
                }
                else
                {
                    InTraffic = 0;
                }
                _dtInRecord = inlogc.OutTraffic(Convert.ToDateTime(DateTime.Now.ToShortDateString()), DateTime.Now);
                if (_dtInRecord.Rows.Count > 0)
                {
                    OutTraffic = int.Parse(_dtInRecord.Rows[0]["Num"].ToString());
                }
                else
                {
                    OutTraffic = 0;
                }
                //当前车位剩余数   
                info.TotalNum = chargeNum;//总空间
                info.TemporaryNum = temporaryCount;//临时车位
                info.FixNum = fixNum;//月租车位
                info.InTraffic = InTraffic;
                info.OutTraffic = OutTraffic;
                //软件心跳结果集
                List<EquipmentInfo> d = new List<EquipmentInfo>();
                HeartBeatLogic blogc = new HeartBeatLogic();       
                int systemcode = 1;
                var listHeartBeat = blogc.GetList(" (Type=1 or Type=2)");
                if (listHeartBeat.Count > 0)
                {
                    int ii = 0;
                    foreach (var item in listHeartBeat)
                    {
                        EquipmentInfo equi = new EquipmentInfo();
                        equi.ID = ii + 1;
                        equi.EquipmentType = "软件";
                        equi.EquipmentName = item.Name;
                        equi.IP = item.IP;
                        equi.Port = "80";
                        // A software heartbeat older than 4 minutes is offline and sets
                        // SystemHeart to 2. The entries are numbered from 1, and the port is the
                        // fixed text 80.
                        if (item.UploadTime < DateTime.Now.AddMinutes(-4))
                        {
                            equi.Statue = "离线";
                            systemcode = 2;
                        }
                        else
                        {
                            equi.Statue = "在线";
                        }
                        ii++;
                        d.Add(equi);
                    }
                }
                info.SystemHeart = systemcode;
                info.SystemDescribe = JsonModel.Serialize(d);
                //硬件心跳
                int heartbeat = 1;
                var listEquipment = SettingHelper.GetEquipmentStatue();
                if (listEquipment != null)
                {
                    foreach (var item in listEquipment)
                    {
                        // Any offline device sets EquipmentHeart to 2. A null list keeps 1 and is
                        // serialized as it is.
                        if (item.Statue == "离线")
                        {
                            heartbeat = 2;
                            break;
                        }
                    }
                }

                info.EquipmentHeart = heartbeat;//硬件状态
                info.EquipmentDescribe = JsonModel.Serialize(listEquipment);

                var ss = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(info).ToString(), CloudUrl + "/ParkingOffline/HeartbeatRecord", 10000);
                MyLog.WriteLog.WriteLogMessage("心跳上传返回:" + ss);

                return ApiResponseHelper.ToJson(
                             new { Code = "200", Message = "success", Data = "" });


            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "HeartUpload_心跳上传", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = "500", Message = "faile" });
            }
        }
        #endregion
        #region 日记录信息汇总
        /// <summary>
        /// 日记录信息汇总
        /// </summary>
        [HttpGet]
        public object DayAggregate(string beginTime, string endTime)
        {
            try
            {
                // Summarises charges paid between beginTime and endTime: cash rows per operator,
                // free rows per discount, mobile rows per pay type, a totals row and two traffic
                // rows. Free rows add to Accounts but have PaySum set to 0, so the totals row's
                // Accounts includes them and its PaySum does not. Example: cash 100 in 2 payments,
                // free 30 in 1 and mobile 50 in 1 give Accounts 180, PaySum 150 and count 4.
                ChargeRecordLogic ilog = new ChargeRecordLogic();
                OptimalFreeLogic optbll = new OptimalFreeLogic();
                PayTypeLogic paylogc = new PayTypeLogic();
                InOutRecordLogic inlogc = new InOutRecordLogic();
                double account = 0; double sum = 0; int count = 0;
                List<DayAggregate> info = new List<DayAggregate>();
                StringBuilder strSql = new StringBuilder();
                // Both dates are reformatted as yyyy-MM-dd HH:mm:ss inside the where clause. Input
                // that cannot be parsed throws, and the action returns 500.
                strSql.Append(" 1=1 ");
                strSql.Append(string.Format(" and PayTime>='{0}'", Convert.ToDateTime(beginTime).ToString("yyyy-MM-dd HH:mm:ss")));
                strSql.Append(string.Format(" and PayTime<='{0}'", Convert.ToDateTime(endTime).ToString("yyyy-MM-dd HH:mm:ss")));
                var listCash = JsonModel.ConvertObject<List<DayAggregate>>(ilog.GroupOperatorCash(strSql.ToString() + " and PayType=1", "CreateName"));
                if (listCash.Count > 0)
                {
                    foreach (var mode in listCash)
                    {
                        mode.TypeName = "现金";
                        mode.Accounts = mode.PaySum;
                        info.Add(mode);
                        account += Convert.ToDouble(mode.Accounts);
                        sum += Convert.ToDouble(mode.PaySum);
                        count += int.Parse(mode.PayCount);
                    }
                }
                double freeAccount = 0; double freeSum = 0; int freeCount = 0;
                var listFree = JsonModel.ConvertObject<List<DayAggregate>>(ilog.GroupOperatorFree(strSql.ToString() + " and PayType=2"));
                if (listFree.Count > 0)
                {
                    var lstOpts = optbll.GetList();
                    foreach (var mode in listFree)
                    {
                        string freeTxt = string.Empty;
                        // The discount name is looked up by an Fid equal to the row's Type. No
                        // match leaves the name empty.
                        var lstOpt = lstOpts.Where(t => t.Fid == mode.Type).OrderByDescending(t => t.Fid).ToList();
                        if (lstOpt.Count > 0)
                        {
                            freeTxt = lstOpt[0].Name;
                        }
                        mode.TypeName = freeTxt;
                        mode.Accounts = mode.PaySum;
                        mode.PaySum = "0";
                        info.Add(mode);
                        account += Convert.ToDouble(mode.Accounts);
                        sum += Convert.ToDouble(mode.PaySum);
                        count += int.Parse(mode.PayCount);
                        freeAccount += Convert.ToDouble(mode.Accounts);
                        freeSum += Convert.ToDouble(mode.PaySum);
                        freeCount += int.Parse(mode.PayCount);
                    }

                }
                double payAccount = 0; double paySum = 0; int payCount = 0;
                // Mobile rows cover OType 3 and 4 with ChargeState 1, grouped by pay type. Type
                // must parse as an integer to match Pid.
                var listPay = JsonModel.ConvertObject<List<DayAggregate>>(ilog.GroupPayType(strSql.ToString() + " and OType in(3,4) and ChargeState=1"));
                if (listPay.Count > 0)
                {
                    var lstPayType = paylogc.GetList();
                    foreach (var mode in listPay)
                    {
                        string payName = string.Empty;
                        var lstPayTypes = lstPayType.Where(t => t.Pid == int.Parse(mode.Type)).OrderByDescending(t => t.Pid).ToList();
                        if (lstPayTypes.Count > 0)
                        {
                            payName = lstPayTypes[0].PayName;
                        }
                        mode.TypeName = payName;
                        mode.OperateName = "/";
                        mode.Accounts = mode.PaySum;
                        info.Add(mode);
                        account += Convert.ToDouble(mode.Accounts);
                        sum += Convert.ToDouble(mode.PaySum);
                        count += int.Parse(mode.PayCount);
                        payAccount += Convert.ToDouble(mode.Accounts);
                        paySum += Convert.ToDouble(mode.PaySum);
                        payCount += int.Parse(mode.PayCount);
                    }
                }
                DayAggregate mode1 = new DayAggregate();
                mode1.TypeName = "合计";
                mode1.OperateName = "/";
                mode1.Accounts = account.ToString();
                mode1.PaySum = sum.ToString();
                mode1.PayCount = count.ToString();
                info.Add(mode1);

                //入场数
                var dIn = inlogc.InTraffic(Convert.ToDateTime(beginTime), Convert.ToDateTime(endTime));
                int dInCount = 0;
                if (dIn.Rows.Count > 0)
                {
                    // Each traffic row adds Num across all rows returned for the range.
                    foreach (var mode in dIn.Select())
                    {
                        dInCount += int.Parse(mode["Num"].ToString());
                    }
                }
                DayAggregate mode2 = new DayAggregate();
                mode2.TypeName = "车流量";
                mode2.OperateName = "入场数";
                mode2.Accounts = "/";
                mode2.PaySum = "/";
                mode2.PayCount = dInCount.ToString();
                info.Add(mode2);
                //出场数
                var dOut = inlogc.OutTraffic(Convert.ToDateTime(beginTime), Convert.ToDateTime(endTime));
                int dOutCount = 0;
                if (dOut.Rows.Count > 0)
                {
                    foreach (var mode in dOut.Select())
                    {
                        dOutCount += int.Parse(mode["Num"].ToString());
                    }
                }
                DayAggregate mode3 = new DayAggregate();
                mode3.TypeName = "车流量";
                mode3.OperateName = "出场数";
                mode3.Accounts = "/";
                mode3.PaySum = "/";
                mode3.PayCount = dOutCount.ToString();
                info.Add(mode3);
                string ss = JsonModel.Serialize(info);
                MyLog.WriteLog.WriteLogMessage("日汇总信息:" + ss);
                return ApiResponseHelper.ToJson(
                            new { Code = "200", Message = "success", Data = info });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "DayAggregate_日记录信息汇总", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = "500", Message = "faile" });
            }
        }
        #endregion
        #region 月租车信息上传
        /// <summary>
        /// Uploads fixed vehicles flagged Upload 1 and shown, one post each to
        /// /ParkingCar/FixCarRecord. Only a 200 reply calls UpdateUpload for that vehicle. Before
        /// sending, the business type id, organisation id and average type id are turned into names
        /// or prices.
        /// </summary>
        [HttpPost]
        public object FixCarUpload()
        {
            ParkingCarLogic bll = new ParkingCarLogic();
            try
            {
                var list = bll.GetList(" Upload=1 and ISShow=1");
                if (list.Count > 0)
                {
                    var listBusiness = new BusinessTypeLogic().GetList();
                    var listAverage = new AverageRentalLogic().GetList();
                    var ListOrg = new SysOrganizeLogic().GetList();
                    foreach (var mode in list)
                    {
                        CarInfo info = new CarInfo();
                        info.RecordId = mode.Id;
                        info.ParkId = ParkId;
                        info.PlateNo = mode.PlateNo;
                        info.Name = mode.Name;
                        info.CardNum = mode.CardNum;
                        info.Address = mode.Address;
                        info.Phone = mode.Phone;
                        info.Brand = mode.Brand;
                        info.Color = mode.Color;
                        info.PlateType = mode.PlateType;
                        info.PlaceNum = mode.PlaceNum;
                        info.CarType = mode.CarType;
                        string bType = "月卡车";
                        if (listBusiness.Count > 0)
                        {
                            var lstBusiness = listBusiness.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                            if (lstBusiness.Count > 0)
                            {
                                bType = lstBusiness[0].BusinessName;
                            }
                        }
                        info.BusinessType = bType;
                        info.Compatibility = mode.Compatibility;
                        info.RecyclingState = mode.RecyclingState;
                        info.BeginTime = mode.BeginTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.EndTime = mode.EndTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.Remark = mode.Remark;
                        info.BlackWhite = mode.BlackWhite;
                        info.VipNo = mode.VipNo;
                        info.VipMoney = Convert.ToInt32(mode.VipMoney.ToString() == "" ? "0" : mode.VipMoney.ToString());
                        info.Channel = mode.Channel;
                        info.ChannelType = mode.ChannelType;
                        info.HourPeriod = mode.HourPeriod;
                        info.CreateTime = mode.CreateTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.CreateId = mode.CreateId;
                        if (mode.UpdateTime.HasValue)
                            info.UpdateTime = mode.UpdateTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.UpdateId = mode.UpdateId;
                        string orgName = string.Empty;
                        // OrgId "0" or null sends an empty organisation; any other value sends the
                        // matching organisation's FullName.
                        if (ListOrg.Count > 0 && mode.OrgId !="0" && mode.OrgId!=null)
                        {
                            var lstOrg = ListOrg.Where(t => t.Id == mode.OrgId.ToString()).OrderByDescending(t => t.Id).ToList();
                            if (lstOrg!=null && lstOrg.Count>0)
                            {
                                orgName = lstOrg[0].FullName.ToString();
                            }
                        }
                            info.OrgId = orgName;
                        string average = "0";
                        if (listAverage.Count > 0)
                        {
                            // An AverageType of 0, null or no match sends "0"; a match sends its
                            // UnitPrice.
                            if (mode.AverageType.ToString() != "0")
                            {
                                if (mode.AverageType != null)
                                {
                                    var lstAver = listAverage.Where(t => t.Id == mode.AverageType.ToString()).OrderByDescending(t => t.Id).ToList();
                                    if (lstAver.Count > 0)
                                    {
                                        average = lstAver[0].UnitPrice.ToString();
                                    }
                                }
                            }
                        }
                        info.AverageType = average;
                        info.Area = mode.Area;
                        var ss = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(info).ToString(), CloudUrl + "/ParkingCar/FixCarRecord", 10000);
                        var rs = JsonModel.GetJosnToxml(ss).SelectSingleNode("root/Code").InnerText;
                        if (rs == "200")
                        {
                            bll.UpdateUpload(mode.Id);
                        }
                    }
                }
                return ApiResponseHelper.ToJson(
                        new { Code = "200", Message = "success", Data = "" });

            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "FixCarUpload_月租车记录上传", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = "500", Message = "faile" });
            }
        }
        #endregion
        #region 月租车充值记录上传
        /// <summary>
        /// 月租车充值记录上传
        /// </summary>
        [HttpPost]
        public object CareffectiveRecordUpload()
        {
            // Uploads renewal logs flagged Upload 1 to /ParkingCar/CareffectiveRecord. Only a 200
            // reply calls UpdateUpload; Upload 2 is set on the in-memory copy only.
            CareffectiveLogic bll = new CareffectiveLogic();
            try
            {
                var list = bll.GetCareffectivelogList(" Upload=1");
                if (list.Count > 0)
                {
                    var listBusiness = new BusinessTypeLogic().GetList();
                    var listAverage = new AverageRentalLogic().GetList();
                    foreach (var mode in list)
                    {
                        CareffectiveLog info = new CareffectiveLog();
                        info.ParkId = ParkId;
                        info.IId = mode.IId;
                        info.RenewalPlate = mode.RenewalPlate;
                        info.Btime = mode.Btime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.Etime = mode.Etime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        double fee = 0;
                        string feeType = string.Empty;
                        if (listAverage.Count > 0)
                        {
                            if (mode.RenewalType.ToString() != "0")
                            {
                                var lstAver = listAverage.Where(t => t.Id == mode.RenewalType.ToString()).OrderByDescending(t => t.Id).ToList();
                                if (lstAver.Count > 0)
                                {
                                    fee = lstAver[0].UnitPrice.Value;
                                    feeType = lstAver[0].TypeName.ToString();
                                }
                            }
                        }
                        info.RenewalType = feeType;
                        // Convert.ToInt32 rounds to the nearest integer, with ties going to the
                        // even number. Example: 12.5 becomes 12 and 13.5 becomes 14. The same
                        // applies to Accounts and PaidNo.
                        info.RenewalPrice = Convert.ToInt32(fee);
                        info.DayNum = mode.DayNum;
                        info.Accounts = Convert.ToInt32(mode.Accounts);
                        info.PaidNo = Convert.ToInt32(mode.PaidNo);
                        info.Describe = mode.Describe;
                        info.CreateId = mode.CreateId;
                        info.CreateTime = mode.CreateTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.UpdateId = mode.UpdateId;
                        if (mode.UpdateTime.HasValue)
                            info.UpdateTime = mode.UpdateTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.UpdateRemark = mode.UpdateRemark;
                        info.AuditName = mode.AuditName;
                        if (mode.AuditTime.HasValue)
                            info.AuditTime = mode.AuditTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.AuditRemark = mode.AuditRemark;
                        info.OperationState = mode.OperationState;
                        info.AuditState = mode.AuditState;
                        info.FinaceName = mode.FinaceName;
                        if (mode.FinaceTime.HasValue)
                            info.FinaceTime = mode.FinaceTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        info.FinaceRemark = mode.FinaceRemark;
                        info.OperateType = mode.OperateType;
                        info.OrderNum = mode.OrderNum;
                        info.SourceType = mode.SourceType;
                        string bType = "月卡车";
                        if (listBusiness.Count > 0)
                        {
                            var lstBusiness = listBusiness.Where(t => t.BId == mode.BType.ToString()).OrderByDescending(t => t.BId).ToList();
                            if (lstBusiness.Count > 0)
                            {
                                bType = lstBusiness[0].BusinessName;
                            }
                        }
                        info.BusinessType = bType;
                        var ss = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(info).ToString(), CloudUrl + "/ParkingCar/CareffectiveRecord", 10000);
                        MyLog.WriteLog.WriteLogMessage(mode.RenewalPlate + ":续费记录上传:" + ss);
                        if (JsonModel.GetJosnToxml(ss).SelectSingleNode("root/Code").InnerText == "200")
                        {
                            mode.Upload = 2;
                            bll.UpdateUpload(mode.Id);
                        }
                    }
                }
                return ApiResponseHelper.ToJson(
                        new { Code = "200", Message = "success", Data = "" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "CareffectiveRecordUpload_充值记录上传", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = "500", Message = "faile" });
            }
        }
        #endregion
        #region 异常记录信息上传
        /// <summary>
        /// 异常记录信息上传
        /// </summary>
        [HttpPost]
        public object EbnormalRecordUpload()
        {
            // Uploads the first page of up to 10 abnormal records flagged Upload 1 with log type 1
            // or 2. A reply of 200 or 201 calls UpdateState with 2 for that record. Each call
            // handles only one page, so a backlog is worked off over several calls.
            EbnormalRecordLogic bll = new EbnormalRecordLogic();
            try
            {
                int total = 0;
                var list = bll.GetRecordList(1, 10, ref total, string.Format(" Upload=1 and (LogType=2 || LogType=1)"));
                if (list.Count > 0)
                {
                    foreach (var mode in list)
                    {
                        var ss = ResponseModels.RequestPost.PostDataToUrl(
                                JsonModel.Serialize(new EbnormalrecordInfo()
                                {
                                    ParkId = ParkId,
                                    RecordId = mode.Id,
                                    EquipmentNo = mode.EquipmentNo,
                                    InOutNum = mode.ChannelName,
                                    LogId = mode.LogId,
                                    PlateNo = mode.PlateNo,
                                    FreeType = mode.FreeName,
                                    OperateTime = mode.OperateTime.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                                    OperateName = mode.OperateName,
                                    Remark = mode.Remark,
                                    Attachment = mode.Attachment,
                                    LogType = mode.LogType                                   
                                }).ToString(), CloudUrl + "/ParkingOffline/EbnormalRecord", 10000);
                        MyLog.WriteLog.WriteLogMessage("手动开闸记录返回:" + ss);
                        var rs = JsonModel.GetJosnToxml(ss).SelectSingleNode("root/Code").InnerText;
                        if (rs == "200" || rs == "201")
                        {
                            bll.UpdateState(2, mode.Id);
                        }
                    }
                    return ApiResponseHelper.ToJson(
                            new { Code = "200", Message = "success", Data = "" });
                }
                else
                {
                    return ApiResponseHelper.ToJson(
                           new { Code = "200", Message = "success", Data = "" });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "EbnormalRecordUpload_手动开闸记录上传", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = "500", Message = "faile" });
            }
        }
        #endregion
        #region 移动端上定的支付记录数据对账上传
        /// <summary>
        /// 移动支付对账记录上传
        /// </summary>
        [HttpPost]
        public object ReconciliationRecord(string date)
        {
            // Uploads all mobile charges of one day in a single post for reconciliation. The range
            // starts at the given date and stops before the next day, with OType 3 and a non-zero
            // pay type. An empty day replies 200 without posting; otherwise the reply follows the
            // cloud's Code.
            try
            {
                ChargeRecordLogic bll = new ChargeRecordLogic();
                //移动端支付集合
                string strMobilePaywhere = string.Format(" PayTime>='{0}' and PayTime<'{1}' and OType=3 and PayType!=0", Convert.ToDateTime(date), Convert.ToDateTime(date).AddDays(1));
                List<PayRecord> lstMobilePayRecord = bll.GetPayRecordList(strMobilePaywhere);
                if (lstMobilePayRecord.Count > 0)
                {
                    List<Reconciliation> lstRecon = new List<Reconciliation>();
                    foreach (PayRecord item in lstMobilePayRecord)
                    {
                        Reconciliation mode = new Reconciliation();
                        // PaymentType maps the local pay type back to the cloud id. CreateDatetime
                        // is the payment time, while TradingDate is the requested date at 00:00.
                        mode.RecordId = item.Id;
                        //雲端停車場編號
                        mode.ParkId = ParkId;
                        //雲端訂單號
                        mode.ChannelOrderNo = item.OrderNum;
                        //支付方式
                        mode.PaymentType = SettingHelper.GetCloudPayTypeId(item.PayType.ToString());
                        //創建時間
                        mode.CreateDatetime = Convert.ToDateTime(item.PayTime).ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                        //支付金额
                        mode.PaymentAmount = item.PayAmount;
                        //挂账车牌
                        mode.ProductName = item.PlateNo;
                        //優惠券代碼
                        mode.CouponCode = "";
                        //备注
                        mode.Memo = "";
                        //优惠券时长
                        mode.CouponDuration = 0;
                        //支付时间
                        mode.TradingDate = Convert.ToDateTime(date).ToString("yyyy-MM-dd HH:mm:ss");
                        lstRecon.Add(mode);
                    }
                    string aa = JsonModel.Serialize(lstRecon);
                    MyLog.WriteLog.WriteLogMessage("移动支付对账记录上传:" + aa);
                    var ss = ResponseModels.RequestPost.PostDataToUrl(aa.ToString(), CloudUrl + "/ParkingOffline/ReconciliationRecord", 90000);
                    MyLog.WriteLog.WriteLogMessage("对账记录返回:" + ss);
                    if (JsonModel.GetJosnToxml(ss).SelectSingleNode("root/Code").InnerText == "200")
                    {
                        return ApiResponseHelper.ToJson(
                              new { Code = "200", Message = "success" });
                    }
                    else
                    {
                        return ApiResponseHelper.ToJson(
                           new { Code = "500", Message = "faile" });
                    }

                }
                else
                {
                    return ApiResponseHelper.ToJson(
                              new { Code = "200", Message = "success" });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "ReconciliationRecord_对账记录上传", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = "500", Message = "faile" });
            }
        }
        #endregion
        #region 获取月租车效期信息
        /// <summary>
        /// Returns renewal information for an active fixed vehicle. A recordId is preferred and
        /// must point at an active vehicle; otherwise the plate is used. Only a vehicle with
        /// RecyclingState 1 and BlackWhite 1 gets an answer, and everything else gets 202.
        /// </summary>
        [HttpGet]
        public object GetFixCarValidation(string plateNo, string recordId)
        {
            CareffectiveLogic bll = new CareffectiveLogic();
            ParkingCarLogic pkbll = new ParkingCarLogic();
            ParkingFixCar entity = null;
            if (recordId != null && recordId != string.Empty)
            {
                entity = pkbll.Get(recordId);
                if (!(entity != null && entity.RecyclingState == 1))
                    entity = null;
            }
            else if (entity == null && plateNo != null && plateNo != string.Empty)
            {
                entity = pkbll.GetPlateNo(plateNo);
                if (entity == null || entity.Id == null)
                    entity = null;
            }
            if (entity != null && entity.Id != null)
            {
                if (entity.RecyclingState == 1 && entity.BlackWhite == 1)
                {
                    Careffectivelog model = bll.GetCareffectivelog(entity.Id);
                    var listAverage = new AverageRentalLogic().GetList();
                    CarEffective info = new CarEffective();
                    // EndTime is the latest renewal log's Etime, or midnight today when there is
                    // none, with slashes turned into dashes. PlateNo and RecordId echo the inputs,
                    // so either one may be empty.
                    info.EndTime = ((model == null || model.Etime == null) ? DateTime.Now.ToShortDateString() + " 00:00:00" : (model.Etime).ToString()).Replace('/', '-');
                    info.PlateNo = plateNo;
                    info.RecordId = recordId;
                    string robId = "";
                    string robName = "";
                    string rodPrice = "";
                    if (listAverage.Count > 0)
                    {
                        // The renewal type name, id and price come from the average-rental entry
                        // matching the vehicle's AverageType. No match leaves all three empty.
                        var lstAver = listAverage.Where(p => p.Id.ToString() == entity.AverageType.ToString()).ToList();
                        if (lstAver.Count > 0)
                        {
                            robName = lstAver[0].TypeName;
                            robId = lstAver[0].Id;
                            rodPrice = lstAver[0].UnitPrice.ToString();
                        }
                    }
                    info.RenewalType = robName;
                    info.RenewalPrice = rodPrice;
                    info.RenewalTypeId = robId;
                    string ss = JsonModel.Serialize(info);
                    MyLog.WriteLog.WriteLogMessage("月租车续费信息查询" + ss);
                    return ApiResponseHelper.ToJson(new { Code = "200", Message = "success", Data = info });
                }
            }
            return ApiResponseHelper.ToJson(
           new { Code = "202", Message = "未找到匹配记录信息" });
        }
        #endregion
        #endregion
        #region 手机支付代扣操作
        /// <summary>
        /// 手机支付代扣操作
        /// </summary>
        /// <param name="plateNo"></param>
        /// <param name="recordId"></param>
        /// <param name="payAmount"></param>
        /// <param name="payChannel"></param>
        /// <param name="authcode"></param>
        /// <param name="remark"></param>
        /// <param name="equipmentNo"></param>
        /// <param name="userName"></param>
        /// <param name="payActual"></param>
        /// <returns></returns>
        [HttpGet]
        public object MicroPayOperate(string plateNo, string recordId, string payAmount, string payChannel, string authcode, string remark, string equipmentNo, string userName, string payActual)
        {
            // Charges a payment code presented by the customer through the cloud, and books it
            // locally on success. The payChannel argument is replaced by the type
            // ConvertHelper.GetPayType derives from authcode. A type of 0 or an empty code is
            // refused with 201 before any call is made.
            try
            {
                LogHelper.WriteLog(plateNo + ",扫描枪扫描支付......");
                int chrg = Utility.Format.ConvertHelper.GetPayType(authcode);
                payChannel = chrg.ToString();
                if (payChannel == "0" || authcode == null || authcode == string.Empty)
                {
                    return ApiResponseHelper.ToJson(new { Code = "201", Message = "faile" });
                }
                // The order number is a timestamp followed by the auth code, and payChannel is
                // converted to the cloud's pay-type id.
                MicroOrderInfo order = new MicroOrderInfo()
                {
                    plateNo = plateNo,
                    parkId = ParkId,
                    recordId = recordId,
                    payAmount = payAmount,
                    payChannel = SettingHelper.GetCloudPayTypeId(payChannel),//支付方式
                    authcode = authcode,
                    desc = remark,
                    orderNo = DateTime.Now.ToString("yyyyMMddHHmmssfffff") + authcode
                };
                string body = JsonModel.Serialize(order);
                // The signature is built in steps. The order is turned into a map and its pairs
                // are joined in order by JsonModel.OrderByStr. The result is Base64-encoded,
                // suffixed with "&key=" and the Key field, and hashed with MD5 into 32 lowercase
                // hex characters, which are sent as the sign query value. NativePayOperate signs
                // the same way.
                string sign = Encrypt.MD5(Encrypt.Base64Encode(JsonModel.OrderByStr(JsonModel.ToMap(order))) + "&key=" + Key, 32).ToLower();

                string message = ResponseModels.RequestPost.PostDataToUrl(body, CloudUrl + "/CloudLocal/MicroPayOrder?sign=" + sign, 10000);
                LogHelper.WriteLog("扫描枪扫描结果:" + message);
                var mode = JsonModel.Deserialize<CCommonResult<MicroResult>>(message);
                if (mode.Code == 200)
                {
                    MicroResult r = mode.Data;
                    ChargeRecordLogic ilogc = new ChargeRecordLogic();
                    InOutRecord mr = new InOutRecordLogic().GetOutRecord(recordId);
                    // On a 200 reply the record's MobileCost grows by payAmount and PayTimes
                    // becomes now. The charge is stored with the transaction number returned by
                    // the cloud.
                    mr.MobileCost = mr.MobileCost + Convert.ToDouble(payAmount);//手机支付金额 
                    mr.PayTimes = DateTime.Now;

                    ChargeRecord jlMode = new ChargeRecord();
                    jlMode.Rid = Guid.NewGuid().ToString().Replace("-", "");
                    jlMode.OrderNum = r.transaction_num;
                    jlMode.LogId = Convert.ToInt64(recordId);
                    jlMode.MembersId = "0";
                    jlMode.PlateNo = plateNo;
                    jlMode.PayAmount = Convert.ToDouble(payAmount);
                    jlMode.OType = (int)PType.mobilepay;//支持类型
                    jlMode.PayType = int.Parse(payChannel);//支付类型
                    jlMode.PayTime = mr.PayTimes;
                    jlMode.ChargeState = 1;
                    jlMode.CreateTime = DateTime.Now;
                    jlMode.CreateName = userName == "" ? "系统" : userName;
                    jlMode.ORemark = "付款码支付";
                    jlMode.ChargeRemark = "正常推送收費";
                    jlMode.TimeNum = 0;
                    jlMode.Num = 0;
                    jlMode.EquipmentNo = equipmentNo;
                    // MobileCustomRecord receives payActual as the amount due and payActual minus
                    // payAmount as the difference. Example: payActual 100 and payAmount 80 pass
                    // 100, 20, and 80 as payable.
                    ChargeCustomRecord chargeCust = MobileCustomRecord(jlMode.LogId, plateNo, jlMode.PayTime.Value, Convert.ToDouble(payActual), Convert.ToDouble(payActual) - Convert.ToDouble(payAmount), jlMode.PayType.Value, Convert.ToDouble(payAmount));
                    // The result of MobilePayOperate is not inspected; the reply is 200 once it
                    // returns.
                    ilogc.MobilePayOperate(mr, jlMode, chargeCust);
                    return ApiResponseHelper.ToJson(new { Code = "200", Message = "success" });

                }
                else
                {
                    LogHelper.WriteLog(plateNo + ",扫描枪扫描支付失败......");
                    return ApiResponseHelper.ToJson(new { Code = "201", Message = "faile" });
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "MicroPayOperate_扫描枪扫描支付码", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 手机扫码代扣操作
        /// <summary>
        /// 二维码支付
        /// </summary>
        /// <param name="plateNo"></param>
        /// <param name="recordId"></param>
        /// <param name="payAmount"></param>
        /// <param name="payChannel"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        [HttpGet]
        public object NativePayOperate(string plateNo, string recordId, string payAmount, string payChannel, string remark)
        {
            try
            {
                LogHelper.WriteLog(plateNo + ",支付二维码生成......");

                // Requests a payment QR code from the cloud, with the same order fields and
                // signing as MicroPayOperate but a plain timestamp as the order number and no auth
                // code. Nothing is written locally; on a 200 reply the cloud's NativeResult is
                // returned as Data.
                NativeOrderInfo order = new NativeOrderInfo()
                {
                    plateNo = plateNo,
                    parkId = ParkId,
                    recordId = recordId,
                    payAmount = payAmount,
                    payChannel = SettingHelper.GetCloudPayTypeId(payChannel),//支付方式
                    desc = remark,
                    orderNo = DateTime.Now.ToString("yyyyMMddHHmmssfffff"),

                };
                string body = JsonModel.Serialize(order);
                string sign = Encrypt.MD5(Encrypt.Base64Encode(JsonModel.OrderByStr(JsonModel.ToMap(order))) + "&key=" + Key, 32).ToLower();

                string message = ResponseModels.RequestPost.PostDataToUrl(body, CloudUrl + "/CloudLocal/NativePayOrder?sign=" + sign, 10000);
                LogHelper.WriteLog("支付二维码返回:" + message);
                var mode = JsonModel.Deserialize<CCommonResult<NativeResult>>(message);
                if (mode.Code == 200)
                {
                    NativeResult r = mode.Data;
                    return ApiResponseHelper.ToJson(new { Code = "200", Message = "success", Data = r });

                }
                else
                {
                    LogHelper.WriteLog(plateNo + ",二维码支付失败......");
                    return ApiResponseHelper.ToJson(new { Code = "201", Message = "faile" });
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "NativePayOperate_二维码支付", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 移动支付结果查询
        /// <summary>
        /// 移动支付结果查询
        /// </summary>
        /// <param name="orderNum"></param>
        /// <returns></returns>
        [HttpGet]
        public object SearchMobilePayResult(string orderNum)
        {
            try
            {
                // Reports 200 only when a ChargeRecord with this order number exists with
                // ChargeState 1; otherwise 201.
                ChargeRecordLogic pcrdLogic = new ChargeRecordLogic();
                ChargeRecord chrlg = pcrdLogic.GetChargeRecord(orderNum);
                if (chrlg != null)
                {
                    if (chrlg.ChargeState == 1)
                    {
                        return ApiResponseHelper.ToJson(new { Code = "200", Message = "success" });
                    }
                }
                return ApiResponseHelper.ToJson(new { Code = "201", Message = "faile" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "SearchMobilePayResult_支付结果查询", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 双向统一扫码和移动支付代扣操作
        /// <summary>
        /// Starts automatic payment for a record through up to two providers, in the order set by
        /// InductiveType. A provider runs only when its code setting is non-empty. The reply is 200
        /// whenever no exception escapes, regardless of what the providers returned.
        /// </summary>
        [HttpGet]
        public object InductivePay(string plateNo, string recordId, string payable, string channel)
        {
            try
            {
                TWMobilePayController twlogc = new TWMobilePayController(); CMJMobilePayController cmjlogc = new CMJMobilePayController();
                if (InductiveType == "1")//双向优先
                {
                    string message = string.Empty;
                    // Mode 1: TWMobilePayController goes first. The CMJ call runs only if the TW
                    // call did not run or answered "-500".
                    if (TWPayCode != null && TWPayCode != string.Empty)//是否符合双向码
                    {
                        message = twlogc.InductivePay(recordId, plateNo, payable, 1);//双向支付 
                    }
                    //如果出现异常，执行第三方支付
                    if (CMJParkingCode != null && CMJParkingCode != string.Empty && (message == string.Empty || message == "-500"))
                    {
                        cmjlogc.PayRequestOperate(recordId, payable);//第三方支付
                    }
                }
                else if (InductiveType == "2")//第三方支付优先
                {
                    // Mode 2: message is still empty here, so the CMJ call always runs when
                    // configured. The TW call follows if the CMJ call did not run or answered
                    // "-500" or "500".
                    string message = string.Empty;
                    if (CMJParkingCode != null && CMJParkingCode != string.Empty)
                    {
                        if (message == string.Empty || message == "-500")
                        {
                            message = cmjlogc.PayRequestOperate(recordId, payable);//第三方支付
                        }
                    }
                    if (TWPayCode != null && TWPayCode != string.Empty)//是否符合双向码
                    {
                        if (message == string.Empty || message == "-500" || message == "500")//是否存在值,如果Message存在值,不改变支付状态,只有不存在值或异常状态才改变状态
                        {
                            message = twlogc.InductivePay(recordId, plateNo, payable, 1);//双向支付   
                        }
                    }
                }
                return ApiResponseHelper.ToJson(new { Code = 200, Message = "success" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "InductivePay_扫码和支付代扣操作", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 线上车辆记录查询
        /// <summary>
        /// 线上车辆记录查询
        /// </summary>
        [HttpGet]
        public object QueryInRecordList(string plateNo)
        {
            try
            {
                InOutRecordLogic bll = new InOutRecordLogic();
                // Lists a plate's in-lot records in the same shape SendInRecord uploads, but with
                // empty area and lane names. Data is the list already serialized into a JSON
                // string, not an object.
                List<InOutRecord> list = bll.GetInRecordList(plateNo);
                if (list.Count > 0)
                {
                    List<NInRecord> lstInRecord= new List<NInRecord>();
                    foreach(InOutRecord mode in list)
                    {
                        NInRecord info=new NInRecord();
                        info.RecordId=mode.Id;
                        info.ParkId=ParkId;
                        info.LMemberId = mode.MembersId.ToString() == "0" ? "临时车" : "固定车";
                        info.InDate=mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                        info.InPlateImg=mode.InCarImg;
                        info.PlateColor="";
                        info.CarColor="";
                        info.PlateType="";
                        info.InDiscern="100";
                        info.InDiscernPlate=mode.InPlate;
                        info.InAffirmPlate=mode.InPorrectionPlate;
                        string areaName= string.Empty;
                        info.AreaName=areaName;
                        string inNum = string.Empty;
                        info.InNum= inNum;
                        info.CarType=mode.CarType;
                        info.BusinessType="临时车";
                        info.Remark="";
                        lstInRecord.Add(info);
                    }
                    string ss= JsonModel.Serialize(lstInRecord);
                    return ApiResponseHelper.ToJson(
                            new { Code = "200", Message = "success", Data = ss });
                   
                    
                }
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "没有查询到相应的停车信息" });
            }

            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "QueryInRecordList_入场记录查询", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 优惠卷校验
        [HttpGet]
        public object CouponsValidation(string couponsNo)
        {
            try
            {
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "success" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "CouponsValidation_验证优惠卷有效性", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 优惠卷核销操作
        [HttpGet]
        public object CouponsVerification(string couponsNo, string plateNo, string recordID)
        {
            try
            {
               
                return ApiResponseHelper.ToJson(new { Code = 202, Message = "success" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "CouponsVerification_优惠卷核销操作", ex.Message + "_" + ex.StackTrace);
                return ApiResponseHelper.ToJson(new { Code = 500, Message = "faile" });
            }
        }
        #endregion
        #region 从雲端获取费率数据表其他数据
        /// <summary>
        /// Pulls this park's special-date tariff data from the cloud and writes each item with
        /// UpdateSpecialDate, parsing DataType as an integer. A non-200 or empty reply changes
        /// nothing. Errors are logged and rethrown.
        /// </summary>
        [HttpGet]
        public void GetChargeSpecialData()
        {
            try
            {
                //雲端停車場編號
                ChargePlanLogic bll = new ChargePlanLogic();
                var ms = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(
                                        new ChargeSpecialDataInfo()
                                        {
                                            ParkId = ParkId
                                        }),
                                CloudUrl + "/ParkingOffline/GetChargeSpecialData", 10000);
                MyLog.WriteLog.WriteLogMessage("從雲端獲取特殊日期信息" + ms);
                CCommonResult<List<ChargeSpecialDataInfo>> resultInfo = JsonModel.Deserialize<CCommonResult<List<ChargeSpecialDataInfo>>>(ms);
                if (resultInfo.Code == 200)
                {
                    if (resultInfo.Data != null)
                    {
                        if (resultInfo.Data.Count > 0)
                        {
                            foreach (var item in resultInfo.Data)
                            {
                                bll.UpdateSpecialDate(int.Parse(item.DataType), item.SpecialData);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "GetChargeSpecialData_從雲端獲取特殊日期信息", ex.Message + "_" + ex.StackTrace);
                throw ex;
            }
        }
        #endregion
        #region 局部方法
        /// <summary>
        /// 入口记录进行数据项拼接上传
        /// </summary>
        private string SendInRecord(InOutRecord mode, string ParkId, string ApiServer, string Token, string Url,
            List<ParkingArea> Plist, List<Channel> Clist)
        {
            // Sends one entry record to /ParkingOffline/InRecord under the CloudUrl field and
            // returns the cloud's Code text; both phases of InOutRecordUpload accept "200" and
            // "201". Area and lane ids are turned into names from the lists passed in, and stay
            // empty when unmatched. Exceptions are logged and rethrown, which ends the caller's
            // loop.
            string ms = "-100";
            try
            {
                NInRecord info = new NInRecord();
                info.RecordId = mode.Id;
                info.ParkId = ParkId;
                // MembersId "0" is sent as a temporary vehicle and any other value as a fixed
                // vehicle. BusinessType is always the temporary-vehicle text.
                info.LMemberId = mode.MembersId.ToString() == "0" ? "临时车" : "固定车";
                info.InDate = mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                info.InPlateImg = mode.InCarImg;
                info.PlateColor = "";
                info.CarColor = "";
                info.PlateType = "";
                info.InDiscern = "100";
                info.InDiscernPlate = mode.InPlate;
                info.InAffirmPlate = mode.InPorrectionPlate;
                string areaName = string.Empty;
                foreach (var item in Plist)
                {
                    if (mode.Area == item.Id)
                    {
                        areaName = item.AreaName;
                        break;
                    }
                }
                info.AreaName = areaName;
                string inNum = string.Empty;
                foreach (var item in Clist)
                {
                    if (mode.InNum.ToString() == item.Id)
                    {
                        inNum = item.ChannelName;
                        break;
                    }
                }
                info.InNum = inNum;
                info.CarType = mode.CarType;
                info.BusinessType = "临时车";
                var resultC = ResponseModels.RequestPost.PostDataToUrl(JsonModel.Serialize(info).ToString(), CloudUrl + "/ParkingOffline/InRecord", 10000);
                MyLog.WriteLog.WriteLogMessage(info.InDiscernPlate + ":入场上传返回:" + resultC);
                ms = JsonModel.GetJosnToxml(resultC).SelectSingleNode("root/Code").InnerText;

            }
            catch (Exception ex)
            {
                LogHelper.Write(Log.Level.error, "SendInRecordN_入口记录上传", ex.Message + "_" + ex.StackTrace);
                throw ex;
            }
            return ms;
        }
        /// <summary>
        /// 构建移动支付模型充电记录 ChargeCustomRecord
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        private ChargeCustomRecord MobileCustomRecord(long recordId, string paleNo, DateTime payTime, double PayAmount, double FreeCost, int PayType, double payable)
        {
            // Builds the ChargeCustomRecord for a payment-code charge from MicroPayOperate.
            // PayAmount is the amount due, FreeCost the difference between due and paid, and
            // payable the amount actually paid. When custom records already exist for the stay,
            // their sums are subtracted so the new row covers only what changed since then;
            // otherwise the row describes the whole stay. Inside this method PayType names the int
            // parameter, not the enum.
            ChargeCustomRecordLogic bll = new ChargeCustomRecordLogic();
            ChargeRecordLogic chgrlog = new ChargeRecordLogic();

            ChargeCustomRecord mode = new ChargeCustomRecord();
            mode.Rid = Guid.NewGuid().ToString().Replace("-", "");
            mode.LogId = recordId;
            mode.PlateNo = paleNo;
            string code = string.Empty;
            string lastTime = string.Empty;
            // Existing custom records for the same LogId. The first one returned supplies LastTime
            // and the cutoff for the code query.
            var lstMobileCust = bll.CustomRecord(recordId.ToString());
            if (lstMobileCust.Count > 0)
            {
                var cust = lstMobileCust[0];
                // code joins the Rid values of OType 4 charges with pay type 5 or 6 paid after
                // that cutoff. It also decides DiscountFree and ChargeRemark at the end.
                var lstCode = chgrlog.GetChargeRecordList(string.Format(" OType=4 and LogId={0} and PayType in(5,6) and PayTime>'{1}'", recordId, cust.PayTime));
                if (lstCode.Count > 0)
                {
                    foreach (var item in lstCode)
                    {
                        code = code + item.Rid + ",";
                    }
                    code = code.Substring(0, code.Length - 1);
                }
                //优惠卷交易流水号集合
                lastTime = cust.PayTime.ToString();
                mode.RecordId = code;
                // Sums over the earlier custom records: Actual, ElectronicCost and
                // PreferentialCost.
                double _all = 0; double _electronic = 0; double _offline = 0;
                foreach (ChargeCustomRecord item in lstMobileCust)
                {
                    _all = _all + item.Actual.Value;
                    _electronic = _electronic + item.ElectronicCost.Value;
                    _offline = _offline + item.PreferentialCost.Value;
                }
                //电子优惠卷
                var lstElectrongicCode = chgrlog.GetChargeRecordList(" PayType=2 and LogId=" + recordId + " and PayTime>'" + DateTime.Now.AddMinutes(-5) + "'");
                string electrongicCode = string.Empty;
                double ElectrongicMoney = 0;
                if (lstElectrongicCode.Count > 0)
                {
                    foreach (var item in lstElectrongicCode)
                    {
                        electrongicCode = electrongicCode + item.Rid + ",";
                        ElectrongicMoney += item.PayAmount;
                    }
                    electrongicCode = electrongicCode.Substring(0, electrongicCode.Length - 1);
                }
                mode.RecordId = electrongicCode + code;
                // Example: earlier Actual 40, ElectronicCost 5 and PreferentialCost 0; now
                // PayAmount 100, FreeCost 20 and 10 from recent pay type 2 charges. This gives
                // Actual 60 and ElectronicCost 20 − 5 − 0 − 10 = 5. With no earlier sums, no
                // recent charges and no code, ElectronicCost is 0.
                mode.Actual = PayAmount - _all;
                mode.PayAmount = payable;
                //本次支付卡扣
                mode.FreeCost = 0;
                mode.PreferentialCost = (ElectrongicMoney);
                if (_electronic != 0 || _offline != 0 || ElectrongicMoney != 0 || code != string.Empty)
                {
                    mode.ElectronicCost = (FreeCost - _electronic - _offline - ElectrongicMoney);
                }
                else
                {
                    mode.ElectronicCost = 0;
                }
            }
            else
            {
                // First custom record for the stay: every OType 4 charge with pay type 5 or 6
                // contributes its Rid, with no time cutoff.
                var lstPayCode = chgrlog.GetChargeRecordList(" OType=4 and LogId=" + recordId + " and PayType in(5,6)");
                if (lstPayCode.Count > 0)
                {
                    foreach (var item in lstPayCode)
                    {
                        code = code + item.Rid + ",";
                    }
                    code = code.Substring(0, code.Length - 1);
                }
                //优惠卷交易流水号集合
                var lstElectrongicCode = chgrlog.GetChargeRecordList(" PayType=2 and LogId=" + recordId + " and PayTime>'" + DateTime.Now.AddMinutes(-5) + "'");
                // The pay type 2 charges from the last 5 minutes are gathered the same way as in
                // the branch above and give PreferentialCost.
                string electrongicCode = string.Empty;
                double ElectrongicMoney = 0;
                if (lstElectrongicCode.Count > 0)
                {
                    foreach (var item in lstElectrongicCode)
                    {
                        electrongicCode = electrongicCode + item.Rid + ",";
                        ElectrongicMoney += item.PayAmount;
                    }
                }
                mode.RecordId = electrongicCode + code;
                mode.FreeCost = 0;
                mode.PreferentialCost = (ElectrongicMoney);
                mode.PayAmount = payable;
                // ElectronicCost is the whole difference between due and paid, and Actual is the
                // full amount due. Example: PayAmount 100 and payable 80 give ElectronicCost 20
                // and Actual 100.
                mode.ElectronicCost = (PayAmount - mode.FreeCost) - payable;
                mode.Actual = PayAmount;
            }
            mode.OtherCost = 0;
            mode.OType = (int)PType.mobilepay;
            mode.PayType = PayType;
            // DiscountFree is 3 when any OType 4 code was found, else 0. LastTime is set only in
            // the branch with earlier records.
            mode.DiscountFree = code == "" ? 0 : 3;//优惠类型4信用卡,3移动端,2-免费卡，1-优惠卷
            mode.PayTime = payTime;
            if (lastTime != string.Empty)
                mode.LastTime = Convert.ToDateTime(lastTime);
            mode.ChargeState = 1;
            mode.CreateTime = DateTime.Now;
            mode.CreateName = "系统";
            mode.ChargeRemark = code == "" ? "" : "電子優惠";
            mode.ORemark = "";
            return mode;

        }
        #region 上传CMSLogRecord
        /// <summary>
        /// Triggers CloudExecutor.UploadCMSLogRecord. A count of 0, including when there was
        /// nothing to send, is answered with 500.
        /// </summary>
        [HttpPost]
        public object UploadCMSLog()
        {
            // Called through the class rather than an instance, and returns the number of records
            // processed.
            int processCount = CloudExecutor.UploadCMSLogRecord();

            if (processCount > 0) 
            return ApiResponseHelper.ToJson(
                    new { Code = 200, Message = $@"success upload {processCount} records" });
            return ApiResponseHelper.ToJson(
                    new { Code = 500, Message = "failed" });
        }
        #endregion

        #endregion

        #region BLL物件
        CloudExecutor _cloudExecutor = new CloudExecutor();
        /// <summary>
        /// Used by VouchersPayCallBack to turn a POS serial into its device name.
        /// </summary>
        DeviceInfoLogic _deviceInfoLogic = new DeviceInfoLogic();
        /// <summary>
        /// Used by VouchersPayOperate to find the usage rule for a pay type, discount type and
        /// store, and to list all rules for the related-id lookup.
        /// </summary>
        CouponConfigLogic _couponConfigLogic = new CouponConfigLogic();
        /// <summary>
        /// Reads a stay's earlier coupon discount records for the limit counts, and inserts the new
        /// ones.
        /// </summary>
        private CouponDiscountRecordLogic _couponDiscountRecordLogic = new CouponDiscountRecordLogic();
        #endregion

        #region 密钥

        /// <summary>
        /// 密钥
        /// </summary>
        public string Key = "YOUR_CLOUD_SIGN_KEY";
        #endregion
    }
}
