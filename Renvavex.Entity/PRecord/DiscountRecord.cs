using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 优惠消费记录
    /// 行情参数：满减券自动清空不记录确认按钮是在这个表里面插入记录
    /// </summary>
    [SugarTable("r_discountrecord")]
    public class DiscountRecord : ModelContext
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        [SugarColumn(ColumnName = "DiscountRecordID", IsPrimaryKey = true)]
        public string DiscountRecordID { get; set; }

        /// <summary>
        /// 停车记录编号
        /// </summary>
        [SugarColumn(ColumnName = "ParkingRecordID")]
        public string ParkingRecordID { get; set; }

        /// <summary>
        /// 优惠类型
        /// </summary>
        [SugarColumn(ColumnName = "DiscountID")]
        public int DiscountID { get; set; }

        /// <summary>
        /// 优惠名称
        /// </summary>
        [SugarColumn(ColumnName = "DiscountName")]
        public string DiscountName { get; set; }

        /// <summary>
        /// 优惠类型
        /// </summary>
        [SugarColumn(ColumnName = "DiscountType")]
        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// 优惠限制
        /// </summary>
        [SugarColumn(ColumnName = "DiscountLimitType")]
        public DiscountLimitType_ DiscountLimitType { get; set; }

        /// <summary>
        /// 优惠值
        /// </summary>
        [SugarColumn(ColumnName = "DiscountValue")]
        public double DiscountValue { get; set; }

        /// <summary>
        /// 抵扣等值费用
        /// </summary>
        [SugarColumn(ColumnName = "EquivalentDiscountFee")]
        public double EquivalentDiscountFee { get; set; }

        /// <summary>
        /// 最大优惠：所有费率的抵扣额小于该值
        /// </summary>
        [SugarColumn(ColumnName = "DiscountMaxValue")]
        public double DiscountMaxValue { get; set; }

        /// <summary>
        /// 优惠次数：单位为1
        /// </summary>
        [SugarColumn(ColumnName = "DiscountCount")]
        public int DiscountCount { get; set; }

        /// <summary>
        /// 优惠操作人
        /// </summary>
        [SugarColumn(ColumnName = "DiscountedBy")]
        public string DiscountedBy { get; set; }

        /// <summary>
        /// 优惠操作人员用户ID
        /// </summary>
        [SugarColumn(ColumnName = "DiscountedByID")]
        public string DiscountedByID { get; set; }

        /// <summary>
        /// 优惠操作时间
        /// </summary>
        [SugarColumn(ColumnName = "DiscountedAt")]
        public DateTime DiscountedAt { get; set; }

        /// <summary>
        /// 优惠备注
        /// </summary>
        [SugarColumn(ColumnName = "Comment")]
        public string Comment { get; set; }

    }
}
