namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 识读记录信息
    /// </summary>
    public class IdentifyInfo
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public string RecordId { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName { get; set; }
        
        /// <summary>
        /// 识读时间
        /// </summary>
        public string IdentifyTime { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public int OperateType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
