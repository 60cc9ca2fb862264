/*
 * Connects the local car park to a remote cardless payment platform reached at ServerIP, both
 * sending it requests and answering its callbacks. Every request to ServerIP, and every signed
 * reply, is built the same way: fill a model, set Timestamp to Unix seconds measured from
 * startTime, sort its fields with JsonModel.DictionarySort, append SecretKey, hash with SHA-256,
 * lower-case the hash and store it as CheckCode, then serialize. CardlessNotify uploads recent
 * entries. CardlessBillQuery gets a price from the local ApiServer and saves an unpaid
 * Mobilepayorder, and PayBillNotice or PayBillResultOperate settle those orders and push each
 * payment to CloudInterfaceController.MobilePayOperate. Refunds and invoice notices work on the
 * same orders and charge records, and AddPlatformMember writes the plate-to-member binding that
 * CardlessNotify checks before asking the platform.
 */
using Renvavex.Entity.FCar;
using Renvavex.Entity.MobilePay;
using Renvavex.WebUI.Areas.LocalInterface.Models.TWPay;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.FCar;
using Renvavex.Logic.MobilePay;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Security;
using Renvavex.Utility.SettingOperator;
using Renvavex.Utility.MyLog;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Web.Http;
using JsonXml = Renvavex.Utility.JsonXml;
using MyLog = Renvavex.Utility.MyLog;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// 台北智慧支付宝寶対接接口
    /// </summary>
    public class TWMobilePayController : ApiController
    {
        //入场记录
        public InOutRecordLogic inOutRecordLogic;
        //支付订单
        public MobilepayorderLogic mobilepayorderLogic;
        //电子发票开票
        public ElectronicInvoiceLogic electronicInvoiceLogic;
        //台北pay会员管理
        public PlatformMemberLogic platform;
        //收费订单记录
        public ChargeRecordLogic chargeRecord;
        //台北平台时间
        public DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        //车场Id
        public int ParkId = Convert.ToInt32(SettingHelper.GetXmlFileNodeValue("HighwaysId"));
        //台北验证密钥
        public string SecretKey = SettingHelper.GetXmlFileNodeValue("HighwaysKey");
        //台北服务器路径
        public string ServerIP = SettingHelper.GetXmlFileNodeValue("HighwaysUrl");


        /// <summary>
        /// 构造函数
        /// </summary>
        public TWMobilePayController()
        {
            // Web API builds a new controller for each request, so these logic objects and the
            // config-derived fields are created again on every call and no state carries over
            // between calls.
            inOutRecordLogic = new InOutRecordLogic();
            mobilepayorderLogic = new MobilepayorderLogic();
            electronicInvoiceLogic = new ElectronicInvoiceLogic();
            platform = new PlatformMemberLogic();
            chargeRecord = new ChargeRecordLogic();
        }

        #region 车辆车是否绑定扣款

        /// <summary>
        /// 車輛是否綁定扣款
        /// </summary>
        /// <param name="CarType">车牌类别C中文E英文</param>
        /// <param name="CarNo">车牌号码</param>
        [HttpGet]
        public object CardlessQuery(string CarType, string CarNo)
        {
            // CardlessQueryOperate returns 200, 201 or 500, and its out value is non-null only on
            // 200, which is why CardlessId is read only in the first branch.
            int RResult = 0;
            CardlessQueryResultInfo Resultinfo;
            RResult = CardlessQueryOperate(CarType, CarNo, out Resultinfo);
            if (RResult == 200)
            {
                return ApiResponseHelper.ToJson(new { StatusCode = "200", ErrorMessage = "succeed", CardlessID = Resultinfo.CardlessId.Value });
            }
            else if (RResult == 201)
            {
                // This branch is taken for any non-zero StatusCode from the platform, not only
                // when the car has no binding.
                return ApiResponseHelper.ToJson(new { StatusCode = "201", ErrorMessage = "此車並未綁定自動扣款" });
            }
            else
            {
                // A 500 here means the platform sent an empty reply or the request threw; the
                // helper has already logged the exception.
                return ApiResponseHelper.ToJson(new { StatusCode = "500", ErrorMessage = "faile" });
            }
        }

        #endregion

        #region 入场上传记录请求

        /// <summary>
        /// 入场上传记录请求,费率变化需要提前入场10分钟上传记录
        /// </summary>
        [HttpGet]
        public object CardlessNotify()
        {


            // Meant to be polled repeatedly. Each call handles at most 50 entries, oldest first,
            // that came in between 300 and 2 seconds ago, so an unsent record gets several chances
            // while it is inside that window.
            try
            {
                #region 入场上传记录请求

                int rcount = 0;
                // State=1 together with TrafficUpload 0 or 12 selects entries still waiting for
                // upload. Entries younger than 2 seconds are left for a later call, and entries
                // older than 300 seconds are no longer picked up at all.
                List<InOutRecord> model = inOutRecordLogic.GetInList(0, 50, ref rcount
                    , string.Format(" State=1 and TrafficUpload in (0,12) and InTime>='{0}' and InTime<='{1}'", DateTime.Now.AddSeconds(-300).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddSeconds(-2).ToString("yyyy-MM-dd HH:mm:ss")), OrderByType.Asc);



                if (model.Count > 0)
                {
                    foreach (var itemInOut in model)
                    {
                        // A stored local binding takes priority. Only plates with no member row
                        // under platform 1, the id that AddPlatformMember writes, fall back to a
                        // remote CardlessQuery.
                        PlatformMember platforminfo = platform.GetPlateNo(itemInOut.InPlate, 1);
                        string CardlessId = string.Empty;
                        if (platforminfo == null)
                        {
                            //线上模式用于判断是否绑定自动扣费,防止用户是台北Pay线下购买的情况
                            CardlessQueryResultInfo Resultinfo;
                            // Any result other than 200 leaves CardlessId empty, which sends the
                            // record to the -100 branch below.
                            int TWResult = CardlessQueryOperate("C", itemInOut.InPlate, out Resultinfo);
                            if (TWResult == 200)
                            {
                                CardlessId = Resultinfo.CardlessId.ToString();

                            }
                        }
                        else
                        {
                            CardlessId = platforminfo.MemberId;
                        }

                        // Convert.ToInt64 below needs a non-empty numeric id, so records without a
                        // binding skip the request entirely.
                        if (CardlessId != null && CardlessId != string.Empty)
                        {
                            CardlessNotifyRequestInfo model1 = new CardlessNotifyRequestInfo
                            {
                                CardlessID = Convert.ToInt64(CardlessId),
                                EntryTime = Convert.ToDateTime(itemInOut.InTime).ToString("yyyyMMddHHmmss"),
                                ParkID = ParkId,
                                Timestamp = (long)(DateTime.Now - startTime).TotalSeconds
                            };

                            //需要拼接的参数
                            //{"CardlessID":23445566777,"EntryTime":"20151106103050","ParkID":2015123101,"Timestamp":1573554087}+密钥
                            string CheckCode = Encrypt.Sha256Encrypt(JsonXml.JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(model1)) + SecretKey).ToLower();

                            // CheckCode is assigned only after the hash is computed, so the digest
                            // covers CardlessID, EntryTime, ParkID and Timestamp, sorted, with
                            // SecretKey appended and the SHA-256 result lower-cased.
                            model1.CheckCode = CheckCode;

                            string postdata = JsonXml.JsonModel.Serialize(model1);
                            MyLog.WriteLog.WriteLogMessage("入场上传记录请求_CardlessNotify:" + postdata.ToString());
                            string result = string.Empty;
                            string url = ServerIP + "/smart/api/CardlessNotify";

                            // No timeout argument is passed here, unlike every other platform call
                            // in this controller.
                            result = RequestPost.PostDataToUrl(postdata, url);//这里是真实请求

                            MyLog.WriteLog.WriteLogMessage("入场上传记录返回:" + result);
                            // An empty reply writes nothing, so the record keeps its TrafficUpload
                            // value and is retried on the next poll until it is older than 300
                            // seconds.
                            if (result != string.Empty)
                            {
                                CardlessNotifyResultInfo Rmodel = JsonXml.JsonModel.Deserialize<CardlessNotifyResultInfo>(result);
                                if (Rmodel.StatusCode == 0)
                                {

                                    // After a successful upload TrafficUpload 0 becomes 1 and 12
                                    // becomes 11, so the two starting states stay distinct.
                                    if (itemInOut.TrafficUpload == 0)
                                    {
                                        inOutRecordLogic.UpdateInOutUpload(itemInOut.PId, CardlessId.ToString(), 1);
                                    }
                                    else
                                    {
                                        inOutRecordLogic.UpdateInOutUpload(itemInOut.PId, CardlessId.ToString(), 11);
                                    }

                                }
                                else
                                {
                                    // A rejected upload is still written with flag 1 and "-100"
                                    // instead of an id. That moves it out of the 0/12 selection,
                                    // so it is not retried.
                                    inOutRecordLogic.UpdateInOutUpload(itemInOut.PId, "-100", 1);
                                }
                            }
                        }
                        else
                        {
                            // The same marking is used when no binding was found either locally or
                            // on the platform.
                            inOutRecordLogic.UpdateInOutUpload(itemInOut.PId, "-100", 1);
                        }
                    }

                }

                #endregion

                // Success means the batch loop finished; individual failures show up only in the
                // log or in the record's upload state.
                return ApiResponseHelper.ToJson(new { StatusCode = "200", ErrorMessage = "succeed" });
            }
            catch (Exception ex)
            {
                // An exception stops the rest of the batch. Records already updated keep their new
                // state, and the remaining records are picked up again on the next poll if they
                // are still inside the window.
                LogHelper.Write(Level.Error, "CardlessNotify_入场上传记录请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new { StatusCode = "500", ErrorMessage = "faile" });
            }
        }

        #endregion

        #region 智能物联网计费信息查询

        /// <summary>
        /// 智能物联网计费信息查询
        /// </summary>
        /// <param name="model">请求参数</param>
        /// <returns></returns>

        [HttpPost]
        public object CardlessBillQuery([FromBody] CardlessBillQueryInfo model)
        {

            MyLog.WriteLog.WriteLogMessage("台北pay_计费请求请求:" + JsonModel.Serialize(model));
            string CarNo = string.Empty;
            string CardlessId = string.Empty;
            string ResultStr = string.Empty;
            try
            {
                // A missing plate or CardlessID becomes an empty string, so the query string
                // always carries both keys; CarNo "ABC-1234" with no id gives
                // "plateNo=ABC-1234&recordId=".
                if (model.CarNo != null && model.CarNo != string.Empty)
                {
                    CarNo = model.CarNo;

                }

                if (model.CardlessID != null)
                {
                    if (model.CardlessID.ToString() != string.Empty)
                    {
                        CardlessId = model.CardlessID.ToString();
                    }

                }


                // The platform's CardlessID is sent as the recordId parameter of CalculateCost.
                System.Text.StringBuilder requestParams = new System.Text.StringBuilder("");
                requestParams.AppendFormat("plateNo={0}&", CarNo);
                requestParams.AppendFormat("recordId={0}", CardlessId);

                CardlessBillQueryResultInfo Resultinfo = new CardlessBillQueryResultInfo();


                // startTime is 1970-01-01 converted to local time, so subtracting it from
                // DateTime.Now gives Unix seconds. The cast truncates, so 1700000000.8 seconds
                // becomes 1700000000.
                long times = (long)(DateTime.Now - startTime).TotalSeconds;
                string url = SettingHelper.GetXmlFileNodeValue("ApiServer") + "/api/CloudInterface/CalculateCost?";
                //获取计费金额
                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("ContentType", "text/html;charset=UTF-8");
                // The price comes from the local ApiServer, not from the platform, with a
                // 10-second timeout on the GET.
                string responseResult = RequestPost.HttpGet(url + requestParams.ToString(), header, 10000);
                CommResult<ChargeCalculate> result = JsonModel.DeserializeToModel<CommResult<ChargeCalculate>>(responseResult);

                // A bill is produced only when the calculator returns code "200" and a non-null
                // amount. Every other outcome returns a signed reply with StatusCode -3030 and a
                // zero amount.
                if (result.code == "200")
                {

                    if (result.data.amount != null)
                    {
                        Resultinfo.StatusCode = 0;
                        Resultinfo.ParkID = Convert.ToInt32(ParkId);

                        // CustomNo is 17 digits of the current time followed by the characters at
                        // indexes 1 to 4 of recordId; for a recordId of "R20481" that suffix is
                        // "2048". A recordId shorter than five characters makes Substring throw,
                        // and the catch then replies -10.
                        Resultinfo.CustomNo = DateTime.Now.ToString("yyyyMMddHHmmssfff") + result.data.recordId.Substring(1, 4);
                        // Amount is taken from payable, not from amount; amount is only checked
                        // for null above.
                        Resultinfo.Amount = Convert.ToInt32(result.data.payable);
                        Resultinfo.EntryTime = Convert.ToDateTime(result.data.inTime).ToString("yyyyMMddHHmmss");
                        Resultinfo.ParkingMins = result.data.serviceDuration;
                        Resultinfo.Timestamp = times;
                        // The reply is signed before the order row is written. If Insert throws,
                        // the catch replies -10 with a newly computed signature instead of this
                        // one.
                        string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(Resultinfo)) + SecretKey).ToLower();
                        Resultinfo.CheckCode = CheckCode;

                        // This unpaid order stores CustomNo as PayOrderNum and the request's
                        // TransNO as PlatformNum. CardlessPay later passes a callback's TransNO to
                        // PayBillNotice, which loads an order through GetPayOrderRecord.
                        Mobilepayorder model2 = new Mobilepayorder();
                        model2.McrchantsId = string.Empty;
                        model2.AppId = string.Empty;
                        model2.SubMcrchantsId = string.Empty;
                        model2.SubAppID = string.Empty;
                        model2.ParkId = 0;
                        model2.BusinessType = (int)BusinessType.SmallMembership;
                        model2.RecordId = result.data.recordId;
                        model2.MerchantsNum = "";
                        model2.GoodsDescribe = result.data.plateNo;
                        model2.OpenID = CardlessId;
                        model2.PayMoney = Convert.ToDecimal(result.data.payable);
                        model2.PayOrderNum = Resultinfo.CustomNo;
                        model2.PlatformNum = model.TransNO.ToString();
                        model2.PayChannel = (int)PayChannel.Twpay;
                        model2.PayType = (int)PayType.Twpay;
                        model2.PayStatue = (int)PayStatue.NotPayment;
                        model2.OrderStatue = (int)OrderStatue.NotPayment;
                        ///停车缴费时间
                        model2.PayValidTime = Convert.ToDateTime(result.data.calculateTime).AddMinutes(10);
                        model2.PushBTime = null;
                        model2.PushETime = null;
                        model2.CallBackTime = null;
                        model2.PushStatue = (int)PushStatue.NoPushed;
                        model2.PushOneUrl = "";
                        model2.PushTwoUrl = "";
                        model2.CreateTime = DateTime.Now;
                        // PayTime is the calculator's calculateTime, and PayValidTime, set just
                        // above, is that time plus 10 minutes. PayBillNotice sends PayValidTime as
                        // the ExitTime.
                        model2.PayTime = System.Convert.ToDateTime(result.data.calculateTime);
                        model2.Remark = "";
                        model2.PayAddress = string.Empty;
                        // The order is stored before the reply is sent, so a pay callback that
                        // arrives after the reply can find it.
                        mobilepayorderLogic.Insert(model2);


                        ResultStr = JsonXml.JsonModel.Serialize(Resultinfo);
                        MyLog.WriteLog.WriteLogMessage("返回结果:" + ResultStr);
                        return ApiResponseHelper.ToJson(Resultinfo);
                    }
                    else
                    {
                        // Reached when the calculator answered "200" but gave no amount.
                        Resultinfo.StatusCode = -3030;
                        Resultinfo.ParkID = Convert.ToInt32(ParkId);
                        Resultinfo.CustomNo = string.Empty;
                        Resultinfo.Amount = 0;
                        Resultinfo.EntryTime = string.Empty;
                        Resultinfo.ParkingMins = 0;
                        Resultinfo.Timestamp = times;
                        string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(Resultinfo)) + SecretKey).ToLower();
                        Resultinfo.CheckCode = CheckCode;

                        ResultStr = JsonXml.JsonModel.Serialize(Resultinfo);
                        MyLog.WriteLog.WriteLogMessage("返回结果:" + ResultStr);
                        return ApiResponseHelper.ToJson(Resultinfo);
                    }

                }
                else
                {
                    // Reached for any code from the calculator other than "200".
                    Resultinfo.StatusCode = -3030;
                    Resultinfo.ParkID = Convert.ToInt32(ParkId);
                    Resultinfo.CustomNo = string.Empty;
                    Resultinfo.Amount = 0;
                    Resultinfo.EntryTime = string.Empty;
                    Resultinfo.ParkingMins = 0;
                    Resultinfo.Timestamp = times;
                    string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(Resultinfo)) + SecretKey).ToLower();
                    Resultinfo.CheckCode = CheckCode;

                    ResultStr = JsonXml.JsonModel.Serialize(Resultinfo);
                    MyLog.WriteLog.WriteLogMessage("返回结果:" + ResultStr);


                    return ApiResponseHelper.ToJson(Resultinfo);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "CardlessBillQuery_车辆计费信息查询", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                CardlessBillQueryResultInfo Resultinfo = new CardlessBillQueryResultInfo();
                // StatusCode -10 marks an exception, as opposed to the -3030 no-bill replies. The
                // signature is recomputed with a new timestamp.
                Resultinfo.StatusCode = -10;
                Resultinfo.ParkID = Convert.ToInt32(ParkId);
                Resultinfo.CustomNo = string.Empty;
                Resultinfo.Amount = 0;
                Resultinfo.EntryTime = string.Empty;
                Resultinfo.ParkingMins = 0;
                long times = (long)(DateTime.Now - startTime).TotalSeconds;
                Resultinfo.Timestamp = times;
                string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(Resultinfo)) + SecretKey).ToLower();
                Resultinfo.CheckCode = CheckCode;

                ResultStr = JsonXml.JsonModel.Serialize(Resultinfo);
                MyLog.WriteLog.WriteLogMessage("返回结果:" + ResultStr);
                return ApiResponseHelper.ToJson(Resultinfo);
            }
        }
        #endregion

        #region 平台支付扣款请求
        /// <summary>
        /// 平台支付扣款请求
        /// </summary>
        /// <param name="model">请求参数</param>
        /// <returns></returns>

        [HttpPost]
        public void CardlessPay([FromBody] CardlessPayInfo model)
        {
            try
            {
                MyLog.WriteLog.WriteLogMessage("平台支付扣款请求:" + JsonModel.Serialize(model));
                // TransNO is what PayBillNotice uses as the order number; CustomNo is read but not
                // passed on.
                string PayOrderNum = model.TransNO;
                string RecordId = model.CustomNo;
                string ReceivedCheckCode = model.CheckCode;
                // CheckCode is cleared before re-signing so the received code does not become part
                // of its own digest. The received code is lower-cased because the computed one
                // already is.
                model.CheckCode = null;
                string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(model)) + SecretKey).ToLower();
                if (ReceivedCheckCode == null || ReceivedCheckCode.ToLower() != CheckCode)
                {
                    MyLog.WriteLog.WriteLogMessage("平台支付扣款请求校验码不一致");
                    // A mismatch ends the call without settling anything. The void action returns
                    // no body in either case, so the platform hears the outcome only through the
                    // payBillNotice request that PayBillNotice sends.
                    return;
                }

                //同步平台扣款
                PayBillNotice(PayOrderNum, 1);

            }
            catch (Exception ex)
            {
                // Exceptions from the check or from PayBillNotice are logged here and not
                // rethrown.
                LogHelper.Write(Level.Error, "CardlessPay_平台通知停车系统发起扣款", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            }
        }
        #endregion

        #region //出口主動發起扣款
        //主動掃碼扣款使用
        /// <summary>
        /// 获取预支付参数
        /// </summary>
        /// <returns></returns>
        [HttpGet]

        public object PayInductive(string recordId, string plateNo, string payMoney, int InvoiceInfo)
        {

            //生成order，然後通知台北平台
            string result = InductivePay(recordId, plateNo, payMoney, InvoiceInfo);
            // SuccessMsg repeats InductivePay's raw result: "200", "-500" on an exception, or an
            // empty string when Insert wrote no row.
            return ApiResponseHelper.ToJson(new { ErrorCode = result == "200" ? "200" : "500", ErrorInfo = result == "200" ? "succeed" : "faile", SuccessMsg = result });



        }

        /// <summary>
        /// Creates an unpaid order and then immediately asks the platform to charge it. "200" means
        /// only that the row was inserted, because the outcome of PayBillNotice is not part of the
        /// result.
        /// </summary>
        public string InductivePay(string recordId, string plateNo, string payMoney, int InvoiceInfo)
        {
            string result = string.Empty;
            try
            {
                Mobilepayorder model = new Mobilepayorder();
                model.McrchantsId = string.Empty;
                model.AppId = string.Empty;
                model.SubMcrchantsId = string.Empty;
                model.SubAppID = string.Empty;
                model.ParkId = 0;
                model.BusinessType = (int)BusinessType.SmallMembership;
                model.RecordId = recordId;
                model.MerchantsNum = "";
                model.GoodsDescribe = plateNo;
                model.OpenID = string.Empty;
                model.PayMoney = Convert.ToDecimal(payMoney);
                // Uses the same order-number scheme as CardlessBillQuery, so recordId needs at
                // least five characters or the catch returns "-500".
                model.PayOrderNum = DateTime.Now.ToString("yyyyMMddHHmmssfff") + recordId.Substring(1, 4);
                model.PlatformNum = string.Empty;
                model.PayChannel = (int)PayChannel.Twpay;
                model.PayType = (int)PayType.Twpay;
                model.PayStatue = (int)PayStatue.NotPayment;
                model.OrderStatue = (int)OrderStatue.NotPayment;
                ///停车缴费时间
                model.PayValidTime = DateTime.Now.AddMinutes(10);
                model.PushBTime = null;
                model.PushETime = null;
                model.CallBackTime = null;
                model.PushStatue = (int)PushStatue.NoPushed;
                model.PushOneUrl = "";
                model.PushTwoUrl = "";
                model.CreateTime = DateTime.Now;
                // Unlike the billing path, both PayTime and PayValidTime (ten minutes later) come
                // from the current clock.
                model.PayTime = DateTime.Now;
                model.Remark = "";
                model.PayAddress = string.Empty;

                // OpenID is left empty here, so a successful PayBillNotice fills it with the
                // platform's CardlessID.
                if (mobilepayorderLogic.Insert(model) > 0)
                {
                    //通知台北
                    PayBillNotice(model.PayOrderNum, InvoiceInfo);
                    result = "200";
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "InductivePay_出口主動發起扣款", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                result = "-500";
            }

            return result;
        }


        #endregion

        #region 通知台北pay扣款
        /// <summary>
        /// 通知台北pay扣款
        /// </summary>
        /// <param name="transNO"></param>
        /// <param name="InvoiceInfo"></param>
        public void PayBillNotice(string transNO, int InvoiceInfo)
        {
            // Does nothing when no order matches transNO. Every other outcome is only logged and
            // never returned to the caller.
            Mobilepayorder model = mobilepayorderLogic.GetPayOrderRecord(transNO);
            if (model != null)
            {
                // The in/out record supplies the CardlessID and the entry time of the visit that
                // the order belongs to.
                InOutRecord InOutModel = inOutRecordLogic.GetOutRecord(model.RecordId);
                //进出场记录号/InOutRecordId






                PayBillNoticeRequestInfo infomodel = new PayBillNoticeRequestInfo
                {
                    CustomNo = model.PayOrderNum,
                    ParkID = Convert.ToInt64(ParkId),
                    CardlessID = Convert.ToInt64(InOutModel.CardlessId),
                    CarType = "C",
                    CarNo = model.GoodsDescribe,
                    Amount = Convert.ToInt32(model.PayMoney.Value),
                    TotalAmt = Convert.ToInt32(model.PayMoney.Value),
                    TotalFee = 0,
                    InvoiceInfo = InvoiceInfo
                };
                // EntryTime stays unset when no in/out record is found for the order's RecordId.
                if (InOutModel != null)
                {
                    infomodel.EntryTime = InOutModel.InTime.Value.ToString("yyyyMMddHHmmss");

                }

                // ExitTime is PayValidTime, which is the order's creation or calculation time plus
                // 10 minutes, not a recorded gate exit.
                infomodel.ExitTime = model.PayValidTime.Value.ToString("yyyyMMddHHmmss");

                long times = (long)(DateTime.Now - startTime).TotalSeconds;
                infomodel.Timestamp = times;
                // Amount and TotalAmt both come from Convert.ToInt32 on PayMoney, which rounds
                // half to even: 12.5 becomes 12 and 13.5 becomes 14.
                string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(infomodel)) + SecretKey).ToLower();
                infomodel.CheckCode = CheckCode;
                string postdata = JsonModel.Serialize(infomodel);
                MyLog.WriteLog.WriteLogMessage("通知支付平台扣款请求_payBillNotice:" + postdata.ToString());
                string result = string.Empty;
                string url = ServerIP + "/smart/api/payBillNotice";

                // Uses a 90-second timeout, the longest of any call in this controller.
                result = RequestPost.PostDataToUrl(postdata, url, 90000);

                MyLog.WriteLog.WriteLogMessage("平台扣款请求返回结果:" + result);

                if (result != string.Empty)
                {
                    PayBillNoticeResultInfo Rmodel = JsonModel.Deserialize<PayBillNoticeResultInfo>(result);
                    // An empty reply or a non-zero StatusCode leaves the stored order as it was,
                    // still unpaid.
                    if (Rmodel.StatusCode == 0)
                    {
                        model.PayStatue = (int)PayStatue.Payment;
                        model.OrderStatue = (int)OrderStatue.Payment;
                        model.CallBackTime = DateTime.Now;
                        model.PushBTime = DateTime.Now;
                        // Orders created by InductivePay have no OpenID yet, so the CardlessID
                        // from the platform's reply is stored.
                        if (model.OpenID == null || model.OpenID == string.Empty)
                        {   //导航支付返回是字符串Id
                            model.OpenID = Rmodel.CardlessID.ToString();
                        }

                        // MobilePayOperate receives the plate, the record id, pay type "4", the
                        // amount, PayTime as yyyyMMddHHmmss and the order number. Its result is
                        // compared as a string.
                        CloudInterfaceController CloudModel = new CloudInterfaceController();
                        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                        string dealtime = model.PayTime.Value.ToString("yyyyMMddHHmmss");

                        //datatype(PayType)  3微信公众号 4twpay 5支付宝  6 高速合作支付
                        string OpeartResult = CloudModel.MobilePayOperate(model.GoodsDescribe, model.RecordId, "4",
                           model.PayMoney.ToString(), dealtime, model.PayOrderNum, "APP支付").ToString();

                        // This is the only place the order is saved. The Payment statuses and
                        // times set above reach the database only when the push returns "200".
                        if (OpeartResult == "200")
                        {
                            model.PushStatue = (int)PushStatue.Pushed;
                            model.PushETime = DateTime.Now;
                            mobilepayorderLogic.UpdateMobilePayOrder(model);
                        }

                    }
                }
            }
        }
        #endregion

        #region //平台支付订单状态查询请求
        //主动查询状态
        /// <summary>
        /// 平台支付订单状态查询请求
        /// </summary>
        /// <param name="OrderNo">订单号</param>
        /// <returns></returns>
        [HttpPost]
        public object PayBillResult(string OrderNo)
        {
            try
            {
                // GetSearcherOrderPayResult decides which orders are checked again; the OrderNo
                // argument does not narrow the list.
                List<Mobilepayorder> model = mobilepayorderLogic.GetSearcherOrderPayResult();
                if (model.Count > 0)
                {
                    foreach (Mobilepayorder itemMobilepayorder in model)
                    {
                        // Per-order results are ignored. PayBillResultOperate catches its own
                        // exceptions, so one failing order does not stop the loop.
                        PayBillResultOperate(itemMobilepayorder);
                    }

                }

                // Success means the loop finished, not that any order changed state.
                return ApiResponseHelper.ToJson(new { StatusCode = "200", ErrorMessage = "succeed" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "PayBillResult_订单状态查询请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new { StatusCode = "500", ErrorMessage = "faile" });
            }
        }
        #endregion


        #region 支付订单退款

        /// <summary>
        /// 支付订单退款
        /// </summary>
        /// <param name="OrderNo">订单号</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        [HttpPost]
        public object CardlessRefund(string OrderNo, string remark)
        {
            try
            {

                //判断状态进行退款操作
                Mobilepayorder model = mobilepayorderLogic.GetPayOrderRecord(OrderNo, (int)PayStatue.Payment, (int)OrderStatue.Payment);
                // The lookup needs both the Payment pay status and the Payment order status. After
                // a refund the status is Refund, so a second refund of the same order returns 201.
                if (model != null)
                {
                    // RefundAmt is the whole PayMoney, rounded by Convert.ToInt32, so this always
                    // refunds the full amount.
                    CardlessRefundRequestInfo infomodel = new CardlessRefundRequestInfo
                    {
                        ParkID = ParkId,
                        CustomNo = model.PayOrderNum,
                        RefundAmt = Convert.ToInt32(model.PayMoney)
                    };

                    long times = (long)(DateTime.Now - startTime).TotalSeconds;

                    infomodel.Timestamp = times;
                    string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(infomodel)) + SecretKey).ToLower();

                    infomodel.CheckCode = CheckCode;

                    string postdata = JsonModel.Serialize(infomodel);
                    MyLog.WriteLog.WriteLogMessage("支付订单退款请求_PayBillResult:" + postdata.ToString());
                    string result = string.Empty;
                    string url = ServerIP + "/smart/api/CardlessRefund";

                    // Uses a 5-second timeout. An empty reply returns 500 and leaves the order
                    // marked as paid.
                    result = RequestPost.PostDataToUrl(postdata, url, 5000);

                    MyLog.WriteLog.WriteLogMessage("支付订单退款返回:" + result);



                    if (result != string.Empty)
                    {

                        CardlessRefundResultInfo Rmodel = JsonModel.Deserialize<CardlessRefundResultInfo>(result);
                        if (Rmodel.StatusCode == 0)
                        {
                            //状态为退款
                            model.PayStatue = (int)PayStatue.Refund;
                            //关闭订单
                            model.OrderStatue = (int)OrderStatue.Close;
                            // Remark is replaced, not appended to: it becomes the current time,
                            // the caller's remark and a fixed suffix.
                            model.Remark = DateTime.Now.ToString() + "：" + remark + ",发起了取消订单的操作";
                            mobilepayorderLogic.UpdateMobilePayOrder(model);
                            return ApiResponseHelper.ToJson(new { StatusCode = "200", ErrorMessage = "succeed" });
                        }
                        else
                        {
                            // The platform's own StatusCode and ErrorMessage are passed back
                            // unchanged.
                            return ApiResponseHelper.ToJson(new { StatusCode = Rmodel.StatusCode, ErrorMessage = Rmodel.ErrorMessage });
                        }
                    }
                    else
                    {
                        return ApiResponseHelper.ToJson(new { StatusCode = "500", ErrorMessage = "faile" });
                    }
                }
                else
                {
                    return ApiResponseHelper.ToJson(new { StatusCode = "201", ErrorMessage = "没有查询到相应的交易信息" });
                }



            }
            catch (Exception ex)
            {

                LogHelper.Write(Level.Error, "CardlessRefund_支付订单退款", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new { StatusCode = "500", ErrorMessage = "faile" });
            }
        }
        #endregion


        #region 发票开票结果通知

        /// <summary>
        /// 发票开票结果通知
        /// </summary>
        /// <param name="recordId">进出场记录Id</param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public object InvoiceServiceNotify(string recordId)
        {

            try
            {
                int rcount = 0;
                string retwhere = string.Empty;
                // A specific recordId selects one in/out record by Id, and a non-numeric value
                // becomes Id=-1. A null recordId also takes this branch, because null differs from
                // both "" and "0", and TryParse then yields -1.
                if (recordId != string.Empty && recordId != "0")
                {
                    long recordIdValue;
                    retwhere = string.Format(" Id={0}", long.TryParse(recordId, out recordIdValue) ? recordIdValue : -1);
                }
                else
                {
                    // Without a recordId, the call polls records with State 2 that left between
                    // 300 and 2 seconds ago, at most 50 per call.
                    retwhere = string.Format(" State=2 and  OutTime>='{0}' and OutTime<='{1}'", DateTime.Now.AddSeconds(-300).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddSeconds(-2).ToString("yyyy-MM-dd HH:mm:ss"));
                }
                List<InOutRecord> model = inOutRecordLogic.GetInList(0, 50, ref rcount
                , retwhere, OrderByType.Asc);

                if (model.Count > 0)
                {
                    foreach (InOutRecord item in model)
                    {
                        // Only charge records with PayType 4 that belong to this visit through
                        // LogId are sent for invoicing.
                        string where = string.Format(" PayType=4 && LogId={0}", item.Id);
                        List<ChargeRecord> thismodel = chargeRecord.GetChargeRecordList(where);
                        if (thismodel.Count > 0)
                        {
                            // The count written here is the number of in/out records, not the
                            // number of charge records.
                            Utility.MyLog.WriteLog.WriteLogMessage("查询数据條数：" + model.Count.ToString());
                            string NoArraystr = string.Empty;
                            foreach (ChargeRecord item1 in thismodel)
                            {
                                //toolong==-1 免费离场不需要开票
                                if (item1.OrgId != "-1")
                                {
                                    // A charge id is collected only when the platform accepted the
                                    // notice; ids with any other result are not marked and stay
                                    // eligible next time.
                                    if (InvoiceServiceNotifyOperate(item1.OrderNum) == "200")
                                    {
                                        NoArraystr = NoArraystr + item1.Id.ToString() + ",";
                                    }
                                }
                            }
                            //更改字段，已同步

                            if (NoArraystr != string.Empty)
                            {
                                // The trailing comma is removed first: ids 7 and 9 build "7,9,"
                                // and are passed as "7,9".
                                chargeRecord.UpdateInvoiceInfo(NoArraystr.Substring(0, (NoArraystr.Length - 1)));
                            }


                        }

                    }

                }



                return ApiResponseHelper.ToJson(new { StatusCode = "200", ErrorMessage = "succeed" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "InvoiceServiceNotify_发票开票请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new { StatusCode = "500", ErrorMessage = "faile" });
            }
        }
        #endregion

        #region 发票开票信息查询
        /// <summary>
        /// 发票开票信息查询
        /// </summary>
        /// <param name="model">请求参数</param>
        /// <returns></returns>

        [System.Web.Http.HttpPost]
        public object InvoiceServiceQuery([FromBody] InvoiceServiceQueryRequestInfo model)
        {
            Utility.MyLog.WriteLog.WriteLogMessage("發票查詢信息請求:" + model.CustomNo);
            InvoiceServiceQueryResultInfo Resultinfo = new InvoiceServiceQueryResultInfo();
            string ResultStr = string.Empty;

            try
            {
                // A found invoice gives Type "I" with a composed message. A missing invoice, or
                // any exception, gives Type "J" with an empty message and InvoiceType 1.
                ElectronicInvoice ElectronicInvoicemodel = electronicInvoiceLogic.GetElectronicInvoiceInfo(model.CustomNo);
                if (ElectronicInvoicemodel != null)
                {
                    Resultinfo.ParkID = ParkId;
                    Resultinfo.Type = "I";
                    Resultinfo.CustomNo = model.CustomNo;
                    // The message combines the invoice's OrderId, PlateNo, TaxNumber and OrderNum
                    // with fixed text segments that are the same for every invoice.
                    Resultinfo.Message = ElectronicInvoicemodel.OrderId + ",車牌號碼" + ElectronicInvoicemodel.PlateNo + ",愛心捐贈1999,載具編號/ABC1234,統一編號 0,發票號碼 " + ElectronicInvoicemodel.TaxNumber + ",訂單號碼 " + ElectronicInvoicemodel.OrderNum + "";
                    Resultinfo.MsgURL = "";
                    Resultinfo.InvoiceType = ElectronicInvoicemodel.InvoiceType;
                    long times = (long)(DateTime.Now - startTime).TotalSeconds;
                    Resultinfo.Timestamp = times;
                    string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(Resultinfo)) + SecretKey).ToLower();

                    Resultinfo.CheckCode = CheckCode;
                    ResultStr = JsonModel.Serialize(Resultinfo);

                }
                else
                {
                    Resultinfo.ParkID = ParkId;
                    Resultinfo.Type = "J";
                    Resultinfo.CustomNo = model.CustomNo;
                    Resultinfo.Message = string.Empty;
                    Resultinfo.MsgURL = "";
                    Resultinfo.InvoiceType = 1;
                    long times = (long)(DateTime.Now - startTime).TotalSeconds;
                    Resultinfo.Timestamp = times;
                    string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(Resultinfo)) + SecretKey).ToLower();

                    Resultinfo.CheckCode = CheckCode;
                    ResultStr = JsonModel.Serialize(Resultinfo);
                }



            }
            catch (Exception ex)
            {
                // The error reply is signed the same way as the normal replies, with a new
                // timestamp.
                LogHelper.Write(Level.Error, "InvoiceServiceQuery_发票开票信息请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                Resultinfo.ParkID = ParkId;
                Resultinfo.Type = "J";
                Resultinfo.CustomNo = model.CustomNo;
                Resultinfo.Message = string.Empty;
                Resultinfo.MsgURL = "";
                Resultinfo.InvoiceType = 1;
                long times = (long)(DateTime.Now - startTime).TotalSeconds;
                Resultinfo.Timestamp = times;
                string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(Resultinfo)) + SecretKey).ToLower();

                Resultinfo.CheckCode = CheckCode;
                ResultStr = JsonModel.Serialize(Resultinfo);
            }
            // The serialized copy is only used for logging; ApiResponseHelper builds the actual
            // reply from Resultinfo.
            MyLog.WriteLog.WriteLogMessage("发票开票信息返回结果:" + ResultStr);
            return ApiResponseHelper.ToJson(Resultinfo);
        }

        #endregion




        #region 会员信息增加

        /// <summary>
        /// 会员信息增加
        /// </summary>
        /// <returns></returns>

        [HttpGet]
        public object AddPlatformMember(string MemberId, string PlateNo, string PhoneNo, string MailBox, string Remark)
        {
            PlatformMember model = new PlatformMember();
            try
            {

                // Id is the first 8 bytes of a new Guid read as an Int64, so the string can start
                // with a minus sign.
                model.Id = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString();
                // PlatformId 1 matches the lookup that CardlessNotify performs with
                // GetPlateNo(plate, 1).
                model.PlatformId = 1;
                model.MemberId = MemberId;
                model.PlateNo = PlateNo;
                model.PhoneNo = PhoneNo;
                model.MailBox = MailBox;
                model.State = (int)PlatformState.Startup;
                model.Remark = Remark;
                model.CreateTime = DateTime.Now;

                // Insert's return value is not checked; only an exception produces the 500 reply.
                platform.Insert(model);


                return ApiResponseHelper.ToJson(new { StatusCode = "200", ErrorMessage = "succeed" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "AddPlatformMember_會員信息增加", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new { StatusCode = "500", ErrorMessage = "faile" });
            }
        }
        #endregion


        #region 数据处理


        /// <summary>
        /// 车辆是否绑定扣款计算
        /// </summary>
        /// <param name="CarType">车牌类型C</param>
        /// <param name="CarNo">车牌号码</param>
        /// <param name="CardlessResultInfo">返回的查询结果</param>
        private int CardlessQueryOperate(string CarType, string CarNo, out CardlessQueryResultInfo CardlessResultInfo)
        {
            // Returns 200 with CardlessResultInfo set, 201 for any non-zero platform StatusCode,
            // and 500 for an empty reply or an exception. CardlessResultInfo stays null except on
            // 200.
            int RResult = 0;
            CardlessResultInfo = null;
            CardlessQueryRequestInfo model = new CardlessQueryRequestInfo
            {
                CarType = CarType,
                CarNo = CarNo,
                ParkID = ParkId
            };
            // Unix seconds from the local-time epoch in startTime, truncated by the cast.
            long times = (long)(DateTime.Now - startTime).TotalSeconds;

            model.Timestamp = times;
            // The hash is computed while CheckCode is still unset, so the signature covers
            // CarType, CarNo, ParkID and Timestamp.
            string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(model)) + SecretKey).ToLower();

            model.CheckCode = CheckCode;
            string postdata = JsonModel.Serialize(model);
            MyLog.WriteLog.WriteLogMessage("查询车辆绑定扣款请求_CardlessQuery:" + postdata.ToString());
            string result = string.Empty;
            string url = ServerIP + "/smart/api/CardlessQuery";
            try
            {
                // Uses a 10-second timeout. The try also covers deserialization, so a malformed
                // reply ends as 500 as well.
                result = RequestPost.PostDataToUrl(postdata, url, 10000);

                MyLog.WriteLog.WriteLogMessage("查询车辆绑定扣款返回:" + result);



                if (result != string.Empty)//==-3012时候说明是该车辆未绑定扣款
                {
                    CardlessQueryResultInfo Rmodel = JsonModel.Deserialize<CardlessQueryResultInfo>(result);
                    if (Rmodel.StatusCode == 0)
                    {
                        CardlessResultInfo = Rmodel;

                        RResult = 200;

                    }
                    else
                    {
                        RResult = 201;

                    }

                }
                else
                {
                    RResult = 500;
                }


            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "CardlessQuery_查询车辆是是否绑定自动扣款", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                RResult = 500;
            }

            return RResult;



        }

        /// <summary>
        /// 主動查詢订单状态
        /// </summary>
        /// <param name="mobilepayorder"></param>
        private int PayBillResultOperate(Mobilepayorder mobilepayorder)
        {
            // Returns 0 when the reply is empty, 200 when the platform reports StatusCode 0, and
            // 500 for any other status or an exception.
            int RResult = 0;
            try
            {

                PayBillResultQueryRequestInfo model = new PayBillResultQueryRequestInfo
                {
                    ParkID = Convert.ToInt64(ParkId),
                    CustomNo = mobilepayorder.PayOrderNum

                };

                long times = (long)(DateTime.Now - startTime).TotalSeconds;

                model.Timestamp = times;
                string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(model)) + SecretKey).ToLower();

                model.CheckCode = CheckCode;

                string postdata = JsonModel.Serialize(model);
                MyLog.WriteLog.WriteLogMessage("主動-支付订单状态查询请求_PayBillResult:" + postdata.ToString());
                string result = string.Empty;
                string url = ServerIP + "/smart/api/payBillResult";

                result = RequestPost.PostDataToUrl(postdata, url, 5000);

                MyLog.WriteLog.WriteLogMessage("主動-支付订单状态查询返回:" + result);



                if (result != string.Empty)
                {

                    // The reply is read with the same result model that PayBillNotice uses.
                    PayBillNoticeResultInfo Rmodel = JsonModel.Deserialize<PayBillNoticeResultInfo>(result);
                    if (Rmodel.StatusCode == 0)
                    {
                        // These are the same settlement steps as in PayBillNotice, except that
                        // OpenID is not filled in here.
                        mobilepayorder.PayStatue = (int)PayStatue.Payment;
                        mobilepayorder.OrderStatue = (int)OrderStatue.Payment;
                        mobilepayorder.CallBackTime = DateTime.Now;
                        mobilepayorder.PushBTime = DateTime.Now;

                        CloudInterfaceController CloudModel = new CloudInterfaceController();
                        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                        string dealtime = mobilepayorder.PayTime.Value.ToString("yyyyMMddHHmmss");
                        //datatype(PayType)  3微信公众号 4twpay 5支付宝  6 高速合作支付
                        if (CloudModel.MobilePayOperate(mobilepayorder.GoodsDescribe, mobilepayorder.RecordId, "4",
                           mobilepayorder.PayMoney.ToString(), dealtime, mobilepayorder.PayOrderNum, "APP支付").ToString() == "200")
                        {
                            mobilepayorder.PushStatue = (int)PushStatue.Pushed;
                            mobilepayorder.PushETime = DateTime.Now;
                            // As in PayBillNotice, the order is written only when the push returns
                            // "200", yet RResult is 200 either way.
                            mobilepayorderLogic.UpdateMobilePayOrder(mobilepayorder);
                        }


                        RResult = 200;
                    }
                    else if (Rmodel.StatusCode != 0)
                    {
                        RResult = 500;
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "PayBillResultOperate_订单状态查询请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                RResult = 500;
            }
            return RResult;
        }

        /// <summary>
        /// 发票开票
        /// </summary>
        /// <param name="OrderNo"></param>
        private string InvoiceServiceNotifyOperate(string OrderNo)
        {
            try
            {
                // When there is no local invoice for OrderNo, nothing is sent and "201" is
                // returned.
                if (electronicInvoiceLogic.GetElectronicInvoiceInfo(OrderNo) != null)
                {
                    InvoiceServiceNotifyRequestInfo model = new InvoiceServiceNotifyRequestInfo
                    {
                        ParkID = ParkId,
                        Type = "I",
                        CustomNo = OrderNo
                    };

                    long times = (long)(DateTime.Now - startTime).TotalSeconds;

                    model.Timestamp = times;
                    string CheckCode = Encrypt.Sha256Encrypt(JsonModel.DictionarySort((Dictionary<string, object>)JsonModel.ToMap(model)) + SecretKey).ToLower();
                    model.CheckCode = CheckCode;
                    string postdata = JsonModel.Serialize(model);
                    MyLog.WriteLog.WriteLogMessage("发票开票请求_InvoiceServiceNotify:" + postdata.ToString());
                    string result = string.Empty;
                    string url = ServerIP + "/smart/api/InvoiceServiceNotify";

                    // Uses a 10-second timeout for the invoice notice.
                    result = RequestPost.PostDataToUrl(postdata, url, 10000);

                    MyLog.WriteLog.WriteLogMessage("发票开票返回:" + result);



                    if (result != string.Empty)
                    {

                        InvoiceServiceNotifyResultInfo Rmodel = JsonModel.Deserialize<InvoiceServiceNotifyResultInfo>(result);
                        if (Rmodel.StatusCode == 0)
                        {

                            return "200";

                        }
                        else
                        {
                            // A non-zero platform status is returned as its string form.
                            // InvoiceServiceNotify treats anything other than "200" as not
                            // accepted.
                            return Rmodel.StatusCode.ToString();
                        }

                    }
                    else
                    {
                        return "500";
                    }


                }
                else
                {
                    return "201";
                }


            }
            catch (Exception ex)
            {

                LogHelper.Write(Level.Error, "InvoiceServiceNotify_发票开票请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                // The exception is logged and reported as "500", so the caller leaves that charge
                // record unmarked.
                return "500";

            }

        }
        #endregion

    }


}
