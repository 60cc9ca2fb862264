/*
 * Backs up in/out records and reads the backup table for history lists, a single record, money
 * totals, and per-day or per-month exit statistics. Lists come from BaseLogic's table queries.
 * Totals and statistics come back as DataTables from raw SQL over the backup table.
 */
using Dapper;
using Renvavex.Entity.BackRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 出入记录备份 (r_inoutrecordbackup)
    /// </summary>
    public class InOutRecordbackupLogic : BaseLogic<InOutRecordbackup>
    {
        /// <summary>
        /// 备份 (已备份的记录ID跳过)
        /// </summary>
        public void Insert(List<InOutRecordbackup> list)
        {
            foreach (var item in list)
            {
                // A record whose Id is already backed up is skipped, so re-running a backup on the
                // same list adds nothing.
                if (Scalar<int>("SELECT COUNT(*) FROM r_inoutrecordbackup WHERE Id = @Id", new { item.Id }) == 0)
                {
                    Insert(item);
                }
            }
        }

        /// <summary>
        /// 按条件查询历史记录
        /// </summary>
        public List<InOutRecordbackup> GetList(string where)
        {
            return Query(where);
        }

        /// <summary>
        /// 历史出场记录分页 (出场时间倒序)
        /// </summary>
        public List<InOutRecordbackup> GetOutList(int page, int limit, ref int count, string where)
        {
            // count receives the number of all matching rows, not just the rows on this page.
            return QueryPage(where, null, "OutTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 历史出场记录 (导出)
        /// </summary>
        public List<InOutRecordbackup> GetOutList(string where)
        {
            // Same filter as the paged query, without a limit.
            return Query(where, null, "OutTime DESC");
        }

        /// <summary>
        /// 金额合计: Num, Actual, CashCost, FreeCost, MobileCost, OtherCost, ElectronicCost
        /// </summary>
        public DataTable GetPaySummary(string where)
        {
            // With no matching rows, Num is 0 and every SUM is null, since these sums are not
            // wrapped in IFNULL.
            return DataTableQuery.Table("SELECT COUNT(*) Num, SUM(Actual) Actual, SUM(CashCost) CashCost, SUM(FreeCost) FreeCost, SUM(MobileCost) MobileCost, "
                + $"SUM(OtherCost) OtherCost, SUM(ElectronicCost) ElectronicCost FROM `{Table}`{Where(where)}");
        }

        /// <summary>
        /// 单笔历史记录 (记录编号 Id)
        /// </summary>
        public InOutRecordbackup GetOutRecord(string id)
        {
            // id is bound as a parameter; null is returned when no record matches.
            return Query("Id = @id", new { id }).FirstOrDefault();
        }

        /// <summary>
        /// 时间段内出场记录按日期 (format) 的 应收/现金/折扣/行动/电子 合计, 车次 Num, 平均停留秒数 stayTime
        /// </summary>
        private static DataTable ParkingSum(string format, DateTime begin, DateTime end)
        {
            // Only rows with State 2 are counted, and BETWEEN includes both ends. format is put
            // straight into the SQL, and each group key is OutTime formatted by it. stayTime is
            // the average of OutTime minus InTime in seconds as a whole number; for example, stays
            // of 600 and 1200 seconds give 900.
            return DataTableQuery.Table($"SELECT DATE_FORMAT(OutTime, '{format}') AS `Date`, IFNULL(SUM(Actual), 0) AS Actual, IFNULL(SUM(CashCost), 0) AS CashCost,"
                + " IFNULL(SUM(FreeCost), 0) AS FreeCost, IFNULL(SUM(MobileCost), 0) AS MobileCost, IFNULL(SUM(ElectronicCost), 0) AS ElectronicCost, COUNT(*) AS Num,"
                + " CAST(IFNULL(AVG(TIMESTAMPDIFF(SECOND, InTime, OutTime)), 0) AS SIGNED) AS stayTime FROM r_inoutrecordbackup"
                + " WHERE State = 2 AND OutTime BETWEEN @begin AND @end GROUP BY `Date` ORDER BY `Date`", new { begin, end });
        }

        /// <summary>
        /// One row per day, keyed as yyyy-MM-dd.
        /// </summary>
        public DataTable GroupParkingSum(DateTime begin, DateTime end)
        {
            return ParkingSum("%Y-%m-%d", begin, end);
        }

        /// <summary>
        /// One row per calendar month, keyed as yyyy-MM, over the same inclusive range.
        /// </summary>
        public DataTable GroupMonthParkingSum(DateTime begin, DateTime end)
        {
            return ParkingSum("%Y-%m", begin, end);
        }
    }
}
