/*
 * Web API endpoints through which local devices report invoice number allocations and printer
 * state, and through which the state of enabled devices is read back.
 * NotifyInvoiceAllocationStatus stores each reported number range as an allocation record.
 * NotifyApsStatus looks up the printer status row by PosID and inserts or updates it. GetApsStatus
 * joins the enabled device list with the latest allocation per PosID and with that stored printer
 * status. Every action catches all exceptions, logs them and returns code 500 inside the JSON body
 * instead of an HTTP error.
 */
using Renvavex.Bll.Notify;
using Renvavex.CMS;
using Renvavex.Entity.Invoice;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Model;
using Renvavex.Logic.Invoice;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.ResponseModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class ApsStatusController : ApiController
    {
        /// <summary>
        /// The three logic objects are created with the controller instance and shared by its
        /// actions.
        /// </summary>
        DeviceInfoLogic _deviceInfoLogic = new DeviceInfoLogic();
        APSStatusRecordLogic _apsStatusRecordLogic = new APSStatusRecordLogic();
        InvoiceAllocationRecordLogic _invoiceAllocationRecordLogic = new InvoiceAllocationRecordLogic();

        [HttpPost]
        public object NotifyInvoiceAllocationStatus([FromBody] NotifyInvoiceAllocationStatusRequest request)
        {
            string actionString = "NotifyInvoiceAllocationStatus";
            NotifyInvoiceAllocationStatusResponse response = new NotifyInvoiceAllocationStatusResponse();

            try
            {
                InvoiceAllocationRecord iaRecord = new InvoiceAllocationRecord();
                iaRecord.Id = request.Id;
                // The ID joins header and range with dashes, e.g. InvoiceHD "AB", SNo "00000001",
                // ENo "00000050" gives "AB-00000001-00000050".
                iaRecord.InvoiceAllocationID = request.InvoiceHD + "-" + request.SNo + "-" + request.ENo;
                iaRecord.SN = request.SN;
                // int.Parse throws on a null or non-numeric PosID, which ends in the catch below
                // with code 500.
                iaRecord.PosID = int.Parse(request.PosID);
                iaRecord.YM = request.YM;
                iaRecord.InvoiceHD = request.InvoiceHD;
                iaRecord.SNo = request.SNo;
                iaRecord.ENo = request.ENo;
                iaRecord.Qty = request.Qty;
                iaRecord.Flag = request.Flag;
                iaRecord.FMT = request.FMT;
                iaRecord.NOW = request.NOW;
                iaRecord.Remark = request.Remark;
                int code = _invoiceAllocationRecordLogic.Insert(iaRecord);

                // Only a return value of exactly 1 counts as success; any other value gives code
                // 201.
                if(code == 1)  // success
                {
                    response.code = 200;
                    response.message = "";
                    // The notification is sent only on success, with the same formatted text
                    // passed for both message arguments.
                    NotifyExecutor.NotifyAll(Generic.Enum.NotifyEventType.取得配號, string.Format("Pos-{0} 成功取得配號", iaRecord.PosID), string.Format("Pos-{0} 成功取得配號", iaRecord.PosID));
                }
                else // failed
                {
                    response.code = 201; 
                    response.message = "發生錯誤(可能重複提交配號)";
                }
            }
            catch(Exception ex)
            {
                CMSLogger.CreateCMSDebugLog(actionString + " error = " + ex.ToString());         
                response.code = 500; // error 
                response.message = "失敗";
            }

            return ApiResponseHelper.ToJson(response);
        }

        [HttpPost]
        public object NotifyApsStatus([FromBody] NotifyApsStatusRequest request)
        {
            string actionString = "NotifyApsStatus";
            NotifyApsStatusResponse response = new NotifyApsStatusResponse();
            bool needInsert = false;

            try
            {
                // A null result means this PosID has no status row yet, so the record is created
                // and inserted instead of updated.
                ApsStatusRecord apsStatus = _apsStatusRecordLogic.GetApsStatusById(request.PosID);

                if(apsStatus == null)
                {
                    apsStatus = new ApsStatusRecord();
                    needInsert = true;
                }

                apsStatus.PosID = request.PosID;
                // Comparing with true stores 1 only for true; any other value, including null if
                // the field is nullable, stores 0.
                apsStatus.PrinterEnable1 = request.PrinterEnable1 == true ? 1 : 0;
                apsStatus.PrinterEnable2 = request.PrinterEnable2 == true ? 1 : 0;
                apsStatus.PrinterRemain1 = request.PrinterRemain1;
                apsStatus.PrinterRemain2 = request.PrinterRemain2;
                apsStatus.CurrentPrinterID = request.CurrentPrinterID;
                apsStatus.CurrentInvoiceType = request.CurrentInvoiceType;
                apsStatus.ExpectedInvoiceType = request.ExpectedInvoiceType;
                if (needInsert)
                {
                    _apsStatusRecordLogic.Insert(apsStatus);
                }
                else
                {
                    _apsStatusRecordLogic.Update(apsStatus);
                }
                // Success is reported without checking what Insert or Update returned.
                response.code = 200;
                response.status = "success";
            }
            catch (Exception ex)
            {
                response.code = 500;
                response.status = "failed";
                CMSLogger.CreateCMSDebugLog(actionString + " error = " + ex.ToString());
            }

            return ApiResponseHelper.ToJson(response);
        }

        [HttpPost]
        public object NotifyInvoiceGetFailed([FromBody] NotifyInvoiceGetFailedRequest request)
        {
            // The request is not read; this action always answers success.
            var result = new
            {
                status = "success",
                message = ""
            };

            return ApiResponseHelper.ToJson(result);
        }

        [HttpPost]
        public object GetApsStatus()
        {
            string actionString = "GetApsStatus";
            GetApsStatusResponse response = new GetApsStatusResponse();

            try
            {
                List<Entity.PConfig.DeviceInfo> enableApsList = _deviceInfoLogic.GetList(DeviceType.APS);
                // The dictionary is looked up by the device's PosID below, giving the latest
                // allocation record for that device.
                Dictionary<int, InvoiceAllocationRecord> latestDictDic = InvoiceAllocationRecordLogic.ListToDict(_invoiceAllocationRecordLogic.GetLatestInvoiceStatus());

                List<ApsStatusInfo> apsStatusInfos = new List<ApsStatusInfo>();

                // apsNum counts every device returned, including those skipped below, so it can be
                // larger than the number of entries in apsStatus.
                response.apsNum = enableApsList.Count;

                // The PosID is the second dash-separated field of the serial number, e.g. "2-1-1"
                // gives 1. A serial with fewer than two fields or a non-numeric second field
                // throws and fails the whole call with 500.
                foreach (var apsDevice in enableApsList)
                {
                    //1-1-1：序號-企業代碼-設備編號 2-1-1 => 1
                    int posId = int.Parse( apsDevice.SerialNumber.Split('-')[1]);
                    CMSLogger.CreateCMSDebugLog(string.Format("{0} posID {1}", actionString, posId));
                    ApsStatusInfo apsStatusInfo = new ApsStatusInfo();

                    // A device is listed only if it has an allocation record and its State is 1;
                    // all others are left out silently.
                    if (latestDictDic.ContainsKey(posId))
                    {
                        if(apsDevice.State == 1)
                        {
                            var latestZipPack = latestDictDic[posId];
                            CMSLogger.CreateCMSDebugLog(string.Format("{0} find posID {1} from dict", actionString, posId));
                            apsStatusInfo.ApsID = posId;
                            // The numbered checkpoint logs show, by the last one written before an
                            // error entry, which step threw.
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 1");
                            apsStatusInfo.ApsName = apsDevice.Name;
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 2");
                            apsStatusInfo.YM = latestZipPack.YM;
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 3");
                            apsStatusInfo.InvoiceCurrent = latestZipPack.NOW;
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 4");
                            // Start and end are header plus number, e.g. "AB" + "00000001" gives
                            // "AB00000001".
                            apsStatusInfo.InvoiceStart = latestZipPack.InvoiceHD + latestZipPack.SNo;
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 5");
                            apsStatusInfo.InvoiceEnd = latestZipPack.InvoiceHD + latestZipPack.ENo;
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 6");
                            // NOW is taken to carry a two-character prefix before its number. E.g.
                            // ENo "00000050" and NOW "AB00000020" give 50 - 20 = 30. A NOW shorter
                            // than two characters or a non-numeric remainder throws.
                            apsStatusInfo.InvoiceRemainNum = int.Parse(latestZipPack.ENo) - int.Parse(latestZipPack.NOW.Substring(2));
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 7");
                            ApsStatusRecord apsStatus = _apsStatusRecordLogic.GetApsStatusById(posId);
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 8");
                            // Without a status row, the printer fields keep their defaults.
                            if (apsStatus != null)
                            {
                                apsStatusInfo.PrinterEnable1 = apsStatus.PrinterEnable1 == 1;
                                apsStatusInfo.PrinterEnable2 = apsStatus.PrinterEnable2 == 1;
                                apsStatusInfo.PrinterRemain1 = apsStatus.PrinterRemain1;
                                apsStatusInfo.PrinterRemain2 = apsStatus.PrinterRemain2;
                            }

                            //  查詢是否有領過號碼的 yearMonth
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 9");
                            // Any record returned here sets IsGetNextYM; a null sets it false.
                            InvoiceAllocationRecord invoiceAllocationRecord = _invoiceAllocationRecordLogic.GetNextYMInvoiceAllocation(posId);
                            CMSLogger.CreateCMSDebugLog(actionString + " --- 10");
                            if (invoiceAllocationRecord != null)
                            {
                                apsStatusInfo.IsGetNextYM = true;
                            }
                            else
                            {
                                apsStatusInfo.IsGetNextYM = false;
                            }

                            apsStatusInfos.Add(apsStatusInfo);
                        }
                    }
                }

                // Code 200 and the list are set only after the loop finishes, so an exception for
                // one device leaves apsStatus unset and returns 500 for all.
                response.code = 200;
                CMSLogger.CreateCMSDebugLog(string.Format("{0} apsStatusInfos.Count = {1}", actionString, apsStatusInfos.Count));
                response.apsStatus = apsStatusInfos;
            }
            catch(Exception ex)
            {
                response.code = 500;
                CMSLogger.CreateCMSDebugLog(actionString + " error = " + ex.ToString());
            }

            return ApiResponseHelper.ToJson(response);
        }
    }
}
