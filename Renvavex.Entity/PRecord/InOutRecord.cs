using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 出入记录表
    /// </summary>
    [SugarTable("r_inoutrecord")]
    public class InOutRecord: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "PId", IsPrimaryKey = true, IsIdentity = true)]
        public int PId { get; set; }
        /// <summary>
        /// 车辆记录ID
        /// </summary>
        [SugarColumn(ColumnName = "Id")]
        public string Id { get; set; }
        /// <summary>
        /// 入场设备唯一标识
        /// </summary>
        [SugarColumn(ColumnName = "IId")]
        public string IId { get; set; }
        /// <summary>
        /// 入场时间
        /// </summary>
        [SugarColumn(ColumnName = "InTime")]
        public DateTime? InTime { get; set; }
        /// <summary>
        /// 入场车牌号
        /// </summary>
        [SugarColumn(ColumnName = "InPlate")]
        public string InPlate { get; set; }
        /// <summary>
        /// 入场车牌确信度
        /// </summary>
        [SugarColumn(ColumnName = "InNum")]
        public int? InNum { get; set; }
        /// <summary>
        /// 修正后的入场车牌号
        /// </summary>
        [SugarColumn(ColumnName = "InPorrectionPlate")]
        public string InPorrectionPlate { get; set; }
        /// <summary>
        /// 确认状态
        /// </summary>
        [SugarColumn(ColumnName = "ConfirmState")]
        public int? ConfirmState { get; set; }
        /// <summary>
        /// 修正人ID
        /// </summary>
        [SugarColumn(ColumnName = "CorrectionID")]
        public string CorrectionID { get; set; }
        /// <summary>
        /// 修正时间
        /// </summary>
        [SugarColumn(ColumnName = "CorrectionTime")]
        public DateTime? CorrectionTime { get; set; }
        /// <summary>
        /// 入口标记号
        /// </summary>
        [SugarColumn(ColumnName = "InLogoNo")]
        public string InLogoNo { get; set; }
        /// <summary>
        /// 入场车牌图片
        /// </summary>
        [SugarColumn(ColumnName = "InPlateImg")]
        public string InPlateImg { get; set; }
        /// <summary>
        /// 入场车辆图片
        /// </summary>
        [SugarColumn(ColumnName = "InCarImg")]
        public string InCarImg { get; set; }
        /// <summary>
        /// 车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "CarType")]
        public int? CarType { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        [SugarColumn(ColumnName = "Area")]
        public string Area { get; set; }
        /// <summary>
        /// 入场开闸方式
        /// </summary>
        [SugarColumn(ColumnName = "InOpen")]
        public int? InOpen { get; set; }
        /// <summary>
        /// 是否支付完成
        /// </summary>
        [SugarColumn(ColumnName = "IsCharge")]
        public int? IsCharge { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        [SugarColumn(ColumnName = "ChargingTime")]
        public DateTime? ChargingTime { get; set; }
        /// <summary>
        /// 停车场ID
        /// </summary>
        [SugarColumn(ColumnName = "OrgId")]
        public string OrgId { get; set; }
        /// <summary>
        /// 是否新车
        /// </summary>
        [SugarColumn(ColumnName = "IsNew")]
        public int? IsNew { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }
        /// <summary>
        /// 入场备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
        /// <summary>
        /// 出场备注
        /// </summary>
        [SugarColumn(ColumnName = "ORemark")]
        public string ORemark { get; set; }       
        /// <summary>
        /// 记录类型
        /// </summary>
        [SugarColumn(ColumnName = "LogType")]
        public int? LogType { get; set; }
        /// <summary>
        /// TIC模块上传状态
        /// </summary>
        [SugarColumn(ColumnName = "ISUpload")]
        public int? ISUpload { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [SugarColumn(ColumnName = "CreateId")]
        public string CreateId { get; set; }
        /// <summary>
        /// 数据中心上传状态
        /// </summary>
        [SugarColumn(ColumnName = "TrafficUpload")]
        public int? TrafficUpload { get; set; }
        /// <summary>
        /// 车位信息
        /// </summary>
        [SugarColumn(ColumnName = "ParkingSpace")]
        public string ParkingSpace { get; set; }
        /// <summary>
        /// 出场车位信息
        /// </summary>
        [SugarColumn(ColumnName = "ParkingOutSpace")]
        public string ParkingOutSpace { get; set; }
        /// <summary>
        /// 免费标记
        /// </summary>
        [SugarColumn(ColumnName = "FreeLogo")]
        public int? FreeLogo { get; set; }
        /// <summary>
        /// 场位共享标记0-4
        /// </summary>
        [SugarColumn(ColumnName = "SharedLogo")]
        public int? SharedLogo { get; set; }
        /// <summary>
        /// 出场设备ID
        /// </summary>
        [SugarColumn(ColumnName = "OId")]
        public string OId { get; set; }
        /// <summary>
        /// 出场时间
        /// </summary>
        [SugarColumn(ColumnName = "OutTime")]
        public DateTime? OutTime { get; set; }
        /// <summary>
        /// 出场车牌
        /// </summary>
        [SugarColumn(ColumnName = "OutPlate")]
        public string OutPlate { get; set; }
        /// <summary>
        /// 出场车牌确认度
        /// </summary>
        [SugarColumn(ColumnName = "OutNum")]
        public int? OutNum { get; set; }
        /// <summary>
        /// 出场修正车牌
        /// </summary>
        [SugarColumn(ColumnName = "OutPorrectionPlate")]
        public string OutPorrectionPlate { get; set; }
        /// <summary>
        /// 出口标记号
        /// </summary>
        [SugarColumn(ColumnName = "OutLogoNo")]
        public string OutLogoNo { get; set; }
        /// <summary>
        /// 出场车牌图片
        /// </summary>
        [SugarColumn(ColumnName = "OutPlateImg")]
        public string OutPlateImg { get; set; }
        /// <summary>
        /// 出场车辆图片
        /// </summary>
        [SugarColumn(ColumnName = "OutCarImg")]
        public string OutCarImg { get; set; }
        /// <summary>
        /// 进出场车辆相似度
        /// </summary>
        [SugarColumn(ColumnName = "InOutSimilar")]
        public double? InOutSimilar { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        [SugarColumn(ColumnName = "MembersId")]
        public string MembersId { get; set; }
        /// <summary>
        /// 出场开闸方式
        /// </summary>
        [SugarColumn(ColumnName = "OutOpen")]
        public int? OutOpen { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        [SugarColumn(ColumnName = "BusinessType")]
        public int? BusinessType { get; set; }
        /// <summary>
        /// 操作员ID
        /// </summary>
        [SugarColumn(ColumnName = "OperateId")]
        public string OperateId { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        [SugarColumn(ColumnName = "OperateTime")]
        public DateTime? OperateTime { get; set; }
        /// <summary>
        /// 应收费用
        /// </summary>
        [SugarColumn(ColumnName = "Payment")]
        public double? Payment { get; set; }
        /// <summary>
        /// 实际收费
        /// </summary>
        [SugarColumn(ColumnName = "Actual")]
        public double? Actual { get; set; }
        /// <summary>
        /// 现金费用
        /// </summary>
        [SugarColumn(ColumnName = "CashCost")]
        public double? CashCost { get; set; }
        /// <summary>
        /// 免费金额
        /// </summary>
        [SugarColumn(ColumnName = "FreeCost")]
        public double? FreeCost { get; set; }
        /// <summary>
        /// 移动支付
        /// </summary>
        [SugarColumn(ColumnName = "MobileCost")]
        public double? MobileCost { get; set; }
        /// <summary>
        /// 电子钱包
        /// </summary>
        [SugarColumn(ColumnName = "ElectronicCost")]
        public double? ElectronicCost { get; set; }
        /// <summary>
        /// 临时缴费
        /// </summary>
        [SugarColumn(ColumnName = "TemporaryCost")]
        public double? TemporaryCost { get; set; }
        /// <summary>
        /// 其他缴费
        /// </summary>
        [SugarColumn(ColumnName = "OtherCost")]
        public double? OtherCost { get; set; }
        /// <summary>
        /// 电子钱包时长
        /// </summary>
        [SugarColumn(ColumnName = "ElectronicHours")]
        public int? ElectronicHours { get; set; }
        /// <summary>
        /// 微信支付宝时间
        /// </summary>
        [SugarColumn(ColumnName = "PayTimes")]
        public DateTime? PayTimes { get; set; }
        /// <summary>
        /// 无牌车编号
        /// </summary>
        [SugarColumn(ColumnName = "CardlessId")]
        public string CardlessId { get; set; }
        /// <summary>
        /// 支付宝微信支付标记
        /// </summary>
        [SugarColumn(ColumnName = "DisableSitePay")]
        public int? DisableSitePay { get; set; }
        /// <summary>
        /// IRent状态
        /// </summary>
        [SugarColumn(ColumnName = "ElvaRaStatus")]
        public Generic.Enum.AppStatus ElvaRaStatus { get; set; }
        /// <summary>
        /// PklotApp状态
        /// </summary>
        [SugarColumn(ColumnName = "PklotAppStatus")]
        public Generic.Enum.AppStatus PklotAppStatus { get; set; }
        /// <summary>
        /// Gardatia状态
        /// </summary>
        [SugarColumn(ColumnName = "GardatiaStatus")]
        public Generic.Enum.AppStatus GardatiaStatus { get; set; }

        #region 扩展属性

        /// <summary>
        /// 入场通道名称
        /// </summary>
        [SugarColumn(IsIgnore =true)]
        public string InChannelName { get; set; }
        /// <summary>
        /// 出场通道名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string OutChannelName { get; set; }
        /// <summary>
        /// 业务类型名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string BusinessName { get; set; }
        /// <summary>
        /// 入场开闸方式
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string InOpenName { get; set; }
        /// <summary>
        /// 出场开闸方式
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string OutOpenName { get; set; }

        #endregion

        /// <summary>
        /// Declared with new rather than override, so only calls made through an InOutRecord-typed
        /// reference reach this method. A call through a ModelContext-typed reference to the same
        /// object goes to the base member instead.
        /// </summary>
        public new InOutRecord Clone()
        {
            // MemberwiseClone makes a shallow copy of every field, including the IsIgnore display
            // properties such as InChannelName and any fields inherited from ModelContext. Every
            // property declared here is a string, a nullable value type or an enum, so changing a
            // property on the copy leaves the original alone. For example, setting copy.Payment to
            // 5.0 does not change original.Payment. Strings are shared between the two objects,
            // but they cannot be changed in place, so this is harmless. A mutable reference-type
            // property added later would be shared, and a change through either object would show
            // in both. The copy keeps the same PId and Id as the original. Saving it by primary
            // key therefore targets the original's row rather than adding a new one.
            return (InOutRecord)this.MemberwiseClone();
        }
    }
}
