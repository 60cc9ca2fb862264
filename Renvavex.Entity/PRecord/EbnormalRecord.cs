/*
 * Maps one row of table r_ebnormalrecord through SqlSugar, recording a vehicle seen at a device's
 * entrance or exit (InOutNum 1 or 2) with plate, operator, time, remark and attachment, tagged by
 * LogType as normal or abnormal. Upload carries no SugarColumn attribute, so SqlSugar maps it by
 * its property name. The five properties marked IsIgnore are in-memory only.
 */
using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// EbnormalRecord类
    /// </summary>
    [SugarTable("r_ebnormalrecord")]
    public class EbnormalRecord : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// 设备号
        /// </summary>
        [SugarColumn(ColumnName = "EquipmentNo")]
        public string EquipmentNo { get; set; }
        /// <summary>
        /// 入场/出场：1入口 2出口
        /// </summary>
        [SugarColumn(ColumnName = "InOutNum")]
        public int? InOutNum { get; set; }

        /// <summary>
        /// 出场编号
        /// </summary>
        [SugarColumn(ColumnName = "LogId")]
        public string LogId { get; set; }


        /// <summary>
        /// 车牌
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }

        /// <summary>
        /// 优惠方式
        /// </summary>
        [SugarColumn(ColumnName = "FreeType")]
        public string FreeType { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        [SugarColumn(ColumnName = "OperateTime")]
        public DateTime? OperateTime { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [SugarColumn(ColumnName = "OperateName")]
        public string OperateName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 附件
        /// </summary>
        [SugarColumn(ColumnName = "Attachment")]
        public string Attachment  { get; set; }
        /// <summary>
        /// 类型：1正常 2异常
        /// </summary>
        [SugarColumn(ColumnName = "LogType")]
        public int? LogType { get; set; }
        /// <summary>
        /// 类型：0未上传 1已上传
        /// </summary>
        public int? Upload { get; set; }
        /// <summary>
        /// IsIgnore keeps this out of SqlSugar inserts, updates and selects, so it is null on a row
        /// read from the table unless code sets it in memory.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string ChannelName { get; set; }
        /// <summary>
        /// Text only and separate from the stored FreeType column, which a save does not change
        /// from this value.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string FreeName { get; set; }
        /// <summary>
        /// A string that is never persisted, unlike the numeric LogType code.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string State { get; set; }
        /// <summary>
        /// Held as a string, not a DateTime; the only stored time on this entity is OperateTime.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string InTime { get; set; }
        /// <summary>
        /// Like InTime, a string that SqlSugar ignores, so setting it has no effect on the table.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string OutTime { get; set; }
    }
}
