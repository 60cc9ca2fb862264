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
    }
}
