/*
 * Lets the user pick a language from the Language table and stores the choice both in the
 * application settings and in the lng column of the database's Version table.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.OleDb;
using System.Data;
using PTChainCalc.Utilities;
using PTChainCalc.Calculation;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for ChangeLanguage.xaml
    /// </summary>
    public partial class ChangeLanguage : Window
    {
        public ChangeLanguage()
        {
            InitializeComponent();
            FillLanguages();
            Classes.LanguageManager.FillTranslations(wChangeLanguage);
            // Runs after FillTranslations, so the title takes the button's text as that call
            // leaves it.
            Title = btnCLang.Content.ToString();
        }

        private void FillLanguages()
        {
            DataView dataView = Calculation.Calculation.getViewForCalculation("select id, name from [Language] order by id");
            cmbLang.ItemsSource = dataView;
            // Preselects the entry matching the language id currently saved in settings.
            cmbLang.SelectedValue = Properties.Settings.Default.lngId;
        }
        protected void btnCLang_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.lngId = Int32.Parse(cmbLang.SelectedValue.ToString());
            Properties.Settings.Default.Save();
            OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            con.Open();
            // There is no WHERE clause, so every row of Version gets the new id.
            string strSql = "update Version set lng = ?";
            OleDbCommand cmd = new OleDbCommand(strSql, con);
            cmd.Parameters.AddWithValue("?", Properties.Settings.Default.lngId);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception) { }
            con.Close();
            this.Close();
        }

    }
}
