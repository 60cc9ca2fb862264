using Renvavex.Entity.PCharge;

namespace Renvavex.Logic.PCharge
{
    public partial class ChargePlanLogic : BaseLogic<ChargePlanInfo>
    {
        /// <summary>
        /// 云端的特殊日期 (逗号分隔的 yyyy-MM-dd) 写入全部平假日方案: dataType 1 平日日期, 2 假日日期
        /// </summary>
        public void UpdateSpecialDate(int dataType, string specialData)
        {
            Execute($"UPDATE m_ParkingUsuallyHoliday SET {(dataType == 1 ? "UsuallyDate" : "HolidayDate")} = @specialData", new { specialData });
        }
    }
}
