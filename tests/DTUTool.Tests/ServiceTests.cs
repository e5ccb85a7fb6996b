using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DtuCloud;
using DTUTool;
using Xunit;

public class ServiceTests : IDisposable
{
    readonly SerialPort far = new SerialPort("/dev/ttyS91") { ReadTimeout = 200 };
    MainForm main;

    public ServiceTests()
    {
        // A heartbeat thread of an earlier start ends only when it wakes and finds the service
        // stopped, so this waits out its one-second sleep.
        Thread.Sleep(1100);
        Assert.True(common.CreatePair("/dev/ttyS90", "/dev/ttyS91"));
        far.Open();
    }

    public void Dispose()
    {
        // Stop is clicked only when a test left the service running, so its sockets and heartbeat
        // don't carry into the next test.
        if (common.run)
        {
            UI.Click(main, "tsbStop_Click");
        }
        main?.Hide();
        far.Close();
        common.DeleteAll();
    }

    DataGridViewRow Row(int i)
    {
        return UI.Get<DataGridView>(main, "dataGridView1").Rows[i];
    }

    static uint Count(DataGridViewRow row, int cell)
    {
        return Convert.ToUInt32(row.Cells[cell].Value);
    }

    /// <summary>
    /// Types text at the far end of the pair and returns what comes back there within a while.
    /// </summary>
    string Type(string text, Func<bool> done)
    {
        far.Write(text);
        StringBuilder back = new StringBuilder();
        // read never returns true, so each wait keeps draining the port until its own end.
        Func<bool> read = () =>
        {
            if (far.BytesToRead > 0)
            {
                back.Append(far.ReadExisting());
            }
            return false;
        };
        // The first wait ends once done holds or after the default ten seconds; the second always
        // lasts its full 300 ms and collects replies that arrive late.
        UI.WaitFor(() => read() || done());
        UI.WaitFor(read, 300);
        return back.ToString();
    }

    /// <summary>
    /// Clicks Start once the device load has enabled it.
    /// </summary>
    void Start()
    {
        // The Start label stays disabled until the device load finishes.
        Assert.True(UI.WaitFor(() => UI.Get<ToolStripLabel>(main, "tsbStart").Enabled));
        UI.Click(main, "tsbStart_Click");
    }

    void StartTcp()
    {
        Start();
        Assert.True(common.run);
        // The wait ends once all 15 devices have a socket, with row 1 showing the offline status
        // text and row 2 the online one.
        Assert.True(UI.WaitFor(() => common.dicTCPSocket.Count == 15 && (string)Row(1).Cells[3].Value == "不在线" && (string)Row(2).Cells[3].Value == "在线"));
    }

    [Fact]
    public void J11_TcpServiceForwardsBothWaysAndCountsBytes()
    {
        Env.Reset("串口转云端(TCP)", "/dev/ttyS90");
        main = DeviceListTests.Open("普通用户", "2", "user");
        StartTcp();
        // Update stays disabled while the service runs; the stop test checks that it is enabled
        // again.
        Assert.False(UI.Get<Button>(main, "btnUpdate").Enabled);
        string back = Type("ping", () => Count(Row(14), 5) >= 4);
        // Each of the 15 devices sends "ping" back, so at least 60 characters return, and once "T"
        // and "ping" are removed nothing may be left.
        Assert.True(back.Length >= 15 * 4 && back.Replace("T", "").Replace("ping", "") == "", back);
        foreach (int i in new[] { 0, 14 })
        {
            // Rows 0 and 14 are the first and last device; cell 6 must equal the 4 bytes of "ping"
            // exactly, while cell 5 may be larger.
            Assert.True(4u == Count(Row(i), 6), back + " " + Count(Row(i), 6) + " " + Count(Row(i), 5));
            Assert.True(Count(Row(i), 5) >= 4);
            Assert.NotNull(Row(i).Cells[8].Value);
        }
    }

    [Fact]
    public void J12_UdpServiceForwardsBothWaysAndCountsBytes()
    {
        Cloud cloud = Env.Reset("串口转云端(UDP)", "/dev/ttyS90");
        // OrderBy puts false keys before true and keeps the order within each group, so the UDP
        // devices take the first rows.
        cloud.devices = cloud.devices.OrderBy(d => d.xieyi == "TCP").ToList();
        main = DeviceListTests.Loaded(new MainForm(new[] { "普通用户", "2", "user" }), 2);
        Start();
        Assert.True(UI.WaitFor(() => common.dicUDPClient.Count == 2));
        // A condition that is never true turns WaitFor into a 500 ms pause that still pumps
        // events.
        UI.WaitFor(() => false, 500);
        // Two UDP clients each echo once, so exactly "pingping" comes back.
        Assert.Equal("pingping", Type("ping", () => Count(Row(1), 5) == 4));
        foreach (int i in new[] { 0, 1 })
        {
            Assert.Equal(4u, Count(Row(i), 5));
            Assert.Equal(4u, Count(Row(i), 6));
            Assert.NotNull(Row(i).Cells[7].Value);
            Assert.NotNull(Row(i).Cells[8].Value);
        }
    }

