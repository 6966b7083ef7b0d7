using System.ComponentModel;

namespace NHIFServices.Model
{
	/// <summary>
	/// Every setter raises PropertyChanged, even when the new value equals the old one.
	/// </summary>
	internal class SettingsModel :INotifyPropertyChanged
	{
		const int DEFAULT_PORT = 8080;

		private string _EIK;
		private string _EGN;
		private int _Test;
		private int _Port;
		private string _PharmNumber;
		private string _PIN;
		private string _PINWindowTitle;
		private bool _AllowRemote;
		private bool _AutoStart;
		private int _Admin;

		public string PIN
		{
			get { return _PIN; }
			set { _PIN = value; fireChanged("PIN"); } 
		}

		public string PINWindowTitle
		{
			get { return _PINWindowTitle; }
			set { _PINWindowTitle = value; fireChanged("PINWindowTitle"); }
		}
		public string EIK
		{
			get { return _EIK; }
			set { _EIK = value; fireChanged("EIK"); }
		}

		public string EGN
		{
			get { return _EGN; }
			set { _EGN = value; fireChanged("EGN"); }
		}

		public bool AutoStart
		{
			get { return _AutoStart; }
			set { _AutoStart = value; fireChanged("AutoStart"); }
		}

		public int Admin
		{
			get { return _Admin; }
			set { _Admin = value; fireChanged("Admin"); }
		}

		public bool AllowRemote
		{
			get { return _AllowRemote; }
			set { _AllowRemote = value; fireChanged("AllowRemote"); }
		}

		public int Test
		{
			get { return _Test; }
			set { _Test = value; fireChanged("Test"); }
		}

		public int Port
		{
			get { return _Port; }
			set
			{
				// Out-of-range ports are replaced, not rejected, so 0 or 70000 is stored as 8080
				// and the caller gets no exception.
				if (value < 1 || value > 65535)
				{
					value = DEFAULT_PORT;
				}
				 _Port = value; fireChanged("Port");
			}
		}

		public string PharmNumber
		{
			get { return _PharmNumber; }
			set { _PharmNumber = value; fireChanged("PharmNumber"); }
		}

		protected void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Copying the delegate first keeps a handler removed between the null check and the
			// call from causing a null dereference.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// The name must match the property name exactly, or listeners keyed on it miss the change.
		/// </summary>
		protected void fireChanged(string propertyName)
		{
			OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
