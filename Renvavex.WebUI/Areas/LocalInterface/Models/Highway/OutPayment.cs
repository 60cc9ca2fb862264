namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// passwordFree is false when missing, which matches the documented default of off.
    /// </summary>
    public class OutPayment
    {

        /// <summary>
        /// 停車場ID
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 车辆出场后是否请求异业免密支付模式： false:未设置免密支付方式或异常（默认）;  true:开启(待支付推送小程序); 
        /// </summary>
        public bool passwordFree { get; set; }

        /// <summary>
        /// 免密支付方式Id，描述
        /// </summary>
        public string description { get; set; }
    }
}
