/*
 * Downloads an update archive into a chosen folder, unpacks it there and writes the new version
 * number into that folder's database and a ver.ini file. All window texts and status messages come
 * from a local Access database, in the language stored in its Version table. The constructor reads
 * the language and version, loads the messages and translates the controls. Each button first ends
 * processes named PTChainCalc and then calls startUpdate, which runs downloadFile, extractZipFile
 * and changeToNewVersion in turn. Saving to a new folder first copies files named in a downloaded
 * list out of the program folder. The fields da, ds, comm, str and conn are reused by each step in
 * turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Data.OleDb;
using System.Net;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Controls;

namespace PTChainCalcUpdate
{
    /// <summary>
    /// Interaction logic for CalcUpdate.xaml
    /// </summary>
    public partial class CalcUpdate : Window
    {
        OleDbDataAdapter da;
        DataSet ds;
        /// <summary>
        /// Points at the database beside the executable; changeToNewVersion swaps it for the target
        /// folder's database and rebuilds this one in its finally block.
        /// </summary>
        OleDbConnection conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
        OleDbCommand comm;
        OleDbDataReader dr;
        string str = "";
        DataView vMessages;
        /// <summary>
        /// When true, extractZipFile stops before the next entry or the next chunk of the current
        /// one.
        /// </summary>
        bool mustStop;
        /// <summary>
        /// Language id that filters the Messages and Labels queries; it is 1 when Version has no
        /// rows.
        /// </summary>
        int lng;
        string ver;

        public CalcUpdate()
        {
            InitializeComponent();

            // Only the first row of Version is read.
            str = "select lng, verString from Version";
            conn.Open();
            comm = new OleDbCommand(str, conn);
            dr = comm.ExecuteReader();
            // Without rows, ver stays null, so the title becomes the message text followed by a
            // single space.
            if (dr.HasRows)
            {
                dr.Read();
                lng = (int)dr["lng"];
                ver = dr["verString"].ToString();
            }
            else lng = 1;
            dr.Close();
            conn.Close();

            // This must run after lng is set, because the Messages query filters by it.
            fillMessages();
            //fill title
            vMessages.RowFilter = "id = 21";
            this.Title = vMessages[0]["txt"] + " " + ver;

            lblProgress.Content = "";
            //fill translations
            FillTranslations(wCalcUpdate);
        }

        /// <summary>
        /// Loads every Messages row for the current language into vMessages; callers then pick
        /// single texts by setting RowFilter to an id.
        /// </summary>
        private void fillMessages()
        {
            str = "select * from Messages where lng_id = ?";
            da = new OleDbDataAdapter(str, conn);
            da.SelectCommand.Parameters.AddWithValue("@lng_id", lng);
            ds = new DataSet();
            // Fill opens the closed connection itself and closes it again afterwards.
            da.Fill(ds);
            DataTable table = new DataTable(); //Описание таблицы в памяти
            table = ds.Tables[0];
            vMessages = table.DefaultView;
        }

        /// <summary>
        /// Reports each stage in lblProgress; an exception from the download, extraction or version
        /// step skips the remaining steps and shows message 111 followed by the exception text.
        /// </summary>
        private void startUpdate(string srcDir)
        {
            try
            {
                vMessages.RowFilter = "id = 114";
                lblProgress.Content = vMessages[0]["txt"].ToString();

                // The archive is saved inside the target folder and extracted there, and it is
                // left in place afterwards.
                downloadFile("https://www.chaincalc-updates.example/CalcDownload/ChainCalcUpdate.zip", srcDir + "\\ChainCalcUpdate.zip");
                extractZipFile(srcDir, "ChainCalcUpdate.zip");

                vMessages.RowFilter = "id = 115";
                lblProgress.Content = vMessages[0]["txt"].ToString();
                changeToNewVersion(srcDir);
            }
            catch (Exception ex)
            {
                vMessages.RowFilter = "id = 111";
                lblProgress.Content = vMessages[0]["txt"].ToString() + ex.Message;
            }
        }

        /// <summary>
        /// Streams the response body straight into clientFile, replacing any existing file;
        /// GetResponse throws a WebException on an error status, and startUpdate then reports it.
        /// </summary>
        private void downloadFile(string weburl, string clientFile)
        {
            HttpWebRequest wrGETURL = (HttpWebRequest)WebRequest.Create(weburl);
            using (HttpWebResponse myWebResponse = (HttpWebResponse)wrGETURL.GetResponse())
            using (Stream objStream = myWebResponse.GetResponseStream())
            using (FileStream fs = new FileStream(clientFile, FileMode.Create, FileAccess.Write))
                objStream.CopyTo(fs);

            GC.Collect();
        }

        /// <summary>
        /// Reads the entries in sequence and resolves each entry's path through makeEntryPath
        /// before anything is written. Directory entries only create folders, while file entries
        /// get parent folders from makeDirs and are then copied in 2048-byte chunks. The method
        /// returns when GetNextEntry yields null.
        /// </summary>
        private void extractZipFile(string dir, string fName)
        {
            byte[] buffer = new byte[2048];
            using (ZipInputStream zIN = new ZipInputStream(new FileStream(makePath(dir, fName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                ZipEntry ent = null;
                while (!mustStop)
                {
                    ent = zIN.GetNextEntry();
                    if (ent == null)
                        return;

                    string entPath = makeEntryPath(dir, ent.Name);

                    if (ent.IsDirectory)
                    {
                        Directory.CreateDirectory(entPath);
                        continue;
                    }

                    int l = 0;
                    long totalLength = ent.Size;

                    makeDirs(dir, ent.Name);

                    using (FileStream fileOut = new FileStream(entPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        int siz = 0;
                        // Read returns data only for the current entry and returns 0 at that
                        // entry's end.
                        while (!mustStop && (siz = zIN.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            l += siz;

                            fileOut.Write(buffer, 0, siz);
                        }

                        fileOut.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Example: with dir "C:\U", the entry "a/b.txt" gives "C:\U\a\b.txt". The entry "../x.dll"
        /// resolves to "C:\x.dll", fails the prefix test and throws InvalidDataException, which
        /// startUpdate shows. The trailing backslash keeps "C:\U2\..." from passing as inside
        /// "C:\U".
        /// </summary>
        private string makeEntryPath(string dir, string entryName)
        {
            string root = System.IO.Path.GetFullPath(dir);
            if (!root.EndsWith("\\"))
                root += "\\";
            string target = System.IO.Path.GetFullPath(makePath(dir, entryName.Replace("/", "\\")));
            if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException(entryName);
            return target;
        }

        private string makePath(string path1, string path2)
        {
            string path = path1 + "\\" + path2;
            return path;
        }

        /// <summary>
        /// Walks the segments of subdirs that come before each backslash and creates each one
        /// directly under path if it is missing; the last segment, which is the file name, is never
        /// created.
        /// </summary>
        private void makeDirs(string path, string subdirs)
        {
            string wrk;
            subdirs = subdirs.Replace("/", "\\");
            while (subdirs.IndexOf("\\") >= 0)
            {
                wrk = makePath(path, subdirs.Substring(0, subdirs.IndexOf("\\")));
                if (!Directory.Exists(wrk))
                    Directory.CreateDirectory(wrk);
                subdirs = subdirs.Remove(0, subdirs.IndexOf("\\") + 1);
            }
        }

        /// <summary>
        /// Downloads a version file to the temp folder and takes its number. That number goes into
        /// the Version table of the database in location and into location\ver.ini. The finally
        /// block closes the target connection and points conn back at the program folder's
        /// database, so later queries read the local data again.
        /// </summary>
        private void changeToNewVersion(string location)
        {
            downloadFile("https://www.chaincalc-updates.example/CalcDownload/UpdVersionChains.txt", System.IO.Path.GetTempPath() + "UpdVersionChains.txt");
            int newVer = getNewVersion(System.IO.Path.GetTempPath() + "UpdVersionChains.txt");

            conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + location + "\\PTChainsCalc.mdb");
            conn.Open();
            // There is no WHERE clause, so every row of Version gets the new number.
            str = "update Version set ver = ?";
            try
            {
                comm = new OleDbCommand(str, conn);
                comm.Parameters.AddWithValue("@ver", newVer);
                comm.ExecuteNonQuery();
                //write ver.ini
                string verIni = location + "\\ver.ini";
                File.WriteAllText(verIni, newVer.ToString());

            }
            finally { conn.Close(); conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb"); }
        }

        /// <summary>
        /// Only the last line counts, trimmed: lines "41" and "42" give 42. An empty file, a
        /// trailing blank line or non-numeric text leaves a string that int.Parse rejects with a
        /// FormatException.
        /// </summary>
        private int getNewVersion(string fName)
        {
            int newVer = 0;
            //read from file
            FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader sr = new StreamReader(fs);
            string ver = "";
            while (!sr.EndOfStream)
            {
                ver = sr.ReadLine().Trim();
            }
            sr.Close(); fs.Close();
            newVer = int.Parse(ver);
            return newVer;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Cancelling the folder dialog does nothing. After a folder is chosen, the retained files
        /// are copied first and the archive is extracted over them, so archive files with the same
        /// names replace the copies.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.RootFolder = Environment.SpecialFolder.Desktop;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //close the running calculator
                foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName("PTChainCalc"))
                {
                    p.Kill();
                }
                //copy all other files into the new folder
                copyNonUpdateFiles(fbd.SelectedPath);
                //destination folder is selected
                startUpdate(fbd.SelectedPath);
            }

            e.Handled = true;
        }

        /// <summary>
        /// A line in angle brackets, such as "&lt;Data&gt;", names a folder, and only its top-level
        /// files are copied into the folder of the same name under newfolder. Any other line is a
        /// file path relative to the program folder and is copied when it exists. The first
        /// exception shows a message box and stops the remaining copies, but btnSave_Click still
        /// goes on to startUpdate.
        /// </summary>
        private void copyNonUpdateFiles(string newfolder)
        {
            try
            {
                downloadFile("https://www.chaincalc-updates.example/CalcDownload/NonUpdateFilesChains.txt", System.IO.Path.GetTempPath() + "NonUpdateFilesChains.txt");

                ArrayList nonUpdFiles = new ArrayList();
                nonUpdFiles = getNonUpdateFiles(System.IO.Path.GetTempPath() + "NonUpdateFilesChains.txt");

                for (int i = 0; i < nonUpdFiles.Count; i++)
                {
                    if (nonUpdFiles[i].ToString().IndexOf("<") >= 0)
                    {
                        string fld = nonUpdFiles[i].ToString();
                        fld = fld.Replace("<", "").Replace(">", "");
                        if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + fld))
                        {
                            Directory.CreateDirectory(newfolder + "\\" + fld);
                            string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + fld);
                            for (int k = 0; k < files.Length; k++)
                            {
                                // The substring starts at the last backslash, so the copied name
                                // keeps its leading separator.
                                File.Copy(files[k], newfolder + "\\" + fld + "\\" + files[k].Substring(files[k].LastIndexOf("\\"), files[k].Length - files[k].LastIndexOf("\\")));
                            }
                        }
                    }
                    else
                    {
                        if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + nonUpdFiles[i]))
                            File.Copy(AppDomain.CurrentDomain.BaseDirectory + nonUpdFiles[i], newfolder + "\\" + nonUpdFiles[i]);
                    }
                }
            }
            catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message); }

        }

        /// <summary>
        /// Returns one trimmed entry per line. A blank line becomes an empty string, which
        /// copyNonUpdateFiles skips because File.Exists is false for the bare program folder.
        /// </summary>
        private ArrayList getNonUpdateFiles(string fName)
        {
            ArrayList nonUpdFiles = new ArrayList();
            //read from file
            FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader sr = new StreamReader(fs);
            string s = "";
            while (!sr.EndOfStream)
            {
                s = sr.ReadLine().Trim();
                nonUpdFiles.Add(s);
            }
            sr.Close(); fs.Close();

            return nonUpdFiles;
        }

        /// <summary>
        /// Updates the program's own folder in place, so copyNonUpdateFiles is not called.
        /// </summary>
        private void btnOverwrite_Click(object sender, RoutedEventArgs e)
        {
            foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName("PTChainCalc"))
            {
                p.Kill();
            }
            startUpdate(AppDomain.CurrentDomain.BaseDirectory);
            e.Handled = true;
        }

        /// <summary>
        /// Loads every Labels row for the window's Name. Each named Label, TextBlock, RadioButton,
        /// CheckBox and Button in the logical tree takes its text from the first row that matches
        /// its controlid and lng. Controls without a matching row keep their XAML text.
        /// </summary>
        private void FillTranslations(Window window)
        {
            str = "select * from Labels where pgid = ?";
            da = new OleDbDataAdapter(str, conn);
            da.SelectCommand.Parameters.AddWithValue("@pgid", window.Name);
            ds = new DataSet();
            da.Fill(ds);
            DataTable table = new DataTable(); //Описание таблицы в памяти
            table = ds.Tables[0];
            DataView lstTexts = table.DefaultView;

            //fill Labels
            foreach (Label lbl in this.FindLogicalChildren<Label>(window))
            {
                lstTexts.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + lbl.Name + "' and lng_id = " + lng;
                if (lstTexts.Count > 0)
                {
                    lbl.Content = lstTexts[0]["txt"];
                }
            }
            //fill TestBlocks
            foreach (TextBlock tb in this.FindLogicalChildren<TextBlock>(window))
            {
                lstTexts.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + tb.Name + "' and lng_id = " + lng;
                if (lstTexts.Count > 0)
                {
                    tb.Text = lstTexts[0]["txt"].ToString();
                }
            }
            //fill radioBtns
            foreach (RadioButton rb in this.FindLogicalChildren<RadioButton>(window))
            {
                lstTexts.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + rb.Name + "' and lng_id = " + lng;
                if (lstTexts.Count > 0)
                {
                    rb.Content = lstTexts[0]["txt"];
                }
            }
            //fill Chkboxes
            foreach (CheckBox chk in this.FindLogicalChildren<CheckBox>(window))
            {
                lstTexts.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + chk.Name + "' and lng_id = " + lng;
                if (lstTexts.Count > 0)
                {
                    chk.Content = lstTexts[0]["txt"];
                }
            }
            //fill buttons
            foreach (Button b in this.FindLogicalChildren<Button>(window))
            {
                lstTexts.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + b.Name + "' and lng_id = " + lng;
                if (lstTexts.Count > 0)
                {
                    b.Content = lstTexts[0]["txt"];
                }
            }
        }

        /// <summary>
        /// Yields matches lazily and depth-first, with each parent before its descendants. It also
        /// searches inside matched elements, and children that are not DependencyObjects, such as
        /// plain string content, are skipped.
        /// </summary>
        IEnumerable<T> FindLogicalChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                foreach (object rawChild in LogicalTreeHelper.GetChildren(depObj))
                {
                    if (rawChild is DependencyObject)
                    {
                        DependencyObject child = (DependencyObject)rawChild;
                        if (child is T)
                        {
                            yield return (T)child;
                        }

                        foreach (T childOfChild in FindLogicalChildren<T>(child))
                        {
                            yield return childOfChild;
                        }
                    }
                }
            }
        }
    }
}
