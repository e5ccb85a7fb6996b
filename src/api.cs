/*
 * Builds the cloud endpoint URLs by appending each endpoint name to the root read from set.ini. An
 * empty or missing setting yields just the name, for example "login".
 */
using System.Windows.Forms;

namespace DTUTool
{
    /// <summary>
    /// 云端接口地址，根地址取自 set.ini 的 [Server] api=
    /// </summary>
    public static class api
    {
        /// <summary>
        /// Read from set.ini on every property access, so edits to the file apply without a
        /// restart.
        /// </summary>
        private static string url
        {
            get { return IniOP.staticReadValue("Server", "api", Application.StartupPath + "\\set.ini"); }
        }

        public static string login { get { return url + "login"; } }
        public static string userAdd { get { return url + "userAdd"; } }
        public static string userUpdate { get { return url + "userUpdate"; } }
        public static string queryUser { get { return url + "queryUser"; } }
        /// <summary>
        /// Templates containing {0} must go through string.Format, for example with a user id.
        /// </summary>
        public static string queryDevice { get { return url + "queryDevice?userid={0}"; } }
        public static string getUserDevice { get { return url + "getUserDevice?userid={0}"; } }
        public static string checkUserDevice { get { return url + "checkUserDevice?name={0}"; } }
        public static string deviceAdd { get { return url + "deviceAdd"; } }
        public static string deviceDelete { get { return url + "deviceDelete"; } }
        public static string deviceGroup { get { return url + "deviceGroup"; } }
    }
}
