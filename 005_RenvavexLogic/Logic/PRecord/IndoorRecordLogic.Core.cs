using Renvavex.Entity.PRecord;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 场内记录 (r_indoorrecord)
    /// </summary>
    public partial class IndoorRecordLogic : BaseLogic<IndoorRecord>
    {
        /// <summary>
        /// 车牌最新的场内记录
        /// </summary>
        public IndoorRecord GetInOutRecord(string plateNo)
        {
            return Query("InPlate = @plateNo", new { plateNo }, "InTime DESC").FirstOrDefault();
        }
    }
}
