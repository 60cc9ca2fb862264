namespace Renvavex.Entity.MobilePay
{
    /// <summary>
    /// 支付状态 (Mobilepayorder.PayStatue)
    /// </summary>
    public enum PayStatue
    {
        NotPayment = 0,
        WaitPay = 1,
        Payment = 2,
        Pay = 3,
        Refund = 4
    }

    /// <summary>
    /// 订单状态 (Mobilepayorder.OrderStatue)
    /// </summary>
    public enum OrderStatue
    {
        NotPayment = 0,
        WaitPay = 1,
        Payment = 2,
        Pay = 3,
        Close = 4
    }

    /// <summary>
    /// 推送状态 (Mobilepayorder.PushStatue)
    /// </summary>
    public enum PushStatue
    {
        NoPushed = 0,
        WaitPush = 1,
        Pushed = 2,
        Pay = 3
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
