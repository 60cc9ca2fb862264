/*
 * Maps one row of the y_fixcarlog table through SqlSugar attributes, recording a single change
 * made to a car's settings: a RecordType code from the documented 1 to 10 list, the plate, a
 * record reference, free-text content, and who made the change and when.
 */
using SqlSugar;
using System;

namespace Renvavex.Entity.FCar
{
    /// <summary>
    /// Id is the primary key without IsIdentity, so it must be assigned before insert; UpdateTime
    /// is non-nullable, so an unset value is stored as DateTime.MinValue.
    /// </summary>
    [SugarTable("y_fixcarlog")]
    public class FixCarLog : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }
        /// <summary>
        /// 业务类型（1-绑定白名单，2-绑定黑名单，3-解绑白名单，4-解绑黑名单，5-绑定开始时间，6-绑定结束时间，7-绑定特殊时段，8-绑定注销时间，9-绑定VIP截止日期，10-绑定VIP卡号）
        /// </summary>
        [SugarColumn(ColumnName = "RecordType")]
        public int RecordType { get; set; }
        /// <summary>
        /// 车牌
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }
        /// <summary>
        /// 记录编号
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        [SugarColumn(ColumnName = "Content")]
        public string Content { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        [SugarColumn(ColumnName = "UpdateId")]
        public string UpdateId { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        [SugarColumn(ColumnName = "UpdateTime")]
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        [SugarColumn(ColumnName = "OType")]
        public int? OType { get; set; }
    }
}
