using System;
using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// HeartBeat 心跳信息表
    /// </summary>
    [SugarTable("p_heartbeat")]
    public class HeartBeat: ModelContext
    {
        /// <summary>
        /// Id
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        [SugarColumn(ColumnName = "Location")]
        public int Location { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        [SugarColumn(ColumnName = "Type")]
        public int? Type { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [SugarColumn(ColumnName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// 上传日期
        /// </summary>
        [SugarColumn(ColumnName = "UploadTime")]
        public DateTime UploadTime { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        [SugarColumn(ColumnName = "IP")]
        public string IP { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }
    }
}
