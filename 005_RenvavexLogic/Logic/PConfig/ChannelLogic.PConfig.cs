using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    public partial class ChannelLogic
    {
        /// <summary>
        /// 分页查询, keyWord 匹配车道名称
        /// </summary>
        public List<Channel> GetList(int pageIndex, int pageSize, string keyWord, ref int recordCount)
        {
            var where = string.IsNullOrEmpty(keyWord) ? null : "ChannelName LIKE @keyWord";
            var list = QueryPage(where, new { keyWord = "%" + keyWord + "%" }, "Id", pageIndex, pageSize, out int total);
            recordCount = total;
            return list;
        }

        /// <summary>
        /// 入口车道 (InOutType = 1)
        /// </summary>
        public List<Channel> GetEntranceList()
        {
            return Query("InOutType = 1", null, "Id");
        }
    }
}
