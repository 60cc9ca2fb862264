/*
 * Queries the plate-recognition log in three ways: a time-range list for one direction, a paged
 * list joined to channel names, and per-day, per-channel counts. The paged list wraps the table in
 * subquery A, so caller conditions must name its columns as A.x.
 */
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 车牌识别记录 (r_licencerecoginelog)
    /// </summary>
    public class LicencerecogineRecordLogic : BaseLogic<LicencerecogineRecord>
    {
        /// <summary>
        /// 时间段内的识别记录 (type 1 入口, 2 出口)
        /// </summary>
        public List<LicencerecogineRecord> LicencerecogineRecordList(DateTime begin, DateTime end, int type)
        {
            // Both ends of the time range are included.
            return Query("RecognizeTime >= @begin AND RecognizeTime <= @end AND InOutType = @type", new { begin, end, type }, "RecognizeTime");
        }

        /// <summary>
        /// 分页查询识别日志 (A) 及其车道名称; where 为 SQL 条件
        /// </summary>
        public List<LicencerecogineRecord> List(int pageIndex, int pageSize, out int total, string where)
        {
            // The LEFT JOIN keeps log rows whose Channel matches no channel; their ChannelName is
            // null.
            return JoinQuery.Page<LicencerecogineRecord>("A.*, B.ChannelName", $"(SELECT {SelectColumns} FROM `{Table}`) A LEFT JOIN p_channel B ON B.Id = A.Channel",
                where, null, "A.RecognizeTime DESC", pageIndex, pageSize, out total);
        }

        /// <summary>
        /// 每日每车道识别数: 列 Date (yyyy-MM-dd), Num, Channel
        /// </summary>
        public DataTable Traffic(string where)
        {
            // Each result row is one day on one lane, sorted by day and then by lane.
            return DataTableQuery.Table($"SELECT DATE_FORMAT(RecognizeTime, '%Y-%m-%d') AS Date, COUNT(*) AS Num, Channel FROM `{Table}`{Where(where)}"
                + " GROUP BY DATE_FORMAT(RecognizeTime, '%Y-%m-%d'), Channel ORDER BY Date, Channel");
        }
    }
}
