/*
 * Reads LED text rows: all of them, paged with a keyword over the four content lines, or the first
 * row for a caption status.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// LED 内容 (p_ledcontent)
    /// </summary>
    public class LedcontentLogic : BaseLogic<Ledcontent>
    {
        public List<Ledcontent> GetList()
        {
            return Query(null, null, "Lid");
        }

        /// <summary>
        /// 分页查询, keyWord 匹配各行内容
        /// </summary>
        public List<Ledcontent> GetList(int pageIndex, int pageSize, string keyWord, out int recordCount)
        {
            // CONCAT_WS joins the four lines with spaces, so one LIKE covers every line. It also
            // matches across line boundaries.
            var where = string.IsNullOrEmpty(keyWord) ? null : "CONCAT_WS(' ', OneContent, TwoContent, ThreeContent, FourContent) LIKE @keyWord";
            return QueryPage(where, new { keyWord = "%" + keyWord + "%" }, "Lid", pageIndex, pageSize, out recordCount);
        }

        /// <summary>
        /// 某字幕状态 (Ledcontent.Type) 的内容, 没有则 null
        /// </summary>
        public Ledcontent Get(Generic.Enum.Channel.CaptionStatus status)
        {
            // When several rows share a type, the lowest Lid wins.
            return Query("Type = @type", new { type = (int)status }, "Lid").FirstOrDefault();
        }
    }
}
