/*
 * Reads and writes a car's renewal log entries and keeps the car's own end time in step when a
 * renewal is added or changed. Listing joins each entry with its car, organization, business type
 * and rental type, selecting the entity's own columns from the log plus the joined names. The
 * statistical variant reuses two text fields to carry the car's place number. Valid entries have
 * OperationState 1; voiding sets it to 2 and Upload to 1, and UpdateUpload later sets Upload to 2.
 */
using Renvavex.Entity.FCar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 包期日志 (y_careffectivelog)
    /// </summary>
    public class CareffectiveLogic : BaseLogic<Careffectivelog>
    {
        /// <summary>
        /// 固定车有效包期的天数单价改为时段收费模式的单价
        /// </summary>
        public void UpdatAverageType(string id, int averageType, double unitPrice)
        {
            // averageType is not used. Only this car's valid entries that end now or later get the
            // new price; past entries keep theirs.
            Execute("UPDATE y_careffectivelog SET RenewalPrice = @unitPrice WHERE IId = @id AND OperationState = 1 AND Etime >= NOW()", new { id, unitPrice });
        }

        /// <summary>
        /// The inner join on y_carinfo drops entries whose car row is missing. The other joins are
        /// left joins, so missing names come back null.
        /// </summary>
        private const string LogJoin = "`y_careffectivelog` B JOIN `y_carinfo` A ON A.Id = B.IId"
            + " LEFT JOIN `sys_organize` O ON O.Id = A.OrgId LEFT JOIN `y_businesstype` T ON T.BId = A.BusinessType"
            + " LEFT JOIN `y_averagerentaltype` R ON R.Id = B.RenewalType";

        /// <summary>
        /// 查询列: 续费记录, 车主姓名、组织、业务类型、月租种类、车辆状态; statistical 时 FinaceRemark/FinaceName 为车位号
        /// </summary>
        private static string LogColumns(bool statistical)
        {
            // In statistical mode, the two finance columns are left out of B and refilled from
            // A.PlaceNum, so the type map puts the place number into both properties.
            var cols = Columns.Where(c => !statistical || (c.Item2 != "FinaceRemark" && c.Item2 != "FinaceName")).Select(c => $"B.`{c.Item2}`");
            return string.Join(", ", cols) + ", A.Name AS CName, O.FullName, T.BusinessName, R.TypeName AS AveragerentalName, CAST(A.RecyclingState AS CHAR) AS RecyclingState"
                + (statistical ? ", A.PlaceNum AS FinaceRemark, A.PlaceNum AS FinaceName" : "");
        }

        /// <summary>
        /// 车辆最近一次有效续费, 无则 null
        /// </summary>
        public Careffectivelog GetCareffectivelog(string carId)
        {
            // LIMIT 1 rides in the orderBy string, so this returns the newest valid entry by
            // CreateTime.
            return Query("IId = @carId AND OperationState = 1", new { carId }, "CreateTime DESC LIMIT 1").FirstOrDefault();
        }

        /// <summary>
        /// 车辆在 createTime 之后创建的有效续费, 无则 null
        /// </summary>
        public Careffectivelog GetCareffectivelog(string carId, DateTime createTime)
        {
            // Strictly after createTime and oldest first, so this returns the next valid entry
            // after the given time.
            return Query("IId = @carId AND OperationState = 1 AND CreateTime > @createTime", new { carId, createTime }, "CreateTime LIMIT 1").FirstOrDefault();
        }

        /// <summary>
        /// 新增续费并修改车辆有效期: 续费属于该车, 车辆有效期至续费的截止时间
        /// </summary>
        public int Insert(Careffectivelog log, ParkingFixCar car)
        {
            // If the insert affects no rows, the car is not updated and 0 is returned. The two
            // writes run on separate connections with no shared transaction.
            log.IId = car.Id;
            car.EndTime = log.Etime;
            int rows = Insert(log);
            return rows > 0 ? new ParkingCarLogic().Update(car) : rows;
        }

        /// <summary>
        /// 修改续费并修改车辆有效期
        /// </summary>
        public int Update(Careffectivelog log, ParkingFixCar car)
        {
            // Unlike Insert, this does not copy the log's end time onto the car; the caller sets
            // it.
            int rows = Update(log);
            return rows > 0 ? new ParkingCarLogic().Update(car) : rows;
        }

        public List<Careffectivelog> GetList(int pageIndex, int pageSize, string where, ref int total)
        {
            // total receives the count of all matching entries. where may use the aliases B, A, O,
            // T and R.
            var list = JoinQuery.Page<Careffectivelog>(LogColumns(false), LogJoin, where, null, "B.CreateTime DESC", pageIndex, pageSize, out int count);
            total = count;
            return list;
        }

        public List<Careffectivelog> GetList(string where)
        {
            // Same join and columns as the paged list, without a limit.
            return Rows<Careffectivelog>($"SELECT {LogColumns(false)} FROM {LogJoin}{Where(where)} ORDER BY B.CreateTime DESC");
        }

        /// <summary>
        /// 续费统计 (FinaceRemark/FinaceName 为车位号)
        /// </summary>
        public List<Careffectivelog> StatisticalGetList(string where)
        {
            // Sorted by Btime descending rather than by CreateTime.
            return Rows<Careffectivelog>($"SELECT {LogColumns(true)} FROM {LogJoin}{Where(where)} ORDER BY B.Btime DESC");
        }

        /// <summary>
        /// 作废续费记录
        /// </summary>
        public int UpdateState(string id, string account)
        {
            // Entries are voided, not deleted, and flagged for upload; account is stored in
            // UpdateId.
            return Execute("UPDATE `y_careffectivelog` SET OperationState = 2, UpdateId = @account, UpdateTime = NOW(), Upload = 1 WHERE Id = @id", new { account, id });
        }

        /// <summary>
        /// 续费记录 (where 为 y_careffectivelog 的条件)
        /// </summary>
        public List<Careffectivelog> GetCareffectivelogList(string where)
        {
            // There are no joins here, so where may only use y_careffectivelog columns; results
            // come oldest first.
            return Query(where, null, "CreateTime");
        }

        /// <summary>
        /// 已上传云端
        /// </summary>
        public void UpdateUpload(string id)
        {
            Execute("UPDATE `y_careffectivelog` SET Upload = 2 WHERE Id = @id", new { id });
        }

        /// <summary>
        /// 车辆与 begin..end 重叠的有效续费, 无则 null
        /// </summary>
        public Careffectivelog GetCareffectivelog(string carId, DateTime begin, DateTime end)
        {
            // Both comparisons are strict, so an entry ending exactly at begin does not match.
            // With several overlapping entries, no order is given to choose which one is returned.
            return Query("IId = @carId AND OperationState = 1 AND Bltime < @end AND Eltime > @begin", new { carId, begin, end }).FirstOrDefault();
        }
    }
}
