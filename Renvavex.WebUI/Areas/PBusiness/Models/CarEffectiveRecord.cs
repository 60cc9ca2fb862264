using System.Web;

namespace Renvavex.WebUI.Areas.PBusiness.Models
{
    /// <summary>
    /// 车辆生效记录
    /// </summary>
    public class CarEffectiveRecord
    {
        /// <summary>
        /// 车辆生效
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 月租车开始时间
        /// </summary>
        public string Bltime { get; set; }
        /// <summary>
        /// 月租车结束时间
        /// </summary>
        public string Eltime { get; set; }
        /// <summary>
        /// 有效开始时间
        /// </summary>
        public string Btime { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNo { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string InTime { get; set; }
    }
}
