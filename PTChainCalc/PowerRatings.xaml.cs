/*
 * Builds an Excel table of chain power ratings for one chain type, over user-given ranges of
 * sprocket teeth and speed. On load the window fills the chain-type combo, then a sub-type combo
 * whose first row is a placeholder. Closing the type drop-down reloads the sub-types. The export
 * button checks the six range boxes, then getPowerRatings queries the selected type and its
 * dimensions and writes one block of rows per dimension, with one rating per teeth/speed pair. It
 * passes the workbook to saveBook, which writes a fixed file beside the executable and opens it.
 * Every message read first sets the shared vMessages RowFilter to the wanted id.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using PTChainCalc.Calculation;
using PTChainCalc.Utilities;
using CarlosAg.ExcelXmlWriter;
using PTChainCalc.Classes;
using Input = System.Windows.Input;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for PowerRatings.xaml
    /// </summary>
    public partial class PowerRatings : Window
    {

        /// <summary>
        /// Set by getPowerRatings to the rows of the selected chain type.
        /// fillChainTypesAndDimensions declares its own local of the same name and leaves this
        /// field as it is.
        /// </summary>
        DataView vTypes;
        /// <summary>
        /// Message texts for the language in settings, loaded once per window. Code reads row 0
        /// after filtering by id, so a row with the filtered id must exist.
        /// </summary>
        DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        public PowerRatings()
        {
            // Must run first, because it assigns the named controls used below, including the
            // combos and wPowerRatings.
            this.InitializeComponent();

            fillChainTypesAndDimensions();

            vMessages.RowFilter = "id = 21";
            // The window title is the text of message 21 followed by the application version.
            Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;

            LanguageManager.FillTranslations(wPowerRatings);
        }

        /// <summary>
        /// Prepares a value for use inside a single-quoted SQL literal. Null becomes an empty
        /// string and each quote is doubled, so ab'c becomes ab''c.
        /// </summary>
        private static string sqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Loads the chain types, leaving out ids E, G, H, J and K, in sortno order and selects the
        /// first. It then loads the sub-types of that type. The sub-type query unions a placeholder
        /// row with the real dimensions and orders them all by ord. The placeholder's name is
        /// message 106 between dashes and its numbers are all 0. Index 0 is selected, and
        /// getPowerRatings treats any index above 0 as a chosen sub-type.
        /// </summary>
        private void fillChainTypesAndDimensions()
        {
            cmbChainType.ItemsSource = null;

            DataView vTypes = Calculation.Calculation.getViewForCalculation("select Chains.id, Chains_Lng.txt as name, Chains.sortno, Chains.C1, Chains.C2, Chains.C3, Chains.C4, Chains.C5, Chains.C6, Chains.C7, Chains.MultipleStrand from Chains, Chains_Lng where Chains.ID = Chains_Lng.ID and Chains.id not in ('E', 'G', 'H', 'J', 'K') and Chains_Lng.lng_id = " + Properties.Settings.Default.lngId + " order by Chains.sortno");

            cmbChainType.ItemsSource = vTypes;
            // The selection made here is what the dimension query below reads through
            // SelectedValue.
            cmbChainType.SelectedIndex = 0;

            cmbChainSubType.ItemsSource = null;

            vMessages.RowFilter = "id = 106";

            DataView vDims = Calculation.Calculation.getViewForCalculation("select '-- " + sqlText(vMessages[0]["txt"]) + " --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + sqlText(cmbChainType.SelectedValue) + "' order by ord");

		    cmbChainSubType.ItemsSource = vDims;
		    cmbChainSubType.SelectedIndex = 0;
        }

        /// <summary>
        /// Repeats the sub-type load from fillChainTypesAndDimensions for the newly chosen type. It
        /// sets the selection back to index 0, so a sub-type chosen for the old type is not used as
        /// a filter in the export.
        /// </summary>
        private void cmbChainType_DropDownClosed(object sender, EventArgs e)
        {

            cmbChainSubType.ItemsSource = null;
            vMessages.RowFilter = "id = 106";

            DataView vDims = Calculation.Calculation.getViewForCalculation("select '-- " + sqlText(vMessages[0]["txt"]) + " --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + sqlText(cmbChainType.SelectedValue) + "' order by ord");

		    cmbChainSubType.ItemsSource = vDims;
		    cmbChainSubType.SelectedIndex = 0;

        }

        /// <summary>
        /// Checks that all six range fields are filled, parse as whole numbers, and have steps above zero
        /// before anything is exported.
        /// </summary>
        private void btnExcelPowCorr_Click(object sender, RoutedEventArgs e)
        {

            bool isInputOK = true;

            // Input Control

            if (this.tbTeethRangeMin.Text == "") isInputOK = false;
            if (this.tbTeethRangeMax.Text == "") isInputOK = false;
            if (this.tbTeethRangeStep.Text == "") isInputOK = false;
            if (this.tbSpeedRangeMin.Text == "") isInputOK = false;
            if (this.tbSpeedRangeMax.Text == "") isInputOK = false;
            if (this.tbSpeedRangeStep.Text == "") isInputOK = false;

            // Each box is parsed even after an earlier one failed. Any single failure leaves
            // isInputOK false.
            try
            {
                int.Parse(tbTeethRangeMin.Text);
            }
            catch (Exception ex)
            {
                isInputOK = false;
            }

            try
            {
                int.Parse(tbTeethRangeMax.Text);
            }
            catch (Exception ex)
            {
                isInputOK = false;
            }

            try
            {
                int.Parse(tbTeethRangeStep.Text);
            }
            catch (Exception ex)
            {
                isInputOK = false;
            }

            try
            {
                int.Parse(tbSpeedRangeMin.Text);
            }
            catch (Exception ex)
            {
                isInputOK = false;
            }

            try
            {
                int.Parse(tbSpeedRangeMax.Text);
            }
            catch (Exception ex)
            {
                isInputOK = false;
            }

            try
            {
                int.Parse(tbSpeedRangeStep.Text);
            }
            catch (Exception ex)
            {
                isInputOK = false;
            }

            // With a step of zero or below, the teeth and speed loops in getPowerRatings would
            // never pass their maximum, so both steps must be positive. This check runs only after
            // all six boxes have parsed as integers.
            if (isInputOK && (Utilities.Utilities.ConvertToDouble(tbTeethRangeStep.Text) <= 0 || Utilities.Utilities.ConvertToDouble(tbSpeedRangeStep.Text) <= 0)) isInputOK = false;

            if (!isInputOK) System.Windows.MessageBox.Show("Wrong input!", Title, MessageBoxButton.OK, MessageBoxImage.Error);
            else
            {
                // The button shows a busy cursor while the workbook is built and saved, and goes
                // back to the hand cursor afterwards.
                btnExcelPowCorr.Cursor = CursorFactory.InitWorkingAniCursor();

                getPowerRatings();

                btnExcelPowCorr.Cursor = Input.Cursors.Hand;

                e.Handled = true;

            }

        }

        /// <summary>
        /// Adds one worksheet for each row returned for the selected chain type. For each dimension
        /// (all of them, or only the chosen sub-type) it writes two rows, then a header row of
        /// teeth counts, then one row per speed with a rating for each teeth count. A rating is the
        /// lower of C1 and C1_max, times the strand factor K and the dimension's powercorr. It is
        /// converted to HP when imperial units are set.
        /// </summary>
        private void getPowerRatings()
        {

            double K, speed, teeth, PowerRating, C1, C1_max;

            // PRS / PRS is integer division and equals 1, so the last factor of C1_max is 1
            // whatever C4 holds.
            int PRS = 15000;

            Workbook book = new Workbook();

            Worksheet sheet = null;
            WorksheetRow wsr;
            int TeethRows = 0;

            // The styles are registered on the workbook by name. Cells below refer to them by the
            // strings sNumber, sBold and sEmpty.
            WorksheetStyle speedCellStyle = new WorksheetStyle("sNumber");
            speedCellStyle.NumberFormat = "##0.00";

            WorksheetStyle valueCellStyle = new WorksheetStyle("sBold");
            valueCellStyle.Font.Bold = true;

            WorksheetStyle colorCellStyle1 = new WorksheetStyle("sColor1");
            colorCellStyle1.NumberFormat = "##0.00";
            colorCellStyle1.Interior.Color = "#ffff00";
            colorCellStyle1.Interior.Pattern = StyleInteriorPattern.Solid;

            WorksheetStyle colorCellStyle2 = new WorksheetStyle("sColor2");
            colorCellStyle2.NumberFormat = "##0.00";
            colorCellStyle2.Interior.Color = "#00ff00";
            colorCellStyle2.Interior.Pattern = StyleInteriorPattern.Solid;

            WorksheetStyle colorCellStyle3 = new WorksheetStyle("sColor3");
            colorCellStyle3.NumberFormat = "##0.00";
            colorCellStyle3.Interior.Color = "#999999";
            colorCellStyle3.Interior.Pattern = StyleInteriorPattern.Solid;

            WorksheetStyle colorCellStyle4 = new WorksheetStyle("sColor4");
            colorCellStyle4.NumberFormat = "##0.00";
            colorCellStyle4.Interior.Color = "#33ccff";
            colorCellStyle4.Interior.Pattern = StyleInteriorPattern.Solid;

            WorksheetStyle colorCellStyle5 = new WorksheetStyle("sColor5");
            colorCellStyle5.NumberFormat = "##0.00";
            colorCellStyle5.Interior.Color = "#ff9999";
            colorCellStyle5.Interior.Pattern = StyleInteriorPattern.Solid;

            WorksheetStyle colorCellStyle6 = new WorksheetStyle("sColor6");
            colorCellStyle6.NumberFormat = "##0.00";
            colorCellStyle6.Interior.Color = "#ffcc33";
            colorCellStyle6.Interior.Pattern = StyleInteriorPattern.Solid;

            WorksheetStyle emptyCellStyle = new WorksheetStyle("sEmpty");
            emptyCellStyle.Interior.Color = "#cccccc";
            emptyCellStyle.Interior.Pattern = StyleInteriorPattern.Solid;

            WorksheetStyle warningCellStyle = new WorksheetStyle("sWarning");
            warningCellStyle.Interior.Color = "#ff0000";
            warningCellStyle.Interior.Pattern = StyleInteriorPattern.Solid;

            book.Styles.Add(speedCellStyle);
            book.Styles.Add(valueCellStyle);
            book.Styles.Add(colorCellStyle1);
            book.Styles.Add(colorCellStyle2);
            book.Styles.Add(colorCellStyle3);
            book.Styles.Add(colorCellStyle4);
            book.Styles.Add(colorCellStyle5);
            book.Styles.Add(colorCellStyle6);
            book.Styles.Add(emptyCellStyle);
            book.Styles.Add(warningCellStyle);
                        
            // Assigns the field. Because of the id condition, it holds the rows of the one
            // selected chain type in the current language.
            vTypes = Calculation.Calculation.getViewForCalculation("select Chains.id, Chains_Lng.txt as name, Chains.sortno, Chains.C1, Chains.C2, Chains.C3, Chains.C4, Chains.C5, Chains.C6, Chains.C7, Chains.MultipleStrand from Chains, Chains_Lng where Chains.ID = Chains_Lng.ID and Chains.id = '" + sqlText(cmbChainType.SelectedValue) + "' and Chains_Lng.lng_id = " + Properties.Settings.Default.lngId);

            for (int i = 0; i < vTypes.Count; i++)
            {

                // A sheet name is the type name without parentheses, cut to its first 21
                // characters when longer.
                if (vTypes[i]["name"].ToString().Replace("(", "").Replace(")", "").Length > 21)
                {
                    sheet = book.Worksheets.Add(vTypes[i]["name"].ToString().Replace("(", "").Replace(")", "").Substring(0, 21));
                }
                else
                {
                    sheet = book.Worksheets.Add(vTypes[i]["name"].ToString().Replace("(", "").Replace(")", ""));
                }

                // The dimensions are queried again, this time without the placeholder row and with
                // powercorr, which the sub-type combo's query does not select.
                DataView vDims = Calculation.Calculation.getViewForCalculation("select name, powercorr, pitch, numrows, K1, K2 from ChainsDimensions where id = '" + sqlText(vTypes[i]["id"]) + "' order by ord");

                // Index 0 is the placeholder row and means every dimension of the type. Otherwise
                // only the dimension whose name equals the combo's selected value is kept.
                if (cmbChainSubType.SelectedIndex > 0)
                    vDims.RowFilter = "name = '" + sqlText(cmbChainSubType.SelectedValue) + "'";
                else
                    vDims.RowFilter = "";

                for (int j = 0; j < vDims.Count; j++)
                {

                    // Two rows are added so that a blank row separates blocks. The label goes into
                    // the second row.
                    wsr = sheet.Table.Rows.Add();
                    wsr = sheet.Table.Rows.Add();

                    // Imperial labels convert the dimension name to inches and end in HP. Metric
                    // labels keep the name, add mm and end in KW. In both, parentheses become
                    // spaces.
                    if (Properties.Settings.Default.ImperialUnits)
                        wsr.Cells.Add(new WorksheetCell(UnitConverter.getInchDimension(vDims[j]["name"].ToString().Replace("  "," ")).Replace("(", " ").Replace(",", ".").Replace(")", " ") + "in.   HP", DataType.String, "sBold"));
                    else
                        wsr.Cells.Add(new WorksheetCell(vDims[j]["name"].ToString().Replace("(", " ").Replace(")", " ")+ "mm   KW", DataType.String, "sBold"));
                    
                    // The corner cell of the header row is message 89 and message 90 joined by a
                    // backslash.
                    vMessages.RowFilter = "id = 89";

                    string tbzstr = vMessages[0]["txt"].ToString();
                    vMessages.RowFilter = "id = 90";

                    tbzstr = tbzstr + "\\" + vMessages[0]["txt"].ToString();

                    wsr = sheet.Table.Rows.Add();
                    wsr.Cells.Add(new WorksheetCell(tbzstr, DataType.String, "sBold"));

                    // dtC has a single row, with one column c1..cN per teeth count. It keeps the
                    // ratings of the previous speed row, so each new rating can be compared with
                    // the one above it.
                    DataTable dtC = new DataTable();

                    int ct = 1;
                    // wsr is still the header row here, so the teeth counts follow the corner
                    // cell.
                    for (int tb = int.Parse(tbTeethRangeMin.Text); tb <= int.Parse(tbTeethRangeMax.Text); tb += int.Parse(tbTeethRangeStep.Text))
                    {
                        wsr.Cells.Add(new WorksheetCell(tb.ToString(), DataType.Number, "sBold"));
                        dtC.Columns.Add("c" + ct, typeof(Double));
                        ct++;
                    }
                    
                    dtC.Rows.Clear();
                    DataRow dr = dtC.NewRow();
                    dtC.Rows.Add(dr);

                    bool exitThisLoop = false;
                    Double pr;

                    // TeethRows is the number of teeth columns. For example, min 10, max 20 and
                    // step 5 give 10, 15 and 20, so TeethRows is 3.
                    TeethRows = 0;
                    for (int tb = int.Parse(tbTeethRangeMin.Text); tb <= int.Parse(tbTeethRangeMax.Text); tb += int.Parse(tbTeethRangeStep.Text))
                    {
                        TeethRows++;
                    }

                    // K depends only on the type's MultipleStrand value and the dimension's strand
                    // count, so it is computed once per dimension.
                    K = Calculation.Calculation.CAprox(vTypes[i]["MultipleStrand"].ToString(), Utilities.Utilities.ConvertToDouble(vDims[j]["numrows"].ToString()), false);

                    // One sheet row per speed. The loop stops early once exitThisLoop has been set
                    // on the last teeth column.
                    for (int nb = int.Parse(tbSpeedRangeMin.Text); nb <= int.Parse(tbSpeedRangeMax.Text); nb += int.Parse(tbSpeedRangeStep.Text))
                    {

                        wsr = sheet.Table.Rows.Add();
                        wsr.Cells.Add(new WorksheetCell(nb.ToString(), DataType.Number, "sBold"));

                        int jj = 1;

                        // speed and teeth are doubles so that teeth / speed below is not integer division.
                        speed = nb;
                        for (int tb = int.Parse(tbTeethRangeMin.Text); tb <= int.Parse(tbTeethRangeMax.Text); tb += int.Parse(tbTeethRangeStep.Text))
                        {

                            teeth = tb;

                            // Type ids A, B, D, E, I, J, K, L and M use pitch / 25.4 as the pitch
                            // term, and every other id uses pitch / 2 / 25.4. Apart from that,
                            // both branches have the same form. C1 is K1 times teeth^C1, speed^C2
                            // and the pitch term raised to (C3 - C4 × pitch term). C1_max is 1000
                            // × K2 times (teeth / speed)^C5 and the pitch term^C6.
                            switch (vTypes[i]["id"].ToString())
                            {
                                case "A":
                                case "B":
                                case "D":
                                case "E":
                                case "I":
                                case "J":
                                case "K":
                                case "L":
                                case "M":
                                    C1 = Utilities.Utilities.ConvertToDouble(vDims[j]["K1"].ToString()) * Math.Pow(teeth, Utilities.Utilities.ConvertToDouble(vTypes[i]["C1"].ToString())) * Math.Pow(speed, Utilities.Utilities.ConvertToDouble(vTypes[i]["C2"].ToString())) * Math.Pow(Utilities.Utilities.ConvertToDouble(vDims[j]["pitch"].ToString()) / 25.4, Utilities.Utilities.ConvertToDouble(vTypes[i]["C3"].ToString()) - Utilities.Utilities.ConvertToDouble(vTypes[i]["C4"].ToString()) * Utilities.Utilities.ConvertToDouble(vDims[j]["pitch"].ToString()) / 25.4) * 0.7454;
                                    C1_max = 1000 * (Utilities.Utilities.ConvertToDouble(vDims[j]["K2"].ToString()) * Math.Pow(teeth / speed, Utilities.Utilities.ConvertToDouble(vTypes[i]["C5"].ToString())) * Math.Pow(Utilities.Utilities.ConvertToDouble(vDims[j]["pitch"].ToString()) / 25.4, Utilities.Utilities.ConvertToDouble(vTypes[i]["C6"].ToString())) * Math.Pow(PRS / PRS, Utilities.Utilities.ConvertToDouble(vTypes[i]["C4"].ToString()))) * 0.7454;
                                    break;

                                default:
                                    C1 = Utilities.Utilities.ConvertToDouble(vDims[j]["K1"].ToString()) * Math.Pow(teeth, Utilities.Utilities.ConvertToDouble(vTypes[i]["C1"].ToString())) * Math.Pow(speed, Utilities.Utilities.ConvertToDouble(vTypes[i]["C2"].ToString())) * Math.Pow(Utilities.Utilities.ConvertToDouble(vDims[j]["pitch"].ToString()) / 2 / 25.4, Utilities.Utilities.ConvertToDouble(vTypes[i]["C3"].ToString()) - Utilities.Utilities.ConvertToDouble(vTypes[i]["C4"].ToString()) * Utilities.Utilities.ConvertToDouble(vDims[j]["pitch"].ToString()) / 2 / 25.4) * 0.7454;
                                    C1_max = 1000 * (Utilities.Utilities.ConvertToDouble(vDims[j]["K2"].ToString()) * Math.Pow(teeth / speed, Utilities.Utilities.ConvertToDouble(vTypes[i]["C5"].ToString())) * Math.Pow(Utilities.Utilities.ConvertToDouble(vDims[j]["pitch"].ToString()) / 2 / 25.4, Utilities.Utilities.ConvertToDouble(vTypes[i]["C6"].ToString())) * Math.Pow(PRS / PRS, Utilities.Utilities.ConvertToDouble(vTypes[i]["C4"].ToString()))) * 0.7454;
                                    break;
                            }

                            // The lower of the two values is used, multiplied by K.
                            if (C1 > C1_max)
                            {
                                PowerRating = C1_max * K;
                            }
                            else
                            {
                                PowerRating = C1 * K;
                            }

                            // powercorr comes from the dimension row. For example, C1 = 2.0,
                            // C1_max = 3.0, K = 1.7 and powercorr = 0.9 give 2.0 × 1.7 × 0.9 =
                            // 3.06.
                            PowerRating = PowerRating * Utilities.Utilities.ConvertToDouble(vDims[j]["powercorr"].ToString());

                            if (Properties.Settings.Default.ImperialUnits)
                            {
                                PowerRating = UnitConverter.ConvertKWToHP(PowerRating);
                            }

                            // The first speed row is written as it is, is not stored in dtC, and
                            // does not advance jj. The second row therefore finds dtC empty
                            // (DBNull reads as an empty string) and writes every value too.
                            // Comparisons start from the third speed row.
                            if (nb == int.Parse(tbSpeedRangeMin.Text))
                            {
                                // Cell values are passed as text. Commas are turned into dots so
                                // that cultures with a decimal comma still give a numeric string.
                                wsr.Cells.Add(new WorksheetCell(PowerRating.ToString().Replace(",", "."), DataType.Number, "sNumber"));
                            }
                            else
                            {
                                if (dtC.Rows[0][jj - 1] != null && dtC.Rows[0][jj - 1].ToString() != "")
                                {
                                    pr = Utilities.Utilities.ConvertToDouble(dtC.Rows[0][jj - 1].ToString());

                                    // A rating lower than the previous speed's rating for the same
                                    // teeth count is written as a grey empty cell instead of a
                                    // number.
                                    if (PowerRating < pr)
                                    {
                                        wsr.Cells.Add(new WorksheetCell("", DataType.String, "sEmpty"));
                                    }
                                    else
                                    {
                                        wsr.Cells.Add(new WorksheetCell(PowerRating.ToString().Replace(",", "."), DataType.Number, "sNumber"));
                                    }
                                }
                                else
                                {
                                    wsr.Cells.Add(new WorksheetCell(PowerRating.ToString().Replace(",", "."), DataType.Number, "sNumber"));
                                }

                                // On the last teeth column, a drop against the previous speed ends
                                // the speed loop once this row is finished.
                                if (jj == TeethRows)
                                {

                                    if (dtC.Rows[0]["c" + TeethRows] != null && dtC.Rows[0]["c" + TeethRows].ToString() != "")
                                    {
                                        pr = Utilities.Utilities.ConvertToDouble(dtC.Rows[0]["c" + TeethRows].ToString());
                                        if (PowerRating < pr) exitThisLoop = true;
                                    }

                                }

                                // Stores this speed's rating for the next row's comparison. It
                                // must come after the comparisons above, which read the old value.
                                dtC.Rows[0][jj - 1] = PowerRating;

                                jj++;
                            }

                        }

                        // The current row is already complete when the loop breaks.
                        if (exitThisLoop) break;

                    }

                }

            }

            // Sets column 1 to width 60 on the last worksheet created only. sheet stays null when
            // the type query returned no rows.
            WorksheetColumn wc = new WorksheetColumn();
            wc.Index = 1;
            wc.Width = 60;
            if (sheet != null)
                sheet.Table.Columns.Add(wc);

            saveBook(book);

            book = null;

        }

        private void saveBook(Workbook book)
        {
            // The path is the base directory plus a fixed name, so each export writes to the same
            // file.
            string resultsFileName = AppDomain.CurrentDomain.BaseDirectory + "SKFPTChainsPowerCoefficients.xls";
            bool saved = false;

            // saved is true only when Save succeeded. Any failure shows message 111 and skips
            // opening the file.
            try
            {
                book.Save(resultsFileName);
                saved = true;
            }
            catch
            {
                saved = false;
                vMessages.RowFilter = "id = 111";

                System.Windows.MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            // Process.Start with a file path opens the file in the application associated with its
            // type.
            if (saved) System.Diagnostics.Process.Start(resultsFileName);

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window without exporting anything.
            this.Close();
            e.Handled = true;
        }

    }
}
