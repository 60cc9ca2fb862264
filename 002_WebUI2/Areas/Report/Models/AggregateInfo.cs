namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 汇总行 (按操作员/支付方式/优惠统计)
    /// </summary>
    public class AggregateInfo
    {
        /// <summary>
        /// 分类 (1 现金, 2 支付方式, 3 优惠, 99 合计)
        /// </summary>
        public string TypeId { get; set; }

        /// <summary>
        /// 支付方式或优惠编号
        /// </summary>
        public string Type { get; set; }

        public string TypeName { get; set; }

        public string OperateName { get; set; }

        /// <summary>
        /// 应收合计
        /// </summary>
        public string Accounts { get; set; }

        /// <summary>
        /// 实收合计
        /// </summary>
        public string PaySum { get; set; }

        /// <summary>
        /// 笔数
        /// </summary>
        public string PayCount { get; set; }
    }
}
