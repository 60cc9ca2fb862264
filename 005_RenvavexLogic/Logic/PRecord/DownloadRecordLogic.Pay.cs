using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    public partial class DownloadRecordLogic : BaseLogic<DownloadRecord>
    {
        public List<DownloadRecord> GetList(string where)
        {
            return Query(where, null, "CreateTime DESC");
        }
    }
}
