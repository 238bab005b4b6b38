/*
 * Shows a settings dialog that loads the cbTB, cbH, cbA, cbB and cbC flags and the unit choice
 * from the application settings into its controls, and writes the controls back when OK is
 * pressed. While the dialog is open, the click handlers keep two rules: at least one of cbA, cbB
 * and cbC stays checked, and cbTB is cleared whenever cbA is the only one of the three checked.
 * Cancel closes without saving, so edits made in the dialog are dropped.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using PTChainCalc.Properties;
using PTChainCalc.Utilities;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for AdditionalSettings.xaml
    /// </summary>
    public partial class AdditionalSettings : Window
    {
        /// <summary>
        /// Message rows for the language id held in settings; the constructor narrows the view to
        /// the row with id 21 and builds the title from its txt column and the version setting.
        /// </summary>
        DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);
        public AdditionalSettings()
        {
            InitializeComponent();
            vMessages.RowFilter = "id = 21";
            Title = vMessages[0]["txt"]+" "+Properties.Settings.Default.version;
            getSettings();
            Classes.LanguageManager.FillTranslations(wAdditionalSettings);
        }
        private void getSettings()
        {
            cbTB.IsChecked = Properties.Settings.Default.cbTB;
            cbH.IsChecked = Properties.Settings.Default.cbH;

            // If settings hold cbA, cbB and cbC all false, cbA is turned on and saved at once, so
            // the dialog never opens with none of the three checked.
            if (!Properties.Settings.Default.cbA && !Properties.Settings.Default.cbB && !Properties.Settings.Default.cbC)
            {
                Properties.Settings.Default.cbA = true;
                Properties.Settings.Default.Save();
            }
            cbA.IsChecked = Properties.Settings.Default.cbA;
            cbB.IsChecked = Properties.Settings.Default.cbB;
            cbC.IsChecked = Properties.Settings.Default.cbC;
            if(Properties.Settings.Default.ImperialUnits)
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
            Properties.Settings.Default.cbTB = (bool)cbTB.IsChecked;
            Properties.Settings.Default.cbH = (bool)cbH.IsChecked;

            Properties.Settings.Default.cbA = (bool)cbA.IsChecked;
            Properties.Settings.Default.cbB = (bool)cbB.IsChecked;
            Properties.Settings.Default.cbC = (bool)cbC.IsChecked;
            // Only rbImperial is read, so choosing metric is stored as ImperialUnits false.
            Properties.Settings.Default.ImperialUnits = (bool)rbImperial.IsChecked;
            Properties.Settings.Default.Save();
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            saveSettings();
            // Setting DialogResult tells a ShowDialog caller whether the changes were kept.
            this.DialogResult = true;
            this.Close();
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
            e.Handled = true;
        }

        private void cbA_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking the last of cbA, cbB and cbC is undone by checking the clicked box again;
            // for example, with only cbA on, a click on cbA clears it, this check restores it, and
            // the next line then clears cbTB.
            if (!(bool)cbA.IsChecked && !(bool)cbB.IsChecked && !(bool)cbC.IsChecked)
            {
                cbA.IsChecked = true;
            }
            if (cbA.IsChecked == true && cbB.IsChecked == false && cbC.IsChecked == false) cbTB.IsChecked = false;
            e.Handled = true;
        }

        private void cbB_Click(object sender, RoutedEventArgs e)
        {
            if (!(bool)cbB.IsChecked && !(bool)cbA.IsChecked && !(bool)cbC.IsChecked)
            {
                cbB.IsChecked = true;
            }
            if (cbA.IsChecked == true && cbB.IsChecked == false && cbC.IsChecked == false) cbTB.IsChecked = false;
            e.Handled = true;
        }

        private void cbC_Click(object sender, RoutedEventArgs e)
        {
            if (!(bool)cbC.IsChecked && !(bool)cbB.IsChecked && !(bool)cbA.IsChecked)
            {
                cbC.IsChecked = true;
            }
            if (cbA.IsChecked == true && cbB.IsChecked == false && cbC.IsChecked == false) cbTB.IsChecked = false;
            e.Handled = true;
        }

        private void cbTB_Click(object sender, RoutedEventArgs e)
        {
            // Re-applies the rule after the click, so cbTB cannot be turned on while cbA is the
            // only one of the three checked.
            if (cbA.IsChecked == true && cbB.IsChecked == false && cbC.IsChecked == false) cbTB.IsChecked = false;
            e.Handled = true;
        }

    }
}