    [Fact]
    public void J13_StopClosesEverythingTheServiceStartsAgainAndLoggingOutStopsIt()
    {
        Env.Reset("串口转云端(TCP)", "/dev/ttyS90");
        main = DeviceListTests.Open("普通用户", "2", "user");
        StartTcp();
        // The sockets are copied first because Stop empties dicTCPSocket.
        Socket[] sockets = common.dicTCPSocket.Keys.ToArray();
        UI.Click(main, "tsbStop_Click");
        Assert.False(common.run);
        Assert.Empty(common.dicTCPSocket);
        Assert.All(sockets, s => Assert.False(s.Connected));
        Assert.False(C_ComPort.IsOpenCom);
        Assert.True(UI.Get<Button>(main, "btnUpdate").Enabled);
        Assert.True(UI.Get<ToolStripMenuItem>(main, "tsmDeviceManger").Enabled);

        StartTcp();
        Assert.Contains("ping", Type("ping", () => Count(Row(0), 5) >= 4));

        sockets = common.dicTCPSocket.Keys.ToArray();
        // Exiting opens the login window, which Opened returns so it can be hidden; logging out
        // must also stop the service and close its sockets.
        UI.Opened<frm_Login>(() => UI.Click(main, "tsmExit_Click")).Hide();
        Assert.False(common.run);
        Assert.All(sockets, s => Assert.False(s.Connected));
        Assert.False(C_ComPort.IsOpenCom);
    }

    static string Diag()
    {
        // The dictionary is copied before it is enumerated; each socket gives its value plus c or
        // d for connected or not, followed by the queue length and the time.
        return string.Join(",", new System.Collections.Generic.Dictionary<Socket, int>(common.dicTCPSocket).Select(kp => kp.Value + (kp.Key.Connected ? "c" : "d"))) + " q" + C_ComPort.ByteList.Count + " t" + DateTime.Now.ToString("HH:mm:ss.fff");
    }

