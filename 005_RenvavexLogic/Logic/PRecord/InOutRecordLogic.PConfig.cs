using Renvavex.Entity.PRecord;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 进出场记录 (r_inoutrecord)
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
    }
}
