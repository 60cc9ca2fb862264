using Dapper;
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 支付记录 (r_chargerecord)
    /// </summary>
    public partial class ChargeRecordLogic : BaseLogic<ChargeRecord>
    {
        /// <summary>
        /// 时段内 (含结束日) 的有效支付, 连同其发票号码 (TaxID, 电子发票按入出场记录与订单号对应); posName 为设备号, area 为入场区域, 空则不限
        /// </summary>
        public List<PayRecordDateTime> GetPayRecordsWithInvoice(DateTime begin, DateTime end, string posName, string area)
        {
            var sql = "SELECT CAST(c.Id AS CHAR) Id, c.PlateNo, c.OrderNum, CAST(c.PayAmount AS CHAR) PayAmount, c.PayTime, c.CreateTime, c.CreateName,"
                + " IFNULL(c.PayType, 0) PayType, c.OrgId, c.ORemark, e.TaxNumber TaxID, e.VerificationCode FROM `r_chargerecord` c"
                + " LEFT JOIN `r_electronicinvoice` e ON e.RecordId = CAST(c.LogId AS CHAR) AND e.OrderNum = c.OrderNum"
                + " LEFT JOIN `r_inoutrecord` r ON r.Id = CAST(c.LogId AS CHAR)"
                + " WHERE c.ChargeState = 1 AND c.PayTime >= @begin AND c.PayTime < @end"
                + (string.IsNullOrEmpty(posName) ? "" : " AND c.EquipmentNo = @posName")
                + (string.IsNullOrEmpty(area) ? "" : " AND r.Area = @area") + " ORDER BY c.PayTime";
            using (var conn = DbContext.Open())
            {
                return conn.Query<PayRecordDateTime>(sql, new { begin, end = end.Date.AddDays(1), posName, area }).ToList();
            }
        }

        /// <summary>
        /// 按 groupColumn (操作员) 统计: OperateName, PaySum, PayCount
        /// </summary>
        public DataTable GroupOperatorCash(string where, string groupColumn)
        {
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
            return DataTableQuery.Table($"SELECT CAST(PayType AS CHAR) Type, CAST(SUM(PayAmount) AS CHAR) PaySum, COUNT(*) PayCount FROM `{Table}`"
                + Where(where) + " GROUP BY PayType ORDER BY PayType");
        }
    }
}
