namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 卡纸
    /// </summary>
    public class SelfHelpCalculateChargeInfo
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 入场时间
        /// </summary>
        public string InTime { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        public string InPlate { get; set; }

        /// <summary>
        /// 车辆图片
        /// </summary>
        public string InPlateImg { get; set; }

        /// <summary>
        /// 是否收过费0-未收费，1-已收费
        /// </summary>
        public int? IsCharge { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public string MembersId { get; set; }

        /// <summary>
        /// 总费用（分）
        /// </summary>
        public int? PayTotal { get; set; }

        /// <summary>
        /// 金额（分）
        /// </summary>
        public int? Payment { get; set; }

        /// <summary>
        /// 现金支付
        /// </summary>
        public int? CashCost { get; set; }

        /// <summary>
        /// 免费金额
        /// </summary>
        public int? FreeCost { get; set; }

        /// <summary>
        /// 手机支付
        /// </summary>
        public int? MobileCost { get; set; }

        /// <summary>
        /// 银行支付
        /// </summary>
        public int? ElectronicCost { get; set; }

        /// <summary>
        /// 优免
        /// </summary>
        public int? DisCount { get; set; }

        /// <summary>
        /// 优免小时
        /// </summary>
        public int? DisHoures { get; set; }

        /// <summary>
        /// 优免次数
        /// </summary>
        public int? DisTimes { get; set; }

        /// <summary>
        /// 优免id
        /// </summary>
        public int DisNO { get; set; }

        /// <summary>
        /// 错误优免id
        /// </summary>
        public string ErrorDisId { get; set; }

        /// <summary>
        /// 错误优免次数
        /// </summary>
        public string ErrorDisNum { get; set; }

        /// <summary>
        /// 临时支付
        /// </summary>
        public int? TemporaryCost { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public string PayTime { get; set; }

        /// <summary>
        /// 收费时间
        /// </summary>
        public string ChargingTime { get; set; }

        /// <summary>
        /// 是否共享
        /// </summary>
        public string SharedLogo { get; set; }

        /// <summary>
        /// 是否免费
        /// </summary>
        public string FreeLogo { get; set; }
    }
}
