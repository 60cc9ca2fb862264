using Renvavex.Entity.PRecord;
using System.Data;

namespace Renvavex.Logic.PRecord
{
    public partial class ChargeRecordLogic : BaseLogic<ChargeRecord>
    {
        /// <summary>
        /// 移动支付/积分: 新增收费记录 (及自定义收费记录) 并修改出入记录
        /// </summary>
        public int MobilePayOperate(InOutRecord record, ChargeRecord charge, ChargeCustomRecord custom)
        {
            return InsertUnattendedOperate(charge, record, custom);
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
            return rows > 0 ? new SignbillRecordLogic().Insert(sign) : rows;
        }

        /// <summary>
        /// 出入记录 (逗号分隔的记录ID) 的收费记录, Code 为支付方式的云端编码 (不是数字时为本地支付方式)
        /// </summary>
        public DataTable GetRecordList(string logIds)
        {
            return DataTableQuery.Table("SELECT A.LogId, A.PlateNo, IFNULL(A.PayAmount, 0) AS PayAmount, IFNULL(A.TimeNum, 0) AS TimeNum, IFNULL(A.Num, 0) AS Num, "
                + "IF(C.Code REGEXP '^[0-9]+$', C.Code, IFNULL(A.PayType, '')) AS Code, A.FreeId, A.EquipmentNo, A.OrderNum, A.CreateName, A.CreateTime, A.PayTime, A.ChargeRemark, A.ORemark, A.OrgId "
                + "FROM r_chargerecord A LEFT JOIN y_paytype C ON C.Pid = A.PayType WHERE A.ChargeState = 1 AND A.LogId IN @ids", new { ids = logIds.Split(',') });
        }
    }
}
