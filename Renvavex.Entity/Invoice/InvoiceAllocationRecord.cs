using SqlSugar;

namespace Renvavex.Entity.Invoice
{
    /// <summary>
    /// 发票入库记录表
    /// </summary>
    [SugarTable("r_invoiceallocationrecord")]
    public class InvoiceAllocationRecord : ModelContext
    {
        /// <summary>
        /// 自动Id
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "InvoiceAllocationID")]
        public string InvoiceAllocationID { get; set; }
        /// <summary>
        /// 发票设备序列号
        /// </summary>
        [SugarColumn(ColumnName = "SN")]
        public string SN { get; set; }
        /// <summary>
        /// PosId
        /// </summary>
        [SugarColumn(ColumnName = "PosID")]
        public int PosID { get; set; }
        /// <summary>
        /// 发生年月
        /// </summary>

        [SugarColumn(ColumnName = "YM")]
        public string YM { get; set; }
        /// <summary>
        /// 发票抬头
        /// </summary>

        [SugarColumn(ColumnName = "InvoiceHD")]
        public string InvoiceHD { get; set; }
        /// <summary>
        /// 发生当前起始份数
        /// </summary>

        [SugarColumn(ColumnName = "SNo")]
        public string SNo { get; set; }
        /// <summary>
        /// 发生当前截至份数
        /// </summary>


        [SugarColumn(ColumnName = "ENo")]
        public string ENo { get; set; }
        /// <summary>
        /// 发票份数
        /// </summary>

        [SugarColumn(ColumnName = "Qty")]
        public int Qty { get; set; }
        /// <summary>
        /// 标识
        /// </summary>

        [SugarColumn(ColumnName = "Flag")]
        public string Flag { get; set; }
        /// <summary>
        /// 格式
        /// </summary>

        [SugarColumn(ColumnName = "FMT")]
        public string FMT { get; set; }
        /// <summary>
        /// 值
        /// </summary>

        [SugarColumn(ColumnName = "NOW")]
        public string NOW { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
    }
}
