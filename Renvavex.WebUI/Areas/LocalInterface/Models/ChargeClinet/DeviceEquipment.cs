namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// The nullable ints stay null when a value is absent, so do not read a missing value as 0.
    /// LedNum is text, not a number.
    /// </summary>
    public class DeviceEquipment
    {
        /// <summary>
        /// IId is a string identifier, so it compares as text.
        /// </summary>
        public string IId { get; set; }
        /// <summary>
        /// 设置名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public int? DeviceType { get; set; }
        /// <summary>
        /// 设备型号
        /// </summary>
        public int? EquipmentType { get; set; }
        /// <summary>
        /// Ip地址
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public int? Port { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// 出入口类型(0入口 1出口）
        /// </summary>
        public int? InOutType { get; set; }
        /// <summary>
        /// 显示屏数量
        /// </summary>
        public string LedNum { get; set; }
    }
}
