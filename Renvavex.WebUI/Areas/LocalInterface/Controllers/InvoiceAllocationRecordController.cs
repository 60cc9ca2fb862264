/*
 * Stores a block of invoice numbers handed out to a POS and reports the result as JSON. It builds
 * one InvoiceAllocationRecord from the request and inserts it. On success it notifies every
 * subscriber. The response code is 200 when the insert returns 1, 201 for any other insert result
 * and 500 when an exception is thrown.
 */
using Renvavex.CMS;
using Renvavex.Entity.Invoice;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Model;
using Renvavex.Logic.Invoice;
using Renvavex.Utility.ResponseModels;
using System;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class InvoiceAllocationRecordController : ApiController
    {
        private InvoiceAllocationRecordLogic _invoiceAllocationRecordLogic = new InvoiceAllocationRecordLogic();

        [HttpPost]
        public Object AddInvoiceAllocationRecord([FromBody]AddInvoiceAllocationRecordRequest request)
        {
            string logHead = "AddInvoiceAllocationRecord";
            AddInvoiceAllocationRecordResponse response = new AddInvoiceAllocationRecordResponse();

            try
            {
                InvoiceAllocationRecord invoiceAllocationRecord = new InvoiceAllocationRecord();
                // The key joins the prefix with the start and end numbers. For example InvoiceHD
                // "AB", SNo "00000001" and ENo "00000050" give "AB-00000001-00000050", so the same
                // range sent again produces the same ID.
                invoiceAllocationRecord.InvoiceAllocationID = request.InvoiceHD + "-" + request.SNo + "-" + request.ENo;
                invoiceAllocationRecord.SN = request.SN;
                // int.Parse throws on a missing or non-numeric PosID, which lands in the catch
                // with code 500.
                invoiceAllocationRecord.PosID = int.Parse(request.PosID);
                invoiceAllocationRecord.YM = request.YM;
                invoiceAllocationRecord.InvoiceHD = request.InvoiceHD;
                invoiceAllocationRecord.SNo = request.SNo;
                invoiceAllocationRecord.ENo = request.ENo;
                invoiceAllocationRecord.Qty = request.Qty;
                invoiceAllocationRecord.Flag = request.Flag;
                invoiceAllocationRecord.FMT = request.FMT;
                invoiceAllocationRecord.NOW = request.NOW;
                invoiceAllocationRecord.Remark = request.Remark;
                int code = _invoiceAllocationRecordLogic.Insert(invoiceAllocationRecord);
                // Only a result of exactly 1 counts as success; the 201 message names a duplicate
                // submission as one possible cause.
                if (code == 1)
                {
                    response.code = 200;
                    response.msg = "";
                    // The notification runs after the insert. If it throws, the reply becomes 500
                    // even though the row is already stored.
                    Bll.Notify.NotifyExecutor.NotifyAll(NotifyEventType.InvoiceAllocation, $"Pos-{invoiceAllocationRecord.PosID} 成功取得配號", $"Pos-{invoiceAllocationRecord.PosID} 成功取得配號");
                }
                else
                {
                    response.code = 201;
                    response.msg = "發生錯誤(可能重複提交配號)";
                }
            }
            catch (Exception e)
            {
                CMSLogger.CreateCMSDebugLog(logHead + " error = " + e.ToString(), CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                response.code = 500;
                response.msg = "失敗";
            }

            // The response object is serialized the same way in every path, whether it ends with
            // 200, 201 or 500.
            return ApiResponseHelper.ToJson(response);
        }
    }
}
