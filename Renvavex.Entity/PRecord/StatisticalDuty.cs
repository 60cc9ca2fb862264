namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 班次统计
    /// </summary>
    public class StatisticalDuty
    {
        /// <summary>
        /// 支付笔数
        /// </summary>
        public int PayCount { get; set; }
        /// <summary>
        /// 支付总额
        /// </summary>
        public double PaySum { get; set; }
        /// <summary>
        /// 支付类型(1软件扫码2现金3远程支付4电子钱包9免费)
        /// </summary>
        public int PayType { get; set; }
    }
}