    [Fact]
    public void DevicesWhoseConnectionFailsOrDropsAreConnectedAgainWhenDataComes()
    {
        // Nothing listens on 19015; 19013 closes each connection once the device has logged in.
        TcpListener dropping = new TcpListener(IPAddress.Loopback, 19013);
        dropping.Start();
        // The accept loop ends when dropping.Stop in finally makes AcceptSocket throw, which the
        // empty catch absorbs.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    Socket s = dropping.AcceptSocket();
                    s.Receive(new byte[100]);
                    s.Close();
                }
            }
            catch (Exception)
            {
            }
        }) { IsBackground = true }.Start();
        try
        {
            // In the first round the connection is refused; in the second it is dropped after the
            // device's first data.
            foreach (string port in new[] { "19015", "19013" })
            {
                Env.Reset("串口转云端(TCP)", "/dev/ttyS90", port);
                main?.Hide();
                main = DeviceListTests.Open("普通用户", "2", "user");
                Start();
                // All 15 sockets must exist but none may be connected.
                Assert.True(UI.WaitFor(() => common.dicTCPSocket.Count == 15 && common.dicTCPSocket.Keys.All(s => !s.Connected)), "dead " + port + " " + Diag());
                // The heartbeat sees every socket disconnected before any data comes.
                UI.WaitFor(() => false, 1500);

                IniOP.staticWriteValue("WorkModel", "port", Env.Ini, "19003");
                far.Write("x");
                Assert.True(UI.WaitFor(() => common.dicTCPSocket.Count == 15 && common.dicTCPSocket.Keys.All(s => s.Connected)), "again " + port + " " + Diag());
                Type("ping", () => Count(Row(14), 5) >= 4);
                Assert.Equal(4u, Count(Row(0), 6));
                Assert.Equal(4u, Count(Row(14), 6));
                UI.Click(main, "tsbStop_Click");
                // This waits out the heartbeat thread's one-second sleep, as the constructor does.
                Thread.Sleep(1100);
            }
        }
        finally
        {
            dropping.Stop();
        }
    }

    [Fact]
    public void AnEmptyDatagramEndsItsOwnDeviceAndTheOthersKeepTheirHeartbeat()
    {
        // The relay bound to 19014 plays the UDP server, and Reset points set.ini's port at it.
        using (UdpClient relay = new UdpClient(new IPEndPoint(IPAddress.Loopback, 19014)))
        {
            Cloud cloud = Env.Reset("串口转云端(UDP)", "/dev/ttyS90", "19014");
            cloud.devices = cloud.devices.OrderBy(d => d.xieyi == "TCP").ToList();
            main = DeviceListTests.Loaded(new MainForm(new[] { "普通用户", "2", "user" }), 2);
            Start();
            Assert.True(UI.WaitFor(() => common.dicUDPClient.Count == 2));
            // Single takes the one client whose value is 0 and throws if there isn't exactly one.
            UdpClient first = common.dicUDPClient.Single(kp => kp.Value == 0).Key;
            relay.Send(new byte[] { 32 }, 1, (IPEndPoint)first.Client.LocalEndPoint);
            UI.WaitFor(() => false, 300);
            // Whatever arrived in the 300 ms pause is drained, so the next receive sees only later
            // traffic.
            while (relay.Available > 0)
            {
                IPEndPoint from = null;
                relay.Receive(ref from);
            }

            // With the timeout, Receive throws after four seconds instead of blocking; the
            // datagram it gets must be the other device's heartbeat, and only the client with
            // value 1 must remain.
            relay.Client.ReceiveTimeout = 4000;
            IPEndPoint sender = null;
            Assert.Equal("20002UDPHeart", Encoding.UTF8.GetString(relay.Receive(ref sender)));
            Assert.Equal(new[] { 1 }, common.dicUDPClient.Values);
        }
    }

    [Fact]
    public void StartIsRefusedWhileDevicesLoadAndWithoutAWorkModeOrWithAMissingPort()
    {
        Env.Reset("串口转云端(TCP)");
        // Start is clicked while this lock on Env.Cloud is held, and the expected reply is the
        // still-loading message.
        lock (Env.Cloud)
        {
            main = new MainForm(new[] { "普通用户", "2", "user" });
            UI.WaitFor(() => false, 500);
            Assert.Equal(new[] { "正在加载设备，请稍等" }, UI.Run(() => UI.Click(main, "tsbStart_Click")));
        }
        DeviceListTests.Loaded(main);
        Assert.False(common.run);
        // Reset with no model writes no WorkModel section.
        Env.Reset();
        Assert.Equal(new[] { "尚未配置工作模式，请配置!" }, UI.Run(Start));
        Assert.Empty(common.dicTCPSocket);

        // A configured but missing port gets the same not-configured message and leaves the port
        // closed.
        Env.Reset("串口转云端(TCP)", "/dev/ttyS99");
        Assert.Equal(new[] { "尚未配置工作模式，请配置!" }, UI.Run(Start));
        Assert.False(C_ComPort.IsOpenCom);
        // Clearing run directly means Dispose won't click Stop.
        common.run = false;
    }

    [Fact]
    public void J15_MinimiseGoesToTheTrayAndTheIconOrOpenBringsItBack()
    {
        Env.Reset("串口转云端(TCP)");
        // Each restore handler is tried on a fresh form.
        foreach (string restore in new[] { "notifyIcon1_MouseClick", "打开ToolStripMenuItem_Click" })
        {
            // Without a window manager the X server keeps no minimised state, so the window is
            // minimised before it is first shown, where Mono keeps the state itself.
            main = DeviceListTests.Open("普通用户", "2", "user");
            NotifyIcon icon = UI.Get<NotifyIcon>(main, "notifyIcon1");
            main.WindowState = FormWindowState.Minimized;
            // The Deactivate handler is what hides a minimised window and shows the tray icon.
            UI.Click(main, "MainForm_Deactivate");
            Assert.False(main.Visible);
            Assert.True(icon.Visible);
            UI.Call(main, restore, icon, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.True(main.Visible);
            Assert.Equal(FormWindowState.Normal, main.WindowState);
            Assert.False(icon.Visible);
        }

        FormClosingEventArgs closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
        // Answering No to the close confirmation must set Cancel so the form stays open.
        Assert.Equal(new[] { "确定要关闭窗体吗？" }, UI.Run(() => UI.Call(main, "MainForm_FormClosing", main, closing), answer: DialogResult.No));
        Assert.True(closing.Cancel);
    }
}
