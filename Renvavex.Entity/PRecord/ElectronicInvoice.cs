using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// ElectronicInvoice类
    /// </summary>
    [SugarTable("r_electronicinvoice")]
    public class ElectronicInvoice : ModelContext
    {
        /// <summary>
        /// 编号 
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// 电子票平台
        /// </summary>
        [SugarColumn(ColumnName = "PlatformId")]
        public int? PlatformId { get; set; }

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        [SugarColumn(ColumnName = "TaxNumber")]
        public string TaxNumber { get; set; }

        /// <summary>
        /// 订单号(统一社会信用代码)
        /// </summary>
        [SugarColumn(ColumnName = "OrderNum")]
        public string OrderNum { get; set; }

        /// <summary>
        /// 缴费记录
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }

        /// <summary>
        /// 电子票订单号
        /// </summary>
        [SugarColumn(ColumnName = "OrderId")]
        public string OrderId { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }

        /// <summary>
        /// 开票时间
        /// </summary>
        [SugarColumn(ColumnName = "OpenTime")]
        public DateTime? OpenTime { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>
        [SugarColumn(ColumnName = "Amount")]
        public double? Amount { get; set; }

        /// <summary>
        /// 记录状态：1正常 2已作废 3已失效
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int State { get; set; }

        /// <summary>
        /// 作废时间/票据失效时间
        /// </summary>
        [SugarColumn(ColumnName = "InvalidTime")]
        public DateTime? InvalidTime { get; set; }

        /// <summary>
        /// 作废操作人
        /// </summary>
        [SugarColumn(ColumnName = "InvalidName")]
        public string InvalidName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 记录类型：1开票 2作废
        /// </summary>
        [SugarColumn(ColumnName = "RecordType")]
        public int RecordType { get; set; }

        /// <summary>
        /// 开票信息回执：开票失败的原因
        /// </summary>
        [SugarColumn(ColumnName = "Message")]
        public string Message { get; set; }

        /// <summary>
        /// 开票类型：1蓝票 2红票
        /// </summary>
        [SugarColumn(ColumnName = "InvoiceType")]
        public int? InvoiceType { get; set; }

        /// <summary>
        /// 金鑫电子票返回的【专用设备编号】
        /// </summary>
        [SugarColumn(ColumnName = "MachineNo")]
        public string MachineNo { get; set; }
        /// <summary>
        /// 金鑫电子票返回的【票据验证码】
        /// </summary>
        [SugarColumn(ColumnName = "VerificationCode")]
        public string VerificationCode { get; set; }
        /// <summary>
        /// 是否上传：1未上传 2已上传 行情参数中是通过【电子发票导出】实现
        /// </summary>
        [SugarColumn(ColumnName = "IsUpload")]
        public int? IsUpload { get; set; }
        
    }
}
