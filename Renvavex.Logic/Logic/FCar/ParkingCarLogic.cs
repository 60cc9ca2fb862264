/*
 * Reads and writes fixed cars in y_carinfo. Plate and tag lookups feed entry checks. The
 * condition-based lists go through JoinQuery over CarView, which adds organization, business and
 * rental-type names. Writes that change a car set Upload = 1, and UpdateUpload later sets it to 2,
 * so Upload tracks whether a change still has to reach the cloud. Registration pairs the car row
 * with its validity log, and Update writes only the properties that carry a value.
 */
using Dapper;
using Renvavex.Entity.FCar;
using SqlSugar;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 固定车 (y_carinfo): BlackWhite 0 黑名单, 1 白名单; RecyclingState 1 正常, 2 已注销
    /// </summary>
    public class ParkingCarLogic : BaseLogic<ParkingFixCar>
    {
        /// <summary>
        /// 车牌在 inTime 时的固定车 (有效期内或已过期的, 以结束时间最晚的为准), 没有则 null
        /// </summary>
        public ParkingFixCar GetFixCar(string plateNo, DateTime inTime)
        {
            // Expired cars still match because only BeginTime is checked. Sorting by EndTime DESC
            // picks the one that ends latest.
            return Query("PlateNo = @plateNo AND RecyclingState = 1 AND BeginTime <= @inTime", new { plateNo, inTime }, "EndTime DESC").FirstOrDefault();
        }

        public List<ParkingFixCar> GetList(string where)
        {
            return Query(where, null, "PlateNo");
        }

        /// <summary>
        /// 按时段收费的固定车: Id, AverageType, UnitPrice
        /// </summary>
        public DataTable ParkingCarShare()
        {
            // The inner join keeps only cars whose AverageType matches a row in
            // y_averagerentaltype.
            return DataTableQuery.Table("SELECT c.Id, c.AverageType, a.UnitPrice FROM y_carinfo c JOIN y_averagerentaltype a ON a.Id = c.AverageType WHERE c.RecyclingState = 1 AND c.AverageType > 0");
        }

        /// <summary>
        /// Derived table aliased C. Condition text passed to GetList must name columns as they
        /// appear in this select, including the joined FullName, BusinessName, AverageName and
        /// UnitPrice.
        /// </summary>
        private const string CarView = "(SELECT A.*, O.FullName, T.BusinessName, R.TypeName AS AverageName, R.UnitPrice FROM `y_carinfo` A"
            + " LEFT JOIN `sys_organize` O ON O.Id = A.OrgId LEFT JOIN `y_businesstype` T ON T.BId = A.BusinessType"
            + " LEFT JOIN `y_averagerentaltype` R ON R.Id = A.AverageType) C";

        /// <summary>
        /// 按条件分页查询 (pageIndex 从 1 起, pageSize 小于 1 为全部)
        /// </summary>
        public List<ParkingFixCar> GetList(int pageIndex, int pageSize, List<IConditionalModel> conditions, ref int totalCount)
        {
            // The same param object goes to ConditionsToWhere and then to Page, so any parameters
            // the condition text refers to travel with it to both the count and the row query.
            var param = new DynamicParameters();
            var list = JoinQuery.Page<ParkingFixCar>("*", CarView, ConditionsToWhere(conditions, param), param, "CreateTime DESC", pageIndex, pageSize, out int count);
            totalCount = count;
            return list;
        }

        /// <summary>
        /// 按条件查询全部 (导出/打印)
        /// </summary>
        public List<ParkingFixCar> GetList(List<IConditionalModel> conditions)
        {
            int total = 0;
            // A pageSize of -1 makes JoinQuery skip its LIMIT, so every matching row comes back;
            // total is discarded.
            return GetList(1, -1, conditions, ref total);
        }

        public List<ParkingFixCar> GetList()
        {
            return Query();
        }

        /// <summary>
        /// 全部车辆 (导入时查重)
        /// </summary>
        public List<ParkingFixCar> GetParkingCarList()
        {
            return Query();
        }

        /// <summary>
        /// 已登记该车牌的车辆, 无则 null
        /// </summary>
        public ParkingFixCar GetPlateNum(string plateNo)
        {
            return Query("PlateNo = @plateNo", new { plateNo }).FirstOrDefault();
        }

        /// <summary>
        /// 新增车辆及其有效期记录
        /// </summary>
        public int Insert(ParkingFixCar car, Careffectivelog log)
        {
            int rows = Insert(car);
            // The validity log is written only when the car insert reports a row, and then its
            // result is returned. When the car insert reports 0 rows, that 0 is returned and no
            // log is written.
            return rows > 0 ? new CareffectiveLogic().Insert(log) : rows;
        }

        /// <summary>
        /// 修改车辆: 只写有值的列 (表单未带的列保持原值)
        /// </summary>
        public new int Update(ParkingFixCar car)
        {
            var param = new DynamicParameters();
            var sets = new List<string>();
            // Skips the key column and every property whose value on car is null. Each remaining
            // column becomes `col` = @col, with the column name reused as the parameter name.
            // `new` hides the base Update, so a call through a BaseLogic<ParkingFixCar> reference
            // runs the base version instead.
            foreach (var c in Columns.Where(c => c != Key && c.Item1.GetValue(car) != null))
            {
                sets.Add($"`{c.Item2}` = @{c.Item2}");
                param.Add(c.Item2, c.Item1.GetValue(car));
            }
            // The key is bound separately as @id, because the loop excluded it.
            param.Add("id", car.Id);
            return Execute($"UPDATE `{Table}` SET {string.Join(", ", sets)} WHERE `Id` = @id", param);
        }

        /// <summary>
        /// 删除 (op 1: 回收, RecyclingState=2) 或启用 (op 2: RecyclingState=1)
        /// </summary>
        public int UpdateState(string id, string account, int op)
        {
            // Only op 1 recycles (state 2); op 2 and any other value set state 1. Upload = 1
            // queues the change for upload.
            return Execute("UPDATE `y_carinfo` SET RecyclingState = @state, UpdateId = @account, UpdateTime = NOW(), Upload = 1 WHERE Id = @id",
                new { state = op == 1 ? 2 : 1, account, id });
        }

        /// <summary>
        /// 组织下的有效车辆 (批量续费)
        /// </summary>
        public List<ParkingFixCar> GetOrgPlateList(string orgId)
        {
            return Query("OrgId = @orgId AND ISShow = 1 AND RecyclingState = 1", new { orgId }, "PlateNo");
        }

        /// <summary>
        /// 车辆及其月租单价
        /// </summary>
        public ParkingFixCar GetFixCarInfo(string id)
        {
            // Reads through CarView so the result carries UnitPrice and the joined names, which a
            // plain Query would lack.
            return Rows<ParkingFixCar>($"SELECT * FROM {CarView} WHERE Id = @id", new { id }).FirstOrDefault();
        }

        public int UpdateEndTime(string id, DateTime endTime)
        {
            return Execute("UPDATE `y_carinfo` SET EndTime = @endTime, UpdateTime = NOW(), Upload = 1 WHERE Id = @id", new { endTime, id });
        }

        /// <summary>
        /// 该车牌的有效 (未回收) 车辆, 无则 null
        /// </summary>
        public ParkingFixCar GetPlateNo(string plateNo)
        {
            return Query("PlateNo = @plateNo AND RecyclingState = 1", new { plateNo }).FirstOrDefault();
        }

        /// <summary>
        /// 已上传云端
        /// </summary>
        public void UpdateUpload(string id)
        {
            Execute("UPDATE `y_carinfo` SET Upload = 2 WHERE Id = @id", new { id });
        }

        /// <summary>
        /// 电子标签 (eTag) 为 uhfCode 的 (未回收) 固定车, 结束时间晚的在前; 没有读到标签 (空) 则没有
        /// </summary>
        public List<ParkingFixCar> GetFixCarByUHFCode(string uhfCode)
        {
            // A null or empty tag returns an empty list without touching the database.
            if (string.IsNullOrEmpty(uhfCode))
            {
                return new List<ParkingFixCar>();
            }
            return Query("UHFCode = @uhfCode AND RecyclingState = 1", new { uhfCode }, "EndTime DESC");
        }

        /// <summary>
        /// 注销车牌的现有固定车 (RecyclingState 1 → 2)
        /// </summary>
        public int UpdatePlateState(string plateNo, string operatorAccount)
        {
            // Only cars still in state 1 are changed, so a second call for the same plate affects
            // 0 rows. The timestamp comes from the application clock, not the database NOW(), and
            // Upload is not changed here.
            return Execute($"UPDATE `{Table}` SET RecyclingState = 2, UpdateId = @operatorAccount, UpdateTime = @now WHERE PlateNo = @plateNo AND RecyclingState = 1",
                new { plateNo, operatorAccount, now = DateTime.Now });
        }
    }
}
