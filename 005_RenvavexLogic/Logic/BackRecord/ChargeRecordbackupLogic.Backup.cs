using Dapper;
using Renvavex.Entity.BackRecord;
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 历史充值/支付记录 (r_chargerecordbackup)
    /// </summary>
    public partial class ChargeRecordbackupLogic : BaseLogic<ChargeRecordbackup>
    {
        /// <summary>
        /// 支付记录连同支付方式名称与优惠 (Type = 优惠类型) 及入出场时间, 条件用其列名
        /// </summary>
        private const string PaySource = "(SELECT c.*, p.PayName, f.Type, f.Name FreeName, r.InTime, r.OutTime FROM `r_chargerecordbackup` c"
            + " LEFT JOIN `y_paytype` p ON p.Pid = c.PayType LEFT JOIN `y_optimalfree` f ON f.Fid = c.FreeId"
            + " LEFT JOIN `r_inoutrecordbackup` r ON r.Id = c.LogId) t";

        /// <summary>
        /// PayRecord 列 (报表逐栏 ToString, 故文字栏不为 NULL)
        /// </summary>
        private const string PayColumns = "SELECT CAST(LogId AS CHAR) Id, PlateNo, OrderNum, IFNULL(DATE_FORMAT(InTime, '%Y-%m-%d %H:%i:%s'), '') InTime,"
            + " IFNULL(DATE_FORMAT(OutTime, '%Y-%m-%d %H:%i:%s'), '') OutTime, IFNULL(CAST(PayAmount AS CHAR), '') PayAmount, IFNULL(CAST(TimeNum AS CHAR), '') TimeNum,"
            + " IFNULL(PayName, '') PayName, MembersId, IFNULL(DATE_FORMAT(PayTime, '%Y-%m-%d %H:%i:%s'), '') PayTime,"
            + " IFNULL(DATE_FORMAT(CreateTime, '%Y-%m-%d %H:%i:%s'), '') CreateTime, IFNULL(CreateName, '') CreateName,"
            + " ChargeRemark Remark, FreeName, PayType, IFNULL(OrgId, '') OrgId, IFNULL(ORemark, '') ORemark FROM " + PaySource;

        /// <summary>
        /// 支付记录分页 (Id 为入出场记录编号)
        /// </summary>
        public List<PayRecord> PGetPayRecordList(int page, int limit, ref int total, string where)
        {
            using (var conn = DbContext.Open())
            {
                total = conn.ExecuteScalar<int>("SELECT COUNT(*) FROM " + PaySource + Where(where));
                var sql = PayColumns + Where(where) + " ORDER BY PayTime DESC";
                if (limit > 0)
                {
                    sql += $" LIMIT {Math.Max(page - 1, 0) * limit}, {limit}";
                }
                return conn.Query<PayRecord>(sql).ToList();
            }
        }

        /// <summary>
        /// 支付记录 (导出)
        /// </summary>
        public List<PayRecord> GetPayRecordList(string where)
        {
            using (var conn = DbContext.Open())
            {
                return conn.Query<PayRecord>(PayColumns + Where(where) + " ORDER BY PayTime DESC").ToList();
            }
        }

        /// <summary>
        /// 按操作员与支付方式统计: Type, OperateName, PaySum, PayCount
        /// </summary>
        public DataTable GroupUserPay(string where)
        {
            return Group("`r_chargerecordbackup`", where);
        }

        /// <summary>
        /// 同上, 条件可含优惠类型 (Type)
        /// </summary>
        public DataTable GroupUserPays(string where)
        {
            return Group(PaySource, where);
        }

        private static DataTable Group(string source, string where)
        {
            var table = new DataTable();
            using (var conn = DbContext.Open())
            {
                table.Load(conn.ExecuteReader("SELECT CAST(PayType AS CHAR) Type, CreateName OperateName, CAST(SUM(PayAmount) AS CHAR) PaySum, CAST(COUNT(*) AS CHAR) PayCount FROM "
                    + source + Where(where) + " GROUP BY CreateName, PayType"));
            }
            return table;
        }

        /// <summary>
        /// 一笔入出场记录的支付记录
        /// </summary>
        public List<ChargeRecordbackup> GetList(string recordId)
        {
            using (var conn = DbContext.Open())
            {
                return conn.Query<ChargeRecordbackup>("SELECT c.*, p.PayName, f.Name FreeName FROM `r_chargerecordbackup` c LEFT JOIN `y_paytype` p ON p.Pid = c.PayType"
                    + " LEFT JOIN `y_optimalfree` f ON f.Fid = c.FreeId WHERE c.LogId = @recordId ORDER BY c.PayTime", new { recordId }).ToList();
            }
        }
    }
}
