using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 支付方式 (y_paytype)
    /// </summary>
    public partial class PayTypeLogic : BaseLogic<PayType>
    {
        public List<PayType> GetList()
        {
            return Query(null, null, "Pid");
        }
    }
}
