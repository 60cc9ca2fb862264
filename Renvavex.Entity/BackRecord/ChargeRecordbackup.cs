using SqlSugar;
using System;

namespace Renvavex.Entity.BackRecord
{
    /// <summary>
    /// 定义历史出入口充值记录对象模型
    /// </summary>
    [SugarTable("r_chargerecordbackup")]
    public class ChargeRecordbackup : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// 充值编号
        /// </summary>
        [SugarColumn(ColumnName = "Rid")]
        public string Rid { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        [SugarColumn(ColumnName = "OrderNum")]
        public string OrderNum { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        [SugarColumn(ColumnName = "EquipmentNo")]
        public string EquipmentNo { get; set; }

        /// <summary>
        /// 入出场记录编号
        /// </summary>
        [SugarColumn(ColumnName = "LogId")]
        public long LogId { get; set; }

        /// <summary>
        /// 充值会员
        /// </summary>
        [SugarColumn(ColumnName = "MembersId")]
        public string MembersId { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }

        /// <summary>
        /// 充值金额
        /// </summary>
        [SugarColumn(ColumnName = "PayAmount")]
        public double PayAmount { get; set; }

        /// <summary>
        /// 费用类型（1-未缴费(入场无), 2-线下支付, 3-扫码支付, 4-扫脸支付，5-闸机支付）
        /// </summary>
        [SugarColumn(ColumnName = "OType")]
        public int? OType { get; set; }

        /// <summary>
        /// 操作员编号
        /// </summary>
        [SugarColumn(ColumnName = "FreeId")]
        public string FreeId { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        [SugarColumn(ColumnName = "PayType")]
        public int? PayType { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        [SugarColumn(ColumnName = "PayTime")]
        public DateTime? PayTime { get; set; }

        /// <summary>
        /// 充值状态（0-未上传，1-已上传，3-手动充值,-2:上传失败）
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
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "ChargeRemark")]
        public string ChargeRemark { get; set; }

        /// <summary>
        /// 线下支付备注
        /// </summary>
        [SugarColumn(ColumnName = "ORemark")]
        public string ORemark { get; set; }

        /// <summary>
        /// 增加时长
        /// </summary>
        [SugarColumn(ColumnName = "TimeNum")]
        public int? TimeNum { get; set; }

        /// <summary>
        /// 订单数量
        /// </summary>
        [SugarColumn(ColumnName = "Num")]
        public int Num { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [SugarColumn(ColumnName = "Btime")]
        public DateTime? Btime { get; set; }

        /// <summary>
        /// 结束时间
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
        /// 支付名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string PayName { get; set; }

        /// <summary>
        /// 操作员名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string FreeName { get; set; }

    }
}
