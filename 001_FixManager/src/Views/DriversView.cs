/*
 * Builds the Drivers tab in code, with no XAML. The view creates its own DriversViewModel and sets
 * it as the DataContext, so the bindings by property name (InstalledDriverVersion,
 * LatestDriverVersion, Status) resolve against that instance. The label texts and the button text
 * are resource references rather than fixed strings, so they follow whatever the resource
 * dictionaries hold at run time. The install button calls the view model's command directly
 * instead of going through an ICommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FixManager.ViewModels;

namespace FixManager.Views
{
    /// <summary>
    /// The Drivers tab: installed and latest GeForce driver, the installation of the latest one and its state
    /// </summary>
    public class DriversView : UserControl
    {
        public DriversView()
        {
            var viewModel = new DriversViewModel();
            DataContext = viewModel;

            var panel = new StackPanel { Margin = new Thickness(20) };
            AddValue(panel, "DriverUpdateInstalledDriver", "InstalledDriverVersion");
            AddValue(panel, "DriverUpdateLatestDriver", "LatestDriverVersion");

            var installButton = new Button { HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 10, 0, 10), Padding = new Thickness(10, 2, 10, 2) };
            installButton.SetResourceReference(ContentControl.ContentProperty, "InstallLatestDriver");
            // LatestDriverVersionNumber is read when the button is clicked, not when the view is
            // built, so a later refresh is picked up. For example, 42531 is passed as "42531", and
            // the command parses it back into a number.
            installButton.Click += (sender, e) => viewModel.OnExecuteInstallGeforceDriver(viewModel.LatestDriverVersionNumber.ToString());
            panel.Children.Add(installButton);

            var status = new TextBlock();
            status.SetBinding(TextBlock.TextProperty, "Status");
            panel.Children.Add(status);

            Content = panel;
        }

        /// <summary>
        /// Adds one horizontal row to the panel: a label that is at least 200 units wide, so that
        /// the values of all rows line up, whose text comes from the resource key, followed by a
        /// label bound to the named view-model property.
        /// </summary>
        private static void AddValue(Panel panel, string labelResourceKey, string valueProperty)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            var label = new Label { MinWidth = 200 };
            label.SetResourceReference(ContentControl.ContentProperty, labelResourceKey);
            var value = new Label();
            value.SetBinding(ContentControl.ContentProperty, new Binding(valueProperty));
            row.Children.Add(label);
            row.Children.Add(value);
            panel.Children.Add(row);
        }
    }
}
