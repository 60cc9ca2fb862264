using SqlSugar;
using System;

namespace Renvavex.Entity.MobilePay
{
    /// <summary>
    /// 交易回调记录表
    /// </summary>
    [SugarTable("m_mobilepaylog")]
    public class Mobilepaylog:ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public long Id { get; set; }
        /// <summary>
        /// 关联订单号
        /// </summary>
        [SugarColumn(ColumnName = "PayOrderNum")]
        public string PayOrderNum { get; set; }
        /// <summary>
        /// 回调渠道  1.威富通 2.惠停车 3.亿悠
        /// </summary>
        [SugarColumn(ColumnName = "PayChannel")]
        public int? PayChannel { get; set; }
        /// <summary>
        /// 回调内容
        /// </summary>
        [SugarColumn(ColumnName = "PayDescribe")]
        public string PayDescribe { get; set; }
        /// <summary>
        /// 回调时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// 类型 1.调用对接方接口 2.调用云平台其他接口
        /// </summary>
        [SugarColumn(ColumnName = "LType")]
        public int? LType { get; set; }
    }
}
