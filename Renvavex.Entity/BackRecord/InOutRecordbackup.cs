using SqlSugar;
using System;

namespace Renvavex.Entity.BackRecord
{
    /// <summary>
    /// 定义出入口历史记录
    /// </summary>
    [SugarTable("r_inoutrecordbackup")]
    public class InOutRecordbackup : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "PId", IsPrimaryKey = true,IsIdentity =true)]
        public int PId { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id")]
        public string Id { get; set; }
        /// <summary>
        /// 场内编号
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
        /// 入场刷卡次数
        /// </summary>
        [SugarColumn(ColumnName = "InNum")]
        public int? InNum { get; set; }

        /// <summary>
        /// 入场修正车牌号
        /// </summary>
        [SugarColumn(ColumnName = "InPorrectionPlate")]
        public string InPorrectionPlate { get; set; }

        /// <summary>
        /// 入场确认状态
        /// </summary>
        [SugarColumn(ColumnName = "ConfirmState")]
        public int? ConfirmState { get; set; }

        /// <summary>
        /// 入场修正人
        /// </summary>
        [SugarColumn(ColumnName = "CorrectionID")]
        public string CorrectionID { get; set; }

        /// <summary>
        /// 入场修正时间
        /// </summary>
        [SugarColumn(ColumnName = "CorrectionTime")]
        public DateTime? CorrectionTime { get; set; }

        /// <summary>
        /// 入场卡编号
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
        /// 入口闸机打开方式
        /// </summary>
        [SugarColumn(ColumnName = "InOpen")]
        public int? InOpen { get; set; }

        /// <summary>
        /// 入场计费情况
        /// </summary>
        [SugarColumn(ColumnName = "IsCharge")]
        public int? IsCharge { get; set; }

        /// <summary>
        /// 入场计算费用时间
        /// </summary>
        [SugarColumn(ColumnName = "ChargingTime")]
        public DateTime? ChargingTime { get; set; }

        /// <summary>
        /// 车场编号
        /// </summary>
        [SugarColumn(ColumnName = "OrgId")]
        public string OrgId { get; set; }

        /// <summary>
        /// 是否有新车牌
        /// </summary>
        [SugarColumn(ColumnName = "IsNew")]
        public int? IsNew { get; set; }

        /// <summary>
        /// 出入口状态（0-入口,1-出口,2-停车中,3-已出，-1-手动出口，-2-余位修正）
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }

         /// <summary>
        /// 备注信息
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 出口备注
        /// </summary>
        [SugarColumn(ColumnName = "ORemark")]
        public string ORemark { get; set; }

        /// <summary>
        /// 一进一出状态
        /// （1-入口，2-出口）
        /// </summary>
        [SugarColumn(ColumnName = "LogType")]
        public int? LogType { get; set; }


        /// <summary>
        /// 是否上传（1-上传，0-未上传）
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
        /// 流量统计（1-车辆数据，2-人员数据）
        /// </summary>
        [SugarColumn(ColumnName = "TrafficUpload")]
        public int? TrafficUpload { get; set; }

        /// <summary>
        /// 余位（区域编号详细，|分割）
        /// </summary>
        [SugarColumn(ColumnName = "ParkingSpace")]
        public string ParkingSpace { get; set; }

        /// <summary>
        /// 出场余位
        /// </summary>
        [SugarColumn(ColumnName = "ParkingOutSpace")]
        public string ParkingOutSpace { get; set; }

        /// <summary>
        /// 减免状态（0-未减免，1-已减免，2-已抵扣）
        /// </summary>
        [SugarColumn(ColumnName = "FreeLogo")]
        public int? FreeLogo { get; set; }

        /// <summary>
        /// 相同车辆一进一出次数
        /// </summary>
        [SugarColumn(ColumnName = "SharedLogo")]
        public int? SharedLogo { get; set; }



        /// <summary>
        /// 出场编号
        /// </summary>
        [SugarColumn(ColumnName = "OId")]
        public string OId { get; set; }

        /// <summary>
        /// 出场时间
        /// </summary>
        [SugarColumn(ColumnName = "OutTime")]
        public DateTime? OutTime { get; set; }

        /// <summary>
        /// 出场车牌号
        /// </summary>
        [SugarColumn(ColumnName = "OutPlate")]
        public string OutPlate { get; set; }

        /// <summary>
        /// 出场刷卡次数
        /// </summary>
        [SugarColumn(ColumnName = "OutNum")]
        public int? OutNum { get; set; }

        /// <summary>
        /// 出场修正车牌号
        /// </summary>
        [SugarColumn(ColumnName = "OutPorrectionPlate")]
        public string OutPorrectionPlate { get; set; }

        /// <summary>
        /// 出场卡编号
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
        /// 进出车牌相似度
        /// </summary>
        [SugarColumn(ColumnName = "InOutSimilar")]
        public double? InOutSimilar { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        [SugarColumn(ColumnName = "MembersId")]
        public string MembersId { get; set; }

        /// <summary>
        /// 出口闸机打开方式
        /// </summary>
        [SugarColumn(ColumnName = "OutOpen")]
        public int? OutOpen { get; set; }

        /// <summary>
        /// 费用计费方式
        /// </summary>
        [SugarColumn(ColumnName = "BusinessType")]
        public int? BusinessType { get; set; }

        /// <summary>
        /// 线下操作员
        /// </summary>
        [SugarColumn(ColumnName = "OperateId")]
        public string OperateId { get; set; }

        /// <summary>
        /// 线下操作时间
        /// </summary>
        [SugarColumn(ColumnName = "OperateTime")]
        public DateTime? OperateTime { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        [SugarColumn(ColumnName = "Payment")]
        public double? Payment { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        [SugarColumn(ColumnName = "Actual")]
        public double? Actual { get; set; }

        /// <summary>
        /// 现金支付
        /// </summary>
        [SugarColumn(ColumnName = "CashCost")]
        public double? CashCost { get; set; }

        /// <summary>
        /// 会员卡扣费
        /// </summary>
        [SugarColumn(ColumnName = "FreeCost")]
        public double? FreeCost { get; set; }

        /// <summary>
        /// 线上支付
        /// </summary>
        [SugarColumn(ColumnName = "MobileCost")]
        public double? MobileCost { get; set; }

        /// <summary>
        /// 电子支付
        /// </summary>
        [SugarColumn(ColumnName = "ElectronicCost")]
        public double? ElectronicCost { get; set; }

        /// <summary>
        /// Part of the split of payment by channel, with CashCost, FreeCost, MobileCost,
        /// ElectronicCost and OtherCost. Like the rest of that group it is nullable, so a row can
        /// hold null here rather than 0. Any code that adds these columns up, or compares them with
        /// Payment or Actual, has to treat null as no amount. Otherwise the whole total comes out
        /// null.
        /// </summary>
        [SugarColumn(ColumnName = "TemporaryCost")]
        public double? TemporaryCost { get; set; }

        /// <summary>
        /// 其他支付
        /// </summary>
        [SugarColumn(ColumnName = "OtherCost")]
        public double? OtherCost { get; set; }

        /// <summary>
        /// Unlike the cost columns around it, this is an integer. A fractional value must be
        /// rounded or cut by the caller before it is assigned, because the property cannot hold it.
        /// Null means no value was recorded, which is not the same as 0.
        /// </summary>
        [SugarColumn(ColumnName = "ElectronicHours")]
        public int? ElectronicHours { get; set; }

        /// <summary>
        /// 核销订单
        /// </summary>
        [SugarColumn(ColumnName = "CardlessId")]
        public string CardlessId { get; set; }
        
        /// <summary>
        /// 支付时间
        /// </summary>
        [SugarColumn(ColumnName = "PayTimes")]
        public DateTime? PayTimes { get; set; }
        /// <summary>
        /// 入场出入口名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string InChannelName { get; set; }
        /// <summary>
        /// 出场出入口名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string OutChannelName { get; set; }
        /// <summary>
        /// 费用方式名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string BusinessName { get; set; }
        /// <summary>
        /// 入场闸机打开方式
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string InOpenName { get; set; }
        /// <summary>
        /// Display text for the exit gate's OutOpen code, the exit-side twin of InOpenName. With
        /// IsIgnore set, SqlSugar neither reads nor writes it, so it is null after every query
        /// until a caller fills it in. Values set on it are never saved. The same holds for the
        /// other ignored name properties in this class. For this table the key is the identity
        /// column PId, not the string Id. Id therefore carries no uniqueness rule from the mapping,
        /// and inserts should leave PId for the database to assign.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string OutOpenName { get; set; }
    }
}
