using Dapper;
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 收费记录 (r_chargerecord, 别名 A)
    /// </summary>
    public partial class ChargeRecordLogic : BaseLogic<ChargeRecord>
    {
        private const string Time = "'%Y-%m-%d %H:%i:%s'";

        /// <summary>
        /// 支付记录的列: Id 为出入场记录编号 (LogId); withInOut 时带出入场时间 (连接 r_inoutrecord B)
        /// </summary>
        private static string PayRecordSql(string columns, bool withInOut, string where)
        {
            return $"SELECT {columns} FROM r_chargerecord A"
                + (withInOut ? " LEFT JOIN r_inoutrecord B ON B.Id = A.LogId" : "")
                + " LEFT JOIN y_paytype C ON C.Pid = A.PayType LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId" + Where(where);
        }

        private static string PayRecordColumns(bool withInOut)
        {
            return "CAST(A.LogId AS CHAR) AS Id, A.PlateNo, A.OrderNum, CAST(A.PayAmount AS CHAR) AS PayAmount, IFNULL(CAST(A.TimeNum AS CHAR), '') AS TimeNum,"
                + $" IFNULL(C.PayName, '') AS PayName, A.MembersId, DATE_FORMAT(A.PayTime, {Time}) AS PayTime, DATE_FORMAT(A.CreateTime, {Time}) AS CreateTime,"
                + " A.CreateName, A.ChargeRemark AS Remark, IFNULL(D.Name, '') AS FreeName, IFNULL(A.PayType, 0) AS PayType, A.OrgId, A.ORemark"
                + (withInOut ? $", DATE_FORMAT(B.InTime, {Time}) AS InTime, DATE_FORMAT(B.OutTime, {Time}) AS OutTime" : "");
        }

        private static List<PayRecord> PayRecords(string where, object param, int page, int limit, out int count, bool withInOut)
        {
            using (var conn = DbContext.Open())
            {
                count = conn.ExecuteScalar<int>(PayRecordSql("COUNT(*)", withInOut, where), param);
                string sql = PayRecordSql(PayRecordColumns(withInOut), withInOut, where) + " ORDER BY A.PayTime DESC"
                    + (limit > 0 ? $" LIMIT {Math.Max(page - 1, 0) * limit}, {limit}" : "");
                return conn.Query<PayRecord>(sql, param).ToList();
            }
        }

        /// <summary>
        /// 支付记录 (带出入场时间) 分页; where 中与出入场记录同名的列写作 A.列名
        /// </summary>
        public List<PayRecord> GetPayRecordList(int page, int limit, ref int count, string where)
        {
            return PayRecords(where, null, page, limit, out count, true);
        }

        public List<PayRecord> GetPayRecordList(string where)
        {
            return PayRecords(where, null, 0, 0, out _, true);
        }

        /// <summary>
        /// 支付记录分页 (不带出入场时间); area 不为空时只取该区域的出入场记录的支付
        /// </summary>
        public List<PayRecord> PGetPayRecordList(int page, int limit, ref int count, string where, string area)
        {
            if (!string.IsNullOrEmpty(area))
            {
                where = "(" + where + ") AND A.LogId IN (SELECT Id FROM r_inoutrecord WHERE Area = @area)";
            }
            return PayRecords(where, new { area }, page, limit, out count, false);
        }

        /// <summary>
        /// 符合条件的收费记录, 带优惠名称 (FreeName)
        /// </summary>
        public List<ChargeRecord> GetPayFreeList(string where)
        {
            using (var conn = DbContext.Open())
            {
                return conn.Query<ChargeRecord>("SELECT * FROM (SELECT A.*, D.Name AS FreeName FROM r_chargerecord A LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId) T"
                    + Where(where) + " ORDER BY PayTime").ToList();
            }
        }

        /// <summary>
        /// 一条出入场记录的收费记录, 带支付方式与优惠名称
        /// </summary>
        public List<ChargeRecord> GetList(string logId)
        {
            using (var conn = DbContext.Open())
            {
                return conn.Query<ChargeRecord>("SELECT A.*, IFNULL(C.PayName, '') AS PayName, IFNULL(D.Name, '') AS FreeName FROM r_chargerecord A"
                    + " LEFT JOIN y_paytype C ON C.Pid = A.PayType LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId WHERE A.LogId = @logId ORDER BY A.PayTime", new { logId }).ToList();
            }
        }

        /// <summary>
        /// 电子发票 (r_electronicinvoice)
        /// </summary>
        public List<ElectronicInvoice> GetInvoiceList(string where)
        {
            using (var conn = DbContext.Open())
            {
                return conn.Query<ElectronicInvoice>("SELECT * FROM r_electronicinvoice" + Where(where)).ToList();
            }
        }

        /// <summary>
        /// 按支付方式 (Type) 与操作人 (OperateName) 的金额 PaySum 与笔数 PayCount
        /// </summary>
        public DataTable GroupUserPay(string where)
        {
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
            return DataTableQuery.Table("SELECT A.PayType AS Type, A.CreateName AS OperateName, SUM(A.PayAmount) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecord A"
                + " LEFT JOIN y_optimalfree D ON D.Fid = A.FreeId" + Where(where) + " GROUP BY A.PayType, A.CreateName ORDER BY A.PayType");
        }

        /// <summary>
        /// 按优惠 (Type 为 FreeId) 的金额与笔数
        /// </summary>
        public DataTable GroupFreeSum(string where)
        {
            return DataTableQuery.Table("SELECT FreeId AS Type, CreateName AS OperateName, SUM(PayAmount) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecord"
                + Where(where) + " GROUP BY FreeId, CreateName ORDER BY FreeId");
        }

        public DataTable GetEquipmentNo()
        {
            return DataTableQuery.Table("SELECT DISTINCT EquipmentNo FROM r_chargerecord WHERE EquipmentNo IS NOT NULL AND EquipmentNo <> '' ORDER BY EquipmentNo");
        }

        /// <summary>
        /// 有收费记录的商店 (OrgId)
        /// </summary>
        public DataTable GetMerchants()
        {
            return DataTableQuery.Table("SELECT DISTINCT OrgId FROM r_chargerecord WHERE OrgId IS NOT NULL AND OrgId <> '' ORDER BY OrgId");
        }
    }
}
