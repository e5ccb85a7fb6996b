/*
 * Two Windows Forms dialogs. frm_register takes a user name and a password typed twice, checks
 * them, and posts them as JSON to a user-add or password-update endpoint. On success it passes the
 * result to the window in common.userMangerHwd, as a ◆-separated string in a COPYDATASTRUCT sent
 * with SendMessage. The window title set in its constructor decides which request runs. frm_Work
 * loads the work-mode settings from the WorkModel section of set.ini in the startup folder, lets
 * them be edited, and writes them back on save.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;


namespace DTUTool
{
public class frm_register : Form
{
            /// <summary>
            /// Message IDs for the window in common.userMangerHwd. 1280 and 1281 are the Windows
            /// WM_USER base of 1024 plus 256 and 257, the range for application-defined messages.
            /// ADD carries name◆password◆id and UPDATE carries name◆password.
            /// </summary>
            internal const int WM_USER_ADD = 1280;

            internal const int WM_USER_UPDATE = 1281;

            private Label label2;

            private TextBox txtBoxPsw;

            private Label label1;

            private TextBox txtBoxUser;
            private System.ComponentModel.IContainer components;

            private Label label3;

            private TextBox txtBoxPsw1;

            private Button btnReg;

            private Button btnExit;
            /// <summary>
            /// The old password and user id come from the caller, and only the change-password
            /// request uses them.
            /// </summary>
            private string strOldPsw = string.Empty;
            private string strUserid = string.Empty;
        /// <summary>
        /// strName picks the mode and becomes the title. Any other strName keeps the title
        /// InitializeComponent set, which matches the register case, so btnReg_Click runs the
        /// register branch. In change-password mode userName fills a disabled box, so the name
        /// cannot change.
        /// </summary>
        public frm_register(string strName,string userName,string oldPsw,string userid)
        {
            this.InitializeComponent();//第一步，必调组件初始化方法，
            strOldPsw = oldPsw;
            strUserid = userid;
            // This must follow InitializeComponent because txtBoxUser is null until that call
            // creates it.
            switch (strName)
            {
                case "注册":
                    this.Text = "注册";
                    this.txtBoxUser.Enabled = true;
                    break;
                case "添加用户":
                    this.Text = "添加用户";
                    this.txtBoxUser.Enabled = true;
                    break;
                case "修改密码":
                    this.Text = "修改密码";
                    this.txtBoxUser.Text = userName;
                    this.txtBoxUser.Enabled = false;
                    break;
            }
        }


        /// <summary>
        /// The checks run in order, and each one shows a message and returns: empty name, empty
        /// password, empty confirmation, then mismatch. All of them compare trimmed text, so "abc "
        /// equals "abc", and the trimmed value is what gets sent. The branch is chosen by comparing
        /// this.Text with the constructor's titles, so renaming a title there changes the request.
        /// </summary>
        private void btnReg_Click(object sender, EventArgs e)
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
            if (this.txtBoxPsw1.Text.Trim() == "")
            {
                MessageBox.Show("请再次确认密码");
                return;
            }
            if (this.txtBoxPsw.Text.Trim() != this.txtBoxPsw1.Text.Trim())
            {
                MessageBox.Show("输入两次密码不一致");
                return;
            }
            if (this.Text == "添加用户")
            {
                //添加用户
                remsg msg = http.HttpPostMsg(api.userAdd, Newtonsoft.Json.JsonConvert.SerializeObject(new { name = this.txtBoxUser.Text.Trim(), psw = this.txtBoxPsw.Text.Trim() }));
                // A flag of "00" counts as success. Any other flag shows the server's msg text and
                // sends nothing to the other window.
                if (msg.flag == "00")
                {
                    //添加成功 更新主界面用户ID  msg里的ID需要更新到主窗口
                    //1.传ID      2.转string
                    string str = this.txtBoxUser.Text.Trim() + "◆" + this.txtBoxPsw.Text.Trim() + "◆" + msg.id;
                    //开始声明结构变量
                    common.COPYDATASTRUCT data;
                    data = new common.COPYDATASTRUCT();
                    data.lpData = str;
                    // cbData is the UTF-8 byte length, not the character count. The separator
                    // takes three bytes, so "ab◆12◆7" is 7 characters but 11 bytes.
                    data.cbData = Encoding.UTF8.GetBytes(str).Length;
                    //发送消息
                    common.SendMessage(common.userMangerHwd, WM_USER_ADD, this.Handle, ref data);
                    // Adding a user leaves the dialog open after success.
                    MessageBox.Show("添加成功！");
                }
                else
                {
                    MessageBox.Show(msg.msg);
                }
            }
            else if (this.Text == "修改密码")
            {
                //修改密码
                remsg msg = http.HttpPostMsg(api.userUpdate, Newtonsoft.Json.JsonConvert.SerializeObject(new { oldpsw = this.strOldPsw, newpsw = this.txtBoxPsw.Text.Trim(), userid = this.strUserid }));
                // The request sends the old password and user id from the constructor rather than
                // the name.
                if (msg.flag == "00")
                {
                    //修改密码，只传用户名+新密码即可
                    string str = this.txtBoxUser.Text.Trim() + "◆" + this.txtBoxPsw.Text.Trim() ;
                    //开始声明结构变量
                    common.COPYDATASTRUCT data;
                    data = new common.COPYDATASTRUCT();
                    data.lpData = str;
                    data.cbData = Encoding.UTF8.GetBytes(str).Length;
                    //发送消息
                    common.SendMessage(common.userMangerHwd, WM_USER_UPDATE, this.Handle, ref data);
                    MessageBox.Show("修改成功！");
                    // Only success closes the form here; after a failure it stays open.
                    this.Close();
                }
                else
                {
                    MessageBox.Show(msg.msg);
                }

            }
            else
            {
                // Register sends the same payload to the same endpoint as adding a user and posts
                // the same WM_USER_ADD message. It differs only in its success text and in closing
                // the form.
                remsg msg = http.HttpPostMsg(api.userAdd, Newtonsoft.Json.JsonConvert.SerializeObject(new { name = this.txtBoxUser.Text.Trim(), psw = this.txtBoxPsw.Text.Trim() }));
                if (msg.flag == "00")
                {
                    //添加成功 更新主界面用户ID  msg里的ID需要更新到主窗口
                    //1.传ID      2.转string
                    string str = this.txtBoxUser.Text.Trim() + "◆" + this.txtBoxPsw.Text.Trim() + "◆" + msg.id;
                    //开始声明结构变量
                    common.COPYDATASTRUCT data;
                    data = new common.COPYDATASTRUCT();
                    data.lpData = str;
                    data.cbData = Encoding.UTF8.GetBytes(str).Length;
                    //发送消息
                    common.SendMessage(common.userMangerHwd, WM_USER_ADD, this.Handle, ref data);
                    MessageBox.Show("注册成功！");
                  
                }
                else
                {
                    MessageBox.Show(msg.msg);
                }
                // Register closes the dialog whether the request succeeded or failed.
                this.Close();
            }
            
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Releases the designer container when it is present, then the form itself through the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both password boxes mask their input. Tab order runs name, password, confirmation, then
        /// the two buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtBoxPsw = new TextBox();
            this.label2 = new Label();
            this.txtBoxUser = new TextBox();
            this.label1 = new Label();
            this.txtBoxPsw1 = new TextBox();
            this.label3 = new Label();
            this.btnReg = new Button();
            this.btnExit = new Button();
            base.SuspendLayout();
            this.txtBoxPsw.Font = new Font("宋体", 15f);
            this.txtBoxPsw.Location = new Point(97, 73);
            this.txtBoxPsw.Margin = new Padding(4, 4, 4, 4);
            this.txtBoxPsw.Name = "txtBoxPsw";
            this.txtBoxPsw.PasswordChar = '*';
            this.txtBoxPsw.Size = new Size(240, 30);
            this.txtBoxPsw.TabIndex = 7;
            this.txtBoxPsw.UseSystemPasswordChar = true;
            this.label2.AutoSize = true;
            this.label2.Font = new Font("宋体", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label2.ForeColor = Color.Black;
            this.label2.Location = new Point(40, 76);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(59, 16);
            this.label2.TabIndex = 6;
            this.label2.Text = "密码：";
            this.txtBoxUser.Font = new Font("宋体", 15f);
            this.txtBoxUser.Location = new Point(97, 25);
            this.txtBoxUser.Margin = new Padding(4, 4, 4, 4);
            this.txtBoxUser.Name = "txtBoxUser";
            this.txtBoxUser.Size = new Size(240, 30);
            this.txtBoxUser.TabIndex = 5;
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(24, 28);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(76, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "用户名：";
            this.txtBoxPsw1.Font = new Font("宋体", 15f);
            this.txtBoxPsw1.Location = new Point(97, 118);
            this.txtBoxPsw1.Margin = new Padding(4, 4, 4, 4);
            this.txtBoxPsw1.Name = "txtBoxPsw1";
            this.txtBoxPsw1.PasswordChar = '*';
            this.txtBoxPsw1.Size = new Size(240, 30);
            this.txtBoxPsw1.TabIndex = 9;
            this.txtBoxPsw1.UseSystemPasswordChar = true;
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.label3.ForeColor = Color.Black;
            this.label3.Location = new Point(5, 122);
            this.label3.Margin = new Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(93, 16);
            this.label3.TabIndex = 8;
            this.label3.Text = "确认密码：";
            this.btnReg.Font = new Font("宋体", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.btnReg.Location = new Point(82, 181);
            this.btnReg.Margin = new Padding(2, 2, 2, 2);
            this.btnReg.Name = "btnReg";
            this.btnReg.Size = new Size(103, 36);
            this.btnReg.TabIndex = 10;
            this.btnReg.Text = "确定";
            this.btnReg.UseVisualStyleBackColor = true;
            this.btnReg.Click += new EventHandler(this.btnReg_Click);
            this.btnExit.Font = new Font("宋体", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.btnExit.Location = new Point(219, 181);
            this.btnExit.Margin = new Padding(2, 2, 2, 2);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(103, 36);
            this.btnExit.TabIndex = 11;
            this.btnExit.Text = "退出";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            base.ClientSize = new Size(373, 250);
            base.Controls.Add(this.btnExit);
            base.Controls.Add(this.btnReg);
            base.Controls.Add(this.txtBoxPsw1);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.txtBoxPsw);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txtBoxUser);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Margin = new Padding(2, 2, 2, 2);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frm_register";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "注册";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }  
    /// <summary>
    /// Every value this dialog shows or saves is stored under the WorkModel section of set.ini.
    /// </summary>
    public class frm_Work : Form
    {

        private ComboBox comBoxModel;

        private Label label1;

        private Label label2;

        private GroupBox groupBox1;

        private ComboBox comBoxSerial;
        private Button btnSave;

        private Button btnCancel;

        private TextBox txtBoxTargetPort;

        private TextBox txtBoxTargetIP;

        private Label label5;

        private Label label4;

        private Label label3;
        private System.ComponentModel.IContainer components;
        private TextBox txtBoxXieyi;
        /// <summary>
        /// Order matters here. Setting SelectedIndex to 0 fires comBoxModel_SelectedIndexChanged,
        /// which fills in TCP and port 9003, and the ini values read afterwards replace those
        /// defaults. If the saved model selects the UDP entry, the handler fires again and switches
        /// to UDP and 9004 before the saved protocol and port are applied.
        /// </summary>
        public frm_Work()
        {
            this.InitializeComponent();
            this.comBoxModel.SelectedIndex = 0;
            // The serial list holds only the ports present when the dialog opens.
            string[] myport = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string item in myport)
            {
                comBoxSerial.Items.Add(item);
            }
            comBoxModel.Text = IniOP.staticReadValue("WorkModel", "model", Application.StartupPath + "\\set.ini");
            string serial = IniOP.staticReadValue("WorkModel", "serial", Application.StartupPath + "\\set.ini");
            // A stored serial of "0" means no port was chosen, and the list is left unselected.
            if (serial != "0")
            {
                comBoxSerial.Text = serial;
            }
            string xieyi = IniOP.staticReadValue("WorkModel", "xieyi", Application.StartupPath + "\\set.ini");
            if (!string.IsNullOrEmpty(xieyi))
            {
                this.txtBoxXieyi.Text = xieyi;
            }
            string targetIp = IniOP.staticReadValue("WorkModel", "ip", Application.StartupPath + "\\set.ini");
            // An empty ip value falls back to the same default address that InitializeComponent
            // sets.
            this.txtBoxTargetIP.Text = targetIp == "" ? "203.0.113.10" : targetIp;
            string port = IniOP.staticReadValue("WorkModel", "port", Application.StartupPath + "\\set.ini");
            // An empty saved protocol or port keeps what the mode handler filled in.
            if (!string.IsNullOrEmpty(port))
            {
                this.txtBoxTargetPort.Text = port;
            }
        }

        /// <summary>
        /// The protocol and port boxes are read-only, so they follow the mode: TCP uses 9003 and
        /// UDP uses 9004. Any other mode text changes nothing.
        /// </summary>
        private void comBoxModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (comBoxModel.Text)
            {
                case "串口转云端(TCP)":
                    this.comBoxSerial.Enabled = true;
                    this.txtBoxXieyi.Text = "TCP";
                    this.txtBoxTargetPort.Text = "9003";
                    break;
                case "串口转云端(UDP)":
                    this.comBoxSerial.Enabled = true;
                    this.txtBoxXieyi.Text = "UDP";
                    this.txtBoxTargetPort.Text = "9004";
                    break;
            }
        }

        /// <summary>
        /// Writes all five keys from the current control text. If any write throws, its message is
        /// shown and the dialog stays open; success closes it.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                IniOP.staticWriteValue("WorkModel", "model", Application.StartupPath + "\\set.ini", this.comBoxModel.Text);
                IniOP.staticWriteValue("WorkModel", "serial", Application.StartupPath + "\\set.ini", this.comBoxSerial.Text);
                IniOP.staticWriteValue("WorkModel", "xieyi", Application.StartupPath + "\\set.ini", this.txtBoxXieyi.Text);
                IniOP.staticWriteValue("WorkModel", "ip", Application.StartupPath + "\\set.ini", this.txtBoxTargetIP.Text);
                IniOP.staticWriteValue("WorkModel", "port", Application.StartupPath + "\\set.ini", this.txtBoxTargetPort.Text);

                MessageBox.Show("保存成功");
                this.Close();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the target IP box is editable. The port text set here is overwritten as soon as the
        /// constructor selects the first mode, because the mode handler is wired before that
        /// happens.
        /// </summary>
        private void InitializeComponent()
        {
            this.comBoxModel = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.groupBox1 = new GroupBox();
            this.txtBoxXieyi = new TextBox();
            this.txtBoxTargetPort = new TextBox();
            this.txtBoxTargetIP = new TextBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.comBoxSerial = new ComboBox();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.comBoxModel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comBoxModel.FormattingEnabled = true;
            this.comBoxModel.Items.AddRange(new object[]
            {
                "串口转云端(TCP)",
                "串口转云端(UDP)"
            });
            this.comBoxModel.Location = new Point(126, 12);
            this.comBoxModel.Name = "comBoxModel";
            this.comBoxModel.Size = new Size(134, 20);
            this.comBoxModel.TabIndex = 0;
            this.comBoxModel.SelectedIndexChanged += new EventHandler(this.comBoxModel_SelectedIndexChanged);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(90, 16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "模式：";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(63, 19);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "串口号：";
            this.groupBox1.Controls.Add(this.txtBoxXieyi);
            this.groupBox1.Controls.Add(this.txtBoxTargetPort);
            this.groupBox1.Controls.Add(this.txtBoxTargetIP);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.comBoxSerial);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new Point(15, 38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(329, 180);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.txtBoxXieyi.Location = new Point(111, 56);
            this.txtBoxXieyi.Name = "txtBoxXieyi";
            this.txtBoxXieyi.ReadOnly = true;
            this.txtBoxXieyi.Size = new Size(134, 21);
            this.txtBoxXieyi.TabIndex = 12;
            this.txtBoxTargetPort.Location = new Point(111, 148);
            this.txtBoxTargetPort.Name = "txtBoxTargetPort";
            this.txtBoxTargetPort.ReadOnly = true;
            this.txtBoxTargetPort.Size = new Size(134, 21);
            this.txtBoxTargetPort.TabIndex = 10;
            this.txtBoxTargetPort.Text = "9001";
            this.txtBoxTargetIP.Location = new Point(111, 100);
            this.txtBoxTargetIP.Name = "txtBoxTargetIP";
            this.txtBoxTargetIP.Size = new Size(134, 21);
            this.txtBoxTargetIP.TabIndex = 9;
            this.txtBoxTargetIP.Text = "203.0.113.10";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(51, 152);
            this.label5.Name = "label5";
            this.label5.Size = new Size(65, 12);
            this.label5.TabIndex = 6;
            this.label5.Text = "目标端口：";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(63, 105);
            this.label4.Name = "label4";
            this.label4.Size = new Size(53, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "目标IP：";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(51, 59);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "网络协议：";
            this.comBoxSerial.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comBoxSerial.FormattingEnabled = true;
            this.comBoxSerial.Location = new Point(111, 15);
            this.comBoxSerial.Name = "comBoxSerial";
            this.comBoxSerial.Size = new Size(134, 20);
            this.comBoxSerial.TabIndex = 3;
            this.btnSave.Location = new Point(92, 228);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel.Location = new Point(205, 227);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "退出";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(359, 273);
            base.Controls.Add(this.comBoxModel);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnSave);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frm_Work";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "配置工作模式";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }


}
