namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 收费汇总行 (按收费方式/优免/收费员)
    /// </summary>
    public class AggregateInfo
    {
        /// <summary>
        /// 汇总类别: 2 收费方式, 3 优免, 99 合计
        /// </summary>
        public string TypeId { get; set; }

        /// <summary>
        /// 收费方式ID 或 优免ID
        /// </summary>
        public string Type { get; set; }

        public string TypeName { get; set; }

        public string OperateName { get; set; }

        /// <summary>
        /// 应收
        /// </summary>
        public string Accounts { get; set; }

        /// <summary>
        /// 实收
        /// </summary>
        public string PaySum { get; set; }

        public string PayCount { get; set; }
    }
}
