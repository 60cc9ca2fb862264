using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// HourTraffic类
    /// </summary>
    [SugarTable("r_hourtraffic")]
    public class HourTraffic : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true,IsIdentity = true)]
        public string Id { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        [SugarColumn(ColumnName = "Date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// 小时段
        /// </summary>
        [SugarColumn(ColumnName = "Hour")]
        public string Hour { get; set; }
        
        /// <summary>
        /// 总客流量
        /// </summary>
        [SugarColumn(ColumnName = "Traffic")]
        public int? Traffic { get; set; }

        /// <summary>
        /// 临时客流量
        /// </summary>
        [SugarColumn(ColumnName = "Temporary")]
        public int? Temporary { get; set; }

        /// <summary>
        /// 长期客流量
        /// </summary>
        [SugarColumn(ColumnName = "Fixed")]
        public int? Fixed { get; set; }

        /// <summary>
        /// 统计时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        [SugarColumn(ColumnName = "DataType")]
        public int DataType { get; set; }
    }
}
