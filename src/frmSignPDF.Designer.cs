namespace SolraVia
{
    partial class frmSignPDF
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.PV_Output = new PdfiumViewer.PdfViewer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.B_SIGN = new System.Windows.Forms.Button();
            this.B_Close = new System.Windows.Forms.Button();
            this.B_Save = new System.Windows.Forms.Button();
            this.L_Name = new System.Windows.Forms.Label();
            this.L_LuuY2 = new System.Windows.Forms.Label();
            this.L_LuuY1 = new System.Windows.Forms.Label();
            this.B_ThongTin = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // PV_Output
            // 
            this.PV_Output.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PV_Output.Location = new System.Drawing.Point(3, 16);
            this.PV_Output.Name = "PV_Output";
            this.PV_Output.ShowToolbar = false;
            this.PV_Output.Size = new System.Drawing.Size(707, 463);
            this.PV_Output.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.PV_Output);
            this.groupBox1.Location = new System.Drawing.Point(2, 111);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(713, 482);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // B_SIGN
            // 
            this.B_SIGN.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.B_SIGN.Location = new System.Drawing.Point(272, 599);
            this.B_SIGN.Name = "B_SIGN";
            this.B_SIGN.Size = new System.Drawing.Size(147, 38);
            this.B_SIGN.TabIndex = 3;
            this.B_SIGN.Text = "Ký số";
            this.B_SIGN.UseVisualStyleBackColor = true;
            this.B_SIGN.Click += new System.EventHandler(this.B_SIGN_Click);
            // 
            // B_Close
            // 
            this.B_Close.Font = new System.Drawing.Font("Arial", 8.25F);
            this.B_Close.Location = new System.Drawing.Point(595, 614);
            this.B_Close.Name = "B_Close";
            this.B_Close.Size = new System.Drawing.Size(117, 23);
            this.B_Close.TabIndex = 4;
            this.B_Close.Text = "Đóng";
            this.B_Close.UseVisualStyleBackColor = true;
            this.B_Close.Click += new System.EventHandler(this.B_Close_Click);
            // 
            // B_Save
            // 
            this.B_Save.Font = new System.Drawing.Font("Arial", 8.25F);
            this.B_Save.Location = new System.Drawing.Point(472, 614);
            this.B_Save.Name = "B_Save";
            this.B_Save.Size = new System.Drawing.Size(117, 23);
            this.B_Save.TabIndex = 5;
            this.B_Save.Text = "Lưu";
            this.B_Save.UseVisualStyleBackColor = true;
            this.B_Save.Visible = false;
            this.B_Save.Click += new System.EventHandler(this.B_Save_Click);
            // 
            // L_Name
            // 
            this.L_Name.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.L_Name.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_Name.Location = new System.Drawing.Point(5, 9);
            this.L_Name.Name = "L_Name";
            this.L_Name.Size = new System.Drawing.Size(707, 32);
            this.L_Name.TabIndex = 6;
            this.L_Name.Text = "Phiếu đăng ký";
            this.L_Name.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // L_LuuY2
            // 
            this.L_LuuY2.AutoSize = true;
            this.L_LuuY2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_LuuY2.ForeColor = System.Drawing.Color.Red;
            this.L_LuuY2.Location = new System.Drawing.Point(17, 42);
            this.L_LuuY2.Name = "L_LuuY2";
            this.L_LuuY2.Size = new System.Drawing.Size(659, 16);
            this.L_LuuY2.TabIndex = 7;
            this.L_LuuY2.Text = "- Sau khi ký số thành công, phiếu sẽ được tự động gửi đến bộ phận phê duyệt ngay khi quý khách gửi yêu cầu.";
            // 
            // L_LuuY1
            // 
            this.L_LuuY1.AutoSize = true;
            this.L_LuuY1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_LuuY1.ForeColor = System.Drawing.Color.Red;
            this.L_LuuY1.Location = new System.Drawing.Point(17, 23);
            this.L_LuuY1.Name = "L_LuuY1";
            this.L_LuuY1.Size = new System.Drawing.Size(656, 16);
            this.L_LuuY1.TabIndex = 8;
            this.L_LuuY1.Text = "- Phiếu chỉ có thể được ký bằng CTS đã đăng ký cấp bù trong lần này. Vui lòng kiểm tra Token trước khi ký số.";
            // 
            // B_ThongTin
            // 
            this.B_ThongTin.Font = new System.Drawing.Font("Arial", 8.25F);
            this.B_ThongTin.Location = new System.Drawing.Point(5, 614);
            this.B_ThongTin.Name = "B_ThongTin";
            this.B_ThongTin.Size = new System.Drawing.Size(117, 23);
            this.B_ThongTin.TabIndex = 9;
            this.B_ThongTin.Text = "Thông tin CTS";
            this.B_ThongTin.UseVisualStyleBackColor = true;
            this.B_ThongTin.Click += new System.EventHandler(this.B_ThongTin_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.L_LuuY1);
            this.groupBox2.Controls.Add(this.L_LuuY2);
            this.groupBox2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.ForeColor = System.Drawing.Color.Red;
            this.groupBox2.Location = new System.Drawing.Point(5, 39);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(707, 70);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Lưu ý";
            // 
            // frmSignPDF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(716, 643);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.B_ThongTin);
            this.Controls.Add(this.L_Name);
            this.Controls.Add(this.B_Save);
            this.Controls.Add(this.B_Close);
            this.Controls.Add(this.B_SIGN);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSignPDF";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ký số";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSignPDF_FormClosing);
            this.Shown += new System.EventHandler(this.frmSignPDF_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private PdfiumViewer.PdfViewer PV_Output;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button B_SIGN;
        private System.Windows.Forms.Button B_Close;
        private System.Windows.Forms.Button B_Save;
        private System.Windows.Forms.Label L_Name;
        private System.Windows.Forms.Label L_LuuY2;
        private System.Windows.Forms.Label L_LuuY1;
        private System.Windows.Forms.Button B_ThongTin;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
