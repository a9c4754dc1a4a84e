namespace SolraVia
{
    partial class frmOTPMail
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOTPMail));
            this.B_OK = new System.Windows.Forms.Button();
            this.B_Cancel = new System.Windows.Forms.Button();
            this.T_1 = new System.Windows.Forms.TextBox();
            this.T_2 = new System.Windows.Forms.TextBox();
            this.T_3 = new System.Windows.Forms.TextBox();
            this.T_4 = new System.Windows.Forms.TextBox();
            this.L_Content = new System.Windows.Forms.Label();
            this.B_Gui = new System.Windows.Forms.Button();
            this.T_Email = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // B_OK
            // 
            this.B_OK.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.B_OK.Location = new System.Drawing.Point(63, 134);
            this.B_OK.Name = "B_OK";
            this.B_OK.Size = new System.Drawing.Size(78, 27);
            this.B_OK.TabIndex = 4;
            this.B_OK.Text = "Xác nhận";
            this.B_OK.UseVisualStyleBackColor = true;
            this.B_OK.Click += new System.EventHandler(this.B_OK_Click);
            // 
            // B_Cancel
            // 
            this.B_Cancel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.B_Cancel.Location = new System.Drawing.Point(147, 134);
            this.B_Cancel.Name = "B_Cancel";
            this.B_Cancel.Size = new System.Drawing.Size(78, 27);
            this.B_Cancel.TabIndex = 5;
            this.B_Cancel.Text = "Hủy";
            this.B_Cancel.UseVisualStyleBackColor = true;
            this.B_Cancel.Click += new System.EventHandler(this.B_Cancel_Click);
            // 
            // T_1
            // 
            this.T_1.Font = new System.Drawing.Font("Tahoma", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.T_1.Location = new System.Drawing.Point(63, 85);
            this.T_1.MaxLength = 1;
            this.T_1.Name = "T_1";
            this.T_1.Size = new System.Drawing.Size(36, 43);
            this.T_1.TabIndex = 9;
            this.T_1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // T_2
            // 
            this.T_2.Font = new System.Drawing.Font("Tahoma", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.T_2.Location = new System.Drawing.Point(105, 85);
            this.T_2.MaxLength = 1;
            this.T_2.Name = "T_2";
            this.T_2.Size = new System.Drawing.Size(36, 43);
            this.T_2.TabIndex = 10;
            this.T_2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // T_3
            // 
            this.T_3.Font = new System.Drawing.Font("Tahoma", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.T_3.Location = new System.Drawing.Point(147, 85);
            this.T_3.MaxLength = 1;
            this.T_3.Name = "T_3";
            this.T_3.Size = new System.Drawing.Size(36, 43);
            this.T_3.TabIndex = 11;
            this.T_3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // T_4
            // 
            this.T_4.Font = new System.Drawing.Font("Tahoma", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.T_4.Location = new System.Drawing.Point(189, 85);
            this.T_4.MaxLength = 1;
            this.T_4.Name = "T_4";
            this.T_4.Size = new System.Drawing.Size(36, 43);
            this.T_4.TabIndex = 12;
            this.T_4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // L_Content
            // 
            this.L_Content.AutoSize = true;
            this.L_Content.Font = new System.Drawing.Font("Arial", 9F);
            this.L_Content.Location = new System.Drawing.Point(9, 9);
            this.L_Content.Name = "L_Content";
            this.L_Content.Size = new System.Drawing.Size(267, 15);
            this.L_Content.TabIndex = 13;
            this.L_Content.Text = "Vui lòng nhập mã xác nhận được gửi qua Email";
            // 
            // B_Gui
            // 
            this.B_Gui.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.B_Gui.Location = new System.Drawing.Point(89, 50);
            this.B_Gui.Name = "B_Gui";
            this.B_Gui.Size = new System.Drawing.Size(110, 27);
            this.B_Gui.TabIndex = 14;
            this.B_Gui.Text = "Gửi mã xác nhận";
            this.B_Gui.UseVisualStyleBackColor = true;
            this.B_Gui.Click += new System.EventHandler(this.B_Gui_Click);
            // 
            // T_Email
            // 
            this.T_Email.BackColor = System.Drawing.SystemColors.Control;
            this.T_Email.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.T_Email.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.T_Email.ForeColor = System.Drawing.Color.Blue;
            this.T_Email.Location = new System.Drawing.Point(15, 26);
            this.T_Email.Multiline = true;
            this.T_Email.Name = "T_Email";
            this.T_Email.ReadOnly = true;
            this.T_Email.Size = new System.Drawing.Size(257, 20);
            this.T_Email.TabIndex = 15;
            this.T_Email.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // frmOTPMail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 204);
            this.ControlBox = false;
            this.Controls.Add(this.T_Email);
            this.Controls.Add(this.B_Gui);
            this.Controls.Add(this.L_Content);
            this.Controls.Add(this.T_4);
            this.Controls.Add(this.T_3);
            this.Controls.Add(this.T_2);
            this.Controls.Add(this.T_1);
            this.Controls.Add(this.B_Cancel);
            this.Controls.Add(this.B_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmOTPMail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Xác thực mã OTP";
            this.Shown += new System.EventHandler(this.frmOTPMail_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button B_OK;
        private System.Windows.Forms.Button B_Cancel;
        private System.Windows.Forms.TextBox T_1;
        private System.Windows.Forms.TextBox T_2;
        private System.Windows.Forms.TextBox T_3;
        private System.Windows.Forms.TextBox T_4;
        private System.Windows.Forms.Label L_Content;
        private System.Windows.Forms.Button B_Gui;
        private System.Windows.Forms.TextBox T_Email;
    }
}
