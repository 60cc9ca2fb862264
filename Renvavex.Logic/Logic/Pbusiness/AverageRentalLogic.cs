/*
 * Lists monthly rental types ordered by Id, either all of them or paged with an optional filter on
 * the type name.
 */
using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 月租种类 (y_averagerentaltype)
    /// </summary>
    public class AverageRentalLogic : BaseLogic<Averagerentaltype>
    {
        public List<Averagerentaltype> GetList()
        {
            return Query(null, null, "Id");
        }

        /// <summary>
        /// 分页查询, keyWord 匹配种类名称
        /// </summary>
        public List<Averagerentaltype> GetList(int pageIndex, int pageSize, string keyWord, out int count)
        {
            // An empty keyWord drops the condition, but the parameter is still passed as "%%". A
            // keyWord of "A" becomes "%A%", a contains match on TypeName.
            var where = string.IsNullOrEmpty(keyWord) ? null : "TypeName LIKE @keyWord";
            return QueryPage(where, new { keyWord = "%" + keyWord + "%" }, "Id", pageIndex, pageSize, out count);
        }
    }
}
