using System;
using SqlSugar;

namespace Renvavex.Entity.PCharge
{
    /// <summary>
    /// 停车场计费方案类
    /// </summary>
    [SugarTable("m_parkingchargeplan")]
    public class Chargeplan : ModelContext
    {
        /// <summary>
        /// Id
        /// </summary>
        [SugarColumn(ColumnName = "PID", IsPrimaryKey = true)]
        public int PID { get; set; }
        /// <summary>
        /// MID
        /// </summary>
        [SugarColumn(ColumnName = "MID")]
        public string MID { get; set; }
        /// <summary>
        /// 区域类型
        /// </summary>
        [SugarColumn(ColumnName = "AreaType")]
        public int? AreaType { get; set; }
        /// <summary>
        /// 业务
        /// </summary>
        [SugarColumn(ColumnName = "BusinessId")]
        public int? BusinessId { get; set; }
        /// <summary>
        /// 车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "CarType")]
        public int? CarType { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        [SugarColumn(ColumnName = "Area")]
        public string Area { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        [SugarColumn(ColumnName = "BeginTime")]
        public int? BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [SugarColumn(ColumnName = "EndTime")]
        public int? EndTime { get; set; }
        /// <summary>
        /// 起步价
        /// </summary>
        [SugarColumn(ColumnName = "ChargePrice")]
        public double? ChargePrice { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        [SugarColumn(ColumnName = "CreateDate")]
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// 创建人Id
        /// </summary>
        [SugarColumn(ColumnName = "CreateId")]
        public string CreateId { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        [SugarColumn(ColumnName = "UpdateDate")]
        public DateTime? UpdateDate { get; set; }
        /// <summary>
        /// 修改人Id 
        /// </summary>
        [SugarColumn(ColumnName = "UpdateId")]
        public string UpdateId { get; set; }
    }
}
