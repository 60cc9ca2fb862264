using Renvavex.Utility.Log;

namespace Renvavex.Utility.MyLog
{
    /// <summary>
    /// 文本日志 (同 LogHelper)
    /// </summary>
    public static class WriteLog
    {
        /// <summary>
        /// 写一行日志
        /// </summary>
        public static void WriteLogMessage(string message)
        {
            // This shares LogHelper's lock and file, so both entry points write into one daily
            // log.
            LogHelper.WriteLog(message);
        }
    }
}
