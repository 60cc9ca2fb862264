using SqlSugar;
using System;
using System.Collections.Generic;

namespace Renvavex.Entity.FCar
{
    /// <summary>
    /// Fixed-car and listed-plate master data, mapped to table y_carinfo. The class name differs
    /// from the table name, so queries by table name must use y_carinfo. Id is a string primary key
    /// without identity, so the caller provides it and must keep it unique. Per its own comment,
    /// BlackWhite is read differently depending on PlateType, so it cannot be checked without
    /// PlateType alongside it. Channel is the stored column. Channels, BusinessName, FullName,
    /// UnitPrice and AverageName are ignored by SqlSugar, so they are null after a load and are
    /// dropped on save. Any list in Channels has to be written back into Channel by the caller
    /// before updating. Per the comment on Upload, the value 83 marks a deletion, so callers must
    /// decide whether to filter rows carrying it. The row holds personal details: name, identity
    /// number, address and phone.
    /// </summary>
    [SugarTable("y_carinfo")]
    public class ParkingFixCar : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        [SugarColumn(ColumnName = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// 身份证号
        /// </summary>
        [SugarColumn(ColumnName = "CardNum")]
        public string CardNum { get; set; }
        /// <summary>
        /// 住址
        /// </summary>
        [SugarColumn(ColumnName = "Address")]
        public string Address { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        [SugarColumn(ColumnName = "Phone")]
        public string Phone { get; set; }
        /// <summary>
        /// 车辆品牌
        /// </summary>
        [SugarColumn(ColumnName = "Brand")]
        public string Brand { get; set; }
        /// <summary>
        /// 车牌颜色（0-未知，1-蓝，2-黄，3-黑，4-白）
        /// </summary>
        [SugarColumn(ColumnName = "Color")]
        public int? Color { get; set; }
        /// <summary>
        /// 车牌类型（1-临时车，2-固定车，3-储值车，4-白名，5-黑名，6-免费车）
        /// </summary>
        [SugarColumn(ColumnName = "PlateType")]
        public int? PlateType { get; set; }
        /// <summary>
        /// 车位号
        /// </summary>
        [SugarColumn(ColumnName = "PlaceNum")]
        public string PlaceNum { get; set; }
        /// <summary>
        /// 车辆类型(大型车，小型车等等)
        /// </summary>
        [SugarColumn(ColumnName = "CarType")]
        public int? CarType { get; set; }
        /// <summary>
        /// 收费方式(月卡，半年卡，年卡，临时卡)
        /// </summary>
        [SugarColumn(ColumnName = "BusinessType")]
        public int? BusinessType { get; set; }
        /// <summary>
        /// 出入口通通性(1-入口，2-出口，3-出入口)
        /// </summary>
        [SugarColumn(ColumnName = "Compatibility")]
        public int? Compatibility { get; set; }
        /// <summary>
        /// 车辆状态（1-正常，2-已注销）
        /// </summary>
        [SugarColumn(ColumnName = "RecyclingState")]
        public int? RecyclingState { get; set; }
        /// <summary>
        /// 0正常显示，1不显示
        /// </summary>
        [SugarColumn(ColumnName = "ISShow")]
        public int? ISShow { get; set; }
        /// <summary>
        /// 有效开始时间
        /// </summary>
        [SugarColumn(ColumnName = "BeginTime")]
        public DateTime? BeginTime { get; set; }
        /// <summary>
        /// 有效结束时间-
        /// </summary>
        [SugarColumn(ColumnName = "EndTime")]
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
        /// <summary>
        /// 固定车的状态（0-黑名单, 1-白名单，2-正常）,临时车（1-白名单，2-免费车）
        /// </summary>
        [SugarColumn(ColumnName = "BlackWhite")]
        public int? BlackWhite { get; set; }
        /// <summary>
        /// VIP卡号
        /// </summary>
        [SugarColumn(ColumnName = "VipNo")]
        public string VipNo { get; set; }
        /// <summary>
        /// VIP余额
        /// </summary>
        [SugarColumn(ColumnName = "VipMoney")]
        public double? VipMoney { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [SugarColumn(ColumnName = "CreateId")]
        public string CreateId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// 白名单生效出入口
        /// </summary>
        [SugarColumn(ColumnName = "Channel")]
        public string Channel { get; set; }
        /// <summary>
        /// 白名单类型（1-出入口绑定，2-按区域）
        /// </summary>
        [SugarColumn(ColumnName = "ChannelType")]
        public int? ChannelType { get; set; }
        /// <summary>
        /// 收费时间段
        /// </summary>
        [SugarColumn(ColumnName = "HourPeriod")]
        public string HourPeriod { get; set; }

        /// <summary>
        /// 业务名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string BusinessName { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string FullName { get; set; }
        /// <summary>
        /// 固定车单价
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public double? UnitPrice { get; set; }
        /// <summary>
        /// 出入口
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public List<string> Channels { get; set; }
        /// <summary>
        /// 收费时间段名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string AverageName { get; set; }
        /// <summary>
        /// 车场编号
        /// </summary>
        [SugarColumn(ColumnName = "OrgId")]
        public string OrgId { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        [SugarColumn(ColumnName = "UpdateId")]
        public string UpdateId { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        [SugarColumn(ColumnName = "UpdateTime")]
        public DateTime? UpdateTime { get; set; }
        /// <summary>
        /// 白名单生效开始时间
        /// </summary>
        [SugarColumn(ColumnName = "BLastTime")]
        public DateTime? BLastTime { get; set; }
        /// <summary>
        /// 白名单生效结束时间
        /// </summary>
        [SugarColumn(ColumnName = "ELastTime")]
        public DateTime? ELastTime { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        [SugarColumn(ColumnName = "Area")]
        public string Area { get; set; }
        /// <summary>
        /// 时间段收费模式编号
        /// </summary>
        [SugarColumn(ColumnName = "AverageType")]
        public int? AverageType { get; set; }
        /// <summary>
        /// 是否上传（1-上传，0-未上传，83-删除）
        /// </summary>
        [SugarColumn(ColumnName = "Upload")]
        public int? Upload { get; set; }
        /// <summary>
        /// 超高频卡编号
        /// </summary>
        [SugarColumn(ColumnName = "UHFCode")]
        public string UHFCode { get; set; }
    }
}
