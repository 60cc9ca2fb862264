/*
 * Serves the lane clients, central cashier stations and self-service pay kiosks of a parking site
 * over Web API. It records entries and exits and computes fees. It confirms cash, mobile and
 * voucher payments, and it runs housekeeping jobs: backups, deletions, summaries and log uploads.
 * Almost every action loads or builds an InOutRecord, ChargeRecord or EbnormalRecord through the
 * logic and BLL classes, changes its cost or state fields, and persists it. CalculateChargeOperate
 * is the shared fee calculation; GetSelfHelpCalculate turns its result into the kiosk view with
 * the amount still owed. The confirm and discount actions call both again after saving, so kiosks
 * receive fresh figures. Responses are JSON from ApiResponseHelper: 200 on success, 202 when
 * nothing is found, 203 or 210 when a save reports no rows, 208 for a rejected coupon, and 500
 * after a caught exception has been logged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using Renvavex.Bll.App;
using Renvavex.Bll.PRecord;
using Renvavex.Bll.GARDATIA;
using Renvavex.CMS;
using Renvavex.Entity.BackRecord;
using Renvavex.Entity.FCar;
using Renvavex.Entity.Invoice;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.Channel;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Map;
using Renvavex.Logic.BackRecord;
using Renvavex.Logic.FCar;
using Renvavex.Logic.Invoice;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility;
using JsonXml = Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.WebUtil;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers;

/// <summary>
/// Holds a few shared helpers as readonly fields and otherwise creates its logic objects inside
/// each action, so the actions share no request data through instance state.
/// </summary>
public class ChargeClinetRecordController : ApiController
{
    /// <summary>
    /// Used only by SelfHelpChargeConfirmation, to tell the app side that a kiosk payment has left
    /// nothing to pay.
    /// </summary>
    private readonly Gardatia gardatia = new Gardatia();
    /// <summary>
    /// Shared by UpdateOutRecord and UpdateOutRecordId; InOutRecordAdd, ChargeConfirmation and the
    /// other actions create their own local ParkingRecordBll instead.
    /// </summary>
    private readonly ParkingRecordBll parkingRecordBll = new ParkingRecordBll();
    /// <summary>
    /// Runs NotifyAllAppPaid on a background thread after a kiosk payment, but only when
    /// _appGeneral reports that an app service is enabled.
    /// </summary>
    private readonly AppExecutor _appExecutor = new AppExecutor();
    private readonly AppGeneral _appGeneral = new AppGeneral();
    /// <summary>
    /// Source of the lane configuration map that ManualAddInRecord looks up by lane number.
    /// </summary>
    private readonly ChannelLogic _channelLogic = new ChannelLogic();
    /// <summary>
    /// After a kiosk payment is saved, the invoice number just issued is written into the
    /// allocation record of the paying device.
    /// </summary>
    private readonly InvoiceAllocationRecordLogic _invoiceAllocationRecordLogic = new InvoiceAllocationRecordLogic();

    /// <summary>
    /// Turns a camera recognition post into a LicencerecogineRecord and passes it, together with
    /// DeviceType, to ParkingRecordBll.InsertInOutRecord. Every field arrives as a string and is
    /// converted here, so a malformed number ends in the 500 branch before anything is stored.
    /// </summary>
    public object InOutRecordAdd([FromBody] RecordContent recordContent)
    {
        var status = false;
        try
        {
            // This local instance hides the parkingRecordBll field for the rest of the method.
            var parkingRecordBll = new ParkingRecordBll();
            var Model = new LicencerecogineRecord();
            // Convert.ToDateTime parses with the server's current culture and turns a null string
            // into DateTime.MinValue instead of throwing.
            Model.RecognizeTime = Convert.ToDateTime(recordContent.RecognizeTime);
            Model.PlateNo = recordContent.PlateNo;
            Model.PlateType = int.Parse(recordContent.PlateType == "" ? "99" : recordContent.PlateType);
            Model.CarBrand = recordContent.BrandType;
            Model.CarColor = int.Parse(recordContent.ColorType == "" ? "0" : recordContent.ColorType);
            Model.Credibility = Convert.ToDouble(recordContent.Credibility == "" ? "0" : recordContent.Credibility);
            var carImgV2 = "";
            var carImgV3 = "";
            var UploadPathV3 = "";
            // Both images share one prefix and one upload path from GetImgFileName. Each image
            // gets its own GUID name with the dashes removed, and the stored value is UploadPathV3
            // followed by the file name that DownloadIOData returns.
            var imgPrefix = UtilCommon.GetImgFileName(out UploadPathV3);
            // A missing plate image is stored as "" rather than null; the car image below follows
            // the same rule.
            if (recordContent.PlateImg != "" && recordContent.PlateImg != null)
            {
                carImgV3 = UtilCommon.DownloadIOData(Guid.NewGuid().ToString().Replace("-", ""),
                    recordContent.PlateImg, imgPrefix);
                Model.PlateImg = UploadPathV3 + carImgV3;
            }
            else
            {
                Model.PlateImg = "";
            }

            if (recordContent.CarImg != "" && recordContent.CarImg != null)
            {
                carImgV2 = UtilCommon.DownloadIOData(Guid.NewGuid().ToString().Replace("-", ""),
                    recordContent.CarImg, imgPrefix);
                Model.CarImg = UploadPathV3 + carImgV2;
            }
            else
            {
                Model.CarImg = "";
            }

            // RecognizeType has no default, so an empty or non-numeric value throws
            // FormatException here and no record is inserted.
            Model.RecognizeType = int.Parse(recordContent.RecognizeType);
            CMSLogger.CreateCMSDebugLog("InOutRecordAdd => 5" ?? "", CMSLogLevel.Debug, CMSLogType.Normal,
                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            CMSLogger.CreateCMSDebugLog("InOutRecordAdd recognizeType => " + recordContent.RecognizeType ?? "",
                CMSLogLevel.Debug, CMSLogType.Normal, SolutionType.ParkingGuidance,
                CMSGenericEventType.PhotoRecapture);
            Model.CameraIP = recordContent.DeviceIP;
            Model.SerialNumber = recordContent.SerialNumber;
            // The boolean from InsertInOutRecord is sent back as the text "True" or "False" inside
            // a 200 response, so callers must read the data field, not the code, to learn whether
            // the insert worked.
            status = parkingRecordBll.InsertInOutRecord(Model, recordContent.DeviceType);
            return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success",
                status.ToString()));
        }
        catch (Exception ex)
        {
            // The failure is written to the file log and also to the CMS debug log, the latter
            // with the full exception text.
            LogHelper.Write(Level.Error, "InOutRecordAdd_出入口记录统一提交",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            CMSLogger.CreateCMSDebugLog("InOutRecordAdd => " + ex ?? "", CMSLogLevel.Debug, CMSLogType.Normal,
                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            // status is still false when the exception came before the insert returned, so the
            // data field normally reads "False" here.
            return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(500, "faile",
                status.ToString()));
        }
    }

    /// <summary>
    /// Stores a manual or abnormal gate opening as an EbnormalRecord with a fresh dash-free GUID id
    /// and the current server time as OperateTime.
    /// </summary>
    [HttpPost]
    [DisplayName("出入口手动异常开闸记录")]
    public object InOutManualRecord([FromBody] ManualRecord manualRecord)
    {
        try
        {
            var ebnormalRecord = new EbnormalRecord();
            ebnormalRecord.Id = Guid.NewGuid().ToString().Replace("-", "");
            ebnormalRecord.EquipmentNo = manualRecord.EquipmentNo;
            // InOutNum must be numeric; an empty or non-numeric value throws and the caller
            // receives 500.
            ebnormalRecord.InOutNum = int.Parse(manualRecord.InOutNum);
            ebnormalRecord.LogId = manualRecord.LogId;
            ebnormalRecord.PlateNo = manualRecord.PlateNo;
            ebnormalRecord.FreeType = manualRecord.FreeType;
            ebnormalRecord.OperateTime = DateTime.Now;
            ebnormalRecord.OperateName = manualRecord.OperateName;
            ebnormalRecord.Attachment = manualRecord.Attachment;
            ebnormalRecord.Remark = manualRecord.Remark;
            ebnormalRecord.LogType = manualRecord.LogType;
            // Upload is set to 1 here, the same value that CarNoLeave and PushAPSTransaction give
            // their abnormal records.
            ebnormalRecord.Upload = 1;
            var ebnormalRecordLogic = new EbnormalRecordLogic();
            // A positive row count returns 200 and zero rows return 203; both use ApiFaileResult,
            // so only the code tells the outcomes apart.
            if (ebnormalRecordLogic.Insert(ebnormalRecord) > 0)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "InOutManualRecord_手動開閘記錄",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Returns one parking record, found by id through GetOutRecord, as a JSON string in a 200
    /// response, or 202 when the id matches nothing.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetInOutRecord(string recordId)
    {
        try
        {
            var logic = new InOutRecordLogic();
            var mode = logic.GetOutRecord(recordId);
            if (mode != null)
            {
                var model = new InOutRecordInfo();
                model.Id = mode.Id.ToString();
                // InTime.Value and State.Value throw for a record without those values, and the
                // request then ends in 500.
                model.InTime = mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                model.InPlate = mode.InPlate;
                model.InNum = mode.InNum;
                model.InPorrectionPlate = mode.InPorrectionPlate;
                model.InLogoNo = mode.InLogoNo;
                model.InPlateImg = mode.InPlateImg;
                model.InCarImg = mode.InCarImg;
                model.CarType = mode.CarType;
                model.Area = mode.Area;
                model.IsCharge = mode.IsCharge;
                model.Remark = mode.Remark;
                if (mode.OutTime.HasValue)
                    if (mode.OutTime.ToString() != string.Empty)
                        model.OutTime = mode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                // OutPlate is filled from the entry plate here, whereas SearchInRecordOperate
                // copies the stored OutPlate.
                model.OutPlate = mode.InPlate;
                model.OutNum = mode.OutNum;
                model.OutPlateImg = mode.OutPlateImg;
                model.OutCarImg = mode.OutCarImg;
                model.MembersId = mode.MembersId;
                model.BusinessType = mode.BusinessType;
                model.Payment = mode.Payment;
                model.CashCost = mode.CashCost;
                // When FreeLogo is 2 the whole Payment is reported as FreeCost, the same rule
                // CalculateChargeOperate applies to its result.
                if (mode.FreeLogo == 2)
                    model.FreeCost = mode.Payment;
                else
                    model.FreeCost = mode.FreeCost;
                model.MobileCost = mode.MobileCost;
                model.ElectronicCost = mode.ElectronicCost;
                if (mode.PayTimes.HasValue)
                    if (mode.PayTimes.ToString() != string.Empty)
                        model.PayTime = mode.PayTimes.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                model.State = mode.State.Value;
                // ChargingTime is only set when the record has one; otherwise the field keeps its
                // default value.
                if (mode.ChargingTime.HasValue)
                    model.ChargingTime = mode.ChargingTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
                var data = JsonXml.JsonModel.Serialize(model);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetInOutRecord_出口計費訊息查詢",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Tells a lane whether a plate already closed out recently: it looks for records with State 2
    /// whose exit plate contains plateNo and whose exit time lies within the last ten minutes.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetOutClosseRecord(string plateNo)
    {
        try
        {
            var logic = new InOutRecordLogic();
            // Single quotes in the plate are doubled before the plate goes into the LIKE pattern,
            // so "AB12" also matches "XAB123". The cutoff time is inserted as DateTime's default
            // current-culture text; a call at 12:30 counts exits from 12:20 on. A null plateNo
            // throws and returns 500.
            var list = logic.GetOutList(
                $" State=2 and OutPlate like '%{plateNo.Substring(0).Replace("'", "''")}%' and OutTime>='{DateTime.Now.AddMinutes(-10)}'");
            // Any match at all returns 200 with the paid-and-exited message; no match returns 202.
            if (list.Count > 0)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "車輛已付費已出場"));
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "未找到相關記錄"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetOutClosseRecord_判断车辆是否已付費",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Entry-record search for clients. type and content are passed unchanged to
    /// InOutRecordLogic.SearchInRecord, which decides what kind of match is made.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object SearchInRecord(string type, string content)
    {
        try
        {
            // Exceptions thrown while mapping inside SearchInRecordOperate, such as a record
            // without InTime, land in this method's catch and return 500.
            var models = SearchInRecordOperate(type, content);
            if (models.Count > 0)
            {
                var data = JsonXml.JsonModel.Serialize(models);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "没有找到相关记录"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "SearchInRecord_入场记录信息",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Maps each entry record found by SearchInRecord to an InOutRecordInfo and returns an empty
    /// list when nothing matches.
    /// </summary>
    private List<InOutRecordInfo> SearchInRecordOperate(string type, string content)
    {
        var logic = new InOutRecordLogic();
        var inList = logic.SearchInRecord(type, content);
        var list = new List<InOutRecordInfo>();
        if (inList.Count > 0)
            foreach (var mode in inList)
            {
                var model = new InOutRecordInfo();
                model.Id = mode.Id.ToString();
                // Unlike GetInOutRecord, this copies no ChargingTime and keeps the stored FreeCost
                // even when FreeLogo is 2.
                model.InTime = mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                model.InPlate = mode.InPlate;
                model.InNum = mode.InNum;
                model.InPorrectionPlate = mode.InPorrectionPlate;
                model.InLogoNo = mode.InLogoNo;
                model.InPlateImg = mode.InPlateImg;
                model.InCarImg = mode.InCarImg;
                model.CarType = mode.CarType;
                model.Area = mode.Area;
                model.IsCharge = mode.IsCharge;
                model.Remark = mode.Remark;
                if (mode.OutTime.HasValue)
                    if (mode.OutTime.ToString() != string.Empty)
                        model.OutTime = mode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                model.OutPlate = mode.OutPlate;
                model.OutNum = mode.OutNum;
                model.OutPlateImg = mode.OutPlateImg;
                model.OutCarImg = mode.OutCarImg;
                model.MembersId = mode.MembersId;
                model.BusinessType = mode.BusinessType;
                model.Payment = mode.Payment;
                model.CashCost = mode.CashCost;
                model.FreeCost = mode.FreeCost;
                model.MobileCost = mode.MobileCost;
                model.ElectronicCost = mode.ElectronicCost;
                if (mode.PayTimes.HasValue)
                    if (mode.PayTimes.ToString() != string.Empty)
                        model.PayTime = mode.PayTimes.Value.ToString("yyyy-MM-dd HH:mm:ss");
                model.State = mode.State.Value;
                list.Add(model);
            }

        return list;
    }

    /// <summary>
    /// Passes the exit plate correction straight to the shared ParkingRecordBll and returns its
    /// result as text inside a 200 response.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object UpdateOutRecord(string plateNo, string outNum, string fileImg, string identifyId)
    {
        try
        {
            var status = parkingRecordBll.UpdateOutRecord(plateNo, outNum, fileImg, identifyId);
            return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success",
                status.ToString()));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "UpdatOutRecord_修改出场车牌",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Same as UpdateOutRecord, but targets a record id and passes the plate and car images
    /// separately.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object UpdateOutRecordId(string plateNo, string outNum, string plateImg, string CarImg, string recordId,
        string identifyId)
    {
        try
        {
            var status = parkingRecordBll.UpdateOutRecordId(plateNo, outNum, plateImg, CarImg, recordId, identifyId);
            return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success",
                status.ToString()));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "UpdateOutRecordId_修改出场车牌记录",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Closes a parking record when payment is taken at an exit lane. It loads the record by LogId,
    /// adds this request's amounts, recomputes Actual and sets State to 2. It then saves through
    /// ChargeRecordBll.ChargeConfirmation with source 1 and recounts the free spaces. It returns
    /// 202 for an unknown record, 203 when the save reports no rows and 500 on any exception.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object ChargeConfirmation([FromBody] ChargeInfo model)
    {
        try
        {
            // The raw submission is written to both logs before any processing, so it is on record
            // even when a later step throws.
            var postDataStr = JsonXml.JsonModel.Serialize(model);
            LogHelper.WriteLog(model.PlateNo + " => 提交離場紀錄 : " + postDataStr);
            CMSLogger.CreateCMSDebugLog(model.PlateNo + " => 提交離場紀錄 : " + postDataStr ?? "", CMSLogLevel.Debug,
                CMSLogType.Normal, SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            var inOutRecordLogic = new InOutRecordLogic();
            var mode = inOutRecordLogic.GetRecordIdInfo(model.LogId);
            if (mode != null)
            {
                var bll = new ChargeRecordBll();
                // The corrected entry plate is only filled when it is still empty, while
                // OutPorrectionPlate always takes the submitted plate.
                if (mode.InPorrectionPlate == null || mode.InPorrectionPlate == string.Empty)
                    mode.InPorrectionPlate = model.PlateNo;
                mode.OperateTime = DateTime.Now;
                mode.OperateId = model.OperateName;
                mode.OutPorrectionPlate = model.PlateNo;
                // model.CashCost is the amount paid in this request, whatever the method. PayType
                // 1 books it as cash; any other value books it as mobile payment.
                if (model.PayType == 1)
                    mode.CashCost = mode.CashCost + model.CashCost;
                else
                    mode.MobileCost = mode.MobileCost + model.CashCost;
                // With FreeLogo 2 the whole PayAmount replaces FreeCost. Otherwise DiscountMoney
                // is added on top of discounts already granted.
                if (mode.FreeLogo == 2)
                    mode.FreeCost = model.PayAmount;
                else
                    mode.FreeCost = mode.FreeCost + model.DiscountMoney;
                // Clearing TemporaryCost means a later CalculateChargeOperate call leaves
                // ElectronicCost untouched, because that method only adjusts ElectronicCost when a
                // stored TemporaryCost is non-zero.
                mode.TemporaryCost = 0;
                // Actual is half of MobileCost only in this case: Payment is non-zero, MobileCost
                // is at least twice Payment, cash, free and electronic costs are all 0, and
                // PayTimes is already set. Example: Payment 50 and MobileCost 100 give Actual 50.
                // In every other case Actual is the sum of the four paid parts.
                if (!(mode.Payment == 0 || mode.MobileCost <= 0)
                    && mode.MobileCost > mode.Payment &&
                    mode.MobileCost >= 2 * mode.Payment &&
                    mode.CashCost == 0 && mode.FreeCost == 0 &&
                    mode.ElectronicCost == 0 && mode.PayTimes != null)
                    mode.Actual = mode.MobileCost / 2;
                else
                    mode.Actual = mode.CashCost + mode.FreeCost + mode.ElectronicCost + mode.MobileCost;
                // State 2 is the value that GetOutClosseRecord, GetOutIdentifyCharge and
                // InOutRecordBackup select as a finished record.
                mode.State = 2;
                // An empty OutOpen defaults to 1; any other non-numeric text throws.
                mode.OutOpen = int.Parse(model.OutOpen == "" ? "1" : model.OutOpen);
                // OperateType 2 is a manual charge at the exit. The exit plate, time, lane, member
                // and business type come from the request (an empty member becomes "0", an empty
                // business type becomes 1), and Payment is overwritten with PayAmount.
                if (model.OperateType == 2)
                {
                    mode.OutPlate = model.PlateNo;
                    mode.MembersId = model.MembersId == "" ? "0" : model.MembersId;
                    mode.OutTime = Convert.ToDateTime(model.OutTime);
                    mode.OutNum = int.Parse(model.OutNum);
                    mode.BusinessType = int.Parse(model.BusinessType == "" ? "1" : model.BusinessType);
                    mode.Payment = model.PayAmount;
                    // For records with electronic hours, a Payment above Actual books the
                    // difference as electronic cost. Example: Payment 80 and Actual 60 add 20 to
                    // ElectronicCost and raise Actual to 80.
                    if (mode.ElectronicHours != 0)
                        if (mode.Payment > mode.Actual)
                        {
                            mode.ElectronicCost = mode.ElectronicCost + (mode.Payment - mode.Actual);
                            mode.Actual = mode.Payment;
                        }

                    mode.InOutSimilar = 100;
                    mode.ORemark = mode.ORemark + " 人工收費操作";
                }
                else if (model.OperateType == 1 && model.PlateNo.Contains("flap"))
                {
                    mode.OutNum = int.Parse(model.PlateNo.Split('-').ToList()[1]);
                }

                CMSLogger.CreateCMSDebugLog("--- 100 ---" ?? "", CMSLogLevel.Debug, CMSLogType.Normal,
                    SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
                // Actual is capped at Payment, so Actual 120 with Payment 100 becomes 100. A null
                // Payment makes the lifted comparison false and leaves Actual as it is.
                if (mode.Actual >= mode.Payment)
                {
                    mode.Actual = mode.Payment;
                }

                // An existing PayTimes is only refreshed when this request carries cash or a
                // discount. A record never paid before always gets the current time.
                if (mode.PayTimes != null)
                {
                    if (model.CashCost != 0 || model.DiscountMoney != 0)
                        mode.PayTimes = DateTime.Now;
                }
                else
                {
                    mode.PayTimes = DateTime.Now;
                }

                // The exit time and plate are filled only when both are still empty, which is the
                // case when the manual branch above did not run and no exit was recorded before.
                if (mode.OutTime == null && mode.OutPlate == null)
                {
                    mode.OutTime = Convert.ToDateTime(model.OutTime);
                    mode.OutPlate = mode.InPlate;
                }

                CMSLogger.CreateCMSDebugLog("--- 101 ---" ?? "", CMSLogLevel.Debug, CMSLogType.Normal,
                    SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
                // With the DiscountRules setting 1 and both OtherCost and ElectronicCost non-zero,
                // ElectronicCost becomes whatever Actual leaves after cash, free and mobile
                // payments. Example: Actual 100, cash 30, free 20 and mobile 0 give 50. A
                // remainder of 0 or less keeps the old value. A null part throws on .Value.
                if (mode.OtherCost != 0 && mode.ElectronicCost != 0 &&
                    int.Parse(SettingHelper.GetXmlFileNodeValue("DiscountRules")) == 1)
                {
                    var temp = mode.Actual.Value - mode.CashCost.Value - mode.FreeCost.Value - mode.MobileCost.Value;
                    if (temp <= 0)
                        mode.ElectronicCost = mode.ElectronicCost;
                    else
                        mode.ElectronicCost = temp;
                }

                // Source flag 1 marks the exit lane; CentralChargeConfirmation passes 2. A null
                // OrederNo is sent as "".
                if (bll.ChargeConfirmation(mode, model.CashCost, model.DiscountMoney, model.FreeId, model.FreeNum, 1,
                        model.ClientName, model.PayType, model.OrederNo == null ? "" : model.OrederNo) > 0)
                {
                    var parkingRecordBll = new ParkingRecordBll();
                    // isMember is 1 for non-members and 2 when MembersId is anything other than
                    // "0"; CalculateSpaceNum receives it.
                    var isMember = 1;
                    if (mode.MembersId != "0")
                        isMember = 2;
                    // Members with business type 4 also release their organisation's car slot,
                    // identified by record id, entry time text, OrgId and entry plate.
                    if (mode.MembersId != "0" && mode.BusinessType == 4)
                        parkingRecordBll.ReleaseOrgCarNum(mode.MembersId, mode.Id.ToString(),
                            mode.InTime.ToString(), mode.OrgId, mode.InPlate);
                    // The space count is updated as a departure (2) on lane OutNum, and the result
                    // text is discarded. The cast throws for a null OutNum, which returns 500 even
                    // though the record was already saved.
                    parkingRecordBll.CalculateSpaceNum(mode.Id.ToString(), mode.InPlate, mode.Area, 2, isMember, 0,
                        out string result, (int)mode.OutNum, LaneType.Out);
                    return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
                }

                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            CMSLogger.CreateCMSDebugLog("--- 500 ---" ?? "", CMSLogLevel.Debug, CMSLogType.Normal,
                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            LogHelper.Write(Level.Error, "ChargeConfirmation_出场收費操作",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Central cashier payment. Unlike ChargeConfirmation, it always adds the amount to CashCost
    /// whatever PayType is, overwrites the corrected entry plate and sets Actual straight to
    /// PayAmount. It leaves State, exit fields and space counts unchanged and saves with source
    /// flag 2.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object CentralChargeConfirmation([FromBody] ChargeInfo model)
    {
        try
        {
            var inOutRecordLogic = new InOutRecordLogic();
            var mode = inOutRecordLogic.GetRecordIdInfo(model.LogId);
            if (mode != null)
            {
                var bll = new ChargeRecordBll();
                mode.CashCost = mode.CashCost + model.CashCost;
                mode.FreeCost = mode.FreeCost + model.DiscountMoney;
                // PayTimes is always reset to now. GetSelfHelpCalculate measures its CentralTime
                // grace window from this time, so a later kiosk query within that window can show
                // nothing owed.
                mode.PayTimes = DateTime.Now;
                mode.TemporaryCost = 0;
                mode.InPorrectionPlate = model.PlateNo;
                mode.OperateTime = DateTime.Now;
                mode.OperateId = model.OperateName;
                mode.Actual = model.PayAmount;
                // OrederNo is passed as received, including null, whereas ChargeConfirmation
                // replaces null with "".
                if (bll.ChargeConfirmation(mode, model.CashCost, model.DiscountMoney, model.FreeId, model.FreeNum, 2,
                        model.ClientName, model.PayType, model.OrederNo) > 0)
                    return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "CentralChargeConfirmation_中央收費操作",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }


    /// <summary>
    /// Books a voucher discount for a parking record found by RecordId. The voucher amount is added
    /// to FreeCost, and a matching ChargeRecord is saved with it through InsertUnattendedOperate.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object PreferentialDisConfirmation([FromBody] PreferentialDis model)
    {
        try
        {
            var inOutRecordLogic = new InOutRecordLogic();
            var mode = inOutRecordLogic.GetOutRecord(model.RecordId);
            if (mode != null)
            {
                // An empty VouchersAmount counts as 0; other non-numeric text throws and returns
                // 500.
                mode.FreeCost = mode.FreeCost +
                                Convert.ToDouble(model.VouchersAmount == "" ? "0" : model.VouchersAmount);
                var bll = new ChargeRecordLogic();
                var chargeRecord = new ChargeRecord();
                chargeRecord.Rid = Guid.NewGuid().ToString().Replace("-", "");
                // OrderNum reuses the new Rid, so each voucher entry carries its own order number.
                chargeRecord.OrderNum = chargeRecord.Rid;
                chargeRecord.EquipmentNo = "";
                // RecordId must parse as Int64 and VouchersNum as int; otherwise the request
                // returns 500 before anything is saved.
                chargeRecord.LogId = Convert.ToInt64(model.RecordId);
                chargeRecord.MembersId = "0";
                chargeRecord.PlateNo = model.Plate;
                chargeRecord.PayAmount = Convert.ToDouble(model.VouchersAmount == "" ? "0" : model.VouchersAmount);
                chargeRecord.FreeId = model.VouchersId;
                chargeRecord.OType = model.OType;
                chargeRecord.PayType = 2;
                chargeRecord.PayTime = DateTime.Now;
                chargeRecord.ChargeState = 1;
                chargeRecord.CreateTime = DateTime.Now;
                chargeRecord.CreateName = model.OperateName;
                // This remark is the text that GetSelfHelpCalculate matches with LIKE when it
                // totals the discount records of a parking record.
                chargeRecord.ORemark = "折扣";
                chargeRecord.ChargeRemark = model.Remark;
                chargeRecord.TimeNum = 0;
                chargeRecord.Num = int.Parse(model.VouchersNum);
                // Overwrites the empty EquipmentNo set a few lines earlier with the device sent in
                // the request.
                chargeRecord.EquipmentNo = model.EquipmentNo;
                chargeRecord.OrgId = model.OrgId;
                if (bll.InsertUnattendedOperate(chargeRecord, mode, null) > 0)
                    return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "未找到相应的停车记录"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "PreferentialDisConfirmation_出口和中央优惠",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Operator-side fee calculation for a record at exit lane outNum. It returns the figures from
    /// CalculateChargeOperate serialized as JSON; nothing in this path writes them back to the
    /// database.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object ArtificialCalculateCharge(string recordId, string outNum, string operateType)
    {
        try
        {
            var model = CalculateChargeOperate(recordId, outNum, operateType);
            // An Id equal to "" is treated as not found and returns 202.
            if (model != null && model.Id != string.Empty)
            {
                var data = JsonXml.JsonModel.Serialize(model);
                LogHelper.WriteLog(model.InPlate + ",计费显示信息:" + data);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "ArtificialCalculateCharge_客户端人工计费请求",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Kiosk plate search. posID only changes the log text, and each search writes one CMS info log
    /// listing the candidate plates.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object SelfHelpSearchRecord(string type, string content, string posID = "")
    {
        try
        {
            var log = "";
            if (posID == "")
                log += "繳費機搜尋車牌 [" + content + "]";
            else
                log += "[ " + posID + " ] 號繳費機搜尋車牌 [" + content + "]";

            var inOutRecordLogic = new InOutRecordLogic();
            var inList = inOutRecordLogic.SearchInRecord(type, content);
            var list = new List<SelfHelpInRecord>();
            if (inList.Count > 0)
            {
                // When the GardatiaAPPEnable setting is 1 and the first candidate has
                // DisableSitePay 1, the list is emptied. The count check has already passed, so
                // the kiosk then gets 200 with an empty list rather than 202. Only the first
                // candidate's flag is checked.
                if (int.Parse(SettingHelper.GetXmlFileNodeValue("GardatiaAPPEnable")) == 1)
                    if (inList[0].DisableSitePay == 1)
                        inList = new List<InOutRecord>();

                log += $" / 匹配到 {inList.Count} 個候選車牌";
                foreach (var mode in inList)
                {
                    var model = new SelfHelpInRecord();
                    model.Id = mode.Id.ToString();
                    model.InTime = mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    // A corrected plate that is not "" is shown in place of the recognised entry
                    // plate.
                    if (mode.InPorrectionPlate != "")
                        model.InPlate = mode.InPorrectionPlate;
                    else
                        model.InPlate = mode.InPlate;
                    model.Remark = mode.Remark;
                    // The kiosk's InPlateImg field receives the car image, not the plate image.
                    if (mode.InCarImg != null && mode.InCarImg != string.Empty)
                        model.InPlateImg = mode.InCarImg;
                    else
                        model.InPlateImg = "";
                    log = log + " / " + model.InPlate;
                    list.Add(model);
                }

                CMSLogger.CreateCMSInfoLog(log ?? "", GenericDeviceType.Intelligence, content, LaneType.Other, 0,
                    Renvavex.Generic.Enum.BusinessType.ShortTime, CMSLogLevel.Info, CMSLogType.Normal, CMSGenericEventType.PhotoRecapture);
                return ApiResponseHelper.ToJson(
                    new ApiSuccessResult<int, string, List<SelfHelpInRecord>>(200, "success", list));
            }

            log += " / 沒有匹配到相似車牌";
            CMSLogger.CreateCMSInfoLog(log ?? "", GenericDeviceType.Intelligence, content, LaneType.Other, 0,
                Renvavex.Generic.Enum.BusinessType.ShortTime, CMSLogLevel.Info, CMSLogType.Normal, CMSGenericEventType.PhotoRecapture);
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "沒有找到相關記錄"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "SelfHelpSearchRecord_繳費機入場記錄訊息查詢",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            CMSLogger.CreateCMSDebugLog("SelfHelpSearchRecord_繳費機入場記錄訊息查詢 " + ex ?? "", CMSLogLevel.Debug,
                CMSLogType.Normal, SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Kiosk fee query. It calls CalculateChargeOperate with lane "0", so the open rules for lane 0
    /// apply and OutNum is 0, and then converts the result into the kiosk view.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object SelfHelpCalculateCharge(string recordId)
    {
        var log = "繳費機計價開始";
        try
        {
            var model = CalculateChargeOperate(recordId, "0", "1");
            if (model != null && model.Id != string.Empty)
            {
                var mode = new SelfHelpCalculateChargeInfo();
                // Id is preset to "" so that a conversion that throws leaves a recognisable
                // not-found value, which leads to 202 below.
                mode.Id = "";
                // Exceptions from GetSelfHelpCalculate, such as a fee with a fractional part, are
                // logged and swallowed here instead of producing 500.
                try
                {
                    mode = GetSelfHelpCalculate(model);
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog(e.ToString());
                    LogHelper.WriteLog("mode.Id => " + mode.Id);
                }


                if (mode.Id != "")
                {
                    var data = JsonXml.JsonModel.Serialize(mode);
                    LogHelper.WriteLog(model.InPlate + " => 繳費機計價 : " + data);
                    var temp = model.InPorrectionPlate != "" ? model.InPorrectionPlate : model.InPlate;
                    log +=
                        $" / 匹配到 {temp} 進場記錄 / 進場時間 = {mode.InTime} / 尚須繳 = {mode.Payment} / 應繳 = {mode.PayTotal}";

                    return ApiResponseHelper.ToJson(
                        new ApiSuccessResult<int, string, SelfHelpCalculateChargeInfo>(200, "success", mode));
                }

                log += " / 沒有匹配到對應的進場記錄";
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "failed"));
            }

            log += " / 沒有匹配到對應的進場記錄";
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, " SelfHelpCalculateCharge_客户端人工計價請求",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Kiosk payment confirmation. It adds the paid amount to the record and saves it under
    /// TrxLock.Lock, with invoice, carrier and client details. After a successful save it updates
    /// the device's invoice counter, notifies app services and, when the Gardatia app is enabled,
    /// reports a fully paid stay. Those follow-up steps cannot change the 200 result.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object SelfHelpChargeConfirmation([FromBody] SelfHelpChargeInfo model)
    {
        try
        {
            const string queckName = "SelfHelpChargeConfirmation";
            var log = "";
            LogHelper.WriteLog(model.PlateNo + " => 繳費機提交資料 :" + JsonXml.JsonModel.Serialize(model));

            CMSLogger.CreateCMSDebugLog(model.PlateNo + " => 繳費機提交資料 :" + JsonXml.JsonModel.Serialize(model) ?? "",
                CMSLogLevel.Debug, CMSLogType.Normal, SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);

            var inOutRecordLogic = new InOutRecordLogic();
            var mode = inOutRecordLogic.GetRecordIdInfo(model.LogId);
            if (mode != null)
            {
                var bll = new ChargeRecordBll();

                // Same split as ChargeConfirmation: PayType 1 books the amount as cash; anything
                // else books it as mobile payment.
                if (model.PayType == 1)
                    mode.CashCost = mode.CashCost + model.CashCost;
                else
                    mode.MobileCost = mode.MobileCost + model.CashCost;
                var payTime = DateTime.Now;
                var parsed = false;
                // PayTime must match "yyyy-MM-dd HH:mm:ss" exactly, with invariant culture. A null
                // value or any other layout makes the server's current time the payment time.
                if (model.PayTime != null)
                    parsed = DateTime.TryParseExact(model.PayTime, "yyyy-MM-dd HH:mm:ss",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out payTime);

                if (parsed)
                    mode.PayTimes = payTime;
                else
                    mode.PayTimes = DateTime.Now;

                mode.TemporaryCost = 0;
                mode.InPorrectionPlate = model.PlateNo;
                mode.OperateTime = DateTime.Now;
                // An empty operator name is replaced by a fixed system operator label.
                mode.OperateId = model.OperateName == "" ? "系統" : model.OperateName;
                // Actual takes the kiosk's PayAmount directly, without the Actual rules that
                // ChargeConfirmation applies.
                mode.Actual = model.PayAmount;

                // An empty invoice number is turned into null before saving and before it is
                // copied into the allocation record.
                if (model.TaxNO == "") model.TaxNO = null;

                var row = 0;
                // Every request in this process that locks TrxLock.Lock waits for the others, so
                // kiosk saves run one at a time.
                lock (TrxLock.Lock)
                {
                    row = bll.SelfHelpChargeConfirmation(mode, model.CashCost, model.ClientName, model.TaxNO,
                        model.TaxCode, model.CarrierNO, model.ClientNO, model.PayType,
                        model.OrederNo, "");
                }


                // Each follow-up step after a successful save sits in its own try block, so a
                // failure in one of them still ends in 200.
                if (row > 0)
                {
                    try
                    {
                        // The device number is the part of ClientName after the first dash, so
                        // "K-2" gives 2. A name without a dash throws, and that exception is
                        // caught and logged.
                        int equNo = int.Parse(model.ClientName.Split('-').ToList()[1]);
                        var curData = _invoiceAllocationRecordLogic.GetCurrentYMInvoiceAllocation(equNo);
                        // The allocation returned by GetCurrentYMInvoiceAllocation for that device
                        // takes this payment's TaxNO as its NOW value, which may be null.
                        curData.NOW = model.TaxNO;
                        _invoiceAllocationRecordLogic.Update(curData);
                    }
                    catch (Exception)
                    {
                        CMSLogger.CreateCMSDebugLog($"{queckName} 更新當前發票號碼失敗",
                            CMSLogLevel.Debug, CMSLogType.Normal,
                            SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
                    }

                    try
                    {
                        CMSLogger.CreateCMSDebugLog($"{queckName} => 2",
                            CMSLogLevel.Debug, CMSLogType.Normal,
                            SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);

                        if (_appGeneral.IsAnyAppServiceEnable())
                        {
                            CMSLogger.CreateCMSDebugLog($"{queckName} => 3",
                                CMSLogLevel.Debug, CMSLogType.Normal,
                                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
                            // The notification runs on a separate thread so the response does not
                            // wait for the app services. The catch below covers creating and
                            // starting that thread.
                            var thread = new Thread(new ThreadStart(() =>
                            {
                                _appExecutor.NotifyAllAppPaid(mode.Id, model.TaxNO);
                            }));
                            CMSLogger.CreateCMSDebugLog($"{queckName} => 4",
                                CMSLogLevel.Debug, CMSLogType.Normal,
                                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
                            thread.Start();
                            CMSLogger.CreateCMSDebugLog($"{queckName} => 5",
                                CMSLogLevel.Debug, CMSLogType.Normal,
                                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
                        }
                    }
                    catch (Exception e)
                    {
                        CMSLogger.CreateCMSDebugLog(
                            $"{model.PlateNo} => NotifyAllAppPaid Thread Start Failed / " + e,
                            CMSLogLevel.Debug, CMSLogType.Normal,
                            SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
                    }


                    // After the save, the fee is recalculated. When nothing is left to pay, the
                    // Gardatia app is told on a background thread, with the entry plate, entry
                    // time and payment time.
                    if (int.Parse(SettingHelper.GetXmlFileNodeValue("GardatiaAPPEnable")) == 1)
                    {
                        var model_ = CalculateChargeOperate(mode.Id, "0", "1");
                        if (model_ != null && model_.Id != string.Empty)
                        {
                            var mode_ = new SelfHelpCalculateChargeInfo();
                            mode_.Id = "";
                            try
                            {
                                // If the conversion throws, mode_.Payment stays null, the check
                                // against 0 below is false and no Gardatia notification is sent.
                                mode_ = GetSelfHelpCalculate(model_);
                            }
                            catch (Exception e)
                            {
                                LogHelper.WriteLog(e.ToString());
                                LogHelper.WriteLog("mode.Id => " + mode.Id);
                            }

                            var status = mode_.Payment.GetValueOrDefault();

                            CMSLogger.CreateCMSDebugLog(
                                $"[gardatia] 計算費用 尚須繳 {mode_.Payment} / 應繳 {mode_.PayTotal}",
                                CMSLogLevel.Debug, CMSLogType.Normal,
                                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);

                            if (mode_.Payment == 0)
                            {
                                var thread = new Thread(new ThreadStart(() =>
                                {
                                    gardatia.NotifyAPPPaid(mode.InPlate, mode.InTime.Value,
                                        mode.PayTimes.Value);
                                }));

                                thread.Start();
                            }
                        }
                    }


                    if (row > 0)
                        try
                        {
                            // PayType.IntToStr is a dictionary lookup; an unknown pay type throws,
                            // and the catch writes that to the file log instead of the CMS log.
                            log +=
                                $"{mode.InPlate} => 繳費成功 / 金額 {model.CashCost} 元 / 發票號碼 {model.TaxNO} / 隨機碼 {model.TaxCode} / 統一編號 {model.ClientNO} / 載具 [ {model.CarrierNO} ] / 支付方式 [{Renvavex.Generic.Map.PayType.IntToStr[model.PayType]}] / 訂單號 {model.OrederNo}";
                            CMSLogger.CreateCMSLog(mode.Id, "", Renvavex.Generic.Enum.BusinessType.ShortTime, mode.InPlate,
                                IdentifierType.OutRecord, SolutionType.ParkingGuidance, CMSLogType.Normal,
                                CMSLogLevel.Info,
                                CMSGenericEventType.Nothing, log);
                        }
                        catch (Exception e)
                        {
                            LogHelper.WriteLog("CMSLogWrite 寫入錯誤 " + e.ToString());
                        }
                    else
                        CMSLogger.CreateCMSInfoLog(
                            model.PlateNo +
                            $" => 繳費機交易寫入失敗 已繳金額 {model.PayAmount} / 發票號碼 {model.TaxNO}",
                            GenericDeviceType.Intelligence, model.PlateNo, LaneType.In, -1,
                            (Renvavex.Generic.Enum.BusinessType)mode.BusinessType.Value, CMSLogLevel.Info, CMSLogType.Normal,
                            CMSGenericEventType.PhotoRecapture);

                    return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
                }

                // 203 means SelfHelpChargeConfirmation saved no rows, so none of the follow-up
                // steps ran.
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "SelfHelpChargeConfirmation_自助收費操作",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Kiosk coupon discount. Only the first coupon in model.data is used. It is validated by
    /// VerifyCouponValid and mapped to a discount rule through its spent amount, then booked as a
    /// ChargeRecord. The kiosk view is recomputed and returned with the error fields set.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object SelfHelpPreferentialDis([FromBody] SelfHelpDis model)
    {
        try
        {
            LogHelper.WriteLog("繳費機提交折扣　=> " + JsonXml.JsonModel.Serialize(model));
            var consumeSum = 0;
            double freeCost = 0;
            var bll = new ChargeRecordLogic();
            var logic = new InOutRecordLogic();
            var mode = logic.GetOutRecord(model.RecordId);
            if (mode != null)
            {
                var piLogic = new OptimalFreeLogic();
                // An empty data list throws here and returns 500.
                var code = VerifyCouponValid(model.data[0].DisNum, out var flag, out consumeSum);
                // A non-zero flag (1 invalid, 2 already used, 3 wrong month) is sent back as
                // ErrorDisId with code 208, together with the current fee view, so the kiosk can
                // show why the coupon was refused.
                if (flag != 0 || code == string.Empty)
                {
                    var model_ = CalculateChargeOperate(model.RecordId, "0", "1");
                    var model__ = GetSelfHelpCalculate(model_);
                    model__.ErrorDisId = flag.ToString();
                    model__.ErrorDisNum = model.data[0].DisNum;
                    return ApiResponseHelper.ToJson(
                        new ApiSuccessResult<int, string, string>(208, "不符合使用規則",
                            JsonXml.JsonModel.Serialize(model__)));
                }

                // A rule matches when its StartVal is below consumeSum and its EndVal is at least
                // consumeSum. With StartVal 100 and EndVal 500, a sum of 100 does not match but
                // 500 does. Among matches, the first by Fid wins.
                var list = piLogic.GetList().Where(t =>
                        t.StartVal < consumeSum && t.EndVal >= consumeSum && (t.Type == 1 || t.Type == 2))
                    .OrderBy(t => t.Fid).ToList();
                var model_2 = list.FirstOrDefault();
                if (model_2 != null)
                {
                    if (model_2.Type == 1)
                    {
                        // Type 1 grants AmountTime as a fixed money discount.
                        freeCost = model_2.AmountTime.Value;
                    }
                    else if (model_2.Type == 2)
                    {
                        // Type 2 grants free minutes. A clone of the record gets an exit time of
                        // entry time plus AmountTime minutes, and the fee for that shortened stay
                        // becomes the discount, so 60 means the price of the first hour. The clone
                        // keeps the real record unchanged.
                        var parkingRecordBll = new ParkingRecordBll();
                        var temInOutRecord = mode.Clone();
                        temInOutRecord.OutTime = mode.InTime.Value.AddMinutes(int.Parse(model_2.AmountTime.ToString()));
                        temInOutRecord.OutPlate = mode.InPlate;
                        double payment = 0;
                        double electronicCost = 0;
                        var businessType = 1;
                        var memberId = "0";
                        parkingRecordBll.CalculateCharge(temInOutRecord, ref payment, ref businessType, ref memberId,
                            ref electronicCost);
                        freeCost = payment;
                    }

                    mode.FreeCost = mode.FreeCost + freeCost;
                    var record = new ChargeRecord();
                    record.Rid = Guid.NewGuid().ToString().Replace("-", "");
                    // OrderNum combines the coupon code and its amount, for example the
                    // ten-character code followed by "$500".
                    record.OrderNum = code + "$" + consumeSum;
                    record.LogId = Convert.ToInt64(model.RecordId);
                    record.MembersId = "0";
                    record.PlateNo = mode.InPlate;
                    record.PayAmount = freeCost;
                    record.FreeId = model_2.Fid;
                    record.OType = 6;
                    record.PayType = 2;
                    record.PayTime = DateTime.Now;
                    record.ChargeState = 1;
                    record.CreateTime = DateTime.Now;
                    record.CreateName = "系统";
                    record.ORemark = "折扣";
                    record.ChargeRemark = model.data[0].DisNum;
                    // TimeNum takes AmountTime as an int, so a Type 1 amount with a fractional
                    // part throws here and returns 500 before the save.
                    record.TimeNum = int.Parse(model_2.AmountTime.ToString());
                    record.Num = 1;
                    record.EquipmentNo = model.ClientName;
                    // On success the fee is recomputed after the discount, so the kiosk sees the
                    // reduced amount owed, with ErrorDisId "0".
                    if (bll.InsertUnattendedOperate(record, mode, null) > 0)
                    {
                        var model_ = CalculateChargeOperate(model.RecordId, "0", "1");
                        var model__ = GetSelfHelpCalculate(model_);
                        model__.ErrorDisId = "0";
                        model__.ErrorDisNum = model.data[0].DisNum;
                        return ApiResponseHelper.ToJson(
                            new ApiSuccessResult<int, string, SelfHelpCalculateChargeInfo>(200, "success", model__));
                    }


                    // A save that reports no rows still returns the current fee view, but with
                    // code 203.
                    var model_Failed = CalculateChargeOperate(model.RecordId, "0", "1");
                    var __model__Failed = GetSelfHelpCalculate(model_Failed);
                    __model__Failed.ErrorDisId = "0";
                    __model__Failed.ErrorDisNum = model.data[0].DisNum;

                    return ApiResponseHelper.ToJson(
                        new ApiSuccessResult<int, string, SelfHelpCalculateChargeInfo>(203, "系統處理失敗",
                            __model__Failed));
                }


                // When no rule matches the coupon's amount, the reply is 208 with only the code
                // and message.
                var model_DisFailed = CalculateChargeOperate(model.RecordId, "0", "1");
                var __model__DisFailed = GetSelfHelpCalculate(model_DisFailed);
                __model__DisFailed.ErrorDisId = "1";
                __model__DisFailed.ErrorDisNum = model.data[0].DisNum;

                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(208, "不符合使用規則"));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "沒有找到相應的停車記錄"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "SelfHelpPreferentialDis_自動繳費機優惠確認",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Builds the kiosk fee view from a CalculateChargeOperate result: the amount still owed, the
    /// amounts paid so far by each method, and a summary of booked discounts. Amounts are parsed
    /// into ints from their text form, so fractional values throw.
    /// </summary>
    public SelfHelpCalculateChargeInfo GetSelfHelpCalculate(InOutRecordInfo info)
    {
        var chargeRecordLogic = new ChargeRecordLogic();
        // CentralTime is a grace period in minutes after the last payment; a missing or
        // non-numeric setting throws.
        var centralTime = int.Parse(SettingHelper.GetXmlFileNodeValue("CentralTime"));
        var model = new SelfHelpCalculateChargeInfo();
        model.Id = info.Id;
        model.InTime = info.InTime;

        if (info.InCarImg != null && info.InCarImg != string.Empty)
            model.InPlateImg = info.InCarImg;

        if (info.InPorrectionPlate != "")
            model.InPlate = info.InPorrectionPlate;
        else
            model.InPlate = info.InPlate;
        model.IsCharge = info.IsCharge;
        model.Remark = info.Remark;
        model.MembersId = info.MembersId;
        if (info.Payment == null)
        {
            model.PayTotal = null;
        }
        else
        {
            // int.Parse on the double's text only accepts whole numbers, so a Payment of 12.5
            // throws FormatException.
            model.PayTotal = int.Parse(info.Payment.ToString());
        }
        // total is everything paid so far. Any null part throws on .Value.
        var total = info.MobileCost.Value + info.CashCost.Value + info.FreeCost.Value + info.ElectronicCost.Value;
        // Nothing paid and no payment time gives the full Payment. Otherwise: a total covering
        // Payment means 0 owed; a payment time inside the CentralTime window with total 0 means
        // the full Payment; inside the window with something paid means 0; outside the window,
        // Payment minus total. Example: Payment 100, paid 30 more than CentralTime minutes ago,
        // gives 70.
        if (total != 0 || info.PayTime != null)
        {
            if (total >= info.Payment)
            {
                model.Payment = 0;
            }
            else if (info.PayTime != null &&
                     Convert.ToDateTime(info.PayTime).AddMinutes(centralTime) >= DateTime.Now && total == 0)
            {
                model.Payment = int.Parse(info.Payment.ToString());
            }
            else if (info.PayTime != null &&
                     Convert.ToDateTime(info.PayTime).AddMinutes(centralTime) >= DateTime.Now)
            {
                model.Payment = 0;
            }
            else
            {
                model.Payment = int.Parse(info.Payment.ToString()) - int.Parse(total.ToString());
            }
        }
        else
        {
            model.Payment = int.Parse(info.Payment.ToString());
        }

        // Paid parts are copied as ints from their text form and throw on fractional values, like
        // PayTotal above.
        model.CashCost = int.Parse(info.CashCost.ToString());
        model.FreeCost = int.Parse(info.FreeCost.ToString());
        model.MobileCost = int.Parse(info.MobileCost.ToString());
        model.ElectronicCost = int.Parse(info.ElectronicCost.ToString());

        var totalDisCount = 0;
        var totalHours = 0;
        var totalMinutes = 0;
        var totalTimes = 0;
        // Discount records are only read when FreeCost is non-zero. The query selects charge
        // records of this record with PayType 2, ChargeState 1 and the discount remark that
        // PreferentialDisConfirmation and SelfHelpPreferentialDis write.
        if (info.FreeCost != 0)
        {
            var list = chargeRecordLogic.GetChargeRecordList(string.Format(
                $" LogId={model.Id} and PayType=2 and ChargeState=1 and ORemark like '%折扣%'"));
            if (list.Count > 0)
            {
                foreach (var item in list)
                {
                    totalDisCount += int.Parse(item.PayAmount.ToString());
                    totalMinutes = totalMinutes + item.TimeNum.Value;
                }

                // Minutes are summed and whole hours derived. Records with TimeNum 90 and 45 give
                // 135 minutes, DisHoures 2 and DisNO 2.
                totalHours = totalMinutes / 60;
                totalTimes = list.Count;
            }
        }

        model.DisCount = totalDisCount;
        model.DisHoures = totalHours;
        // DisTimes receives the total minutes and DisNO the number of discount records.
        model.DisTimes = totalMinutes;
        model.DisNO = totalTimes;
        // The error fields start as "0"; SelfHelpPreferentialDis overwrites them after calling
        // this method.
        model.ErrorDisId = "0";
        model.ErrorDisNum = "0";


        model.TemporaryCost = int.Parse(info.TemporaryCost.ToString());
        model.PayTime = info.PayTime;
        model.ChargingTime = info.ChargingTime;
        model.SharedLogo = info.SharedLogo.ToString();
        model.FreeLogo = info.FreeLogo.ToString();
        return model;
    }

    /// <summary>
    /// Reads a coupon string with a fixed layout: characters 0–9 are the code, then 7 for organ, 4
    /// for a date field, 8 for a verify code, 8 hex digits for the spent amount, 8 for a car field
    /// and 8 for an operation code, and the rest is a flag. A string shorter than 53 characters
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private string VerifyCouponValid(string couponCode, out int flag, out int consumeSum)
    {
        flag = 0;
        consumeSum = 0;
        var code = string.Empty;
        var bll = new ChargeRecordLogic();
        // VouchersUnifyNo holds the accepted operation codes, separated by '|'.
        var str = SettingHelper.GetXmlFileNodeValue("VouchersUnifyNo").Split('|');

        // 代码：10位
        code = couponCode.Substring(0, 10);

        var organ = couponCode.Substring(10, 7);

        var DateStr = couponCode.Substring(17, 4);
        // 验证码

        var VerifyCode = couponCode.Substring(21, 8);

        var Consume = couponCode.Substring(29, 8);
        // The spent amount is hexadecimal, so "000001F4" gives 500. It is returned through
        // consumeSum even when the coupon is rejected. Non-hex text throws.
        var temInt = Convert.ToInt32(Consume, 16);
        consumeSum = temInt;
        // 车号

        var CarCode = couponCode.Substring(37, 8);

        var oprationCode = couponCode.Substring(45, 8);

        var Flag = couponCode.Substring(53);

        // Checks run in order and later ones overwrite flag. An unknown operation code sets 1.
        // Organ characters 3–4 that differ from the current month as two digits (for example "07"
        // in July) set 3. A zero amount sets 1 again. The reuse check below only runs when flag is
        // still 0.
        if (!str.Contains(oprationCode)) flag = 1;

        // 有效期

        if (organ.Substring(3, 2) != DateTime.Now.Month.ToString().PadLeft(2, '0')) flag = 3;

        // 额度为非0数字

        if (temInt == 0) flag = 1;

        // 重复使用

        if (flag == 0)
        {
            // A coupon code that GetChargeRecord already finds counts as used (flag 2);
            // SelfHelpPreferentialDis stores the code at the start of OrderNum.
            if (bll.GetChargeRecord(code) != null) flag = 2;
        }

        // The code is returned whatever the flag, so callers must check flag before accepting the
        // coupon.
        return code;
    }

    /// <summary>
    /// Fee calculation shared by ArtificialCalculateCharge, the kiosk actions and
    /// SelfHelpChargeConfirmation. It loads the record, fixes a billing end time, calls
    /// ParkingRecordBll.CalculateCharge and maps its result code to IsCharge and Remark. The
    /// figures go into an InOutRecordInfo; nothing here saves mode. For an unknown id the returned
    /// model has no fields filled.
    /// </summary>
    public InOutRecordInfo CalculateChargeOperate(string recordId, string outNum, string operateType)
    {
        var bllParkingRecord = new ParkingRecordBll();
        var inOutLogic = new InOutRecordLogic();
        var model = new InOutRecordInfo();
        var mode = inOutLogic.GetRecordIdInfo(recordId);
        if (mode != null)
        {
            // A stored ChargingTime freezes the billing end time; without it the stay is charged
            // up to now.
            if (mode.ChargingTime != null)
            {
                if (mode.ChargingTime.ToString() != "")
                    mode.OutTime = mode.ChargingTime;
                else
                    mode.OutTime = DateTime.Now;
            }
            else
            {
                mode.OutTime = DateTime.Now;
            }

            mode.OutPlate = mode.InPlate;
            var isCharge = 1;
            double payment = 0;
            double temporaryCost = 0;
            var businessType = 1;
            var memberId = "0";
            // The open rules of exit lane outNum decide the call. Rule "3" uses the
            // CalculateCharge overload that takes the rule number; any other value, including "",
            // uses the standard overload.
            var localSettingType = SettingHelper.GetOpenRules(outNum);
            if (localSettingType != "3" || localSettingType == string.Empty)
            {
                isCharge = bllParkingRecord.CalculateCharge(mode, ref payment, ref businessType,
                    ref memberId, ref temporaryCost);
            }
            else
            {
                isCharge = bllParkingRecord.CalculateCharge(mode, ref payment, ref businessType,
                    ref memberId, int.Parse(localSettingType), ref temporaryCost);
            }

            // Result codes: 2 and 10 mean no charge (IsCharge 0); 3, 4, 5 and 11 mean a charge
            // with a display remark. Any other code leaves IsCharge and Remark as stored in the
            // record.
            if (isCharge == 2) //停车场免计费
            {
                mode.IsCharge = 0;
                mode.Remark = string.Empty;
            }
            else if (isCharge == 3) //停车场超时计费
            {
                mode.IsCharge = 1;
                mode.Remark = "車輛過期需繳費";
            }
            else if (isCharge == 4) //停车场超占用计费
            {
                mode.IsCharge = 1;
                mode.Remark = "車位占用繳費";
            }
            else if (isCharge == 5) //停车场收费车辆
            {
                mode.IsCharge = 1;
                // Business type 8 gets its own remark telling the operator to open the gate
                // through the charge button.
                if (businessType != 8)
                    mode.Remark = "付費车辆类型";
                else
                    mode.Remark = "月結車輛類型,點擊收費開閘放行";
            }
            else if (isCharge == 10) //节假日免费
            {
                mode.IsCharge = 0;
                mode.Remark = "節假日免費停車";
            }
            else if (isCharge == 11) //场中场
            {
                mode.IsCharge = 1;
                mode.Remark = "場中場計費車輛";
            }


            // outNum must be numeric; "0" is what the kiosk paths pass.
            mode.OutNum = int.Parse(outNum);
            mode.Payment = payment;
            // A stored non-zero TemporaryCost is adjusted. With electronic hours, the old
            // temporary amount in ElectronicCost is swapped for the new one: ElectronicCost 40,
            // stored 10 and new 15 give 45. Without electronic hours, the new amount is simply
            // added. A stored 0 leaves ElectronicCost unchanged.
            if (mode.TemporaryCost != 0)
                if (mode.ElectronicHours != 0)
                    mode.ElectronicCost = mode.ElectronicCost - mode.TemporaryCost + temporaryCost;
                else
                    mode.ElectronicCost = mode.ElectronicCost + temporaryCost;
            mode.TemporaryCost = temporaryCost;
            mode.BusinessType = businessType;
            mode.MembersId = memberId;
            model.Id = mode.Id.ToString();
            model.InTime = mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
            model.InPlate = mode.InPlate;
            model.InNum = mode.InNum;
            model.InPorrectionPlate = mode.InPorrectionPlate;
            model.InLogoNo = mode.InLogoNo;
            model.InPlateImg = mode.InPlateImg;
            model.InCarImg = mode.InCarImg;
            model.CarType = mode.CarType;
            model.Area = mode.Area;
            model.IsCharge = mode.IsCharge;
            model.Remark = mode.Remark;
            // OutTime in the result is always the current time, even when a ChargingTime was used
            // as the billing end time above.
            model.OutTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
            model.OutPlate = mode.InPlate;
            model.OutNum = mode.OutNum;
            model.OutPlateImg = mode.OutPlateImg;
            model.OutCarImg = mode.OutCarImg;
            model.MembersId = mode.MembersId;
            model.BusinessType = mode.BusinessType;
            model.Payment = mode.Payment;
            model.CashCost = mode.CashCost;
            // With FreeLogo 2 the whole calculated Payment is reported as free, which makes
            // GetSelfHelpCalculate show 0 owed whenever FreeCost covers it.
            if (mode.FreeLogo == 2)
                model.FreeCost = model.Payment;
            else
                model.FreeCost = mode.FreeCost;
            model.MobileCost = mode.MobileCost;
            model.ElectronicCost = mode.ElectronicCost;
            model.TemporaryCost = mode.TemporaryCost;
            if (mode.PayTimes != null)
                if (mode.PayTimes.ToString() != "")
                    model.PayTime = mode.PayTimes.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
            model.State = mode.State.Value;
            if (mode.ChargingTime != null)
                model.ChargingTime = mode.ChargingTime.Value.ToString("yyyy-MM-dd HH:mm:ss").Replace('/', '-');
        }

        return model;
    }

    /// <summary>
    /// Returns the operator's total from StatisticalDutyCharge since dutyTime for the given
    /// operation and pay type, as a number in a 200 response.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object CalculateSumAmount(string userName, string dutyTime, int operateType, int payType)
    {
        try
        {
            var logic = new ChargeRecordLogic();
            var sum = logic.StatisticalDutyCharge(userName, Convert.ToDateTime(dutyTime), operateType, payType);
            return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, double>(200, "success", sum));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "CalculateSumAmount_计算总费用",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Lists the parking records that a member's organisation had on the date of inTime. The
    /// member's fixed-car entry supplies OrgId, and the organisation's daily record holds the
    /// record ids.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetOrgParkingRecord(string inTime, string memberId)
    {
        try
        {
            var groupCar = new ParkingCarLogic();
            var groupModel = groupCar.GetFixCarInfo(memberId);
            if (groupModel != null)
            {
                var logic = new OrgRecordLogic();
                // Only the date part of inTime is used, so any time of day selects the same day's
                // record. A missing daily record throws on RecordId and returns 500.
                var mode = logic.GetOrgDataRecord(Convert.ToDateTime(Convert.ToDateTime(inTime).ToShortDateString()),
                    groupModel.OrgId);
                var recordId = mode.RecordId;
                var list = new List<OrgRecord>();
                var recordLogic = new InOutRecordLogic();
                // RecordId is a comma-separated id list.
                var recordList = recordLogic.GetRecordList(recordId.Split(','));
                // Records are only listed when there are between 1 and 50; more than 50 still
                // returns 200, with an empty list.
                if (recordList.Count > 0 && recordList.Count <= 50)
                    foreach (var recordMode in recordList)
                    {
                        var recordInfo = new OrgRecord();
                        recordInfo.InTime = recordMode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        recordInfo.PlateNo = recordMode.InPlate;
                        if (recordMode.OutTime.HasValue)
                            if (recordMode.OutTime.ToString() != "")
                                recordInfo.OutTime = recordMode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        list.Add(recordInfo);
                    }

                var data = JsonXml.JsonModel.Serialize(list);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetOrgParkingRecord_共享车位请求",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }


    /// <summary>
    /// Marks a parking record as having not left. It builds an abnormal record with LogType 3 and
    /// hands it, with the record id, to NoLeaveTimeVouchers, which performs the change.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object CarNoLeave(string recordId, string plateNo, string operateName, string outNum, string remark)
    {
        try
        {
            var localSettingType = SettingHelper.GetXmlFileNodeValue("DiscountRules");
            var ebnormalRecord = new EbnormalRecord();
            ebnormalRecord.Id = Guid.NewGuid().ToString().Replace("-", "");
            ebnormalRecord.EquipmentNo = "";
            // An empty outNum counts as lane 0; other non-numeric text throws.
            ebnormalRecord.InOutNum = int.Parse(outNum == "" ? "0" : outNum);
            ebnormalRecord.LogId = recordId;
            ebnormalRecord.PlateNo = plateNo;
            ebnormalRecord.FreeType = "0";
            ebnormalRecord.OperateTime = DateTime.Now;
            ebnormalRecord.OperateName = operateName;
            ebnormalRecord.Attachment = "";
            ebnormalRecord.Remark = remark;
            ebnormalRecord.LogType = 3;
            ebnormalRecord.Upload = 1;
            var inOutRecordLogic = new InOutRecordLogic();
            if (inOutRecordLogic.NoLeaveTimeVouchers(recordId, ebnormalRecord) > 0)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "CarNoLeave_未离场操作",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Creates an entry record by hand with fixed defaults, then calls RecyclingInRecord for the
    /// plate and, if asked, counts the entry in the space total.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object ManualAddInRecord(string plateNo, string inTime, string inNum, string areaId, string UserName,
        bool calculateSpace = true)
    {
        try
        {
            var logic = new InOutRecordLogic();
            var model = new InOutRecord();
            var parkingAreaLogic = new ParkingAreaLogic();

            CMSLogger.CreateCMSDebugLog("ManualAddInRecord " + plateNo + " / areaID = $" + areaId + " / laneID = $" + inNum ?? "", CMSLogLevel.Debug, CMSLogType.Normal,
                SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            
            // Manual entries have no recognition id or images, InOpen 4, LogType 2, State 1, no
            // member (MembersId "0"), business type 1 and car type 1.
            model.IId = "";
            model.InTime = Convert.ToDateTime(inTime);
            model.InPlate = plateNo;
            model.InNum = int.Parse(inNum);
            model.InPorrectionPlate = "";
            model.ConfirmState = 1;
            model.InLogoNo = "";
            model.InPlateImg = "";
            model.InCarImg = "";
            model.CarType = 1;
            model.Area = areaId;
            model.InOpen = 4;
            model.IsCharge = 0;
            model.IsNew = 0;
            model.State = 1;
            model.LogType = 2;
            model.ISUpload = 1;
            model.MembersId = "0";
            model.BusinessType = 1;
            model.OutOpen = 0;
            model.TrafficUpload = 0;
            model.ParkingSpace = "";
            model.ParkingOutSpace = "";
            model.CreateId = UserName;
            model.SharedLogo = 2;
            model.FreeLogo = 1;
            // The insert result only decides the response code at the end; the steps below run
            // whether it succeeded or not.
            var code = logic.Insert(model);
            var tem = int.Parse(inNum);
            // The lane number must be a key of the lane configuration map. A missing key throws
            // and returns 500 even though the entry record was already inserted.
            var channelMode = ChannelLogic.LaneConfigListToMap(_channelLogic.GetListAll())[tem];
            logic.RecyclingInRecord(plateNo, UserName);
            var parkingRecordBll = new ParkingRecordBll();
            // Spaces are counted as an entry only when calculateSpace is true and the lane's
            // ManualAddCountMode is Both.
            if (calculateSpace && channelMode.ManualAddCountMode == ManualAddCountMode.Both)
                parkingRecordBll.CalculateSpaceNum("", plateNo, areaId, 1, 1, 1, out string result, int.Parse(inNum),
                    LaneType.In);
            if (code > 0)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "ManualAddInRecord_手動新增進場紀錄",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Builds a shift summary for an operator between Btime and Etime: cash count and sum, discount
    /// money and count, and free-pass money and count, all as strings.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GroupStatisticalDutyCharge(string userName, string Btime, string Etime, int OperateType)
    {
        try
        {
            var logic = new ChargeRecordLogic();
            var ebnormalRecordLogic = new EbnormalRecordLogic();
            var objList = logic.GroupStatisticalDutyCharge(userName, Convert.ToDateTime(Btime),
                Convert.ToDateTime(Etime), OperateType);
            // Only rows with PayType 1 are kept. If several remain, the last one read sets CNum,
            // Actual and Payment, and Actual and Payment hold the same sum.
            var list = JsonXml.JsonModel.ConvertObject<List<StatisticalDuty>>(objList)
                .Where(t => t.PayType == 1).ToList();
            var model = new DutyInfo();
            if (list.Count > 0)
            {
                foreach (var item in list)
                    if (item.PayType == 1)
                    {
                        model.CNum = item.PayCount.ToString();
                        model.Actual = item.PaySum.ToString();
                        model.Payment = item.PaySum.ToString();
                    }
            }
            else
            {
                model.CNum = "0";
                model.Actual = "0";
                model.Payment = "0";
            }

            // Discount figures come from GroupFreeDisDutyCharge with kind 1; each row overwrites
            // the previous one and an empty Amount becomes "0".
            var objData = logic.GroupFreeDisDutyCharge(userName, Convert.ToDateTime(Btime), Convert.ToDateTime(Etime),
                OperateType, 1);
            if (objData.Rows.Count > 0)
            {
                foreach (DataRow dr in objData.Select())
                {
                    model.PreferentialMoney = dr["Amount"].ToString() == "" ? "0" : dr["Amount"].ToString();
                    model.PreferentialNum = dr["Num"].ToString();
                }
            }
            else
            {
                model.PreferentialMoney = "0";
                model.PreferentialNum = "0";
            }

            // For OperateType 1 the free-pass count comes from abnormal records (kind 2) rather
            // than from the charge query; other operation types take both money and count from the
            // charge query.
            if (OperateType == 1)
            {
                var objFree = logic.GroupFreeDisDutyCharge(userName, Convert.ToDateTime(Btime),
                    Convert.ToDateTime(Etime), OperateType, 2);
                if (objFree.Rows.Count > 0)
                {
                    foreach (DataRow dr in objFree.Select())
                        model.FreeMoney = dr["Amount"].ToString() == "" ? "0" : dr["Amount"].ToString();
                }
                else
                {
                    model.FreeMoney = "0";
                }

                var recordData = ebnormalRecordLogic.GroupFreeEbnormalRecord(userName, Convert.ToDateTime(Btime),
                    Convert.ToDateTime(Etime), 2);
                if (recordData.Rows.Count > 0)
                {
                    foreach (DataRow dr in recordData.Select())
                        model.FreeNum = dr["Num"].ToString();
                }
                else
                {
                    model.FreeNum = "0";
                }
            }
            else
            {
                var objFree = logic.GroupFreeDisDutyCharge(userName, Convert.ToDateTime(Btime),
                    Convert.ToDateTime(Etime), OperateType, 2);
                if (objFree.Rows.Count > 0)
                {
                    foreach (DataRow dr in objFree.Select())
                    {
                        model.FreeMoney = dr["Amount"].ToString() == "" ? "0" : dr["Amount"].ToString();
                        model.FreeNum = dr["Num"].ToString();
                    }
                }
                else
                {
                    model.FreeMoney = "0";
                    model.FreeNum = "0";
                }
            }

            var data = JsonXml.JsonModel.Serialize(model);
            return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "CalculateSumAmount_计算总费用",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Saves an uploaded client log under ~/Log/ClientLog/. Only the first file is stored, because
    /// the loop reads Files[0] and breaks after one pass; a request without files returns 200
    /// without saving anything.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object OutLogFileUpload()
    {
        try
        {
            var str = HttpContext.Current.Request.Files.AllKeys;
            for (var i = 0; i < str.Length; i++)
            {
                var thisKey = str[i];
                var ipAddress = HttpContext.Current.Request.UserHostAddress;
                var file = HttpContext.Current.Request.Files[0];
                // The file name is the client address with dots replaced by underscores, then "G",
                // then a timestamp down to hundredths of a second, then the original file name.
                file.SaveAs(HttpContext.Current.Server.MapPath("~/Log/ClientLog/") +
                            ipAddress.Replace('.', '_') +
                            "G" + DateTime.Now.ToString("yyyyMMddHHmmssff") + Path.GetFileName(file.FileName));
                break;
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "OutFileUpload_出口客户端日志",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Same as OutLogFileUpload, but the name uses "Z" instead of "G", which keeps the two upload
    /// sources apart in the shared folder.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object CentralLogFileUpload()
    {
        try
        {
            var str = HttpContext.Current.Request.Files.AllKeys;
            for (var i = 0; i < str.Length; i++)
            {
                var thisKey = str[i];
                var ipAddress = HttpContext.Current.Request.UserHostAddress;
                var file = HttpContext.Current.Request.Files[0];
                file.SaveAs(HttpContext.Current.Server.MapPath("~/Log/ClientLog/") +
                            ipAddress.Replace('.', '_') +
                            "Z" + DateTime.Now.ToString("yyyyMMddHHmmssff") + Path.GetFileName(file.FileName));
                break;
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "CentralLogFileUpload_中央客户端日志",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Stores a scanned proof for a discount and records its path on the first free record of
    /// recordId. Like the log uploads, only the first file is handled.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object ScanningCredentialsFileUpload(string recordId)
    {
        try
        {
            var str = HttpContext.Current.Request.Files.AllKeys;
            for (var i = 0; i < str.Length; i++)
            {
                var thisKey = str[i];
                var ipAddress = HttpContext.Current.Request.UserHostAddress;
                var file = HttpContext.Current.Request.Files[0];
                var fileName = Path.GetFileName(file.FileName);
                var fileExt = Path.GetExtension(fileName).ToLowerInvariant();
                // The extension check ignores case; any other extension returns 203 without
                // saving.
                if (!new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".pdf" }.Contains(fileExt))
                    return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(203, "faile"));
                // The saved path is /Images/Scanning/ plus a timestamp down to ten-thousandths of
                // a second plus the original name, and that relative path is what gets stored.
                var filePath = "/Images/Scanning/" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + fileName;
                file.SaveAs(HttpContext.Current.Server.MapPath("~" + filePath));
                var chargeRecordLogic = new ChargeRecordLogic();
                // The path replaces the ORemark of the first free record found for recordId; when
                // there is none, the file stays on disk without a link.
                var chargeRecord = chargeRecordLogic.GetFistFreeRecord(recordId);
                if (chargeRecord != null)
                    if (chargeRecord.LogId.ToString() != string.Empty)
                    {
                        chargeRecord.ORemark = filePath;
                        chargeRecordLogic.UpdateScanningCredentials(chargeRecord);
                    }

                break;
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "ScanningCredentialsFileUpload_扫描凭证上传",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Runs ParkingRecordBll.InRecordDealWith and reports 200 unless it throws.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object InRecordDealWith()
    {
        try
        {
            var bll = new ParkingRecordBll();
            bll.InRecordDealWith();
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "InRecordDealWith_入口记录处理",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Computes a fee for given times, area, car type, business type and logo, without a parking
    /// record and with an empty free id. All numeric inputs must parse as ints.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object CalculateChargeAmount(string Intime, string outTime, string carType, string businessType, string Area,
        string logo)
    {
        try
        {
            var bll = new CalculateCostBll();

            var freeId = string.Empty;
            var charge = bll.CalculateChargeAmount(Convert.ToDateTime(Intime), Convert.ToDateTime(outTime),
                int.Parse(Area), int.Parse(carType), int.Parse(businessType), int.Parse(logo), freeId);
            return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success",
                charge.ToString()));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "CalculateChargeAmoun_计算停车费用",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Returns every fixed-car record as JSON, or 202 when the list is empty.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetParkingFixCarList()
    {
        try
        {
            var logic = new ParkingCarLogic();
            var infoList = logic.GetParkingCarList();
            if (infoList.Count > 0)
            {
                var data = JsonXml.JsonModel.Serialize(infoList);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetParkingFixCar_固定车记录信息",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Looks up the fixed-car entry valid for a plate at intime and returns its fields as strings.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetParkingFixCar(string plateNo, string intime)
    {
        try
        {
            var logic = new ParkingCarLogic();
            var Model = logic.GetFixCar(plateNo.Substring(0), Convert.ToDateTime(intime));
            if (Model != null)
            {
                var model = new FixCarInfo();
                model.PlateNo = Model.PlateNo;
                model.BeginTime = Model.BeginTime.ToString();
                model.BlackWhite = Model.BlackWhite.ToString();
                model.BLastTime = Model.BLastTime.ToString();
                model.BusinessType = Model.BusinessType.ToString();
                model.ELastTime = Model.ELastTime.ToString();
                model.EndTime = Model.EndTime.ToString();
                model.Id = Model.Id;
                // BlackWhite 1 is logged as whitelist, any other value as blacklist.
                LogHelper.WriteLog(plateNo + ",月租車是-" + (Model.BlackWhite == 1 ? "白名单" : "黑名单"));
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, FixCarInfo>(200, "success", model));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetParkingFixCar_固定车记录信息",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Rebuilds the daily summary for beginDate to endDate. Summary rows (OperateType 2 for pay
    /// types, 6 for discounts, 1 for per-operator totals, 3 for traffic) and hourly traffic rows
    /// are saved in one InsertRecordSummary call, which must return 1 for a 200.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object ParkingDataSummary(string beginDate, string endDate)
    {
        try
        {
            var btime = Convert.ToDateTime(beginDate);
            var etime = Convert.ToDateTime(endDate);
            var chargeRecordlogic = new ChargeRecordLogic();
            var inOutRecordLogic = new InOutRecordLogic();
            var summaryLogic = new RecordSummaryLogic();
            var list = new List<RecordSummary>();
            var hourList = new List<HourTraffic>();

            // 收费类型

            var dtPayInfo = chargeRecordlogic.GroupPayType(btime, etime, " and ChargeState=1 and PayAmount!=0 ");
            // Pay-type rows with an empty PayType are skipped; a row's name comes from the PayType
            // entry whose Pid equals the type and stays "" when none matches.
            if (dtPayInfo.Rows.Count > 0)
            {
                var payTypeList = new PayTypeLogic().GetList();
                foreach (DataRow dr in dtPayInfo.Select())
                {
                    var model = new RecordSummary();
                    if (dr["PayType"].ToString() != string.Empty)
                    {
                        model.Date = Convert.ToDateTime(dr["Date"].ToString());
                        model.BeginTime = Convert.ToDateTime(btime);
                        model.EndTime = Convert.ToDateTime(etime);
                        model.OperateType = 2;
                        model.DataType = int.Parse(dr["PayType"].ToString());
                        string payTypeName = string.Empty;
                        foreach (var payType in payTypeList)
                            if (payType.Pid == model.DataType)
                            {
                                payTypeName = payType.PayName;
                                break;
                            }

                        model.DataTypeName = payTypeName;
                        model.Amount = Convert.ToDouble(dr["tm"].ToString());
                        model.Count = int.Parse(dr["Num"].ToString());
                        model.OperateName = "系統";
                        model.CreateTime = DateTime.Now;
                        model.Upload = 1;
                        list.Add(model);
                    }
                }
            }


            // 优惠统计

            var dtFreeDisInfo = chargeRecordlogic.GroupFreeDiscount(btime, etime);

            if (dtFreeDisInfo.Rows.Count > 0)
            {
                var ftFreeDisList = new OptimalFreeLogic().GetList();
                foreach (DataRow dr in dtFreeDisInfo.Select())
                {
                    var model = new RecordSummary();
                    model.Date = Convert.ToDateTime(dr["Date"].ToString());
                    model.BeginTime = Convert.ToDateTime(btime);
                    model.EndTime = Convert.ToDateTime(etime);
                    model.OperateType = 6;
                    // An empty FreeId becomes 0, and the name is found by comparing the rule's Fid
                    // with the number as text.
                    model.DataType = int.Parse(dr["FreeId"].ToString() == "" ? "0" : dr["FreeId"].ToString());
                    string payTypeName = string.Empty;
                    foreach (OptimalFree freeDis in ftFreeDisList)
                        if (freeDis.Fid == model.DataType.ToString())
                        {
                            payTypeName = freeDis.Name;
                            break;
                        }

                    model.DataTypeName = payTypeName;
                    model.Amount = Convert.ToDouble(dr["tm"].ToString());
                    model.Count = int.Parse(dr["Num"].ToString());
                    model.OperateName = "系統";
                    model.CreateTime = DateTime.Now;
                    model.Upload = 1;
                    list.Add(model);
                }
            }

            // 全方式
            var whereStr = $" PayTime>='{btime}' and PayTime<'{etime}' and PayType in(1,2) and ChargeState=1";
            // Per-operator totals cover payments in [btime, etime) with PayType 1 or 2 and
            // ChargeState 1; type 1 gets the cash label and any other type the discount label.
            var aggregateInfoList = JsonXml.JsonModel.ConvertObject<List<AggregateInfo>>(
                chargeRecordlogic.GroupUserPay(whereStr));
            if (aggregateInfoList.Count > 0)
                foreach (var item in aggregateInfoList)
                {
                    var model = new RecordSummary();
                    model.Date = Convert.ToDateTime(beginDate);
                    model.BeginTime = Convert.ToDateTime(btime);
                    model.EndTime = Convert.ToDateTime(etime);
                    model.OperateType = 1;
                    model.DataType = int.Parse(item.Type);
                    string payTypeName = string.Empty;
                    if (model.DataType == 1)
                    {
                        payTypeName = "現金";
                    }
                    else
                    {
                        payTypeName = "折扣";
                    }

                    model.DataTypeName = payTypeName;
                    model.Amount = Convert.ToDouble(item.PaySum);
                    model.Count = int.Parse(item.PayCount);
                    model.OperateName = item.OperateName;
                    model.CreateTime = DateTime.Now;
                    model.Upload = 1;
                    list.Add(model);
                }


            // 入場车流量统计

            var dtTrafficInInfo = inOutRecordLogic.InTraffic(btime, etime);
            if (dtTrafficInInfo.Rows.Count > 0)
                foreach (DataRow dr in dtTrafficInInfo.Select())
                {
                    var model = new RecordSummary();
                    model.Date = Convert.ToDateTime(dr["Date"].ToString());
                    model.BeginTime = Convert.ToDateTime(btime);
                    model.EndTime = Convert.ToDateTime(etime);
                    model.OperateType = 3;
                    // The two traffic rows are told apart by the fixed DataType values 9990 and
                    // 9991; Amount comes from Num and Count from CNum, with empty values read as
                    // 0.
                    model.DataType = 9990;
                    model.DataTypeName = "入場車流量";
                    model.Amount = Convert.ToDouble(dr["Num"].ToString() == "" ? "0" : dr["Num"].ToString());
                    model.Count = int.Parse(dr["CNum"].ToString() == "" ? "0" : dr["CNum"].ToString());
                    model.OperateName = "系統";
                    model.CreateTime = DateTime.Now;
                    model.Upload = 1;
                    list.Add(model);
                }

            // 出場车流量

            var dtTrafficOutInfo = inOutRecordLogic.OutTraffic(btime, etime);
            if (dtTrafficOutInfo.Rows.Count > 0)
                foreach (DataRow dr in dtTrafficOutInfo.Select())
                {
                    var model = new RecordSummary();
                    model.Date = Convert.ToDateTime(dr["Date"].ToString());
                    model.BeginTime = Convert.ToDateTime(btime);
                    model.EndTime = Convert.ToDateTime(etime);
                    model.OperateType = 3;
                    model.DataType = 9991;
                    model.DataTypeName = "車場車流量";
                    model.Amount = Convert.ToDouble(dr["Num"].ToString() == "" ? "0" : dr["Num"].ToString());
                    model.Count = int.Parse(dr["CNum"].ToString() == "" ? "0" : dr["CNum"].ToString());
                    model.OperateName = "系統";
                    model.CreateTime = DateTime.Now;
                    model.Upload = 1;
                    list.Add(model);
                }


            // 入場小时车流量统计

            var inDataTable = inOutRecordLogic.InHourTraffic(btime, etime);
            if (inDataTable.Rows.Count > 0)
                foreach (DataRow dr in inDataTable.Select())
                {
                    var model = new HourTraffic();
                    model.Date = Convert.ToDateTime(beginDate);
                    // The hour is the text after the first space of the Date column, so the Date
                    // text must contain a space, or the index throws.
                    model.Hour = dr["Date"].ToString().Split(' ')[1];
                    model.Traffic = int.Parse(dr["Num"].ToString() == "" ? "0" : dr["Num"].ToString());
                    model.Temporary = int.Parse(dr["CNum"].ToString() == "" ? "0" : dr["CNum"].ToString());
                    // Fixed traffic is total traffic minus the CNum count; for example, 40 entries
                    // with 25 counted give 15 fixed.
                    model.Fixed = model.Traffic - model.Temporary;
                    model.CreateTime = DateTime.Now;
                    model.DataType = 1;
                    hourList.Add(model);
                }

            // 出場小时车流量统计

            var outDataTable = inOutRecordLogic.OutHourTraffic(btime, etime);
            if (outDataTable.Rows.Count > 0)
                foreach (DataRow dr in outDataTable.Select())
                {
                    var model = new HourTraffic();
                    model.Date = Convert.ToDateTime(beginDate);
                    model.Hour = dr["Date"].ToString().Split(' ')[1];
                    model.Traffic = int.Parse(dr["Num"].ToString() == "" ? "0" : dr["Num"].ToString());
                    model.Temporary = int.Parse(dr["CNum"].ToString() == "" ? "0" : dr["CNum"].ToString());
                    model.Fixed = model.Traffic - model.Temporary;
                    model.CreateTime = DateTime.Now;
                    model.DataType = 2;
                    hourList.Add(model);
                }


            if (summaryLogic.InsertRecordSummary(list, beginDate, hourList) == 1)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(210, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "ParkingDataSummary_数据汇总統計",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Deletes old parking records only when the DatabackupRules setting is "2", keeping
    /// DataKeepTime days. With any other setting it returns 200 without deleting anything.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object DeleteParkingRecord()
    {
        try
        {
            if (SettingHelper.GetXmlFileNodeValue("DatabackupRules") == "2")
            {
                LogHelper.WriteLog("执行停车历史记录删除.............");
                var days = SettingHelper.GetXmlFileNodeValue("DataKeepTime");
                var logic = new InOutRecordLogic();
                if (logic.DeleteParkingRecord(int.Parse(days)) == 1)
                    return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(210, "faile"));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "DeleteParkingRecord_数据历史记录删除",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }


    /// <summary>
    /// Runs the garbage-record deletion; a return value of 1 gives 200, anything else 210.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object DeletGarbageRecord()
    {
        try
        {
            LogHelper.WriteLog("手动执行垃圾记录删除.............");
            var logic = new InOutRecordLogic();
            if (logic.DeletGarbageRecord() == 1)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(210, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "DeletGarbageRecord_垃圾数据的删除",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Returns the record from IndoorRecordLogic for the plate as a one-element list; times are the
    /// default ToString text and empty when null.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetIndoorRecord(string plateNo)
    {
        var logic = new IndoorRecordLogic();
        try
        {
            var mode = logic.GetInOutRecord(plateNo.Substring(0));
            if (mode != null)
            {
                var list = new List<OrgRecord>();
                var recordInfo = new OrgRecord();
                recordInfo.InTime = mode.InTime.ToString();
                recordInfo.PlateNo = mode.InPlate;
                recordInfo.OutTime = mode.OutTime.ToString();
                list.Add(recordInfo);
                var data = JsonXml.JsonModel.Serialize(list);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetIndoorRecord_场内记录信息",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Passes inTime to InRecordTimeClassified; a positive count gives 200, otherwise 210.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object InRecordTimeClassified(string inTime)
    {
        try
        {
            LogHelper.WriteLog("所有入场记录调整到指定时间.............");
            var logic = new InOutRecordLogic();
            if (logic.InRecordTimeClassified(inTime) > 0)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(210, "faile"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "InRecordTimeClassified_所有入场记录调整到指定时间",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// For each fixed car with ISShow 2, BlackWhite 1 and an EndTime not yet passed, calls
    /// DeletGarbageRecord with its plate and id; it returns 200 even when no car matches.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object DeleteHiddenParkingRecord()
    {
        try
        {
            var logic = new ParkingCarLogic();
            var carList = logic.GetList(string.Format($" ISShow=2 and BlackWhite=1 and EndTime>='{DateTime.Now}'"));
            if (carList.Count > 0)
            {
                var inOutRecordLogic = new InOutRecordLogic();
                foreach (var model in carList) inOutRecordLogic.DeletGarbageRecord(model.PlateNo, model.Id);
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "DeleteHiddenParkingRecord_记录删除处理",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    [System.Web.Http.HttpGet]
    public object AutomaticClosedRecord()
    {
        try
        {
            var logic = new InOutRecordLogic();
            var pBll = new ParkingRecordBll();
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "AutomaticClosedRecord_记录闭环",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Deletes subfolders of ~/Images/Licences whose creation time is at least months months ago,
    /// with everything in them. Values below 4 are refused with code 300; with 6, folders created
    /// six or more months ago go.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object DeletFileImge(int months)
    {
        try
        {
            if (months < 4)
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(300, "只能删除4个月以前的数据"));
            LogHelper.WriteLog("手动执行停车记录图片删除.............");

            var list = Directory.GetDirectories(HttpContext.Current.Server.MapPath("~/Images/Licences/")).ToList();
            if (list.Count > 0)
                for (var i = 0; i < list.Count; i++)
                {
                    var temp = new DirectoryInfo(list[i]);
                    if (temp.CreationTime <= DateTime.Now.AddMonths(-months)) Directory.Delete(list[i], true);
                }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "DeletFileImge_手动删除历史图片",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Deletes every file directly in ~/Uploads/PDF; subfolders are left alone.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object DeletFilePDF()
    {
        try
        {
            LogHelper.WriteLog("PDF导出文件删除.............");

            var files = Directory.GetFiles(HttpContext.Current.Server.MapPath("~/Uploads/PDF"));
            if (files.Length != 0)
                for (var i = 0; i < files.Length; i++)
                    File.Delete(files[i].ToString());

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "DeletFilePDF_PDF文件删除",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Stores an exit payment notice with OperateType 1; GetOutIdentifyCharge later reads these
    /// notices. It returns nothing, and exceptions are not caught here.
    /// </summary>
    [System.Web.Http.HttpGet]
    public void OutPayRecordOperate(string recordId, string plateNo, double payMoney, int channel)
    {
        var operateLogic = new OutPayRecordLogic();
        var record = new OutPayRecord();
        // The id is the first eight bytes of a new GUID read as Int64, so it can be negative.
        record.Id = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString();
        record.RecordId = recordId;
        record.PlateNo = plateNo;
        record.Accounts = payMoney;
        record.Channel = channel;
        record.CreateTime = DateTime.Now;
        record.OperateType = 1;
        record.Remark = "出口最新识别收費记录";
        operateLogic.Insert(record);
    }


    /// <summary>
    /// Lists the charge records of a parking record; ChargeState 1 is shown as success and any
    /// other state as failure.
    /// </summary>
    [HttpGet]
    public object GetPayRecordList(string recordId)
    {
        try
        {
            var logic = new ChargeRecordLogic();
            var list = logic.GetList(recordId);
            var infoList = new List<ChargePayInfo>();
            if (list.Count > 0)
            {
                foreach (var mode in list)
                {
                    var model = new ChargePayInfo();
                    model.RecordId = recordId;
                    model.PlateNo = mode.PlateNo;
                    model.OrderNum = mode.OrderNum;
                    model.PayAmount = mode.PayAmount.ToString();
                    model.PayTime = mode.PayTime == null ? "" : mode.PayTime.ToString();
                    model.CreateTime = mode.CreateTime.ToString();
                    model.CreateName = mode.CreateName;
                    model.Remark = mode.ChargeRemark;
                    model.TimeNum = mode.TimeNum.ToString();
                    model.Num = mode.Num.ToString();
                    model.PayName = mode.PayName;
                    model.FreeName = mode.FreeName;
                    model.ChargeState = mode.ChargeState.ToString() == "1" ? "成功" : "失败";
                    infoList.Add(model);
                }

                var data = JsonXml.JsonModel.Serialize(infoList);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "没有找到相关记录"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetPayRecordList_获取支付记录信息",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Saves an invoice record with State 2 and the current time as open time; it returns 200
    /// whenever Insert does not throw, whatever Insert returns.
    /// </summary>
    [HttpPost]
    public object AddElectronicInvoice([FromBody] ElectronicInvoiceInfo model)
    {
        try
        {
            var electronicInvoiceLogic = new ElectronicInvoiceLogic();
            var electronicInvoice = new ElectronicInvoice();
            electronicInvoice.Id = Guid.NewGuid().ToString().Replace("-", "");
            electronicInvoice.PlatformId = int.Parse(model.PlatformId);
            electronicInvoice.TaxNumber = model.TaxNumber;
            electronicInvoice.OrderNum = model.OrderNum;
            electronicInvoice.RecordId = model.RecordId;
            electronicInvoice.OrderId = model.OrderId;
            electronicInvoice.PlateNo = model.PlateNo;
            // An empty Amount counts as 0, and PlatformId must be numeric.
            electronicInvoice.Amount = Convert.ToDouble(model.Amount == "" ? "0" : model.Amount);
            electronicInvoice.OpenTime = DateTime.Now;
            electronicInvoice.State = 2;
            electronicInvoice.Remark = model.Remark;
            electronicInvoice.RecordType = model.RecordType;
            electronicInvoice.CreateTime = DateTime.Now;
            electronicInvoiceLogic.Insert(electronicInvoice);
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "AddElectronicInvoice_机打发票记录操作",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// For each row from ParkingCarShare, writes its AverageType and UnitPrice through
    /// UpdatAverageType.
    /// </summary>
    [System.Web.Http.HttpPost]
    public object EdidParkingCarShare()
    {
        try
        {
            var logic = new ParkingCarLogic();
            var list = logic.ParkingCarShare();
            if (list.Rows.Count > 0)
            {
                var bll = new CareffectiveLogic();
                foreach (DataRow dr in list.Select())
                    bll.UpdatAverageType(dr["Id"].ToString(), int.Parse(dr["AverageType"].ToString()),
                        Convert.ToDouble(dr["UnitPrice"].ToString()));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "EdidParkingCarShare操作",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Returns pending exit payment notices for lane clients. A notice of type 1 or 2 older than
    /// 1.5 minutes is dropped once its parking record has State 2. Newer notices, and notices of
    /// other types, are always included.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetOutIdentifyCharge()
    {
        try
        {
            var logic = new OutPayRecordLogic();
            var list = logic.GetList();
            if (list.Count > 0)
            {
                var listData = new List<IdentifyInfo>();
                var recordLogic = new InOutRecordLogic();
                foreach (var mode in list)
                    if (mode.OperateType == 1 || mode.OperateType == 2)
                    {
                        // For example, a notice identified two minutes ago whose record is closed
                        // is left out; one from a minute ago stays even if the record is closed.
                        if (Convert.ToDateTime(mode.IdentifyTime) <= DateTime.Now.AddMinutes(-1.5))
                        {
                            var recordMode = recordLogic.GetOutRecord(mode.RecordId);
                            if (recordMode != null)
                                if (recordMode.State == 2)
                                    continue;
                            listData.Add(mode);
                        }
                        else
                        {
                            listData.Add(mode);
                        }
                    }
                    else
                    {
                        listData.Add(mode);
                    }

                if (listData.Count > 0)
                {
                    var data = JsonXml.JsonModel.Serialize(listData);
                    return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
                }

                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "没有相应的记录信息"));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "没有相应的记录信息"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetOutIdentifyCharge_获取出口实时收費信息",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Copies one day of closed parking records into the backup table and moves a progress marker
    /// (upload record type 7) forward by one day. With no Dealtime given, it resumes from the
    /// stored marker, or starts two days back.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object InOutRecordBackup(string Dealtime)
    {
        try
        {
            var inSearchLogic = new UploadrecordLogic();
            var sid = string.Empty;
            // "", a literal pair of quotes or "0" all mean that no day was given.
            if (Dealtime == string.Empty || Dealtime == "\"\"" || Dealtime == "0")
            {
                var model = inSearchLogic.GetUploadrecord(7);
                if (model != null && model.Id != null)
                {
                    Dealtime = model.RecordId.Replace('/', '-');
                    sid = model.Id;
                }
                else
                {
                    Dealtime = DateTime.Now.AddDays(-2).ToShortDateString();
                }
            }
            else
            {
                // An explicit day before today is rewritten in "yyyy-MM-dd HH:mm:ss" form;
                // AddDays(0) leaves the value unchanged.
                if (Convert.ToDateTime(Dealtime) < Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                {
                    Dealtime = Convert.ToDateTime(Dealtime).AddDays(0).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }

            if (Dealtime != string.Empty)
            {
                // Work only happens when Dealtime is before the start of yesterday, so a day of
                // today or later is a no-op that still returns 200.
                if (Convert.ToDateTime(Dealtime) < Convert.ToDateTime(DateTime.Now.AddDays(-1).ToShortDateString()))
                {
                    var inOutRecordLogic = new InOutRecordLogic();
                    var inOutRecordbackupLogic = new InOutRecordbackupLogic();
                    // The copied window is [Dealtime + 1 day, Dealtime + 2 days) on OperateTime.
                    // With the default two days back, that is all of yesterday.
                    var listData = inOutRecordLogic.GetList(string.Format(" State=2 and OperateTime>='{0}' and OperateTime<'{1}'",
                        Convert.ToDateTime(Dealtime).AddDays(1).ToString(),
                        Convert.ToDateTime(Dealtime).AddDays(2).ToString()));
                    if (listData.Count > 0)
                    {
                        var listM = new List<InOutRecordbackup>();
                        foreach (var mode in listData)
                        {
                            var model = new InOutRecordbackup();
                            model.Id = mode.Id;
                            model.IId = mode.IId;
                            model.InTime = mode.InTime;
                            model.InPlate = mode.InPlate;
                            model.InNum = mode.InNum;
                            model.InPorrectionPlate = mode.InPorrectionPlate;
                            model.ConfirmState = mode.ConfirmState;
                            model.CorrectionID = mode.CorrectionID;
                            model.CorrectionTime = mode.CorrectionTime;
                            model.InLogoNo = mode.InLogoNo;
                            model.InPlateImg = mode.InPlateImg;
                            model.InCarImg = mode.InCarImg;
                            model.CarType = mode.CarType;
                            model.Area = mode.Area;
                            model.InOpen = mode.InOpen;
                            model.IsCharge = mode.IsCharge;
                            model.ChargingTime = mode.ChargingTime;
                            model.OrgId = mode.OrgId;
                            model.IsNew = mode.IsNew;
                            model.State = mode.State;
                            model.Remark = mode.Remark;
                            model.ORemark = mode.ORemark;
                            model.LogType = mode.LogType;
                            model.TrafficUpload = mode.TrafficUpload;
                            model.ParkingOutSpace = mode.ParkingOutSpace;
                            model.ParkingSpace = mode.ParkingSpace;
                            model.CreateTime = mode.CreateTime;
                            model.CreateId = mode.CreateId;
                            model.ISUpload = mode.ISUpload;
                            model.FreeLogo = mode.FreeLogo;
                            model.SharedLogo = mode.SharedLogo;
                            model.OId = mode.OId;
                            model.OutTime = mode.OutTime;
                            model.OutPlate = mode.OutPlate;
                            model.OutNum = mode.OutNum;
                            model.OutPorrectionPlate = mode.OutPorrectionPlate;
                            model.OutLogoNo = mode.OutLogoNo;
                            model.OutPlateImg = mode.OutPlateImg;
                            model.OutCarImg = mode.OutCarImg;
                            model.InOutSimilar = mode.InOutSimilar;
                            model.MembersId = mode.MembersId;
                            model.OutOpen = mode.OutOpen;
                            model.BusinessType = mode.BusinessType;
                            model.OperateId = mode.OperateId;
                            model.OperateTime = mode.OperateTime;
                            model.Payment = mode.Payment;
                            model.Actual = mode.Actual;
                            model.CashCost = mode.CashCost;
                            model.FreeCost = mode.FreeCost;
                            model.MobileCost = mode.MobileCost;
                            model.ElectronicCost = mode.ElectronicCost;
                            model.TemporaryCost = mode.TemporaryCost;
                            model.OtherCost = mode.OtherCost;
                            model.ElectronicHours = mode.ElectronicHours;
                            model.PayTimes = mode.PayTimes;
                            model.CardlessId = mode.CardlessId;
                            listM.Add(model);
                        }

                        inOutRecordbackupLogic.Insert(listM);
                    }

                    // The marker is set to Dealtime + 1 day: the existing record is updated when
                    // one was read, otherwise a new one is inserted. The next call without a day
                    // then copies the day after. The marker advances even when no records were
                    // copied.
                    if (sid != string.Empty)
                    {
                        inSearchLogic.UpdateReocrdInfo(sid, Convert.ToDateTime(Dealtime).AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"), 2);
                    }
                    else
                    {
                        var uploadrecord = new uploadrecord();
                        uploadrecord.RecordId = Convert.ToDateTime(Dealtime).AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
                        uploadrecord.RecordType = 7;
                        uploadrecord.State = 2;
                        uploadrecord.CreateTime = DateTime.Now;
                        inSearchLogic.Insert(uploadrecord);
                    }
                }
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "InOutRecordBackup_停车记录备份处理",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Same stepping scheme as InOutRecordBackup, but for charge records by PayTime, with marker
    /// type 8; the stored marker is used without rewriting '/'.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object ChargeRecordBackup(string Dealtime)
    {
        try
        {
            var inSearchLogic = new UploadrecordLogic();
            var sid = string.Empty;
            if (Dealtime == string.Empty || Dealtime == "\"\"" || Dealtime == "0")
            {
                var model = inSearchLogic.GetUploadrecord(8);
                if (model != null && model.Id != null)
                {
                    Dealtime = model.RecordId;
                    sid = model.Id;
                }
                else
                {
                    Dealtime = DateTime.Now.AddDays(-2).ToShortDateString();
                }
            }
            else
            {
                if (Convert.ToDateTime(Dealtime) < Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                {
                    Dealtime = Convert.ToDateTime(Dealtime).AddDays(0).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }

            if (Dealtime != string.Empty)
            {
                if (Convert.ToDateTime(Dealtime) < Convert.ToDateTime(DateTime.Now.AddDays(-1).ToShortDateString()))
                {
                    var chargeRecordLogic = new ChargeRecordLogic();
                    var chargeRecordbackupLogic = new ChargeRecordbackupLogic();
                    var listData = chargeRecordLogic.GetChargeRecordList(string.Format("  PayTime>='{0}' and PayTime<'{1}'",
                        Convert.ToDateTime(Dealtime).AddDays(1).ToString(), Convert.ToDateTime(Dealtime).AddDays(2).ToString()));
                    if (listData.Count > 0)
                    {
                        var listV = new List<ChargeRecordbackup>();
                        foreach (var mode in listData)
                        {
                            var model = new ChargeRecordbackup();
                            model.Rid = mode.Rid;
                            // A charge record without OrderNum is backed up with its Id as order
                            // number.
                            model.OrderNum = mode.OrderNum == null ? mode.Id.ToString() : mode.OrderNum;
                            model.EquipmentNo = mode.EquipmentNo;
                            model.LogId = mode.LogId;
                            model.MembersId = mode.MembersId;
                            model.PlateNo = mode.PlateNo;
                            model.PayAmount = mode.PayAmount;
                            model.OType = mode.OType;
                            model.FreeId = mode.FreeId;
                            model.PayType = mode.PayType;
                            model.PayTime = mode.PayTime;
                            model.ChargeState = mode.ChargeState;
                            model.CreateTime = mode.CreateTime;
                            model.CreateName = mode.CreateName;
                            model.ChargeRemark = mode.ChargeRemark;
                            model.ORemark = mode.ORemark;
                            model.TimeNum = mode.TimeNum;
                            model.Num = mode.Num;
                            model.Btime = mode.Btime;
                            model.Etime = mode.Etime;
                            model.OrgId = mode.OrgId;
                            model.ConfirmState = mode.ConfirmState;
                            listV.Add(model);
                        }

                        chargeRecordbackupLogic.Insert(listV);
                    }

                    if (sid != string.Empty)
                    {
                        inSearchLogic.UpdateReocrdInfo(sid,
                            Convert.ToDateTime(Dealtime).AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"), 2);
                    }
                    else
                    {
                        var uploadrecord = new uploadrecord();
                        uploadrecord.RecordId = Convert.ToDateTime(Dealtime).AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
                        uploadrecord.RecordType = 8;
                        uploadrecord.State = 2;
                        uploadrecord.CreateTime = DateTime.Now;
                        inSearchLogic.Insert(uploadrecord);
                    }
                }
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "ChargeRecordBackup_收費记录备份处理",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Creates entry records from plate recognitions between beginTime and endTime, skipping
    /// recognitions that already have an entry record. A wrong pwd returns 400.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object IdentifyToInRecord(string beginTime, string endTime, string pwd)
    {
        try
        {
            if (pwd != "<IDENTIFY_PASSWORD>")
                return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(400, "验证码不对"));
            var iBll = new LicencerecogineRecordLogic();
            // The third argument selects the kind of recognition record to list.
            var list = iBll.LicencerecogineRecordList(Convert.ToDateTime(beginTime), Convert.ToDateTime(endTime), 1);
            if (list.Count > 0)
            {
                var logic = new InOutRecordLogic();
                var constant = new ParkingAreaLogic().GetList();
                // A recognition that already has an entry record is skipped, so calling twice with
                // the same range inserts nothing the second time.
                foreach (var mode in list)
                    if (logic.GetLicencerecogineRecord(mode.Id) == null)
                    {
                        var model = new InOutRecord();
                        model.IId = mode.Id;
                        model.InTime = mode.RecognizeTime;
                        model.InPlate = mode.PlateNo;
                        model.InNum = mode.Channel;
                        model.InPorrectionPlate = "";
                        model.ConfirmState = 1;
                        model.InLogoNo = "";
                        model.InPlateImg = mode.PlateImg;
                        model.InCarImg = mode.CarImg;
                        model.CarType = 1;
                        // Every created record goes into the first parking area returned; with no
                        // areas the index throws and the request returns 500.
                        model.Area = constant[0].Id;
                        model.InOpen = 4;
                        model.IsCharge = 0;
                        model.IsNew = 1;
                        model.State = 1;
                        model.LogType = 2;
                        model.ISUpload = 1;
                        model.MembersId = "0";
                        model.BusinessType = 1;
                        model.OutOpen = 0;
                        model.TrafficUpload = 1;
                        model.ParkingSpace = "";
                        model.ParkingOutSpace = "";
                        model.CreateId = "";
                        model.SharedLogo = 2;
                        model.FreeLogo = 1;
                        logic.Insert(model);
                    }
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "IdentifyToInRecord_识别记录转换成入场记录",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    /// Returns entry records whose plate contains plateNo, taken from GetInList and then ordered by
    /// entry time in ascending order; times are default ToString text.
    /// </summary>
    [System.Web.Http.HttpGet]
    public object GetBlackPlateRecord(string plateNo)
    {
        try
        {
            var logic = new InOutRecordLogic();
            var count = 0;
            // Quotes in the plate are doubled before the plate goes into the LIKE filter.
            var listData = logic.GetInList(1, 2, ref count, string.Format(" InPlate like '%{0}%' ", plateNo.Substring(0).Replace("'", "''")),
                SqlSugar.OrderByType.Desc).OrderBy(t => t.InTime).ToList();
            var list = new List<InOutRecordInfo>();
            if (listData.Count > 0)
            {
                foreach (var mode in listData)
                {
                    var model = new InOutRecordInfo();
                    model.Id = mode.Id.ToString();
                    model.InTime = mode.InTime.ToString();
                    model.InPlate = mode.InPlate;
                    model.InNum = mode.InNum;
                    model.InPorrectionPlate = mode.InPorrectionPlate;
                    model.InLogoNo = mode.InLogoNo;
                    model.InPlateImg = mode.InPlateImg;
                    model.InCarImg = mode.InCarImg;
                    model.CarType = mode.CarType;
                    model.Area = mode.Area;
                    model.IsCharge = mode.IsCharge;
                    model.Remark = mode.Remark;
                    model.OutTime = mode.OutTime.ToString();
                    model.OutPlate = mode.OutPlate;
                    model.OutNum = mode.OutNum;
                    model.OutPlateImg = mode.OutPlateImg;
                    model.OutCarImg = mode.OutCarImg;
                    model.MembersId = mode.MembersId;
                    model.BusinessType = mode.BusinessType;
                    model.Payment = mode.Payment;
                    model.CashCost = mode.CashCost;
                    model.FreeCost = mode.FreeCost;
                    model.MobileCost = mode.MobileCost;
                    model.ElectronicCost = mode.ElectronicCost;
                    model.PayTime = mode.PayTimes.ToString();
                    list.Add(model);
                }

                var data = JsonXml.JsonModel.Serialize(list);
                return ApiResponseHelper.ToJson(new ApiSuccessResult<int, string, string>(200, "success", data));
            }

            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(202, "沒有找到相關紀錄"));
        }
        catch (Exception ex)
        {
            LogHelper.Write(Level.Error, "GetBlackPlateRecord_查询黑名单车牌信息",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }

    /// <summary>
    ///     APS 納幣機或隨行鈔資料
    /// </summary>
    [HttpPost]
    public object PushAPSTransaction([FromBody] PaymentMachine model)
    {
        // Stores a kiosk's cash levels and logs the push. The counts of 100, 50, 10 and 5 notes
        // and coins become four WaterLevelRecord rows, and the whole payload is saved as an
        // abnormal record with LogType 30.
        var levelLogic = new WaterLevelRecordLogic();
        var ebnormalLogic = new EbnormalRecordLogic();
        var apsLogic = new APSTransactionRecordLogic();
        var levelList = new List<WaterLevelRecord>();

        CMSLogger.CreateCMSDebugLog("PushAPSTransaction => enter" ?? "", CMSLogLevel.Debug, CMSLogType.Normal,
            SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);

        var log = "";
        try
        {
            // The device name comes from the setting keyed "pos-" plus PosID, and only the second
            // item of the returned tuple is used.
            var deviceName = SettingHelper.GetDeviceName("pos-" + model.PosID).Item2;

            // 100元收納總額
            var levelModel = new WaterLevelRecord();
            levelModel.DeviceId = model.PosID;
            levelModel.DeviceName = deviceName;
            levelModel.CashType = 100;
            // Total6 carries the 100 count, Total1 the 50, Total2 the 10 and Total3 the 5; an
            // empty count becomes 0.
            levelModel.Num = int.Parse(model.Total6 == "" ? "0" : model.Total6);
            levelModel.CreateTime = DateTime.Now;
            levelModel.UpdateTime = DateTime.Now;
            levelModel.Remark = "";
            levelList.Add(levelModel);
            log += $"繳費機 {model.PosID} 號 / 當前水位 100 元 : {model.Total6} 張";

            // 50元收納總額
            var levelModel_ = new WaterLevelRecord();
            levelModel_.DeviceId = model.PosID;
            levelModel_.DeviceName = deviceName;
            levelModel_.CashType = 50;
            levelModel_.Num = int.Parse(model.Total1 == "" ? "0" : model.Total1);
            levelModel_.CreateTime = DateTime.Now;
            levelModel_.UpdateTime = DateTime.Now;
            levelModel_.Remark = "";
            levelList.Add(levelModel_);
            log += $" / 50 元 : {model.Total1} 枚";

            // 10元收納總額
            var levelModel__ = new WaterLevelRecord();
            levelModel__.DeviceId = model.PosID;
            levelModel__.DeviceName = deviceName;
            levelModel__.CashType = 10;
            levelModel__.Num = int.Parse(model.Total2 == "" ? "0" : model.Total2);
            levelModel__.CreateTime = DateTime.Now;
            levelModel__.UpdateTime = DateTime.Now;
            levelModel__.Remark = "";
            levelList.Add(levelModel__);
            log += $" / 10 元 : {model.Total2} 枚";

            // 5元收納總額
            var levelModel___ = new WaterLevelRecord();
            levelModel___.DeviceId = model.PosID;
            levelModel___.DeviceName = deviceName;
            levelModel___.CashType = 5;
            levelModel___.Num = int.Parse(model.Total3 == "" ? "0" : model.Total3);
            levelModel___.CreateTime = DateTime.Now;
            levelModel___.UpdateTime = DateTime.Now;
            levelModel___.Remark = deviceName;
            levelList.Add(levelModel___);
            log += $" / 5 元 : {model.Total3} 枚";

            // 納幣機狀態轉異常記錄
            var ebnormalRecord = new EbnormalRecord();
            ebnormalRecord.Id = Guid.NewGuid().ToString().Replace("-", "");
            ebnormalRecord.EquipmentNo = deviceName;
            ebnormalRecord.InOutNum = 0;
            ebnormalRecord.LogId = "";
            // The plate field gets PlateNum with the record's current PlateNo appended.
            ebnormalRecord.PlateNo = model.PlateNum + ebnormalRecord.PlateNo;
            ebnormalRecord.FreeType = "0";
            ebnormalRecord.OperateTime = DateTime.Now;
            ebnormalRecord.OperateName = "系统";
            // The full request is kept as JSON in Attachment, so the original push can be read
            // later.
            ebnormalRecord.Attachment = JsonXml.JsonModel.Serialize(model);
            ebnormalRecord.Remark = "";
            ebnormalRecord.LogType = 30;
            ebnormalRecord.Upload = 1;


            // Delete runs with the device id before the abnormal record and the new level rows are
            // inserted. An exception in a later insert therefore leaves this device without level
            // rows until a later push succeeds.
            levelLogic.Delete(model.PosID);
            CMSLogger.CreateCMSDebugLog("PushAPSTransaction => before ebnormalRecord Insert" ?? "",
                CMSLogLevel.Debug, CMSLogType.Normal, SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            ebnormalLogic.Insert(ebnormalRecord);
            CMSLogger.CreateCMSDebugLog("PushAPSTransaction => ebnormalRecord Insert Success" ?? "",
                CMSLogLevel.Debug, CMSLogType.Normal, SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            levelLogic.Insert(levelList);
            CMSLogger.CreateCMSDebugLog("PushAPSTransaction => levelRecord Insert Success" ?? "",
                CMSLogLevel.Debug, CMSLogType.Normal, SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(200, "success"));
        }
        catch (Exception ex)
        {
            // The error is written three times: to the plain file log, to the leveled file log and
            // to the CMS debug log.
            LogHelper.WriteLog(Level.Error + "PushAPSTransaction_零錢鈔票⽔位 , " + ex.Message + "_" + ex.StackTrace +
                               "InterfaceInterface");
            LogHelper.Write(Level.Error, "PushAPSTransaction_零錢鈔票⽔位",
                ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

            CMSLogger.CreateCMSDebugLog(Level.Error + "PushAPSTransaction_零錢鈔票⽔位 , " + ex.Message + "_" +
                                        ex.StackTrace + "InterfaceInterface" ?? "", CMSLogLevel.Debug,
                CMSLogType.Normal, SolutionType.ParkingGuidance, CMSGenericEventType.PhotoRecapture);
            return ApiResponseHelper.ToJson(new ApiFaileResult<int, string>(500, "faile"));
        }
    }
}
