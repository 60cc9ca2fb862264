using Renvavex.Entity.PRecord;
using SqlSugar;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 出入记录 (r_inoutrecord): 路政 / 台北 Pay / 車麻吉 上传状态 (TrafficUpload)
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 在场记录分页 (where 为 SQL 条件), 入场时间顺序
        /// </summary>
        public List<InOutRecord> GetInList(int pageIndex, int pageSize, out int total, string where)
        {
            total = 0;
            return GetInList(pageIndex, pageSize, ref total, where, OrderByType.Asc);
        }

        /// <summary>
        /// 记录 (PId 以逗号分隔) 的上传状态
        /// </summary>
        public int UpdateTrafficState(string pIds, int trafficUpload)
        {
            return Execute("UPDATE r_inoutrecord SET TrafficUpload = @trafficUpload WHERE PId IN @ids", new { trafficUpload, ids = pIds.Split(',') });
        }

        /// <summary>
        /// 台北 Pay 入场通知结果: 无卡扣款编号与上传状态
        /// </summary>
        public int UpdateInOutUpload(int pId, string cardlessId, int trafficUpload)
        {
            return Execute("UPDATE r_inoutrecord SET CardlessId = @cardlessId, TrafficUpload = @trafficUpload WHERE PId = @pId", new { pId, cardlessId, trafficUpload });
        }

        /// <summary>
        /// 車麻吉入场上传结果: 停车记录编号 (入口标记号) 与上传状态
        /// </summary>
        public int CMJInOutUpload(int pId, string parkingRecordId, int trafficUpload)
        {
            return Execute("UPDATE r_inoutrecord SET InLogoNo = @parkingRecordId, TrafficUpload = @trafficUpload WHERE PId = @pId", new { pId, parkingRecordId, trafficUpload });
        }
    }
}
