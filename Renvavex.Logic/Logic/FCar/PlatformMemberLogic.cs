/*
 * Looks up a plate's enabled membership on a given platform, taking the most recently created row
 * when several match.
 */
using Renvavex.Entity.FCar;
using Renvavex.Entity.MobilePay;
using System.Linq;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 平台会员 (y_platformmember)
    /// </summary>
    public class PlatformMemberLogic : BaseLogic<PlatformMember>
    {
        /// <summary>
        /// 车牌在平台上启用的会员, 无则 null
        /// </summary>
        public PlatformMember GetPlateNo(string plateNo, int platformId)
        {
            return Query("PlateNo = @plateNo AND PlatformId = @platformId AND State = @state", new { plateNo, platformId, state = (int)PlatformState.Startup }, "CreateTime DESC").FirstOrDefault();
        }
    }
}
