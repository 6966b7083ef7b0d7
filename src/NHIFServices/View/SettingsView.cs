using System.Windows.Forms;

namespace NHIFServices.View
{
    public partial class SettingsView : Form, ISettingsView
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        public string EGN
        {
            get { return txtEGN.Text; }
            set { txtEGN.Text = value; }
        }

        public string EIK
        {
            get { return txtEIK.Text; }
            set { txtEIK.Text = value; }
        }

        public string PharmNumber
        {
            get { return txtPharmNumber.Text; }
            set { txtPharmNumber.Text = value; }
        }

        /// <summary>
        /// Reading truncates the decimal Value, and NumericUpDown throws
        /// ArgumentOutOfRangeException on set when the port lies outside its Minimum and Maximum.
        /// </summary>
        public int Port
        {
            get { return (int)numPort.Value; }
            set { numPort.Value = value; }
        }

        public string PIN
        {
            get { return txtPIN.Text; }
            set { txtPIN.Text = value; }
        }

        public string PINWindowTitle
        {
            get { return txtPINWindowTitle.Text; }
            set { txtPINWindowTitle.Text = value; }
        }

        public bool AllowRemote
        {
            get { return chkAllowRemote.Checked; }
            set { chkAllowRemote.Checked = value; }
        }

        public bool AutoStart
        {
            get { return chkAutoStart.Checked; }
            set { chkAutoStart.Checked = value; }
        }

        /// <summary>
        /// Kept as an int flag: the box reads back only 1 or 0, and setting any other value, such
        /// as 2 or -1, clears it.
        /// </summary>
        public int Test
        {
            get { return chkTest.Checked ? 1 : 0; }
            set { chkTest.Checked = value == 1; }
        }

        public int Admin
        {
            get { return chkAdmin.Checked ? 1 : 0; }
            set { chkAdmin.Checked = value == 1; }
        }

        public DialogResult ShowUI(IWin32Window owner)
        {
            return ShowDialog(owner);
        }
    }
}
