/*
 * Handles the single-drive calculation window's center-distance update, form and correction-table
 * resets, chain type lists, Enter-key navigation and info labels, and saves and opens calculations
 * as tagged text files. Most paths compute from the tooth-count combos, the chain length or center
 * distance, and the shared pitch in inp.Pitch, then redraw the drive through Drawings.drwSingle.
 * writeFile turns the form into lines of the form [TAG][VALUE]text[/VALUE][/TAG]. readFile reads
 * them back in a fixed order: chain type button, dimension button and pitch, then the lists, then
 * the field values, then the derived results. The shared fields str, selectedType,
 * strSelectedDimen, strSelectedDimenName and the vMessages view are read and changed across these
 * methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Data;
using PTChainCalc.DataClasses;
using PTChainCalc.Calculation;
using PTChainCalc.Utilities;
using System.Windows.Xps;
using PTChainCalc.InputValidators;
using System.Printing;
using PTChainCalc.Properties;
using System.Collections;
using PTChainCalc.Classes;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for SingleSolution.xaml
    /// </summary>
    public partial class SingleSolution : Window
    {
        #region Metody
        /// <summary>
        /// Puts a center distance in tbCD and redraws the drive. There are two paths. When
        /// btnCD.Tag is "0" and a chain length item is selected, the item's SelectedValue is used
        /// directly as the link count. When nothing is selected but text was typed, the text is
        /// read as a length and divided by the pitch to get links. In every case the drawing is
        /// refreshed at the end.
        /// </summary>
        private void calcCenterDistance()
        {
            // All three inputs must be non-empty. A selected chain length item is required for
            // this path.
            if (btnCD.Tag.ToString() == "0" && cmbCL.SelectedValue != null &&
                !Utilities.Utilities.isEmptyString(cmbCL.Text) && !Utilities.Utilities.isEmptyString(cmbDriveR.Text) &&
                !Utilities.Utilities.isEmptyString(cmbDriveN.Text))
            {
                // When either tooth count fails validation, the method returns before computing or
                // redrawing.
                if (!MandatoryInputValidator.ValidateOneComboBox(cmbDriveR))
                {
                    return;
                }
                if (!MandatoryInputValidator.ValidateOneComboBox(cmbDriveN))
                {
                    return;
                }
                // SelectedValue is passed as the link count. The center distance is rounded to two
                // decimals.
                tbCD.Text = Math.Round(Calculation.Calculation.getCenterDistance(Utilities.Utilities.ConvertToDouble(cmbCL.SelectedValue.ToString()), Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), inp.Pitch), 2).ToString();
                // setInfoLabels reads the new tbCD value, so it must run after tbCD is set.
                setInfoLabels();
            }
            else
            {
                // This runs only for typed text with no item selected. When btnCD.Tag is not "0"
                // and an item is selected, no distance is computed and only the redraw below runs.
                if (cmbCL.SelectedValue == null && !Utilities.Utilities.isEmptyString(cmbCL.Text) && !Utilities.Utilities.isEmptyString(cmbDriveR.Text) &&
                    !Utilities.Utilities.isEmptyString(cmbDriveN.Text))
                {
                    // The typed text may have the form "length - links". Only the part before " -
                    // " is used as the length, and it is divided by the pitch. Metric example:
                    // "1270 - 100" with pitch 12.7 gives 1270 / 12.7 = 100 links.
                    double chainLinks;
                    // In imperial mode the length is in inches, so the pitch, which is stored in
                    // mm, is converted first. For example, 12.7 mm becomes 0.5 in, and "50" gives
                    // 100 links.
                    if (Settings.Default.ImperialUnits)
                        if (cmbCL.Text.IndexOf(" - ") > 0)
                            chainLinks = Utilities.Utilities.ConvertToDouble(cmbCL.Text.Substring(0, cmbCL.Text.IndexOf(" - "))) / UnitConverter.ConvertMMToInch(inp.Pitch);
                        else
                            chainLinks = Utilities.Utilities.ConvertToDouble(cmbCL.Text) / UnitConverter.ConvertMMToInch(inp.Pitch);
                    else
                        if (cmbCL.Text.IndexOf(" - ") > 0)
                            chainLinks = Utilities.Utilities.ConvertToDouble(cmbCL.Text.Substring(0, cmbCL.Text.IndexOf(" - "))) / inp.Pitch;
                        else
                            chainLinks = Utilities.Utilities.ConvertToDouble(cmbCL.Text) / inp.Pitch;
                    // The link count derived above replaces the selected value. The result is
                    // again rounded to two decimals.
                    if (Settings.Default.ImperialUnits)
                        tbCD.Text = Math.Round(Calculation.Calculation.getCenterDistance(chainLinks, Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), inp.Pitch), 2).ToString();
                    else
                        tbCD.Text = Math.Round(Calculation.Calculation.getCenterDistance(chainLinks, Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), inp.Pitch), 2).ToString(); ;
                }
            }
            // The drawing detail state is cleared so drwSingle draws the plain input view without
            // sprocket designations.
            try
            {
                Drawings.singleDetails = false;
                Drawings.driveRDsgn = "";
                Drawings.driveNDsgn = "";

                try
                {
                    // This conversion is a probe. If it throws, the catch below draws with a
                    // center distance of 0 instead.
                    Utilities.Utilities.ConvertToDouble(tbCD.Text);
                    Drawings.drwSingle(gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(tbCD.Text), selectedType, vSprockets);
                }
                catch (Exception ex)
                {
                    // Fallback drawing with a center distance of 0 when tbCD does not convert.
                    Drawings.drwSingle(gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), Utilities.Utilities.ConvertToDouble("0"), selectedType, vSprockets);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clears every input of the single-drive form and sets its background back to white. It
        /// then sets a default center distance, recomputes the chain length and redraws.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            tbRP.Text = "";
            tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            tbT.Text = "";
            tbT.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            tbSF.Text = "";
            tbSF.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            tbSDriveR.Text = "";
            tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            tbSDriveN.Text = "";
            tbSDriveN.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            // Index 0 selects the first tooth count in each sprocket list.
            cmbDriveR.SelectedIndex = 0;
            cmbDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            cmbDriveN.SelectedIndex = 0;
            cmbDriveN.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            // The default center distance is 40 pitches. With a 12.7 mm pitch that is 508 in
            // metric mode, or 40 × 0.5 = 20 in imperial mode, rounded to three decimals.
            tbCD.Text = Settings.Default.ImperialUnits ? Math.Round(40 * UnitConverter.ConvertMMToInch(inp.Pitch), 3).ToString() : (40 * inp.Pitch).ToString();
            tbCD.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            tbTemp.Text = "";
            tbShaftDriver.Text = "";
            tbShaftDriver.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            tbShaftDriven.Text = "";
            tbShaftDriven.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            try
            {
                // The chain length is recomputed from the reset teeth and center distance before
                // the drawing uses them. Any exception in this block skips the rest of the block.
                calcChainLength();
                Drawings.singleDetails = false;
                Drawings.driveRDsgn = "";
                Drawings.driveNDsgn = "";
                Drawings.drwSingle(gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(tbCD.Text), selectedType, vSprockets);
            }
            catch (Exception ex)
            {
            }
            // The strand count is reset after the redraw. It is outside the try, so it runs even
            // if drawing fails.
            cmbNS.SelectedIndex = 0;
            cmbNS.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));

            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds arrCorr, one entry per row, from the six correction rows found by name:
        /// tbRpmMin1..6, tbRpmMax1..6, tbTeethMin1..6, tbTeethMax1..6 and tbCorr1..6. A complete
        /// row becomes a list of five doubles in that order. A row with any empty or non-numeric
        /// field becomes null.
        /// </summary>
        void fillCorrectionValues()
        {
            for (int i = 0; i < 6; i++)
            {
                // Each call starts with a fresh list, so no values carry over from an earlier
                // call.
                arrCorr[i] = new ArrayList();
                TextBox tb1 = (TextBox)gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                TextBox tb2 = (TextBox)gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                TextBox tb3 = (TextBox)gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                TextBox tb4 = (TextBox)gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                TextBox tb5 = (TextBox)gridPowerCoeff2.FindName("tbCorr" + (i + 1));

                // All five fields must be non-empty. The numeric check follows, and failing either
                // test makes the row null.
                if (tb1.Text != "" && tb2.Text != "" && tb3.Text != "" && tb4.Text != "" && tb5.Text != "")
                {
                    if (Utilities.Utilities.isNumeric(tb1.Text) && Utilities.Utilities.isNumeric(tb2.Text) && Utilities.Utilities.isNumeric(tb3.Text) && Utilities.Utilities.isNumeric(tb4.Text) && Utilities.Utilities.isNumeric(tb5.Text))
                    {
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tb1.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tb2.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tb3.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tb4.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tb5.Text));
                    }
                    else
                        arrCorr[i] = null;
                }
                else
                    arrCorr[i] = null;

            }
        }

        /// <summary>
        /// Empties all 30 correction text boxes. arrCorr stays as it is until fillCorrectionValues
        /// runs again.
        /// </summary>
        private void btnResetPowCorr_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 6; i++)
            {
                TextBox tb1 = (TextBox)gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                TextBox tb2 = (TextBox)gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                TextBox tb3 = (TextBox)gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                TextBox tb4 = (TextBox)gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                TextBox tb5 = (TextBox)gridPowerCoeff2.FindName("tbCorr" + (i + 1));
                tb1.Text = "";
                tb2.Text = "";
                tb3.Text = "";
                tb4.Text = "";
                tb5.Text = "";
            }

            e.Handled = true;
        }

        /// <summary>
        /// Loads the chain types list and the subtypes of the first type.
        /// </summary>
        void fillChainTypesAndDimensions()
        {
            // The items source is cleared before it is assigned again.
            cmbChainType.ItemsSource = null;
            // Chain ids E, G, H, J and K are left out. The rest are ordered by sortno.
            DataView vChainTypes = Calculation.Calculation.getViewForCalculation("select id, name, sortno, C1, C2, C3, C4, C5, C6, C7, MultipleStrand from Chains where id not in ('E', 'G', 'H', 'J', 'K') order by sortno");
            cmbChainType.ItemsSource = vChainTypes;
            // Selecting index 0 gives the subtype query below a chain id to filter on.
            cmbChainType.SelectedIndex = 0;

            cmbChainSubType.ItemsSource = null;
            // The union adds a "-- All --" row with zero values and ord 0, which sorts first.
            // Single quotes in the id are doubled to keep the SQL literal well formed.
            DataView vChainSubType = Calculation.Calculation.getViewForCalculation("select '-- All --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + Convert.ToString(cmbChainType.SelectedValue).Replace("'", "''") + "' order by ord");
            cmbChainSubType.ItemsSource = vChainSubType;
            cmbChainSubType.SelectedIndex = 0;
        }

        /// <summary>
        /// Reloads the subtypes for the chain type just chosen. It uses the same query as
        /// fillChainTypesAndDimensions and selects the "-- All --" row again.
        /// </summary>
        private void cmbChainType_DropDownClosed(object sender, EventArgs e)
        {
            cmbChainSubType.ItemsSource = null;
            DataView vChainSubType = Calculation.Calculation.getViewForCalculation("select '-- All --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + Convert.ToString(cmbChainType.SelectedValue).Replace("'", "''") + "' order by ord");
            cmbChainSubType.ItemsSource = vChainSubType;
            cmbChainSubType.SelectedIndex = 0;
        }

        /// <summary>
        /// Makes Enter move focus to the next control, the way Tab does.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UIElement elem = e.OriginalSource as UIElement;

            if (e.Key == Key.Return)
            {
                // Marking the event handled stops Enter from reaching the focused control.
                e.Handled = true;
                elem.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Fills two info labels. tbNoLinksLength shows message 8 and the link count for the
        /// current center distance. tbNoLinksCD shows message 7 with the center distance recomputed
        /// from that link count, followed by the link count.
        /// </summary>
        void setInfoLabels()
        {
            string pom = "";
            try
            {
                // Probe conversion. If tbCD does not convert, the link count falls back to "0".
                Utilities.Utilities.ConvertToDouble(tbCD.Text);
                pom = Calculation.Calculation.getChainLinks(Utilities.Utilities.ConvertToDouble(tbCD.Text), Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), inp.Pitch).ToString();
            }
            catch (Exception ex)
            {
                pom = "0";
            }

            // Each lookup narrows the shared vMessages view with RowFilter and reads row 0. A row
            // with that id must exist. The filter stays set after the method returns.
            vMessages.RowFilter = "id = 8";
            string message1 = vMessages[0]["txt"].ToString();

            vMessages.RowFilter = "id = 7";
            string message2 = vMessages[0]["txt"].ToString();


            tbNoLinksLength.Text = message1 + " " + pom;

            try
            {
                // Makes sure the link text converts before it is passed to getCenterDistance, and
                // replaces it with "0" otherwise.
                Utilities.Utilities.ConvertToDouble(pom);
            }
            catch (Exception ex)
            {
                pom = "0";
            }
            // The center distance is rounded to two decimals and written together with the link
            // count it came from.
            tbNoLinksCD.Text = message2 + " " + Math.Round(Calculation.Calculation.getCenterDistance(Utilities.Utilities.ConvertToDouble(pom), Utilities.Utilities.ConvertToDouble(cmbDriveR.Text),
                                        Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), inp.Pitch), 2).ToString() + ", " + message1 + " " + pom;

            // In imperial mode the unit mark "(mm)" in the message text is changed to "(in.)".
            if (Settings.Default.ImperialUnits)
            {
                tbNoLinksCD.Text = tbNoLinksCD.Text.Replace("(mm)", "(in.)");
            }
        }

        #endregion Metody
       
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help text is also read into the shared field str. The Help window loads its own
            // copy from the database and does not read str.
            str = Utilities.Utilities.getOneDatabaseValue("select * from Help where id=1 and lng_id=" + Settings.Default.lngId, "txt").Replace("<br>", "\n");

            // The Help window is modal, so this handler waits until it closes.
            Help win = new Help();
            win.ShowDialog();

            e.Handled = true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The focus helper runs on the tbs and cmbs collections before the dialog opens.
            Utilities.Utilities.moveFocus(tbs, cmbs);
            // Create SaveFileDialog 
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // Imperial calculations use .chsi and metric ones use .chs. Each dialog filter shows
            // only the extension for the current unit setting.
            dlg.DefaultExt = Settings.Default.ImperialUnits ? "chsi" : "chs";
            dlg.AddExtension = true;
            // Month, day, hour, minute and second are padded to two digits so the name sorts in
            // order. For example, month 3 becomes "03".
            string mesic = DateTime.Now.Month.ToString();
            string den = DateTime.Now.Day.ToString();
            string hodina = DateTime.Now.Hour.ToString();
            string minuta = DateTime.Now.Minute.ToString();
            string sekunda = DateTime.Now.Second.ToString();
            if (mesic.Length < 2)
            {
                mesic = "0" + mesic;
            }
            if (den.Length < 2)
            {
                den = "0" + den;
            }
            if (hodina.Length < 2)
            {
                hodina = "0" + hodina;
            }
            if (minuta.Length < 2)
            {
                minuta = "0" + minuta;
            }
            if (sekunda.Length < 2)
            {
                sekunda = "0" + sekunda;
            }

            // The default name is built as year, month and day, an underscore, then hour, minute
            // and second. Case 3 uses Czech name and filter text, and every other lngId uses the
            // English text.
            switch (Settings.Default.lngId)
            {
                default:
                    if (Settings.Default.ImperialUnits)
                        dlg.FileName = "Customer-_DateTime-" + DateTime.Now.Year.ToString() + mesic + den + "_" + hodina + minuta + sekunda + ".chsi";
                    else
                        dlg.FileName = "Customer-_DateTime-" + DateTime.Now.Year.ToString() + mesic + den + "_" + hodina + minuta + sekunda + ".chs";
                    dlg.Filter = Settings.Default.ImperialUnits ? "CALNORA PT Chain Drive Calculation (*.chsi)|*.chsi" : "CALNORA PT Chain Drive Calculation (*.chs)|*.chs";
                    break;
                case 3:
                    if (Settings.Default.ImperialUnits)
                        dlg.FileName = "Zákazník-" + "_" + "Datum a Čas-" + DateTime.Now.Year.ToString() + mesic + den + "_" + hodina + minuta + sekunda + ".chsi";
                    else
                        dlg.FileName = "Zákazník-" + "_" + "Datum a Čas-" + DateTime.Now.Year.ToString() + mesic + den + "_" + hodina + minuta + sekunda + ".chs";
                    dlg.Filter = Settings.Default.ImperialUnits ? "Výpočet pro přenos výkonu CALNORA (*.chsi)|*.chsi" : "Výpočet pro přenos výkonu CALNORA (*.chs)|*.chs";
                    break;
            }

            // Launch SaveFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();
            // Write the calculation to the selected file 
            if (result == true)
            {
                string fileName = dlg.FileName;
                // WriteAllText creates the file or overwrites an existing one with the serialized
                // form.
                File.WriteAllText(fileName, writeFile());
            }
            e.Handled = true;
        }

        /// <summary>
        /// Serializes the form into one CRLF-terminated line per value. Each value is wrapped in
        /// [TAG][VALUE]...[/VALUE][/TAG]. The values are grouped under BELTTYPE, POWER, SPEED and
        /// CENTERDISTANCE, with temperature and the two shaft values after them. The text is
        /// written as entered, and readFile finds each value by its tag name.
        /// </summary>
        string writeFile()
        {

            string text = "";
            text += "[BELTTYPE]\r\n";

            // The TYPE value is the letter that readFile maps back to one of the eight type
            // buttons.
            text += "[TYPE][VALUE]" + selectedType + "[/VALUE][/TYPE]\r\n";
            text += "[DIMEN][VALUE]" + strSelectedDimen + "[/VALUE][/DIMEN]\r\n";
            // DIMENNAME holds a button name. readFile passes it to gridDimensions.FindName to
            // restore the selection.
            text += "[DIMENNAME][VALUE]" + strSelectedDimenName.ToString() + "[/VALUE][/DIMENNAME]\r\n";

            text += "[/BELTTYPE]\r\n";
            text += "[POWER]\r\n";

            text += "[RATED][VALUE]" + tbRP.Text + "[/VALUE][/RATED]\r\n";
            text += "[TORQUE][VALUE]" + tbT.Text + "[/VALUE][/TORQUE]\r\n";
            text += "[SF][VALUE]" + tbSF.Text + "[/VALUE][/SF]\r\n";

            text += "[/POWER]\r\n";
            text += "[SPEED]\r\n";

            text += "[DRIVERSPEED][VALUE]" + tbSDriveR.Text + "[/VALUE][/DRIVERSPEED]\r\n";
            text += "[DRIVENSPEED][VALUE]" + tbSDriveN.Text + "[/VALUE][/DRIVENSPEED]\r\n";

            text += "[DRIVERNOTEETH][VALUE]" + cmbDriveR.Text + "[/VALUE][/DRIVERNOTEETH]\r\n";
            text += "[DRIVENNOTEETH][VALUE]" + cmbDriveN.Text + "[/VALUE][/DRIVENNOTEETH]\r\n";

            text += "[/SPEED]\r\n";
            text += "[CENTERDISTANCE]\r\n";
            text += "[CD][VALUE]" + tbCD.Text + "[/VALUE][/CD]\r\n";
            // The chain length text may already contain " - links". readFile appends that part
            // when it is missing.
            text += "[LENGTH][VALUE]" + cmbCL.Text + "[/VALUE][/LENGTH]\r\n";
            text += "[NOSTRANDS][VALUE]" + cmbNS.Text + "[/VALUE][/NOSTRANDS]\r\n";
            text += "[/CENTERDISTANCE]\r\n";
            text += "[TEMPERATURE][VALUE]" + tbTemp.Text + "[/VALUE][/TEMPERATURE]\r\n";
            text += "[SHAFTDRIVER][VALUE]" + tbShaftDriver.Text + "[/VALUE][/SHAFTDRIVER]\r\n";
            text += "[SHAFTDRIVEN][VALUE]" + tbShaftDriven.Text + "[/VALUE][/SHAFTDRIVEN]\r\n";

            return text;
        }
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            Utilities.Utilities.moveFocus(tbs, cmbs);
            // Create OpenFileDialog 
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // The filter follows the unit setting, so only files saved in the current unit system
            // are offered.
            dlg.DefaultExt = Settings.Default.ImperialUnits ? "chsi" : "chs";
            dlg.AddExtension = true;
            switch (Settings.Default.lngId)
            {
                default: if (Settings.Default.ImperialUnits)
                        dlg.Filter = "CALNORA PT Chain Drive Calculation (*.chsi)|*.chsi";
                    else
                        dlg.Filter = "CALNORA PT Chain Drive Calculation (*.chs)|*.chs";
                    break;
                case 3: if (Settings.Default.ImperialUnits)
                        dlg.Filter = "Výpočet pro přenos výkonu CALNORA (*.chsi)|*.chsi";
                    else
                        dlg.Filter = "Výpočet pro přenos výkonu CALNORA (*.chs)|*.chs";
                    break;
            }

            // Launch OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();
            // Read the selected file 
            if (result == true)
            {
                string filename = dlg.FileName;
                string fileText;
                // The whole file is read into memory before any field is changed.
                using (StreamReader reader = new StreamReader(filename))
                {
                    fileText = reader.ReadToEnd();
                }
                // A malformed file shows message 111, and opened is still set to true.
                try
                {
                    readFile(fileText);
                }
                catch (Exception ex)
                {
                    vMessages.RowFilter = "id = 111";
                    MessageBox.Show(vMessages[0]["txt"] + ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // opened and Handled are set only when a file was chosen in the dialog.
                opened = true;
                e.Handled = true;
            }
        }
        /// <summary>
        /// Restores a saved calculation. The order matters: type and dimension set the pitch, the
        /// pitch drives the lists, the lists are filled before the field values are written, and
        /// the derived values are computed last.
        /// </summary>
        private void readFile(string content)
        {
            // All eight type buttons get the inactive image and Tag "0" before the saved type is
            // marked.
            for (int i = 1; i <= 8; i++)
            {
                Button btnType = (Button)this.FindName("btnType" + i);
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                btnType.Background = brush;
                btnType.Tag = "0";
            }
            // When TYPE is missing or empty, the method returns here, with every type button left
            // inactive.
            string type = Calculation.Calculation.getStringFromFile(content, "TYPE", true);
            if (String.IsNullOrEmpty(type))
                return;
            // Maps the saved type letter to the type button number, kept in the shared str field.
            // For example, "F" maps to button 3.
            switch (type)
            {
                case "D":
                    str = "1";
                    break;
                case "M":
                    str = "2";
                    break;
                case "F":
                    str = "3";
                    break;
                case "A":
                    str = "4";
                    break;
                case "B":
                    str = "5";
                    break;
                case "I":
                    str = "6";
                    break;
                case "L":
                    str = "7";
                    break;
                case "C":
                    str = "8";
                    break;
            }
            Button btn = (Button)this.FindName("btnType" + str);
            ImageBrush br = new ImageBrush();
            br.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
            btn.Background = br;
            btn.Tag = "1";
            // The index comes from the button name: btnType3 gives types[2].
            selectedType = types[Int16.Parse(btn.Name.ToString().Replace("btnType", "")) - 1];
            // Runs before the saved dimension button is looked up in gridDimensions below.
            getDimensions(types[Int16.Parse(btn.Name.ToString().Replace("btnType", "")) - 1]);

            // The dimension button found from the saved DIMENNAME gets the same active image and
            // Tag "1".
            btn = ((Button)gridDimensions.FindName(Calculation.Calculation.getStringFromFile(content, "DIMENNAME", true)));
            btn.Background = br;
            btn.Tag = "1";
            // The label matching the button is found by name, so btnDimenX pairs with lblDimenX.
            // Its Tag is the dimension key.
            Label lbl = (Label)gridDimensions.FindName(btn.Name.Replace("btnDimen", "lblDimen"));
            selectedDimen = getSelectedDimen(lbl.Tag.ToString());
            string dimenKey = lbl.Tag.ToString();
            selectedDimen = getSelectedDimen(dimenKey);
            strSelectedDimenName = btn.Name;
            strSelectedDimen = lbl.Tag.ToString();
            // The pitch must be set here. The sprocket lists, chain lengths and every link or
            // center-distance computation below use it.
            inp.Pitch = getSelectedPitch(dimenKey);

            // The lists are filled for the restored pitch and type before the saved texts are
            // written into the combos.
            fillSprocketsLists(inp.Pitch);
            fillNoStrandsList(selectedType);

            fillChainLengthsList();

            tbRP.Text = Calculation.Calculation.getStringFromFile(content, "RATED", true);
            tbT.Text = Calculation.Calculation.getStringFromFile(content, "TORQUE", true);
            tbSF.Text = Calculation.Calculation.getStringFromFile(content, "SF", true);
            tbSDriveR.Text = Calculation.Calculation.getStringFromFile(content, "DRIVERSPEED", true);
            cmbDriveR.Text = Calculation.Calculation.getStringFromFile(content, "DRIVERNOTEETH", true);
            tbSDriveN.Text = Calculation.Calculation.getStringFromFile(content, "DRIVENSPEED", true);
            cmbDriveN.Text = Calculation.Calculation.getStringFromFile(content, "DRIVENNOTEETH", true);
            tbCD.Text = Calculation.Calculation.getStringFromFile(content, "CD", true);
            cmbCL.Text = Calculation.Calculation.getStringFromFile(content, "LENGTH", true);
            // When the saved length has no " - links" part, the link count computed from the
            // restored center distance, tooth counts and pitch is appended.
            if (cmbCL.Text.IndexOf(" - ") < 0)
                cmbCL.Text += " - " + Calculation.Calculation.getChainLinks(Utilities.Utilities.ConvertToDouble(tbCD.Text), Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), inp.Pitch);
            cmbNS.Text = Calculation.Calculation.getStringFromFile(content, "NOSTRANDS", true);
            tbTemp.Text = Calculation.Calculation.getStringFromFile(content, "TEMPERATURE", true);
            tbShaftDriver.Text = Calculation.Calculation.getStringFromFile(content, "SHAFTDRIVER", true);
            tbShaftDriven.Text = Calculation.Calculation.getStringFromFile(content, "SHAFTDRIVEN", true);

            // The derived results are recomputed after every field is restored. setInfoLabels
            // reads tbCD and the tooth counts.
            getChainType();
            makeStep2();

            setInfoLabels();

            // Switches to the second tab to show the restored calculation.
            tabControl1.SelectedItem = tabItem2;

            try
            {
                // Redraws with the restored values. As in calcCenterDistance, the detail state is
                // cleared first.
                Drawings.singleDetails = false;
                Drawings.driveRDsgn = "";
                Drawings.driveNDsgn = "";
                Drawings.drwSingle(gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(tbCD.Text), selectedType, vSprockets);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Saves the power correction table to a .cor file. It uses the same zero-padded timestamp
        /// name, an English filter for every language, and content built by writeFilePowCorr.
        /// </summary>
        private void btnSavePowCorr_Click(object sender, RoutedEventArgs e)
        {
            // Create SaveFileDialog 
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = "cor";
            dlg.AddExtension = true;
            string mesic = DateTime.Now.Month.ToString();
            string den = DateTime.Now.Day.ToString();
            string hodina = DateTime.Now.Hour.ToString();
            string minuta = DateTime.Now.Minute.ToString();
            string sekunda = DateTime.Now.Second.ToString();
            if (mesic.Length < 2)
            {
                mesic = "0" + mesic;
            }
            if (den.Length < 2)
            {
                den = "0" + den;
            }
            if (hodina.Length < 2)
            {
                hodina = "0" + hodina;
            }
            if (minuta.Length < 2)
            {
                minuta = "0" + minuta;
            }
            if (sekunda.Length < 2)
            {
                sekunda = "0" + sekunda;
            }
            dlg.FileName = "DateTime-" + DateTime.Now.Year.ToString() + mesic + den + "_" + hodina + minuta + sekunda + ".cor";
            dlg.Filter = "CALNORA PT Chain Drive Calculation (*.cor)|*.cor";

            // Launch SaveFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();
            // Write the correction table to the selected file 
            if (result == true)
            {
                string fileName = dlg.FileName;
                File.WriteAllText(fileName, writeFilePowCorr());
            }
            e.Handled = true;
        }
    }
}
