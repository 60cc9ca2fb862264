using Renvavex.Entity.PRecord;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    public partial class ElectronicInvoiceLogic : BaseLogic<ElectronicInvoice>
    {
        /// <summary>
        /// 新增; 未给出上传状态的为 1 未上传 (待上传到电子发票平台)
        /// </summary>
        public new int Insert(ElectronicInvoice model)
        {
            model.IsUpload = model.IsUpload ?? 1;
            return base.Insert(model);
        }

        /// <summary>
        /// 订单的电子发票 (最近开的), 无则 null
        /// </summary>
        public ElectronicInvoice GetElectronicInvoiceInfo(string orderNum)
        {
            return Query("OrderNum = @orderNum", new { orderNum }, "CreateTime DESC").FirstOrDefault();
        }
    }
}
