/*
 * Lists business types ordered by BId, either all of them or paged with an optional filter on the
 * business name.
 */
using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 业务类型 (y_businesstype)
    /// </summary>
    public class BusinessTypeLogic : BaseLogic<BusinessType>
    {
        public List<BusinessType> GetList()
        {
            return Query(null, null, "BId");
        }

        /// <summary>
        /// 分页查询, keyWord 匹配业务名称
        /// </summary>
        public List<BusinessType> GetList(int pageIndex, int pageSize, string keyWord, out int count)
        {
            // An empty keyWord drops the condition, but the parameter is still passed as "%%". A
            // keyWord of "A" becomes "%A%", a contains match on BusinessName.
            var where = string.IsNullOrEmpty(keyWord) ? null : "BusinessName LIKE @keyWord";
            return QueryPage(where, new { keyWord = "%" + keyWord + "%" }, "BId", pageIndex, pageSize, out count);
        }
    }
}
