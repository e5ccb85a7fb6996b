/*
 * Wraps one serial port for the whole program. InitComPort builds the SerialPort from a port name.
 * OpenCom checks that the name exists, opens the port and starts a background thread that queues
 * each chunk it reads into ByteList. ComSetData writes to the port, and ColseCom closes it, which
 * also ends the reader thread. InitComPort must run before the other calls, since they use comPort
 * directly.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Threading;

namespace DTUTool
{
    /// <summary>
    /// 串口参数，其余按 SerialPort 默认的 9600 8N1
    /// </summary>
    public class ComPortInfo
    {
        public string PortName { get; set; }
    }

    /// <summary>
    /// 串口收发。读到的每一块数据以 byte[] 放入 ByteList
    /// </summary>
    public static class C_ComPort
    {
        private static SerialPort comPort;
        /// <summary>
        /// Synchronized because the reader thread enqueues while other threads dequeue.
        /// </summary>
        public static Queue ByteList = Queue.Synchronized(new Queue());
        /// <summary>
        /// Set only when OpenCom fails and never reset, so it is meaningful only after a false
        /// return.
        /// </summary>
        public static string ErrMsg = string.Empty;

        public static bool IsOpenCom
        {
            get { return comPort != null && comPort.IsOpen; }
        }

        public static void InitComPort(ComPortInfo info)
        {
            comPort = new SerialPort(info.PortName);
            // The 200 ms timeout makes Read return regularly even with no data, so the reader loop
            // can notice when the port is closed.
            comPort.ReadTimeout = 200;
        }

        public static bool OpenCom()
        {
            if (Array.IndexOf(SerialPort.GetPortNames(), comPort.PortName) < 0)
            {
                ErrMsg = "串口" + comPort.PortName + "不存在";
                return false;
            }
            try
            {
                comPort.Open();
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
            // Drops chunks left over from an earlier session.
            ByteList.Clear();
            // The thread keeps its own reference, so a later InitComPort does not switch it to a
            // new port.
            SerialPort port = comPort;
            // 后台线程读串口（Mono 不触发 DataReceived）
            new Thread(() =>
            {
                byte[] buf = new byte[4096];
                while (port.IsOpen)
                {
                    try
                    {
                        int n = port.Read(buf, 0, buf.Length);
                        byte[] data = new byte[n];
                        // Copies only the n bytes read, because buf is reused; for example, 10
                        // bytes received become a 10-byte array.
                        Array.Copy(buf, data, n);
                        ByteList.Enqueue(data);
                    }
                    catch (TimeoutException)
                    {
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }) { IsBackground = true }.Start();
            return true;
        }

        public static void ComSetData(byte[] data, int len)
        {
            comPort.Write(data, 0, len);
        }

        public static void ColseCom()
        {
            comPort.Close();
        }
    }
}
