/*
 * Reads voice content rows through the shared base queries: either a paged list filtered by a
 * substring of Content, or the whole table.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 语音内容 (p_voicecontent)
    /// </summary>
    public class VoiceContentLogic : BaseLogic<VoiceContent>
    {
        /// <summary>
        /// 分页查询, keyWord 匹配内容
        /// </summary>
        public List<VoiceContent> GetList(int pageIndex, int pageSize, string keyWord, out int count)
        {
            // With no keyWord, where stays null and the %% parameter goes unused.
            var where = string.IsNullOrEmpty(keyWord) ? null : "Content LIKE @keyWord";
            return QueryPage(where, new { keyWord = "%" + keyWord + "%" }, "Vid", pageIndex, pageSize, out count);
        }

        /// <summary>
        /// 全部语音内容
        /// </summary>
        public List<VoiceContent> GetList()
        {
            return GetListAll();
        }
    }
}
