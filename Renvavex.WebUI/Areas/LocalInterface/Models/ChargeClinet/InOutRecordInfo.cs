namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// One entry/exit record. Times are strings, so ordering or duration needs parsing first.
    /// Amounts are nullable doubles with no stated unit, whereas SelfHelpCalculateChargeInfo keeps
    /// amounts as int fen, so values moved between the two need converting. SharedLogo, FreeLogo
    /// and State are plain ints: if never set they read 0, which for State is neither documented
    /// value (1 exit, 2 entry).
    /// </summary>
    public class InOutRecordInfo
    {
        /// <summary>
        /// Id is a string and may be null; the numeric entry and exit sequence numbers are kept
        /// separately in InNum and OutNum.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 入场时间
        /// </summary>
        public string InTime { get; set; }
        /// <summary>
        /// 入场车牌
        /// </summary>
        public string InPlate { get; set; }
        /// <summary>
        /// 入场车流水号
        /// </summary>
        public int? InNum { get; set; }
        /// <summary>
        /// 入场车牌矫正结果
        /// </summary>
        public string InPorrectionPlate { get; set; }
        /// <summary>
        /// 入场设备编号
        /// </summary>
        public string InLogoNo { get; set; }
        /// <summary>
        /// 入场车牌图片
        /// </summary>
        public string InPlateImg { get; set; }
        /// <summary>
        /// 入场车辆图片
        /// </summary>
        public string InCarImg { get; set; }
        /// <summary>
        /// 车辆类型
        /// </summary>
        public int? CarType { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        public string Area { get; set; }
        /// <summary>
        /// 是否已收费
        /// </summary>
        public int? IsCharge { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 出场时间
        /// </summary>
        public string OutTime { get; set; }
        /// <summary>
        /// 出场车牌
        /// </summary>
        public string OutPlate { get; set; }
        /// <summary>
        /// 出场车流水号
        /// </summary>
        public int? OutNum { get; set; }
        /// <summary>
        /// 出场车牌图片
        /// </summary>
        public string OutPlateImg { get; set; }
        /// <summary>
        /// 出场车辆图片
        /// </summary>
        public string OutCarImg { get; set; }

        /// <summary>
        /// 会员Id
        /// </summary>
        public string MembersId { get; set; }
        /// <summary>
        /// 车辆业务类型
        /// </summary>
        public int? BusinessType { get; set; }
        /// <summary>
        /// 应收金额
        /// </summary>
        public double? Payment { get; set; }
        /// <summary>
        /// 现金支付金额
        /// </summary>
        public double? CashCost { get; set; }
        /// <summary>
        /// 免费金额
        /// </summary>
        public double? FreeCost { get; set; }
        /// <summary>
        /// 手机扫码支付金额
        /// </summary>
        public double? MobileCost { get; set; }
        /// <summary>
        /// 电子支付金额
        /// </summary>
        public double? ElectronicCost { get; set; }
        /// <summary>
        /// 临时卡支付金额
        /// </summary>
        public double? TemporaryCost { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string PayTime { get; set; }
        /// <summary>
        /// 实际收款时间
        /// </summary>
        public string ChargingTime { get; set; }
        /// <summary>
        /// 是否优免时长“0”为否，“1”为是
        /// </summary>
        public int SharedLogo { get; set; }
        /// <summary>
        /// 是否优免金额“0”为否，“1”为是
        /// </summary>
        public int FreeLogo { get; set; }
        /// <summary>
        /// 车辆状态，“1”为出场，“2”为入场
        /// </summary>
        public int State { get; set; }
    }
}
