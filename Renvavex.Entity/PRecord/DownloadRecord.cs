using System;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 下载记录(月卡下载、电子优惠券下载)
    /// </summary>
    [SugarTable("r_DownloadRecord")]
    public class DownloadRecord: ModelContext
    {
        /// <summary>
        /// ID
        /// </summary>
        [SugarColumn(ColumnName = "Id",IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// 记录类型：1临时车2月票车3电子优惠券
        /// </summary>
        [SugarColumn(ColumnName = "RecordType")]
        public int RecordType { get; set; }

        /// <summary>
        /// 平台ID
        /// </summary>
        [SugarColumn(ColumnName = "PlatformId")]
        public string PlatformId { get; set; }

        /// <summary>
        /// 车牌ID
        /// </summary>
        [SugarColumn(ColumnName = "PlateId")]
        public string PlateId { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        [SugarColumn(ColumnName = "ProductId")]
        public string ProductId { get; set; }

        /// <summary>
        /// 产品详情
        /// </summary>
        [SugarColumn(ColumnName = "ProductInfo")]
        public string ProductInfo { get; set; }

        /// <summary>
        /// 平台状态：0作废 1待下载 2不可下载 3可下载，平台判断【该车可以下载月票/优惠券】状态
        /// </summary>
        [SugarColumn(ColumnName = "PlatformState")]
        public int? PlatformState { get; set; }

        /// <summary>
        /// 下载状态：0待下载 1已下载2交易中
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }

        /// <summary>
        /// 交易信息
        /// </summary>
        [SugarColumn(ColumnName = "DealInfo")]
        public string DealInfo { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [SugarColumn(ColumnName = "TimeFrom")]
        public DateTime? TimeFrom { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [SugarColumn(ColumnName = "TimeTo")]
        public DateTime? TimeTo { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [SugarColumn(ColumnName = "UpateTime")]
        public DateTime? UpateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "CarType")]
        public int? CarType { get; set; }
    }
}
