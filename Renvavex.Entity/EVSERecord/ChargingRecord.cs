using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.EVSERecord
{
    /// <summary>
    /// 充电记录
    /// </summary>
    [SugarTable("r_evsechargingrecord")]
    public class ChargingRecord : ModelContext
    {
        /// <summary>
        /// 充电记录
        /// </summary>
        [SugarColumn(ColumnName = "ChargingRecordID", IsPrimaryKey = true, IsIdentity = true)]
        public string chargingRecordID { get; set; }

        /// <summary>
        /// 充电设施编码，全局唯一
        /// </summary>
        [SugarColumn(ColumnName = "UniqueChargeBoxID")]
        public string uniqueChargeBoxID { get; set; }

        /// <summary>
        /// 充电设施编码，场站内唯一
        /// </summary>
        [SugarColumn(ColumnName = "LocalChargeBoxID")]
        public int localChargeBoxID { get; set; }

        /// <summary>
        /// 让位编号
        /// </summary>
        [SugarColumn(ColumnName = "SlotID")]
        public int slotID { get; set; }

        /// <summary>
        /// 充电站ID
        /// </summary>
        [SugarColumn(ColumnName = "ChargeStationID")]
        public string chargeStationID { get; set; }

        /// <summary>
        /// 充电设施品牌
        /// </summary>
        [SugarColumn(ColumnName = "ChargeBoxBrand")]
        public string chargeBoxBrand { get; set; }

        /// <summary>
        /// 充电设施功率
        /// </summary>
        [SugarColumn(ColumnName = "ChargeBoxCapability")]
        public double chargeBoxCapability { get; set; }

        /// <summary>
        /// 充电接口类型
        /// </summary>
        [SugarColumn(ColumnName = "ConnectorType")]
        public EVSEEnum.ConnectorType connectorType { get; set; }

        /// <summary>
        /// 充电桩分配车辆标识，EVCC模块信息
        /// </summary>
        [SugarColumn(ColumnName = "EVCCID")]
        public string evccID { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        [SugarColumn(ColumnName = "MembershipID")]
        public string membershipID { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        [SugarColumn(ColumnName = "MembershipType")]
        public EVSEEnum.MembershipType membershipType { get; set; }

        /// <summary>
        /// 会员号对应充电记录ID
        /// </summary>
        [SugarColumn(ColumnName = "MembershipRecordID")]
        public string membershipRecordID { get; set; }

        /// <summary>
        /// 会员检验结果，比如会员卡号，车牌号条形码二维码等充电用户认证码
        /// </summary>
        [SugarColumn(ColumnName = "Identifier")]
        public string identifier { get; set; }

        /// <summary>
        /// 会员检验结果类型
        /// </summary>
        [SugarColumn(ColumnName = "IdentifierType")]
        public IdentifierType identifierType { get; set; }

        /// <summary>
        /// 检验时间
        /// </summary>
        [SugarColumn(ColumnName = "IdentifierCheckInAt")]
        public string identifierCheckInAt { get; set; }

        /// <summary>
        /// 检验时机退出时间
        /// </summary>
        [SugarColumn(ColumnName = "IdentifierCheckOutAt")]
        public string identifierCheckOutAt { get; set; }

        /// <summary>
        /// 会员检验结果，比如会员卡号，车牌号条形码二维码等充电用户认证码
        /// </summary>
        [SugarColumn(ColumnName = "Identifier2")]
        public string identifier2 { get; set; }

        /// <summary>
        /// 会员检验结果类型
        /// </summary>
        [SugarColumn(ColumnName = "IdentifierType2")]
        public IdentifierType identifierType2 { get; set; }

        /// <summary>
        /// 检验时间
        /// </summary>
        [SugarColumn(ColumnName = "IdentifierCheckInAt2")]
        public string identifierCheckInAt2 { get; set; }

        /// <summary>
        /// 检验时机退出时间
        /// </summary>
        [SugarColumn(ColumnName = "IdentifierCheckOutAt2")]
        public string identifierCheckOutAt2 { get; set; }

        /// <summary>
        /// 车辆开始充电时间，实际开始充电时间以车辆互操作系统显式开始充电时间为准。若该类信号无法捕获，则以充电连接接口交互信号为准
        /// </summary>
        [SugarColumn(ColumnName = "ChargingStartAt")]
        public string chargingStartAt { get; set; }

        /// <summary>
        /// 车辆结束充电时间，实际结束充电时间以车辆互操作系统显式结束充电时间为准。若该类信号无法捕获，则以充电连接接口交互信号为准
        /// </summary>
        [SugarColumn(ColumnName = "ChargingEndAt")]
        public string chargingEndAt { get; set; }

        /// <summary>
        /// 充电量，单位KWH
        /// </summary>
        [SugarColumn(ColumnName = "ChargedKWH")]
        public double chargedKWH { get; set; }

        /// <summary>
        /// 充电开始时刻荷电状态，%
        /// </summary>
        [SugarColumn(ColumnName = "ChargingStartPercent")]
        public double chargingStartPercent { get; set; }

        /// <summary>
        /// 充电结束时刻荷电状态，%
        /// </summary>
        [SugarColumn(ColumnName = "ChargingEndPercent")]
        public double chargingEndPercent { get; set; }

        /// <summary>
        /// 充电开始时表电度数，单位KWH，小数点后保留2位
        /// </summary>
        [SugarColumn(ColumnName = "ChargingStartKWH")]
        public double chargingStartKWH { get; set; }

        /// <summary>
        /// 充电结束时表电度数，单位KWH，小数点后保留2位
        /// </summary>
        [SugarColumn(ColumnName = "ChargingEndKWH")]
        public double chargingEndKWH { get; set; }

        /// <summary>
        /// 本次充电使用的计价策略类型
        /// </summary>
        [SugarColumn(ColumnName = "RateType")]
        public EVSERecord.RateType rateType { get; set; }

        /// <summary>
        /// 本次充电使用的计价策略，充电单位价格
        /// </summary>
        [SugarColumn(ColumnName = "RateUnitPrice")]
        public double rateUnitPrice { get; set; }

        /// <summary>
        /// 本次充电使用的计价策略，充电统计费量(充电消耗电量或充电时间)
        /// </summary>
        [SugarColumn(ColumnName = "RateUnits")]
        public double rateUnits { get; set; }

        /// <summary>
        /// 本次充电使用的计价策略，占位单位价格
        /// </summary>
        [SugarColumn(ColumnName = "RateUnitPriceIdle")]
        public double rateUnitPriceIdle { get; set; }

        /// <summary>
        /// 本次充电使用的计价策略，占位统计费量(占位时间)
        /// </summary>
        [SugarColumn(ColumnName = "RateUnitsIdle")]
        public double rateUnitsIdle { get; set; }

        /// <summary>
        /// 本次充电请求金额
        /// </summary>
        [SugarColumn(ColumnName = "RequestAmount")]
        public double requestAmount { get; set; }

        /// <summary>
        /// 是否支付
        /// </summary>
        [SugarColumn(ColumnName = "Paid")]
        public bool paid { get; set; }

        /// <summary>
        /// 识别时图片：BASE64编码图片文件，并转换成字符串形式。此字段可选
        /// </summary>
        [SugarColumn(ColumnName = "Base64ImgCheckIn")]
        public string base64ImgCheckIn { get; set; }

        /// <summary>
        /// 退出时图片：BASE64编码图片文件，并转换成字符串形式。此字段可选
        /// </summary>
        [SugarColumn(ColumnName = "Base64ImgCheckOut")]
        public string base64ImgCheckOut { get; set; }

        /// <summary>
        /// 裁剪图片：BASE64编码图片文件，并转换成字符串形式。此字段可选
        /// </summary>
        [SugarColumn(ColumnName = "Base64ImgCrop")]
        public string base64ImgCrop { get; set; }

        /// <summary>
        /// 停车场停车记录ID
        /// </summary>
        [SugarColumn(ColumnName = "ParkingRecordID")]
        public string parkingRecordID { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        [SugarColumn(ColumnName = "PayType")]
        public PayType payType { get; set; }

        /// <summary>
        /// 支付方式名称
        /// </summary>
        [SugarColumn(ColumnName = "PayTypeStr")]
        public string payTypeStr { get; set; }
    }
}
