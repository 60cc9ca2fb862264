using System.Web;

namespace Renvavex.WebUI.Areas.PBusiness.Models
{
    /// <summary>
    /// 计费方案
    /// </summary>
    public class ChargePlanOne
    {

        /// <summary>
        /// 计费方案
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 车场类型
        /// </summary>
        public string AreaType { get; set; }

        /// <summary>
        /// 业态
        /// </summary>
        public string BusinessId { get; set; }
        /// <summary>
        /// 所在车场
        /// </summary>
        public string Area { get; set; }
        /// <summary>
        /// 车辆类型
        /// </summary>
        public string CarType { get; set; }
        /// <summary>
        /// 分日夜
        /// </summary>
        public string DayNightDifferent { get; set; }
        /// <summary>
        /// 白天开始时间
        /// </summary>
        public string DayStart { get; set; }
        /// <summary>
        ///  夜间开始时间
        /// </summary>
        public string NightStart { get; set; }
        /// <summary>
        /// 白天停车规则
        /// </summary>
        public string DayType { get; set; }
        /// <summary>
        /// 黄昏/未整点报价
        /// </summary>
        public string DayPrice { get; set; }

        /// <summary>
        /// 黄昏/未整单位
        /// </summary>
        public string DayUnit { get; set; }
        /// <summary>
        /// 正点/混合报价
        /// </summary>
        public string HDayPrice { get; set; }

        /// <summary>
        /// 正点/混合单位
        /// </summary>
        public string HDayUnit { get; set; }
        /// <summary>
        /// 夜晚报价
        /// </summary>
        public string NDayPrice { get; set; }

        /// <summary>
        /// 免费时段(针对夜晚报价时段)
        /// </summary>
        public string DayFreeTime { get; set; }
        /// <summary>
        /// 当日最高封顶价
        /// </summary>
        public string DayMaxCost { get; set; }

        /// <summary>
        /// 夜间停车规则
        /// </summary>
        public string NightType { get; set; }
        /// <summary>
        /// 黄昏/未整点报价
        /// </summary>
        public string NightPrice { get; set; }

        /// <summary>
        /// 黄昏/未整单位
        /// </summary>
        public string NightUnit { get; set; }
        /// <summary>
        /// 正点/混合报价
        /// </summary>
        public string HNightPrice { get; set; }

        /// <summary>
        /// 正点/混合单位
        /// </summary>
        public string HNightUnit { get; set; }
        /// <summary>
        /// 夜晚报价
        /// </summary>
        public string NNightPrice { get; set; }

        /// <summary>
        /// 免费时段(针对夜晚报价时段)
        /// </summary>
        public string NightFreeTime { get; set; }
        /// <summary>
        /// 当日最高封顶价
        /// </summary>
        public string NightMaxCost { get; set; }
        /// <summary>
        /// 免费时长
        /// </summary>
        public string TimeRound { get; set; }

        /// <summary>
        /// 减免时长
        /// </summary>
        public string ChangeRound { get; set; }

        /// <summary>
        /// 拆分类型
        /// </summary>
        public string DivisonType { get; set; }
        /// <summary>
        /// 单笔封顶价
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 最高封顶价
        /// </summary>
        public string MaxMoney { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// 特殊时段
        /// </summary>
        public string WrongPeaks { get; set; }
        /// <summary>
        /// 业态开始时间
        /// </summary>
        public string BWtime { get; set; }
        /// <summary>
        ///  业态结束时间
        /// </summary>
        public string EWtime { get; set; }
        /// <summary>
        /// 时间点
        /// </summary>
        public string Checkday { get; set; }
        /// <summary>
        /// 是否收费项目
        /// </summary>
        public int? IsCharge { get; set; }
        /// <summary>
        /// 混合计费时长
        /// </summary>
        public string CheckCycle { get; set; }
        /// <summary>
        /// 选中的时间点
        /// </summary>
        public string CheckCycleInfo { get; set; }
        /// <summary>
        /// 计费时段
        /// </summary>
        public string CheckDataTime { get; set; }
        /// <summary>
        /// 特殊时段
        /// </summary>
        public string CheckWrongPeak { get; set; }
    }
}
