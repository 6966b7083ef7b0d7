using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Xml;
using NHIFServices.Model;

namespace NHIFServices {
	public partial class MainForm : Form {
		public MainForm() {
			InitializeComponent();
			this.Icon = FormUtils.DefaultFormIcon;
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			notifyIcon.BalloonTipText = "FenreZo Помощник за ПИС на НЗОК";
			notifyIcon.BalloonTipTitle = "FenreZo";
			notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
			notifyIcon.Icon = FormUtils.DefaultFormIcon;
			notifyIcon.Visible = false;
			if (Program.Settings.Model.Test == 1)
			{
				this.BackColor = Color.Aquamarine;
			}

            if (!string.IsNullOrEmpty(Program.Settings.Model.PIN)
                 && !string.IsNullOrEmpty(Program.Settings.Model.PINWindowTitle) )
            {
                backgroundWorker1.RunWorkerAsync(Program.Settings.Model);
            }
		}

		public void SetStatusText(string status)
		{
			this.statusText.Text = status;
		}

		[DllImport("User32.dll")]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("User32.dll")]
		private static extern int SetForegroundWindow(IntPtr hWnd);

		[DllImport("User32.Dll", EntryPoint = "PostMessageA")]
		private static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr FindWindowEx(IntPtr parentHandle, IntPtr childAfter, string className, string windowTitle);

		/// <summary>
		/// Click on the hide button to hide the app in task bar
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHide_Click(object sender, EventArgs e) {
			this.WindowState = FormWindowState.Minimized;
		}

		private void MainForm_Resize(object sender, EventArgs e) {
			if (FormWindowState.Minimized == this.WindowState) {
				this.notifyIcon.Visible = true;
				notifyIcon.ShowBalloonTip(500);
				this.Hide();
			} else if (this.WindowState == FormWindowState.Normal) {
				this.notifyIcon.Visible = false;
			}
		}

		private void btnSettings_Click(object sender, EventArgs e)
		{
			Program.Settings.ShowUI(this);
		}

		private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
			this.ShowInTaskbar = true;
			notifyIcon.Visible = false;
		}


        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            try
            {

                openFileDialog.InitialDirectory = "c:\\";
                openFileDialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;


                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    lblFileName.Text = openFileDialog.FileName;

                    if (System.IO.File.Exists(lblFileName.Text))
                    {
                        if (MessageBox.Show(string.Format("Потвърждавате ли подписване и изпращане към ПИС на НЗОК на отчетен файл {0}?", lblFileName.Text), "FenreZo Помощник за ПИС на НЗОК", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            lblFileName.Text = "";
                            return;
                        }

                        this.UseWaitCursor = true;

                        SOAPDriver driver = new SOAPDriver(new FileRequest(Program.Settings.Model.PharmNumber,
                                                                                Program.Settings.Model.EGN,
                                                                                lblFileName.Text),
                                                             null,
                                                             Program.Cert,
                                                             Program.Settings.Model.Test == 1);

                        try
                        {



                            XmlDocument result = driver.Execute();

                            this.UseWaitCursor = false;
                            XmlNamespaceManager ns = new XmlNamespaceManager(result.NameTable);
                            ns.AddNamespace("ns1", "http://pis.technologica.com/ws/");

                            XmlNode errorNode = result.DocumentElement.SelectSingleNode("//ErrorMessage", ns);

                            if (errorNode != null)
                            {
                                MessageBox.Show("Грешка при обръщение към ПИС на НЗОК!\n" + errorNode.InnerText);
                                lblFileName.Text = "";

                            }
                            else
                            {
                                XmlNode fileId = result.SelectSingleNode("//ns1:userFileId", ns);
                                if (fileId != null && fileId.InnerText != null)
                                {
                                    MessageBox.Show(string.Format("Файлът {0} беше подписан и изпратен успешно!", lblFileName.Text));
                                    lblFileName.Text = "";
                                }
                                else
                                {

                                    XmlNode faultString = result.SelectSingleNode("//faultstring");
                                    if (faultString != null)
                                    {
                                        MessageBox.Show(string.Format("Проблем при изпращане на файл {0}: {1}", lblFileName.Text, faultString.InnerText));
                                    }
                                    else
                                    {
                                        MessageBox.Show(string.Format("Проблем при изпращане на файл {0}! Сървърът не върна информация за грешката! Прегледайте лога на програмата за подробности", lblFileName.Text));
                                    }
                                    Program.logger.ErrorFormat("Проблем при изпращане на файл! result = {0}", result.InnerXml);

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.UseWaitCursor = false;
                            Program.logger.Error("Грешка при парсване на отговора от ПИС на НЗОК!", ex);
                            MessageBox.Show(string.Format("Грешка при парсване на отговора от ПИС на НЗОК! {0}", ex.Message));
                        }


                    }
                    else
                    {
                        MessageBox.Show("Невалиден файл: " + lblFileName.Text);
                    }
                }
            }
            finally
            {
                openFileDialog.Dispose();
            }

        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (lblFileName.Text == "")
            {
                MessageBox.Show("Изберете отчетен файл!");
                return;
            }
        }

        /// <summary>
        /// At start, if PIN is not empty, fills in the password in eToken's password window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            e.Result = EnterPin((SettingsModel)e.Argument, worker, e);

        }

        private int EnterPin(SettingsModel model, BackgroundWorker worker, DoWorkEventArgs e)
        {
            IntPtr pinWindow = IntPtr.Zero;
            while (pinWindow == IntPtr.Zero)
            {
                Thread.Sleep(1000);
                pinWindow = FindWindow(null, model.PINWindowTitle);
                
            }
            SetForegroundWindow(pinWindow);


            IntPtr txtHandle = FindWindowEx(pinWindow, IntPtr.Zero, "Edit", "");

            if (txtHandle != IntPtr.Zero){

                foreach (char c in model.PIN)
                {
                    PostMessage(txtHandle, 0x0102, c, 0);
                }

                Thread.Sleep(1000);

                IntPtr btnSubmit = FindWindowEx(pinWindow, IntPtr.Zero, "Button", "Login");
                if (btnSubmit == IntPtr.Zero)
                {
                    btnSubmit = FindWindowEx(pinWindow, IntPtr.Zero, "Button", "OK");
                }

                if (btnSubmit != IntPtr.Zero){
                    PostMessage(btnSubmit, 0x0201, 0, 0);
                    PostMessage(btnSubmit, 0x0202, 0, 0);
                }
            }

            return 0;

        }

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (Program.SILENT == false && MessageBox.Show("Сигурни ли сте, че искате да затворите помощника? Няма да е достъпна функцията за проверка на рец. книжки във FenreZo!", "FenreZo Помощник за ПИС на НЗОК", MessageBoxButtons.YesNo) == DialogResult.No)
			{
				e.Cancel = true;
			} 
		}

	}

}
