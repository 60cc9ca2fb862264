using Renvavex.Entity.PConfig;
using System.Linq;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 系统配置 (p_allocation)
    /// </summary>
    public class AllocationLogic : BaseLogic<Allocation>
    {
        /// <summary>
        /// 配置行 (第一行)
        /// </summary>
        public Allocation Get()
        {
            // When several rows exist, the one with the lowest Id is treated as the configuration.
            return Query(null, null, "Id").FirstOrDefault();
        }
    }
}
