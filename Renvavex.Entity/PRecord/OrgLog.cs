using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 场位共享日志表
    /// </summary>
    [SugarTable("r_orglog")]
    public class OrgLog: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary> 
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }
        /// <summary>
        /// 停车场ID
        /// </summary>
        [SugarColumn(ColumnName = "OrgId")]
        public string OrgId { get; set; }
        /// <summary>
        /// 记录时间
        /// </summary>
        [SugarColumn(ColumnName = "Dtime")]
        public DateTime? Dtime { get; set; }
        /// <summary>
        /// 车辆记录ID
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }
        /// <summary>
        /// 配车位
        /// </summary>
        [SugarColumn(ColumnName = "DistributionNum")]
        public int? DistributionNum { get; set; }
        /// <summary>
        /// 剩车位
        /// </summary>
        [SugarColumn(ColumnName = "RemainingNum")]
        public int? RemainingNum { get; set; }
        /// <summary>
        /// 所属组织
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string OrgName { get; set; }
        /// <summary>
        /// 通用车位
        /// </summary>
        [SugarColumn(ColumnName = "SharedRules")]
        public int? SharedRules { get; set; }
        /// <summary>
        /// 号牌归属
        /// </summary>
        [SugarColumn(ColumnName = "PlateInfo")]
        public string PlateInfo { get; set; }
    }
}
