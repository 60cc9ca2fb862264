using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// EquipmentType 设备类型表
    /// </summary>
    [SugarTable("p_equipmenttype")]
    public class EquipmentType: ModelContext
    {
        /// <summary>
        /// EId
        /// </summary>
        [SugarColumn(ColumnName = "EId", IsPrimaryKey = true, IsIdentity = true)]
        public int EId { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [SugarColumn(ColumnName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// State
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }

        /// <summary>
        /// Remark
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// Company
        /// </summary>
        [SugarColumn(ColumnName = "Company")]
        public string Company { get; set; }

        /// <summary>
        /// DeviceType
        /// </summary>
        [SugarColumn(ColumnName = "DeviceType")]
        public int? DeviceType { get; set; }
    }
}
