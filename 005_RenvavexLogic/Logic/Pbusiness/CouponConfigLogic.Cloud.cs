using Renvavex.Entity.Pbusiness;
using Renvavex.Generic.Enum;
using PayType = Renvavex.Generic.Enum.PayType;
using System.Linq;

namespace Renvavex.Logic.Pbusiness
{
    public partial class CouponConfigLogic : BaseLogic<CouponConfig>
    {
        /// <summary>
        /// 启用的该支付方式、优惠类型、商家的券卡设定, 没有则 null
        /// </summary>
        public CouponConfig GetByCondition(PayType payType, DiscountType discountType, string storeName)
        {
            return Query("Activated = 1 AND PayType = @payType AND DiscountType = @discountType AND StoreName = @storeName",
                new { payType = (int)payType, discountType = (int)discountType, storeName }).FirstOrDefault();
        }
    }
}
