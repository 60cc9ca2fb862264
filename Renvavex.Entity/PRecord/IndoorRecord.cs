using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// IndoorRecord类
    /// </summary>
    [SugarTable("r_indoorrecord")]
    public class IndoorRecord : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "IId", IsPrimaryKey = true,IsIdentity = true)]
        public string IId { get; set; }

        /// <summary>
        /// 进场通道编号
        /// </summary>
        [SugarColumn(ColumnName = "InNum")]
        public int? InNum { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        [SugarColumn(ColumnName = "InPlate")]
        public string InPlate { get; set; }

        /// <summary>
        /// 入场时间
        /// </summary>
        [SugarColumn(ColumnName = "InTime")]
        public DateTime? InTime { get; set; }
        /// <summary>
        /// 入场车辆照片
        /// </summary>
        [SugarColumn(ColumnName = "InCarImg")]
        public string InCarImg { get; set; }

        /// <summary>
        /// 入场车牌照片
        /// </summary>
        [SugarColumn(ColumnName = "InPlateImg")]
        public string InPlateImg { get; set; }

        /// <summary>
        /// 进场通道，0分页，1在具体如常 
        /// </summary>
        [SugarColumn(ColumnName = "InOpen")]
        public int ? InOpen { get; set; }
        /// <summary>
        /// 出场通道编号
        /// </summary>
        [SugarColumn(ColumnName = "OutNum")]
        public int? OutNum { get; set; }

        /// <summary>
        /// 出场车牌
        /// </summary>
        [SugarColumn(ColumnName = "OutPlate")]
        public string OutPlate { get; set; }

        /// <summary>
        /// 出场时间
        /// </summary>
        [SugarColumn(ColumnName = "OutTime")]
        public DateTime? OutTime { get; set; }

        /// <summary>
        /// 出场车辆照片
        /// </summary>
        [SugarColumn(ColumnName = "OutCarImg")]
        public string OutCarImg { get; set; }

        /// <summary>
        /// 出场车牌照片
        /// </summary>
        [SugarColumn(ColumnName = "OutPlateImg")]
        public string OutPlateImg { get; set; }

        /// <summary>
        /// 出场通道，0分页，1在具体如常 
        /// </summary>
        [SugarColumn(ColumnName = "OutOpen")]
        public int? OutOpen { get; set; }

        /// <summary>
        /// 出入口状态：1是入口状态 2是出口状态
        /// </summary>
        [SugarColumn(ColumnName = "InOutStatue")]
        public int InOutStatue { get; set; }

        /// <summary>
        /// 是否已经处理：0否  1是 
        /// </summary>
        [SugarColumn(ColumnName = "DealWith")]
        public int DealWith { get; set; }

        /// <summary>
        /// 出场编号
        /// </summary>
        [SugarColumn(ColumnName = "LogId")]
        public string LogId { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        [SugarColumn(ColumnName = "Area")]
        public int? Area { get; set; }
        /// <summary>
        /// 出场车辆实收(元)
        /// </summary>
        [SugarColumn(ColumnName = "Actual")]
        public double? Actual { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        [SugarColumn(ColumnName = "MembersId")]
        public string MembersId { get; set; }
        /// <summary>
        /// 业务类型：1快速缴费 2固定车缴费 3定额缴费 4快捷放行 5代客缴费 6计时缴费 7自定义缴费
        /// </summary>
        [SugarColumn(ColumnName = "BusinessType")]
        public int? BusinessType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
        /// <summary>
        ///  创建日期
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 进场通道名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string InChannelName { get; set; }

        /// <summary>
        /// 出场通道名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string OutChannelName { get; set; }
    }
}
