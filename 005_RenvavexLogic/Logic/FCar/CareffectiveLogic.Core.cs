using Renvavex.Entity.FCar;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 包期日志 (y_careffectivelog)
    /// </summary>
    public partial class CareffectiveLogic : BaseLogic<Careffectivelog>
    {
        /// <summary>
        /// 固定车有效包期的天数单价改为时段收费模式的单价
        /// </summary>
        public void UpdatAverageType(string id, int averageType, double unitPrice)
        {
            Execute("UPDATE y_careffectivelog SET RenewalPrice = @unitPrice WHERE IId = @id AND OperationState = 1 AND Etime >= NOW()", new { id, unitPrice });
        }
    }
}
