using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 优免规则 (y_optimalfree)
    /// </summary>
    public partial class OptimalFreeLogic : BaseLogic<OptimalFree>
    {
        public List<OptimalFree> GetList()
        {
            return Query(null, null, "Fid");
        }

        /// <summary>
        /// 某类型的规则 (2.车辆类型 3.优免类型)
        /// </summary>
        public List<OptimalFree> GetList(int type)
        {
            return Query("Type = @type", new { type }, "Fid");
        }
    }
}
