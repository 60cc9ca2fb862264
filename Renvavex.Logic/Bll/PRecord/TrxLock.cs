namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 交易锁: 出入场与缴费机交易逐个处理
    /// </summary>
    public class TrxLock
    {
        /// <summary>
        /// Shared by every caller in the process; it serializes only the code that locks on it.
        /// </summary>
        public static readonly object Lock = new object();
    }
}
