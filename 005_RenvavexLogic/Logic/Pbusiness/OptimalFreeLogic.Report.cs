using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 优惠 (y_optimalfree)
    /// </summary>
    public partial class OptimalFreeLogic : BaseLogic<OptimalFree>
    {
        /// <summary>
        /// 全部优惠
        /// </summary>
        public List<OptimalFree> GetList()
        {
            return Query(null, null, "Fid");
        }
    }
}
