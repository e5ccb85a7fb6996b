/*
 * Bridges a local serial port to a remote server for a list of devices fetched over HTTP and shown
 * in a paged grid. loadDevice fills the grid and common.dicDevice, which maps each device id to
 * its grid row index as a string. Start opens the configured COM port and starts three kinds of
 * work. A heartbeat thread runs on its own. A worker thread opens one TCP or UDP connection per
 * listed device, recording each in common.dicTCPSocket or common.dicUDPClient with its row, and
 * then polls C_ComPort.ByteList to forward serial bytes to every connection. Async receive
 * callbacks write server bytes back to the COM port and update the counter cells. Every loop stops
 * once common.run is false, which Stop sets before closing sockets and clearing the maps.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Net;
using System.Data;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading;
using System.Management;
using System.IO;
using System.Diagnostics;
using DTUTool.Properties;

namespace DTUTool
{
    public partial class MainForm : Form
    {
        #region AsyncCallback
          /// <summary>
          /// UDP server endpoint shared by all UDP connections; every ConnectUDPSever call
          /// overwrites it, and revdata sends each UDP chunk to whatever value it holds last.
          /// </summary>
          private IPEndPoint localEP = null;

         /// <summary>
         /// State object handed through BeginReceive so OnDataReceived knows which socket to read
         /// from and which device's grid row to update.
         /// </summary>
         public class SocketPacket
        {
            public System.Net.Sockets.Socket currentSocket;
            public string currentdeviceid;                //设备号

            /// <summary>
            /// One receive reads at most this many bytes; WaitForData creates a new packet, and so
            /// a new buffer, for every receive.
            /// </summary>
            public byte[] dataBuffer = new byte[10240];  //用于接收数据的数据缓冲区大小可按接收数据大小而调整

            //构造函数
            public SocketPacket(System.Net.Sockets.Socket socket, string deviceid)
            {
                currentSocket = socket;
                currentdeviceid = deviceid;
            }
        }
        /// <summary>
        /// State object for UDP BeginReceive; localEP is passed by ref to EndReceive, so it ends up
        /// holding the sender's endpoint.
        /// </summary>
        public class UdpSocket
        {
            public System.Net.Sockets.UdpClient udpclient;
            public IPEndPoint localEP;
            public string deviceid;
        }
         /// <summary>
         /// Rows per page, set to 15 by InitDataSet.
         /// </summary>
         int pageSize;
        /// <summary>
        /// Total number of records in dtInfo.
        /// </summary>
        int nMax;
        /// <summary>
        /// Number of pages, rounded up from nMax / pageSize.
        /// </summary>
        int pageCount;
        /// <summary>
        /// One-based number of the page currently shown.
        /// </summary>
        int pageCurrent;
        /// <summary>
        /// Index into dtInfo of the first record LoadData shows; the paging handlers set it to
        /// pageSize * (pageCurrent - 1).
        /// </summary>
        int nCurrent;
        /// <summary>
        /// Device records from the last successful query, paged by LoadData.
        /// </summary>
        dataList[] dtInfo;
        /// <summary>
        /// Created on the first WaitForData call and then reused for every TCP receive.
        /// </summary>
        public System.AsyncCallback pfnWorkerCallBack ;

        /// <summary>
        /// 连接tcp服务
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="strPort"></param>
        /// <param name="strData"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private Socket ConnectTCPSever(string strIP, string strPort, string strData,int row)
        {
            // Connects synchronously, registers the socket with its grid row, sends strData as
            // UTF-8 and starts receiving; with a bad IP or port text, Parse throws and the catch
            // path runs.
            Socket workerSocket = null;
            try
            {
                //建立一个tcp连接
                workerSocket = new Socket(AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, ProtocolType.Tcp);

                IPAddress ipAddress = IPAddress.Parse(strIP);//声明一个ip地址
                int port = int.Parse(strPort);//声明一个端口号
                IPEndPoint ipEndpoint = new IPEndPoint(ipAddress, port);
                workerSocket.Connect(ipEndpoint);//连接到远程服务器

                if (workerSocket.Connected)
                {
                    // The row is the grid row whose counters and status cells this socket's
                    // traffic updates.
                    common.dicTCPSocket.Add(workerSocket, row);
                    byte[] byteData = System.Text.Encoding.UTF8.GetBytes(strData);
                    workerSocket.Send(byteData, 0, byteData.Length, SocketFlags.None);    

                        // strData has the form "client:<id>" (see revSerialData), so the part
                        // after the first colon is the device id; "client:A1" gives "A1".
                        WaitForData(workerSocket, strData.Split(':')[1]);
                }
                
            }
            catch(Exception ex)
            {
                // On any failure the socket is closed but still returned. Callers get a closed
                // socket, not null. It stays in the map, so revdata connects it again when it next
                // has data to send.
                Log.Info(ex.Message);
                workerSocket.Close();
                common.dicTCPSocket[workerSocket] = row;
            }
            return workerSocket;
        }
        /// <summary>
        /// 等待tcp数据
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="deviceid"></param>
        public void WaitForData(System.Net.Sockets.Socket socket, string deviceid)
        {
            // Starts a single asynchronous receive; OnDataReceived calls this again from its
            // finally block, so each call keeps the receive chain going while the socket stays
            // connected.
            try
            {
                if (pfnWorkerCallBack == null)
                {
                    pfnWorkerCallBack = new AsyncCallback(OnDataReceived);
                }
                SocketPacket theSocPkt = new SocketPacket(socket, deviceid);
                

                //接收连接上tcpserver数据
                if (socket.Connected)
                {
                    // If the socket is no longer connected nothing is started, and receiving for
                    // that device stops.
                    socket.BeginReceive(theSocPkt.dataBuffer, 0, theSocPkt.dataBuffer.Length, System.Net.Sockets.SocketFlags.None, pfnWorkerCallBack, theSocPkt);

                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Runs on a thread-pool thread and writes grid cells directly, which works only because
        /// the constructor turns off cross-thread checks.
        /// </summary>
        public void OnDataReceived(IAsyncResult asyn)
        {            

            SocketPacket theSocPkt = (SocketPacket)asyn.AsyncState;//取得对象的状态

            try
            {
                int iRx = theSocPkt.currentSocket.EndReceive(asyn);
                char[] chars = new char[iRx];
                // Decodes with the system's default code page, not the UTF-8 used for sending; NUL
                // characters are then stripped so padded replies still match the fixed strings
                // below.
                System.Text.Decoder d = System.Text.Encoding.Default.GetDecoder();
                d.GetChars(theSocPkt.dataBuffer, 0, iRx, chars, 0);
                string szData = new string(chars);
                szData = szData.Replace("\0", "");
                
                
                // Zero bytes means the peer closed the connection; the socket is closed here, so
                // the finally block sees it disconnected and does not re-arm.
                if (iRx == 0)
                {
                    if (theSocPkt.currentSocket.Connected)
                    {
                        theSocPkt.currentSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                    }
                    theSocPkt.currentSocket.Close();
                    return;
                }
                else
                {
                    // Looks up the grid row by device id; an id that is not in dicDevice throws
                    // and ends in the empty catch, so that reply is dropped.
                    int row = Convert.ToInt32(common.dicDevice[theSocPkt.currentdeviceid]);

                // "R" and "T" mark the device online in the status column (index 3), and "not
                // line" marks it offline; any other text counts as data.
                if (szData == "R")
                {
                    //在线
                    dataGridView1.Rows[row].Cells[3].Value = "在线";
                    dataGridView1.Rows[row].Cells[3].Style.ForeColor = Color.Green;
                }
                else if (szData == "T")
                {
                     //在线
                    dataGridView1.Rows[row].Cells[3].Value = "在线";
                    dataGridView1.Rows[row].Cells[3].Style.ForeColor = Color.Green;
                }
                else if (szData == "not line")
                {
                    //不在线
                    dataGridView1.Rows[row].Cells[3].Value = "不在线";
                    dataGridView1.Rows[row].Cells[3].Style.ForeColor = Color.Red;
                }
                else if (strModel == "Serial")
                {
                   
                    C_ComPort.ComSetData(theSocPkt.dataBuffer, iRx);
                    if (!szData.Contains("not online"))
                    {
                        uint ti = Convert.ToUInt32(dataGridView1.Rows[row].Cells[5].Value);
                        dataGridView1.Rows[row].Cells[5].Value = Convert.ToUInt32(iRx + ti);
                    }
                }
               }

            }
            catch (Exception)
            {
            }
            finally
            {
                // Re-arms the receive even after an exception, as long as the socket is still
                // connected.
                if (theSocPkt.currentSocket.Connected)
                {
                    //从主线程中调用函数，在后台线程里等下一次信息的到达
                    WaitForData(theSocPkt.currentSocket, theSocPkt.currentdeviceid);
                }
            }
            
        }

        private void addListbox(string name, string value)
        {
        }
        delegate void myDelegate_ui_add(string name, string value);
        private myDelegate_ui_add myDelegate;
        public void AddListItemMethod(string name, string value)
        {
        }
        #endregion

        #region UDP连接远程
        /// <summary>
        /// Creates an unbound UdpClient, sets the shared endpoint, registers the client with its
        /// row, sends strData and starts receiving. Unlike TCP, callers pass the plain device
        /// number without a prefix. Errors are swallowed, so the returned client may be null or
        /// only partly set up.
        /// </summary>
        public UdpClient ConnectUDPSever(string ip, string port,string strData,int row)
        {
            UdpClient client = null;
            try
            {
                client = new UdpClient();
                // Convert.ToUInt16 throws OverflowException for ports above 65535, which the empty
                // catch absorbs.
                localEP = new IPEndPoint(IPAddress.Parse(ip), Convert.ToUInt16(port));

                common.dicUDPClient.Add(client, row);
                byte[] send_buffer = Encoding.UTF8.GetBytes(strData);
                client.Send(send_buffer, send_buffer.Length, localEP);


                // strData doubles as the device id in the receive state; ReceiveCallback uses it
                // to find the grid row.
                WaitRevData(client, localEP,strData);
            }
            catch (Exception)
            {

            }


            return client;
        }

        /// <summary>
        /// Starts a single receive; ReceiveCallback calls this again at its end to keep receiving.
        /// </summary>
        void WaitRevData(UdpClient client, IPEndPoint ipe,string deviceid)
        {
            client.BeginReceive(new AsyncCallback(ReceiveCallback), new UdpSocket { udpclient = client, localEP = ipe,deviceid=deviceid });
        }
        /// <summary>
        /// After Stop closes the clients, pending receives finish here with
        /// ObjectDisposedException, which is ignored and ends the chain.
        /// </summary>
        void ReceiveCallback(IAsyncResult iar)
        {
            UdpSocket udps = null;
            try
            {
                //获取传来的值  
                udps = (UdpSocket)iar.AsyncState;
                // A client with no underlying socket ends the chain without re-arming.
                if (udps.udpclient.Client == null)
                {
                    return;
                }
                // EndReceive overwrites udps.localEP with the endpoint the datagram came from.
                byte[] receive_buffer = udps.udpclient.EndReceive(iar, ref udps.localEP);
                // A datagram that is empty after removing NULs and whitespace closes the client,
                // drops it from the shared map and stops receiving for that device.
                if (System.Text.Encoding.UTF8.GetString(receive_buffer).Replace("\0","").Trim().Equals(""))
                {
                     common.dicUDPClient.Remove(udps.udpclient);
                     udps.udpclient.Close();
                     return;
                }
                #region UI

                // Outside Serial mode the datagram is discarded but receiving continues. In Serial
                // mode bytes go to the COM port, column 5 counts bytes received and column 7
                // records the receive time.
                if (strModel == "Serial")
                {
                    int row = Convert.ToInt32(common.dicDevice[udps.deviceid]);
                    C_ComPort.ComSetData(receive_buffer, receive_buffer.Length);
                    uint ti = Convert.ToUInt32(dataGridView1.Rows[row].Cells[5].Value);
                    dataGridView1.Rows[row].Cells[5].Value = Convert.ToUInt32(receive_buffer.Length + ti);
                    dataGridView1.Rows[row].Cells[7].Value = DateTime.Now;
                }
                #endregion

                // Re-arms with the same state values so the next datagram is handled the same way.
                WaitRevData(udps.udpclient, udps.localEP, udps.deviceid);
            }

            catch (SocketException)
            {
                // On a socket error the client is dropped from the shared map, closed and replaced
                // with a fresh connection to the configured server, keeping the same grid row.
                if (udps != null)
                {
                    common.dicUDPClient.Remove(udps.udpclient);
                    udps.udpclient.Close();

                    // Reconnects to the server configured in the WorkModel section of set.ini, not
                    // to the endpoint the failed client used.
                    string ip = IniOP.staticReadValue("WorkModel", "ip", System.Windows.Forms.Application.StartupPath + "\\set.ini");
                    string port = IniOP.staticReadValue("WorkModel", "port", System.Windows.Forms.Application.StartupPath + "\\set.ini");
                    int row = Convert.ToInt32(common.dicDevice[udps.deviceid]);
                    // The new client starts its own receive chain; this one ends here.
                    ConnectUDPSever(ip, port, udps.deviceid,row);
                }
            }
            catch (ObjectDisposedException)
            {

            }
        }

        #endregion

        #region 发送UDP Heart包
        /// <summary>
        /// 队UDP发送心跳包
        /// </summary>
        private void SendUDPHeard(IPEndPoint localEP)
        {
            // Every 3 seconds, sends "<deviceid>UDPHeart" from each registered UDP client to the
            // given endpoint until common.run is cleared.
            while (true)
            {
                if (!common.run)
                {
                    break;
                }
                try
                {
                    System.Threading.Thread.Sleep(3000);
                    // Works on copies of both maps so connection threads can change the originals
                    // while this loop iterates.
                    Dictionary<UdpClient, int> curDic = new Dictionary<UdpClient, int>(common.dicUDPClient);
                    Dictionary<string, string> cdic = new Dictionary<string, string>(common.dicDevice);
                    byte[] send_buffer = null;
                    foreach (KeyValuePair<UdpClient, int> kp in curDic)
                    {
                        if (!common.run)
                        {
                            break;
                        }
                        string deviceName = "";
                        foreach(KeyValuePair<string,string> k in cdic)
                        {
                            // Finds the device whose row string matches the client's row, e.g. row
                            // 3 matches "3"; with no match the payload is just "UDPHeart".
                            if (k.Value == kp.Value.ToString())
                            {
                                deviceName = k.Key;
                                break;
                            }
                        }
                       
                        send_buffer = System.Text.Encoding.UTF8.GetBytes(deviceName + "UDPHeart");
                        kp.Key.Send(send_buffer, send_buffer.Length, localEP);
                    }
                }
                catch (Exception exp)
                {
                    // Any exception is logged and ends the loop, so UDP heartbeats stop until the
                    // service is started again.
                    Log.Info(exp.Message);
                    break;
                }

            }
        }
        #endregion

        #region 发送TCP Heart包

        /// <summary>
        /// 向TCP发送心跳包
        /// </summary>
        private void SendHeard()
        {
            // Every second, sends "T" to each connected TCP socket until common.run is cleared;
            // exceptions are swallowed and the loop goes on.
            while (true)
            {
                if (!common.run)
                {
                    break;
                }
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    Dictionary<Socket, int> curDic = new Dictionary<Socket, int>(common.dicTCPSocket);
                   
                    byte[] send_buffer = System.Text.Encoding.UTF8.GetBytes("T");

                    foreach (KeyValuePair<Socket, int> kp in curDic)
                    {
                        if (!common.run)
                        {
                            break;
                        }
                        if (kp.Key.Connected)
                        {
                            // The send is fire-and-forget: the completion callback returns at
                            // once.
                            kp.Key.BeginSend(send_buffer, 0, send_buffer.Length, System.Net.Sockets.SocketFlags.None, new AsyncCallback(delegate(IAsyncResult call)
                            {
                                return;
                            }), null);

                        }
                        else
                        {
                            // Dead sockets are only closed here and stay in the map. Reconnection
                            // is done by revdata when it next has data to send.
                            kp.Key.Close();
                        }

                    }
                }
                catch(Exception)
                {
                    
                }
            }
        }
        #endregion

        #region 创建虚拟串口 

         #region 创建虚拟串口成功/失败回调函数
         /// <summary>
         /// 向设备列表添加一行
         /// </summary>
         private delegate void addComBox(DataGridView dgv,string deviceid,string xieyi,string state,string strCom);
         /// <summary>
         /// Signatures LoadData uses with Invoke to run add or addAdmin on the UI thread when
         /// called from a background thread.
         /// </summary>
         private delegate void addAdminComBox(DataGridView dgv, string deviceid, string xieyi, string state, string userid, string lastonlinetime, string lastofflinetime);

        /// <summary>
        /// Appends one row for a normal user. The mapping column shows the partner of the
        /// configured port in dicCOM, looked up in either direction: with {"COM4":"COM3"}, strCom
        /// "COM3" shows "COM4" and "COM4" shows "COM3". An unknown port leaves the cell empty.
        /// </summary>
        private void add(DataGridView dgv,string deviceid,string xieyi,string state,string strCom)
        {
            try
            {
                string key=null;
                if (common.dicCOM.ContainsKey(strCom))
                {
                   key = common.dicCOM[strCom];
                }
                else if (common.dicCOM.ContainsValue(strCom))
                {
                    foreach (KeyValuePair<string, string> kp in common.dicCOM)
                    {
                        if (kp.Value == strCom)
                        {
                            key = kp.Key; break;
                        }
                        
                    }
                }
                // The first cell is Rows.Count + 1 before the add, a 1-based number within the
                // current page.
                dgv.Rows.Add(dgv.Rows.Count + 1, deviceid, xieyi, state, key);
                if (xieyi == "TCP")
                {
                    // Only TCP rows get a colour; UDP rows have no presence state.
                    dgv.Rows[dgv.Rows.Count - 1].Cells[3].Style.ForeColor = (state == "不在线" ? Color.Red : Color.Green);
                }
                
            }
            catch
            {

            }
        }
         /// <summary>
         /// Appends one row for an administrator; columns 4 to 6 hold the user id and last online
         /// and offline times, matching the headers the constructor sets for this role.
         /// </summary>
         private void addAdmin(DataGridView dgv, string deviceid, string xieyi, string state, string userid, string lastonlinetime, string lastofflinetime)
        {
            try
            {                
                // The status cell is left blank for non-TCP devices.
                dgv.Rows.Add(dgv.Rows.Count + 1, deviceid, xieyi, xieyi=="TCP"?state:"", userid,lastonlinetime,lastofflinetime);
                if (xieyi == "TCP")
                {
                    dgv.Rows[dgv.Rows.Count - 1].Cells[3].Style.ForeColor = (state == "不在线" ? Color.Red : Color.Green);
                }
            }
                
            catch
            {

            }
        }

        #endregion

        /// <summary>
        /// Login data: [0] is the role text compared with "管理员", [1] is passed to device queries
        /// and dialogs, and [2] is shown with [0] in the current-user label.
        /// </summary>
        string[] strInfo;
         /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="str"></param>
        public MainForm(string[] str )
        {
            strInfo = str;
            InitializeComponent();
            // Lets background threads (loadDevice, receive callbacks, revdata) write to grid cells
            // and buttons directly.
            CheckForIllegalCrossThreadCalls = false;//程序不检查非 UI 线程（控件）错误
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);//开启双缓至, 防止闪烁
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            common.dicCOM.Clear();
            this.UpdateStyles();//：强制控件使它的工作区无效并立即重绘自己和任何无效的子控件。             
            tsmCurrnUser.Text = "当前用户：" + str[2]+","+str[0];
            // Administrators get relabelled columns, hidden columns 7 and 8, the user search
            // controls and user management. The toolbar and settings menu are disabled, so they
            // cannot start the bridge.
            if (str[0] == "管理员")
            {
                tsmUserManger.Visible = true;
                toolStrip1.Enabled = false;
                工具ToolStripMenuItem.Enabled = false;
                dataGridView1.Columns[0].HeaderText = "序号";
                dataGridView1.Columns[1].HeaderText = "设备号";
                dataGridView1.Columns[2].HeaderText = "协议";
                dataGridView1.Columns[3].HeaderText = "状态";
                dataGridView1.Columns[4].HeaderText = "用户名";
                dataGridView1.Columns[5].HeaderText = "最近上线时间";
                dataGridView1.Columns[6].HeaderText = "最近下线时间";
                dataGridView1.Columns[7].Visible = false;
                dataGridView1.Columns[8].Visible = false;
                label3.Visible = true;
                txtBoxUserName.Visible = true;
                btnCheck.Visible = true;

                设备分组ToolStripMenuItem.Visible = false;
                
            }
            else
            {
                设备分组ToolStripMenuItem.Visible = true;
                工具ToolStripMenuItem.Enabled = true;
                toolStrip1.Enabled = true;
                tsmUserManger.Visible = false;
                label3.Visible = false;
                txtBoxUserName.Visible = false;
                btnCheck.Visible = false;
            }

            // Start stays disabled until loadDevice finishes.
            tsbStart.Enabled = false;

            // Reads Plug and Play device names through WMI and keeps only virtual serial port
            // entries. The text inside the parentheses is split at the arrow: the first port
            // becomes a dicCOM key and the second its value. Pairs whose ports are already keys
            // are skipped.
            Thread thDTUInit = new Thread(() =>
            {
                common.dicCOM.Clear();
                string[] com = common.MulGetHardwareInfo(HardwareEnum.Win32_PnPEntity, "Name");
                foreach (string item in com)
                {
                    if (item.Contains("ELTIMA Virtual Serial Port"))
                    {
                        //Name; COM4 -> COM3) 
                        string strCom = item.Replace("ELTIMA Virtual Serial Port ", "").Replace("(", "").Replace(")", "").Replace("->", ";");
                        if (strCom.Contains("COM"))
                        {
                            string[] strCOMName = strCom.Split(';');
                            if (!common.dicCOM.ContainsKey(strCOMName[0]) && !common.dicCOM.ContainsKey(strCOMName[1]) && !common.dicCOM.ContainsKey(strCOMName[0]))
                            {
                                common.dicCOM.Add(strCOMName[0], strCOMName[1]);
                            }
                        }
                    }
                }

                // Devices load after the port pairs are known, so add can fill the mapping column.
                loadDevice();
            });
            thDTUInit.IsBackground = true;
            thDTUInit.Start();
        }

        /// <summary>
        /// Set to "Serial" by revSerialData; the receive callbacks forward data to the COM port
        /// only in that mode. The local of the same name in tsbStart_Click is a different variable.
        /// </summary>
        string strModel = string.Empty;//工作模式类别
        /// <summary>
        /// 接收串口数据逻辑
        /// </summary>
        private bool revSerialData(string xieyi,string strDeviceNum,string strRow,string strIP,string strPort)
        {

            // Dispatches one device's connection by protocol, parsing its grid row from the
            // dicDevice string. TCP gets the "client:" prefix; an unknown protocol connects
            // nothing. It always returns true.
            strModel = "Serial";

            switch (xieyi)
            {
                case "TCP":
                    ConnectTCPSever(strIP, strPort, "client:" + strDeviceNum, Convert.ToInt32(strRow));
                    break;
                case "UDP":
                    ConnectUDPSever(strIP, strPort, strDeviceNum, Convert.ToInt32(strRow));
                    break;
            }

            return true;
        }

        /// <summary>
        /// 将串口收到的数据转发到云端
        /// </summary>
        private void revdata(string xieyi)
        {
            // Polls every 10 ms while common.run is set. Each queued serial chunk is sent to every
            // open connection, with 50 ms between connections; with four TCP devices a chunk takes
            // at least 200 ms. Column 6 counts bytes sent and column 8 records the send time.
            while (common.run)
            {
                try
                {
                    System.Threading.Thread.Sleep(10);
                    // An empty queue just sleeps again.
                    if (C_ComPort.ByteList.Count <= 0)
                    {
                        continue;
                    }
                    byte[] data = (byte[])C_ComPort.ByteList.Dequeue();
                    if (xieyi == "TCP")
                    {
                        Dictionary<Socket, int> curDic = new Dictionary<Socket, int>(common.dicTCPSocket);
                        foreach (KeyValuePair<Socket, int> kp in curDic)
                        {
                            System.Threading.Thread.Sleep(50);
                            if (!common.run)
                            {
                                break;
                            }
                            Socket socket = kp.Key;
                            int row = kp.Value;
                            if (socket != null)
                            {
                                if (socket.Connected)
                                {
                                    socket.BeginSend(data, 0, data.Length, System.Net.Sockets.SocketFlags.None, new AsyncCallback(delegate(IAsyncResult call)
                                    {
                                        return;
                                    }), null);
                                    uint ti = Convert.ToUInt32(dataGridView1.Rows[row].Cells[6].Value);
                                    dataGridView1.Rows[row].Cells[6].Value = Convert.ToUInt32(data.Length + ti);
                                    dataGridView1.Rows[row].Cells[8].Value = DateTime.Now;
                                }
                                else
                                {
                                    //断线重连
                                    string ip = IniOP.staticReadValue("WorkModel", "ip", Application.StartupPath + @"\set.ini");
                                    string port = IniOP.staticReadValue("WorkModel", "port", Application.StartupPath + @"\set.ini");
                                    common.dicTCPSocket.Remove(socket);
                                    socket.Close();
                                    ConnectTCPSever(ip, port, "client:" + dataGridView1.Rows[row].Cells[1].Value, row);
                                }
                            }
                        }
                    }
                    if (xieyi == "UDP")
                    {
                        Dictionary<UdpClient, int> udpDic = new Dictionary<UdpClient, int>(common.dicUDPClient);
                        foreach (KeyValuePair<UdpClient, int> kp in udpDic)
                        {
                            System.Threading.Thread.Sleep(50);
                            try
                            {
                                if (kp.Key != null)
                                {
                                    // Sends to the shared endpoint set by the latest
                                    // ConnectUDPSever call.
                                    kp.Key.Send(data, data.Length, localEP);
                                    uint ti = Convert.ToUInt32(dataGridView1.Rows[kp.Value].Cells[6].Value);
                                    dataGridView1.Rows[kp.Value].Cells[6].Value = Convert.ToUInt32(data.Length + ti);
                                    dataGridView1.Rows[kp.Value].Cells[8].Value = DateTime.Now;
                                }
                                else
                                {
                                    common.dicUDPClient.Remove(kp.Key);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Info(ex.Message);
                }
            }
        }

        /// <summary>
        /// Cleared by the Stop handler.
        /// </summary>
        private bool isNetWork = true;
        private Thread thNetWork;

        /// <summary>
        /// Treats a successful DNS lookup of a fixed public host name as "online"; only
        /// SocketException gives false, and other exceptions reach the caller.
        /// </summary>
        private bool IsInternetAvailable()
        {
            try
            {
                Dns.GetHostEntry("www.baidu.com");
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }
        /// <summary>
        /// Clears shared state, then kills every process named DTUTool, so every running copy of
        /// the tool ends, not only this one, before exiting with code 0.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            common.DeleteAll();
            Process[] wps = Process.GetProcesses();
            foreach (Process p in wps)
            {
                if (p.ProcessName == "DTUTool")
                {
                    p.Kill();
                }
            }
            Environment.Exit(0);
            base.OnClosed(e);
        }

        #region 退出应用程序
        private void tsmExit_Click(object sender, EventArgs e)
        {
            // Logging out hides this form, stops the service, clears all shared connection state
            // and returns to the login window. The form is not closed.
            Hide();

            try
            {
                // Reuses the Stop handler to close sockets, clients and the port before the shared
                // maps are cleared.
                tsbStop_Click(sender, e);
                //关闭串口
                common.dicDevice.Clear();
                common.dicTCPSocket.Clear();
                common.dicUDPClient.Clear();
                common.dtCom.Clear();
                common.DeleteAll();
                if (C_ComPort.IsOpenCom)
                {
                    C_ComPort.ColseCom();
                }
            }
            catch
            {

            }
            // Opens a fresh login window; this form stays hidden.
            new frm_Login().Show();
        }
        /// <summary>
        /// Opens the virtual serial port dialog modally; it is disposed when closed.
        /// </summary>
        private void tsmVirtualSerial_Click(object sender, EventArgs e)
        {
            using (frm_ViraulSerial viraulSerial = new frm_ViraulSerial())
            {
                viraulSerial.ShowDialog();
            }
        }
        #endregion

        #endregion

        #region 设置应用程序

        #region 虚拟串口工具

        /// <summary>
        /// After the work-mode dialog closes, clears the grid and maps, rebuilds the port pairs and
        /// reloads devices so new protocol or port settings apply. It repeats the constructor's
        /// scan, but here the WMI query runs on the UI thread.
        /// </summary>
        private void tsmWork_Click(object sender, EventArgs e)
        {
            using (frm_Work work = new frm_Work())
            {
                work.ShowDialog();
            }
            dataGridView1.Rows.Clear();
            common.dicDevice.Clear();
            common.dicCOM.Clear();
            string[] com = common.MulGetHardwareInfo(HardwareEnum.Win32_PnPEntity, "Name");
            foreach (string item in com)
            {
                if (item.Contains("ELTIMA Virtual Serial Port"))
                {
                    //Name; COM4 -> COM3) 
                    string strCom = item.Replace("ELTIMA Virtual Serial Port ", "").Replace("(", "").Replace(")", "").Replace("->", ";");
                    if (strCom.Contains("COM"))
                    {
                        string[] strCOMName = strCom.Split(';');
                        if (!common.dicCOM.ContainsKey(strCOMName[0]) && !common.dicCOM.ContainsKey(strCOMName[1]) && !common.dicCOM.ContainsKey(strCOMName[0]))
                        {
                            common.dicCOM.Add(strCOMName[0], strCOMName[1]);
                        }
                    }
                }
            }
            loadDevice();
        }
        #endregion

        #region 工具栏 创建虚拟串口

        /// <summary>
        /// Same modal dialog as the settings menu entry.
        /// </summary>
        private void tsbCreateVriualPort_Click(object sender, EventArgs e)
        {
            using (frm_ViraulSerial viraulSerial = new frm_ViraulSerial())
            {
                viraulSerial.ShowDialog();
            }
        }
        #endregion

        #region 工具栏 设置

        /// <summary>
        /// Toolbar twin of tsmWork_Click, with the same reload steps.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            using (frm_Work work = new frm_Work())
            {
                work.ShowDialog();
            }
            dataGridView1.Rows.Clear();
            common.dicDevice.Clear();
            common.dicCOM.Clear();
            string[] com = common.MulGetHardwareInfo(HardwareEnum.Win32_PnPEntity, "Name");
            foreach (string item in com)
            {
                if (item.Contains("ELTIMA Virtual Serial Port"))
                {
                    //Name; COM4 -> COM3) 
                    string strCom = item.Replace("ELTIMA Virtual Serial Port ", "").Replace("(", "").Replace(")", "").Replace("->", ";");
                    if (strCom.Contains("COM"))
                    {
                        string[] strCOMName = strCom.Split(';');
                        if (!common.dicCOM.ContainsKey(strCOMName[0]) && !common.dicCOM.ContainsKey(strCOMName[1]) && !common.dicCOM.ContainsKey(strCOMName[0]))
                        {
                            common.dicCOM.Add(strCOMName[0], strCOMName[1]);
                        }
                    }
                }
            }
            loadDevice();
        }
        #endregion

        #region 工具栏 启动服务

        /// <summary>
        /// Starts the bridge from the settings in set.ini. The model text picks TCP or UDP; a
        /// serial value of "0" or a missing port means no work mode is set up.
        /// </summary>
        private void tsbStart_Click(object sender, EventArgs e)
        {

            string strIP = IniOP.staticReadValue("WorkModel", "ip", Application.StartupPath + @"\set.ini");
            string strPort = IniOP.staticReadValue("WorkModel", "port", Application.StartupPath + @"\set.ini");


            if (!tsbStart.Enabled)
            {
                MessageBox.Show("正在加载设备，请稍等");
                return;
            }
            string strModel = IniOP.staticReadValue("WorkModel", "model", Application.StartupPath + @"\set.ini");
            if (String.IsNullOrEmpty(strModel))
            {
                MessageBox.Show("尚未配置工作模式，请配置!", "警告");
                return;
            }
            // Set before the threads start so their loops run; Stop clears it.
            common.run = true;
            switch (strModel)
            {

                case "串口转云端(TCP)":

                    string strCom = IniOP.staticReadValue("WorkModel", "serial", Application.StartupPath + @"\set.ini");
                    if (strCom == "0")
                    {
                        MessageBox.Show("尚未配置工作模式，请配置!");
                        return;
                    }
                    // Missing-port errors, recognised by "不存在" in the message, show the configure
                    // prompt; any other open error is shown as is.
                    C_ComPort.InitComPort(new ComPortInfo { PortName = strCom });
                    if (!C_ComPort.OpenCom())
                    {
                        if (C_ComPort.ErrMsg.Contains("不存在"))
                        {
                            MessageBox.Show("尚未配置工作模式，请配置!");
                            return;
                        }
                        MessageBox.Show(C_ComPort.ErrMsg);
                        return;
                    }

                    // TCP heartbeats run on their own background thread.
                    new Thread(() => SendHeard()) { IsBackground = true }.Start();
                    // Connects each listed device in turn, 100 ms apart, and then the same thread
                    // becomes the serial-to-server forwarding loop.
                    new Thread(() =>
                    {
                        foreach (string sKey in common.dicDevice.Keys)
                        {
                            if (!common.run)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                            revSerialData("TCP", sKey, common.dicDevice[sKey], strIP, strPort);
                        }
                        revdata("TCP");
                    }) { IsBackground = true }.Start();
                    break;

                case "串口转云端(UDP)":

                    string strCOM = IniOP.staticReadValue("WorkModel", "serial", Application.StartupPath + @"\set.ini");
                    if (strCOM == "0")
                    {
                        MessageBox.Show("尚未配置工作模式，请配置!");
                        return;
                    }


                    C_ComPort.InitComPort(new ComPortInfo { PortName = strCOM });
                    if (!C_ComPort.OpenCom())
                    {
                        if (C_ComPort.ErrMsg.Contains("不存在"))
                        {
                            MessageBox.Show("尚未配置工作模式，请配置");
                            return;
                        }
                        MessageBox.Show(C_ComPort.ErrMsg);
                        return;
                    }

                    // Local endpoint used only by the heartbeat thread; the forwarding loop uses
                    // the field set by ConnectUDPSever from the same ini values.
                    IPEndPoint localEP = new IPEndPoint(IPAddress.Parse(strIP), Convert.ToUInt16(strPort));

                    new Thread(() => SendUDPHeard(localEP)) { IsBackground = true }.Start();
                    new Thread(() =>
                        {
                            foreach (string sKey in common.dicDevice.Keys)
                            {
                                if (!common.run)
                                {
                                    break;
                                }
                                Thread.Sleep(100);
                                revSerialData("UDP", sKey, common.dicDevice[sKey], strIP, strPort);
                            }
                            revdata("UDP");
                        }) { IsBackground = true }.Start();
                    break;

            }
            // Shows the running state and disables reload, device management and settings; this
            // runs even when the model text matched no case.
            tsbStart.BackgroundImage = Resources.启动2;
            tsbStop.BackgroundImage = Resources.停止1;
            btnUpdate.Enabled = false;
            tsmDeviceManger.Enabled = false;
            工具ToolStripMenuItem.Enabled = false;
            toolStripButton4.Enabled = false;
            tsbCreateVriualPort.Enabled = false;
        }
        #endregion

        #region 工具栏 停止服务
        /// <summary>
        /// Clearing common.run ends the polling and heartbeat loops at their next check. Closing
        /// every socket and client ends the pending receives, whose callbacks catch the errors. The
        /// maps are then cleared and the UI restored.
        /// </summary>
        private void tsbStop_Click(object sender, EventArgs e)
        {
            isNetWork = false;
            common.run = false;
            try
            {
                //共有socket通道
                foreach (System.Net.Sockets.Socket socket in common.dicTCPSocket.Keys)
                {
                    if (socket.Connected)
                    {
                        socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                    }
                    socket.Close();
                }
                common.dicTCPSocket.Clear();

                //共有udp通道
                foreach (UdpClient client in common.dicUDPClient.Keys)
                {
                    client.Close();
                }
                common.dicUDPClient.Clear();
            }
            catch
            {

            }


            if (C_ComPort.IsOpenCom)
            {
                C_ComPort.ColseCom();
            }

            tsbStart.BackgroundImage = Resources.启动1;
            tsbStop.BackgroundImage = Resources.停止2;
            工具ToolStripMenuItem.Enabled = true;
            toolStripButton4.Enabled = true;
            tsbCreateVriualPort.Enabled = true;
            btnUpdate.Enabled = true;
            tsmDeviceManger.Enabled = true;
        }
        #endregion

        #region 清屏

        private void btnClear_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region 刷新

        /// <summary>
        /// Needs login data; the button stays disabled until loadDevice succeeds.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {

            if (strInfo != null)
            {

                btnUpdate.Enabled = false;
                dataGridView1.Rows.Clear();
                common.dicDevice.Clear();
                loadDevice();
            }
        }

        /// <summary>
        /// On a background thread, administrators fetch all devices and other users fetch only
        /// their own. The raw JSON is kept in common.strDevcieData, and InitDataSet fills the grid.
        /// </summary>
        private void loadDevice()
        {
            // Start is enabled again once this load has finished, whatever its result.
            tsbStart.Enabled = false;
            new Thread(() =>
            {
                try
                {
                string str = string.Empty;
                if (strInfo[0] == "管理员")
                {
                    str = http.HttpGet(string.Format(api.queryDevice, 0), Encoding.UTF8);

                }
                else
                {
                    str = http.HttpGet(string.Format(api.getUserDevice, strInfo[1]), Encoding.UTF8);

                }
                common.strDevcieData = str;
                device dc = JsonConvert.DeserializeObject<device>(str);
                // flag "00" is success. On any other flag, or when the request or its reply fails,
                // the grid stays empty and Refresh stays disabled.
                if (dc.flag == "00")
                {
                    InitDataSet(dc.dataList);
                    btnUpdate.Enabled = true;
                }
                }
                catch
                {

                }
                tsbStart.Enabled = true;
            })
            { IsBackground = true }.Start();


        }
        #endregion
        #endregion

        /// <summary>
        /// Opens user management modally.
        /// </summary>
        private void tsmUserManger_Click(object sender, EventArgs e)
        {
            using (frm_userManger userManger = new frm_userManger())
            {
                userManger.ShowDialog();
            }
        }

        /// <summary>
        /// Asks for confirmation; "Yes" lets the close go ahead to OnClosed, which ends the
        /// process.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MessageBox.Show("确定要关闭窗体吗？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Tray menu "open": restores the window and hides the tray icon.
        /// </summary>
        private void 打开ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Normal;
            this.notifyIcon1.Visible = false;
        }

        /// <summary>
        /// Goes through FormClosing, so the confirmation still appears.
        /// </summary>
        private void 关闭ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Minimizing deactivates the form; it is then hidden from the taskbar and shown as a tray
        /// icon with a 2-second balloon.
        /// </summary>
        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                 this.ShowInTaskbar = false;   //隐藏任务栏区图标  
                this.Hide();  //隐藏Form1窗体    
                notifyIcon1.Visible = true;  //托盘图标可见  
                notifyIcon1.ShowBalloonTip(2000, "提示", "DTU管理工具已最小化，请单击打开", ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Any mouse click on the tray icon restores the window.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            this.Show(); //窗体出现
            this.ShowInTaskbar = true;   //显示任务栏区图标  
            this.WindowState = FormWindowState.Normal;//窗体正常显示  
            this.notifyIcon1.Visible = false;  //托盘中的图标不可见  
        }

        private void InitTable(object ob)
        {
        }

        /// <summary>
        /// Computes pages by rounding up: 32 records give 32 / 15 = 2 with 2 left over, so 3 pages.
        /// Zero records give 0 pages, and LoadData returns at once.
        /// </summary>
        private void InitDataSet(dataList[] dt)
        {
            dtInfo = dt;
            pageSize = 15;
            nMax = dt.Length;
            pageCount = nMax / pageSize;
            if (nMax % pageSize > 0)
            {
                pageCount += 1;
            }
            pageCurrent = 1;
            nCurrent = 0;
            LoadData();
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // Shows records from nCurrent up to iTotal, which is nMax on the last page. For page 3
            // of 32 records that is indexes 30 and 31; for page 2 it is 15 to 29. dicDevice is
            // rebuilt for the shown rows only.
            common.dicDevice.Clear();
            dataGridView1.Rows.Clear();
            int iTotal = 0;

            if (pageCurrent == pageCount)
            {
                iTotal = nMax;
            }
            else
            {
                iTotal = pageSize * pageCurrent;
            }
            int iTotallen = nCurrent;
            lblPageCount.Text = pageCount.ToString();
            txtCurrentPage.Text = Convert.ToString(pageCurrent);

            // Normal users see only devices whose protocol matches the configured one, so a page
            // can hold fewer than 15 rows.
            string xieyi = IniOP.staticReadValue("WorkModel", "xieyi", Application.StartupPath + @"\set.ini");
            string strCom = IniOP.staticReadValue("WorkModel", "serial", Application.StartupPath + @"\set.ini");
            for (int i = iTotallen; i < iTotal; i++)
            {
                if (dtInfo.Length == 0)
                {
                    return;
                }
                string state = "";
                if (xieyi == "TCP")
                {
                    // isline "0" means offline and any other value online; only TCP gets a status.
                    state = dtInfo[i].isline == "0" ? "不在线" : "在线";
                }
                // Calls from the loading or search threads go through Invoke; the paging buttons
                // call on the UI thread directly.
                if (dataGridView1.InvokeRequired)
                {
                    if (strInfo[0] != "管理员")
                    {
                        if (dtInfo[i].xieyi != xieyi)
                        {
                            continue;
                        }
                        this.Invoke(new addComBox(add), new object[] {dataGridView1,dtInfo[i].deviceid,dtInfo[i].xieyi,state,strCom });
                    }
                    else
                    {
                        this.Invoke(new addAdminComBox(addAdmin), new object[] { dataGridView1, dtInfo[i].deviceid, dtInfo[i].xieyi, state,dtInfo[i].userid,dtInfo[i].lastonlinetime,dtInfo[i].lastofflinetime });
                        
                    }
                    
                }
                else
                {
                    if (strInfo[0] != "管理员")
                    {
                        if (dtInfo[i].xieyi != xieyi)
                        {
                            continue;
                        }
                        add(dataGridView1, dtInfo[i].deviceid, dtInfo[i].xieyi, state, strCom);
                    }
                    else
                    {
                        addAdmin(dataGridView1, dtInfo[i].deviceid, dtInfo[i].xieyi, state, dtInfo[i].userid, dtInfo[i].lastonlinetime, dtInfo[i].lastofflinetime);
                        
                    }
                   
                }


                // Maps the device id to the new row's index as a string; skipped rows get no
                // entry.
                common.dicDevice.Add(dtInfo[i].deviceid, (dataGridView1.Rows.Count-1).ToString());
                nCurrent++;
            }
        }

        /// <summary>
        /// Going back from page 1 wraps to the last page: with 3 pages, nCurrent becomes 30.
        /// </summary>
        private void btnUpPage_Click(object sender, EventArgs e)
        {
            pageCurrent -= 1;
            if (pageCurrent <= 0)
            {
                pageCurrent = pageCount;
            }
            nCurrent = pageSize * (pageCurrent - 1);
            LoadData();
        }

        /// <summary>
        /// Going forward from the last page wraps to page 1.
        /// </summary>
        private void btnDownPage_Click(object sender, EventArgs e)
        {
            pageCurrent += 1;
            if (pageCurrent > pageCount)
            {
                pageCurrent = 1;
            }
            nCurrent = pageSize * (pageCurrent - 1);
            LoadData();
        }

        /// <summary>
        /// Ignores text that is not a page number from 1 to pageCount; "2" with 3 pages sets
        /// nCurrent to 15.
        /// </summary>
        private void btnGo_Click(object sender, EventArgs e)
        {
            int page;
            if (!int.TryParse(txtCurrentPage.Text.Trim(), out page) || page < 1 || page > pageCount)
            {
                return;
            }
            pageCurrent = page;
            nCurrent = pageSize * (pageCurrent - 1);
            LoadData();
        }

        /// <summary>
        /// Administrator search by user name on a background thread. A successful reply replaces
        /// the grid, and the button is enabled again whatever the result.
        /// </summary>
        private void btnCheck_Click(object sender, EventArgs e)
        {
            btnCheck.Enabled = false;
            new Thread(() =>
                      {
                          try
                          {
                              string str = http.HttpGet(string.Format(api.checkUserDevice, txtBoxUserName.Text.Trim()), Encoding.UTF8);
                              device dc = JsonConvert.DeserializeObject<device>(str);
                              if (dc.flag == "00")
                              {
                                  InitDataSet(dc.dataList);
                              }
                          }
                          catch
                          {

                          }
                          btnCheck.Enabled = true;
                      })
            { IsBackground = true }.Start();

        }

        /// <summary>
        /// Passes the user id and role from the login data.
        /// </summary>
        private void 设备管理ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_DeviceManger deviceManger = new frm_DeviceManger(strInfo[1], strInfo[0]))
            {
                deviceManger.ShowDialog();
            }
        }

        /// <summary>
        /// Passes the user id from the login data.
        /// </summary>
        private void 设备分组ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_DeviceGroug deviceGroug = new frm_DeviceGroug(strInfo[1]))
            {
                deviceGroug.ShowDialog();
            }
        }

    }

}
