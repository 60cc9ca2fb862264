using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;
using System;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 电子发票
    /// </summary>
    public class InvoiceRecordBll
    {
        /// <summary>
        /// 移动支付的一笔收费记一张待开的电子发票 (r_electronicinvoice, 未上传)
        /// </summary>
        public void ElectronicInvoiceOperate(string plateNo, string recordId, string orderNum, string amount, string invoiceType)
        {
            new ElectronicInvoiceLogic().Insert(new ElectronicInvoice
            {
                Id = Guid.NewGuid().ToString("N"),
                OrderNum = orderNum,
                RecordId = recordId,
                PlateNo = plateNo,
                Amount = Convert.ToDouble(amount),
                CreateTime = DateTime.Now,
                State = 1,
                RecordType = 1,
                InvoiceType = 1,
                IsUpload = 1,
                Remark = "發票類別 " + invoiceType
            });
        }
    }
}
