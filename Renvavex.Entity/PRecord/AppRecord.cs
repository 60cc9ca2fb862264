using Renvavex.Generic.Enum;
using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 停车 App (Gardatia / ElvaRa / PklotApp) 事件记录
    /// </summary>
    [SugarTable("r_apprecord")]
    public class AppRecord : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public long Id { get; set; }

        /// <summary>
        /// App 种类 (AppType, 即 y_paytype.Pid)
        /// </summary>
        [SugarColumn(ColumnName = "AppType")]
        public int AppType { get; set; }

        /// <summary>
        /// 事件: 入場 / 離場 / 繳費
        /// </summary>
        [SugarColumn(ColumnName = "AppEventType")]
        public AppEventType AppEventType { get; set; }

        /// <summary>
        /// 方向: 接收 / 發送
        /// </summary>
        [SugarColumn(ColumnName = "AppEventDirection")]
        public AppEventDirection AppEventDirection { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }

        /// <summary>
        /// 事件时间
        /// </summary>
        [SugarColumn(ColumnName = "EventTime")]
        public DateTime EventTime { get; set; }

        /// <summary>
        /// App 名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string AppTypeName { get; set; }

        /// <summary>
        /// 事件名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string AppEventTypeName { get; set; }

        /// <summary>
        /// 方向名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string AppEventDirectionName { get; set; }
    }
}
