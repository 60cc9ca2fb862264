/*
 * Carries one row of totals, amount and count, grouped by pay type, discount or operator for
 * report output.
 */
namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 按支付方式/优惠/操作人汇总的金额与笔数
    /// </summary>
    public class AggregateInfo
    {
        /// <summary>
        /// 2 支付方式, 3 优惠
        /// </summary>
        public string TypeId { get; set; }

        /// <summary>
        /// 支付方式或优惠的编号
        /// </summary>
        public string Type { get; set; }

        public string TypeName { get; set; }

        public string OperateName { get; set; }

        /// <summary>
        /// Amounts and counts are kept as text, not numbers.
        /// </summary>
        public string PaySum { get; set; }

        public string PayCount { get; set; }

        public string Accounts { get; set; }
    }
}
