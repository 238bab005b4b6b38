/*
 * Synchronizes the locally stored messages for the configured language with a web service, on a
 * background thread. StartUpdate fetches the server version. When that version is newer than the
 * App_Version row in the local Jet (.mdb) database, or an update is forced, it compares the local
 * record IDs with the server's ID list. IDs that exist only on the server are posted back to get
 * their metadata, and each record's zip is downloaded under Content\Messages\{language}\{record}
 * and extracted there. SaveData then writes the version, the inserts and the deletions in one
 * transaction. The database methods share the conn, comm, str and dr fields, and getJsonPost reads
 * the listForServer field, so CompareIds must fill it first.
 */
using System;
using System.Net;
using System.Data;
using System.IO;
using System.Data.OleDb;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

namespace PTChainCalc.Classes
{
    class ManipulatingMessages
    {
        #region Variables
        /// <summary>
        /// Each database method replaces these shared fields with its own connection and command,
        /// so the methods are called one after another from StartUpdate and never overlap.
        /// </summary>
        OleDbConnection conn;
        OleDbCommand comm;
        string str;
        OleDbDataAdapter da;
        DataSet ds;
        OleDbDataReader dr;

        ArrayList serverList = new ArrayList();
        ArrayList localIDs = new ArrayList();
        ArrayList serverIDs = new ArrayList();
        /// <summary>
        /// CompareIds fills these two lists: listForServer gets IDs found only on the server, and
        /// listForDelete gets IDs found only locally. They start empty when the instance is built,
        /// and StartUpdate runs once per instance.
        /// </summary>
        ArrayList listForServer = new ArrayList();
        ArrayList listForDelete = new ArrayList();
        bool dataInserted;
        /// <summary>
        /// Set when StartUpdate begins, and cleared when the version fetch, the message download or
        /// the thread itself fails.
        /// </summary>
        bool updateStarted;
        /// <summary>
        /// When true, the sync runs even if the server version is not newer than the local one.
        /// </summary>
        bool forceUpdate;
        #endregion

        /// <summary>
        /// Starts the sync at once on a background thread, so the constructor returns immediately
        /// and the thread does not keep the process alive. Any exception that escapes StartUpdate
        /// is swallowed here after updateStarted is cleared.
        /// </summary>
        public ManipulatingMessages(bool force)
        {
            forceUpdate = force;
            Thread thread = new Thread(() =>
            {
                try { StartUpdate(); }
                catch (Exception) { updateStarted = false; }
            });
            thread.IsBackground = true;
            thread.Start();

        }


