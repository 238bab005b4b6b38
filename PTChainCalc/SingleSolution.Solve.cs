/*
 * Handles two jobs for the single-solution window: saving and loading the power-correction
 * settings as tagged text, and running the strand-count calculation behind the Calculate button.
 * writeFilePowCorr turns the chain combos, the tooth and speed range boxes and six rows of rpm,
 * teeth and correction boxes into text. btnOpenPowCorr_Click reads a chosen file and passes it to
 * readFilePowCorr, which fills those same controls from the same key names. btnCalculate_Click
 * picks a solver from the strand combo text. startSolve loads one chain dimension row and its
 * lookup tables, works out speeds, power, forces, safety factors and maximum chain speed, and
 * shows one ResultsData row in the results grid. The solver reads and writes fields shared across
 * the partial class, so after a run they hold the last calculation.
 */
namespace PTChainCalc {
    public partial class SingleSolution : System.Windows.Window {
        /// <summary>
        /// Builds 38 entries in a fixed order: eight for the combos and range boxes, then five for
        /// each of six correction rows. readFilePowCorr looks up these same keys.
        /// </summary>
        private string writeFilePowCorr() {
            string corrString = "";
            // Each entry is one line, [key][VALUE]text[/VALUE][/key], ending in CRLF. Combos store
            // their SelectedValue and boxes store their raw Text, with nothing escaped.
            corrString += "[chainType][VALUE]" + cmbChainType.SelectedValue + "[/VALUE][/chainType]\r\n";
            corrString += "[chainSubType][VALUE]" + cmbChainSubType.SelectedValue + "[/VALUE][/chainSubType]\r\n";
            corrString += "[tbTeethRangeMin][VALUE]" + tbTeethRangeMin.Text + "[/VALUE][/tbTeethRangeMin]\r\n";
            corrString += "[tbTeethRangeMax][VALUE]" + tbTeethRangeMax.Text + "[/VALUE][/tbTeethRangeMax]\r\n";
            corrString += "[tbTeethRangeStep][VALUE]" + tbTeethRangeStep.Text + "[/VALUE][/tbTeethRangeStep]\r\n";
            corrString += "[tbSpeedRangeMin][VALUE]" + tbSpeedRangeMin.Text + "[/VALUE][/tbSpeedRangeMin]\r\n";
            corrString += "[tbSpeedRangeMax][VALUE]" + tbSpeedRangeMax.Text + "[/VALUE][/tbSpeedRangeMax]\r\n";
            corrString += "[tbSpeedRangeStep][VALUE]" + tbSpeedRangeStep.Text + "[/VALUE][/tbSpeedRangeStep]\r\n";

            // Row numbers run from 1 to 6, so the XAML must define tbRpmMin1 through tbCorr6
            // inside gridPowerCoeff2. The loop then reads .Text from each box without a null
            // check.
            for (int i = 0; i < 6; i++) {
                // FindName looks the control up by its registered name within gridPowerCoeff2's
                // name scope. The cast expects a TextBox.
                System.Windows.Controls.TextBox tb_rpmMin = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                System.Windows.Controls.TextBox tb_rpmMax = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                System.Windows.Controls.TextBox tb_teethMin = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                System.Windows.Controls.TextBox tb_teethMax = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                System.Windows.Controls.TextBox tb_corr = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbCorr" + (i + 1));

                // The key is the control name with its row suffix, for example tbRpmMin3 for the
                // third row.
                corrString += "[tbRpmMin" + (i + 1) + "][VALUE]" + tb_rpmMin.Text + "[/VALUE][/tbRpmMin" + (i + 1) + "]\r\n";
                corrString += "[tbRpmMax" + (i + 1) + "][VALUE]" + tb_rpmMax.Text + "[/VALUE][/tbRpmMax" + (i + 1) + "]\r\n";
                corrString += "[tbTeethMin" + (i + 1) + "][VALUE]" + tb_teethMin.Text + "[/VALUE][/tbTeethMin" + (i + 1) + "]\r\n";
                corrString += "[tbTeethMax" + (i + 1) + "][VALUE]" + tb_teethMax.Text + "[/VALUE][/tbTeethMax" + (i + 1) + "]\r\n";
                corrString += "[tbCorr" + (i + 1) + "][VALUE]" + tb_corr.Text + "[/VALUE][/tbCorr" + (i + 1) + "]\r\n";
            }

            return corrString;
        }

