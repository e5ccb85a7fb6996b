/*
 * Dialog for adding and deleting devices. loadDevice fills the grid from the server. Each add or
 * delete posts JSON to the matching endpoint and reloads the grid on success. On failure it shows
 * the server's message and leaves the grid as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DTUTool
{
    public class frm_DeviceManger : Form
    {
        private DataGridView dgvDevice;

        private Label label1;

        private TextBox txtBoxDeviceId;

        private ComboBox comBoxXieyi;

        private Button btnAdd;

        private Button btnDelete;
        private System.ComponentModel.IContainer components;
        private string strUserid = string.Empty;
        private string strRole = string.Empty;

        public frm_DeviceManger(string userid, string role)
        {
            this.InitializeComponent();
            strUserid = userid;
            strRole = role;
            // Selects TCP so the protocol sent on add is never empty.
            this.comBoxXieyi.SelectedIndex = 0;
            loadDevice();
        }

        /// <summary>
        /// 管理员看全部设备，其他用户看自己的设备
        /// </summary>
        private void loadDevice()
        {
            // The role must equal "管理员" exactly to take the all-devices query, which passes 0 as
            // the user id, for example queryDevice?userid=0.
            device dc = http.HttpGetJson<device>(strRole == "管理员" ? string.Format(api.queryDevice, 0) : string.Format(api.getUserDevice, strUserid));
            // Cleared before the flag check, so a failed query leaves an empty grid.
            this.dgvDevice.Rows.Clear();
            if (dc.flag == "00")
            {
                foreach (dataList d in dc.dataList)
                {
                    this.dgvDevice.Rows.Add(d.deviceid, d.xieyi, d.userid);
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (this.txtBoxDeviceId.Text.Trim() == "")
            {
                MessageBox.Show("设备号不能为空");
                return;
            }
            // The new device is registered under the logged-in user's id, whatever the role.
            remsg msg = http.HttpPostMsg(api.deviceAdd, Newtonsoft.Json.JsonConvert.SerializeObject(new { deviceid = this.txtBoxDeviceId.Text.Trim(), xieyi = this.comBoxXieyi.Text, userid = strUserid }));
            if (msg.flag != "00")
            {
                MessageBox.Show(msg.msg);
                return;
            }
            loadDevice();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.dgvDevice.CurrentRow == null)
            {
                MessageBox.Show("请选择设备");
                return;
            }
            // Sends the selected row's device id from column 0, with no confirmation step.
            remsg msg = http.HttpPostMsg(api.deviceDelete, Newtonsoft.Json.JsonConvert.SerializeObject(new { deviceid = (string)this.dgvDevice.CurrentRow.Cells[0].Value }));
            if (msg.flag != "00")
            {
                MessageBox.Show(msg.msg);
                return;
            }
            loadDevice();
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
            this.dgvDevice = new DataGridView();
            this.label1 = new Label();
            this.txtBoxDeviceId = new TextBox();
            this.comBoxXieyi = new ComboBox();
            this.btnAdd = new Button();
            this.btnDelete = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dgvDevice).BeginInit();
            base.SuspendLayout();
            this.dgvDevice.AllowUserToAddRows = false;
            this.dgvDevice.AllowUserToDeleteRows = false;
            this.dgvDevice.Columns.Add("deviceid", "设备号");
            this.dgvDevice.Columns.Add("xieyi", "协议");
            this.dgvDevice.Columns.Add("userid", "用户ID");
            this.dgvDevice.Location = new Point(12, 12);
            this.dgvDevice.MultiSelect = false;
            this.dgvDevice.Name = "dgvDevice";
            this.dgvDevice.ReadOnly = true;
            this.dgvDevice.RowHeadersVisible = false;
            this.dgvDevice.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvDevice.Size = new Size(360, 260);
            this.dgvDevice.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 289);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "设备号：";
            this.txtBoxDeviceId.Location = new Point(71, 285);
            this.txtBoxDeviceId.Name = "txtBoxDeviceId";
            this.txtBoxDeviceId.Size = new Size(120, 21);
            this.txtBoxDeviceId.TabIndex = 2;
            this.comBoxXieyi.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comBoxXieyi.Items.AddRange(new object[] { "TCP", "UDP" });
            this.comBoxXieyi.Location = new Point(197, 285);
            this.comBoxXieyi.Name = "comBoxXieyi";
            this.comBoxXieyi.Size = new Size(60, 20);
            this.comBoxXieyi.TabIndex = 3;
            this.btnAdd.Location = new Point(263, 283);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(50, 23);
            this.btnAdd.TabIndex = 4;
            this.btnAdd.Text = "添加";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnDelete.Location = new Point(322, 283);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(50, 23);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(384, 320);
            base.Controls.Add(this.btnDelete);
            base.Controls.Add(this.btnAdd);
            base.Controls.Add(this.comBoxXieyi);
            base.Controls.Add(this.txtBoxDeviceId);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.dgvDevice);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frm_DeviceManger";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设备管理";
            ((System.ComponentModel.ISupportInitialize)this.dgvDevice).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
