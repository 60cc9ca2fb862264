using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 优惠券消费记录
    /// </summary>
    [SugarTable("r_coupondiscountrecord")]
    public class CouponDiscountRecord : ModelContext
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        [SugarColumn(ColumnName = "CouponID", IsPrimaryKey = true,IsIdentity = true)]
        public string CouponID { get; set; }
        /// <summary>
        /// 优惠券编码
        /// </summary>
        [SugarColumn(ColumnName = "Identifier")]
        public string Identifier { get; set; }

        /// <summary>
        /// 停车记录编号
        /// </summary>
        [SugarColumn(ColumnName = "ParkingRecordID")]
        public string ParkingRecordID { get; set; }

        /// <summary>
        /// 销售小票编号
        /// </summary>
        [SugarColumn(ColumnName = "PrintUUID")]
        public string PrintUUID { get; set; }

        /// <summary>
        /// 优惠类型
        /// </summary>
        [SugarColumn(ColumnName = "DiscountType")]
        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// 优惠商家名称
        /// </summary>
        [SugarColumn(ColumnName = "StoreName")]
        public string StoreName { get; set; }

        /// <summary>
        /// 出场缴费方式
        /// </summary>
        [SugarColumn(ColumnName = "PayType")]
        public PayType PayType { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        [SugarColumn(ColumnName = "DiscountedAt")]
        public DateTime DiscountedAt { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [SugarColumn(ColumnName = "DiscountedBy")]
        public string DiscountedBy { get; set; }

        /// <summary>
        /// 使用数量【单位为1】
        /// </summary>
        [SugarColumn(ColumnName = "DiscountCount")]
        public int DiscountCount { get; set; }

        /// <summary>
        /// 实际优惠金额
        /// </summary>
        [SugarColumn(ColumnName = "DiscountValue")]
        public double DiscountValue { get; set; }

        /// <summary>
        /// 抵扣费用【记录入该条优惠券实际抵扣的金额】
        /// </summary>
        [SugarColumn(ColumnName = "EquivalentDiscountFee")]
        public double EquivalentDiscountFee { get; set; }
        /// <summary>
        /// 0，优惠券，1，优惠卷状态调整
        /// </summary>
        [SugarColumn(ColumnName = "BusinessType")]
        public int BusinessType { get; set; }
    }

}
