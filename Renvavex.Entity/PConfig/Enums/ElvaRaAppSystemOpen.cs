namespace Renvavex.Entity.PConfig.Enums
{
    /// <summary>
    /// App 系統啟用 (Allocation.ElvaRaAPPEnable, PklotAppEnable)
    /// </summary>
    public enum ElvaRaAppSystemOpen
    {
        /// <summary>
        /// The config fields that hold this are strings such as "0" or "1", so parse them before
        /// comparing.
        /// </summary>
        Close = 0,
        Open = 1
    }
}
