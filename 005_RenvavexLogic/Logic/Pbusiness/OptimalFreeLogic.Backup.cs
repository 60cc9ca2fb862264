using Renvavex.Entity.Pbusiness;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 优惠方式 (y_optimalfree)
    /// </summary>
    public partial class OptimalFreeLogic : BaseLogic<OptimalFree>
    {
    }
}
