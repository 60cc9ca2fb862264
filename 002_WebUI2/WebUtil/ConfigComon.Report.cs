namespace Renvavex.WebUI.WebUtil
{
    public static partial class ConfigComon
    {
        /// <summary>
        /// 开闸方式名称 (出入记录 InOpen/OutOpen: 0 未开闸, 1 自动, 2 手动, 3 远程, 4 补录)
        /// </summary>
        public static string GetOpenGateType(int openType)
        {
            switch (openType)
            {
                case 0:
                    return "未開閘";
                case 1:
                    return "自動開閘";
                case 2:
                    return "手動開閘";
                case 3:
                    return "遠程開閘";
                case 4:
                    return "手動補錄";
                default:
                    return "其他";
            }
        }
    }
}
