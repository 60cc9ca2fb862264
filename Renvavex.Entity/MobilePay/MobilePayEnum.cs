namespace Renvavex.Entity.MobilePay
{
    /// <summary>
    /// 支付状态 (Mobilepayorder.PayStatue): 1 预生成, 4 支付成功, 6 全额退款
    /// </summary>
    public enum PayStatue
    {
        /// <summary>
        /// NotPayment and WaitPay share 1, so ToString on a stored 1 may return either name.
        /// </summary>
        NotPayment = 1,
        WaitPay = 1,
        Payment = 4,
        Pay = 4,
        Refund = 6
    }

    /// <summary>
    /// 订单状态 (Mobilepayorder.OrderStatue): 1 未支付, 3 已支付并完成, 4 关闭 (退款)
    /// </summary>
    public enum OrderStatue
    {
        /// <summary>
        /// Aliases share values, so switching on both names of one value will not compile.
        /// </summary>
        NotPayment = 1,
        WaitPay = 1,
        Payment = 3,
        Pay = 3,
        Close = 4
    }

    /// <summary>
    /// 推送状态 (Mobilepayorder.PushStatue): 0 未推送, 1 推送成功
    /// </summary>
    public enum PushStatue
    {
        NoPushed = 0,
        WaitPush = 0,
        Pushed = 1,
        /// <summary>
        /// Pay here means pushed (1), unlike PayStatue.Pay (4) and OrderStatue.Pay (3).
        /// </summary>
        Pay = 1
    }

    /// <summary>
    /// 移动支付平台 (Mobilepayorder.PayType), values as Renvavex.Generic.Enum.PayType
    /// </summary>
    public enum PayType
    {
        CMJ = 3,
        Twpay = 4
    }

    /// <summary>
    /// 业务类型 (Mobilepayorder.BusinessType)
    /// </summary>
    public enum BusinessType
    {
        SmallMembership = 5
    }

    /// <summary>
    /// 支付渠道 (Mobilepayorder.PayChannel)
    /// </summary>
    public enum PayChannel
    {
        Twpay = 4
    }

    /// <summary>
    /// 平台状态
    /// </summary>
    public enum PlatformState
    {
        Startup = 1
    }
}
