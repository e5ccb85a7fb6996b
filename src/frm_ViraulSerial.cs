/*
 * Dialog for creating and deleting virtual serial-port pairs through the driver calls in common.
 * Each successful change is mirrored in the shared dtCom table that its grid shows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DTUTool
{
    public class frm_ViraulSerial : Form
    {
        private DataGridView dgvCom;

        private Label label1;

        private TextBox txtBoxCom1;

        private Label label2;

        private TextBox txtBoxCom2;

        private Button btnCreate;

        private Button btnDelete;
        private System.ComponentModel.IContainer components;

        public frm_ViraulSerial()
        {
            this.InitializeComponent();
            // Binding to the shared table keeps the list across openings of this dialog.
            this.dgvCom.DataSource = common.dtCom;
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (this.txtBoxCom1.Text.Trim() == "" || this.txtBoxCom2.Text.Trim() == "")
            {
                MessageBox.Show("串口名不能为空");
                return;
            }
            if (!common.CreatePair(this.txtBoxCom1.Text.Trim(), this.txtBoxCom2.Text.Trim()))
            {
                MessageBox.Show("创建虚拟串口失败");
                return;
            }
            // A row is added only after the driver reports success.
            common.dtCom.Rows.Add(this.txtBoxCom1.Text.Trim(), this.txtBoxCom2.Text.Trim());
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Delete uses only the first box, and the name may be either side of a pair.
            string com = this.txtBoxCom1.Text.Trim();
            if (com == "")
            {
                MessageBox.Show("串口名不能为空");
                return;
            }
            if (!common.DeletePair(com))
            {
                MessageBox.Show("删除虚拟串口失败");
                return;
            }
            // Select() returns an array copy, so rows can be removed inside the loop. For example,
            // with the pair COM5/COM6, entering COM6 removes that row.
            foreach (DataRow row in common.dtCom.Select())
            {
                if ((string)row[0] == com || (string)row[1] == com)
                {
                    common.dtCom.Rows.Remove(row);
                }
            }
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
            this.dgvCom = new DataGridView();
            this.label1 = new Label();
            this.txtBoxCom1 = new TextBox();
            this.label2 = new Label();
            this.txtBoxCom2 = new TextBox();
            this.btnCreate = new Button();
            this.btnDelete = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dgvCom).BeginInit();
            base.SuspendLayout();
            this.dgvCom.AllowUserToAddRows = false;
            this.dgvCom.AllowUserToDeleteRows = false;
            this.dgvCom.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvCom.Location = new Point(12, 12);
            this.dgvCom.Name = "dgvCom";
            this.dgvCom.ReadOnly = true;
            this.dgvCom.RowHeadersVisible = false;
            this.dgvCom.Size = new Size(330, 150);
            this.dgvCom.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 179);
            this.label1.Name = "label1";
            this.label1.Size = new Size(47, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "串口1：";
            this.txtBoxCom1.Location = new Point(65, 175);
            this.txtBoxCom1.Name = "txtBoxCom1";
            this.txtBoxCom1.Size = new Size(100, 21);
            this.txtBoxCom1.TabIndex = 2;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(180, 179);
            this.label2.Name = "label2";
            this.label2.Size = new Size(47, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "串口2：";
            this.txtBoxCom2.Location = new Point(233, 175);
            this.txtBoxCom2.Name = "txtBoxCom2";
            this.txtBoxCom2.Size = new Size(100, 21);
            this.txtBoxCom2.TabIndex = 4;
            this.btnCreate.Location = new Point(82, 210);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new Size(75, 23);
            this.btnCreate.TabIndex = 5;
            this.btnCreate.Text = "创建";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new EventHandler(this.btnCreate_Click);
            this.btnDelete.Location = new Point(197, 210);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(75, 23);
            this.btnDelete.TabIndex = 6;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(354, 245);
            base.Controls.Add(this.btnDelete);
            base.Controls.Add(this.btnCreate);
            base.Controls.Add(this.txtBoxCom2);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txtBoxCom1);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.dgvCom);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frm_ViraulSerial";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "创建虚拟串口";
            ((System.ComponentModel.ISupportInitialize)this.dgvCom).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
