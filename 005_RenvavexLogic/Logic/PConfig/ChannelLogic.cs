using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 车道 (p_channel)
    /// </summary>
    public partial class ChannelLogic : BaseLogic<Channel>
    {
        /// <summary>
        /// 车道列表转为 车道ID -> 车道
        /// </summary>
        public static Dictionary<int, Channel> LaneConfigListToMap(List<Channel> list)
        {
            var map = new Dictionary<int, Channel>();
            foreach (var item in list)
            {
                map[int.Parse(item.Id)] = item;
            }
            return map;
        }
    }
}
