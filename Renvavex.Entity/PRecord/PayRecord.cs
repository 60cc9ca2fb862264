namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 支付记录
    /// </summary>
    public class PayRecord
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNo { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNum { get; set; }
        /// <summary>
        /// 入场时间
        /// </summary>
        public string InTime { get; set; }
        /// <summary>
        /// 出场时间
        /// </summary>
        public string OutTime { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public string PayAmount { get; set; }
        /// <summary>
        /// 停车时长
        /// </summary>
        public string TimeNum { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayName { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public string MembersId { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string PayTime { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string CreateName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 优惠券类型
        /// </summary>
        public string FreeName { get; set; }
        /// <summary>
        /// 支付类型
        /// </summary>
        public int PayType { get; set; }
        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrgId { get; set; }
        /// <summary>
        /// 出入场状态
        /// </summary>
        public string InOutState { get; set; }
        /// <summary>
        /// 出场备注
        /// </summary>
        public string ORemark { get; set; }

        /// <summary>
        /// 发票类型1未开发 2个人发票 3单位发票 4离场开票
        /// </summary>
        public string Invoice { get; set; }
        /// <summary>
        /// 纳税识别号
        /// </summary>
        public string TaxID { get; set; }
        /// <summary>
        /// 发票校验码
        /// </summary>
        public string VerificationCode { get; set; }
    }
}
