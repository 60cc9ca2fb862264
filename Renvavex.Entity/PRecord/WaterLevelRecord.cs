using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 水位找零记录表
    /// </summary>
    [SugarTable("r_waterlevelrecord")]
    public class WaterLevelRecord: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }
        /// <summary>
        /// 设备ID
        /// </summary>
        [SugarColumn(ColumnName = "DeviceId")]
        public string DeviceId { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        [SugarColumn(ColumnName = "DeviceName")]
        public string DeviceName { get; set; }
        /// <summary>
        /// 类型(0~2收2~4找4~6清钞遗漏6入库8出库10清零清钞)
        /// </summary>
        [SugarColumn(ColumnName = "CashType")]
        public int? CashType { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        [SugarColumn(ColumnName = "Num")]
        public int? Num { get; set; }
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
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
    }
}
