/*
 * Login window and root of the process. A successful login opens MainForm with the role, user id
 * and user name, then hides this form. The register button opens a modal registration dialog.
 * Closing this window exits the whole process.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DTUTool
{
    public class frm_Login : Form
    {
        private Label label1;

        private TextBox txtBoxUser;

        private Label label2;

        private TextBox txtBoxPsw;

        private Button btnLogin;

        private Button btnReg;
        private System.ComponentModel.IContainer components;

        public frm_Login()
        {
            this.InitializeComponent();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (this.txtBoxUser.Text.Trim() == "")
            {
                MessageBox.Show("用户名不能为空");
                return;
            }
            if (this.txtBoxPsw.Text.Trim() == "")
            {
                MessageBox.Show("密码不能为空");
                return;
            }
            // Both fields are trimmed before sending, so leading or trailing spaces in a password
            // are dropped.
            remsg msg = http.HttpPostMsg(api.login, Newtonsoft.Json.JsonConvert.SerializeObject(new { name = this.txtBoxUser.Text.Trim(), psw = this.txtBoxPsw.Text.Trim() }));
            if (msg.flag == "00")
            {
                // strInfo: [0] 角色, [1] 用户ID, [2] 用户名
                new MainForm(new string[] { msg.role, msg.id, this.txtBoxUser.Text.Trim() }).Show();
                // Hidden rather than closed, because closing runs OnFormClosed, which would exit
                // the process and take MainForm with it.
                this.Hide();
            }
            else
            {
                MessageBox.Show(msg.msg);
            }
        }

        private void btnReg_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog once ShowDialog returns.
            using (frm_register register = new frm_register("注册", "", "", ""))
            {
                register.ShowDialog();
            }
        }

        /// <summary>
        /// 未登录就关闭登录窗口时结束程序
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Environment.Exit ends every thread, background or not, along with any other open
            // forms.
            Environment.Exit(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.txtBoxUser = new TextBox();
            this.label2 = new Label();
            this.txtBoxPsw = new TextBox();
            this.btnLogin = new Button();
            this.btnReg = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label1.Location = new Point(24, 28);
            this.label1.Name = "label1";
            this.label1.Size = new Size(76, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "用户名：";
            this.txtBoxUser.Font = new Font("宋体", 15f);
            this.txtBoxUser.Location = new Point(97, 25);
            this.txtBoxUser.Name = "txtBoxUser";
            this.txtBoxUser.Size = new Size(240, 30);
            this.txtBoxUser.TabIndex = 1;
            this.label2.AutoSize = true;
            this.label2.Font = new Font("宋体", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label2.Location = new Point(40, 76);
            this.label2.Name = "label2";
            this.label2.Size = new Size(59, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "密码：";
            this.txtBoxPsw.Font = new Font("宋体", 15f);
            this.txtBoxPsw.Location = new Point(97, 73);
            this.txtBoxPsw.Name = "txtBoxPsw";
            this.txtBoxPsw.PasswordChar = '*';
            this.txtBoxPsw.Size = new Size(240, 30);
            this.txtBoxPsw.TabIndex = 3;
            this.txtBoxPsw.UseSystemPasswordChar = true;
            this.btnLogin.Font = new Font("宋体", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.btnLogin.Location = new Point(82, 130);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(103, 36);
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Text = "登录";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            this.btnReg.Font = new Font("宋体", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.btnReg.Location = new Point(219, 130);
            this.btnReg.Name = "btnReg";
            this.btnReg.Size = new Size(103, 36);
            this.btnReg.TabIndex = 5;
            this.btnReg.Text = "注册";
            this.btnReg.UseVisualStyleBackColor = true;
            this.btnReg.Click += new EventHandler(this.btnReg_Click);
            base.AcceptButton = this.btnLogin;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(373, 195);
            base.Controls.Add(this.btnReg);
            base.Controls.Add(this.btnLogin);
            base.Controls.Add(this.txtBoxPsw);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txtBoxUser);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.Name = "frm_Login";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "登录";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
