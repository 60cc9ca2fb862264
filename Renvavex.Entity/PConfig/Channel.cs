/*
 * Maps one row of the p_channel table to an object through SqlSugar attributes, and the class
 * derives from ModelContext. Each persisted property names its column in a SugarColumn attribute,
 * with Id as the primary key, flagged as an identity column. Nullable int properties can read back
 * null. Plain int and enum properties start at 0 on a new instance, so an insert writes 0 for any
 * of them left unset. The last three properties are marked ignored, so the mapper neither reads
 * nor writes them.
 */
using System;
using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// Channel 通道表
    /// </summary>
    [SugarTable("p_channel")]
    public class Channel: ModelContext
    {
        /// <summary>
        /// As the primary key, this is the value SqlSugar matches on when an update or delete is
        /// keyed on the entity, so it must be set before either call on a loaded or hand-built
        /// Channel.
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }

        /// <summary>
        /// A plain string with no length or uniqueness rule in this class; any such limit comes
        /// only from the table itself.
        /// </summary>
        [SugarColumn(ColumnName = "ChannelName")]
        public string ChannelName { get; set; }

        /// <summary>
        /// Nullable, so a row can leave this value unset; readers must handle null rather than
        /// assume 0.
        /// </summary>
        [SugarColumn(ColumnName = "InOutType")]
        public int? InOutType { get; set; }

        /// <summary>
        /// Stored as a string rather than an int, so any match against another table's key is a
        /// string comparison.
        /// </summary>
        [SugarColumn(ColumnName = "Area")]
        public string Area { get; set; }

        /// <summary>
        /// Camera, Led, Control, Computer, Kiosk and BallotBoxes are all nullable ints that the
        /// entity stores without interpreting, and a null here is distinct from 0.
        /// </summary>
        [SugarColumn(ColumnName = "Camera")]
        public int? Camera { get; set; }

        [SugarColumn(ColumnName = "Led")]
        public int? Led { get; set; }

        [SugarColumn(ColumnName = "Control")]
        public int? Control { get; set; }

        [SugarColumn(ColumnName = "Computer")]
        public int? Computer { get; set; }

        [SugarColumn(ColumnName = "Kiosk")]
        public int? Kiosk { get; set; }

        [SugarColumn(ColumnName = "BallotBoxes")]
        public int? BallotBoxes { get; set; }

        /// <summary>
        /// OpenType and OpenRules are independent nullable columns; nothing in this class links the
        /// value of one to the other.
        /// </summary>
        [SugarColumn(ColumnName = "OpenType")]
        public int? OpenType { get; set; }

        [SugarColumn(ColumnName = "OpenRules")]
        public int? OpenRules { get; set; }

        /// <summary>
        /// A string column, so it can hold identifiers of any format; the entity does not parse or
        /// check it.
        /// </summary>
        [SugarColumn(ColumnName = "DeviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Nullable, unlike most columns from LoopService on, so an unset state reads back as null
        /// rather than 0.
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }

        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// WayCharge, SharedRules, RecordSave and FixCarRules are nullable ints kept as raw codes;
        /// this class gives them no defaults.
        /// </summary>
        [SugarColumn(ColumnName = "WayCharge")]
        public int? WayCharge { get; set; }

        [SugarColumn(ColumnName = "SharedRules")]
        public int? SharedRules { get; set; }

        [SugarColumn(ColumnName = "RecordSave")]
        public int? RecordSave { get; set; }

        /// <summary>
        /// Free text with no structure imposed here.
        /// </summary>
        [SugarColumn(ColumnName = "Other")]
        public string Other { get; set; }

        [SugarColumn(ColumnName = "FixCarRules")]
        public int? FixCarRules { get; set; }

        /// <summary>
        /// Kept as a string, so the format of the hours is set only by the code that writes and
        /// reads it.
        /// </summary>
        [SugarColumn(ColumnName = "OpenHours")]
        public string OpenHours { get; set; }

        /// <summary>
        /// From here on most columns are non-nullable int or enum, so every one of them is written
        /// as 0 unless assigned first.
        /// </summary>
        [SugarColumn(ColumnName = "LoopService")]
        public int LoopService { get; set; }

        /// <summary>
        /// 相机配置列
        /// </summary>
        [SugarColumn(ColumnName = "LPRCameraProxy")]
        public int LPRCameraProxy { get; set; }

        /// <summary>
        /// 感应环模式配置列
        /// </summary>
        [SugarColumn(ColumnName = "LoopMode")]
        public int LoopMode { get; set; }

        /// <summary>
        /// ProcessByAPS and AutoSwitchLaneConfig are plain ints and read as 0 on a new instance.
        /// </summary>
        [SugarColumn(ColumnName = "ProcessByAPS")]
        public int ProcessByAPS { get; set; }
        [SugarColumn(ColumnName = "AutoSwitchLaneConfig")]
        public int AutoSwitchLaneConfig { get; set; }

        /// <summary>
        /// 感应环模式配置列
        /// </summary>
        [SugarColumn(ColumnName = "SR810ID")]
        public int SR810ID { get; set; }

        /// <summary>
        /// 感应环模式配置列
        /// </summary>
        [SugarColumn(ColumnName = "SR810Mode")]
        public int SR810Mode { get; set; }

        /// <summary>
        /// 感应环来源配置列
        /// </summary>
        [SugarColumn(ColumnName = "LoopSource")]
        public int LoopSource { get; set; }

        /// <summary>
        /// 感应环模式配置列
        /// </summary>
        [SugarColumn(ColumnName = "SR710ID")]
        public int SR710ID { get; set; }

        /// <summary>
        /// 遥控板接入协议
        /// </summary>
        [SugarColumn(ColumnName = "RemoteControlProtocol")]
        public Generic.Enum.BarrierControlProtocol RemoteControlProtocol { get; set; }

        /// <summary>
        /// ETagMode and ETagID sit side by side as ints; the entity does not tie one to the other.
        /// </summary>
        [SugarColumn(ColumnName = "ETagMode")]
        public int ETagMode { get; set; }

        [SugarColumn(ColumnName = "ETagID")]
        public int ETagID { get; set; }

        /// <summary>
        /// A plain int, so an unset value is 0.
        /// </summary>
        [SugarColumn(ColumnName = "HeightSensorMode")]
        public int HeightSensorMode { get; set; }

        /// <summary>
        /// BlockAllAlphabet and BlockAllDigit are held as ints rather than bools, so what any
        /// nonzero value means is left to the code that reads them.
        /// </summary>
        [SugarColumn(ColumnName = "BlockAllAlphabet")]
        public int BlockAllAlphabet { get; set; }

        [SugarColumn(ColumnName = "BlockAllDigit")]
        public int BlockAllDigit { get; set; }

        /// <summary>
        /// With AcceptRecognizeLengthMax this stores a length range as two plain ints; this class
        /// does not check that the minimum is at most the maximum.
        /// </summary>
        [SugarColumn(ColumnName = "AcceptRecognizeLengthMin")]
        public int AcceptRecognizeLengthMin { get; set; }

        [SugarColumn(ColumnName = "AcceptRecognizeLengthMax")]
        public int AcceptRecognizeLengthMax { get; set; }

        /// <summary>
        /// A plain int like the ones above; a new Channel stores 0 here unless set.
        /// </summary>
        [SugarColumn(ColumnName = "MultiLaneZeroSlotMode")]
        public int MultiLaneZeroSlotMode { get; set; }

        /// <summary>
        /// 系统自动控制的道闸协议
        /// </summary>
        [SugarColumn(ColumnName = "SystemAutoControlProtocol")]
        public Generic.Enum.BarrierControlProtocol SystemAutoControlProtocol { get; set; }

        /// <summary>
        /// 0 = 所有车牌均允许车牌颜色判断
        /// 1 = 模糊车牌附近不允许车牌颜色判断
        /// 2 = 使用色带
        /// </summary>
        [SugarColumn(ColumnName = "PlateColorDetectionMode")]
        public int PlateColorDetectionMode { get; set; }

        /// <summary>
        /// 0 = 所有车牌均允许车牌汉字或其他字符判断
        /// 1 = 模糊车牌附近不允许车牌车牌汉字或其他字符判断
        /// </summary>
        [SugarColumn(ColumnName = "PlateChineseCharDetectionMode")]
        public int PlateChineseCharDetectionMode { get; set; }

        /// <summary>
        /// 默认车牌车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "DefaultPlateVehicleType")]
        public Generic.Enum.VehicleType DefaultVehicleType { get; set; }

        /// <summary>
        /// 强制黄牌模式
        /// 0 = 默认值
        /// 1 = 禁用黄牌模式
        /// 2 = 强制普通黄牌
        /// 3 = 强制新能源
        /// </summary>
        [SugarColumn(ColumnName = "YellowPlateMode")]
        public int YellowPlateMode { get; set; }

        /// <summary>
        /// 强制黄牌模式时的默认车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "YellowPlateVehicleType")]
        public Generic.Enum.VehicleType YellowPlateVehicleType { get; set; }

        /// <summary>
        /// 强制红牌模式
        /// 0 = 默认值
        /// 1 = 禁用红牌模式
        ///  2 = 强制使馆车
        ///  3 = 强制武警
        ///  4 = 强制使领馆（南京）
        ///  5 = 强制军队
        ///  6 = 强制急救车
        ///  7 = 强制消防
        ///  8 = 强制民航
        ///  9 = 强制甘肃特警
        ///  10 = 强制其它特殊车
        ///  11 = 强制学练车
        /// </summary>
        [SugarColumn(ColumnName = "RedPlateMode")]
        public int RedPlateMode { get; set; }

        /// <summary>
        /// 强制红牌模式时的默认车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "RedPlateVehicleType")]
        public Generic.Enum.VehicleType RedPlateVehicleType { get; set; }

        /// <summary>
        /// 停车缴费查询模式
        /// 0 = 仅查询本地缴费
        /// 1 = 本地缴费后发送缴费代码到P-Station查询
        /// 2 = 仅发送P-Station根据车牌查询缴费
        /// 3 = 仅发送P-Station根据ID卡查询缴费
        /// 4 = 先发送P-Station根据ID卡查询缴费，为空时发送P-Station根据车牌查询缴费
        /// 5 = 先查询本地缴费，为空时发送代码查询P-Station
        /// 6 = 先查询本地缴费，为空时发送车牌查询P-Station
        /// 7 = 先查询本地缴费，为空时发送ID卡查询P-Station
        /// 
        /// 1xxx = 联合查询
        /// x2xx = 车牌查询模式
        /// xx4x = 条码查询模式
        /// xxx8 = ID卡查询模式
        /// </summary>
        [SugarColumn(ColumnName = "QueryChargingFeeMode")]
        public int QueryChargingFeeMode { get; set; }

        /// <summary>
        /// 字幕机接入模式
        /// 0 = 不接入字幕机
        /// 1 = 通过220控制箱，随道闸以485协议接入字幕机
        /// 2 = 直接以485协议接入LED控制器
        /// 3 = 通过PIO 4，以逻辑变化的方式接入字幕机
        /// </summary>
        [SugarColumn(ColumnName = "CaptionMode")]
        public Generic.Enum.Channel.CaptionMode CaptionMode { get; set; }

        /// <summary>
        /// 字幕机显示设备索引号
        /// </summary>
        [SugarColumn(ColumnName = "CaptionDeviceID")]
        public int CaptionDeviceID { get; set; }

        /// <summary>
        /// 显示剩余停车位数目模式
        /// 0 = 根据区域内有户无牌过车计算进出
        /// 1 = 根据区域内有户有牌过车计算进出
        /// 2 = 根据区域内有牌过车计算进出
        /// 3 = 根据区域内所有过车计算进出
        /// 4 = 不对在场数目进行计算
        /// </summary>
        [SugarColumn(ColumnName = "ParkingSlotCountMode")]
        public Generic.Enum.Channel.ParkingSlotCountMode ParkingSlotCountMode { get; set; }

        /// <summary>
        /// 人工添加在停车辆计数方式
        /// 0 = 仅加入持久化记录
        /// 1 = 不加入临时停车
        /// 2 = 综合两者
        /// </summary>
        [SugarColumn(ColumnName = "ManualAddCountMode")]
        public Generic.Enum.Channel.ManualAddCountMode ManualAddCountMode { get; set; }

        /// <summary>
        /// 车辆更改人工道闸控制过车计数模式
        /// 0 = 仅加入持久化记录
        /// 1 = 不加入临时停车
        /// 2 = 综合两者
        /// </summary>
        [SugarColumn(ColumnName = "BarrierControlCountMode")]
        public Generic.Enum.Channel.BarrierControlCountMode BarrierControlCountMode { get; set; }

        /// <summary>
        /// 模糊车牌处理方式
        /// </summary>
        [SugarColumn(ColumnName = "FuzzyRecMode")]
        public Generic.Enum.Channel.FuzzyRecMode FuzzyRecMode { get; set; }

        /// <summary>
        /// 曝光阈值
        /// </summary>
        [SugarColumn(ColumnName = "FuzzyRecThreshold")]
        public int FuzzyRecThreshold { get; set; }

        /// <summary>
        /// Marked IsIgnore, so SqlSugar neither selects nor saves it; after a query it stays null
        /// until assigned in memory, and saving a Channel does not persist it.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string RailingMachine { get; set; }//道闸

        /// <summary>
        /// Also ignored by the mapper, so a value set here is lost once the object is discarded.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string CardReader { get; set; }//读卡器

        /// <summary>
        /// Ignored by the mapper like the two above; it holds data only for the life of the object.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string TicketMachine { get; set; }//自动售票机
    }
}
