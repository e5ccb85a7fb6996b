/*
 * Appends one timestamped line per call to log.txt beside the executable. The lock keeps lines
 * from concurrent threads from interleaving.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DTUTool
{
    /// <summary>
    /// 日志：每行前加时间，追加到程序目录下的 log.txt
    /// </summary>
    public static class Log
    {
        private static readonly object locker = new object();

        public static void Info(string msg)
        {
            lock (locker)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "log.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
            }
        }
    }
}
