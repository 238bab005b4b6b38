/*
 * Splash window that takes its title from message row 21 of the current language. It then searches
 * the local Access database for a message of that language whose date range includes today, and
 * shows the first image file in that message's content folder. If no image is found, it closes
 * itself once loaded. Closing the window, by click or otherwise, runs Window_Closing, which opens
 * a new MainWindow.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PTChainCalc
{
    /// <summary>
    /// Shows the current commercial message that ManipulatingMessages has downloaded, then the main window.
    /// </summary>
    public partial class Commercials : Window
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the messages are read from
        /// the database as soon as the window object is created.
        /// </summary>
        DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        public Commercials()
        {
            InitializeComponent();

            // vMessages[0] throws if the current language has no message with id 21.
            vMessages.RowFilter = "id = 21";
            Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;

            string picture = getMessagePicture();
            if (picture == null)
            {
                // The close is deferred to Loaded, so the window goes through its normal closing
                // path after it is shown, and Window_Closing still opens the main window.
                Loaded += delegate { Close(); };
                return;
            }
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            // OnLoad reads the whole image at EndInit and releases the file, so the picture file
            // is not held open while it is displayed.
            bmp.CacheOption = BitmapCacheOption.OnLoad;
            bmp.UriSource = new Uri(picture);
            bmp.EndInit();
            imgMessage.Source = bmp;
        }

        /// <summary>
        /// The first picture of the first message of the current language whose dates hold today, or null.
        /// </summary>
        private string getMessagePicture()
        {
            int lngId = Properties.Settings.Default.lngId;
            DataTable table = new DataTable();
            OleDbConnection conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            OleDbDataAdapter da = new OleDbDataAdapter("select RecordId, startdate, enddate from Language_Message where LngId = ?", conn);
            da.SelectCommand.Parameters.AddWithValue("@LngId", lngId);
            da.Fill(table);
            foreach (DataRow row in table.Rows)
            {
                // Rows are tried in the order the query returns them, and the first current
                // message with an image folder and a matching file wins.
                if (!isCurrent(row["startdate"].ToString(), row["enddate"].ToString()))
                    continue;
                string folder = AppDomain.CurrentDomain.BaseDirectory + @"Content\Messages\" + lngId + @"\" + row["RecordId"] + @"\";
                if (!Directory.Exists(folder))
                    continue;
                // Directory.GetFiles gives no guaranteed order, so with several pictures any one
                // of them may be chosen; ToLower makes the extension check case-insensitive.
                foreach (string file in Directory.GetFiles(folder))
                {
                    string ext = Path.GetExtension(file).ToLower();
                    if (ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".gif" || ext == ".bmp")
                        return file;
                }
            }
            return null;
        }

        /// <summary>
        /// A missing or unparsable date leaves that side of the range open. A start of "" with an
        /// end of yesterday gives false, and both dates empty gives true. Only date parts are
        /// compared, so both bounds include their own day.
        /// </summary>
        private static bool isCurrent(string startDate, string endDate)
        {
            DateTime date;
            if (DateTime.TryParse(startDate, out date) && date.Date > DateTime.Today)
                return false;
            if (DateTime.TryParse(endDate, out date) && date.Date < DateTime.Today)
                return false;
            return true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handled stops the click from bubbling further once closing has begun.
            Close();
            e.Handled = true;
        }
    }
}
