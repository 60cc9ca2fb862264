namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    public class PayReconciliation
    {
        /// <summary>
        /// 停车场Id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 业务ID
        /// </summary>
        public string businessId { get; set; }

        /// <summary>
        /// 停车单订单编号
        /// </summary>
        public string orderId { get; set; }

        /// <summary>
        /// The paid amount is a double. The order is identified by parkingId, businessId and
        /// orderId together.
        /// </summary>
        public double paidMoney { get; set; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public int payType { get; set; }

        /// <summary>
        /// 交易时间
        /// </summary>
        public int payTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }
    }
}
