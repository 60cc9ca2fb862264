using System;
using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// 语音内容类
    /// </summary>
    [SugarTable("p_voicecontent")]
    public class VoiceContent
    {
        /// <summary>
        /// Vid
        /// </summary>
        [SugarColumn(ColumnName = "Vid", IsPrimaryKey = true, IsIdentity = true)]
        public string Vid { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        [SugarColumn(ColumnName = "Type")]
        public int? Type { get; set; }

        /// <summary>
        /// 语音类型
        /// </summary>
        [SugarColumn(ColumnName = "VoiceType")]
        public int? VoiceType { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        [SugarColumn(ColumnName = "Content")]
        public string Content { get; set; }

        /// <summary>
        /// 车辆信息组合
        /// </summary>
        [SugarColumn(ColumnName = "Combination")]
        public string Combination { get; set; }

        /// <summary>
        /// 是否进出车牌
        /// </summary>
        [SugarColumn(ColumnName = "IsPlate")]
        public int? IsPlate { get; set; }

        /// <summary>
        /// 有效性
        /// </summary>
        [SugarColumn(ColumnName = "Status")]
        public int? Status { get; set; }
    }
}
