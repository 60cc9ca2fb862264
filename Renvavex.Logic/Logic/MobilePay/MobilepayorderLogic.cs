/*
 * Reads and updates mobile payment orders. Orders can be looked up by either identifier or by
 * exact status, and the Taipei Pay orders still waiting for a result are listed for polling.
 */
using Renvavex.Entity.MobilePay;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.MobilePay
{
    /// <summary>
    /// 移动支付订单 (m_mobilepayorder)
    /// </summary>
    public class MobilepayorderLogic : BaseLogic<Mobilepayorder>
    {
        /// <summary>
        /// 按支付订单号或平台交易号 (台北 Pay 的 TransNO, 存于 PlatformNum) 取订单, 无则 null
        /// </summary>
        public Mobilepayorder GetPayOrderRecord(string payOrderNum)
        {
            // One value is matched against both columns. When several rows match, no order is
            // given, so which one comes first is not fixed.
            return Query("PayOrderNum = @payOrderNum OR PlatformNum = @payOrderNum", new { payOrderNum }).FirstOrDefault();
        }

        /// <summary>
        /// 按支付订单号与支付/订单状态取订单, 无则 null
        /// </summary>
        public Mobilepayorder GetPayOrderRecord(string payOrderNum, int payStatue, int orderStatue)
        {
            return Query("PayOrderNum = @payOrderNum AND PayStatue = @payStatue AND OrderStatue = @orderStatue", new { payOrderNum, payStatue, orderStatue }).FirstOrDefault();
        }

        /// <summary>
        /// Passes straight to the base Update, so whatever columns it writes apply here too.
        /// </summary>
        public int UpdateMobilePayOrder(Mobilepayorder order)
        {
            return Update(order);
        }

        /// <summary>
        /// 待查询支付结果的台北 Pay 订单: 未支付且仍在支付有效期内
        /// </summary>
        public List<Mobilepayorder> GetSearcherOrderPayResult()
        {
            // NOW() is the database clock, so an order drops out once PayValidTime passes on the
            // server. Oldest orders come first.
            return Query("PayType = @payType AND PayStatue = @payStatue AND OrderStatue = @orderStatue AND PayValidTime >= NOW()",
                new { payType = (int)PayType.Twpay, payStatue = (int)PayStatue.NotPayment, orderStatue = (int)OrderStatue.NotPayment }, "CreateTime");
        }
    }
}
