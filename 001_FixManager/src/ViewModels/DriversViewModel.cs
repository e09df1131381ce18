/*
 * Reads the installed GeForce driver version through NvApi and the latest one through
 * DriverUpdate, and keeps each both as a number and as display text for the Drivers tab.
 * RefreshInstanceAsync fills all of these values. The install command downloads and installs a
 * requested version, judges the result by reading the installed version again, reports it through
 * DriverUpdate's status and error dialog, and then refreshes. All string properties are set
 * through the base class's SetProperty.
 */
using System.Threading.Tasks;
using FixManager.Helpers;
using FixManager.Update;

namespace FixManager.ViewModels
{
    /// <summary>
    /// The Drivers tab: the installed and the latest GeForce driver, and their installation
    /// </summary>
    public class DriversViewModel : NotifyPropertyChanged
    {
        private string installedDriverVersion;
        private string latestDriverVersion;
        private string status;

        /// <summary>
        /// The raw latest version, 0 when DriverUpdate found none. The view hands it to the install
        /// command as decimal text, which is why that command takes a string.
        /// </summary>
        public uint LatestDriverVersionNumber { get; private set; }

        public string InstalledDriverVersion
        {
            get { return installedDriverVersion; }
            set { SetProperty(ref installedDriverVersion, value); }
        }

        public string LatestDriverVersion
        {
            get { return latestDriverVersion; }
            set { SetProperty(ref latestDriverVersion, value); }
        }

        public string Status
        {
            get { return status; }
            set { SetProperty(ref status, value); }
        }

        public async Task RefreshInstanceAsync()
        {
            // The NvApi query runs on a worker task, off the calling thread. A result of 0 is
            // shown as "-" instead of a converted version.
            uint installedVersion = await Task.Run(() => NvApi.GetGeforceDriverVersion());
            InstalledDriverVersion = installedVersion > 0 ? DriverUpdate.ConvertDriverVersionToFriendlyName(installedVersion) : "-";
            LatestDriverVersionNumber = await DriverUpdate.GetLatestDriverVersion();
            LatestDriverVersion = LatestDriverVersionNumber > 0 ? DriverUpdate.ConvertDriverVersionToFriendlyName(LatestDriverVersionNumber) : "-";
        }

        /// <summary>
        /// Installs the GeForce driver of the version ("42531" for 425.31) and tells whether it was installed
        /// </summary>
        public async void OnExecuteInstallGeforceDriver(string version)
        {
            uint driverVersion;
            // Text that is not a plain unsigned number ends the command at once, with no status
            // and no dialog.
            if (!uint.TryParse(version, out driverVersion))
            {
                return;
            }
            await DriverUpdate.DownloadAndInstallGeforceDrivers(driverVersion, false);
            // Success means the driver now installed reports exactly the requested number. Asked
            // for 42531, a machine that still reports an older version afterwards takes the
            // failure branch.
            if (NvApi.GetGeforceDriverVersion() == driverVersion)
            {
                await DriverUpdate.UpdateStatus("InstallFixCompleted");
            }
            else
            {
                await DriverUpdate.UpdateStatus("DriverInstallFailed", false);
                DriverUpdate.ShowErrorDialog("DriverInstallFailed");
            }
            // This runs after success and after failure alike, so the tab always ends up showing
            // what is installed now.
            await RefreshInstanceAsync();
        }
    }
}
