using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// ChargeRecord类
    /// </summary>
    [SugarTable("r_chargerecord")]
    public class ChargeRecord : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        [SugarColumn(ColumnName = "Rid")]
        public string Rid { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        [SugarColumn(ColumnName = "OrderNum")]
        public string OrderNum { get; set; }

        /// <summary>
        /// 设备号(出口)
        /// </summary>
        [SugarColumn(ColumnName = "EquipmentNo")]
        public string EquipmentNo { get; set; }

        /// <summary>
        /// 出场编号
        /// </summary>
        [SugarColumn(ColumnName = "LogId")]
        public long LogId { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        [SugarColumn(ColumnName = "MembersId")]
        public string MembersId { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }

        /// <summary>
        /// 实收
        /// </summary>
        [SugarColumn(ColumnName = "PayAmount")]
        public double PayAmount { get; set; }

        /// <summary>
        /// 缴费类型：0收费 1计时
        /// </summary>
        [SugarColumn(ColumnName = "OType")]
        public int? OType { get; set; }

        /// <summary>
        /// 优惠活动ID
        /// </summary>
        [SugarColumn(ColumnName = "FreeId")]
        public string FreeId { get; set; }

        /// <summary>
        /// 缴费方式
        /// </summary>
        [SugarColumn(ColumnName = "PayType")]
        public int? PayType { get; set; }

        /// <summary>
        /// 缴费时间
        /// </summary>
        [SugarColumn(ColumnName = "PayTime")]
        public DateTime? PayTime { get; set; }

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
        /// 缴费描述
        /// </summary>
        [SugarColumn(ColumnName = "ChargeRemark")]
        public string ChargeRemark { get; set; }

        /// <summary>
        /// 操作备注
        /// </summary>
        [SugarColumn(ColumnName = "ORemark")]
        public string ORemark { get; set; }
        /// <summary>
        /// 时长
        /// </summary>
        [SugarColumn(ColumnName = "TimeNum")]
        public int? TimeNum { get; set; }
        /// <summary>
        /// 交易次数
        /// </summary>
        [SugarColumn(ColumnName = "Num")]
        public int Num { get; set; }
        /// <summary>
        /// 缴费开始时间
        /// </summary>
        [SugarColumn(ColumnName = "Btime")]
        public DateTime? Btime { get; set; }
        /// <summary>
        /// 缴费截至时间
        /// </summary>
        [SugarColumn(ColumnName = "Etime")]
        public DateTime? Etime { get; set; }
        /// <summary>
        /// 车场编号
        /// </summary>
        [SugarColumn(ColumnName = "OrgId")]
        public string OrgId { get; set; }
        /// <summary>
        /// 确认状态
        /// </summary>
        [SugarColumn(ColumnName = "ConfirmState")]
        public int ConfirmState { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string PayName { get; set; }

        /// <summary>
        /// 优惠活动
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string FreeName { get; set; }
    }
}
