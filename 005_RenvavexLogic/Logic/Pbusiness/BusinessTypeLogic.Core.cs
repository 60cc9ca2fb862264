using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 业务类型 (y_businesstype)
    /// </summary>
    public partial class BusinessTypeLogic : BaseLogic<BusinessType>
    {
        public List<BusinessType> GetList()
        {
            return Query(null, null, "BId");
        }
    }
}
