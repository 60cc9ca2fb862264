/*
 * Appends timestamped lines to a per-day file in the app's Log folder. Write prefixes level,
 * title, module and user onto the message, then hands it to WriteLog.
 */
using System;
using System.IO;

namespace Renvavex.Utility.Log
{
    /// <summary>
    /// 日志级别 (Error 的三种写法同值)
    /// </summary>
    public enum Level
    {
        Warn = 1,
        Error = 2,
        ERROR = Error,
        error = Error
    }

    /// <summary>
    /// 文本日志: 程序目录 Log/yyyy-MM-dd.log, 写失败不抛异常
    /// </summary>
    public static class LogHelper
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 写一行日志
        /// </summary>
        public static void WriteLog(string message)
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                // The lock keeps writers in this process from interleaving appends. Any IO error
                // is swallowed, so a failed line is lost silently.
                lock (locker)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 按级别写日志
        /// </summary>
        public static void Write(Level level, string title, string message, string user = "", string module = "")
        {
            // Error, ERROR and error share one value, so ToString may return any of those names,
            // but ToUpper always makes it ERROR. A line looks like "[ERROR] title | module | user
            // | message".
            WriteLog("[" + level.ToString().ToUpper() + "] " + title + " | " + module + " | " + user + " | " + message);
        }
    }
}
