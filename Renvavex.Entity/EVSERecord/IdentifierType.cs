namespace Renvavex.Entity.EVSERecord
{
    /// <summary>
    /// 充电设施开始结束类型
    /// </summary>
    public enum IdentifierType
    {
        /// <summary>
        /// 车牌识别
        /// </summary>
        LPR,
        /// <summary>
        /// 环形线为
        /// </summary>
        Loop
    }
}
