using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 券卡设定 (p_couponconfig)
    /// </summary>
    public partial class CouponConfigLogic : BaseLogic<CouponConfig>
    {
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
                map[item.CouponConfigID] = item;
            }
            return map;
        }
    }
}
