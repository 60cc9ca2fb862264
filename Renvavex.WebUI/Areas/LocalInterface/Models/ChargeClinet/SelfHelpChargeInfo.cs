namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 出场收费流水
    /// </summary>
    public class SelfHelpChargeInfo
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public string LogId { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public double PayAmount { get; set; }

        /// <summary>
        /// 现金支付金额
        /// </summary>
        public double CashCost { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string ChargeRemark { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 付款类型
        /// </summary>
        public int PayType { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string ClientName { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string PayTime { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrederNo { get; set; }

        /// <summary>
        /// TaxNO, TaxCode, CarrierNO and ClientNO are strings that stay null unless set, unlike
        /// PayAmount, CashCost and PayType, which are non-nullable and default to 0.
        /// </summary>
        public string TaxNO { get; set; }

        public string TaxCode { get; set; }

        public string CarrierNO { get; set; }

        /// <summary>
        /// ClientNO is independent of ClientName; neither is derived from the other.
        /// </summary>
        public string ClientNO { get; set; }
    }
}
