/*
 * Reads OptimalFree rules ordered by Fid: all of them, one page filtered by name, or only those
 * with State 1 for one type.
 */
using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 优免规则 (y_optimalfree)
    /// </summary>
    public class OptimalFreeLogic : BaseLogic<OptimalFree>
    {
        public List<OptimalFree> GetList()
        {
            return Query(null, null, "Fid");
        }

        /// <summary>
        /// 分页查询, keyWord 匹配活动名称
        /// </summary>
        public List<OptimalFree> GetList(int pageIndex, int pageSize, string keyWord, ref int totalCount)
        {
            // An empty keyword leaves no filter. Otherwise the keyword is wrapped in % for a
            // contains match, so abc matches any name holding abc.
            var where = string.IsNullOrEmpty(keyWord) ? null : "Name LIKE @keyWord";
            return QueryPage(where, new { keyWord = "%" + keyWord + "%" }, "Fid", pageIndex, pageSize, out totalCount);
        }

        /// <summary>
        /// 某类型 (1 通用 / 2 专享) 的启用规则
        /// </summary>
        public List<OptimalFree> GetList(int type)
        {
            return Query("Type = @type AND State = 1", new { type }, "Fid");
        }
    }
}
