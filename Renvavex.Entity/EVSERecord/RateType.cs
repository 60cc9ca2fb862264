namespace Renvavex.Entity.EVSERecord
{
    /// <summary>
    /// 计费类型
    /// </summary>
    public enum RateType
    {
        /// <summary>
        /// 暂无
        /// </summary>
        None,
        /// <summary>
        /// 充电时间计价
        /// </summary>
        ChargingTime,
        /// <summary>
        /// 占位时间计价
        /// </summary>
        OccupiedTime,
        /// <summary>
        /// 计价方式暂不支持
        /// </summary>
        KWH,
        /// <summary>
        /// 计费方式
        /// </summary>
        KWHAndExtraOccupiedTime,
        /// <summary>
        /// 折线统计
        /// </summary>
        ParkingRate
    }
}
