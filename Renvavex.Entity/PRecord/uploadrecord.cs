using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 上传云端结果表
    /// </summary>
    [SugarTable("r_uploadrecord")]
    public class uploadrecord: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }
        /// <summary>
        /// 记录ID
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }
        /// <summary>
        /// 数据类型(1入场2出场3支付4对账）
        /// </summary>
        [SugarColumn(ColumnName = "RecordType")]
        public int RecordType { get; set; }
        /// <summary>
        /// 状态（0未上传1上传数据中心成功2上传数据中心失败）
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int State { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        [SugarColumn(ColumnName = "UpdateTime")]
        public DateTime? UpdateTime { get; set; }
    }
}
