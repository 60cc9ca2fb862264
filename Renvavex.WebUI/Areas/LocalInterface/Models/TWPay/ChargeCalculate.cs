using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    // Response Body
    public class ChargeCalculate
    {
        // 入場時間
        public string inTime { get; set; }
        // 記錄ID
        public string recordId { get; set; }
        // 計算時間
        public string calculateTime { get; set; }
        // 總金额
        public double? amount { get; set; }
        // 折扣金额
        public double? discount { get; set; }
        // 已繳金额
        public double? paid { get; set; }
        // 應繳金额
        public double? payable { get; set; }
        // 服務時間 (合理停車麻)
        public int? serviceDuration { get; set; }
        // 設施使用時間 (停車麻)
        public int? facilityDuration { get; set; }
        // 車牌號碼
        public string plateNo { get; set; }
    }
}
