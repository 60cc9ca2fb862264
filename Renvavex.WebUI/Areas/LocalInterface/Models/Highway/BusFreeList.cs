using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// Lists one vehicle's reductions. vehicleType is a string here but an int in the other Highway
    /// models.
    /// </summary>
    public class BusFreeList
    {
        /// <summary>
        /// 停车场id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 車牌號
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 車輛類型
        /// </summary>
        public string vehicleType { get; set; }

        /// <summary>
        /// 业务减免列表
        /// </summary>
        public List<BusFreeInfo> reducesList { get; set; }
    }
}
