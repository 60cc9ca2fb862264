using Renvavex.Entity.Pbusiness;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 月租种类 (y_averagerentaltype)
    /// </summary>
    public partial class AverageRentalLogic : BaseLogic<Averagerentaltype>
    {
        public List<Averagerentaltype> GetList()
        {
            return Query(null, null, "Id");
        }
    }
}
