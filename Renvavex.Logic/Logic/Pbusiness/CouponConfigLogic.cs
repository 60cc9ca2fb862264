/*
 * Finds the activated coupon setting for a pay type, discount type and store, lists all settings
 * by CouponConfigID, and turns a list into a lookup keyed by that ID. The alias pins PayType to
 * the Generic enum for this file.
 */
using PayType = Renvavex.Generic.Enum.PayType;
using Renvavex.Entity.Pbusiness;
using Renvavex.Generic.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 券卡设定 (p_couponconfig)
    /// </summary>
    public class CouponConfigLogic : BaseLogic<CouponConfig>
    {
        /// <summary>
        /// 启用的该支付方式、优惠类型、商家的券卡设定, 没有则 null
        /// </summary>
        public CouponConfig GetByCondition(PayType payType, DiscountType discountType, string storeName)
        {
            // Both enums are cast to int before being compared with the stored columns. A null
            // storeName makes StoreName = NULL false in SQL, so nothing is found.
            return Query("Activated = 1 AND PayType = @payType AND DiscountType = @discountType AND StoreName = @storeName",
                new { payType = (int)payType, discountType = (int)discountType, storeName }).FirstOrDefault();
        }

        public List<CouponConfig> GetList()
        {
            return Query(null, null, "CouponConfigID");
        }

        /// <summary>
        /// 券卡列表转为 CouponConfigID -> 券卡
        /// </summary>
        public static Dictionary<int, CouponConfig> ListToDict(List<CouponConfig> list)
        {
            var map = new Dictionary<int, CouponConfig>();
            foreach (var item in list)
            {
                // The indexer overwrites, so a duplicate CouponConfigID keeps the last item
                // instead of throwing as Add would. An empty list gives an empty dictionary.
                map[item.CouponConfigID] = item;
            }
            return map;
        }
    }
}
