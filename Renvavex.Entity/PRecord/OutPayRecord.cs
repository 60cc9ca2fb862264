using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 出场支付记录
    /// </summary>
    [SugarTable("r_outpayrecord")]
    public class OutPayRecord: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }
        /// <summary>
        /// 车辆记录ID
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }
        /// <summary>
        /// 缴费渠道
        /// </summary>
        [SugarColumn(ColumnName = "Channel")]
        public int? Channel { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        [SugarColumn(ColumnName = "Payment")]
        public double? Payment { get; set; }
        /// <summary>
        /// 核对金额
        /// </summary>
        [SugarColumn(ColumnName = "Accounts")]
        public double? Accounts { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        [SugarColumn(ColumnName = "OperateType")]
        public int? OperateType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
    }
}
