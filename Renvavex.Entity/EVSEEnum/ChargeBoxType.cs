namespace Renvavex.Entity.EVSEEnum
{
    /// <summary>
    /// 充电模式类型
    /// </summary>
    public enum ChargeBoxType
    {
        /// <summary>
        /// 交流
        /// </summary>
        AC,
        /// <summary>
        /// 直流
        /// </summary>
        DC,
        /// <summary>
        /// 所有类型
        /// </summary>
        Unkwon = 255
    }
}
