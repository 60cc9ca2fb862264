using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    public partial class ChannelLogic
    {
        /// <summary>
        /// 全部车道, 按编号
        /// </summary>
        public List<Channel> GetList()
        {
            return Query(null, null, "Id");
        }
    }
}
