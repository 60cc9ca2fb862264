using Renvavex.Entity.PRecord;
using System;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 组织共享车位日志 (r_orglog): RecordId 为当日在场记录ID (逗号分隔)
    /// </summary>
    public partial class OrgRecordLogic : BaseLogic<OrgLog>
    {
        /// <summary>
        /// 组织某日的日志
        /// </summary>
        public OrgLog GetOrgDataRecord(DateTime date, string orgId)
        {
            return Query("OrgId = @orgId AND DATE(Dtime) = DATE(@date)", new { orgId, date }).FirstOrDefault();
        }
    }
}
