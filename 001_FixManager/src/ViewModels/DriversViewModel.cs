using System;
using System.Threading.Tasks;

namespace FixManager.ViewModels
{
    public class DriversViewModel : NotifyPropertyChanged
    {
        public Task RefreshInstanceAsync()
        {
            throw new NotImplementedException("issue 8");
        }

        public void OnExecuteInstallGeforceDriver(string version)
        {
            throw new NotImplementedException("issue 8");
        }
    }
}
