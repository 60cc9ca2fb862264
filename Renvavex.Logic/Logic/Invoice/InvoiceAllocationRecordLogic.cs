/*
 * Reads and records invoice number allocations per payment machine. Periods are keyed by YM, a
 * Minguo year followed by the even month that closes the two-month period. A new allocation is
 * refused when its InvoiceAllocationID already exists. The latest row per machine can be turned
 * into a PosID map.
 */
using Renvavex.Entity.Invoice;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.Invoice
{
    /// <summary>
    /// 发票号码配发 (r_invoiceallocationrecord)
    /// </summary>
    public class InvoiceAllocationRecordLogic : BaseLogic<InvoiceAllocationRecord>
    {
        /// <summary>
        /// 缴费机当前年月 (民国年 + 双月) 的配发
        /// </summary>
        public InvoiceAllocationRecord GetCurrentYMInvoiceAllocation(int posId)
        {
            var now = DateTime.Now;
            // Year minus 1911, then the month rounded up to even: month 3 gives (3+1)/2*2 = 4 and
            // month 4 gives 5/2*2 = 4, both "04". Month 11 and month 12 give "12".
            var ym = (now.Year - 1911).ToString() + ((now.Month + 1) / 2 * 2).ToString("00");
            return Query("PosID = @posId AND YM = @ym", new { posId, ym }, "Id DESC").FirstOrDefault();
        }

        /// <summary>
        /// 新增配发, 返回 1; 同一配号 (InvoiceAllocationID: 字轨-起号-迄号) 已有则不新增, 返回 0
        /// </summary>
        public new int Insert(InvoiceAllocationRecord record)
        {
            // The duplicate check and the insert are two separate calls. `new` hides the base
            // Insert, so only calls typed as InvoiceAllocationRecordLogic get the check.
            if (Query("InvoiceAllocationID = @InvoiceAllocationID", new { record.InvoiceAllocationID }).Any())
            {
                return 0;
            }
            return base.Insert(record);
        }

        /// <summary>
        /// 每台缴费机最新一次的配发
        /// </summary>
        public List<InvoiceAllocationRecord> GetLatestInvoiceStatus()
        {
            // MAX(Id) per PosID picks each machine's highest-Id row, taken as its latest.
            return Query("Id IN (SELECT MAX(Id) FROM r_invoiceallocationrecord GROUP BY PosID)", null, "PosID");
        }

        /// <summary>
        /// PosID -> 配发
        /// </summary>
        public static Dictionary<int, InvoiceAllocationRecord> ListToDict(List<InvoiceAllocationRecord> list)
        {
            var dict = new Dictionary<int, InvoiceAllocationRecord>();
            foreach (var item in list)
            {
                // The indexer overwrites rather than throws, so for a repeated PosID the last item
                // in the list wins.
                dict[item.PosID] = item;
            }
            return dict;
        }

        /// <summary>
        /// 缴费机下一期 (下个双月, 民国年 + 双月) 的配发, 还没领则 null
        /// </summary>
        public InvoiceAllocationRecord GetNextYMInvoiceAllocation(int posId)
        {
            // Adding two months moves into the following period and rolls the year. Month 11
            // becomes month 1 of the next year, giving year+1 and (1+1)/2*2 = "02".
            var next = DateTime.Now.AddMonths(2);
            var ym = (next.Year - 1911).ToString() + ((next.Month + 1) / 2 * 2).ToString("00");
            return Query("PosID = @posId AND YM = @ym", new { posId, ym }, "Id DESC").FirstOrDefault();
        }
    }
}
