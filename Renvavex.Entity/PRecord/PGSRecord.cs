/*
 * Maps the r_pgsrecord table through SqlSugar, one row per parking slot keyed by GlobalSlotID,
 * with the owning device's id and serial number, its area id and code, the local slot id, a
 * hardware identifier and the slot status kept as text in LEDStatus.
 */
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// Each column is named explicitly, so property renames do not move columns; DeviceID and
    /// AreaID are non-nullable ints and hold 0 on a newly built object until set.
    /// </summary>
    [SugarTable("r_pgsrecord")]
    public class PGSRecord: ModelContext
    {
        /// <summary>
        /// 主键（全局车位ID）
        /// </summary>
        [SugarColumn(ColumnName = "GlobalSlotID", IsPrimaryKey = true, IsIdentity = true)]
        public string GlobalSlotID { get; set; }
        /// <summary>
        /// 设备唯一标识
        /// </summary>
        [SugarColumn(ColumnName = "DeviceID")]
        public int DeviceID { get; set; }
        /// <summary>
        /// 设备序列号
        /// </summary>
        [SugarColumn(ColumnName = "SerialNo")]
        public string SerialNo { get; set; }
        /// <summary>
        /// 设备所属区域
        /// </summary>
        [SugarColumn(ColumnName = "AreaID")]
        public int AreaID { get; set; }
        /// <summary>
        /// 本地车位ID
        /// </summary>
        [SugarColumn(ColumnName = "LocalSlotID")]
        public string LocalSlotID { get; set; }
        /// <summary>
        /// 区域编码
        /// </summary>
        [SugarColumn(ColumnName = "AreaCode")]
        public string AreaCode { get; set; }
        /// <summary>
        /// 设备硬件唯一标识
        /// </summary>
        [SugarColumn(ColumnName = "Identifier")]
        public string Identifier { get; set; }
        /// <summary>
        /// 车位状态
        /// </summary>
        [SugarColumn(ColumnName = "LEDStatus")]
        public string LEDStatus { get; set; }
    }
}
