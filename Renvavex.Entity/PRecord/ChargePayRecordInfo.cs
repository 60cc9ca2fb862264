namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 缴费记录信息
    /// </summary>
    public class ChargePayRecordInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 入场时间
        /// </summary>
        public string InTime { get; set; }

        /// <summary>
        /// 出场时间
        /// </summary>
        public string OutTime { get; set; }
        
        /// <summary>
        /// 实收(元)
        /// </summary>
        public string Actual { get; set; }

        /// <summary>
        /// 应收(元)
        /// </summary>
        public string PayAmount { get; set; }

        /// <summary>
        /// 免费额(元)
        /// </summary>
        public string FreeCost { get; set; }

        /// <summary>
        /// 优惠额(元)
        /// </summary>
        public string PreferentialCost { get; set; }

        /// <summary>
        /// 电子票额(元)
        /// </summary>
        public string ElectronicCost { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string PayName { get; set; }

        /// <summary>
        /// 缴费时间
        /// </summary>
        public string PayTime { get; set; }

        /// <summary>
        /// 出场时间
        /// </summary>
        public string LastTime { get; set; }

        /// <summary>
        /// 停车时长
        /// </summary>
        public string StayTime { get; set; }

        /// <summary>
        /// 创建时间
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
        /// 优惠活动
        /// </summary>
        public string FreeName { get; set; }

        /// <summary>
        /// 缴费方式
        /// </summary>
        public int PayType { get; set; }

        /// <summary>
        /// 车场ID
        /// </summary>
        public string OrgId { get; set; }

        /// <summary>
        /// 外部/内部
        /// </summary>
        public string InOutState { get; set; }
        /// <summary>
        /// 缴费备注
        /// </summary>
        public string ORemark { get; set; }
    }
}
