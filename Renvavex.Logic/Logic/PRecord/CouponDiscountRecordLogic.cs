/*
 * Looks up coupon discount records by parking record, optionally narrowed to one store, payment
 * type and discount type.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 优惠券消费记录 (r_coupondiscountrecord)
    /// </summary>
    public class CouponDiscountRecordLogic : BaseLogic<CouponDiscountRecord>
    {
        /// <summary>
        /// 记录在同一商家以同一支付方式和优惠类型的折抵
        /// </summary>
        public List<CouponDiscountRecord> GetAllCouponDiscountRecordByParkingRecordIDAndCondition(string recordId, PayType payType, DiscountType discountType, string storeName)
        {
            // The enums are passed as their integer values, and all four conditions must match
            // exactly.
            return Query("ParkingRecordID = @recordId AND PayType = @payType AND DiscountType = @discountType AND StoreName = @storeName",
                new { recordId, payType = (int)payType, discountType = (int)discountType, storeName });
        }

        /// <summary>
        /// Returns every discount record of the parking record, whatever its store or type.
        /// </summary>
        public List<CouponDiscountRecord> GetAllDiscountRecordByParkingRecordID(string recordId)
        {
            return Query("ParkingRecordID = @recordId", new { recordId });
        }
    }
}
