/*
 * Lets the user choose metric or imperial units. The radio buttons start from the stored
 * ImperialUnits flag, OK writes the choice back and saves the settings, and Cancel closes the
 * window without saving. In both cases DialogResult reports which button was used.
 */
using System.Data;
using System.Windows;
using PTChainCalc.Properties;
using PTChainCalc.Classes;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for SelectUnits.xaml
    /// </summary>
    public partial class SelectUnits : Window
    {
        DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        public SelectUnits()
        {
            this.InitializeComponent();

            // Load settings information to dialog box fields
            this.getSettings();

            vMessages.RowFilter = "id = 21";
            Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;

            LanguageManager.FillTranslations(wSelectUnits);
        }

        #region Members **********************************************************

        /// <summary>
        /// Exactly one radio button is checked, matching the stored flag.
        /// </summary>
        private void getSettings()
        {
            // Load Settings information
            if (Properties.Settings.Default.ImperialUnits)
            {
                rbImperial.IsChecked = true;
                rbMetric.IsChecked = false;
            }
            else
            {
                rbImperial.IsChecked = false;
                rbMetric.IsChecked = true;
            }
        }

        private void saveSettings()
        {
            // The flag follows the imperial button alone, so a checked metric button stores false.
            Properties.Settings.Default.ImperialUnits = (bool)rbImperial.IsChecked;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Settings are saved before DialogResult is set, so the caller sees true only after the
        /// new unit choice is stored.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Save Settings
            saveSettings();

            // Close the Settings form
            DialogResult = true;

            this.Close();
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {

            // Closes without calling saveSettings, so the stored unit choice stays as it was.
            DialogResult = false;

            this.Close();
            e.Handled = true;
        }
        #endregion
    }
}
