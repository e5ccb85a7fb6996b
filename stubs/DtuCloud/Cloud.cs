// Stand-in for the DTU cloud, a server that cannot be had here. It serves the HTTP API
// (accounts and devices) and the DTU relay (TCP and UDP) that DTUTool talks to, on 127.0.0.1
// only. It starts from a JSON data file and keeps every change in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DtuCloud
{
    public class User
    {
        public string id { get; set; }
        public string name { get; set; }
        public string psw { get; set; }
        public string role { get; set; }
    }

    public class Device
    {
        public string deviceid { get; set; }
        public string xieyi { get; set; }
        public string isline { get; set; }
        public string userid { get; set; }
        public string lastonlinetime { get; set; }
        public string lastofflinetime { get; set; }
        public string groupname { get; set; }
    }

    public class Cloud
    {
        public List<User> users = new List<User>();
        public List<Device> devices = new List<Device>();
        private HttpListener listener;
        private TcpListener tcp;
        private UdpClient udp;

        public static Cloud Load(string dataFile)
        {
            return JsonConvert.DeserializeObject<Cloud>(File.ReadAllText(dataFile, Encoding.UTF8));
        }

        public void Start(int httpPort, int tcpPort, int udpPort)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            listener.Start();
            tcp = new TcpListener(IPAddress.Loopback, tcpPort);
            tcp.Start();
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            Run(ServeHttp);
            Run(ServeTcp);
            Run(ServeUdp);
        }

        public void Stop()
        {
            listener.Close();
            tcp.Stop();
            udp.Close();
        }

        private static void Run(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        private static object Fail(string msg)
        {
            return new { flag = "01", msg = msg };
        }

        private static object Ok(string msg)
        {
            return new { flag = "00", msg = msg };
        }

        private void ServeHttp()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                object reply;
                try
                {
                    lock (this)
                    {
                        reply = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), ctx.Request.QueryString, body == "" ? new JObject() : JObject.Parse(body));
                    }
                }
                catch (Exception ex)
                {
                    reply = Fail(ex.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// One API call: the path names it, GET calls take the query, POST calls the JSON body.
        /// </summary>
        public object Answer(string call, System.Collections.Specialized.NameValueCollection query, JObject body)
        {
            User user;
            Device device;
            switch (call)
            {
                case "login":
                    user = users.FirstOrDefault(u => u.name == (string)body["name"] && u.psw == (string)body["psw"]);
                    if (user == null)
                    {
                        return Fail("用户名或密码错误");
                    }
                    return new { flag = "00", msg = "登录成功", id = user.id, role = user.role };
                case "userAdd":
                    if (users.Any(u => u.name == (string)body["name"]))
                    {
                        return Fail("用户名已存在");
                    }
                    user = new User { id = (users.Select(u => int.Parse(u.id)).DefaultIfEmpty(0).Max() + 1).ToString(), name = (string)body["name"], psw = (string)body["psw"], role = "普通用户" };
                    users.Add(user);
                    return new { flag = "00", msg = "添加成功", id = user.id };
                case "userUpdate":
                    user = users.FirstOrDefault(u => u.id == (string)body["userid"]);
                    if (user == null || user.psw != (string)body["oldpsw"])
                    {
                        return Fail("原密码错误");
                    }
                    user.psw = (string)body["newpsw"];
                    return Ok("修改成功");
                case "queryUser":
                    return new { flag = "00", dataList = users };
                case "queryDevice":
                case "getUserDevice":
                    string userid = query["userid"];
                    return new { flag = "00", dataList = devices.Where(d => userid == "0" && call == "queryDevice" || d.userid == userid).ToList() };
                case "checkUserDevice":
                    user = users.FirstOrDefault(u => u.name == query["name"]);
                    if (user == null)
                    {
                        return Fail("用户不存在");
                    }
                    return new { flag = "00", dataList = devices.Where(d => d.userid == user.id).ToList() };
                case "deviceAdd":
                    if (devices.Any(d => d.deviceid == (string)body["deviceid"]))
                    {
                        return Fail("设备号已存在");
                    }
                    devices.Add(new Device { deviceid = (string)body["deviceid"], xieyi = (string)body["xieyi"], isline = "0", userid = (string)body["userid"] });
                    return Ok("添加成功");
                case "deviceDelete":
                case "deviceGroup":
                    device = devices.FirstOrDefault(d => d.deviceid == (string)body["deviceid"]);
                    if (device == null)
                    {
                        return Fail("设备不存在");
                    }
                    if (call == "deviceDelete")
                    {
                        devices.Remove(device);
                        return Ok("删除成功");
                    }
                    device.groupname = (string)body["groupname"];
                    return Ok("分组成功");
            }
            return Fail("未知接口");
        }

        private bool IsOnline(string deviceid)
        {
            lock (this)
            {
                return devices.Any(d => d.deviceid == deviceid && d.isline == "1");
            }
        }

        /// <summary>
        /// TCP relay: "client:&lt;id&gt;" logs a device in and gets "R" (online) or "not line"; a
        /// heartbeat "T" gets "T" while that device is online, else "not line"; other bytes are
        /// the device's data, which the online device sends back.
        /// </summary>
        private void ServeTcp()
        {
            while (true)
            {
                Socket client;
                try
                {
                    client = tcp.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                Run(() =>
                {
                    string deviceid = null;
                    byte[] buf = new byte[10240];
                    try
                    {
                        int n;
                        while ((n = client.Receive(buf)) > 0)
                        {
                            string text = Encoding.UTF8.GetString(buf, 0, n);
                            if (text.StartsWith("client:"))
                            {
                                deviceid = text.Substring("client:".Length);
                                client.Send(Encoding.UTF8.GetBytes(IsOnline(deviceid) ? "R" : "not line"));
                            }
                            else if (text == "T")
                            {
                                client.Send(Encoding.UTF8.GetBytes(IsOnline(deviceid) ? "T" : "not line"));
                            }
                            else
                            {
                                client.Send(buf, n, SocketFlags.None);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    client.Close();
                });
            }
        }

        /// <summary>
        /// UDP relay: a sender's first datagram is its device id and "&lt;id&gt;UDPHeart" is a
        /// heartbeat; neither is answered. Any other datagram is sent back to its sender.
        /// </summary>
        private void ServeUdp()
        {
            HashSet<IPEndPoint> known = new HashSet<IPEndPoint>();
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (Exception)
                {
                    return;
                }
                if (known.Add(from) || Encoding.UTF8.GetString(data).EndsWith("UDPHeart"))
                {
                    continue;
                }
                udp.Send(data, data.Length, from);
            }
        }

        static void Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            int httpPort = args.Length > 1 ? int.Parse(args[1]) : 9002;
            int tcpPort = args.Length > 2 ? int.Parse(args[2]) : 9003;
            int udpPort = args.Length > 3 ? int.Parse(args[3]) : 9004;
            Load(dataFile).Start(httpPort, tcpPort, udpPort);
            Console.WriteLine("DtuCloud stand-in: api http://127.0.0.1:{0}/, relay tcp {1}, udp {2}", httpPort, tcpPort, udpPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
