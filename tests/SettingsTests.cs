using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using NHIFServices.Presenter;
using NHIFServices.View;
using Xunit;

namespace NHIFServices.Tests
{
    public class SettingsTests : IDisposable
    {
        private const string SETTINGS_KEY = @"Software\" + Program.UNIVERSAL_APP_TITLE;
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private readonly object[] _kept;

        public SettingsTests()
        {
            // The registry values the dialog writes are read before each test and put back in
            // Dispose, and a value that was absent is deleted again.
            _kept = new[] { Get(SETTINGS_KEY, "PIN"), Get(SETTINGS_KEY, "PINWindowTitle"), Get(SETTINGS_KEY, "AutoStart"), Get(RUN_KEY, Program.UNIVERSAL_APP_TITLE) };
            Program.Settings.Model.Port = 8080;
            Program.Settings.Model.PharmNumber = "1111111111";
        }

        public void Dispose()
        {
            Set(SETTINGS_KEY, "PIN", _kept[0]);
            Set(SETTINGS_KEY, "PINWindowTitle", _kept[1]);
            Set(SETTINGS_KEY, "AutoStart", _kept[2]);
            Set(RUN_KEY, Program.UNIVERSAL_APP_TITLE, _kept[3]);
        }

        private static object Get(string key, string name)
        {
            return Registry.GetValue(@"HKEY_CURRENT_USER\" + key, name, null);
        }

        private static void Set(string key, string name, object value)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
            {
                // A null snapshot means the value did not exist. Passing false keeps DeleteValue
                // from throwing when the value is already gone.
                if (value == null) k.DeleteValue(name, false); else k.SetValue(name, value);
            }
        }

        /// <summary>Opens the settings as the button "Настройки" does, edits the dialog and presses a button.</summary>
        private static void ShowSettings(Action<ISettingsView> edit, string button)
        {
            // ShowUI is modal and blocks this thread, so the edit runs from a timer that ticks
            // inside the dialog's message loop. It waits until the dialog is visible, then stops
            // so the edit runs only once.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    SettingsView view = Application.OpenForms.OfType<SettingsView>().FirstOrDefault(f => f.Visible);
                    if (view == null) return;
                    timer.Stop();
                    edit(view);
                    ((Button)view.Controls[button]).PerformClick();
                };
                timer.Start();
                Program.Settings.ShowUI(null);
            }
        }

        [Fact]
        public void OkCarriesChangesIntoTheModelAndKeepsPinCancelDoesNot()
        {
            ShowSettings(view => { view.PharmNumber = "2222222222"; view.PIN = "1234"; view.PINWindowTitle = "Token Logon"; }, "btnOK");
            Assert.Equal("2222222222", Program.Settings.Model.PharmNumber);
            Assert.Equal("1234", Program.Settings.Model.PIN);

            ShowSettings(view => { view.PharmNumber = "3333333333"; view.PIN = "9999"; }, "btnCancel");
            Assert.Equal("2222222222", Program.Settings.Model.PharmNumber);
            Assert.Equal("1234", Program.Settings.Model.PIN);

            // A new presenter loads what was stored: the PIN and the title come back, while the
            // pharmacy number is expected to come back null.
            SettingsPresenter next = new SettingsPresenter(new SettingsView());
            Assert.Equal("1234", next.Model.PIN);
            Assert.Equal("Token Logon", next.Model.PINWindowTitle);
            Assert.Null(next.Model.PharmNumber);
        }

        [Fact]
        public void AutoStartRegistersTheLogonStartAndRemovesIt()
        {
            Program.Arguments = "-n 1111111111 -p 8080 -r 0";
            ShowSettings(view => view.AutoStart = true, "btnOK");
            // The Run entry is the quoted executable path followed by Program.Arguments.
            Assert.Equal("\"" + Application.ExecutablePath + "\" -n 1111111111 -p 8080 -r 0", Get(RUN_KEY, Program.UNIVERSAL_APP_TITLE));
            Assert.True(new SettingsPresenter(new SettingsView()).Model.AutoStart);

            ShowSettings(view => view.AutoStart = false, "btnOK");
            Assert.Null(Get(RUN_KEY, Program.UNIVERSAL_APP_TITLE));
        }
    }
}
