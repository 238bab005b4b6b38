/*
 * Window that shows the help text of the current language from the Help table of the local Access
 * database. Its title is message row 21 plus the version setting.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    public partial class Help : Window
    {
        DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        public Help()
        {
            InitializeComponent();

            vMessages.RowFilter = "id = 21";
            Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;
            // The stored text marks line breaks as <br>, and these become newlines for the text
            // block.
            tbHelp.Text = getHelpText().Replace("<br>", "\n");
        }

        private string getHelpText()
        {
            OleDbConnection conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            OleDbDataAdapter da = new OleDbDataAdapter("select txt from Help where id = 1 and lng_id = ?", conn);
            da.SelectCommand.Parameters.AddWithValue("@lng_id", Properties.Settings.Default.lngId);
            DataSet ds = new DataSet();
            da.Fill(ds);
            // Rows[0] throws if the language has no Help row with id 1, so every language id in
            // use needs one.
            return ds.Tables[0].Rows[0]["txt"].ToString();
        }
    }
}
