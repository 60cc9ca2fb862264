using Renvavex.Entity.PRecord;

namespace Renvavex.Logic.PRecord
{
    public partial class EbnormalRecordLogic : BaseLogic<EbnormalRecord>
    {
        /// <summary>
        /// 上传状态 (Upload): 1 待上传, 2 已上传
        /// </summary>
        public void UpdateState(int upload, string id)
        {
            Execute("UPDATE r_ebnormalrecord SET Upload = @upload WHERE Id = @id", new { upload, id });
        }
    }
}
