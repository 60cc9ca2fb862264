using Renvavex.Entity.PRecord;
using System;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 优惠积分充值记录 (r_discountpointstopuprecord)
    /// </summary>
    public partial class DiscountPointsTopUpLogic : BaseLogic<DiscountPointsRecord>
    {
        /// <summary>
        /// 新增记录, 无编号时给新编号
        /// </summary>
        public new int Insert(DiscountPointsRecord record)
        {
            if (string.IsNullOrEmpty(record.TopUpID))
            {
                record.TopUpID = Guid.NewGuid().ToString("N");
            }
            return base.Insert(record);
        }
    }
}
