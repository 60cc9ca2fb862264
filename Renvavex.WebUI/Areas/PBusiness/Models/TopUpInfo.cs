/*
 * Holds one top-up: a user's Id and real name, with the discount points and discount minutes to
 * add, both as long.
 */
using System.Web;

namespace Renvavex.WebUI.Areas.PBusiness.Models
{
    public class TopUpInfo
    {
        public string Id { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// 充值优惠积分
        /// </summary>
        public long topUpDiscountPoints { get; set; }

        /// <summary>
        /// 充值优惠时长（分钟）
        /// </summary>
        public long topUpDiscountDurations { get; set; }
    }
}
