using Dapper;
using Renvavex.Entity.FCar;
using SqlSugar;
using System.Collections.Generic;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 固定车 (y_carinfo)
    /// </summary>
    public partial class ParkingCarLogic : BaseLogic<ParkingFixCar>
    {
        /// <summary>
        /// 按条件分页查询
        /// </summary>
        public List<ParkingFixCar> GetList(int pageIndex, int pageSize, List<IConditionalModel> conditions, ref int totalCount)
        {
            var param = new DynamicParameters();
            return QueryPage(ConditionsToWhere(conditions, param), param, "CreateTime DESC", pageIndex, pageSize, out totalCount);
        }
    }
}
