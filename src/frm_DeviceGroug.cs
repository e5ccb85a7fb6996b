/*
 * Dialog that lists one user's devices from the getUserDevice endpoint. It sets the group name of
 * the selected device through deviceGroup and reloads the list after each successful save. A flag
 * of "00" is treated as success.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DTUTool
{
    public class frm_DeviceGroug : Form
    {
        private DataGridView dgvDevice;

        private Label label1;

        private TextBox txtBoxGroup;

        private Button btnSave;
        private System.ComponentModel.IContainer components;
        private string strUserid = string.Empty;

        public frm_DeviceGroug(string userid)
        {
            this.InitializeComponent();
            strUserid = userid;
            loadDevice();
        }

        private void loadDevice()
        {
            device dc = http.HttpGetJson<device>(string.Format(api.getUserDevice, strUserid));
            // The grid is cleared before the flag is checked, so a failed query leaves it empty.
            this.dgvDevice.Rows.Clear();
            if (dc.flag == "00")
            {
                foreach (dataList d in dc.dataList)
                {
                    this.dgvDevice.Rows.Add(d.deviceid, d.xieyi, d.groupname);
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid has no rows.
            if (this.dgvDevice.CurrentRow == null)
            {
                MessageBox.Show("请选择设备");
                return;
            }
            if (this.txtBoxGroup.Text.Trim() == "")
            {
                MessageBox.Show("分组名不能为空");
                return;
            }
            // Cells[0] holds the device id because the columns are created in the order deviceid,
            // xieyi, groupname.
            remsg msg = http.HttpPostMsg(api.deviceGroup, Newtonsoft.Json.JsonConvert.SerializeObject(new { deviceid = (string)this.dgvDevice.CurrentRow.Cells[0].Value, groupname = this.txtBoxGroup.Text.Trim() }));
            if (msg.flag != "00")
            {
                MessageBox.Show(msg.msg);
                return;
            }
            // Reloads so the grid shows the new group name.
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
            this.txtBoxGroup = new TextBox();
            this.btnSave = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dgvDevice).BeginInit();
            base.SuspendLayout();
            this.dgvDevice.AllowUserToAddRows = false;
            this.dgvDevice.AllowUserToDeleteRows = false;
            this.dgvDevice.Columns.Add("deviceid", "设备号");
            this.dgvDevice.Columns.Add("xieyi", "协议");
            this.dgvDevice.Columns.Add("groupname", "分组");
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
            this.label1.Text = "分组名：";
            this.txtBoxGroup.Location = new Point(71, 285);
            this.txtBoxGroup.Name = "txtBoxGroup";
            this.txtBoxGroup.Size = new Size(186, 21);
            this.txtBoxGroup.TabIndex = 2;
            this.btnSave.Location = new Point(297, 283);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(384, 320);
            base.Controls.Add(this.btnSave);
            base.Controls.Add(this.txtBoxGroup);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.dgvDevice);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frm_DeviceGroug";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设备分组";
            ((System.ComponentModel.ISupportInitialize)this.dgvDevice).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
