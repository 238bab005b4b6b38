/*
 * Translates the text of WPF windows from an Access database and builds the spreadsheet used to
 * collect that text for translation. GetControlsNames walks a window's logical tree with
 * FindLogicalChildren and writes one row per captioned control into a workbook. It then hands the
 * workbook to saveBook, which writes it next to the executable and opens it. FillTranslations
 * reads the Labels rows whose pgid equals the window's Name, and copies the row matching each
 * control's Name and the saved language id onto that control. The two DataGrid helpers set column
 * headers from a message view the caller supplies. The connection, adapter, data set and query
 * string are static, so every caller shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.OleDb;
using System.Data;
using System.Windows.Media;
using CarlosAg.ExcelXmlWriter;
using System.Diagnostics;

namespace PTChainCalc.Classes
{
    public class LanguageManager
    {
        /// <summary>
        /// The Jet 4.0 OLE DB provider opens PTChainsCalc.mdb from the application's base
        /// directory. That directory path ends with a separator, so the file name is appended
        /// directly. The connection is created once per process and left closed, because
        /// OleDbDataAdapter.Fill opens and closes it around each query. The Jet 4.0 provider is
        /// only available to 32-bit processes.
        /// </summary>
        private static OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");

        /// <summary>
        /// Replaced on each FillTranslations call.
        /// </summary>
        private static OleDbDataAdapter da;
        /// <summary>
        /// Holds the last translated window's rows until the next FillTranslations call replaces
        /// it.
        /// </summary>
        private static DataSet ds;

        /// <summary>
        /// Holds the query text only between its assignment and the adapter's construction.
        /// </summary>
        private static string str = "";

        //Used for creating Excel translation template
        public static void GetControlsNames(Window window)
        {
            Workbook book = new Workbook();
            Worksheet sheet = null;

            // All rows go onto the single sheet Ctrls in control-type order: labels, text blocks,
            // radio buttons, check boxes, buttons, then menu items.
            sheet = book.Worksheets.Add("Ctrls");

            WorksheetRow row;

            // for each type of control - get all of them and save to Excel
            foreach (Label l in FindLogicalChildren<Label>(window))
            {
                // Controls whose caption is null get no row. A caption that is a nested element
                // rather than text is written as that element's ToString result.
                if (l.Content == null) continue;

                row = sheet.Table.Rows.Add();
                // Each row has seven columns: the window's Name, the control's Name, a constant 1,
                // the control type, the current caption and two constant 0 values. The first two
                // columns are the same values FillTranslations filters pgid and controlid by.
                row.Cells.Add(new WorksheetCell(window.Name));
                row.Cells.Add(new WorksheetCell(l.Name.ToString()));
                row.Cells.Add(new WorksheetCell("1"));
                row.Cells.Add(new WorksheetCell("Label"));
                row.Cells.Add(new WorksheetCell(l.Content.ToString()));
                row.Cells.Add(new WorksheetCell("0"));
                row.Cells.Add(new WorksheetCell("0"));
            }

            // There is no null check here because TextBlock.Text defaults to an empty string, so
            // empty blocks still get a row.
            foreach (TextBlock l in FindLogicalChildren<TextBlock>(window))
            {
                row = sheet.Table.Rows.Add();
                row.Cells.Add(new WorksheetCell(window.Name));
                row.Cells.Add(new WorksheetCell(l.Name.ToString()));
                row.Cells.Add(new WorksheetCell("1"));
                row.Cells.Add(new WorksheetCell("TextBlock"));
                row.Cells.Add(new WorksheetCell(l.Text.ToString()));
                row.Cells.Add(new WorksheetCell("0"));
                row.Cells.Add(new WorksheetCell("0"));
            }

            foreach (RadioButton l in FindLogicalChildren<RadioButton>(window))
            {
                if (l.Content == null) continue;

                row = sheet.Table.Rows.Add();
                row.Cells.Add(new WorksheetCell(window.Name));
                row.Cells.Add(new WorksheetCell(l.Name.ToString()));
                row.Cells.Add(new WorksheetCell("1"));
                row.Cells.Add(new WorksheetCell("RadioButton"));
                row.Cells.Add(new WorksheetCell(l.Content.ToString()));
                row.Cells.Add(new WorksheetCell("0"));
                row.Cells.Add(new WorksheetCell("0"));
            }

            foreach (CheckBox l in FindLogicalChildren<CheckBox>(window))
            {
                if (l.Content == null) continue;

                row = sheet.Table.Rows.Add();
                row.Cells.Add(new WorksheetCell(window.Name));
                row.Cells.Add(new WorksheetCell(l.Name.ToString()));
                row.Cells.Add(new WorksheetCell("1"));
                row.Cells.Add(new WorksheetCell("CheckBox"));
                row.Cells.Add(new WorksheetCell(l.Content.ToString()));
                row.Cells.Add(new WorksheetCell("0"));
                row.Cells.Add(new WorksheetCell("0"));
            }

            foreach (Button l in FindLogicalChildren<Button>(window))
            {
                if (l.Content == null) continue; 

                row = sheet.Table.Rows.Add();
                row.Cells.Add(new WorksheetCell(window.Name));
                row.Cells.Add(new WorksheetCell(l.Name.ToString()));
                row.Cells.Add(new WorksheetCell("1"));
                row.Cells.Add(new WorksheetCell("Button"));
                row.Cells.Add(new WorksheetCell(l.Content.ToString()));
                row.Cells.Add(new WorksheetCell("0"));
                row.Cells.Add(new WorksheetCell("0"));
            }

            // Menu items carry their caption in Header rather than Content.
            foreach (MenuItem l in FindLogicalChildren<MenuItem>(window))
            {
                if (l.Header == null) continue;

                row = sheet.Table.Rows.Add();
                row.Cells.Add(new WorksheetCell(window.Name));
                row.Cells.Add(new WorksheetCell(l.Name.ToString()));
                row.Cells.Add(new WorksheetCell("1"));
                row.Cells.Add(new WorksheetCell("MenuItem"));
                row.Cells.Add(new WorksheetCell(l.Header.ToString()));
                row.Cells.Add(new WorksheetCell("0"));
                row.Cells.Add(new WorksheetCell("0"));
            }

            // Saving also opens the file, and the local reference is dropped whether or not the
            // save worked.
            saveBook(book);
            book = null;
        }

        /// <summary>
        /// Lazily yields every descendant of type T in depth-first pre-order, so a matching child
        /// comes before its own descendants and siblings follow in LogicalTreeHelper order. A null
        /// root yields nothing. Only the logical tree is walked, so elements that exist only
        /// through control templates are not reached.
        /// </summary>
        public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                foreach (object child in LogicalTreeHelper.GetChildren(depObj))
                {
                    // Logical children can be plain objects such as string content. Those are
                    // skipped together with anything beneath them, since only a DependencyObject
                    // can be searched further.
                    if (child != null && child is DependencyObject)
                    {
                        DependencyObject t = (DependencyObject)child;

                        if (child is T)
                        {
                            yield return (T)child;
                        }

                        foreach (T childOfChild in FindLogicalChildren<T>(t))
                        {
                            yield return childOfChild;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same pre-order walk over the visual tree, which includes template-generated
        /// parts. It finds nothing until the element's visual tree has been built, and it re-reads
        /// the child count on each loop pass.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        private static void saveBook(Workbook book)
        {
            // The file has a fixed name in the base directory, so each export overwrites the
            // previous one.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "SKFPTChainsPowerCoefficients.xls";
            bool saved = false;
            // If the save fails, for example because the file is open elsewhere, only the
            // exception message is shown; the flag stays false and nothing is opened.
            try
            {
                book.Save(filePath);
                saved = true;
            }
            catch (Exception ex) { saved = false; MessageBox.Show(ex.Message); }

            if (saved)
            {
                // On .NET Framework, Process.Start with a document path hands the file to the
                // program registered for its extension.
                Process.Start(filePath);
            }
        }

        //Used for filling the translation
        public static void FillTranslations(Window window)
        {
            // The ? is a positional OLE DB parameter, so the name passed to AddWithValue is
            // ignored and only the order in which parameters are added matters.
            str = "select * from Labels where pgid = ?";
            
            da = new OleDbDataAdapter(str, conn);
            da.SelectCommand.Parameters.AddWithValue("@pgid", window.Name);

            ds = new DataSet();
            // Loads the rows for every language for this window; the language restriction is
            // applied afterwards, in memory.
            da.Fill(ds);

            // One view is reused for every control, and each RowFilter assignment replaces the
            // previous filter.
            DataView vLabels = ds.Tables[0].DefaultView;

            foreach (Label lbl in FindLogicalChildren<Label>(window))
            {
                // The filter repeats the pgid test and adds the control's Name and the language id
                // from user settings. For example, window Main, label lblPower and language 2 give
                // "pgid = 'Main' and controlid = 'lblPower' and lng_id = 2". When several rows
                // match, only the first in view order is used; when none match, the control keeps
                // its design-time caption.
                vLabels.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + lbl.Name + "' and lng_id = " + Properties.Settings.Default.lngId.ToString();
                if (vLabels.Count > 0)
                {
                    lbl.Content = vLabels[0]["txt"];
                    // A fontsize of 0 keeps the control's current size, and any other value
                    // replaces it. The column must hold text that double.Parse accepts in the
                    // current culture, or the call throws and the controls after this one stay
                    // untranslated.
                    if (double.Parse(vLabels[0]["fontsize"].ToString()) != 0) lbl.FontSize = double.Parse(vLabels[0]["fontsize"].ToString());
                }
            }

            foreach (TextBlock txtBlk in FindLogicalChildren<TextBlock>(window))
            {
                vLabels.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + txtBlk.Name + "' and lng_id = " + Properties.Settings.Default.lngId.ToString();
                if (vLabels.Count > 0)
                {
                    // TextBlock.Text needs a string, so the value is converted here, while the
                    // Content properties take the raw cell object.
                    txtBlk.Text = vLabels[0]["txt"].ToString();
                    if (double.Parse(vLabels[0]["fontsize"].ToString()) != 0) txtBlk.FontSize = double.Parse(vLabels[0]["fontsize"].ToString());

                }
            }

            foreach (RadioButton rdb in FindLogicalChildren<RadioButton>(window))
            {
                vLabels.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + rdb.Name + "' and lng_id = " + Properties.Settings.Default.lngId.ToString();
                if (vLabels.Count > 0)
                {
                    rdb.Content = vLabels[0]["txt"];
                    if (double.Parse(vLabels[0]["fontsize"].ToString()) != 0) rdb.FontSize = double.Parse(vLabels[0]["fontsize"].ToString());

                }
            }

            foreach (CheckBox ch in FindLogicalChildren<CheckBox>(window))
            {
                vLabels.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + ch.Name + "' and lng_id = " + Properties.Settings.Default.lngId.ToString();
                if (vLabels.Count > 0)
                {
                    ch.Content = vLabels[0]["txt"];
                    if (double.Parse(vLabels[0]["fontsize"].ToString()) != 0) ch.FontSize = double.Parse(vLabels[0]["fontsize"].ToString());

                }
            }

            foreach (Button btn in FindLogicalChildren<Button>(window))
            {
                vLabels.RowFilter = "pgid = '" + window.Name + "' and controlid = '" + btn.Name + "' and lng_id = " + Properties.Settings.Default.lngId.ToString();
                if (vLabels.Count > 0)
                {
                    btn.Content = vLabels[0]["txt"];
                    if (double.Parse(vLabels[0]["fontsize"].ToString()) != 0) btn.FontSize = double.Parse(vLabels[0]["fontsize"].ToString());

                }
            }
        }

        /// <summary>
        /// Column i gets the txt of message id i + 10, so column 3 shows id 13. The grid needs at
        /// least ten columns and each of ids 10 to 19 needs a row, or indexing throws. The caller's
        /// view is left filtered to id = 19.
        /// </summary>
        public static void FillDataGridMulti(DataGrid dg, DataView vMessages)
        {
            for (int i = 0; i < 10; i++)
            {
                vMessages.RowFilter = "id = " + (i + 10);
                dg.Columns[i].Header = vMessages[0]["txt"];
            }
        }

        public static void FillDataGridSingle(DataGrid dg, DataView vMessages)
        {
            // Columns 0 to 3 get ids 10, 11, 86 and 18 in that order, and afterwards the caller's
            // view stays filtered to id = 18.
            int[] idsArray = new int[] { 10, 11, 86, 18 };
            for (int i = 0; i < idsArray.Length; i++)
            {
                vMessages.RowFilter = "id = " + idsArray[i];
                dg.Columns[i].Header = vMessages[0]["txt"];
            }
        }
    }
}
