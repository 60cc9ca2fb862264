namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    /// <summary>
    /// Prices and totals are float?, so large amounts lose precision. BusinessType codes such as
    /// "11", "2" and "15" compare as text.
    /// </summary>
    public class CareffectiveLog
    {

        /// <summary>
        /// ParkId and IId are string identifiers.
        /// </summary>
        public string ParkId { get; set; }

        public string IId { get; set; }

        /// <summary>
        /// RenewalPlate is the plate text as given. No normalisation happens here.
        /// </summary>
        public string RenewalPlate { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>

        public string Btime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>

        public string Etime { get; set; }

        /// <summary>
        /// RenewalType is a string, while RenewalPrice is a float?.
        /// </summary>
        public string RenewalType { get; set; }

        /// <summary>
        /// RenewalPrice is float? here but a string in CarEffective. Moving a value between the two
        /// needs a parse or a format step.
        /// </summary>
        public float? RenewalPrice { get; set; }
        /// <summary>
        /// 月租为租赁天数
        /// </summary>

        public int? DayNum { get; set; }

        /// <summary>
        /// 老系统月租总金额
        /// </summary>

        public float? Accounts { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>

        public float? PaidNo { get; set; }

        /// <summary>
        /// 描述
        /// </summary>

        public string Describe { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>

        public string CreateTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>

        public string CreateId { get; set; }

        /// <summary>
        /// 发起时间
        /// </summary>

        public string UpdateTime { get; set; }

        /// <summary>
        /// 发起人
        /// </summary>

        public string UpdateId { get; set; }

        /// <summary>
        /// 发起备注
        /// </summary>

        public string UpdateRemark { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>

        public string AuditName { get; set; }

        /// <summary>
        /// 审核时间
        /// </summary>

        public string AuditTime { get; set; }

        /// <summary>
        /// 审核备注
        /// </summary>

        public string AuditRemark { get; set; }

        /// <summary>
        /// 操作状态 (0 未发起  1 已发起 2已审核)
        /// </summary>

        public int? OperationState { get; set; }

        /// <summary>
        /// 审核状态 (0  未审核 1已审核) 
        /// </summary>

        public int? AuditState { get; set; }

        /// <summary>
        /// 财务
        /// </summary>

        public string FinaceName { get; set; }

        /// <summary>
        /// 财务时间
        /// </summary>

        public string FinaceTime { get; set; }

        /// <summary>
        /// 财务备注
        /// </summary>

        public string FinaceRemark { get; set; }

        /// <summary>
        /// 生效类型 ( 月租(11)  优惠券（2）   定额支付(15))
        /// </summary>

        public string BusinessType { get; set; }

        /// <summary>
        /// OperateType has no documented codes here. It is null when absent.
        /// </summary>
        public int? OperateType { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>

        public string OrderNum { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>

        public int? SourceType { get; set; }
    }
}
