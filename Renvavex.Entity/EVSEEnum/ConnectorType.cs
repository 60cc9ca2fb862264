namespace Renvavex.Entity.EVSEEnum
{
    /// <summary>
    /// 充电补种
    /// </summary>
    public enum ConnectorType
    {
        /// <summary>
        /// 交流充电机组合式国标充电枪
        /// </summary>
        CCS1,
        /// <summary>
        /// 交流充电机插座式国标充电枪
        /// </summary>
        CCS2,
        /// <summary>
        /// 交流充电机日本充电枪
        /// </summary>
        CHAdeMo,
        /// <summary>
        /// 交流充电机美国充电枪
        /// </summary>
        TeslaTPC,
        /// <summary>
        /// 交流充电机美国充电枪
        /// </summary>
        J1772,
        /// <summary>
        /// 交流充电机欧洲充电枪
        /// </summary>
        Mennekes,
        /// <summary>
        /// 其他类型
        /// </summary>
        Others = 254,
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 255
    }
}
