using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 缴费机 (APS) 状态表: 发票打印机
    /// </summary>
    [SugarTable("r_apsstatusrecord")]
    public class ApsStatusRecord : ModelContext
    {
        /// <summary>
        /// 缴费机编号
        /// </summary>
        [SugarColumn(ColumnName = "PosID", IsPrimaryKey = true)]
        public int PosID { get; set; }

        /// <summary>
        /// 打印机1 启用 (1/0)
        /// </summary>
        [SugarColumn(ColumnName = "PrinterEnable1")]
        public int PrinterEnable1 { get; set; }

        /// <summary>
        /// 打印机2 启用 (1/0)
        /// </summary>
        [SugarColumn(ColumnName = "PrinterEnable2")]
        public int PrinterEnable2 { get; set; }

        /// <summary>
        /// 打印机1 剩余纸量
        /// </summary>
        [SugarColumn(ColumnName = "PrinterRemain1")]
        public int PrinterRemain1 { get; set; }

        /// <summary>
        /// 打印机2 剩余纸量
        /// </summary>
        [SugarColumn(ColumnName = "PrinterRemain2")]
        public int PrinterRemain2 { get; set; }

        /// <summary>
        /// 当前使用的打印机
        /// </summary>
        [SugarColumn(ColumnName = "CurrentPrinterID")]
        public int CurrentPrinterID { get; set; }

        /// <summary>
        /// 当前发票类型
        /// </summary>
        [SugarColumn(ColumnName = "CurrentInvoiceType")]
        public InvoiceType CurrentInvoiceType { get; set; }

        /// <summary>
        /// 预期发票类型
        /// </summary>
        [SugarColumn(ColumnName = "ExpectedInvoiceType")]
        public InvoiceType ExpectedInvoiceType { get; set; }
    }
}
