namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 交接班表
    /// </summary>
    public class DutyInfo
    {
        /// <summary>
        /// Every amount, count and LogType in this class is a string. To compute Payment minus
        /// Actual, parse both first. Compare LogType with "1" to "5" as text.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 操作名称
        /// </summary>
        public string DutyName { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string Btime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string Etime { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public string Payment { get; set; }

        /// <summary>
        /// 实际支付
        /// </summary>
        public string Actual { get; set; }

        /// <summary>
        /// 订单数量
        /// </summary>
        public string CNum { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public string FreeMoney { get; set; }

        /// <summary>
        /// 优惠数量
        /// </summary>
        public string FreeNum { get; set; }

        /// <summary>
        /// 特惠金额
        /// </summary>
        public string PreferentialMoney { get; set; }

        /// <summary>
        /// 特惠数量
        /// </summary>
        public string PreferentialNum { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 交接班类型（1交班 2接班 3上岗 4下岗 5系统操作）
        /// </summary>
        public string LogType { get; set; }
    }
}
