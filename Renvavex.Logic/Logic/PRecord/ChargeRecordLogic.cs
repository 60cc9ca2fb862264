/*
 * Writes charge records and answers the reporting queries built on them. Every payment path
 * (mobile pay, vouchers, electronic sign bills) goes through InsertUnattendedOperate. It inserts
 * the charge first and only then updates the in/out record and adds any custom record. The read
 * side covers lookups by order or log, operator shift totals, daily and grouped summaries returned
 * as DataTable, and paged pay record listings assembled from PayRecordSource and PayRecordColumns.
 * Many methods paste a raw SQL condition from the caller into the statement.
 */
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 收费记录 (r_chargerecord): PayType 1 现金, 2 折扣; OType 1 出口, 2 中央, 5 缴费机, 6 缴费机折扣;
    /// ORemark "抵扣" 收费员抵扣, "折扣" 优惠券
    /// </summary>
    public class ChargeRecordLogic : BaseLogic<ChargeRecord>
    {
        /// <summary>
        /// 新增收费记录并修改出入记录 (custom 不为空时一并新增)
        /// </summary>
        public int InsertUnattendedOperate(ChargeRecord charge, InOutRecord record, ChargeCustomRecord custom)
        {
            // The follow-up writes run only when the charge row was inserted, and each is a
            // separate call. The return value is the charge insert's row count alone, not the
            // update's or the custom insert's.
            var rows = Insert(charge);
            if (rows > 0 && record != null)
            {
                new InOutRecordLogic().Update(record);
            }
            if (rows > 0 && custom != null)
            {
                new BaseLogic<ChargeCustomRecord>().Insert(custom);
            }
            return rows;
        }

        public List<ChargeRecord> GetChargeRecordList(string where)
        {
            // Ordered by PayTime ascending, oldest payment first.
            return Query(where, null, "PayTime");
        }

        /// <summary>
        /// 按订单号取收费记录 (折扣券的订单号为 券号$消费额, 按券号也找得到)
        /// </summary>
        public ChargeRecord GetChargeRecord(string orderNum)
        {
            // Coupon orders are stored as code$amount, so looking up ABC matches ABC itself or
            // ABC$50. With several matches, whichever row comes back first is returned.
            return Query("OrderNum = @orderNum OR OrderNum LIKE @coupon", new { orderNum, coupon = orderNum + "$%" }).FirstOrDefault();
        }

        /// <summary>
        /// 收费员自 dutyTime 起某收费方式的总额
        /// </summary>
        public double StatisticalDutyCharge(string userName, DateTime dutyTime, int operateType, int payType)
        {
            // Only settled charges (ChargeState 1) since dutyTime count, with no upper bound.
            // COALESCE turns an empty set into 0 instead of NULL.
            return Scalar<double>("SELECT COALESCE(SUM(PayAmount), 0) FROM r_chargerecord WHERE ChargeState = 1 AND CreateName = @userName AND PayTime >= @dutyTime AND OType = @operateType AND PayType = @payType",
                new { userName, dutyTime, operateType, payType });
        }

        /// <summary>
        /// 班次内按收费方式统计: PayType, PaySum, PayCount
        /// </summary>
        public object GroupStatisticalDutyCharge(string userName, DateTime begin, DateTime end, int operateType)
        {
            // Returns one StatisticalDuty per PayType within the inclusive begin-to-end range.
            return Rows<StatisticalDuty>("SELECT PayType, COALESCE(SUM(PayAmount), 0) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecord " +
                "WHERE ChargeState = 1 AND CreateName = @userName AND PayTime >= @begin AND PayTime <= @end AND OType = @operateType GROUP BY PayType",
                new { userName, begin, end, operateType });
        }

        /// <summary>
        /// 班次内的抵扣 (kind 1) 或优惠券 (kind 2): Amount, Num
        /// </summary>
        public DataTable GroupFreeDisDutyCharge(string userName, DateTime begin, DateTime end, int operateType, int kind)
        {
            // kind 1 selects 抵扣, and any other value selects 折扣. Amount is NULL when nothing
            // matches, while Num falls back to 0.
            return DataTableQuery.Table("SELECT SUM(PayAmount) AS Amount, COALESCE(SUM(Num), 0) AS Num FROM r_chargerecord WHERE ChargeState = 1 AND PayType = 2 " +
                "AND CreateName = @userName AND PayTime >= @begin AND PayTime <= @end AND OType = @operateType AND ORemark = @remark",
                new { userName, begin, end, operateType, remark = kind == 1 ? "抵扣" : "折扣" });
        }

        /// <summary>
        /// 记录的第一条折扣
        /// </summary>
        public ChargeRecord GetFistFreeRecord(string recordId)
        {
            // Takes the earliest by CreateTime, then Id; ORemark only needs to contain 折扣.
            return Query("LogId = @recordId AND PayType = 2 AND ORemark LIKE '%折扣%'", new { recordId }, "CreateTime, Id").FirstOrDefault();
        }

        /// <summary>
        /// 写入扫描凭证路径 (ORemark)
        /// </summary>
        public void UpdateScanningCredentials(ChargeRecord record)
        {
            // Only ORemark is written; other fields on record are ignored.
            Execute("UPDATE r_chargerecord SET ORemark = @ORemark WHERE Id = @Id", new { record.ORemark, record.Id });
        }

        /// <summary>
        /// 每日按收费方式: Date, PayType, tm 金额, Num 笔数 (extraWhere 以 and 开头)
        /// </summary>
        public DataTable GroupPayType(DateTime begin, DateTime end, string extraWhere)
        {
            // The range is half-open, with end excluded. extraWhere is pasted in raw, so it must
            // start with AND or be empty. Without it, charges of every ChargeState are counted.
            return DataTableQuery.Table("SELECT DATE_FORMAT(PayTime, '%Y-%m-%d') AS Date, PayType, SUM(PayAmount) AS tm, COUNT(*) AS Num FROM r_chargerecord " +
                $"WHERE PayTime >= @begin AND PayTime < @end {extraWhere} GROUP BY DATE_FORMAT(PayTime, '%Y-%m-%d'), PayType", new { begin, end });
        }

        /// <summary>
        /// 每日按优免: Date, FreeId, tm 金额, Num 张数
        /// </summary>
        public DataTable GroupFreeDiscount(DateTime begin, DateTime end)
        {
            // Num sums the Num column, the voucher count, rather than counting rows. Only settled
            // discount charges (PayType 2, ChargeState 1) are included.
            return DataTableQuery.Table("SELECT DATE_FORMAT(PayTime, '%Y-%m-%d') AS Date, FreeId, SUM(PayAmount) AS tm, SUM(Num) AS Num FROM r_chargerecord " +
                "WHERE PayTime >= @begin AND PayTime < @end AND PayType = 2 AND ChargeState = 1 GROUP BY DATE_FORMAT(PayTime, '%Y-%m-%d'), FreeId", new { begin, end });
        }

        /// <summary>
        /// 移动支付/积分: 新增收费记录 (及自定义收费记录) 并修改出入记录
        /// </summary>
        public int MobilePayOperate(InOutRecord record, ChargeRecord charge, ChargeCustomRecord custom)
        {
            // Arguments are reordered to charge, record, custom for the shared insert.
            return InsertUnattendedOperate(charge, record, custom);
        }

        /// <summary>
        /// 移动支付 (云端推送): 同 MobilePayOperate
        /// </summary>
        public int MobilePayOperates(InOutRecord record, ChargeRecord charge, ChargeCustomRecord custom)
        {
            return MobilePayOperate(record, charge, custom);
        }

        /// <summary>
        /// 优惠券: 新增收费记录并修改出入记录
        /// </summary>
        public int MobileVouchersOperate(InOutRecord record, ChargeRecord charge, ChargeCustomRecord custom)
        {
            return InsertUnattendedOperate(charge, record, custom);
        }

        /// <summary>
        /// 电子签单: 收费记录, 签单记录, 出入记录
        /// </summary>
        public int ElectronicSignBill(InOutRecord record, ChargeRecord charge, SignbillRecord sign)
        {
            var rows = InsertUnattendedOperate(charge, record, null);
            // The sign bill is inserted only after the charge insert succeeded, and the result is
            // then the sign insert's count. Otherwise the charge's non-positive count is returned.
            return rows > 0 ? new SignbillRecordLogic().Insert(sign) : rows;
        }

        /// <summary>
        /// 出入记录 (逗号分隔的记录ID) 的收费记录, Code 为支付方式的云端编码 (不是数字时为本地支付方式)
        /// </summary>
        public DataTable GetRecordList(string logIds)
        {
            // logIds is split on commas without trimming, so "a,b" binds a and b to the IN list,
            // while "a, b" binds " b". When no y_paytype row matches, C.Code is NULL, the REGEXP
            // test fails and the local PayType is used.
            return DataTableQuery.Table("SELECT A.LogId, A.PlateNo, IFNULL(A.PayAmount, 0) AS PayAmount, IFNULL(A.TimeNum, 0) AS TimeNum, IFNULL(A.Num, 0) AS Num, "
                + "IF(C.Code REGEXP '^[0-9]+$', C.Code, IFNULL(A.PayType, '')) AS Code, A.FreeId, A.EquipmentNo, A.OrderNum, A.CreateName, A.CreateTime, A.PayTime, A.ChargeRemark, A.ORemark, A.OrgId "
                + "FROM r_chargerecord A LEFT JOIN y_paytype C ON C.Pid = A.PayType WHERE A.ChargeState = 1 AND A.LogId IN @ids", new { ids = logIds.Split(',') });
        }

        /// <summary>
        /// 收费记录 (Id 以逗号分隔) 的发票已通知台北 Pay: 确认状态 2
        /// </summary>
        public int UpdateInvoiceInfo(string ids)
        {
            // Returns the number of rows changed; ids is split on commas like GetRecordList.
            return Execute("UPDATE r_chargerecord SET ConfirmState = 2 WHERE Id IN @ids", new { ids = ids.Split(',') });
        }

        /// <summary>
        /// The quotes are part of the constant so it can be interpolated straight into DATE_FORMAT.
        /// </summary>
        private const string Time = "'%Y-%m-%d %H:%i:%s'";

        /// <summary>
        /// 支付记录的列: Id 为出入场记录编号 (LogId); withInOut 时带出入场时间 (连接 r_inoutrecord B)
        /// </summary>
        private static string PayRecordSource(bool withInOut)
        {
            // B is joined only when withInOut, since only then do the columns reference it. C
            // supplies PayName and D the discount name.
            return "r_chargerecord A" + (withInOut ? " LEFT JOIN r_inoutrecord B ON B.Id = A.LogId" : "")
                + " LEFT JOIN y_paytype C ON C.Pid = A.PayType LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId";
        }

        private static string PayRecordColumns(bool withInOut)
        {
            // Ids and amounts come out as text. A missing TimeNum, payment name or discount name
            // comes out as an empty string, so callers get no nulls in those fields.
            return "CAST(A.LogId AS CHAR) AS Id, A.PlateNo, A.OrderNum, CAST(A.PayAmount AS CHAR) AS PayAmount, IFNULL(CAST(A.TimeNum AS CHAR), '') AS TimeNum,"
                + $" IFNULL(C.PayName, '') AS PayName, A.MembersId, DATE_FORMAT(A.PayTime, {Time}) AS PayTime, DATE_FORMAT(A.CreateTime, {Time}) AS CreateTime,"
                + " A.CreateName, A.ChargeRemark AS Remark, IFNULL(D.Name, '') AS FreeName, IFNULL(A.PayType, 0) AS PayType, A.OrgId, A.ORemark"
                + (withInOut ? $", DATE_FORMAT(B.InTime, {Time}) AS InTime, DATE_FORMAT(B.OutTime, {Time}) AS OutTime" : "");
        }

        private static List<PayRecord> PayRecords(string where, object param, int page, int limit, out int count, bool withInOut)
        {
            return JoinQuery.Page<PayRecord>(PayRecordColumns(withInOut), PayRecordSource(withInOut), where, param, "A.PayTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 支付记录 (带出入场时间) 分页; where 中与出入场记录同名的列写作 A.列名
        /// </summary>
        public List<PayRecord> GetPayRecordList(int page, int limit, ref int count, string where)
        {
            return PayRecords(where, null, page, limit, out count, true);
        }

        /// <summary>
        /// Passes 0 for page and limit and discards the count.
        /// </summary>
        public List<PayRecord> GetPayRecordList(string where)
        {
            return PayRecords(where, null, 0, 0, out _, true);
        }

        /// <summary>
        /// 支付记录分页 (不带出入场时间); area 不为空时只取该区域的出入场记录的支付
        /// </summary>
        public List<PayRecord> PGetPayRecordList(int page, int limit, ref int count, string where, string area)
        {
            // The existing condition is wrapped in parentheses so an OR inside it cannot bypass
            // the area test. "A.PayType = 2 OR A.PayType = 3" becomes "(A.PayType = 2 OR A.PayType
            // = 3) AND A.LogId IN (...)". A blank where becomes the area test alone.
            if (!string.IsNullOrEmpty(area))
            {
                where = (string.IsNullOrWhiteSpace(where) ? "" : "(" + where + ") AND ") + "A.LogId IN (SELECT Id FROM r_inoutrecord WHERE Area = @area)";
            }
            // area is always bound and goes unused when empty. B is not joined here, so where
            // cannot refer to it.
            return PayRecords(where, new { area }, page, limit, out count, false);
        }

        /// <summary>
        /// 符合条件的收费记录, 带优惠名称 (FreeName)
        /// </summary>
        public List<ChargeRecord> GetPayFreeList(string where)
        {
            // The derived table T lets where name FreeName and the charge columns without a
            // prefix. Results are oldest payment first.
            return Rows<ChargeRecord>("SELECT * FROM (SELECT A.*, D.Name AS FreeName FROM r_chargerecord A LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId) T"
                + Where(where) + " ORDER BY PayTime");
        }

        /// <summary>
        /// 一条出入场记录的收费记录, 带支付方式与优惠名称
        /// </summary>
        public List<ChargeRecord> GetList(string logId)
        {
            // There is no ChargeState filter, so charges in every state for the log are returned,
            // oldest first.
            return Rows<ChargeRecord>("SELECT A.*, IFNULL(C.PayName, '') AS PayName, IFNULL(D.Name, '') AS FreeName FROM r_chargerecord A"
                + " LEFT JOIN y_paytype C ON C.Pid = A.PayType LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId WHERE A.LogId = @logId ORDER BY A.PayTime", new { logId });
        }

        /// <summary>
        /// 电子发票 (r_electronicinvoice)
        /// </summary>
        public List<ElectronicInvoice> GetInvoiceList(string where)
        {
            // Reads r_electronicinvoice rather than r_chargerecord; where is raw SQL with no
            // parameters.
            return Rows<ElectronicInvoice>("SELECT * FROM r_electronicinvoice" + Where(where));
        }

        /// <summary>
        /// 按支付方式 (Type) 与操作人 (OperateName) 的金额 PaySum 与笔数 PayCount
        /// </summary>
        public DataTable GroupUserPay(string where)
        {
            // Rows are counted in every ChargeState unless where restricts it.
            return DataTableQuery.Table("SELECT PayType AS Type, CreateName AS OperateName, SUM(PayAmount) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecord"
                + Where(where) + " GROUP BY PayType, CreateName ORDER BY PayType");
        }

        public DataTable GroupPay(string where)
        {
            return GroupUserPay(where);
        }

        /// <summary>
        /// 同 GroupPay; where 可含优惠类别 Type (y_optimalfree)
        /// </summary>
        public DataTable GroupPays(string where)
        {
            // Joining y_optimalfree as D lets where filter on discount columns such as D.Type.
            // Charge columns therefore need the A. prefix where names overlap.
            return DataTableQuery.Table("SELECT A.PayType AS Type, A.CreateName AS OperateName, SUM(A.PayAmount) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecord A"
                + " LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId" + Where(where) + " GROUP BY A.PayType, A.CreateName ORDER BY A.PayType");
        }

        /// <summary>
        /// 按优惠 (Type 为 FreeId) 的金额与笔数
        /// </summary>
        public DataTable GroupFreeSum(string where)
        {
            // A null FreeId forms its own group.
            return DataTableQuery.Table("SELECT FreeId AS Type, CreateName AS OperateName, SUM(PayAmount) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecord"
                + Where(where) + " GROUP BY FreeId, CreateName ORDER BY FreeId");
        }

        public DataTable GetEquipmentNo()
        {
            // Null and empty equipment numbers are left out; each remaining one appears once,
            // sorted.
            return DataTableQuery.Table("SELECT DISTINCT EquipmentNo FROM r_chargerecord WHERE EquipmentNo IS NOT NULL AND EquipmentNo <> '' ORDER BY EquipmentNo");
        }

        /// <summary>
        /// 有收费记录的商店 (OrgId)
        /// </summary>
        public DataTable GetMerchants()
        {
            return DataTableQuery.Table("SELECT DISTINCT OrgId FROM r_chargerecord WHERE OrgId IS NOT NULL AND OrgId <> '' ORDER BY OrgId");
        }

        /// <summary>
        /// 时段内 (含结束日) 的有效支付, 连同其发票号码 (TaxID, 电子发票按入出场记录与订单号对应); posName 为设备号, area 为入场区域, 空则不限
        /// </summary>
        public List<PayRecordDateTime> GetPayRecordsWithInvoice(DateTime begin, DateTime end, string posName, string area)
        {
            // An invoice is matched on both the log (RecordId against LogId as text) and the order
            // number. Payments without one keep a null TaxID and VerificationCode, and a payment
            // with two matching invoices appears twice. The in/out join serves only the area
            // filter.
            var sql = "SELECT CAST(c.Id AS CHAR) Id, c.PlateNo, c.OrderNum, CAST(c.PayAmount AS CHAR) PayAmount, c.PayTime, c.CreateTime, c.CreateName,"
                + " IFNULL(c.PayType, 0) PayType, c.OrgId, c.ORemark, e.TaxNumber TaxID, e.VerificationCode FROM `r_chargerecord` c"
                + " LEFT JOIN `r_electronicinvoice` e ON e.RecordId = CAST(c.LogId AS CHAR) AND e.OrderNum = c.OrderNum"
                + " LEFT JOIN `r_inoutrecord` r ON r.Id = CAST(c.LogId AS CHAR)"
                + " WHERE c.ChargeState = 1 AND c.PayTime >= @begin AND c.PayTime < @end"
                + (string.IsNullOrEmpty(posName) ? "" : " AND c.EquipmentNo = @posName")
                + (string.IsNullOrEmpty(area) ? "" : " AND r.Area = @area") + " ORDER BY c.PayTime";
            // end is moved to midnight after its day and compared with <, so the whole end day is
            // included whatever its time part. begin is used as given.
            return Rows<PayRecordDateTime>(sql, new { begin, end = end.Date.AddDays(1), posName, area });
        }

        /// <summary>
        /// 按 groupColumn (操作员) 统计: OperateName, PaySum, PayCount
        /// </summary>
        public DataTable GroupOperatorCash(string where, string groupColumn)
        {
            // groupColumn is pasted into the SQL three times, so it must be a column name or
            // expression. Sums come back as text.
            return DataTableQuery.Table($"SELECT {groupColumn} OperateName, CAST(SUM(PayAmount) AS CHAR) PaySum, COUNT(*) PayCount FROM `{Table}`"
                + Where(where) + $" GROUP BY {groupColumn} ORDER BY {groupColumn}");
        }

        /// <summary>
        /// 按操作员与优惠 (FreeId) 统计: Type, OperateName, PaySum, PayCount
        /// </summary>
        public DataTable GroupOperatorFree(string where)
        {
            return DataTableQuery.Table($"SELECT FreeId Type, CreateName OperateName, CAST(SUM(PayAmount) AS CHAR) PaySum, COUNT(*) PayCount FROM `{Table}`"
                + Where(where) + " GROUP BY CreateName, FreeId ORDER BY CreateName, FreeId");
        }

        /// <summary>
        /// 按支付方式统计: Type (支付方式编号), PaySum, PayCount
        /// </summary>
        public DataTable GroupPayType(string where)
        {
            // PayType is returned as text. Charges without a type fall into one group whose Type
            // is NULL.
            return DataTableQuery.Table($"SELECT CAST(PayType AS CHAR) Type, CAST(SUM(PayAmount) AS CHAR) PaySum, COUNT(*) PayCount FROM `{Table}`"
                + Where(where) + " GROUP BY PayType ORDER BY PayType");
        }
    }
}
