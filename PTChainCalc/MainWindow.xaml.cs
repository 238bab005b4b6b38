/*
 * The main menu window of the chain calculator. It titles itself from the saved language id and
 * version string, fills its translations, and five seconds after opening runs an automatic update
 * check against two text files on a server. Its labels open the calculation windows and the help,
 * ratings, stock, settings, units and language dialogs. Every entry except the language dialog
 * clears CheckForUpdate.CheckForUpdateNeeded, so a timed check that has not fired yet is skipped
 * once the user acts. The update path compares a server number with the number in ver.ini,
 * rewrites the title, and starts a separate updater executable when the server number is higher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using Path = System.IO.Path;
using System.Net;
using System.Diagnostics;
using PTChainCalc.Classes;
using PTChainCalc.Utilities;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set to false by the single and multiple solution handlers just before the menu closes
        /// itself; the shown code only writes it.
        /// </summary>
        private bool showCalcContainer = true;

        public MainWindow()
        {
            InitializeComponent();

            // The title is only rebuilt when a version string is stored, so with an empty setting
            // the window keeps the title it already has.
            if (!string.IsNullOrEmpty(PTChainCalc.Properties.Settings.Default.version))
            {
                string sTitle = "";

                // Language ids map as 1 English, 3 Czech, 6 Polish, 10 French and 11 Spanish, and
                // any other id falls back to English. The same mapping is repeated in
                // lblLng_MouseUp, startUpdate and checkUpdate, so a new language needs a case in
                // each switch.
                switch (PTChainCalc.Properties.Settings.Default.lngId)
                {

                    case 1:

                        sTitle = "CALNORA Power Transmission Chain Calculations";
                        lblLang.Content = "English";
                        break;

                    case 3:

                        sTitle = "Výpočty CALNORA řetězů pro přenos výkonu";
                        lblLang.Content = "Česky";
                        break;

                    case 6:

                        sTitle = "Kalkulator łańcuchów napędowych CALNORA";
                        lblLang.Content = "Polski";
                        break;

                    case 10:

                        sTitle = "Calculs de chaines de transmission de puissance CALNORA";
                        lblLang.Content = "Français"; ;
                        break;

                    case 11:

                        sTitle = "Cálculos de Transmisión de Potencia de Cadenas CALNORA";
                        lblLang.Content = "Español"; ;
                        break;

                    default:
                        sTitle = "CALNORA Power Transmission Chain Calculations";
                        lblLang.Content = "English";
                        break;


                }
                // A single space joins the localized title and the stored version string.
                Title = sTitle + " " + PTChainCalc.Properties.Settings.Default.version;
            }

            ManipulatingMessages m = new ManipulatingMessages(false);
            // Runs after lblLang has been set, with the language id that is currently saved.
            LanguageManager.FillTranslations(wMainWindow);

            // The automatic update check runs once, a few seconds after the menu opens.
            DispatcherTimer updateTimer = new DispatcherTimer();
            // The delay lets the menu finish opening first. A click on any menu entry within these
            // five seconds clears CheckForUpdateNeeded, and startUpdate then returns without
            // contacting the server.
            updateTimer.Interval = TimeSpan.FromSeconds(5);
            updateTimer.Tick += updateTimer_Tick;
            updateTimer.Start();
        }

        /// <summary>
        /// Stopping the timer before the check makes the automatic check run at most once per
        /// window.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            startUpdate();
        }


        /// <summary>
        /// Any key pressed while Alt is the only modifier, or a key whose SystemKey is Space, is
        /// marked handled and never reaches the base handling. All other keys pass through
        /// unchanged.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Disable hold SPACE + ALT and push single ALT
            if (Keyboard.Modifiers == ModifierKeys.Alt || e.SystemKey == Key.Space)
            {
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }


        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The animated working cursor stays on the label while the modal dialog is open and is
            // reset to Hand once ShowDialog returns.
            btnHelp.Cursor = CursorFactory.InitWorkingAniCursor();
            CheckForUpdate.CheckForUpdateNeeded = false;
            Help Help = new Help();
            Help.ShowDialog();
            btnHelp.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        private void lblPowerRatings_MouseUp(object sender, RoutedEventArgs e)
        {
            // PowerRatings is opened with Show, which does not block, so the cursor goes back to
            // Hand at once and the menu stays usable beside the new window.
            lblPowerRatings.Cursor = CursorFactory.InitWorkingAniCursor();
            CheckForUpdate.CheckForUpdateNeeded = false;
            PowerRatings PowerRatings = new PowerRatings();
            PowerRatings.Show();
            lblPowerRatings.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        /// <summary>
        /// Shared hover handler. The sender is cast to Label, so attaching it to any other element
        /// type throws InvalidCastException.
        /// </summary>
        private void Mouse_Hover(object sender, MouseEventArgs e)
        {
            Label lbl = (Label)sender;
            lbl.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            e.Handled = true;
        }
        private void Mouse_Leave(object sender, MouseEventArgs e)
        {
            Label lbl = (Label)sender;
            // Restores the blue (0, 102, 204) used for the menu links.
            lbl.Foreground = new SolidColorBrush(Color.FromRgb(0, 102, 204));
            e.Handled = true;
        }



        private void lblMulti_MouseUp(object sender, MouseEventArgs e)
        {
            lblMulti.Cursor = CursorFactory.InitWorkingAniCursor();
            MultiMouseUp();

            lblMulti.Cursor = Cursors.Hand;
            e.Handled = true;
        }
        /// <summary>
        /// With WPF's default shutdown mode, the new window has to be shown before Close; otherwise
        /// closing the last open window would end the application.
        /// </summary>
        private void MultiMouseUp()
        {
            showCalcContainer = false;
            CheckForUpdate.CheckForUpdateNeeded = false;
            MultipleSolutions ms = new MultipleSolutions();
            ms.Show();
            Close();

        }

        private void lblSingle_MouseUp(object sender, MouseEventArgs e)
        {
            lblSingle.Cursor = CursorFactory.InitWorkingAniCursor();
            // Same replacement pattern as MultiMouseUp: the menu is closed once the single
            // solution window is open.
            showCalcContainer = false;
            CheckForUpdate.CheckForUpdateNeeded = false;
            SingleSolution ss = new SingleSolution();
            ss.Show();
            Close();
            lblSingle.Cursor = Cursors.Hand;
            e.Handled = true;
        }


        private void lblUpdateStock_MouseUp(object sender, MouseEventArgs e)
        {
            lblUpdateStock.Cursor = CursorFactory.InitWorkingAniCursor();
            CheckForUpdate.CheckForUpdateNeeded = false;
            UpdateStockWindow w = new UpdateStockWindow();
            w.ShowDialog();
            lblUpdateStock.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        private void lblUpdate_MouseUp(object sender, MouseEventArgs e)
        {
            // Clearing the flag first keeps a pending timed check from running a second check
            // after this manual one.
            CheckForUpdate.CheckForUpdateNeeded = false;
            lblUpdate.Cursor = CursorFactory.InitWorkingAniCursor();
            checkUpdate();
            lblUpdate.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        private void lblAddSett_MouseUp(object sender, MouseEventArgs e)
        {
            lblAddSett.Cursor = CursorFactory.InitWorkingAniCursor();
            CheckForUpdate.CheckForUpdateNeeded = false;
            AdditionalSettings s = new AdditionalSettings();
            // The units group is hidden because units are chosen through the separate SelectUnits
            // entry.
            s.gbUnits.Visibility = Visibility.Hidden;
            s.ShowDialog();
            lblAddSett.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        private void lblUnits_MouseUp(object sender, MouseEventArgs e)
        {
            lblUnits.Cursor = CursorFactory.InitWorkingAniCursor();
            CheckForUpdate.CheckForUpdateNeeded = false;
            SelectUnits u = new SelectUnits();
            u.ShowDialog();
            lblUnits.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        private void lblLng_MouseUp(object sender, MouseEventArgs e)
        {
            lblLng.Cursor = CursorFactory.InitWorkingAniCursor();

            // The id is compared before and after the modal dialog, so translations are only
            // refilled when the language actually changed. The title, language label and messages
            // below are rebuilt either way.
            int currentLanguage = PTChainCalc.Properties.Settings.Default.lngId;

            ChangeLanguage lngChange = new ChangeLanguage();
            lngChange.ShowDialog();
            lblLng.Cursor = Cursors.Hand;

            int newLanguage = PTChainCalc.Properties.Settings.Default.lngId;

            if (currentLanguage != newLanguage) {
                LanguageManager.FillTranslations(wMainWindow);
            }

            string sTitle = "";
            switch (PTChainCalc.Properties.Settings.Default.lngId)
            {

                case 1:

                    sTitle = "CALNORA Power Transmission Chain Calculations";
                    lblLang.Content = "English";
                    break;

                case 3:

                    sTitle = "Výpočty CALNORA řetězů pro přenos výkonu";
                    lblLang.Content = "Česky";
                    break;

                case 6:

                    sTitle = "Kalkulator łańcuchów napędowych CALNORA";
                    lblLang.Content = "Polski";
                    break;

                case 10:

                    sTitle = "Calculs de chaines de transmission de puissance CALNORA";
                    lblLang.Content = "Français"; ;
                    break;

                case 11:

                    sTitle = "Cálculos de Transmisión de Potencia de Cadenas CALNORA";
                    lblLang.Content = "Español"; ;
                    break;

                default:
                    sTitle = "CALNORA Power Transmission Chain Calculations";
                    lblLang.Content = "English";
                    break;


            }
            // Uses the current version setting, which may have been replaced by an earlier update
            // check.
            Title = sTitle + " " + PTChainCalc.Properties.Settings.Default.version;

            // Reloads the shared message table of Drawings for the language now selected.
            Drawings.vMessages = Utilities.Utilities.getMessages(PTChainCalc.Properties.Settings.Default.lngId);

            ManipulatingMessages m = new ManipulatingMessages(false);

            e.Handled = true;
        }

        #region Update
        /// <summary>
        /// Automatic variant of the check. It does nothing once CheckForUpdateNeeded is false, and
        /// unlike checkUpdate it shows no message when the installed number is up to date; only
        /// failures are reported.
        /// </summary>
        private void startUpdate()
        {


            if (!CheckForUpdate.CheckForUpdateNeeded)
                return; // user not want to update
            try
            {
                //Download server file
                downloadFile("http://updates.example/CalcDownload/UpdVersionChains.txt", Path.GetTempPath() + "UpdVersionChains.txt");

                //get new version
                int newver = getNewVersion(Path.GetTempPath() + "UpdVersionChains.txt");

                // Reading ver.ini can throw, for example when the file is missing. That exception
                // lands in the catch below like a download failure.
                int oldver = getOldVersion();

                downloadFile("http://updates.example/CalcDownload/UpdVersionStringChains.txt", Path.GetTempPath() + "UpdVersionStringChains.txt");
                //get new version
                string newverString = getNewVersionString(Path.GetTempPath() + "UpdVersionStringChains.txt");

                // Example: ver.ini holds 105 and the server file ends with 105, so the server's
                // version string is saved and shown in the title. If the server number were 106,
                // the setting would be left as it is and the updater started instead.
                if (oldver >= newver)
                {
                    PTChainCalc.Properties.Settings.Default.version = newverString;
                    PTChainCalc.Properties.Settings.Default.Save();
                }

                // Only the title is rebuilt here; ids 10 and 11 also reset the language label.
                switch (PTChainCalc.Properties.Settings.Default.lngId)
                {

                    case 1:
                        Title = "CALNORA Power Transmission Chain Calculations " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                    case 3:
                        Title = "Výpočty CALNORA řetězů pro přenos výkonu " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                    case 6:
                        Title = "Kalkulator łańcuchów napędowych CALNORA " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                    case 10:
                        Title = "Calculs de chaines de transmission de puissance CALNORA " + PTChainCalc.Properties.Settings.Default.version;
                        lblLang.Content = "Français"; 
                        break;

                    case 11:
                        Title = "Cálculos de Transmisión de Potencia de Cadenas CALNORA " + PTChainCalc.Properties.Settings.Default.version;
                        lblLang.Content = "Español"; 
                        break;

                    default:
                        Title = "CALNORA Power Transmission Chain Calculations " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                }
                if (oldver < newver) // does new version exist?
                {
                    // Only the number file is deleted; the string file stays in the temp folder
                    // and is overwritten by the next download, since downloadFile uses
                    // FileMode.Create.
                    File.Delete(Path.GetTempPath() + "UpdVersionChains.txt");
                    //run update


                    Process process = new Process();
                    // The updater is expected in the application's base directory. It is started
                    // through the shell with no arguments, and this window stays open.
                    process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "PTChainCalcUpdate.exe";

                    process.StartInfo.Arguments = "";
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.RedirectStandardOutput = false;
                    process.Start();
                }
            }
            catch (Exception ex)
            {
                // File.Delete does not throw when the file does not exist, so this works even when
                // the failure happened before the download finished.
                File.Delete(Path.GetTempPath() + "UpdVersionChains.txt");

                string sLabel = "";
                switch (PTChainCalc.Properties.Settings.Default.lngId)
                {

                    case 1:
                        sLabel = "Update failed.";
                        break;

                    case 3:
                        sLabel = "Aktualizace selhala.";
                        break;

                    case 10:
                        sLabel = "Échec de la mise à jour.";
                        break;

                    case 11:
                        sLabel = "Error de actualización";
                        break;

                    default:
                        sLabel = "Update failed.";
                        break;


                }
                // The exception message is appended to the localized prefix and shown with the
                // window title as caption.
                MessageBox.Show(sLabel +  " " + ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Manual variant started from the update label. It runs whatever the value of
        /// CheckForUpdateNeeded is and, unlike startUpdate, tells the user when no newer version
        /// exists.
        /// </summary>
        private void checkUpdate()
        {

            try
            {
                //Download server file
                downloadFile("http://updates.example/CalcDownload/UpdVersionChains.txt", Path.GetTempPath() + "UpdVersionChains.txt");

                //get new version
                int newver = getNewVersion(Path.GetTempPath() + "UpdVersionChains.txt");

                int oldver = getOldVersion();

                downloadFile("http://updates.example/CalcDownload/UpdVersionStringChains.txt", Path.GetTempPath() + "UpdVersionStringChains.txt");
                //get new version
                string newverString = getNewVersionString(Path.GetTempPath() + "UpdVersionStringChains.txt");

                // Same rule as in startUpdate: the server's version string is only stored when the
                // installed number is not lower than the server number.
                if (oldver >= newver)
                {
                    PTChainCalc.Properties.Settings.Default.version = newverString;
                    PTChainCalc.Properties.Settings.Default.Save();
                }

                switch (PTChainCalc.Properties.Settings.Default.lngId)
                {

                    case 1:
                        Title = "CALNORA Power Transmission Chain Calculations " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                    case 3:
                        Title = "Výpočty CALNORA řetězů pro přenos výkonu " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                    case 6:
                        Title = "Kalkulator łańcuchów napędowych CALNORA " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                    case 10:
                        Title = "Calculs de chaines de transmission de puissance CALNORA " + PTChainCalc.Properties.Settings.Default.version;
                        lblLang.Content = "Français"; 
                        break;

                    case 11:
                        Title = "Cálculos de Transmisión de Potencia de Cadenas CALNORA " + PTChainCalc.Properties.Settings.Default.version;
                        lblLang.Content = "Español"; 
                        break;

                    default:
                        Title = "CALNORA Power Transmission Chain Calculations " + PTChainCalc.Properties.Settings.Default.version;
                        break;

                }
                if (oldver < newver) // does new version exist?
                {

                    // Only the downloaded number file is removed before the updater is launched.
                    File.Delete(Path.GetTempPath() + "UpdVersionChains.txt");
  
                    Process process = new Process();
                    process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "PTChainCalcUpdate.exe";
                    process.StartInfo.Arguments = "";
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.RedirectStandardOutput = false;
                    process.Start();
                }
                else
                {
                    string sLabel = "";
                    switch (PTChainCalc.Properties.Settings.Default.lngId)
                    {

                        case 1:
                            sLabel = "There are no available Updates on the Server.";
                            break;

                        case 3:
                            sLabel = "Na serveru není dostupná žádná aktualizace.";
                            break;

                        case 6:
                            sLabel = "Brak dostępnych aktualizacji na serwerze.";
                            break;

                        case 10:
                            sLabel = "Il n'y a pas de mise à jour disponible sur le serveur.";
                            break;

                        case 11:
                            sLabel = "El Servidor no dispone de nuevas Actualizaciones.";
                            break;

                        default:
                            sLabel = "There are no available Updates on the Server.";
                            break;


                    }
                    // Reached when the server number is not greater than the installed one,
                    // including when both are equal.
                    MessageBox.Show(sLabel, Title, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // Catches failures from both downloads, from parsing either number, and from
                // reading ver.ini.
                File.Delete(Path.GetTempPath() + "UpdVersionChains.txt");

                string sLabel = "";
                switch (PTChainCalc.Properties.Settings.Default.lngId)
                {

                    case 1:
                        sLabel = "Update failed.";
                        break;

                    case 3:
                        sLabel = "Aktualizace selhala.";
                        break;

                    case 6:
                        sLabel = "Aktualizacja nie powiodła się.";
                        break;

                    case 10:
                        sLabel = "Échec de la mise à jour.";
                        break;

                    case 11:
                        sLabel = "Error de actualización";
                        break;

                    default:
                        sLabel = "Update failed.";
                        break;


                }
                MessageBox.Show(sLabel + " " + ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        #endregion Update

        #region downloader, readfile

        /// <summary>
        /// Runs synchronously on the UI thread, so the window is unresponsive until the response
        /// has been copied. GetResponse throws WebException on a failed request or an error status,
        /// and FileMode.Create replaces any earlier copy of the file.
        /// </summary>
        private void downloadFile(string weburl, string clientFile)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(weburl);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            using (FileStream fileStream = new System.IO.FileStream(clientFile, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                responseStream.CopyTo(fileStream);
            // Forces a garbage collection after the response and file streams have been disposed.
            GC.Collect();
        }

        /// <summary>
        /// Reads every line and keeps only the last one, trimmed. Example: a file with lines "12"
        /// and "105" gives 105. A final line that is blank, or an empty file, leaves an empty
        /// string and int.Parse throws FormatException, which the calling update method catches.
        /// </summary>
        private int getNewVersion(string fName)
        {
            int retVal = 0;
            System.IO.FileStream myFile = new FileStream(fName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            System.IO.StreamReader mySR = new System.IO.StreamReader(myFile);

            string ver = "";
            while (!mySR.EndOfStream)
            {
                ver = mySR.ReadLine().Trim();
            }
            mySR.Close();
            myFile.Close();
            retVal = int.Parse(ver);
            return retVal;
        }
        /// <summary>
        /// Same last-line rule as getNewVersion, but the text is returned without parsing, so an
        /// empty file gives an empty string rather than an exception.
        /// </summary>
        private string getNewVersionString(string fName)
        {
            string retVal = "";
            System.IO.FileStream myFile = new FileStream(fName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            System.IO.StreamReader mySR = new System.IO.StreamReader(myFile);

            string ver = "";
            while (!mySR.EndOfStream)
            {
                ver = mySR.ReadLine().Trim();
            }
            mySR.Close();
            myFile.Close();
            retVal = ver;
            return retVal;
        }
        private int getOldVersion()
        {
            // Fallback used when ver.ini does not parse as an integer; the updater then only
            // starts when the server number is above 1000000.
            int iVersion = 1000000;
            string curFile = AppDomain.CurrentDomain.BaseDirectory + "ver.ini";
            // A missing ver.ini throws here, outside the try, so the exception reaches the
            // caller's catch and is reported as a failed update.
            StreamReader sr = new StreamReader(curFile);
            string line = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            try
            {
                // Int32.Parse accepts leading and trailing whitespace, so a line break after the
                // number in ver.ini still parses.
                iVersion = Int32.Parse(line);
            }

            catch (Exception)
            {

            }
            return iVersion;
        }
        #endregion
    }
}
