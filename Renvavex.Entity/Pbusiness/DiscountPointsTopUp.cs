using SqlSugar;
using System;
using Renvavex.Generic.Enum;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 抵扣积分充值表
    /// </summary>
    [SugarTable("r_discountpointstopuprecord")]
    public class DiscountPointsTopUp : ModelContext
    {
        /// <summary>
        /// 表主鍵
        /// </summary>
        [SugarColumn(ColumnName = "TopUpID", IsPrimaryKey = true, IsIdentity = true)]
        public Int64 TopUpID { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [SugarColumn(ColumnName = "Operator")]
        public string Operator { get; set; }

        /// <summary>
        /// 受让人
        /// </summary>
        [SugarColumn(ColumnName = "Recipient")]
        public string Recipient { get; set; }

        /// <summary>
        /// 操作(0:新增; 1:延长 2:积分)
        /// </summary>
        [SugarColumn(ColumnName = "Action")]
        public DiscountPointsTopUpAction Action { get; set; }

        /// <summary>
        /// 充值时长(分钟)
        /// </summary>
        [SugarColumn(ColumnName = "TopUpDuration")]
        public Int64 TopUpDuration { get; set; }

        /// <summary>
        /// 充值积分
        /// </summary>
        [SugarColumn(ColumnName = "TopUpPoints")]
        public Int64 TopUpPoints { get; set; }

        /// <summary>
        /// 原时长(分钟)
        /// </summary>
        [SugarColumn(ColumnName = "OriginalDuration")]
        public Int64 OriginalDuration { get; set; }

        /// <summary>
        /// 原充值积分
        /// </summary>
        [SugarColumn(ColumnName = "OriginalPoints")]
        public Int64 OriginalPoints { get; set; }

        /// <summary>
        /// 操作后时长(分钟)
        /// </summary>
        [SugarColumn(ColumnName = "CurrentDuration")]
        public Int64 CurrentDuration { get; set; }

        /// <summary>
        /// 操作后充值积分
        /// </summary>
        [SugarColumn(ColumnName = "CurrentPoints")]
        public Int64 CurrentPoints { get; set; }
    }
}
