namespace NHIFServices.View
{
	partial class SettingsView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblEGN;
		private System.Windows.Forms.TextBox txtEGN;
		private System.Windows.Forms.Label lblEIK;
		private System.Windows.Forms.TextBox txtEIK;
		private System.Windows.Forms.Label lblPharmNumber;
		private System.Windows.Forms.TextBox txtPharmNumber;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.NumericUpDown numPort;
		private System.Windows.Forms.Label lblPIN;
		private System.Windows.Forms.TextBox txtPIN;
		private System.Windows.Forms.Label lblPINWindowTitle;
		private System.Windows.Forms.TextBox txtPINWindowTitle;
		private System.Windows.Forms.CheckBox chkAllowRemote;
		private System.Windows.Forms.CheckBox chkAutoStart;
		private System.Windows.Forms.CheckBox chkTest;
		private System.Windows.Forms.CheckBox chkAdmin;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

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
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblEGN = new System.Windows.Forms.Label();
			this.txtEGN = new System.Windows.Forms.TextBox();
			this.lblEIK = new System.Windows.Forms.Label();
			this.txtEIK = new System.Windows.Forms.TextBox();
			this.lblPharmNumber = new System.Windows.Forms.Label();
			this.txtPharmNumber = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.numPort = new System.Windows.Forms.NumericUpDown();
			this.lblPIN = new System.Windows.Forms.Label();
			this.txtPIN = new System.Windows.Forms.TextBox();
			this.lblPINWindowTitle = new System.Windows.Forms.Label();
			this.txtPINWindowTitle = new System.Windows.Forms.TextBox();
			this.chkAllowRemote = new System.Windows.Forms.CheckBox();
			this.chkAutoStart = new System.Windows.Forms.CheckBox();
			this.chkTest = new System.Windows.Forms.CheckBox();
			this.chkAdmin = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
			this.SuspendLayout();
			// 
			// lblEGN
			// 
			this.lblEGN.AutoSize = true;
			this.lblEGN.Location = new System.Drawing.Point(12, 15);
			this.lblEGN.Name = "lblEGN";
			this.lblEGN.Text = "ЕГН:";
			// 
			// txtEGN
			// 
			this.txtEGN.Location = new System.Drawing.Point(190, 12);
			this.txtEGN.Name = "txtEGN";
			this.txtEGN.Size = new System.Drawing.Size(200, 20);
			this.txtEGN.TabIndex = 0;
			// 
			// lblEIK
			// 
			this.lblEIK.AutoSize = true;
			this.lblEIK.Location = new System.Drawing.Point(12, 43);
			this.lblEIK.Name = "lblEIK";
			this.lblEIK.Text = "ЕИК:";
			// 
			// txtEIK
			// 
			this.txtEIK.Location = new System.Drawing.Point(190, 40);
			this.txtEIK.Name = "txtEIK";
			this.txtEIK.Size = new System.Drawing.Size(200, 20);
			this.txtEIK.TabIndex = 1;
			// 
			// lblPharmNumber
			// 
			this.lblPharmNumber.AutoSize = true;
			this.lblPharmNumber.Location = new System.Drawing.Point(12, 71);
			this.lblPharmNumber.Name = "lblPharmNumber";
			this.lblPharmNumber.Text = "Номер на аптеката:";
			// 
			// txtPharmNumber
			// 
			this.txtPharmNumber.Location = new System.Drawing.Point(190, 68);
			this.txtPharmNumber.Name = "txtPharmNumber";
			this.txtPharmNumber.Size = new System.Drawing.Size(200, 20);
			this.txtPharmNumber.TabIndex = 2;
			// 
			// lblPort
			// 
			this.lblPort.AutoSize = true;
			this.lblPort.Location = new System.Drawing.Point(12, 99);
			this.lblPort.Name = "lblPort";
			this.lblPort.Text = "Порт:";
			// 
			// numPort
			// 
			this.numPort.Location = new System.Drawing.Point(190, 96);
			this.numPort.Name = "numPort";
			this.numPort.Size = new System.Drawing.Size(200, 20);
			this.numPort.TabIndex = 3;
			this.numPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.numPort.Value = new decimal(new int[] { 8080, 0, 0, 0 });
			// 
			// lblPIN
			// 
			this.lblPIN.AutoSize = true;
			this.lblPIN.Location = new System.Drawing.Point(12, 127);
			this.lblPIN.Name = "lblPIN";
			this.lblPIN.Text = "ПИН:";
			// 
			// txtPIN
			// 
			this.txtPIN.Location = new System.Drawing.Point(190, 124);
			this.txtPIN.Name = "txtPIN";
			this.txtPIN.Size = new System.Drawing.Size(200, 20);
			this.txtPIN.TabIndex = 4;
			this.txtPIN.PasswordChar = '*';
			// 
			// lblPINWindowTitle
			// 
			this.lblPINWindowTitle.AutoSize = true;
			this.lblPINWindowTitle.Location = new System.Drawing.Point(12, 155);
			this.lblPINWindowTitle.Name = "lblPINWindowTitle";
			this.lblPINWindowTitle.Text = "Заглавие на прозореца за ПИН:";
			// 
			// txtPINWindowTitle
			// 
			this.txtPINWindowTitle.Location = new System.Drawing.Point(190, 152);
			this.txtPINWindowTitle.Name = "txtPINWindowTitle";
			this.txtPINWindowTitle.Size = new System.Drawing.Size(200, 20);
			this.txtPINWindowTitle.TabIndex = 5;
			// 
			// chkAllowRemote
			// 
			this.chkAllowRemote.AutoSize = true;
			this.chkAllowRemote.Location = new System.Drawing.Point(12, 180);
			this.chkAllowRemote.Name = "chkAllowRemote";
			this.chkAllowRemote.TabIndex = 6;
			this.chkAllowRemote.Text = "Отдалечена връзка";
			this.chkAllowRemote.UseVisualStyleBackColor = true;
			// 
			// chkAutoStart
			// 
			this.chkAutoStart.AutoSize = true;
			this.chkAutoStart.Location = new System.Drawing.Point(12, 204);
			this.chkAutoStart.Name = "chkAutoStart";
			this.chkAutoStart.TabIndex = 7;
			this.chkAutoStart.Text = "Автоматично стартиране";
			this.chkAutoStart.UseVisualStyleBackColor = true;
			// 
			// chkTest
			// 
			this.chkTest.AutoSize = true;
			this.chkTest.Location = new System.Drawing.Point(12, 228);
			this.chkTest.Name = "chkTest";
			this.chkTest.TabIndex = 8;
			this.chkTest.Text = "Тестова среда";
			this.chkTest.UseVisualStyleBackColor = true;
			// 
			// chkAdmin
			// 
			this.chkAdmin.AutoSize = true;
			this.chkAdmin.Location = new System.Drawing.Point(12, 252);
			this.chkAdmin.Name = "chkAdmin";
			this.chkAdmin.TabIndex = 9;
			this.chkAdmin.Text = "Изисква админ права";
			this.chkAdmin.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(234, 284);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 26);
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(315, 284);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 26);
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "Отказ";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// SettingsView
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(402, 322);
			this.Controls.Add(this.lblEGN);
			this.Controls.Add(this.txtEGN);
			this.Controls.Add(this.lblEIK);
			this.Controls.Add(this.txtEIK);
			this.Controls.Add(this.lblPharmNumber);
			this.Controls.Add(this.txtPharmNumber);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.numPort);
			this.Controls.Add(this.lblPIN);
			this.Controls.Add(this.txtPIN);
			this.Controls.Add(this.lblPINWindowTitle);
			this.Controls.Add(this.txtPINWindowTitle);
			this.Controls.Add(this.chkAllowRemote);
			this.Controls.Add(this.chkAutoStart);
			this.Controls.Add(this.chkTest);
			this.Controls.Add(this.chkAdmin);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Настройки";
			((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
