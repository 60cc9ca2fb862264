using SqlSugar;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 支付相关字典
    /// </summary>
    [SugarTable("y_paytype")]
    public class PayType: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Pid", IsPrimaryKey = true, IsIdentity = true)]
        public int Pid { get; set; }
        /// <summary>
        /// 第三方支付名称
        /// </summary>
        [SugarColumn(ColumnName = "PayName")]
        public string PayName { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        [SugarColumn(ColumnName = "Code")]
        public string Code { get; set; }
        /// <summary>
        /// 支付方式状态 
        /// </summary>
        [SugarColumn(ColumnName = "PayState")]
        public int? PayState { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnName = "Describe")]
        public string Describe { get; set; }
    }
}
