/*
 * Backs up charge records and reads them back for payment reports. Most reads go through a derived
 * table that joins each backed-up charge with its pay type name, its discount, and the backed-up
 * in/out record times. Callers' where clauses therefore address those joined column names, and the
 * same source feeds paging, export and one of the operator groupings. Report columns are mostly
 * cast or defaulted to text. Grouped and daily sums come back as DataTables from DataTableQuery.
 */
using Renvavex.Entity.BackRecord;
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 收费记录备份 (r_chargerecordbackup)
    /// </summary>
    public class ChargeRecordbackupLogic : BaseLogic<ChargeRecordbackup>
    {
        /// <summary>
        /// 备份 (已备份的行号跳过)
        /// </summary>
        public void Insert(List<ChargeRecordbackup> list)
        {
            foreach (var item in list)
            {
                // Each item costs its own count query before the insert, so a Rid already present
                // leaves the existing row untouched. A list holding the same Rid twice inserts
                // only the first, because the second check sees the first insert.
                if (Scalar<int>("SELECT COUNT(*) FROM r_chargerecordbackup WHERE Rid = @Rid", new { item.Rid }) == 0)
                {
                    Insert(item);
                }
            }
        }

        /// <summary>
        /// 支付记录连同支付方式名称与优惠 (Type = 优惠类型) 及入出场时间, 条件用其列名
        /// </summary>
        private const string PaySource = "(SELECT c.*, p.PayName, f.Type, f.Name FreeName, r.InTime, r.OutTime FROM `r_chargerecordbackup` c"
            + " LEFT JOIN `y_paytype` p ON p.Pid = c.PayType LEFT JOIN `y_optimalfree` f ON f.Fid = c.FreeId"
            + " LEFT JOIN `r_inoutrecordbackup` r ON r.Id = c.LogId) t";

        /// <summary>
        /// PayRecord 列 (报表逐栏 ToString, 故文字栏不为 NULL)
        /// </summary>
        private const string PayColumns = "CAST(LogId AS CHAR) Id, PlateNo, OrderNum, IFNULL(DATE_FORMAT(InTime, '%Y-%m-%d %H:%i:%s'), '') InTime,"
            + " IFNULL(DATE_FORMAT(OutTime, '%Y-%m-%d %H:%i:%s'), '') OutTime, IFNULL(CAST(PayAmount AS CHAR), '') PayAmount, IFNULL(CAST(TimeNum AS CHAR), '') TimeNum,"
            + " IFNULL(PayName, '') PayName, MembersId, IFNULL(DATE_FORMAT(PayTime, '%Y-%m-%d %H:%i:%s'), '') PayTime,"
            + " IFNULL(DATE_FORMAT(CreateTime, '%Y-%m-%d %H:%i:%s'), '') CreateTime, IFNULL(CreateName, '') CreateName,"
            + " IFNULL(ChargeRemark, '') Remark, IFNULL(FreeName, '') FreeName, PayType, IFNULL(OrgId, '') OrgId, IFNULL(ORemark, '') ORemark";

        /// <summary>
        /// 支付记录分页 (Id 为入出场记录编号)
        /// </summary>
        public List<PayRecord> PGetPayRecordList(int page, int limit, ref int total, string where)
        {
            // JoinQuery.Page pages over the derived table aliased t, so where must use its column
            // names such as PayTime, FreeName or Type. The out count is copied into the caller's
            // ref total.
            var list = JoinQuery.Page<PayRecord>(PayColumns, PaySource, where, null, "PayTime DESC", page, limit, out int count);
            total = count;
            return list;
        }

        /// <summary>
        /// 支付记录 (导出)
        /// </summary>
        public List<PayRecord> GetPayRecordList(string where)
        {
            // Uses the same columns and source as the paged query, but with no limit, newest
            // payment first. A blank where returns every backed-up payment.
            return Rows<PayRecord>("SELECT " + PayColumns + " FROM " + PaySource + Where(where) + " ORDER BY PayTime DESC");
        }

        /// <summary>
        /// 按操作员与支付方式统计: Type, OperateName, PaySum, PayCount
        /// </summary>
        public DataTable GroupUserPay(string where)
        {
            // Groups the raw table, so where may only use r_chargerecordbackup columns. Here Type
            // is the pay type code.
            return Group("`r_chargerecordbackup`", where);
        }

        /// <summary>
        /// 同上, 条件可含优惠类型 (Type)
        /// </summary>
        public DataTable GroupUserPays(string where)
        {
            // Groups the joined source instead, so where can also filter on the discount Type or
            // on the in/out times.
            return Group(PaySource, where);
        }

        private static DataTable Group(string source, string where)
        {
            // Sums and counts are cast to text. There is one row per operator and pay type pair;
            // for example, two operators each taking two pay types give four rows.
            return DataTableQuery.Table("SELECT CAST(PayType AS CHAR) Type, CreateName OperateName, CAST(SUM(PayAmount) AS CHAR) PaySum, CAST(COUNT(*) AS CHAR) PayCount FROM "
                + source + Where(where) + " GROUP BY CreateName, PayType");
        }

        /// <summary>
        /// 一笔入出场记录的支付记录
        /// </summary>
        public List<ChargeRecordbackup> GetList(string recordId)
        {
            // Joins the pay type and discount names for one in/out record, oldest payment first.
            // recordId is bound as a parameter.
            return Rows<ChargeRecordbackup>("SELECT c.*, p.PayName, f.Name FreeName FROM `r_chargerecordbackup` c LEFT JOIN `y_paytype` p ON p.Pid = c.PayType"
                + " LEFT JOIN `y_optimalfree` f ON f.Fid = c.FreeId WHERE c.LogId = @recordId ORDER BY c.PayTime", new { recordId });
        }

        /// <summary>
        /// 时间段内每天每种支付方式的笔数 Num 与金额 tm, 每天另有一行小计 (PayType 为空); andWhere 以 " and " 开头
        /// </summary>
        public DataTable GroupPayType(DateTime begin, DateTime end, string andWhere)
        {
            // WITH ROLLUP adds a per-day subtotal row with a null PayType and one grand total row
            // with a null Date, and the outer filter drops only the grand total. For example, two
            // days with two pay types each give four detail rows plus two subtotals. begin is
            // inclusive and end exclusive, and andWhere is appended as raw SQL.
            return DataTableQuery.Table("SELECT * FROM (SELECT DATE_FORMAT(PayTime, '%Y-%m-%d') AS `Date`, PayType, COUNT(*) AS Num, SUM(PayAmount) AS tm"
                + " FROM r_chargerecordbackup WHERE PayTime >= @begin AND PayTime < @end" + andWhere
                + " GROUP BY `Date`, PayType WITH ROLLUP) T WHERE `Date` IS NOT NULL", new { begin, end });
        }

        /// <summary>
        /// 按支付方式 (Type) 的金额 PaySum 与笔数 PayCount
        /// </summary>
        public DataTable GroupPayType(string where)
        {
            // This overload works over the raw table with no date split or subtotals, and its sums
            // and counts keep their numeric types.
            return DataTableQuery.Table("SELECT PayType AS Type, SUM(PayAmount) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecordbackup" + Where(where) + " GROUP BY PayType");
        }
    }
}
