using System.Web;

namespace Renvavex.WebUI.Areas.PBusiness.Models
{
    /// <summary>
    /// 固定车
    /// </summary>
    public class FixCar
    {
        /// <summary>
        /// Every member is a string, including times, counts and the black/white flag, so
        /// BlackWhite is compared as "1" or "0" text.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNo { get; set; }
        /// <summary>
        /// 车辆名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// 车位数量
        /// </summary>
        public string PlaceNum { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 黑白名单(白名单：1  黑名单:0)
        /// </summary>
        public string BlackWhite { get; set; }
        /// <summary>
        /// 业态名称
        /// </summary>
        public string BusinessName { get; set; }
        /// <summary>
        /// FullName, AverageName and Other have no description, so check where they are filled
        /// before relying on their contents.
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// 创建用户名
        /// </summary>
        public string CreateId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 修改用户名
        /// </summary>
        public string UpdateId { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>   
        public string UpdateTime { get; set; }
        /// <summary>
        /// 回收状态
        /// </summary>
        public string RecyclingState { get; set; }
        public string AverageName { get; set; }
        public string Other { get; set; }
    }
}
