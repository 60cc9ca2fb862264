using SqlSugar;
using Renvavex.Generic.Enum;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 优惠券配置表
    /// </summary>
    [SugarTable("p_couponconfig")]
    public class CouponConfig : ModelContext
    {
        /// <summary>
        /// 表主鍵
        /// </summary>
        [SugarColumn(ColumnName = "CouponConfigID", IsPrimaryKey = true, IsIdentity = true)]
        public int CouponConfigID { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>
        [SugarColumn(ColumnName = "CouponConfigName")]
        public string CouponConfigName { get; set; }

        /// <summary>
        /// 支付方式(0:现金; 1:微信; 2:支付宝)
        /// </summary>
        [SugarColumn(ColumnName = "PayType")]
        public int PayType { get; set; }

        /// <summary>
        /// 优惠类型(1:折扣		2:小时)
        /// </summary>
        [SugarColumn(ColumnName = "DiscountType")]
        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// 商户ID
        /// </summary>
        [SugarColumn(ColumnName = "StoreName")]
        public string StoreName { get; set; }

        /// <summary>
        /// 个人提交次数限制
        /// </summary>
        [SugarColumn(ColumnName = "SelfSubmitTimesLimit")]
        public int SelfSubmitTimesLimit { get; set; }

        /// <summary>
        /// 关联优惠总提交次数限制
        /// </summary>
        [SugarColumn(ColumnName = "RelatedTotalSubmitTimesLimit")]
        public int RelatedTotalSubmitTimesLimit { get; set; }

        /// <summary>
        /// 关联优惠券ID集合
        /// </summary>
        [SugarColumn(ColumnName = "RelatedCouponConfigIDs")]
        public string RelatedCouponConfigIDs { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        [SugarColumn(ColumnName = "Activated")]
        public int Activated { get; set; }

        /// <summary>
        /// 关联优惠券名称(辅助类)
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string RelatedCouponConfigNames { get; set; }
    }
}
