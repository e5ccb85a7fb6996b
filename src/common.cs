/*
 * Holds state shared by the forms and the forwarding threads, plus native bindings. SendMessage
 * with a COPYDATASTRUCT passes strings to another window. The virtual serial-port driver calls
 * create and delete port pairs. A WMI query gathers one property across all instances of a
 * hardware class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Management;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace DTUTool
{
    /// <summary>
    /// WMI classes that MulGetHardwareInfo can enumerate.
    /// </summary>
    public enum HardwareEnum
    {
        Win32_PnPEntity
    }

    /// <summary>
    /// State shared by the forms and the forwarding threads.
    /// </summary>
    public static class common
    {
        public static Dictionary<Socket, int> dicTCPSocket = new Dictionary<Socket, int>();       //tcp连接 -> 行号
        public static Dictionary<UdpClient, int> dicUDPClient = new Dictionary<UdpClient, int>(); //udp连接 -> 行号
        public static Dictionary<string, string> dicDevice = new Dictionary<string, string>();    //设备号 -> 行号
        public static Dictionary<string, string> dicCOM = new Dictionary<string, string>();       //虚拟串口对
        /// <summary>
        /// Bound as the data source of the virtual-serial grid. Rows are added when CreatePair
        /// succeeds and removed when DeletePair succeeds.
        /// </summary>
        public static DataTable dtCom = new DataTable { Columns = { "串口1", "串口2" } };                                         //已创建的虚拟串口对
        public static bool run = false;
        public static string strDevcieData = string.Empty;
        public static IntPtr userMangerHwd = IntPtr.Zero;

        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// Marshalled as a pointer to a null-terminated UTF-8 copy of the string; cbData is
            /// sent exactly as the caller sets it.
            /// </summary>
            [MarshalAs(UnmanagedType.LPUTF8Str)]
            public string lpData;
        }

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        #region 虚拟串口驱动
        [DllImport("vspdctl.dll")]
        public static extern bool CreatePair(string port1, string port2);

        [DllImport("vspdctl.dll")]
        public static extern bool DeletePair(string port);

        [DllImport("vspdctl.dll")]
        public static extern bool DeleteAll();
        #endregion

        /// <summary>
        /// 读取硬件信息，WMI 不可用时返回空数组
        /// </summary>
        public static string[] MulGetHardwareInfo(HardwareEnum hardType, string propKey)
        {
            List<string> strs = new List<string>();
            try
            {
                // The enum name becomes the WMI class, for example "select * from
                // Win32_PnPEntity".
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + hardType))
                {
                    foreach (ManagementObject hardInfo in searcher.Get())
                    {
                        // Instances whose property is null are skipped.
                        if (hardInfo.Properties[propKey].Value != null)
                        {
                            strs.Add(hardInfo.Properties[propKey].Value.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the values gathered before it are returned.
                Log.Info(ex.Message);
            }
            return strs.ToArray();
        }
    }
}
