using Renvavex.Entity.PRecord;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 云端: ISUpload 1 待上传, 2 入场已上传, 3 出场已上传
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 按记录ID或无牌车编号取最新的记录
        /// </summary>
        public InOutRecord GetCardlessIdRecord(string cardlessId)
        {
            return Query("Id = @cardlessId OR CardlessId = @cardlessId", new { cardlessId }, "PId DESC LIMIT 1").FirstOrDefault();
        }

        /// <summary>
        /// 车道上的在场无牌车 (车牌为 plate), 最新的在前
        /// </summary>
        public List<InOutRecord> GetInNoPlateList(string plate, string channelId)
        {
            return Query("State = 1 AND InPlate = @plate AND InNum = @channelId", new { plate, channelId }, "InTime DESC, PId DESC");
        }

        /// <summary>
        /// 无牌车扫码入场: 给出的车牌记为校正车牌和无牌车编号
        /// </summary>
        public int UpdateNoPlate(string recordId, string remark, string newPlate)
        {
            return Execute("UPDATE r_inoutrecord SET InPorrectionPlate = @newPlate, CardlessId = @newPlate, Remark = @remark WHERE Id = @recordId", new { recordId, remark, newPlate });
        }

        /// <summary>
        /// 共享车位的车已扫码回场
        /// </summary>
        public void UpdateSharedWay(int pid)
        {
            Execute("UPDATE r_inoutrecord SET SharedLogo = 1 WHERE PId = @pid", new { pid });
        }

        /// <summary>
        /// state 1: 入场已上传, 2: 出场已上传 (pids 为逗号分隔的 PId)
        /// </summary>
        public void UpdateInOutUpload(int state, string pids)
        {
            Execute("UPDATE r_inoutrecord SET ISUpload = @upload WHERE PId IN @ids", new { upload = state + 1, ids = pids.Split(',').Select(int.Parse).ToArray() });
        }

        /// <summary>
        /// 车牌包含 plateNo 的在场记录
        /// </summary>
        public List<InOutRecord> GetInRecordList(string plateNo)
        {
            return Query("State = 1 AND (InPlate LIKE @plate OR InPorrectionPlate LIKE @plate)", new { plate = "%" + plateNo + "%" }, "InTime DESC");
        }
    }
}
