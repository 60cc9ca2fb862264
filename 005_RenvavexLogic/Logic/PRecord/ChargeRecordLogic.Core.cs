using Dapper;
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
    public partial class ChargeRecordLogic : BaseLogic<ChargeRecord>
    {
        /// <summary>
        /// 新增收费记录并修改出入记录 (custom 不为空时一并新增)
        /// </summary>
        public int InsertUnattendedOperate(ChargeRecord charge, InOutRecord record, ChargeCustomRecord custom)
        {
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
            return Query(where, null, "PayTime");
        }

        /// <summary>
        /// 按订单号取收费记录 (折扣券的订单号为 券号$消费额, 按券号也找得到)
        /// </summary>
        public ChargeRecord GetChargeRecord(string orderNum)
        {
            return Query("OrderNum = @orderNum OR OrderNum LIKE @coupon", new { orderNum, coupon = orderNum + "$%" }).FirstOrDefault();
        }

        /// <summary>
        /// 收费员自 dutyTime 起某收费方式的总额
        /// </summary>
        public double StatisticalDutyCharge(string userName, DateTime dutyTime, int operateType, int payType)
        {
            return Scalar<double>("SELECT COALESCE(SUM(PayAmount), 0) FROM r_chargerecord WHERE ChargeState = 1 AND CreateName = @userName AND PayTime >= @dutyTime AND OType = @operateType AND PayType = @payType",
                new { userName, dutyTime, operateType, payType });
        }

        /// <summary>
        /// 班次内按收费方式统计: PayType, PaySum, PayCount
        /// </summary>
        public object GroupStatisticalDutyCharge(string userName, DateTime begin, DateTime end, int operateType)
        {
            using (var conn = DbContext.Open())
            {
                return conn.Query<StatisticalDuty>("SELECT PayType, COALESCE(SUM(PayAmount), 0) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecord " +
                    "WHERE ChargeState = 1 AND CreateName = @userName AND PayTime >= @begin AND PayTime <= @end AND OType = @operateType GROUP BY PayType",
                    new { userName, begin, end, operateType }).ToList();
            }
        }

        /// <summary>
        /// 班次内的抵扣 (kind 1) 或优惠券 (kind 2): Amount, Num
        /// </summary>
        public DataTable GroupFreeDisDutyCharge(string userName, DateTime begin, DateTime end, int operateType, int kind)
        {
            return DataTableQuery.Table("SELECT SUM(PayAmount) AS Amount, COALESCE(SUM(Num), 0) AS Num FROM r_chargerecord WHERE ChargeState = 1 AND PayType = 2 " +
                "AND CreateName = @userName AND PayTime >= @begin AND PayTime <= @end AND OType = @operateType AND ORemark = @remark",
                new { userName, begin, end, operateType, remark = kind == 1 ? "抵扣" : "折扣" });
        }

        /// <summary>
        /// 记录的第一条折扣
        /// </summary>
        public ChargeRecord GetFistFreeRecord(string recordId)
        {
            return Query("LogId = @recordId AND PayType = 2 AND ORemark LIKE '%折扣%'", new { recordId }, "CreateTime, Id").FirstOrDefault();
        }

        /// <summary>
        /// 写入扫描凭证路径 (ORemark)
        /// </summary>
        public void UpdateScanningCredentials(ChargeRecord record)
        {
            Execute("UPDATE r_chargerecord SET ORemark = @ORemark WHERE Id = @Id", new { record.ORemark, record.Id });
        }

        /// <summary>
        /// 每日按收费方式: Date, PayType, tm 金额, Num 笔数 (extraWhere 以 and 开头)
        /// </summary>
        public DataTable GroupPayType(DateTime begin, DateTime end, string extraWhere)
        {
            return DataTableQuery.Table("SELECT DATE_FORMAT(PayTime, '%Y-%m-%d') AS Date, PayType, SUM(PayAmount) AS tm, COUNT(*) AS Num FROM r_chargerecord " +
                $"WHERE PayTime >= @begin AND PayTime < @end {extraWhere} GROUP BY DATE_FORMAT(PayTime, '%Y-%m-%d'), PayType", new { begin, end });
        }

        /// <summary>
        /// 每日按优免: Date, FreeId, tm 金额, Num 张数
        /// </summary>
        public DataTable GroupFreeDiscount(DateTime begin, DateTime end)
        {
            return DataTableQuery.Table("SELECT DATE_FORMAT(PayTime, '%Y-%m-%d') AS Date, FreeId, SUM(PayAmount) AS tm, SUM(Num) AS Num FROM r_chargerecord " +
                "WHERE PayTime >= @begin AND PayTime < @end AND PayType = 2 AND ChargeState = 1 GROUP BY DATE_FORMAT(PayTime, '%Y-%m-%d'), FreeId", new { begin, end });
        }
    }
}
