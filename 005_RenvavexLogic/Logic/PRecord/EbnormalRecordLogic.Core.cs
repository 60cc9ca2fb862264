using Renvavex.Entity.PRecord;
using System;
using System.Data;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 异常记录 (r_ebnormalrecord)
    /// </summary>
    public partial class EbnormalRecordLogic : BaseLogic<EbnormalRecord>
    {
        /// <summary>
        /// 操作员在时间段内某类型的异常记录数: Num
        /// </summary>
        public DataTable GroupFreeEbnormalRecord(string userName, DateTime begin, DateTime end, int type)
        {
            return DataTableQuery.Table("SELECT COUNT(*) AS Num FROM r_ebnormalrecord WHERE OperateName = @userName AND OperateTime >= @begin AND OperateTime <= @end AND LogType = @type",
                new { userName, begin, end, type });
        }
    }
}
