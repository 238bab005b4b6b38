/*
 * Shows a window titled with message 21 and the application version, translates its contents and
 * closes when OK is clicked.
 */
using System.Data;
using System.Windows;
using PTChainCalc.Classes;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for RecDesignLimits.xaml
    /// </summary>
    public partial class RecDesignLimits : Window
    {

        /// <summary>
        /// The message texts for the current language. They are filtered by id before row 0 is
        /// read.
        /// </summary>
        DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        public RecDesignLimits()
        {
            this.InitializeComponent();

            vMessages.RowFilter = "id = 21";
            Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;

            LanguageManager.FillTranslations(wRecDesignLimits);
        }

        #region Protected Members ********************************************

        protected void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion // Protected Members

    }

}
