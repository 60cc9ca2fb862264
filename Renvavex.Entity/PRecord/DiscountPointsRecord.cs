using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 优惠积分充值记录
    /// </summary>
    [SugarTable("r_discountpointstopuprecord")]
    public class DiscountPointsRecord : ModelContext
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        [SugarColumn(ColumnName = "TopUpID", IsPrimaryKey = true)]
        public string TopUpID { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        [SugarColumn(ColumnName = "UpdateAt")]
        public DateTime UpdateAt { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        [SugarColumn(ColumnName = "Action")]
        public DiscountPointsTopUpAction Action { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [SugarColumn(ColumnName = "Operator")]
        public string Operator { get; set; }

        /// <summary>
        /// 收费人/收费员
        /// </summary>
        [SugarColumn(ColumnName = "Recipient")]
        public string Recipient { get; set; }

        /// <summary>
        /// 收费员编号
        /// </summary>
        [SugarColumn(ColumnName = "RecipientID")]
        public string RecipientID { get; set; }

        /// <summary>
        /// 上次优惠时长充值时长：单位秒
        /// </summary>
        [SugarColumn(ColumnName = "TopUpDurations")]
        public long TopUpDurations { get; set; }

        /// <summary>
        /// 上次优惠积分充值金额
        /// </summary>
        [SugarColumn(ColumnName = "TopUpPoints")]
        public long TopUpPoints { get; set; }

        /// <summary>
        /// 原优惠时长
        /// </summary>
        [SugarColumn(ColumnName = "OriginalDurations")]
        public long OriginalDurations { get; set; }

        /// <summary>
        /// 原优惠积分
        /// </summary>
        [SugarColumn(ColumnName = "OriginalPoints")]
        public long OriginalPoints { get; set; }

        /// <summary>
        /// 当前优惠时长
        /// </summary>
        [SugarColumn(ColumnName = "CurrentDurations")]
        public long CurrentDurations { get; set; }

        /// <summary>
        /// 当前优惠积分
        /// </summary>
        [SugarColumn(ColumnName = "CurrentPoints")]
        public long CurrentPoints { get; set; }

    }
}
