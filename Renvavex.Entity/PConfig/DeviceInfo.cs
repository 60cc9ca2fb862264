/*
 * Maps one row of the p_deviceinfo table through SqlSugar attributes, with IId as the primary key
 * flagged as an identity column and each other property bound to its named column. Nullable int
 * fields can read back null; string fields carry network and identity details as free text.
 */
using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// DeviceInfo 设备表
    /// </summary>
    [SugarTable("p_deviceinfo")]
    public class DeviceInfo: ModelContext
    {
        /// <summary>
        /// As the key, this string is what updates and deletes keyed on the entity match against.
        /// </summary>
        [SugarColumn(ColumnName = "IId", IsPrimaryKey = true, IsIdentity = true)]
        public string IId { get; set; }

        [SugarColumn(ColumnName = "Name")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "DeviceType")]
        public int? DeviceType { get; set; }

        [SugarColumn(ColumnName = "EquipmentType")]
        public int? EquipmentType { get; set; }

        /// <summary>
        /// IP is a string and Port a nullable int, so an address can be stored without a port;
        /// nothing here validates either.
        /// </summary>
        [SugarColumn(ColumnName = "IP")]
        public string IP { get; set; }

        [SugarColumn(ColumnName = "Port")]
        public int? Port { get; set; }

        [SugarColumn(ColumnName = "UserName")]
        public string UserName { get; set; }

        [SugarColumn(ColumnName = "PassWord")]
        public string PassWord { get; set; }

        [SugarColumn(ColumnName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [SugarColumn(ColumnName = "InOutType")]
        public int? InOutType { get; set; }

        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }

        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        [SugarColumn(ColumnName = "Code")]
        public string Code { get; set; }

        [SugarColumn(ColumnName = "Mac")]
        public string Mac { get; set; }

        [SugarColumn(ColumnName = "LedNum")]
        public string LedNum { get; set; }

        /// <summary>
        /// Free-form string; any structure inside it is set by the code that fills it.
        /// </summary>
        [SugarColumn(ColumnName = "ParameterInfo")]
        public string ParameterInfo { get; set; }

        /// <summary>
        /// LANStreamURL and WANStreamURL are separate string columns, so each can be set or left
        /// null on its own.
        /// </summary>
        [SugarColumn(ColumnName = "LANStreamURL")]
        public string LANStreamURL { get; set; }

        [SugarColumn(ColumnName = "WANStreamURL")]
        public string WANStreamURL { get; set; }
    }
}
