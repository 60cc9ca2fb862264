using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    public partial class ChannelLogic : BaseLogic<Channel>
    {
        /// <summary>
        /// 车道列表
        /// </summary>
        public List<Channel> GetList()
        {
            return Query(null, null, "Id");
        }
    }
}
