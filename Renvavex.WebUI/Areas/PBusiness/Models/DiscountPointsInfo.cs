using System.Web;

namespace Renvavex.WebUI.Areas.PBusiness.Models
{
    /// <summary>
    /// Holds one account's current points balance and discount duration. The numeric members are
    /// long and read 0 when not supplied.
    /// </summary>
    public class DiscountPointsInfo
    {
        public string Id { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// 当前持有优惠积分
        /// </summary>
        public long CurrentDiscountPoints { get; set; }

        /// <summary>
        /// 优惠时长（分钟）
        /// </summary>
        public long CurrentDiscountDurations { get; set; }

        /// <summary>
        /// 优惠时长单位
        /// </summary>
        public int DiscountPreTopUpMode { get; set; }
    }
}
