namespace Renvavex.Utility.SettingOperator
{
    /// <summary>
    /// 配置文件节点
    /// </summary>
    public static class XmlOperator
    {
        /// <summary>
        /// 节点名
        /// </summary>
        public enum ConfigFileNodeType
        {
            /// <summary>
            /// First member, value 0, the default for an unset ConfigFileNodeType.
            /// </summary>
            ApiServer
        }
    }
}
