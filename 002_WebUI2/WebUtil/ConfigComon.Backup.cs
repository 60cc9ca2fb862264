namespace Renvavex.WebUI.WebUtil
{
    public static partial class ConfigComon
    {
        /// <summary>
        /// 开闸方式名称 (InOpen/OutOpen)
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
                    return "強制開閘";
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
