using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// DeviceType 设备类型表
    /// </summary>
    [SugarTable("p_devicetype")]
    public class DeviceType: ModelContext
    {
        /// <summary>
        /// DeviceTypeId
        /// </summary>
        [SugarColumn(ColumnName = "DId", IsPrimaryKey = true, IsIdentity = true)]
        public int DId { get; set; }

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
        /// Code
        /// </summary>
        [SugarColumn(ColumnName = "Code")]
        public string Code { get; set; }

        /// <summary>
        /// ParentId
        /// </summary>
        [SugarColumn(ColumnName = "ParentId")]
        public int ParentId { get; set; }
    }
}
