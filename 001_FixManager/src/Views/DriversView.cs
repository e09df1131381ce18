using System.Windows.Controls;
using FixManager.ViewModels;

namespace FixManager.Views
{
    /// <summary>
    /// The Drivers tab.
    /// </summary>
    public class DriversView : UserControl
    {
        public DriversView()
        {
            DataContext = new DriversViewModel();
        }
    }
}
