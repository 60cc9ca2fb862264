using System.Web;

namespace Renvavex.WebUI.Areas.PBusiness.Models
{
    /// <summary>
    /// 固定车辆额度信息一览
    /// </summary>
    public class FixTrafficInfo
    {
        /// <summary>
        /// 车牌号
        /// </summary>
       public string PlateNo { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public string MembersId { get; set; }
        /// <summary>
        /// 额度时长
        /// </summary>
        public string Num { get; set; }
        /// <summary>
        /// 系统时间
        /// </summary>
        public string ServerTime { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string Name { get; set; }
    }
}
