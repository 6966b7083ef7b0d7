/*
 * Starts a local Web API host behind a Windows Forms window and holds state shared across the
 * process: the settings, the main window and a client certificate that is chosen only when first
 * needed. Main parses the command line and can relaunch itself elevated. When it already runs
 * elevated, it reserves the HTTP URL namespace for the port through HttpApi. It then copies the
 * options into Settings.Model, can open the firewall, ends other processes of the same executable,
 * and serves requests while the form's message loop runs. Settings is created in the static
 * constructor, but mainWindow is only assigned inside Main, so the status setters must not run
 * before that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Web.Http;
using System.Web.Http.SelfHost;
using NHIFServices.Presenter;
using NHIFServices.View;
using NHIFServices.CmdLine;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Runtime.InteropServices;
using log4net;
using System.Security.Principal;
using System.Diagnostics;
using NHIFServices.AccessControl;
using NHIFServices.Util;
using System.Reflection;
namespace NHIFServices
{
    static class Program
    {
        /// <summary>
        /// Status texts for the main window; the listening text has the port as its only
        /// placeholder.
        /// </summary>
        private const string LISTENING_FORMAT = "Очаквам връзка на порт {0}...";
        private const string EXECUTING_FORMAT = "Изпълнявам входяща заявка ...";
        private const string URL_FORMAT = "http://localhost:{0}";

        public const string APP_TITLE = "FenreZo Помощник за ПИС на НЗОК";
        public const string UNIVERSAL_APP_TITLE = "FenreZo PIS NHIF Helper";
        public const string FENREZO_TITLE = "FenreZo";
        
        public static readonly ILog logger = LogManager.GetLogger(typeof(Program));
        
        public static readonly SettingsPresenter Settings;
        /// <summary>
        /// Certificate the user picked, cached by Cert; it stays null until a selection succeeds,
        /// and _lock guards its first assignment.
        /// </summary>
        private static X509Certificate2 _cert;
        private static object _lock = new object();
        /// <summary>
        /// Assigned in Main before the server opens; SetListeningStatus and SetExecutingStatus use
        /// it without a null check.
        /// </summary>
        public static MainForm mainWindow;

       
        /// <summary>
        /// Looks up a native window by its exact title; used here only to find an owner handle for
        /// the certificate dialog.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

        /// <summary>
        /// All raw arguments joined by single spaces; Main passes this string unchanged to the
        /// elevated relaunch.
        /// </summary>
        public static string Arguments { get; set; }
        public static bool SILENT { get; set; }

        /// <summary>
        /// The visual-style and text-rendering calls have to come before any window exists, and the
        /// settings view is built after them, so this order must be kept; log4net is configured
        /// before the presenter is created.
        /// </summary>
        static Program()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            log4net.Config.XmlConfigurator.Configure();
            Settings = new SettingsPresenter(new SettingsView());
            SILENT = false;
        }

        public static void SetListeningStatus()
        {
            mainWindow.SetStatusText(string.Format(LISTENING_FORMAT, Settings.Model.Port));
        }

        /// <summary>
        /// The flag is stored before the message loop is asked to end, so it is already set when
        /// Application.Run returns in Main and the server is disposed.
        /// </summary>
        public static void ApplicationQuit(bool silent)
        {
            SILENT = silent;
            Application.Exit();
        }

        public static void SetExecutingStatus()
        {
            mainWindow.SetStatusText(EXECUTING_FORMAT);
        }

        /// <summary>
        /// Lets the user select a certificate from the store.
        /// </summary>
        /// <returns></returns>
        private static X509Certificate2 GetCertificate()
        {
            // The parameterless store is the current user's personal store; OpenExistingOnly means
            // it is not created if it is absent, and the finally block closes it on every path.
            X509Store usedStore = new X509Store();
            usedStore.Open(OpenFlags.OpenExistingOnly);
            try
            {
                X509Certificate2Collection singleCertCollection = new X509Certificate2Collection();
                // When Test is 1, any certificate whose application policy includes client
                // authentication is offered; otherwise only certificates from the fixed issuer
                // list below are offered.
                if (Settings.Model.Test == 1)
                {
                    singleCertCollection.AddRange(usedStore.Certificates.Find(X509FindType.FindByApplicationPolicy, "Client Authentication", false));
                }
                else
                {
                    // Each fragment is matched against issuer names on its own and the results are
                    // appended, so the dialog lists all matches together; if nothing matches, the
                    // dialog still opens with nothing to choose.
                    string[] certIssuers = "esign,b-trust,spektar,stampit,i-notary,evrotrust,InfoNotary".Split(',');
                    foreach (string issuer in certIssuers)
                    {
                        var certCollection = usedStore.Certificates.Find(X509FindType.FindByIssuerName, issuer, false);
                        singleCertCollection.AddRange(certCollection);
                    }
                }

                // If no window has exactly this title, FindWindow returns a zero handle and the
                // dialog opens without an owner.
                IntPtr window = FindWindow(null, "Получава данни от web услуга");
                X509Certificate2Collection selCertCollection = X509Certificate2UI.SelectFromCollection(singleCertCollection, FENREZO_TITLE, "Изберете сертификат", X509SelectionFlag.SingleSelection, window);    

                // Cancelling the dialog also ends up here, so null means either that nothing was
                // offered or that nothing was chosen.
                if (selCertCollection.Count == 0)
                {
                    logger.Error("GetCertificate: no certificate found.");
                    return null;
                }
                else
                {
                    X509Certificate2 singleCert = selCertCollection[0];
                    logger.Info("GetCertificate: certificate found.");
                    return singleCert;
                }
            }
            finally
            {
                usedStore.Close();
            }
        }

        /// <summary>
        /// Double-checked lazy initialisation: the outer test skips the lock once a certificate is
        /// cached, and the inner test stops a second thread from opening another dialog. A null
        /// result is not cached, so each later access prompts again until a certificate is picked.
        /// </summary>
        public static X509Certificate2 Cert
        {
            get
            {
                if (_cert == null)
                {
                    lock (Program._lock)
                    {
                        if (_cert == null)
                        {
                            _cert = GetCertificate();
                        }
                    }
                }
                return _cert;
            }
        }

        /// <summary>
        /// Checks the current process token, so under UAC a process of an administrator account
        /// that is not elevated reports false.
        /// </summary>
        private static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
		
		/// <summary>
        /// По принцип този метод не търси всички възможни варианти за windows xp още повече че в dll-a може да няма достъп до версията а и да е невалидна но обхваща търсения като за случая.
        /// </summary>
        /// <returns></returns>
        private static bool IsWindowsXP()
        {
            // For 95, 98, Me, 2000 and NT this throws instead of returning, and since Main calls
            // it outside its try block, startup ends there; any other string not starting with XP,
            // including the empty string, counts as not XP.
            string os = getOSInfo();
            if (os.StartsWith("9") || os.StartsWith("2000") || os.StartsWith("NT"))
            {
                throw new Exception("тази версия на Windows не се поддържа!");
            }
            return os.StartsWith("XP");

        }

        private static string getOSInfo()
        {
            //Get Operating system information.
            OperatingSystem os = Environment.OSVersion;
            //Get version information about the os.
            Version vs = os.Version;

            //Variable to hold our return value
            string operatingSystem = "";

            // Win32Windows is the 9x line, told apart by minor version: 0 gives 95, 10 gives 98
            // and 90 gives 98Me; any other minor leaves the empty string.
            if (os.Platform == PlatformID.Win32Windows)
            {
                //This is a pre-NT version of Windows
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        if (vs.Revision.ToString() == "2222A")
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:
                        operatingSystem = "98Me";
                        break;
                    default:
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                // The NT line goes by major version: 5.0 gives 2000 and any other 5.x gives XP;
                // 6.0 gives Vista and any other 6.x gives 7; a major version outside 3 to 6
                // returns the empty string.
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "NT3.51";
                        break;
                    case 4:
                        operatingSystem = "NT4.0";
                        break;
                    case 5:
                        if (vs.Minor == 0)
                            operatingSystem = "2000";
                        else
                            operatingSystem = "XP";
                        break;
                    case 6:
                        if (vs.Minor == 0)
                            operatingSystem = "Vista";
                        else
                            operatingSystem = "7";
                        break;
                    default:
                        break;
                }
            }
            return operatingSystem;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Joined before parsing so that the elevated relaunch receives the same arguments.
            Arguments = string.Join(" ", args);
            
            var parserResult = CommandLine.Parser.Default.ParseArguments<Options>(args);
            // When parsing fails, the cast yields null and a new Options holding the parser result
            // is used, so the else branch still has an instance to call GetUsage on.
            Options opts = (parserResult as CommandLine.Parsed<Options>)?.Value ?? new Options { LastParserState = parserResult };
            if (parserResult.Tag == CommandLine.ParserResultType.Parsed)
            {
                if (!IsAdministrator())
                {
                    // Relaunches only when Admin is 1; otherwise the program goes on unelevated
                    // and skips the URL reservation. The runas verb asks for elevation, and this
                    // instance then returns from Main without hosting anything.
                    if (opts.Admin == 1 && !IsWindowsXP())
                    {
                        // Launch itself as administrator
                        string exe = Application.ExecutablePath;
                        ProcessStartInfo proc = new ProcessStartInfo(exe, Arguments);
                        proc.Verb = "runas";
                        proc.WindowStyle = ProcessWindowStyle.Normal;
                        Process.Start(proc);
                        Application.Exit();
                        return;

                    }
                }
                else //administrator
                {
                    //add namespace if it does not exists!

                    string httpNameSpace = "http://+:" + opts.Port.ToString() + "/";
                    HttpApi httpApi = new HttpApi();
                    Dictionary<string, SecurityDescriptor> sds = httpApi.QueryHttpNamespaceAcls();
                    if (!sds.ContainsKey(httpNameSpace))
                    {
                        try
                        {
                            // Builds a descriptor whose DACL grants Everyone generic all, read,
                            // write and execute rights, then registers it; a failure is shown to
                            // the user and startup continues.
                            SecurityDescriptor sd = new SecurityDescriptor();
                            sd.DACL = new AccessControlList();
                            AccessControlList acl = sd.DACL;
                            
                            SecurityIdentity sid = SecurityIdentity.SecurityIdentityFromName("Everyone");
                            AccessControlEntry ace = new AccessControlEntry(sid);
                            ace.AceType = AceType.AccessAllowed;
                            ace.Rights = AceRights.GenericAll | AceRights.GenericRead | AceRights.GenericWrite | AceRights.GenericExecute;
                            acl.Add(ace);
                            
                            httpApi.SetHttpNamespaceAcl(httpNameSpace, sd);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Error adding namespace!\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    
                    }
                    

                }

                
                // The options are copied into the shared settings model here, so code that reads
                // Settings.Model earlier sees the values it had after construction.
                Settings.Model.Admin = opts.Admin;
                Settings.Model.EGN = opts.EGN;
                Settings.Model.EIK = opts.EIK;
                Settings.Model.Test = opts.Test;
                Settings.Model.PharmNumber = opts.PharmNumber;
                Settings.Model.Port = opts.Port;
                // Any nonzero Remote value allows remote access, but the firewall is only opened
                // when Admin is also 1.
                Settings.Model.AllowRemote = opts.Remote != 0;
                
                if (Settings.Model.AllowRemote && Settings.Model.Admin == 1)
                {
                    FirewallDriver.EnsureFirewallIsOpen(Settings.Model.Port);
                }

                //Make sure there is only one running instance of this process

                Process[] processes = Process.GetProcessesByName(
                    Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location));
                // Every other process whose name matches the entry assembly's file name is killed,
                // so a newly started instance replaces any running one before it binds the port.
                foreach (Process process in processes)
                {
                    if (process.Id != Process.GetCurrentProcess().Id)
                    {
                        process.Kill();
                    }
                }

                try {
                    // The route maps api/{controller}/{id} with an optional id, so both api/x and
                    // api/x/5 reach controller x; XML output uses XmlSerializer instead of the
                    // default DataContract serializer.
                    HttpSelfHostConfiguration config = new HttpSelfHostConfiguration(String.Format(URL_FORMAT, Settings.Model.Port));
                    config.Routes.MapHttpRoute(
                        "API Default", "api/{controller}/{id}",
                        new { id = RouteParameter.Optional }); 
                    
                    // set XML as default output format
                    config.Formatters.XmlFormatter.UseXmlSerializer = true;

                    // Assigned before the server opens, so a call to SetExecutingStatus during a
                    // request finds the window; the title gets a suffix when the process runs
                    // elevated.
                    mainWindow = new MainForm();
                    mainWindow.Text = APP_TITLE;
                    if (IsAdministrator()) mainWindow.Text += " (Administrator)";
                    SetListeningStatus();

                    logger.InfoFormat("Main: server is starting: {0}", String.Format(URL_FORMAT, Settings.Model.Port));
                    using (HttpSelfHostServer srv = new HttpSelfHostServer(config))
                    {
                        // Waits until the listener is open and then runs the message loop; closing
                        // the form or calling ApplicationQuit ends Run, and the using block
                        // disposes the server.
                        srv.OpenAsync().Wait();
                        Application.Run(mainWindow);
                    }
                } catch(Exception e) {
                    // Wait wraps a failure to open in an AggregateException, so the inner message
                    // is shown when there is one.
                    if (e.InnerException != null)
                        MessageBox.Show(e.InnerException.Message);
                    else
                        MessageBox.Show(e.Message);
                }
            }
            else
            {
                // Parsing failed: the usage text is shown and Main ends without hosting.
                MessageBox.Show(opts.GetUsage());
            }
        }

    }
}
