/*
 * Loads pay types ordered by Pid and indexes them by Pid for lookup.
 */
using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 支付方式 (y_paytype)
    /// </summary>
    public class PayTypeLogic : BaseLogic<PayType>
    {
        public List<PayType> GetList()
        {
            return Query(null, null, "Pid");
        }

        /// <summary>
        /// 支付方式列表转为 Pid -> 支付方式
        /// </summary>
        public static Dictionary<int, PayType> ListToDict(List<PayType> list)
        {
            var map = new Dictionary<int, PayType>();
            foreach (var item in list)
            {
                // Indexer assignment, unlike Add, does not throw on a repeated Pid; the last item
                // with that Pid wins.
                map[item.Pid] = item;
            }
            return map;
        }
    }
}
