/*
 * Maps rows of the tommy_eid table for SqlSugar, one property per column; every column, including
 * the amount in fen and the print time, is held as a string, so callers convert values themselves.
 */
using SqlSugar;

namespace Renvavex.Entity.Invoice
{
    /// <summary>
    /// 发票请领号码表
    /// </summary>
    [SugarTable("tommy_eid")]
    public class TommyEid : ModelContext
    {
        /// <summary>
        /// 发票抬头
        /// </summary>
        [SugarColumn(ColumnName = "HD")]
        public string HD { get; set; }
        /// <summary>
        /// Column ID carries no primary-key or identity flag, unlike the Id columns of the other
        /// invoice entities here.
        /// </summary>
        [SugarColumn(ColumnName = "ID")]
        public string ID { get; set; }
        /// <summary>
        /// 打印时间
        /// </summary>
        [SugarColumn(ColumnName = "YMD2")]
        public string YMD2 { get; set; }
        /// <summary>
        /// Kept as raw text beside YMD2; nothing in this class parses or checks it as a time.
        /// </summary>
        [SugarColumn(ColumnName = "YMD2TIME")]
        public string YMD2TIME { get; set; }
        /// <summary>
        /// 开票金额(分)
        /// </summary>
        [SugarColumn(ColumnName = "PAYTOTAL")]
        public string PAYTOTAL { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        [SugarColumn(ColumnName = "RandomCode")]
        public string RandomCode { get; set; }
        /// <summary>
        /// 设备号
        /// </summary>
        [SugarColumn(ColumnName = "CLIENTNO")]
        public string CLIENTNO { get; set; }
        /// <summary>
        /// 请领号码
        /// </summary>
        [SugarColumn(ColumnName = "EID")]
        public string EID { get; set; }
    }
}
