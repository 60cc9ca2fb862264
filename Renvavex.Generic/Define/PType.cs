namespace Renvavex.Generic.Define
{
    /// <summary>
    /// 收费记录的缴费类型 (ChargeRecord.OType): 1 出口, 2 中央, 5 缴费机, 6 缴费机折扣 之外的云端来源
    /// </summary>
    public enum PType
    {
        /// <summary>
        /// 移动支付
        /// </summary>
        mobilepay = 3,
        /// <summary>
        /// 优惠券/积分
        /// </summary>
        coupons = 4,
        /// <summary>
        /// 电子签单
        /// </summary>
        sign = 7
    }
}
