using System.Windows.Forms;

namespace NHIFServices.View
{
    /// <summary>
    /// Defines the interface that all views must implement in the Model-View-Presenter (MVP) design pattern. 
    /// This interface is used by the <see cref="SettingsPresenter" /> class.
    /// </summary>
    public interface ISettingsView
    {
        /// <summary>
        /// Gets or sets the egn.
        /// </summary>
        /// <value>
        /// The egn.
        /// </value>
        string EGN { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>
        /// The port.
        /// </value>
        int Port { get; set; }

        /// <summary>
        /// Gets or sets the pharm number.
        /// </summary>
        /// <value>
        /// The pharm number.
        /// </value>
        string PharmNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow remote].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [allow remote]; otherwise, <c>false</c>.
        /// </value>
        bool AllowRemote { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic start].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic start]; otherwise, <c>false</c>.
        /// </value>
        bool AutoStart { get; set; }
        

        /// <summary>
        /// Shows the UI.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns></returns>
        DialogResult ShowUI(IWin32Window owner);

        /// <summary>
        /// Gets or sets the eik.
        /// </summary>
        /// <value>
        /// The eik.
        /// </value>
        string EIK { get; set; }

        /// <summary>
        /// Gets or sets the PIN window title.
        /// </summary>
        /// <value>
        /// The PIN window title.
        /// </value>
        string PINWindowTitle { get; set; }

        /// <summary>
        /// Gets or sets the pin.
        /// </summary>
        /// <value>
        /// The pin.
        /// </value>
        string PIN { get; set; }
        
        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        int Test { get; set; }

        /// <summary>
        /// Gets or sets the admin.
        /// </summary>
        /// <value>
        /// The admin.
        /// </value>
        int Admin { get; set; }
    }
}
