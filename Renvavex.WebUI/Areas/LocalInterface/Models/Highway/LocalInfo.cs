/*
 * Locates a parked vehicle within a lot, down to store, floor and berth. It is keyed by lot, plate
 * and business ID and carries a long timestamp.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    public class LocationInfo
    {
        public string parkingId { get; set; }//停車場Id
        public string plateId { get; set; }//车牌号
        public string bussinessId { get; set; }//业务Id
        public int vehicleType { get; set; }//车辆类型
        public string parkingStore { get; set; }//所在门店
        public string parkingFloor { get; set; }//所在楼层
        public string berthId { get; set; } //所在泊位
        public string remark { get; set; }//备注
        public long dataTime { get; set; }//时间戳
    }
}
