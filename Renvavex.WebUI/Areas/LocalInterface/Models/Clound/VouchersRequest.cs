/*
 * Coupon request with plate, record, coupon type, money and time, plus a coupon id and a store
 * name, all as strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    /// <summary>
    /// 优惠券请求参数
    /// </summary>
    public class VouchersRequest
    {
        //车牌
        public string plateNo { get; set; }
        //记录编号
        public string recordId { get; set; }
        //优惠券类型
        public string couponType { get; set; }
        //优惠券金额
        public string couponMoney { get; set; }
        //优惠券时间
        public string couponTime { get; set; }

        /// <summary>
        /// Both of these default to null when a caller leaves them out.
        /// </summary>
        public string couponId { get; set; }

        public string storeName { get; set; }
    }
}