        /// <summary>
        /// Each failure in the version fetch, the POST or the downloads disposes the WebClient and
        /// returns before SaveData, so the database is left unchanged.
        /// </summary>
        private void StartUpdate()
        {
            updateStarted = true;
            int appVersion = 0;
            WebClient wc = new WebClient();
            string resultFromWebService = "";

            //getting app version from web service
            JObject joVersion = null;
            try
            {
                resultFromWebService = wc.DownloadString(PTChainCalc.Properties.Settings.Default.ServiceUrl + "GetAppVersion?appId=6&lngId=" + PTChainCalc.Properties.Settings.Default.lngId);
                joVersion = JObject.Parse(resultFromWebService);
                if ((joVersion != null))
                {
                    // A missing or non-integer VersionNumber makes this cast throw, which ends in
                    // the catch below.
                    appVersion = (int)joVersion["VersionNumber"];
                }
                else
                {
                    updateStarted = false;
                    wc.Dispose();
                    return;
                }
            }
            catch (Exception)
            {
                updateStarted = false;
                wc.Dispose();
                return;
            }

            // Example: server 5 and local 4 run the update; server 4 and local 4 run it only when
            // forced.
            if (CheckVersion(appVersion, PTChainCalc.Properties.Settings.Default.lngId) || forceUpdate)
            {
                localIDs = GetLocal_Ids();
                serverIDs = GetAppLngMessageIdList();

                // An empty server list means this language has no messages. Every Language_Message
                // row is deleted (the query has no filter), and the Content folder is removed only
                // if that delete committed.
                if (serverIDs.Count == 0)
                {
                    if (DeleteAllData())
                    {
                        DeleteAllFiles();
                    }
                }
                else
                {
                    // Both lists hold strings, so local "12" matches server "12".
                    CompareIds(localIDs, serverIDs, listForServer, listForDelete);

                    ArrayList listForDownload = new ArrayList();
                    WebServiceData wsData = new WebServiceData();
                    // Only IDs missing locally are requested, and existing records are not fetched
                    // again. When nothing is new, listForDownload stays empty and SaveData only
                    // records the version and the deletions.
                    if (listForServer.Count > 0)
                    {
                        try
                        {
                            joVersion = getJsonPost();

                            if ((joVersion != null))
                            {
                                // If messagesList is missing, the cast gives null and reading
                                // Count throws, which ends in the outer catch.
                                JArray jArrayInput = (JArray)joVersion["messagesList"];

                                for (int j = 0; j < jArrayInput.Count; j++)
                                {
                                    #region Fill WebServiceData
                                    wsData = new WebServiceData();
                                    wsData.ApplicationID = (int)jArrayInput[j]["ApplicationID"];
                                    wsData.LngID = (int)jArrayInput[j]["LngID"];
                                    wsData.MessageID = (int)jArrayInput[j]["MessageID"];
                                    wsData.RecordID = (int)jArrayInput[j]["ID"];
                                    // When the token renders as empty, StartDate stays null;
                                    // SaveData later turns null or the text "null" into an empty
                                    // string. A missing key throws here and aborts through the
                                    // outer catch.
                                    if (!String.IsNullOrEmpty(jArrayInput[j]["StartDate"].ToString()))
                                    {
                                        wsData.StartDate = jArrayInput[j]["StartDate"].ToString();
                                    }
                                    if (!String.IsNullOrEmpty(jArrayInput[j]["ExpirationDate"].ToString()))
                                    {
                                        wsData.ExpirationDate = jArrayInput[j]["ExpirationDate"].ToString();
                                    }
                                    wsData.Path = jArrayInput[j]["Path"].ToString();
                                    wsData.Description = jArrayInput[j]["Description"].ToString();
                                    wsData.Link = jArrayInput[j]["Link"].ToString();

                                    listForDownload.Add(wsData);
                                    #endregion
                                }

                                try
                                {
                                    // Every record is downloaded and unzipped before anything is
                                    // saved. If one fails, the files of earlier records stay on
                                    // disk but the database is not touched.
                                    DownloadMessages(listForDownload);
                                }
                                catch (Exception)
                                {
                                    updateStarted = false;
                                    wc.Dispose();
                                    return;
                                }
                            }
                            else
                            {
                                updateStarted = false;
                                wc.Dispose();
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            updateStarted = false;
                            wc.Dispose();
                            return;
                        }
                    }

                    // Runs even when nothing was downloaded, so deletions and the new version are
                    // still saved.
                    dataInserted = SaveData(appVersion, listForDownload, listForDelete);

                    // Other languages' folders are removed only after the save has committed.
                    if (dataInserted)
                    {
                        DeleteFiles();
                    }
                }

                // For version 0, CheckVersion passes only if the stored version is negative, so
                // this is normally reached on a forced run. In that case all message rows and
                // content are wiped after SaveData has finished.
                if (appVersion == 0)
                {
                    if (DeleteAllData())
                    {
                        DeleteAllFiles();
                    }
                }
                
                wc.Dispose();
            }
            return;
        }

        /// <summary>
        /// Compares the web service version with the local DB version; returns true if the server version is newer
        /// </summary>
        private bool CheckVersion(int version, int lngid)
        {
            bool hasUpdate = false;
            int currentVersion = 0;
            
            //get version from local DB
            conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            conn.Open();
            try
            {
                str = "select version from App_Version where lngid = " + lngid.ToString();
                comm = new OleDbCommand(str, conn);
                using (dr = comm.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        // If several rows match, the last one read wins. With no row,
                        // currentVersion stays 0, so any positive server version counts as newer.
                        while (dr.Read())
                        {
                            currentVersion = (int)dr["version"];
                        }
                    }
                }
            }
            finally { conn.Close(); }

            // The comparison is strict, so equal versions return false.
            if (version > currentVersion)
            {
                conn.Close();
                return true;
            }
            else
            {
                conn.Close();
                return hasUpdate;
            }
        }

