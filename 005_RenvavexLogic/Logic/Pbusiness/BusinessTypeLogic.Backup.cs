using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 费用计费方式 (y_businesstype)
    /// </summary>
    public partial class BusinessTypeLogic : BaseLogic<BusinessType>
    {
        /// <summary>
        /// 全部计费方式
        /// </summary>
        public List<BusinessType> GetList()
        {
            return Query(null, null, "BId");
        }
    }
}
