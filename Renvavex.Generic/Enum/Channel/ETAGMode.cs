namespace Renvavex.Generic.Enum.Channel
{
    /// <summary>
    /// 車道 eTag 模式 (Channel.ETagMode)
    /// </summary>
    public enum ETAGMode
    {
        /// <summary>
        /// Stored as 0 or 1. 0, the default value, turns the lane's eTag off.
        /// </summary>
        停用 = 0,
        啟用 = 1
    }
}
