/*
 * Pages through, checks for duplicates of, and batch-inserts invoice track number ranges. The
 * duplicate check needs an exact match on machine, year, month, start and end.
 */
using Renvavex.Entity.Invoice;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.Invoice
{
    /// <summary>
    /// 发票字轨配号 (r_invoiceNo)
    /// </summary>
    public class InvoiceNoLogic : BaseLogic<InvoiceNo>
    {
        /// <summary>
        /// 分页查询 (where 为 SQL 条件)
        /// </summary>
        public List<InvoiceNo> GetRecordList(int pageIndex, int pageSize, out int recordCount, string where)
        {
            return QueryPage(where, null, "Id DESC", pageIndex, pageSize, out recordCount);
        }

        /// <summary>
        /// 已保存的同一字轨区间, 无则 null
        /// </summary>
        public InvoiceNo VerifyInvoiceNo(string machineNo, string year, string month, int ivSNo, int ivENo)
        {
            // A range that only overlaps a saved one, with different start or end numbers, is not
            // found.
            return Query("MachineNo = @machineNo AND InvoiceYear = @year AND InvoiceMonth = @month AND IvSNo = @ivSNo AND IvENo = @ivENo",
                new { machineNo, year, month, ivSNo, ivENo }).FirstOrDefault();
        }

        public int Insert(List<InvoiceNo> list)
        {
            // Each item is inserted by its own call and the reported rows are summed. An empty
            // list returns 0, and an exception part-way leaves the earlier items inserted.
            return list.Sum(item => Insert(item));
        }
    }
}
