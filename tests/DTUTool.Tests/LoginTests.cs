/*
 * Drives frm_Login as a user would. Login shows a new window with the name and password typed in.
 * LogIn clicks the login button and returns null if no MainForm opens; otherwise it waits for the
 * first page through DeviceListTests.Loaded. The tests cover both roles' views, the messages for a
 * wrong password, blank fields or a failing API, registration from the login window, and logging
 * out of the main window.
 */
using System.Windows.Forms;
using DTUTool;
using Xunit;

public class LoginTests
{
    static frm_Login Login(string name, string psw)
    {
        frm_Login login = new frm_Login();
        login.Show();
        UI.Get<TextBox>(login, "txtBoxUser").Text = name;
        UI.Get<TextBox>(login, "txtBoxPsw").Text = psw;
        return login;
    }

    static MainForm LogIn(frm_Login login, int rows = 15)
    {
        MainForm main = UI.Opened<MainForm>(() => UI.Click(login, "btnLogin_Click"));
        // rows is the count Loaded waits for, and a new account that owns one device passes 1.
        return main == null ? null : DeviceListTests.Loaded(main, rows);
    }

    [Fact]
    public void J1_UserAndAdminLogInToTheirViews()
    {
        Env.Reset("串口转云端(TCP)");
        frm_Login login = Login("user", "123456");
        MainForm main = LogIn(login);
        Assert.False(login.Visible);
        Assert.True(main.Visible);
        Assert.Equal("当前用户：user,普通用户", UI.Get<ToolStripMenuItem>(main, "tsmCurrnUser").Text);
        Assert.True(UI.Get<ToolStrip>(main, "toolStrip1").Enabled);
        main.Hide();

        main = LogIn(Login("admin", "admin123"));
        Assert.Equal("当前用户：admin,管理员", UI.Get<ToolStripMenuItem>(main, "tsmCurrnUser").Text);
        Assert.False(UI.Get<ToolStrip>(main, "toolStrip1").Enabled);
        main.Hide();
    }

    [Fact]
    public void J1_WrongPasswordOrEmptyFieldOpensNoMainWindow()
    {
        Env.Reset();
        // A name of a single space counts as empty. The wrong-password text is the one the cloud's
        // login call returns.
        foreach (string[] c in new[] { new[] { "user", "bad", "用户名或密码错误" }, new[] { " ", "123456", "用户名不能为空" }, new[] { "user", "", "密码不能为空" } })
        {
            frm_Login login = Login(c[0], c[1]);
            MainForm main = null;
            Assert.Equal(new[] { c[2] }, UI.Run(() => main = LogIn(login)));
            Assert.Null(main);
            Assert.True(login.Visible);
            login.Hide();
        }

        Env.Api(Env.Down);
        frm_Login down = Login("user", "123456");
        // With the API down the text depends on the failure, so the test checks only for a single
        // message and no main window.
        Assert.Single(UI.Run(() => Assert.Null(LogIn(down))));
        down.Hide();
    }

    [Fact]
    public void J2_RegisteredAccountCanLogInAndATakenNameIsRefused()
    {
        Env.Reset("串口转云端(TCP)");
        frm_Login login = Login("新用户", "pw1");
        // The same name is registered twice: the first attempt succeeds and the cloud refuses the
        // second.
        foreach (string expected in new[] { "注册成功！", "用户名已存在" })
        {
            Assert.Equal(new[] { expected }, UI.Run(() => UI.Click(login, "btnReg_Click"), reg =>
            {
                UI.Get<TextBox>(reg, "txtBoxUser").Text = "新用户";
                UI.Get<TextBox>(reg, "txtBoxPsw").Text = "pw1";
                UI.Get<TextBox>(reg, "txtBoxPsw1").Text = "pw1";
                UI.Click(reg, "btnReg_Click");
            }));
        }
        // Exactly one account with that name must exist after both attempts.
        DtuCloud.User user = Assert.Single(Env.Cloud.users, u => u.name == "新用户");
        Env.Cloud.devices.Add(new DtuCloud.Device { deviceid = "30001", xieyi = "TCP", isline = "0", userid = user.id });
        // The login window still holds 新用户 and pw1 from Login, and the account owns only 30001, so
        // one row is expected.
        MainForm main = LogIn(login, 1);
        Assert.Equal("当前用户：新用户,普通用户", UI.Get<ToolStripMenuItem>(main, "tsmCurrnUser").Text);
        main.Hide();
    }

    [Fact]
    public void J14_LogOutClearsTheSharedStateAndShowsTheLoginWindow()
    {
        Env.Reset("串口转云端(TCP)");
        MainForm main = DeviceListTests.Open("普通用户", "2", "user");
        // A row is added first, so an empty table afterwards shows that logging out cleared it.
        common.dtCom.Rows.Add("/dev/ttyS90", "/dev/ttyS91");
        frm_Login login = UI.Opened<frm_Login>(() => UI.Click(main, "tsmExit_Click"));
        Assert.False(main.Visible);
        Assert.True(login.Visible);
        Assert.Empty(common.dicDevice);
        Assert.Equal(0, common.dtCom.Rows.Count);
        login.Hide();
    }
}
