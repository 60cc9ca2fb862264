namespace Renvavex.Utility.SettingOperator
{
    /// <summary>
    /// 设备 (或软件) 的在线状态
    /// </summary>
    public class EquipmentInfo
    {
        /// <summary>
        /// GetEquipmentStatue sets ID to the 1-based position in the list, not the device's IId.
        /// </summary>
        public int ID { get; set; }
        public string EquipmentType { get; set; }
        public string EquipmentName { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        /// <summary>
        /// 在线 / 离线
        /// </summary>
        public string Statue { get; set; }
    }
}
