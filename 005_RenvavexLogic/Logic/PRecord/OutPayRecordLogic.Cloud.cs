using Renvavex.Entity.PRecord;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    public partial class OutPayRecordLogic : BaseLogic<OutPayRecord>
    {
        /// <summary>
        /// 记录在出口 outNum 最新的待缴费识别, 没有则 null
        /// </summary>
        public OutPayRecord GetOutPayRecord(string recordId, int outNum)
        {
            return Query("RecordId = @recordId AND Channel = @outNum", new { recordId, outNum }, "CreateTime DESC LIMIT 1").FirstOrDefault();
        }

        /// <summary>
        /// 出口 channel 最新的待缴费识别, 没有则 null
        /// </summary>
        public OutPayRecord GetOutPayRecord(int channel)
        {
            return Query("Channel = @channel", new { channel }, "CreateTime DESC LIMIT 1").FirstOrDefault();
        }
    }
}
