using SqlSugar;
using System;

namespace Renvavex.Entity.Invoice
{
    /// <summary>
    /// 可开发票记录实体
    /// </summary>
    [SugarTable("r_invoiceNo")]
    public class InvoiceNo : ModelContext
    {
        /// <summary>
        /// 自动id
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }
        /// <summary>
        /// 发票设备号
        /// </summary>
        [SugarColumn(ColumnName = "MachineNo")]
        public string MachineNo { get; set; }
        /// <summary>
        /// 发生年份
        /// </summary>
        [SugarColumn(ColumnName = "InvoiceYear")]
        public string InvoiceYear { get; set; }
        /// <summary>
        /// 发生时间月
        /// </summary>

        [SugarColumn(ColumnName = "InvoiceMonth")]
        public string InvoiceMonth { get; set; }
        /// <summary>
        /// 发票当前在用字母
        /// </summary>

        [SugarColumn(ColumnName = "IvWord")]
        public string IvWord { get; set; }
        /// <summary>
        /// 发票支持打印时间开始请领号码
        /// </summary>

        [SugarColumn(ColumnName = "IvSNo")]
        public Int32? IvSNo { get; set; }
        /// <summary>
        /// 发票支持打印时间截至请领号码
        /// </summary>


        [SugarColumn(ColumnName = "IvENo")]
        public Int32? IvENo { get; set; }
        /// <summary>
        /// 记录插入时间
        /// </summary>

        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 当前领取号码
        /// </summary>

        [SugarColumn(ColumnName = "PresentNo")]
        public string PresentNo { get; set; }
        /// <summary>
        /// 发票是否可用 1不可用  2可用
        /// </summary>

        [SugarColumn(ColumnName = "Statue")]
        public Int32? Statue { get; set; }
        /// <summary>
        /// SN
        /// </summary>
        [SugarColumn(ColumnName = "MachineNoStr")]
        public string MachineNoStr { get; set; }
    }
}