        /// <summary>
        /// reads all record ids from local DB
        /// </summary>
        private ArrayList GetLocal_Ids()
        {
            // The query has no lngid filter, so it reads the record IDs of every language. IDs of
            // other languages that are missing from this language's server list therefore land in
            // listForDelete.
            conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            conn.Open();
            ArrayList local_ids = new ArrayList();
            str = "select recordid from Language_Message";
            comm = new OleDbCommand(str, conn);
            dr = comm.ExecuteReader();
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    local_ids.Add(dr["recordid"].ToString());
                }
            }
            dr.Close();
            conn.Close();
            return local_ids;
        }

        /// <summary>
        /// Downloads from web servics all records id for lng ,for delete and add/update
        /// </summary>
        private ArrayList GetAppLngMessageIdList()
        {
            // If the download fails, the result stays empty and JObject.Parse below throws.
            // StartUpdate does not catch that exception, so it reaches the thread's handler in the
            // constructor.
            WebClient wc = new WebClient();
            ArrayList listIds = new ArrayList();
            string resultFromWebService = "";
            try
            {
                resultFromWebService = wc.DownloadString(PTChainCalc.Properties.Settings.Default.ServiceUrl + "GetAppLngMessageIdList?appId=6&lngId=" + PTChainCalc.Properties.Settings.Default.lngId);
            }
            catch (Exception)
            {
            }
            JObject idList = JObject.Parse(resultFromWebService);
            // The array's indented text is stripped of brackets, split on commas and trimmed.
            // Example: [3, 7] renders with line breaks, and splitting and trimming yield "3" and
            // "7".
            string tmpList = idList["listALM_Ids"].ToString().Replace("[", "").Replace("]", "");
            string[] myStr = tmpList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < myStr.Length; i++)
            {
                listIds.Add(myStr[i].Trim());
            }
            return listIds;
        }

        /// <summary>
        /// Deletes every Language_Message row in one transaction. After a rollback it returns
        /// false, so callers keep the content files.
        /// </summary>
        private bool DeleteAllData()
        {
            conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            conn.Open();
            str = @"
                    delete from Language_Message";
            OleDbTransaction tran = null;
            try
            {
                tran = conn.BeginTransaction();
                comm = new OleDbCommand(str, conn);
                comm.Transaction = tran;
                comm.ExecuteNonQuery();
                tran.Commit();
            }
            catch (Exception)
            {
                tran.Rollback();
                conn.Close();
                return false;
            }

            conn.Close();
            return true;
        }

        private void DeleteAllFiles()
        {
            // Removes the whole Content tree, including the archives and extracted files of all
            // languages.
            string dir = AppDomain.CurrentDomain.BaseDirectory + "Content";
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// compare local ids with server ids, to give server list for send for update/add and list for delete
        /// </summary>
        private void CompareIds(ArrayList localIds, ArrayList serverIds, ArrayList listForServer, ArrayList listForDelete)
        {
            // ArrayList.Contains uses Equals, so matches are exact string comparisons. Results are
            // appended to the passed lists, not reset.
            for (int i = 0; i < localIds.Count; i++)
            {
                if (!serverIds.Contains(localIds[i]))
                {
                    listForDelete.Add(localIds[i]);
                }
            }
            for (int j = 0; j < serverIds.Count; j++)
            {
                if (!localIds.Contains(serverIds[j]))
                {
                    listForServer.Add(serverIds[j]);
                }
            }
        }

        private JObject getJsonPost()
        {
            StringBuilder sb = new StringBuilder();

            // The key is repeated for each ID; for example, IDs 3 and 7 give ALM_Ids=3&ALM_Ids=7.
            for (int i = 0; i < listForServer.Count; i++)
            {
                if (i == 0)
                {
                    sb.Append("ALM_Ids=" + listForServer[i]);
                }
                else
                {
                    sb.Append("&ALM_Ids=" + listForServer[i]);
                }
            }

            using (WebClient wc = new WebClient())
            {
                wc.Headers.Add("Charset", "text/html; charset=UTF-8");
                wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                // UploadString throws on a failed request or an error status, and the catch in
                // StartUpdate handles it.
                string resultFromWebService = wc.UploadString(PTChainCalc.Properties.Settings.Default.ServiceUrl + "GetMessagesList", "POST", sb.ToString());
                return JObject.Parse(resultFromWebService);
            }
        }

        private void DownloadMessages(ArrayList list)
        {
            string id = "";
            string lngid = "";
            string directory = "";
            WebServiceData wsData;
            for (int i = 0; i < list.Count; i++)
            {
                wsData = (WebServiceData)list[i];
                id = wsData.RecordID.ToString();
                lngid = wsData.LngID.ToString();
                if (string.IsNullOrEmpty(lngid))
                {
                    lngid = PTChainCalc.Properties.Settings.Default.lngId.ToString();
                }

                // One relative folder per record; for example, language 2 and record 15 give
                // Content\Messages\2\15\.
                directory = @"Content\Messages\" + lngid + @"\" + id + @"\";
                MakeDirsRecursiv(AppDomain.CurrentDomain.BaseDirectory, directory);
                // The URL is ServiceUrl plus Path with every "Service/" removed. The local file
                // name is the part of Path after its last '/', so "files/msg/a.zip" is saved as
                // a.zip, and a Path with no '/' is used whole.
                DownloadFile((PTChainCalc.Properties.Settings.Default.ServiceUrl + wsData.Path).Replace("Service/", ""), AppDomain.CurrentDomain.BaseDirectory + directory + wsData.Path.Substring(wsData.Path.LastIndexOf("/") + 1, (wsData.Path.ToString().Length - wsData.Path.LastIndexOf("/") - 1)));

                string fName = wsData.Path.Substring(wsData.Path.LastIndexOf("/") + 1, (wsData.Path.ToString().Length - wsData.Path.LastIndexOf("/") - 1));
                // The archive is extracted into its own folder and left in place.
                ExtractZipFile(AppDomain.CurrentDomain.BaseDirectory + directory, fName);
            }
        }

        private void MakeDirsRecursiv(string path, string subdirs)
        {
            // Because subdirs ends with a backslash, the last segment is empty, and that pass only
            // re-checks the folder that already exists.
            string[] mydir = subdirs.Split('\\');
            string newPath = "";
            for (int i = 0; i < mydir.Length; i++)
            {
                if (i == 0)
                {
                    newPath = MakePath(path, mydir[i]);
                    if (!Directory.Exists(newPath))
                    {
                        Directory.CreateDirectory(newPath);
                    }
                }
                else
                {
                    newPath = newPath + @"\" + mydir[i];
                    if (!Directory.Exists(newPath))
                    {
                        Directory.CreateDirectory(newPath);
                    }
                }
            }
        }

        private string MakePath(string path1, string path2)
        {
            // Plain concatenation with no normalization of separators.
            string path = path1 + @"\" + path2;
            return path;
        }

        private void DownloadFile(String webUrl, String clientFile)
        {
            // GetResponse throws on error statuses, and FileMode.Create overwrites an existing
            // file with the same name.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(webUrl);

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (FileStream fstream = new FileStream(clientFile, FileMode.Create, FileAccess.Write))
                stream.CopyTo(fstream);
        }

        private void ExtractZipFile(string dir, string fName)
        {
            
            // Entry data is copied in 2048-byte chunks through this buffer.
            byte[] buffer = new byte[2048];
            using (ZipInputStream zipIS = new ZipInputStream(new FileStream(MakePath(dir, fName),FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {

                while (true)
                {
                
                    // GetNextEntry returns null after the last entry.
                    ZipEntry ze = zipIS.GetNextEntry();

                    if (ze == null)
                    {
                        break;
                    }

                    if (ze.IsDirectory)
                    {
                        // Entries whose resolved path falls outside dir are skipped, whether they
                        // are folders or files.
                        if (IsInsideFolder(dir, MakePath(dir, ze.Name)))
                        {
                            Directory.CreateDirectory(MakePath(dir, ze.Name));
                        }
                    }
                    else
                    {
                        if (!IsInsideFolder(dir, MakePath(dir, ze.Name.Replace("/", @"\"))))
                        {
                            continue;
                        }
                    
                        int len = 0;
                        long size = 0;
                        size = ze.Size;
                        // Creates the folders that lead to the entry before the entry is written.
                        MakeDirs(dir, ze.Name);

                        using (FileStream fs = new FileStream(MakePath(dir, ze.Name.Replace("/", @"\")), FileMode.Create,FileAccess.Write, FileShare.ReadWrite))
                        {
                            int n = 0;

                            while (true)
                            {
                                // Read returns 0 at the end of the current entry's data, not at
                                // the end of the archive.
                                n = zipIS.Read(buffer, 0, buffer.Length);

                                if (n == 0)
                                {
                                    break;
                                }
                                len += n;
                                fs.Write(buffer, 0, n);
                            }

                            fs.Flush();
                        }
                    }
                }
            }
        }

        private bool IsInsideFolder(string dir, string target)
        {
            try
            {
                // A separator is appended so that a sibling such as ...\Messages\12 does not match
                // the root ...\Messages\1. Any path-resolution error counts as outside.
                string root = Path.GetFullPath(dir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(target).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void MakeDirs(string path, string subdirs)
        {
            // Zip names use '/', so they are converted first. The loop stops once no backslash is
            // left, so the final segment, the file name, is never created as a folder.
            subdirs = subdirs.Replace("/", @"\");
            while (subdirs.IndexOf(@"\") >= 0)
            {
                string temp;
                // The current leading segment is joined to path, and the check below keeps the
                // resolved folder inside path.
                temp = MakePath(path, subdirs.Substring(0, subdirs.IndexOf(@"\")));
                if (IsInsideFolder(path, temp) && !Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }
                // Drops the segment just handled along with its backslash.
                subdirs = subdirs.Remove(0, subdirs.IndexOf(@"\") + 1);
            }
        }

        private void DeleteFiles()
        {
            // Keeps only the current language's folder, compared by exact path text, and removes
            // every other folder. GetDirectories throws if Content\Messages does not exist.
            string[] dirs = Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory + @"Content\Messages");

            for (int i = 0; i < dirs.Length; i++)
            {
                if (dirs[i] != AppDomain.CurrentDomain.BaseDirectory + @"Content\Messages\" + PTChainCalc.Properties.Settings.Default.lngId)
                {
                    Directory.Delete(dirs[i], true);
                }
            }
        }

        private bool SaveData(int version, ArrayList list, ArrayList listForDelete)
        {
            conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
            OleDbTransaction tran = null;
            conn.Open();
            tran = conn.BeginTransaction();
            try
            {
                // An UPDATE that matches no row changes nothing, so without an App_Version row for
                // this language, CheckVersion keeps reading 0.
                str = "update App_Version set version = " + version + " where lngid = " + PTChainCalc.Properties.Settings.Default.lngId;
                comm = new OleDbCommand(str, conn);
                comm.Transaction = tran;
                comm.ExecuteNonQuery();
                WebServiceData wsData;
                for (int i = 0; i < list.Count; i++)
                {
                    wsData = (WebServiceData)list[i];
                    // The dates are passed as positional ? parameters, which OleDb binds by order,
                    // so the two AddWithValue calls must stay in this order. The integer fields
                    // are concatenated into the text.
                    str = "insert into Language_Message (LngId, RecordId, MessageId, startdate, enddate) values (" + wsData.LngID + ", " + wsData.RecordID + ", " + wsData.MessageID + ", ?, ?)";
                    comm = new OleDbCommand(str, conn);
                    comm.Transaction = tran;
                    comm.Parameters.AddWithValue("@startdate", wsData.StartDate == "null" ? "" : (wsData.StartDate ?? ""));
                    comm.Parameters.AddWithValue("@enddate", wsData.ExpirationDate == "null" ? "" : (wsData.ExpirationDate ?? ""));
                    comm.ExecuteNonQuery();
                }

                if (listForDelete.Count != 0)
                {
                    for (int j = 0; j < listForDelete.Count; j++)
                    {
                        str = "delete from Language_Message where recordid = " + listForDelete[j];
                        comm = new OleDbCommand(str, conn);
                        comm.Transaction = tran;
                        comm.ExecuteNonQuery();
                    }
                }
                // Resetting every other language to version 0 makes a later run for any of them
                // see its server version as newer.
                str = "update App_Version set version = 0 where lngid <> " + PTChainCalc.Properties.Settings.Default.lngId;
                comm = new OleDbCommand(str, conn);
                comm.Transaction = tran;
                comm.ExecuteNonQuery();

                tran.Commit();
            }
            catch (Exception)
            {
                // The rollback undoes every statement above, including the version update, so the
                // next run sees the old version.
                tran.Rollback();
                conn.Close();
                return false;
            }

            conn.Close();
            return true;
        }
    }
}
