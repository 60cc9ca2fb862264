/*
 * Reads and updates progress rows. The latest row for a RecordType is the one with the highest Id.
 * An update sets RecordId, State and the database's current time on one row chosen by Id.
 */
using Renvavex.Entity.PRecord;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 处理进度 (r_uploadrecord): RecordType 7 出入记录备份, 8 收费记录备份; RecordId 为处理到的时间
    /// </summary>
    public class UploadrecordLogic : BaseLogic<uploadrecord>
    {
        public uploadrecord GetUploadrecord(int recordType)
        {
            return Query("RecordType = @recordType", new { recordType }, "Id DESC").FirstOrDefault();
        }

        public void UpdateReocrdInfo(string id, string recordId, int state)
        {
            Execute("UPDATE r_uploadrecord SET RecordId = @recordId, State = @state, UpdateTime = NOW() WHERE Id = @id", new { id, recordId, state });
        }
    }
}
