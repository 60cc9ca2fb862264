namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 识别序列
    /// </summary>
    public class RecordContent
    {
        /// <summary>
        /// 识别时间
        /// </summary>
        public string RecognizeTime { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNo { get; set; }
        /// <summary>
        /// 车牌颜色
        /// </summary>
        public string PlateType { get; set; }
        /// <summary>
        /// 车灯亮暗
        /// </summary>
        public string BrandType { get; set; }
        /// <summary>
        /// 车辆品牌（未启用，默认为空）
        /// </summary>
        public string ColorType { get; set; }
        /// <summary>
        /// 识别可信度
        /// </summary>
        public string Credibility { get; set; }
        /// <summary>
        /// 车牌彩图文
        /// </summary>
        public string PlateImg { get; set; }
        /// <summary>
        /// 车牌车头彩图
        /// </summary>
        public string CarImg { get; set; }
        /// <summary>
        /// 识别方式（ 0软识别、 1硬触发）////硬触发下是车牌全景图，软识别下为0
        /// </summary>
        public string RecognizeType { get; set; }
        /// <summary>
        /// 设备IP
        /// </summary>
        public string DeviceIP { get; set; }
        /// <summary>
        /// 设备SN
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType { get; set; }
    }
}
