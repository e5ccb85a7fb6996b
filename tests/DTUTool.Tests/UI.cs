using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DtuCloud;
using DTUTool;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the forms as a user would: private handlers are called as their click would call
/// them, background work is awaited with DoEvents, and dialogs are answered when they open.
/// </summary>
static class UI
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, All).GetValue(o);
    }

    public static object Call(object o, string method, params object[] args)
    {
        return o.GetType().GetMethod(method, All).Invoke(o, args);
    }

    public static void Click(object o, string handler)
    {
        Call(o, handler, null, EventArgs.Empty);
    }

    public static bool WaitFor(Func<bool> done, int ms = 10000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (!done())
        {
            if (DateTime.Now > end)
            {
                return false;
            }
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return true;
    }

    /// <summary>
    /// Runs act and returns the texts of the message boxes it showed, each answered with answer.
    /// Any other modal window it opens is handed to onDialog once it shows; what onDialog does
    /// there runs after, so that the windows this opens are answered too.
    /// </summary>
    public static List<string> Run(Action act, Action<Form> onDialog = null, DialogResult answer = DialogResult.OK)
    {
        List<string> texts = new List<string>();
        HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || !f.Visible || !seen.Add(f))
                {
                    continue;
                }
                if (f.GetType().Name == "MessageBoxForm")
                {
                    texts.Add(Get<string>(f, "msgbox_text"));
                    f.DialogResult = answer;
                }
                else
                {
                    f.BeginInvoke(new Action(() => onDialog(f)));
                }
            }
        };
        timer.Start();
        try
        {
            act();
        }
        finally
        {
            timer.Dispose();
        }
        return texts;
    }

    /// <summary>
    /// Runs act and returns the one window of type T that it opened.
    /// </summary>
    public static T Opened<T>(Action act) where T : Form
    {
        List<T> before = Application.OpenForms.OfType<T>().ToList();
        act();
        return Application.OpenForms.OfType<T>().Except(before).SingleOrDefault();
    }
}

/// <summary>
/// The cloud stand-in on test ports, its data made fresh for each test, and set.ini beside the
/// program pointing at it.
/// </summary>
static class Env
{
    public static readonly string Ini = Application.StartupPath + "\\set.ini";
    public static readonly Cloud Cloud = StartCloud();

    /// <summary>
    /// API addresses where nothing answers, and where every call gets an empty reply.
    /// </summary>
    public const string Down = "http://127.0.0.1:19009/";
    public static readonly string Empty = ServeEmpty("http://127.0.0.1:19008/");

    static string ServeEmpty(string url)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                listener.GetContext().Response.Close();
            }
        }) { IsBackground = true }.Start();
        return url;
    }

    public static void Api(string url)
    {
        IniOP.staticWriteValue("Server", "api", Ini, url);
    }

    static Cloud StartCloud()
    {
        Cloud cloud = Cloud.Load("data.json");
        cloud.Start(19002, 19003, 19004);
        return cloud;
    }

    /// <summary>
    /// Fresh cloud data, and a set.ini that holds the API address and the given work mode, whose
    /// relay port is the stand-in's unless another is given.
    /// </summary>
    public static Cloud Reset(string model = null, string serial = "0", string port = null)
    {
        Cloud fresh = Cloud.Load("data.json");
        Cloud.users = fresh.users;
        Cloud.devices = fresh.devices;
        File.Delete(Ini);
        Api("http://127.0.0.1:19002/");
        if (model != null)
        {
            IniOP.staticWriteValue("WorkModel", "model", Ini, model);
            IniOP.staticWriteValue("WorkModel", "serial", Ini, serial);
            IniOP.staticWriteValue("WorkModel", "xieyi", Ini, model.Contains("TCP") ? "TCP" : "UDP");
            IniOP.staticWriteValue("WorkModel", "ip", Ini, "127.0.0.1");
            IniOP.staticWriteValue("WorkModel", "port", Ini, port ?? (model.Contains("TCP") ? "19003" : "19004"));
        }
        return Cloud;
    }
}
