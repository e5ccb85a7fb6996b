/*
 * Shows the cloud's user accounts in a read-only grid and opens frm_register to add a user or
 * change the selected user's password. On load the window stores its handle in
 * common.userMangerHwd and fills the grid once from the queryUser call. The grid is not read again
 * after that; later changes arrive as messages that WndProc applies to the rows. The columns are
 * name, password and id, in that order, and btnUpdate_Click and WndProc both depend on those cell
 * positions.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace DTUTool
{
    public class frm_userManger : Form
    {
        private DataGridView dgvUser;

        private Button btnAdd;

        private Button btnUpdate;
        private System.ComponentModel.IContainer components;

        public frm_userManger()
        {
            this.InitializeComponent();
        }

        private void frm_userManger_Load(object sender, EventArgs e)
        {
            // This is set before the request, so the handle is in place even when the request
            // below returns nothing.
            common.userMangerHwd = this.Handle;
            // HttpGetJson catches failures and returns a users object whose flag is null, so a
            // failed or empty reply leaves the grid empty instead of throwing.
            users us = http.HttpGetJson<users>(api.queryUser);
            if (us.flag == "00")
            {
                foreach (user u in us.dataList)
                {
                    this.dgvUser.Rows.Add(u.name, u.psw, u.id);
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The name, password and id are empty, so the dialog starts blank. It is disposed when
            // the modal dialog closes, and any new row comes back through WndProc, not from this
            // call.
            using (frm_register register = new frm_register("添加用户", "", "", ""))
            {
                register.ShowDialog();
            }
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid is empty or no cell is current.
            if (this.dgvUser.CurrentRow == null)
            {
                MessageBox.Show("请选择用户");
                return;
            }
            DataGridViewCellCollection cells = this.dgvUser.CurrentRow.Cells;
            // The row's password cell is passed as the user's current password. If that cell is
            // edited, the change is refused (see ManagementTests).
            using (frm_register register = new frm_register("修改密码", (string)cells[0].Value, (string)cells[1].Value, (string)cells[2].Value))
            {
                register.ShowDialog();
            }
        }

        /// <summary>
        /// 接收 frm_register 的消息：WM_USER_ADD 加一行（用户名◆密码◆ID），WM_USER_UPDATE 改该用户的密码（用户名◆密码）
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == frm_register.WM_USER_ADD || m.Msg == frm_register.WM_USER_UPDATE)
            {
                common.COPYDATASTRUCT data = (common.COPYDATASTRUCT)m.GetLParam(typeof(common.COPYDATASTRUCT));
                // lpData 为 UTF-8，长度 cbData 字节
                byte[] bytes = new byte[data.cbData];
                // This reads the raw pointer stored in the lpData field, found at that field's
                // offset, and copies cbData bytes from it. For 张三◆新密码 that is 18 bytes, three for
                // each of the six characters.
                Marshal.Copy(Marshal.ReadIntPtr(m.LParam, (int)Marshal.OffsetOf(typeof(common.COPYDATASTRUCT), "lpData")), bytes, 0, data.cbData);
                // A text without ◆ gives a single part, and then indexing str[1] or str[2] throws.
                string[] str = Encoding.UTF8.GetString(bytes).Split('◆');
                if (m.Msg == frm_register.WM_USER_ADD)
                {
                    this.dgvUser.Rows.Add(str[0], str[1], str[2]);
                }
                else
                {
                    // Every row with a matching name is changed, because the loop does not stop at
                    // the first match. A name with no row changes nothing.
                    foreach (DataGridViewRow row in this.dgvUser.Rows)
                    {
                        if ((string)row.Cells[0].Value == str[0])
                        {
                            row.Cells[1].Value = str[1];
                        }
                    }
                }
                // Handled messages stop here and never reach the base window procedure.
                return;
            }
            base.WndProc(ref m);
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
        /// The columns are added in code as name, psw, id, which fixes cell indexes 0 to 2.
        /// Full-row single selection means a click makes one whole row current for btnUpdate_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvUser = new DataGridView();
            this.btnAdd = new Button();
            this.btnUpdate = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dgvUser).BeginInit();
            base.SuspendLayout();
            this.dgvUser.AllowUserToAddRows = false;
            this.dgvUser.AllowUserToDeleteRows = false;
            this.dgvUser.Columns.Add("name", "用户名");
            this.dgvUser.Columns.Add("psw", "密码");
            this.dgvUser.Columns.Add("id", "用户ID");
            this.dgvUser.Location = new Point(12, 12);
            this.dgvUser.MultiSelect = false;
            this.dgvUser.Name = "dgvUser";
            this.dgvUser.ReadOnly = true;
            this.dgvUser.RowHeadersVisible = false;
            this.dgvUser.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvUser.Size = new Size(360, 260);
            this.dgvUser.TabIndex = 0;
            this.btnAdd.Location = new Point(82, 284);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(103, 30);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "添加用户";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnUpdate.Location = new Point(219, 284);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new Size(103, 30);
            this.btnUpdate.TabIndex = 2;
            this.btnUpdate.Text = "修改密码";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(384, 326);
            base.Controls.Add(this.btnUpdate);
            base.Controls.Add(this.btnAdd);
            base.Controls.Add(this.dgvUser);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frm_userManger";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "用户管理";
            base.Load += new EventHandler(this.frm_userManger_Load);
            ((System.ComponentModel.ISupportInitialize)this.dgvUser).EndInit();
            base.ResumeLayout(false);
        }
    }
}
