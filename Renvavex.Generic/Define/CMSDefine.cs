namespace Renvavex.Generic.Define
{
    public class CMSDefine
    {
        /// <summary>
        /// CMS 事件來源 (cast to Renvavex.Generic.Enum.CMS.CMSGenericEventType)
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// 200 has no named member in CMSGenericEventType, so the cast value prints as "200".
            /// </summary>
            ManagementSystemInterface = 200
        }
    }

    /// <summary>
    /// 優惠類型 (OptimalFree.Type)
    /// </summary>
    public enum FreeType
    {
        electronicFree = 1
    }
}
