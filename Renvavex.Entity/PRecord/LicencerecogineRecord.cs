using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 车牌识别日志表
    /// </summary>
    [SugarTable("r_licencerecoginelog")]
    public class LicencerecogineRecord: ModelContext
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }
        /// <summary>
        /// 识别时间
        /// </summary>
        [SugarColumn(ColumnName = "RecognizeTime")]
        public DateTime? RecognizeTime { get; set; }
        /// <summary>
        /// 车牌号码
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }
        /// <summary>
        /// 车牌类型
        /// </summary>
        [SugarColumn(ColumnName = "PlateType")]
        public int? PlateType { get; set; }
        /// <summary>
        /// 车辆品牌
        /// </summary>
        [SugarColumn(ColumnName = "CarBrand")]
        public string CarBrand { get; set; }
        /// <summary>
        /// 车辆颜色
        /// </summary>
        [SugarColumn(ColumnName = "CarColor")]
        public int? CarColor { get; set; }
        /// <summary>
        /// 出入标记号
        /// </summary>
        [SugarColumn(ColumnName = "InOutType")]
        public int? InOutType { get; set; }
        /// <summary>
        /// 采集通道号
        /// </summary>
        [SugarColumn(ColumnName = "Channel")]
        public int? Channel { get; set; }
        /// <summary>
        /// 可信度
        /// </summary>
        [SugarColumn(ColumnName = "Credibility")]
        public double? Credibility { get; set; }
        /// <summary>
        /// 车牌图片
        /// </summary>
        [SugarColumn(ColumnName = "PlateImg")]
        public string PlateImg { get; set; }
        /// <summary>
        /// 车辆图片
        /// </summary>
        [SugarColumn(ColumnName = "CarImg")]
        public string CarImg { get; set; }
        /// <summary>
        /// 识别方式
        /// </summary>
        [SugarColumn(ColumnName = "RecognizeType")]
        public int? RecognizeType { get; set; }

        #region 扩展属性

        /// <summary>
        /// 设备IP
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string CameraIP { get; set; }
        /// <summary>
        /// 设备序列号
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string SerialNumber { get; set; }
        /// <summary>
        /// 车位信息
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string Area { get; set; }
        /// <summary>
        /// 开闸方式
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int OpenType { get; set; }
        /// <summary>
        /// 车辆类型
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int CarType { get; set; }
        /// <summary>
        /// 车辆随机码
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string RandomNum { get; set; }
        /// <summary>
        /// 通道名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string ChannelName { get; set; }
        /// <summary>
        /// 车位类型
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int SharedLogo { get; set; }

        #endregion
    }
}
