using Renvavex.Entity.PRecord;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 电子发票 (r_electronicinvoice)
    /// </summary>
    public class ElectronicInvoiceLogic : BaseLogic<ElectronicInvoice>
    {
        /// <summary>
        /// 分页查询 (where 为 SQL 条件)
        /// </summary>
        public List<ElectronicInvoice> GetRecordList(int pageIndex, int pageSize, ref int recordCount, string where)
        {
            return QueryPage(where, null, "OpenTime DESC", pageIndex, pageSize, out recordCount);
        }

        public List<ElectronicInvoice> GetRecordList(string where)
        {
            return Query(where, null, "OpenTime DESC");
        }

        /// <summary>
        /// 上传结果: state 1 成功 (IsUpload=2 已上传), 2 失败 (只记原因); ids 以逗号分隔
        /// </summary>
        public int UpdateRecordUpload(int state, string ids, string message)
        {
            // Any state other than 1 records only the message and leaves IsUpload unchanged. Ids
            // are split on commas and expanded into IN.
            return Execute($"UPDATE `{Table}` SET Message = @message" + (state == 1 ? ", IsUpload = 2" : "") + " WHERE Id IN @ids",
                new { message, ids = ids.Split(',') });
        }

        /// <summary>
        /// 新增; 未给出上传状态的为 1 未上传 (待上传到电子发票平台)
        /// </summary>
        public new int Insert(ElectronicInvoice model)
        {
            // This changes the caller's object: after the insert, its IsUpload reads 1 if it was
            // null.
            model.IsUpload = model.IsUpload ?? 1;
            return base.Insert(model);
        }

        /// <summary>
        /// 订单的电子发票 (最近开的), 无则 null
        /// </summary>
        public ElectronicInvoice GetElectronicInvoiceInfo(string orderNum)
        {
            // If an order has several invoices, the newest CreateTime wins.
            return Query("OrderNum = @orderNum", new { orderNum }, "CreateTime DESC").FirstOrDefault();
        }
    }
}
