using Renvavex.Generic.Enum;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 免费类型列表需要的参数
    /// </summary>
    public class OptimalFreeInfo
    {
        /// <summary>
        /// 优免类型
        /// </summary>
        public string Fid { get; set; }

        /// <summary>
        /// 优免类别，1-首次优免；2-渐城优免
        /// </summary>
        public int? Type { get; set; }

        /// <summary>
        /// 优免名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 优免时长/金额.返回的是单位小时，在使用时可以将小时转换分钟
        /// </summary>
        public double? AmountTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 优免额度类型  不能为null,=1指定时优免指定时间，=2表示优免固定金额
        /// </summary>
        public DiscountLimitType_ DiscountLimitType { get; set; }

        /// <summary>
        /// 优免最大值，封顶
        /// </summary>
        public double DiscountMaxValue { get; set; }
    }
}
