using System.Windows.Forms;
using Microsoft.Win32;
using NHIFServices.Model;
using NHIFServices.View;

namespace NHIFServices.Presenter
{
    /// <summary>
    /// The presenter of the settings dialog: holds the running settings model, and keeps the PIN,
    /// the PIN window title and auto start for the current user between starts.
    /// </summary>
    internal class SettingsPresenter
    {
        private const string SETTINGS_KEY = @"Software\" + Program.UNIVERSAL_APP_TITLE;
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";

        private readonly ISettingsView _view;

        public SettingsModel Model { get; private set; }

        public SettingsPresenter(ISettingsView view)
        {
            _view = view;
            Model = new SettingsModel();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SETTINGS_KEY))
            {
                if (key != null)
                {
                    Model.PIN = key.GetValue("PIN") as string;
                    Model.PINWindowTitle = key.GetValue("PINWindowTitle") as string;
                    Model.AutoStart = (int)key.GetValue("AutoStart", 0) == 1;
                }
            }
        }

        public void ShowUI(IWin32Window owner)
        {
            _view.EGN = Model.EGN;
            _view.EIK = Model.EIK;
            _view.PharmNumber = Model.PharmNumber;
            _view.Port = Model.Port;
            _view.AllowRemote = Model.AllowRemote;
            _view.AutoStart = Model.AutoStart;
            _view.PIN = Model.PIN;
            _view.PINWindowTitle = Model.PINWindowTitle;
            _view.Test = Model.Test;
            _view.Admin = Model.Admin;

            if (_view.ShowUI(owner) != DialogResult.OK)
            {
                return;
            }

            Model.EGN = _view.EGN;
            Model.EIK = _view.EIK;
            Model.PharmNumber = _view.PharmNumber;
            Model.Port = _view.Port;
            Model.AllowRemote = _view.AllowRemote;
            Model.AutoStart = _view.AutoStart;
            Model.PIN = _view.PIN;
            Model.PINWindowTitle = _view.PINWindowTitle;
            Model.Test = _view.Test;
            Model.Admin = _view.Admin;

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SETTINGS_KEY))
            {
                key.SetValue("PIN", Model.PIN ?? "");
                key.SetValue("PINWindowTitle", Model.PINWindowTitle ?? "");
                key.SetValue("AutoStart", Model.AutoStart ? 1 : 0, RegistryValueKind.DWord);
            }
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RUN_KEY))
            {
                if (Model.AutoStart)
                {
                    run.SetValue(Program.UNIVERSAL_APP_TITLE, "\"" + Application.ExecutablePath + "\" " + Program.Arguments);
                }
                else
                {
                    run.DeleteValue(Program.UNIVERSAL_APP_TITLE, false);
                }
            }
        }
    }
}
