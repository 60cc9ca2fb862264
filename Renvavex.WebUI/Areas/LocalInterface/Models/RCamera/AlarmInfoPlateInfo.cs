using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.RCamera
{
    /// <summary>
    /// 推送事件清單
    /// </summary>
    public class AlarmInfoPlateInfo
    {
        /// <summary>
        /// 事件訊息
        /// </summary>
        public IdentifyResult AlarmInfoPlate { get; set; }
        /// <summary>
        /// 文件類型
        /// 如果在 DevicInfo 有註記機型的話，則帶入
        /// </summary>
        public string Model { get; set; }
    }

    /// <summary>
    /// 識別數據
    /// </summary>
    public class IdentifyResult
    {
        /// <summary>
        /// 相機所在通道
        /// </summary>
        public int channel { get; set; }
        /// <summary>
        /// 主機名稱
        /// </summary>
        public string deviceName { get; set; }
        /// <summary>
        /// ip 位址
        /// </summary>
        public string ipaddr { get; set; }
        /// <summary>
        /// 結果集
        /// </summary>
        public PlateInfo result { get; set; }
        /// <summary>
        /// 序號
        /// </summary>
        public string serialno { get; set; }
    }

    /// <summary>
    /// 車牌掃描訊息
    /// </summary>
    public class PlateInfo
    {
        /// <summary>
        /// 車牌掃描訊息
        /// </summary>
        public PlateResultInfo PlateResult { get; set; }
    }

    /// <summary>
    /// 車牌掃描訊息
    /// </summary>
    public class PlateResultInfo
    {
        /// <summary>
        /// 識別時間
        /// </summary>
        public TimeStampResult timeStamp { get; set; }
        /// <summary>
        /// 車牌中心亮度
        /// </summary>
        public int bright { get; set; }
        /// <summary>
        /// 车身亮度 取值0-255
        /// </summary>
        public int carBright { get; set; }
        /// <summary>
        /// 车身颜色 0:未知 1: 白色 2: 灰色 3: 黄色 4: 粉色 5: 红色 6: 紫色 7: 绿色 8: 蓝色 9: 棕色 10: 黑色
        /// </summary>
        public int carColor { get; set; }
        /// <summary>
        /// 车牌颜色：255-未知 0-蓝牌，1-黄牌，2-黑牌，3-白牌，4- 绿牌，5-渐变绿色牌，6-黄绿双拼色，7-蓝白渐变色，8-临时号牌
        /// </summary>
        public int colorType { get; set; }
        /// <summary>
        /// 车牌颜色值
        /// </summary>
        public int colorValue { get; set; }
        /// <summary>
        /// 置信度 1 ~100
        /// </summary>
        public int confidence { get; set; }
        /// <summary>
        /// 车牌方向 1:正向车牌 2:反向车牌
        /// </summary>
        public int direction { get; set; }
        /// <summary>
        /// 抓拍图片数据, 如果配置定义在其他结构体. 这里就不定义, 字段数据在图片数据之后, 使用pstPlateResult->dwPicLen 解析
        /// </summary>
        public string imageFile { get; set; }
        /// <summary>
        /// 抓拍图片长度
        /// </summary>
        public int imageFileLen { get; set; }
        /// <summary>
        /// 車牌區域圖檔 (Base64 編碼處理)
        /// </summary>
        public string imageFragmentFile { get; set; }
        /// <summary>
        /// 车牌小图像长度
        /// </summary>
        public int imageFragmentFileLen { get; set; }
        /// <summary>
        /// 車牌號碼
        /// </summary>
        public string license { get; set; }
        /// <summary>
        /// 車牌區域座標
        /// </summary>
        public locationResult location { get; set; }
        /// <summary>
        /// 识别时间
        /// </summary>
        public int timeUsed { get; set; }
        /// <summary>
        /// 触发类型定义（按位）0x00000001：视频 0x00000002：抓拍 0x00000004：遥控抓拍 0x00000008：强制触发 0x00000010：检测触发
        /// </summary>
        public int triggerType { get; set; }
        /// <summary>
        /// 车牌类型
        /// </summary>
        public int type { get; set; }
    }

    /// <summary>
    /// 車牌區域
    /// </summary>
    public class locationResult
    {
        /// <summary>
        /// 車牌區域座標
        /// </summary>
        public RectResult RECT { get; set; }
    }

    /// <summary>
    /// 識別 PLATE 時間
    /// </summary>
    public class TimeStampResult
    {
        /// <summary>
        /// 識別時間
        /// </summary>
        public TimevalResult Timeval { get; set; }
    }

    /// <summary>
    /// PLATE 區域座標
    /// </summary>
    public class RectResult
    {
        /// <summary>
        /// 右下角 y 坐标
        /// </summary>
        public int bottom { get; set; }
        /// <summary>
        /// 左上角 x 坐标
        /// </summary>
        public int left { get; set; }
        /// <summary>
        /// 右下角 x 坐标
        /// </summary>
        public int right { get; set; }
        /// <summary>
        /// 左上角 y 坐标
        /// </summary>
        public int top { get; set; }
    }

    /// <summary>
    /// 識別 PLATE 時間
    /// </summary>
    public class TimevalResult
    {
        /// <summary>
        /// 25 号
        /// </summary>
        public int decday { get; set; }
        /// <summary>
        /// 18 时
        /// </summary>
        public int dechour { get; set; }
        /// <summary>
        /// 10 分
        /// </summary>
        public int decmin { get; set; }
        /// <summary>
        /// 月份
        /// </summary>
        public int decmon { get; set; }
        /// <summary>
        /// 30 秒
        /// </summary>
        public int decsec { get; set; }
        /// <summary>
        /// 2024 年
        /// </summary>
        public int decyear { get; set; }
        /// <summary>
        /// 识别时间 秒
        /// </summary>
        public int sec { get; set; }
        /// <summary>
        /// 识别时间 毫秒
        /// </summary>
        public int usec { get; set; }
    }

    /// <summary>
    /// 回應結果格式
    /// </summary>
    public class ReturnResult
    {
        /// <summary>
        /// 回復文字
        /// </summary>
        public ResultInfo Response_AlarmInfoPlate { get; set; }
    }

    /// <summary>
    /// 使用 JSON 格式傳遞結果
    /// info 为用户附加数据
    /// content 为要展示或者播放的文本内容
    /// is_pay 是否需要弹出收款界面
    /// </summary>
    public class ResultInfo
    {
        /// <summary>
        /// 用户附加数据
        /// </summary>
        public string info { get; set; }
        /// <summary>
        /// 文字內容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 是否需要付款
        /// </summary>
        public string is_pay { get; set; }
    }
}
