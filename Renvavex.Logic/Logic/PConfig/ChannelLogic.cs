/*
 * Lists, pages, enables and disables lanes, and maps lane lists by numeric id.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 车道 (p_channel)
    /// </summary>
    public class ChannelLogic : BaseLogic<Channel>
    {
        /// <summary>
        /// 车道列表转为 车道ID -> 车道
        /// </summary>
        public static Dictionary<int, Channel> LaneConfigListToMap(List<Channel> list)
        {
            var map = new Dictionary<int, Channel>();
            foreach (var item in list)
            {
                // Id is a string here; a non-numeric Id throws FormatException, and a repeated id
                // keeps the last item.
                map[int.Parse(item.Id)] = item;
            }
            return map;
        }

        /// <summary>
        /// 车道列表
        /// </summary>
        public List<Channel> GetList()
        {
            return Query(null, null, "Id");
        }

        /// <summary>
        /// State 2 marks the lane disabled; EnableChannelByID restores 1.
        /// </summary>
        public void DisableChannelByID(int id)
        {
            Execute("UPDATE p_channel SET State = 2 WHERE Id = @id", new { id });
        }

        public void EnableChannelByID(int id)
        {
            Execute("UPDATE p_channel SET State = 1 WHERE Id = @id", new { id });
        }

        /// <summary>
        /// 分页查询, keyWord 匹配车道名称
        /// </summary>
        public List<Channel> GetList(int pageIndex, int pageSize, string keyWord, ref int recordCount)
        {
            // With no keyword the where text is null and the %…% parameter goes unused.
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
            // Only InOutType 1 counts as an entrance, ordered by Id.
            return Query("InOutType = 1", null, "Id");
        }
    }
}
