/*
 * Lists the accessory types belonging to one device type, ordered by EId.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 设备配件类型 (p_equipmenttype)
    /// </summary>
    public class EquipmentTypeLogic : BaseLogic<EquipmentType>
    {
        /// <summary>
        /// 某设备类型的配件类型
        /// </summary>
        public List<EquipmentType> GetList(int deviceType)
        {
            return Query("DeviceType = @deviceType", new { deviceType }, "EId");
        }
    }
}
