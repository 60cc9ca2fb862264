/*
 * Reads pay-at-exit recognitions and always takes the newest rows by CreateTime. It returns one
 * row per channel for the overview list, or the single latest row for a record at one exit or for
 * one exit.
 */
using Renvavex.Entity.PRecord;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 出口待缴费记录 (r_outpayrecord)
    /// </summary>
    public class OutPayRecordLogic : BaseLogic<OutPayRecord>
    {
        /// <summary>
        /// 每个出口最新的识读记录, 带通道名称
        /// </summary>
        public List<IdentifyInfo> GetList()
        {
            // The correlated subquery keeps each channel's rows at that channel's latest
            // CreateTime, so two rows sharing that time both appear. A null OperateType comes back
            // as 0, and IdentifyTime is already formatted text.
            return Rows<IdentifyInfo>("SELECT o.RecordId, o.PlateNo, c.ChannelName, DATE_FORMAT(o.CreateTime, '%Y-%m-%d %H:%i:%s') AS IdentifyTime, " +
                "COALESCE(o.OperateType, 0) AS OperateType, o.Remark FROM r_outpayrecord o LEFT JOIN p_channel c ON c.Id = o.Channel " +
                "WHERE o.CreateTime = (SELECT MAX(x.CreateTime) FROM r_outpayrecord x WHERE x.Channel = o.Channel) ORDER BY o.CreateTime DESC");
        }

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
