/*
 * Replaces the StockItems table of the local Access database with stock rows taken from a
 * spreadsheet downloaded over HTTP. A click on the update button downloads the workbook to the
 * temp folder and reads its Product, PCC and Qty rows with PCC A, C or P into an in-memory table
 * through the Jet Excel provider. It then backs up the database file, empties StockItems and
 * inserts each row, copying the backup back if an insert fails. All texts come from one shared
 * message view whose row filter is reset before each lookup, and after success the button is
 * rewired to close the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Net;

namespace PTChainCalc
{
    /// <summary>
    /// Logica di interazione per UpdateStockWindow.xaml
    /// </summary>
    public partial class UpdateStockWindow : Window
    {
        /// <summary>
        /// Connection to the application's own database; it is created in the constructor but only
        /// opened and closed inside updateStockInfo.
        /// </summary>
        private OleDbConnection conn;
        private OleDbDataAdapter da;
        private DataSet ds;
        private OleDbCommand comm;

        /// <summary>
        /// Holds whichever SQL statement is about to run; it is reused for the sheet query, the
        /// delete and every insert.
        /// </summary>
        private string str = "";

        /// <summary>
        /// Shared message table: every read of vMessages[0] returns the row picked by the RowFilter
        /// set just before it, and throws if no row has that id.
        /// </summary>
        private DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        public UpdateStockWindow()
        {
            InitializeComponent(); 
            vMessages.RowFilter = "id = 21";
            this.Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;
            vMessages.RowFilter = "id = 107";
            lblInfo.Text = vMessages[0]["txt"].ToString();

            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + System.AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");

            PTChainCalc.Classes.LanguageManager.FillTranslations(wUpdateStockInfo);
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The update runs synchronously on the UI thread, so the animated cursor shows until
            // updateStockInfo returns and the hand cursor is restored.
            btnUpdate.Cursor = Classes.CursorFactory.InitWorkingAniCursor();
            updateStockInfo();
            btnUpdate.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        private void updateStockInfo()
        {
            vMessages.RowFilter = "id = 108";
            lblInfo.Text = vMessages[0]["txt"].ToString();

            try
            {
                // Any download failure ends the update before the database is touched.
                downloadFile("http://www.stock-downloads.example/CalcDownload/Q_EDC Stock Chains.xls", System.IO.Path.GetTempPath() + "Q_EDC Stock Chains.xls");
            }
            catch (Exception n)
            {
                vMessages.RowFilter = "id = 109";
                MessageBox.Show(vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                btnUpdate.Cursor = Cursors.Hand;
                return;
            }

            if (!File.Exists(System.IO.Path.GetTempPath() + "\\Q_EDC Stock Chains.xls"))
            {
                vMessages.RowFilter = "id = 110";
                MessageBox.Show(vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                btnUpdate.Cursor = Cursors.Hand;
                return;
            }

            // HDR=YES takes the sheet's first row as column names, which the query below relies
            // on; IMEX=1 makes the provider read mixed-type columns as text.
            OleDbConnection cn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + System.IO.Path.GetTempPath() + "Q_EDC Stock Chains.xls;Extended Properties='Excel 8.0;HDR=YES;IMEX=1'");
            DataTable stockTable = new DataTable();

            try
            {
                // The "$" suffix addresses a worksheet by name; rows with any other PCC value are
                // not imported.
                str = "select Product, PCC, Qty from [Q_EDC Stock$] where PCC in ('A', 'C', 'P')";

                cn.Open();
                da = new OleDbDataAdapter(str, cn);

                ds = new DataSet();
                da.Fill(ds);
                stockTable = ds.Tables[0];
                cn.Close();
            }
            catch (Exception n)
            {
                cn.Close();
                vMessages.RowFilter = "id = 111";
                MessageBox.Show(vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                btnUpdate.Cursor = Cursors.Hand;
                return;
            }

            // Inserisco nel DB i dati dalla tabella in memoria

            bool success = true;

            // Opened before the try blocks so that the delete and all inserts share this one
            // connection.
            conn.Open();

            try
            {
                // The backup is taken before the delete, so a later restore brings back the table
                // as it was before this update; any earlier backup is overwritten.
                File.Copy(System.AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb", System.IO.Path.GetTempPath() + "PTChainsCalcForRestore.mdb", true);

                // Removes every existing row; no transaction is used, so the file copy is the only
                // way back.
                str = "delete from StockItems";
                comm = new OleDbCommand(str, conn);
                comm.ExecuteNonQuery();
            }
            catch (Exception n)
            {
                conn.Close();
                vMessages.RowFilter = "id = 111";
                MessageBox.Show(vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                btnUpdate.Cursor = Cursors.Hand;
                return;
            }

            try
            {
                for (int i = 0; i < stockTable.Rows.Count; i++)
                {
                    // OleDb binds "?" placeholders by position, so the parameters must be added in
                    // Product, PCC, Qty order; their names play no part.
                    str = "insert into StockItems (Product, PCC, Qty) values (?, ?, ?)";

                    comm = new OleDbCommand(str, conn);
                    comm.Parameters.AddWithValue("@Product", stockTable.Rows[i][0].ToString());
                    comm.Parameters.AddWithValue("@PCC", stockTable.Rows[i][1].ToString());
                    comm.Parameters.AddWithValue("@Qty", stockTable.Rows[i][2].ToString());
                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception n)
            {
                // The connection is closed before the backup is copied over the database file it
                // has open.
                success = false;

                vMessages.RowFilter = "id = 111";
                MessageBox.Show(vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                conn.Close();
                File.Copy(System.IO.Path.GetTempPath() + "PTChainsCalcForRestore.mdb", System.AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb", true);
                File.Delete(System.IO.Path.GetTempPath() + "PTChainsCalcForRestore.mdb");

                btnUpdate.Cursor = Cursors.Hand;
            }

            conn.Close();

            // The downloaded workbook is deleted whether or not the inserts succeeded.
            File.Delete(System.IO.Path.GetTempPath() + "\\Q_EDC Stock Chains.xls");

            btnUpdate.Cursor = Cursors.Hand;

            if (success)
            {
                vMessages.RowFilter = "id = 113";
                btnUpdate.Content = vMessages[0]["txt"].ToString();
                // From now on the same button closes the window instead of starting another
                // update.
                btnUpdate.Click -= new RoutedEventHandler(btnUpdate_Click);
                btnUpdate.Click += new RoutedEventHandler(closeForm);

                vMessages.RowFilter = "id = 112";
                lblInfo.Text = vMessages[0]["txt"].ToString();
            }
            else
            {
                // On failure the window returns to its starting text, so the user can click update
                // again.
                vMessages.RowFilter = "id = 107";
                lblInfo.Text = vMessages[0]["txt"].ToString();
            }
        }

        private void closeForm(object sender, RoutedEventArgs e)
        {
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Streams the response body into clientFile, creating it or overwriting any existing file;
        /// request or write errors propagate to the caller.
        /// </summary>
        private void downloadFile(string weburl, string clientFile)
        {
            HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(weburl);
            using (HttpWebResponse httpRes = (HttpWebResponse)httpReq.GetResponse())
            using (Stream resStream = httpRes.GetResponseStream())
            using (FileStream fs = new FileStream(clientFile, FileMode.Create, FileAccess.Write))
                resStream.CopyTo(fs);
            GC.Collect();
        }
    }
}
