/*
 * Exercises the main window's device list against the cloud that Env.Reset reloads. Reset
 * optionally takes a configured protocol and returns the cloud so a test can change its data. Open
 * builds MainForm from a role, id and name array. Loaded waits until both the grid and
 * common.dicDevice hold a full page, so each check starts from a settled list. Ids reads the
 * device ids the grid currently shows. The tests cover paging and the page box, the admin view
 * with owners and states, refresh after cloud changes or a failed API, and the admin search by
 * user name.
 */
using System.Linq;
using System.Windows.Forms;
using DtuCloud;
using DTUTool;
using Xunit;

public class DeviceListTests
{
    /// <summary>
    /// Makes the main window as the login hands it over and waits for its first page. It is not
    /// shown: its loading thread fills the grid without Invoke until the window has a handle,
    /// and showing it meanwhile races with that thread.
    /// </summary>
    public static MainForm Open(string role, string id, string name)
    {
        // The array is in the order role, id, name.
        return Loaded(new MainForm(new[] { role, id, name }));
    }

    public static MainForm Loaded(MainForm main, int rows = 15)
    {
        // Both counts must reach rows. 15 is a full first page, and LoginTests passes 1 for an
        // account that owns a single device.
        Assert.True(UI.WaitFor(() => Ids(main).Length == rows && common.dicDevice.Count == rows));
        return main;
    }

    public static string[] Ids(MainForm main)
    {
        // Cell 1 holds the device id.
        return UI.Get<DataGridView>(main, "dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
    }

    [Fact]
    public void J3_UserSeesOwnDevicesOfTheConfiguredProtocolFifteenAPageAndPagesWrapAround()
    {
        Env.Reset("串口转云端(TCP)");
        // User 2 with TCP has 16 own devices, so page one lists 10001 to 10015 and the page count
        // is 2.
        MainForm main = Open("普通用户", "2", "user");
        Assert.Equal("当前用户：user,普通用户", UI.Get<ToolStripMenuItem>(main, "tsmCurrnUser").Text);
        Assert.Equal("2", UI.Get<Label>(main, "lblPageCount").Text);
        Assert.Equal(Enumerable.Range(10001, 15).Select(i => i.ToString()), Ids(main));
        Assert.Equal("不在线", UI.Get<DataGridView>(main, "dataGridView1").Rows[1].Cells[3].Value);

        // Page 2 holds 10016 and the two UDP devices, which a TCP user does not see.
        UI.Click(main, "btnUpPage_Click");
        Assert.Equal(new[] { "10016" }, Ids(main));
        Assert.Equal("0", common.dicDevice["10016"]);
        // With two pages, each paging button shows the other page.
        UI.Click(main, "btnDownPage_Click");
        Assert.Equal("10001", Ids(main)[0]);

        TextBox page = UI.Get<TextBox>(main, "txtCurrentPage");
        page.Text = "2";
        UI.Click(main, "btnGo_Click");
        Assert.Equal(new[] { "10016" }, Ids(main));
        // 3 is past the last page, 0 is below the first and abc is not a number, and each one
        // leaves page 2 in place.
        foreach (string bad in new[] { "3", "0", "abc" })
        {
            page.Text = bad;
            UI.Click(main, "btnGo_Click");
            Assert.Equal(new[] { "10016" }, Ids(main));
        }
        main.Hide();
    }

    [Fact]
    public void J3_AdminSeesEveryDeviceWithItsUser()
    {
        // 30001 is appended after the 18 devices of the reset data, so the admin's second page
        // holds 10016, the two UDP devices and 30001.
        Env.Reset("串口转云端(TCP)").devices.Add(new Device { deviceid = "30001", xieyi = "TCP", isline = "1", userid = "1" });
        MainForm main = Open("管理员", "1", "admin");
        Assert.Equal("当前用户：admin,管理员", UI.Get<ToolStripMenuItem>(main, "tsmCurrnUser").Text);
        // The tool strip is disabled for the admin, while LoginTests expects it enabled for a
        // normal user.
        Assert.False(UI.Get<ToolStrip>(main, "toolStrip1").Enabled);
        UI.Click(main, "btnDownPage_Click");
        Assert.Equal(new[] { "10016", "20001", "20002", "30001" }, Ids(main));
        DataGridViewRow row = UI.Get<DataGridView>(main, "dataGridView1").Rows[3];
        Assert.Equal("1", row.Cells[4].Value);
        Assert.Equal("在线", row.Cells[3].Value);
        // Row 1 of this page is 20001, a UDP device. Its state cell must be empty, unlike the 不在线
        // shown for the user's TCP device 10002.
        Assert.Equal("", UI.Get<DataGridView>(main, "dataGridView1").Rows[1].Cells[3].Value);
        main.Hide();
    }

    [Fact]
    public void J4_RefreshShowsADeviceAddedOnTheCloudAndAFailedRefreshAnEmptyList()
    {
        Cloud cloud = Env.Reset("串口转云端(TCP)");
        MainForm main = Open("普通用户", "2", "user");
        // Inserted at the front, so after the refresh it comes first and pushes 10015 to page 2,
        // keeping 15 rows.
        cloud.devices.Insert(0, new Device { deviceid = "10000", xieyi = "TCP", isline = "1", userid = "2" });
        UI.Click(main, "btnUpdate_Click");
        Assert.True(UI.WaitFor(() => Ids(main).FirstOrDefault() == "10000" && UI.Get<Button>(main, "btnUpdate").Enabled));
        Assert.Equal(15, Ids(main).Length);

        Env.Api(Env.Down);
        UI.Click(main, "btnUpdate_Click");
        Assert.True(UI.WaitFor(() => UI.Get<ToolStripLabel>(main, "tsbStart").Enabled));
        // A condition that never holds, with its result ignored, serves only as a pause before the
        // list is checked.
        UI.WaitFor(() => false, 300);
        Assert.Empty(Ids(main));
        main.Hide();
    }

    [Fact]
    public void J5_AdminSearchShowsOneUsersDevicesAndAnUnknownNameChangesNothing()
    {
        // No protocol is passed here. The searched user's second page then also lists the UDP
        // devices 20001 and 20002.
        Env.Reset().devices.Insert(0, new Device { deviceid = "30001", xieyi = "TCP", isline = "1", userid = "1" });
        MainForm main = Open("管理员", "1", "admin");
        Assert.Equal("30001", Ids(main)[0]);
        TextBox name = UI.Get<TextBox>(main, "txtBoxUserName");
        Button check = UI.Get<Button>(main, "btnCheck");

        // The cloud answers an unknown name with a failure, and the grid keeps the admin's list.
        name.Text = "nobody";
        UI.Click(main, "btnCheck_Click");
        Assert.True(UI.WaitFor(() => check.Enabled));
        Assert.Equal("30001", Ids(main)[0]);

        name.Text = "user";
        UI.Click(main, "btnCheck_Click");
        Assert.True(UI.WaitFor(() => check.Enabled && Ids(main)[0] == "10001"));
        UI.Click(main, "btnUpPage_Click");
        Assert.Equal(new[] { "10016", "20001", "20002" }, Ids(main));
        main.Hide();
    }
}
