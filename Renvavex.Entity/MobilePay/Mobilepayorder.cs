using SqlSugar;
using System;

namespace Renvavex.Entity.MobilePay
{
    /// <summary>
    /// 移动支付订单表
    /// </summary>
    [SugarTable("m_mobilepayorder")]
    public class Mobilepayorder : ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public long Id { get; set; }
        /// <summary>
        /// 停车场id
        /// </summary>
        [SugarColumn(ColumnName = "ParkId")]
        public long? ParkId { get; set; }
        /// <summary>
        /// 平台商户号
        /// </summary>
        [SugarColumn(ColumnName = "McrchantsId")]
        public string McrchantsId { get; set; }
        /// <summary>
        /// 威富通appId
        /// </summary>
        [SugarColumn(ColumnName = "AppId")]
        public string AppId { get; set; }
        /// <summary>
        /// 子商户subAppId
        /// </summary>
        [SugarColumn(ColumnName = "SubAppID")]
        public string SubAppID { get; set; }
        /// <summary>
        /// 商户号 子商户号
        /// </summary>
        [SugarColumn(ColumnName = "SubMcrchantsId")]
        public string SubMcrchantsId { get; set; }
        /// <summary>
        /// 业务类型 1.缴费 2.月租服务 3.泊车卡服务 4.团组 5小区宝 6.临停代缴
        /// </summary>
        [SugarColumn(ColumnName = "BusinessType")]
        public int? BusinessType { get; set; }
        /// <summary>
        /// 缴费记录ID
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        [SugarColumn(ColumnName = "MerchantsNum")]
        public string MerchantsNum { get; set; }
        /// <summary>
        /// 商品描述
        /// </summary>
        [SugarColumn(ColumnName = "GoodsDescribe")]
        public string GoodsDescribe { get; set; }
        /// <summary>
        /// openid
        /// </summary>
        [SugarColumn(ColumnName = "OpenID")]
        public string OpenID { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        [SugarColumn(ColumnName = "PayMoney")]
        public decimal? PayMoney { get; set; }
        /// <summary>
        /// 支付订单号 生成规则，平台ID|预生成订单时间（年月日时分秒）|顺序号
        /// </summary>
        [SugarColumn(ColumnName = "PayOrderNum")]
        public string PayOrderNum { get; set; }
        /// <summary>
        /// 快钱或威富通流水号
        /// </summary>
        [SugarColumn(ColumnName = "PlatformNum")]
        public string PlatformNum { get; set; }
        /// <summary>
        /// 支付渠道 1.快钱 2.威富通 3.惠停车 4.亿悠 
        /// </summary>
        [SugarColumn(ColumnName = "PayChannel")]
        public int? PayChannel { get; set; }
        /// <summary>
        /// 支付方式 1.微信app 2.微信扫码 3.微信公众号 4.支付宝 5.支付宝扫码 6.NFC闪付 7.银联扫码 8.微信代扫
        /// </summary>
        [SugarColumn(ColumnName = "PayType")]
        public int? PayType { get; set; }
        /// <summary>
        /// 支付状态 1:预生成 2：支付不成功 3：支付超时 4：支付成功 5：退款状态：退款中 6：全额退款！ 7：部分退款
        /// </summary>
        [SugarColumn(ColumnName = "PayStatue")]
        public int? PayStatue { get; set; }
        /// <summary>
        /// 订单类型 1订单未支付 2订单支付超时 3订单支支付并完成 5支付订单成功，但是停车缴费失败
        /// </summary>
        [SugarColumn(ColumnName = "OrderStatue")]
        public int? OrderStatue { get; set; }
        /// <summary>
        /// 支付有效期
        /// </summary>
        [SugarColumn(ColumnName = "PayValidTime")]
        public DateTime? PayValidTime { get; set; }
        /// <summary>
        /// 开始推送时间
        /// </summary>
        [SugarColumn(ColumnName = "PushBTime")]
        public DateTime? PushBTime { get; set; }
        /// <summary>
        /// 截止推送时间 
        /// </summary>
        [SugarColumn(ColumnName = "PushETime")]
        public DateTime? PushETime { get; set; }
        /// <summary>
        /// 推送状态 1.推送成功 2.推送失败
        /// </summary>
        [SugarColumn(ColumnName = "PushStatue")]
        public int? PushStatue { get; set; }
        /// <summary>
        /// 推送地址1
        /// </summary>
        [SugarColumn(ColumnName = "PushOneUrl")]
        public string PushOneUrl { get; set; }
        /// <summary>
        /// 推送地址2
        /// </summary>
        [SugarColumn(ColumnName = "PushTwoUrl")]
        public string PushTwoUrl { get; set; }
        /// <summary>
        /// 订单生成时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// 支付成功时间
        /// </summary>
        [SugarColumn(ColumnName = "PayTime")]
        public DateTime? PayTime { get; set; }
        /// <summary>
        /// 支付回调时间
        /// </summary>
        [SugarColumn(ColumnName = "CallBackTime")]
        public DateTime? CallBackTime { get; set; }
        /// <summary>
        /// 返回描述
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        [SugarColumn(ColumnName = "PayAddress")]
        public string PayAddress { get; set; }
    }
} 
