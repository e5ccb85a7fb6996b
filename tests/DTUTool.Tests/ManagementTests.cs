/*
 * Tests the user manager, device manager and grouping windows against the cloud from Env.Reset,
 * checking both each grid and what Env.Cloud then holds. Column reads one cell from every row, and
 * Select makes a row current by its first cell. Send calls the user manager's WndProc with a
 * message built like frm_register's. Register fills in and submits a frm_register dialog. Each
 * window is also tried with the API failing or answering empty, where a single message is expected
 * and the cloud's data stays as it was.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DTUTool;
using Xunit;

public class ManagementTests
{
    static string[] Column(Form form, string grid, int cell)
    {
        return UI.Get<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[cell].Value).ToArray();
    }

    static void Select(Form form, string grid, string first)
    {
        DataGridView dgv = UI.Get<DataGridView>(form, grid);
        // First throws if no row has that first cell. Making a cell current also makes its row the
        // CurrentRow that btnUpdate_Click reads.
        dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == first).Cells[0];
    }

    /// <summary>
    /// Hands the window the message that frm_register sends it, built the same way.
    /// </summary>
    static void Send(Form form, int msg, string str)
    {
        // cbData counts UTF-8 bytes, not characters: 张三◆密码12◆3 is 9 characters but 21 bytes.
        common.COPYDATASTRUCT data = new common.COPYDATASTRUCT { lpData = str, cbData = Encoding.UTF8.GetBytes(str).Length };
        // The structure goes into unmanaged memory because WndProc reads it through LParam.
        IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(data));
        Marshal.StructureToPtr(data, p, false);
        UI.Call(form, "WndProc", Message.Create(form.Handle, msg, IntPtr.Zero, p));
        // This is freed only after WndProc has copied the text out.
        Marshal.FreeHGlobal(p);
    }

    /// <summary>
    /// A null name leaves the name box as the dialog filled it, which the change-password path
    /// relies on. close shuts the dialog after the click.
    /// </summary>
    static Action<Form> Register(string name, string psw, bool close)
    {
        return reg =>
        {
            if (name != null)
            {
                UI.Get<TextBox>(reg, "txtBoxUser").Text = name;
            }
            UI.Get<TextBox>(reg, "txtBoxPsw").Text = psw;
            UI.Get<TextBox>(reg, "txtBoxPsw1").Text = psw;
            UI.Click(reg, "btnReg_Click");
            if (close)
            {
                reg.Close();
            }
        };
    }

    [Fact]
    public void J6_UserListAddUserAndChangePassword()
    {
        Env.Reset();
        frm_userManger users = new frm_userManger();
        // Showing the window runs its Load handler, which stores the handle and fills the grid.
        users.Show();
        Assert.Equal(users.Handle, common.userMangerHwd);
        Assert.Equal(new[] { "admin", "user" }, Column(users, "dgvUser", 0));

        Assert.Equal(new[] { "添加成功！" }, UI.Run(() => UI.Click(users, "btnAdd_Click"), Register("张三", "abc", true)));
        Assert.Equal("abc", Env.Cloud.users.Single(u => u.name == "张三").psw);

        Select(users, "dgvUser", "user");
        // The dialog opens for the selected user row, and that row's password cell is used as the
        // old password.
        Assert.Equal(new[] { "修改成功！" }, UI.Run(() => UI.Click(users, "btnUpdate_Click"), Register(null, "654321", false)));
        Assert.Equal("654321", Env.Cloud.users.Single(u => u.name == "user").psw);
        users.Hide();
    }

    [Fact]
    public void J6_WrongOldPasswordIsRefusedAndNoSelectionOpensNothing()
    {
        Env.Reset();
        frm_userManger users = new frm_userManger();
        users.Show();
        Select(users, "dgvUser", "user");
        // Overwriting the password cell gives the cloud a wrong old password, so it refuses and
        // keeps 123456.
        UI.Get<DataGridView>(users, "dgvUser").CurrentRow.Cells[1].Value = "wrong";
        Assert.Equal(new[] { "原密码错误" }, UI.Run(() => UI.Click(users, "btnUpdate_Click"), Register(null, "654321", true)));
        Assert.Equal("123456", Env.Cloud.users.Single(u => u.name == "user").psw);

        UI.Get<DataGridView>(users, "dgvUser").CurrentCell = null;
        // With no current row, the callback fails the test if any dialog opens.
        Assert.Equal(new[] { "请选择用户" }, UI.Run(() => UI.Click(users, "btnUpdate_Click"), f => throw new Exception("opened " + f.Text)));
        users.Hide();
    }

    [Fact]
    public void J6_AFailedRequestOrAnEmptyReplyIsShownWhenAddingChangingAPasswordOrRegistering()
    {
        Env.Reset();
        // With the API down the load finds no users, because HttpGetJson returns a users object
        // whose flag is not "00".
        Env.Api(Env.Down);
        frm_userManger users = new frm_userManger();
        users.Show();
        Assert.Empty(Column(users, "dgvUser", 0));
        users.Hide();
        // Each pair sets the API state and the dialog mode, chosen by title. The cases are adding,
        // changing a password and registering with the API down, then adding with an empty reply.
        foreach (string[] c in new[] { new[] { Env.Down, "添加用户" }, new[] { Env.Down, "修改密码" }, new[] { Env.Down, "注册" }, new[] { Env.Empty, "添加用户" } })
        {
            Env.Api(c[0]);
            frm_register reg = new frm_register(c[1], "user", "123456", "2");
            string shown = Assert.Single(UI.Run(() => Register("新用户", "654321", false)(reg)));
            Assert.DoesNotContain("成功", shown);
            reg.Dispose();
        }
        // None of the attempts may change the stored password of user.
        Assert.Equal("123456", Env.Cloud.users.Single(u => u.name == "user").psw);
    }

    [Fact]
    public void J6_AddAndUpdateMessagesChangeTheGrid()
    {
        Env.Reset();
        frm_userManger users = new frm_userManger();
        users.Show();
        // 1280 must act as the add message. The row lands at index 2, after admin and user.
        Send(users, 1280, "张三◆密码12◆3");
        Assert.Equal(new[] { "张三", "密码12", "3" }, UI.Get<DataGridView>(users, "dgvUser").Rows[2].Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value));
        // 1281 must act as the update message, so only 张三's password cell changes.
        Send(users, 1281, "张三◆新密码");
        Assert.Equal(new[] { "admin123", "123456", "新密码" }, Column(users, "dgvUser", 1));
        users.Hide();
    }

    [Fact]
    public void J7_AddThenDeleteADevice()
    {
        Env.Reset();
        frm_DeviceManger devices = new frm_DeviceManger("2", "普通用户");
        devices.Show();
        // User 2 owns all 18 devices of the reset data.
        Assert.Equal(18, Column(devices, "dgvDevice", 0).Length);
        UI.Get<TextBox>(devices, "txtBoxDeviceId").Text = "40001";
        // Index 1 of the protocol box must be stored as UDP.
        UI.Get<ComboBox>(devices, "comBoxXieyi").SelectedIndex = 1;
        UI.Click(devices, "btnAdd_Click");
        DtuCloud.Device added = Env.Cloud.devices.Single(d => d.deviceid == "40001");
        Assert.Equal(new[] { "UDP", "2" }, new[] { added.xieyi, added.userid });
        Assert.Contains("40001", Column(devices, "dgvDevice", 0));

        Select(devices, "dgvDevice", "40001");
        UI.Click(devices, "btnDelete_Click");
        Assert.DoesNotContain(Env.Cloud.devices, d => d.deviceid == "40001");
        Assert.DoesNotContain("40001", Column(devices, "dgvDevice", 0));
        devices.Hide();

        Env.Cloud.devices.Add(new DtuCloud.Device { deviceid = "30001", xieyi = "TCP", userid = "1" });
        // This admin manager is read without being shown, and it lists all 19 devices: the 18 from
        // the reset data plus 30001.
        Assert.Equal(19, Column(new frm_DeviceManger("1", "管理员"), "dgvDevice", 0).Length);
    }

    [Fact]
    public void J7_DuplicateOrEmptyDeviceIdIsRefused()
    {
        Env.Reset();
        frm_DeviceManger devices = new frm_DeviceManger("2", "普通用户");
        devices.Show();
        TextBox id = UI.Get<TextBox>(devices, "txtBoxDeviceId");
        id.Text = "10001";
        // 10001 is already in the reset data, so the cloud refuses it, and an id of only a space
        // counts as empty.
        Assert.Equal(new[] { "设备号已存在" }, UI.Run(() => UI.Click(devices, "btnAdd_Click")));
        id.Text = " ";
        Assert.Equal(new[] { "设备号不能为空" }, UI.Run(() => UI.Click(devices, "btnAdd_Click")));

        Env.Api(Env.Down);
        id.Text = "40001";
        // With the API down, add and delete each give a single message, the cloud keeps its 18
        // devices and a new manager lists none.
        Assert.Single(UI.Run(() => UI.Click(devices, "btnAdd_Click")));
        Select(devices, "dgvDevice", "10001");
        Assert.Single(UI.Run(() => UI.Click(devices, "btnDelete_Click")));
        Assert.Equal(18, Env.Cloud.devices.Count);
        Assert.Empty(Column(new frm_DeviceManger("2", "普通用户"), "dgvDevice", 0));
        devices.Hide();
    }

    [Fact]
    public void J8_DevicesArePutIntoGroupsAndAnEmptyNameSendsNothing()
    {
        Env.Reset();
        frm_DeviceGroug group = new frm_DeviceGroug("2");
        group.Show();
        TextBox name = UI.Get<TextBox>(group, "txtBoxGroup");
        foreach (string[] g in new[] { new[] { "10001", "一组" }, new[] { "20001", "二组" } })
        {
            Select(group, "dgvDevice", g[0]);
            name.Text = g[1];
            UI.Click(group, "btnSave_Click");
        }
        Assert.Equal("一组", Env.Cloud.devices.Single(d => d.deviceid == "10001").groupname);
        // 20001 sits at row 16, after 10001 to 10016.
        Assert.Equal("二组", Column(group, "dgvDevice", 2)[16]);

        Select(group, "dgvDevice", "10002");
        name.Text = "";
        Assert.Equal(new[] { "分组名不能为空" }, UI.Run(() => UI.Click(group, "btnSave_Click")));
        Assert.Null(Env.Cloud.devices.Single(d => d.deviceid == "10002").groupname);

        Env.Api(Env.Down);
        name.Text = "三组";
        // A failed save leaves the group unset, and while the API is down a new group window lists
        // nothing.
        Assert.Single(UI.Run(() => UI.Click(group, "btnSave_Click")));
        Assert.Null(Env.Cloud.devices.Single(d => d.deviceid == "10002").groupname);
        Assert.Empty(Column(new frm_DeviceGroug("2"), "dgvDevice", 0));
        group.Hide();
    }
}