        private void btnOpenPowCorr_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The filter limits the dialog to *.cor files, and AddExtension appends "cor" when the
            // user leaves the extension off.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = "cor"; // Default file extension
            dlg.AddExtension = true;
            dlg.Filter = "CALNORA PT Chain Drive Calculation (*.cor)|*.cor"; // Filter files by extension

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true) {
                // Open document
                string filename = dlg.FileName;

                string fileContent;
                // Reads the whole file into memory so readFilePowCorr can search it for keys. The
                // using block closes the file before any control is changed.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(filename)) {
                    fileContent = sr.ReadToEnd();
                }

                // Reading back happens only when the dialog returns true. A cancelled dialog
                // leaves every control and e.Handled as they were.
                readFilePowCorr(fileContent);

                e.Handled = true;
            }
        }

        /// <summary>
        /// Restores the controls in the same order writeFilePowCorr wrote them. The chain type must
        /// come first, because the sub-type list is queried from the selected type.
        /// </summary>
        private void readFilePowCorr(string s) {
            try {
                // If getting or applying the stored chain type throws, the exception is ignored
                // and the combo keeps its current selection.
                cmbChainType.SelectedValue = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "chainType", true);
            } catch (System.Exception ex) {}

            try {
                // Clearing ItemsSource first lets the sub-type combo be rebound to a fresh view
                // for the newly selected type.
                cmbChainSubType.ItemsSource = null;
                // The union puts a '-- All --' row with ord 0 ahead of that type's sizes, and the
                // type id goes through escapeSqlValue. Sorting by ord keeps the placeholder first
                // as long as real rows have an ord of 0 or more.
                string sqlChainSubType = "select '-- All --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + escapeSqlValue(cmbChainType.SelectedValue) + "' order by ord";
                System.Data.DataView viewChainSubType = PTChainCalc.Calculation.Calculation.getViewForCalculation(sqlChainSubType);
                cmbChainSubType.ItemsSource = viewChainSubType;
                // Selecting index 0 picks the placeholder first. The stored sub-type value is
                // applied next, and any exception in this block is ignored like the one above.
                cmbChainSubType.SelectedIndex = 0;
                cmbChainSubType.SelectedValue = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "chainSubType", true);
            } catch (System.Exception ex) {}

            // These range boxes and the loop below have no try block, so an exception from
            // getStringFromFile goes up to btnOpenPowCorr_Click.
            tbTeethRangeMin.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbTeethRangeMin", true);
            tbTeethRangeMax.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbTeethRangeMax", true);
            tbTeethRangeStep.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbTeethRangeStep", true);
            tbSpeedRangeMin.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbSpeedRangeMin", true);
            tbSpeedRangeMax.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbSpeedRangeMax", true);
            tbSpeedRangeStep.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbSpeedRangeStep", true);

            // Looks up the same six rows of named boxes as the writer and fills each one from its
            // suffixed key, such as tbCorr6.
            for (int i = 0; i < 6; i++) {
                System.Windows.Controls.TextBox tb_rpmMin = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                System.Windows.Controls.TextBox tb_rpmMax = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                System.Windows.Controls.TextBox tb_teethMin = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                System.Windows.Controls.TextBox tb_teethMax = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                System.Windows.Controls.TextBox tb_corr = (System.Windows.Controls.TextBox)this.gridPowerCoeff2.FindName("tbCorr" + (i + 1));

                tb_rpmMin.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbRpmMin" + (i + 1), true);
                tb_rpmMax.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbRpmMax" + (i + 1), true);
                tb_teethMin.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbTeethMin" + (i + 1), true);
                tb_teethMax.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbTeethMax" + (i + 1), true);
                tb_corr.Text = PTChainCalc.Calculation.Calculation.getStringFromFile(s, "tbCorr" + (i + 1), true);
            }
        }

        /// <summary>
        /// Runs the whole calculation on the UI thread, showing a working cursor on the button
        /// while it runs.
        /// </summary>
        private void btnCalculate_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.btnCalculate.Cursor = PTChainCalc.Classes.CursorFactory.InitWorkingAniCursor();

            // Correction values are refreshed before any solver runs, so the solvers see the
            // current grid contents.
            fillCorrectionValues();

            // The standard choice runs the standard solver and the calculated choice searches the
            // strand count. Any other text, which is expected to be a strand count, runs startSolve
            // and becomes part of its SQL.
            if ((cmbNS.Text == std) || (cmbNS.Text == "Standard")) {
                // The std and calc fields are compared alongside the English literals, so either
                // form of the combo text picks the same solver.
                startSolveStandard();
            }
            if ((cmbNS.Text == calc) || (cmbNS.Text == "Calculated")) {
                startSolveCalculated();
            }
            if (! ((cmbNS.Text == std) || (cmbNS.Text == calc) || (cmbNS.Text == "Standard") || (cmbNS.Text == "Calculated"))) {
                startSolve();
            }

            // The cursor is set back to Hand only when the chosen solver returns normally.
            this.btnCalculate.Cursor = System.Windows.Input.Cursors.Hand;
            e.Handled = true;
        }

        /// <summary>
        /// Calculates one design for an explicit strand count. It clears earlier results, finds the
        /// matching chain dimension row, and loads the lookup views. It then works out geometry,
        /// power, forces and safety factors, and ends by binding a single ResultsData to
        /// dgListOfResults.
        /// </summary>
        private void startSolve() {
            InvalidSolution = false;
            // Clearing resultSet and unbinding the grid first means an early return leaves an
            // empty grid, not stale rows.
            resultSet.Clear();

            this.dgListOfResults.ItemsSource = null;

            // The dimension row must match the selected type, and its number must start with
            // strSelectedDimen over that string's length. numrows must equal the combo text, which
            // goes into the SQL as a number without quotes. Only the first match is used.
            str = "select top 1 * from ChainDimensions where chaintype='" + escapeSqlValue(selectedType) + "' and left(number, " + strSelectedDimen.Length + ")='" + escapeSqlValue(strSelectedDimen) + "' and numrows = " + cmbNS.Text;
            try {
                selectedDimen = int.Parse(PTChainCalc.Utilities.Utilities.getOneDatabaseValue(str, "id"));
            } catch (System.Exception ex) {
                // When no row is found or its id will not parse, message 96 from vMessages is
                // shown and the solve stops.
                vMessages.RowFilter = "id = " + 96;
                System.Windows.MessageBox.Show(vMessages[0]["txt"].ToString(), this.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information); ;
                return;
            }

            // Loads the coefficient row for the chain type, then the chosen dimension row (only if
            // visible = -1), then whole tables for friction, bearing pressure, the two safety
            // tables and temperature. Later code reads row 0 of vTypes and vDimensions.
            str = "select ID, name, C1, C2, C3, C4, C5, C6, C7, MultipleStrand, ChainTypeCoef, MaxSpeedCoef from Chains where ID = '" + escapeSqlValue(selectedType) + "'";
            vTypes = PTChainCalc.Calculation.Calculation.getViewForCalculation(str);
            str = "select * from ChainDimensions where id = " + selectedDimen + " and visible = -1";
            vDimensions = PTChainCalc.Calculation.Calculation.getViewForCalculation(str);
            str = "select * from PFriction";
            vPFriction = PTChainCalc.Calculation.Calculation.getViewForCalculation(str);
            str = "select * from BPressure";
            vBPressure = PTChainCalc.Calculation.Calculation.getViewForCalculation(str);
            str = "select * from SafetyS";
            vSafetyS = PTChainCalc.Calculation.Calculation.getViewForCalculation(str);
            str = "select * from SafetyD";
            vSafetyD = PTChainCalc.Calculation.Calculation.getViewForCalculation(str);
            str = "select * from TemperatureCoeff";
            vTempCoeff = PTChainCalc.Calculation.Calculation.getViewForCalculation(str);
            // I_req is the requested speed ratio. W144 is the driven tooth count it would need:
            // with 19 teeth at 1450 and 725 rpm, I_req = 2 and W144 = 38. X144 is the whole part
            // of W144.
            I_req = inp.DriveRSpeed / inp.DriveNSpeed;
            tb_z1 = inp.DriveRNoTeeth;
            tb_z2 = inp.DriveNNoTeeth;
            // Type "F" gets a 0.8 coefficient and every other type gets 1.0. This value is used
            // only in the allowed pressure tb_P155.
            switch (selectedType) {
                case "F":
                    chainTypeCoef = 0.8;
                    break;
                default:
                    chainTypeCoef = 1.0;
                    break;
            }
            W144 = tb_z1 * I_req;
            X144 = System.Math.Truncate(W144);
            // The actual ratio comes from the tooth counts, and the driven speed follows from it,
            // not from the requested driven speed.
            tb_i = tb_z2 / tb_z1;
            tb_n2 = inp.DriveRSpeed / tb_i;
            // Pitch diameter is pitch / sin(π/z). With a 25.4 pitch and 19 teeth, sin(0.1653) ≈
            // 0.1646, giving about 154.3.
            tb_D1 = inp.Pitch / System.Math.Sin(System.Math.PI / tb_z1);
            tb_D2 = inp.Pitch / System.Math.Sin(System.Math.PI / tb_z2);
            // The table power from getTransfferedPower is scaled by the multiple-strand factor,
            // which CAprox takes from the type's MultipleStrand value and the row's strand count.
            MultipleStrand = PTChainCalc.Calculation.Calculation.CAprox(vTypes[0]["MultipleStrand"].ToString(), PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["numrows"].ToString()), false);         
            PpTable = MultipleStrand * PTChainCalc.Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed, tb_n2, vTypes[0]["ID"].ToString(), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C1"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C2"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C3"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C4"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C5"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C6"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C7"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["K1"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["K2"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), Life);
            // The same power is worked out at the driver speed plus 10 rpm. If that power is
            // lower, the working point is where power falls as speed rises, and the solution is
            // flagged with message 97.
            PpTableNext = MultipleStrand * PTChainCalc.Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed + 10, tb_n2, vTypes[0]["ID"].ToString(), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C1"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C2"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C3"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C4"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C5"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C6"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["C7"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["K1"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["K2"].ToString()), PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), Life);

            if (PpTableNext < PpTable) {
                InvalidSolution = true;
            }

            // nmax is the faster shaft speed and zmax the tooth count of the sprocket on that
            // shaft. When the two speeds are equal, the driven count is taken.
            nmax = System.Math.Max(inp.DriveRSpeed, tb_n2);
            if (inp.DriveRSpeed > tb_n2) {
                zmax = tb_z1;
            } else {
                zmax = tb_z2;
            }

            // Applies the dimension row's powercorr factor before the temperature and odd-link
            // reductions.
            PpTable = PpTable * PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["powercorr"].ToString());

            // The temperature step is skipped when no temperature was given. Imperial input is
            // converted from °F to °C because the table bands are matched in °C.
            if (inp.Temperature != null) {
                string s = inp.Temperature.ToString();

                if (PTChainCalc.Properties.Settings.Default.ImperialUnits) {
                    s = PTChainCalc.Classes.UnitConverter.ConvertFToC((double)inp.Temperature).ToString();
                }

                // RowFilter expressions need a dot as the decimal separator, so the comma a local
                // culture may print is replaced. For 25.5 the filter is "25.5 > TempMin and 25.5
                // <= TempMax", which matches the band whose upper edge includes the value.
                vTempCoeff.RowFilter = s.Replace(",", ".") + " > TempMin and " + s.Replace(",", ".") + " <= TempMax ";
                // If no band matches, the power is left unscaled. If bands overlap, only the first
                // match is applied.
                if (vTempCoeff.Count > 0) {
                    PpTable = PpTable * PTChainCalc.Utilities.Utilities.ConvertToDouble(vTempCoeff[0]["TempCoeff"].ToString());
                }
            }

            // Chain speed is π·D1·n1/60000. A 154.3 diameter at 1450 rpm gives about 11.71.
            tb_v = System.Math.PI * tb_D1 * inp.DriveRSpeed / 60000;
            tb_C_optimal = 40 * PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());
            tb_C_req = inp.CenterDistance;
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits) {
                tb_C_req = PTChainCalc.Classes.UnitConverter.ConvertInchToMM(tb_C_req);
            }
            // W150 is the link count the required centre distance would need. Imperial input is
            // converted to millimetres first, so all terms share the pitch's units.
            W150 = 2 * tb_C_req / PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) + (tb_z1 + tb_z2) / 2 + System.Math.Pow((tb_z2 - tb_z1) / (2 * System.Math.PI), 2) * PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / tb_C_req;
            // X150 rounds half of W150 to the nearest whole number, so Y150 is the nearest even
            // link count. For W150 = 107.47, 53.74 + 0.5 truncates to 54, giving 108, and Z150
            // rounds the count itself to 107.
            X150 = System.Math.Truncate(W150 / 2.0 + 0.5);
            Y150 = (X150 * 2);
            Z150 = System.Math.Truncate(W150 + 0.5);
            tb_ChLinks_prop = Y150;
            // The rest of the calculation uses the user's link count inp.NoLinks, not the proposed
            // even count.
            tb_ChLinks = inp.NoLinks;

            // An odd link count cuts the transmissible power to 65%. This cut is applied before
            // the actual service factor is worked out.
            if (!((tb_ChLinks % 2) == 0)) {
                PpTable = 0.65 * PpTable;
            }

            // The actual service factor is available power over rated power, with imperial
            // horsepower converted to kW first. For example, 15 over 10 gives 1.5.
            if(PTChainCalc.Properties.Settings.Default.ImperialUnits)
                actualServiceFactor = PpTable / PTChainCalc.Classes.UnitConverter.ConvertHPToKW(inp.RatedPower);
            else
                actualServiceFactor = PpTable / inp.RatedPower;

            tb_L = tb_ChLinks * PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());

            // The centre distance is rebuilt from the chosen link count, not taken from the
            // requested distance. In imperial mode the result is passed through ConvertInchToMM.
            tb_C = PTChainCalc.Calculation.Calculation.getCenterDistance(tb_ChLinks, tb_z1, tb_z2, PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()));
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits) {
                tb_C = PTChainCalc.Classes.UnitConverter.ConvertInchToMM(tb_C);
            }

            K9 = PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["ChainTypeCoef"].ToString());

            // The ratio is turned so it is always 1 or more, so the friction table is read the
            // same way either way round. A ratio of 0.5 becomes 2.
            if (tb_i < 1) {
                i_1 = 1 / tb_i;
            } else {
                i_1 = tb_i;
            }

            C_Pitch = tb_C / PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());

            // K8 interpolates the friction table at that ratio and the centre distance in pitches,
            // then divides by the required service factor. PiMpa reads the bearing pressure table
            // at the smaller tooth count and the chain speed.
            K8 = PTChainCalc.Calculation.Calculation.tblAprox("PFriction", i_1, C_Pitch, "LILI", vPFriction) * (1.0 / inp.ServiceFactor);
            PiMpa = PTChainCalc.Calculation.Calculation.tblAprox("BPressure", System.Math.Min(tb_z1, tb_z2), tb_v, "LILI", vBPressure);
            sigma_tbl = PiMpa * K9 * K8;

            // The usable tension is power × 1000 / speed. In imperial mode this first value is
            // replaced by one using horsepower converted to kW.
            tb_Fu = inp.RatedPower * 1000 / tb_v;
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits) {
                tb_Fu = PTChainCalc.Classes.UnitConverter.ConvertHPToKW(inp.RatedPower) * 1000 / tb_v;
            }
            // The centrifugal part is the row's q value times speed squared. The two parts are
            // added to give the total chain force.
            tb_Fc = PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["q"].ToString()) * System.Math.Pow(tb_v, 2);
            tb_Fr = tb_Fu + tb_Fc;

            // When half the link count is not a whole number, the row's breaking force fb is taken
            // at 80%.
            if (!(((int)(tb_ChLinks / 2)) == (tb_ChLinks / 2))) {
                tb_FB = PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["fb"].ToString()) * 0.8;
            } else {
                tb_FB = PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["fb"].ToString());
            }

            // The static safety factor is breaking force over total force. The dynamic one also
            // divides by the required service factor. tb_Sigma is the total force over the row's f
            // value.
            tb_Safety_S = tb_FB / tb_Fr;
            tb_Sigma = tb_Fr / PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["f"].ToString());
            tb_Safety_D = tb_FB / (tb_Fr * inp.ServiceFactor);

            // SS_Z takes the smaller tooth count and SS_RPM the faster shaft speed. These are the
            // keys for the table lookups below.
            if (tb_z1 > tb_z2) {
                SS_Z = tb_z2;
            } else {
                SS_Z = tb_z1;
            }
            if (inp.DriveRSpeed > tb_n2) {
                SS_RPM = inp.DriveRSpeed;
            } else {
                SS_RPM = tb_n2;
            }

            // The allowed pressure uses the same bearing and friction tables as sigma_tbl, but
            // with chainTypeCoef in place of the table's ChainTypeCoef. Its ratio to tb_Sigma
            // gives the pressure safety factor.
            tb_P155 = PTChainCalc.Calculation.Calculation.tblAprox("BPressure", SS_Z, tb_v, "LILI", vBPressure) * PTChainCalc.Calculation.Calculation.tblAprox("PFriction", i_1, tb_C / (PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString())), "LILI", vPFriction) * chainTypeCoef * 1 / inp.ServiceFactor;
            tb_Safety_P = tb_P155 / tb_Sigma;

            X155 = PTChainCalc.Utilities.Utilities.ConvertToDouble(vTypes[0]["MaxSpeedCoef"].ToString());

            // Types "F" and "C" keep the table's MaxSpeedCoef. Every other type uses min(0.6, 0.3
            // + pitch/25.4/2).
            switch (vTypes[0]["ID"].ToString()) {
                case "F":
                case "C":
                    X155 = X155 + 0;
                    break;
                default:
                    // With a 12.7 pitch the formula gives 0.3 + 0.25 = 0.55, which is kept. With a
                    // 25.4 pitch it gives 0.8, so the cap of 0.6 is used.
                    if (0.6 > (0.3 + (PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / 25.4) / 2)) {
                        X155 = (0.3 + (PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / 25.4) / 2);
                    } else {
                        X155 = 0.6;
                    }
                    break;
            }

            // W155 is a speed limit from pitch in inches, driver tooth count and tension. It is
            // turned into a chain speed below using the driver circumference.
            W155 = 1000 * System.Math.Pow((82.5 / (System.Math.Pow(7.95, PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / 25.4) * System.Math.Pow(1.0278, tb_z1) * System.Math.Pow(1.323, tb_Fu * 0.22481 * 0.001))), 1 / ((1.59 * System.Math.Log10(PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / 25.4)) + 1.873));
            // Dividing by 60 and 1000 and multiplying by π·D1 gives the same units as tb_v, scaled
            // by X155.
            v_max = W155 / 60 * (tb_D1 * System.Math.PI) / 1000 * X155;

            // These values read the static and dynamic safety tables at the pitch, against chain
            // speed and against the faster shaft speed.
            tb_P153 = PTChainCalc.Calculation.Calculation.tblAprox("SafetyS", PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), tb_v, "LILI", vSafetyS);
            tb_P154 = PTChainCalc.Calculation.Calculation.tblAprox("SafetyD", PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), SS_RPM, "LILI", vSafetyD);

            // A new ResultsData is filled for each run. Shown values are rounded to two decimals,
            // while forces and safety factors are stored unrounded.
            res = new PTChainCalc.Calculation.ResultsData();
            res.Pitch = PTChainCalc.Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());
            res.NoStrands = int.Parse(vDimensions[0]["numrows"].ToString());
            // The display name for the type comes from vChains filtered by the type ID, which
            // expects a matching row to exist.
            vChains.RowFilter = "ID = '" + vTypes[0]["ID"].ToString() + "'";
            res.ChainType = vChains[0]["txt"].ToString();
            // Double spaces in the size name are collapsed. Imperial mode shows an inch
            // designation, and otherwise the decimal point becomes a comma when the current
            // culture uses one.
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits) {
                res.Dimension = PTChainCalc.Classes.UnitConverter.getInchDimension(vDimensions[0]["name"].ToString().Replace("  ", " "));
            } else {
                if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") {
                    res.Dimension = vDimensions[0]["name"].ToString().Replace("  ", " ").Replace(".", ",");
                } else {
                    res.Dimension = vDimensions[0]["name"].ToString().Replace("  ", " ");
                }
            }
            res.DriveRNoTeeth = tb_z1;
            res.DriveNNoTeeth = tb_z2;
            res.Ratio = System.Math.Round(tb_i, 2); 
            res.DriveRSpeed = inp.DriveRSpeed;
            res.DriveNSpeed = System.Math.Round(tb_n2, 2);
            res.TransferredPower = System.Math.Round(PpTable, 2);
            res.ChainSpeed = System.Math.Round(tb_v, 2);
            res.MaxChainSpeed = System.Math.Round(v_max, 2);
            res.CenterDistance = System.Math.Round(tb_C, 2);
            res.ActualServiceFactor = System.Math.Round(actualServiceFactor, 2);
            res.StrActualServiceFactor = res.ActualServiceFactor.ToString();
            // Both sprocket designations are built from the chain number, strand count, pitch,
            // type and each sprocket's tooth count, using vSprockets.
            res.DriveRDsgn = PTChainCalc.Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[0]["number"].ToString(), int.Parse(vDimensions[0]["numrows"].ToString()), res.Pitch, vTypes[0]["id"].ToString(), res.DriveRNoTeeth, vSprockets);
            res.DriveNDsgn = PTChainCalc.Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[0]["number"].ToString(), int.Parse(vDimensions[0]["numrows"].ToString()), res.Pitch, vTypes[0]["id"].ToString(), res.DriveNNoTeeth, vSprockets);
            res.NoLinks = tb_ChLinks;
            res.ChainDsgn = getChainDesignation(vDimensions[0]["dsgn"].ToString());
            res.Fu = tb_Fu;
            res.Fc = tb_Fc;
            res.FB = tb_FB;
            res.Fr = tb_Fr;
            res.SB = tb_Safety_S;
            res.SD = tb_Safety_D;
            res.p = tb_Sigma;
            res.SP = tb_Safety_P;

            // Messages are added up in two forms: space-separated for the grid and one per CRLF
            // line for the details. Each one is read by pointing the vMessages filter at a message
            // id and taking row 0.
            res.gridMessages = "";
            res.detailMessages = "";

            if (InvalidSolution) {
                vMessages.RowFilter = "id = " + 97;
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }

            // Message 98 is added when the centre distance is shorter than the sum of the two
            // pitch radii.
            if (tb_C < ((tb_D1 / 2) + (tb_D2 / 2))) {
                vMessages.RowFilter = "id = " + 98;
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }

            // With a required factor of 1.5, an actual factor below 1.38 adds message 99.
            if (actualServiceFactor < (0.92 * inp.ServiceFactor)) {
                vMessages.RowFilter = "id = " + 99;
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }

            // With the same 1.5, an actual factor above 1.95 adds message 100.
            if (actualServiceFactor > (1.30 * inp.ServiceFactor)) {
                vMessages.RowFilter = "id = " + 100;
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }


            // Only the driver designation is tested against nonStandardDesigns, by substring. A
            // hit adds message 101 and skips both catalogue checks.
            bool isAccepted = true;
            for (int i = 0; i < nonStandardDesigns.Count; i++) {
                if (res.DriveRDsgn.Contains(nonStandardDesigns[i].ToString())) {
                    isAccepted = false;
                    break;
                }
            }
            if (!isAccepted) {
                vMessages.RowFilter = "id = " + 101;
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            } else {
                // Each sprocket is checked separately against vSprockets, so one or both of
                // messages 102 and 103 may be added.
                if (!PTChainCalc.Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveRDsgn, vSprockets)) {
                    vMessages.RowFilter = "id = " + 102;
                    res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                    res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
                }
                if (!PTChainCalc.Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveNDsgn, vSprockets)) {
                    vMessages.RowFilter = "id = " + 103;
                    res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                    res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
                }
            }

            // Message 104 fills the grid text only when no other message was added. The detail
            // text stays empty in that case.
            if (res.gridMessages == "") {
                vMessages.RowFilter = "id = " + 104;
                res.gridMessages = vMessages[0]["txt"].ToString();
            }

            // The grid is bound to resultSet, which holds this one result, and its row is selected
            // so its details show.
            resultSet.Add(res);

            if (resultSet.Count > 0) {
                dgListOfResults.ItemsSource = resultSet;
                dgListOfResults.SelectedIndex = 0;
            } else {
                this.dgListOfResults.ItemsSource = null;
            }
        }

        /// <summary>
        /// Single quotes are doubled so the value stays inside a quoted SQL literal: a'b becomes
        /// a''b. Convert.ToString turns null into an empty string.
        /// </summary>
        private static string escapeSqlValue(object value) {
            return System.Convert.ToString(value).Replace("'", "''");
        }
    }
}
