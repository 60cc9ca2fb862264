using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// ChargeCustomRecord类
    /// </summary>
    [SugarTable("r_chargecustomrecord")]
    public class ChargeCustomRecord : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        [SugarColumn(ColumnName = "Rid")]
        public string Rid { get; set; }

        /// <summary>
        /// 出场编号
        /// </summary>
        [SugarColumn(ColumnName = "LogId")]
        public long? LogId { get; set; }

        /// <summary>
        /// 记录编号
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }

        /// <summary>
        /// 实收(元)
        /// </summary>
        [SugarColumn(ColumnName = "Actual")]
        public double? Actual { get; set; }

        /// <summary>
        /// 应收(元)
        /// </summary>
        [SugarColumn(ColumnName = "PayAmount")]
        public double? PayAmount { get; set; }

        /// <summary>
        /// 免费额(元)
        /// </summary>
        [SugarColumn(ColumnName = "FreeCost")]
        public double? FreeCost { get; set; }

        /// <summary>
        /// 优惠额(元)
        /// </summary>
        [SugarColumn(ColumnName = "PreferentialCost")]
        public double? PreferentialCost { get; set; }

        /// <summary>
        /// 电子票额(元)
        /// </summary>
        [SugarColumn(ColumnName = "ElectronicCost")]
        public double? ElectronicCost { get; set; }

        /// <summary>
        /// 其他额
        /// </summary>
        [SugarColumn(ColumnName = "OtherCost")]
        public double? OtherCost { get; set; }

        /// <summary>
        /// 缴费类型：0计时缴费  1代客缴费
        /// </summary>
        [SugarColumn(ColumnName = "OType")]
        public int? OType { get; set; }
        /// <summary>
        /// 缴费方式：1支付宝 2微信 3自助缴费机 4管理处
        /// </summary>
        [SugarColumn(ColumnName = "PayType")]
        public int? PayType { get; set; }
        /// <summary>
        /// 优惠券金额
        /// </summary>
        [SugarColumn(ColumnName = "DiscountFree")]
        public int? DiscountFree { get; set; }

        /// <summary>
        /// 缴费时间
        /// </summary>
        [SugarColumn(ColumnName = "PayTime")]
        public DateTime? PayTime { get; set; }
        /// <summary>
        /// 最后离开时间
        /// </summary>
        [SugarColumn(ColumnName = "LastTime")]
        public DateTime? LastTime { get; set; }
        /// <summary>
        /// 缴费状态：0作废 1生效
        /// </summary>
        [SugarColumn(ColumnName = "ChargeState")]
        public int? ChargeState { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [SugarColumn(ColumnName = "CreateName")]
        public string CreateName { get; set; }
         /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnName = "ChargeRemark")]
        public string ChargeRemark { get; set; }
        /// <summary>
        /// Maps to the ORemark column through the explicit ColumnName, so the property can be
        /// renamed without touching the table, but changing the name string needs a matching column
        /// in r_chargecustomrecord. It is a separate column from ChargeRemark, so text written to
        /// one never shows up in the other. Like every other field here it can be null, so readers
        /// must allow for rows saved without it. ChargeRecord and ChargePayRecordInfo each have a
        /// string property with the same name.
        /// </summary>
        [SugarColumn(ColumnName = "ORemark")]
        public string ORemark { get; set;}
       
    }
}
