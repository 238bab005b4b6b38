/*
 * Works out one chain-drive solution for the selected chain type and dimension prefix and shows it
 * in the results grid. startSolveStandard loads the chain-type row, the visible dimension rows and
 * the lookup tables into DataViews. It walks the dimension rows until the achieved service factor
 * reaches the requested one, then derives forces, safety factors, speeds and designations from the
 * row it stopped on. The result goes into the shared res field, so getChainDesignation must run
 * after res.NoLinks and res.Pitch are set. fillDetails separately turns detailsTable into a
 * two-column grid of text and values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PTChainCalc.Calculation;

namespace PTChainCalc
{
    public partial class SingleSolution : Window
    {
        /// <summary>
        /// Rebuilds resultSet from scratch on each call, using the input in inp and fields shared
        /// with the rest of the window such as vMessages, vChains, vSprockets and
        /// nonStandardDesigns.
        /// </summary>
        private void startSolveStandard()
        {
            InvalidSolution = false;
            resultSet.Clear();

            // The grid is unbound first so it does not show the old result while the new one is
            // computed.
            dgListOfResults.ItemsSource = null;

            // Single quotes are doubled so the selected values stay inside the SQL string
            // literals. left(number, n) matches every dimension whose number starts with the
            // selected prefix.
            str = "select top 1 * from ChainDimensions where chaintype='" + selectedType.Replace("'", "''") +
                "' and left(number, " + strSelectedDimen.Length + ")='" + strSelectedDimen.Replace("'", "''") + "'";
            selectedDimen = int.Parse(Utilities.Utilities.getOneDatabaseValue(str, "id"));

            // Everything below reads vTypes[0], so this query is expected to return the row of the
            // selected chain type.
            str = "select ID, name, C1, C2, C3, C4, C5, C6, C7, MultipleStrand, ChainTypeCoef, MaxSpeedCoef from Chains where ID = '" + selectedType.Replace("'", "''") + "'";
            vTypes = Calculation.Calculation.getViewForCalculation(str);

            // Only dimension rows with visible = -1 are candidates, in the order the view returns
            // them; the loop below takes the first one that is strong enough.
            str =
                "select * from ChainDimensions where chaintype='" + selectedType.Replace("'", "''") +
                "' and left(number, " + strSelectedDimen.Length + ")='" + strSelectedDimen.Replace("'", "''") + "' and visible=-1";
            vDimensions = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from PFriction";
            vPFriction = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from BPressure";
            vBPressure = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from SafetyS";
            vSafetyS = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from SafetyD";
            vSafetyD = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from TemperatureCoeff";
            vTempCoeff = Calculation.Calculation.getViewForCalculation(str);

            I_req = inp.DriveRSpeed / inp.DriveNSpeed;
            tb_z1 = inp.DriveRNoTeeth;
            tb_z2 = inp.DriveNNoTeeth;
            // chainTypeCoef is used only in the tb_P155 pressure limit further down.
            switch (selectedType)
            {
                case "F":
                    chainTypeCoef = 0.8;
                    break;
                default:
                    chainTypeCoef = 1;
                    break;
            }
            // Example: z1 = 20 and z2 = 40 give a ratio of 2, so a driver at 1450 rpm gives a
            // driven speed of 725 rpm.
            tb_i = tb_z2 / tb_z1;
            tb_n2 = inp.DriveRSpeed / tb_i;

            // i keeps the index of the last row visited, so after the loop it points at the chosen
            // row, or at the last row when none was strong enough.
            int i = 0;
            for (int j = 0; j < vDimensions.Count; j++)
            {
                i = j;
                // MultipleStrand is the multiplier for this row's number of strands, read through
                // CAprox from the chain type's MultipleStrand column.
                MultipleStrand = Calculation.Calculation.CAprox(vTypes[0]["MultipleStrand"].ToString(), Utilities.Utilities.ConvertToDouble(vDimensions[j]["numrows"].ToString()), false);
                PpTable = MultipleStrand * Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed, tb_n2, vTypes[0]["ID"].ToString(),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C1"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C2"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C3"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C4"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C5"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C6"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C7"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vDimensions[j]["K1"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vDimensions[j]["K2"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()), 
                    Life);

                // Rated power is evaluated again at 10 rpm above the driver speed. If it is lower
                // there, the drive lies past the peak of the power curve and InvalidSolution is
                // set. Each row overwrites the flag, so only the final row's value counts.
                PpTableNext = MultipleStrand * Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed + 10, tb_n2, vTypes[0]["ID"].ToString(),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C1"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C2"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C3"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C4"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C5"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C6"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vTypes[0]["C7"].ToString()), 
                    Utilities.Utilities.ConvertToDouble(vDimensions[j]["K1"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vDimensions[j]["K2"].ToString()),
                    Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()), 
                    Life);

                InvalidSolution = PpTableNext < PpTable;

                // zmax takes the tooth count of whichever sprocket turns faster.
                nmax = Math.Max(inp.DriveRSpeed, tb_n2);
                if (inp.DriveRSpeed > tb_n2)
                {
                    zmax = tb_z1;
                }
                else
                {
                    zmax = tb_z2;
                }

                // The row's powercorr factor scales the table power before any temperature
                // correction.
                PpTable *= Utilities.Utilities.ConvertToDouble(vDimensions[j]["powercorr"].ToString());

                // With imperial units the temperature is converted to Celsius first. Commas become
                // dots so the RowFilter expression parses under any culture. A row matches when
                // TempMin < t <= TempMax. If no row matches, PpTable is left unchanged.
                if (inp.Temperature.HasValue)
                {
                    string tmpTemperature;
                    tmpTemperature = inp.Temperature.ToString();
                    if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
                    {
                        tmpTemperature = Classes.UnitConverter.ConvertFToC((double)inp.Temperature).ToString();
                    }

                    vTempCoeff.RowFilter = tmpTemperature.Replace(",", ".") + " > TempMin and " + tmpTemperature.Replace(",", ".") + " <= TempMax ";
                    if (vTempCoeff.Count > 0)
                    {
                        PpTable *= Utilities.Utilities.ConvertToDouble(vTempCoeff[0]["TempCoeff"].ToString());
                    }
                }

                // Pitch diameter is p / sin(π/z). For p = 25.4 and z = 20 this gives about 162.4
                // mm. Chain speed is then π·D1·n1/60000, so 1450 rpm gives about 12.33 m/s.
                tb_D1 = inp.Pitch / Math.Sin(Math.PI / tb_z1);
                tb_D2 = inp.Pitch / Math.Sin(Math.PI / tb_z2);
                tb_v = Math.PI * tb_D1 * inp.DriveRSpeed / 60000;
                // tb_C_optimal is 40 pitches of the current row.
                tb_C_optimal = 40 * Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString());
                tb_C_req = inp.CenterDistance;
                if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
                {
                    tb_C_req = Classes.UnitConverter.ConvertInchToMM(tb_C_req);
                }


                // Approximate link count for the requested centre distance. For C = 1000 mm, p =
                // 25.4, z1 = 20 and z2 = 40: 78.74 + 30 + 0.257 ≈ 109.0. X150 rounds half of that
                // to 54, so the even proposal Y150 is 108, while Z150 is the plain rounding, 109.
                W150 = 2 * tb_C_req / Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()) +
                    (tb_z1 + tb_z2) / 2 + Math.Pow((tb_z2 - tb_z1) / (2 * Math.PI), 2) * Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()) / tb_C_req;
                X150 = Math.Truncate(W150 / 2 + 0.5);
                Y150 = X150 * 2;
                Z150 = Math.Truncate(W150 + 0.5);
                tb_ChLinks_prop = Y150;
                // The solution uses the link count the user entered; the even count Y150 is kept
                // only as a proposal.
                tb_ChLinks = inp.NoLinks;

                // An odd link count cuts the usable power to 65%.
                if (tb_ChLinks % 2 != 0) PpTable = 0.65 * PpTable;
                // The achieved service factor is table power divided by rated power. With imperial
                // units the rated power is in hp and is converted to kW so both sides are in kW.
                if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
                {
                    actualServiceFactor = PpTable / Classes.UnitConverter.ConvertHPToKW(inp.RatedPower);
                }
                else
                {
                    actualServiceFactor = PpTable / inp.RatedPower;
                }
                // Together the two tests stop at the first row reaching 0.92 × the requested
                // factor. For SF = 1.5, that is any row giving 1.38 or more.
                if (actualServiceFactor >= 0.92 * inp.ServiceFactor &&
                    actualServiceFactor < 1 * inp.ServiceFactor)
                    break;
                if (actualServiceFactor >= inp.ServiceFactor)
                    break;
            }
            
            if (i > (vDimensions.Count - 1))
                return;
            

            // Chain length is links × pitch; 108 × 25.4 = 2743.2 mm.
            tb_L = tb_ChLinks * Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString());
            tb_C = Calculation.Calculation.getCenterDistance(tb_ChLinks, tb_z1, tb_z2, Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()));
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
            {
                tb_C = Classes.UnitConverter.ConvertInchToMM(tb_C);
            }
            
            K9 = Utilities.Utilities.ConvertToDouble(vTypes[0]["ChainTypeCoef"].ToString());
            // i_1 is always at least 1, so the friction table is looked up the same way for
            // speed-reducing and speed-increasing drives. A ratio of 0.5 becomes 2.
            if (tb_i < 1)
            {
                i_1 = 1 / tb_i;
            }
            else
            {
                i_1 = tb_i;
            }
            C_Pitch = tb_C / Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString());

            // K8 comes from the PFriction table, indexed by ratio and centre distance in pitches,
            // then divided by the service factor.
            K8 = Calculation.Calculation.tblAprox("PFriction", i_1, C_Pitch, "LILI", vPFriction) * (1 / inp.ServiceFactor);

            PiMpa = Calculation.Calculation.tblAprox("BPressure", Math.Min(tb_z1, tb_z2), tb_v, "LILI", vBPressure);
            // sigma_tbl is the allowed pressure: base pressure for the smaller sprocket and chain
            // speed, times the type coefficient read from the database, times K8.
            sigma_tbl = PiMpa * K9 * K8;

            // Peripheral force in N is kW × 1000 / (m/s); 5 kW at 12.33 m/s gives about 405.5 N.
            // The imperial branch recomputes it from hp converted to kW.
            tb_Fu = inp.RatedPower * 1000 / tb_v;
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
            {
                tb_Fu = Classes.UnitConverter.ConvertHPToKW(inp.RatedPower) * 1000 / tb_v;
            }
            // Centrifugal pull is the row's q times v². Fr, the total pull, is the sum of Fu and
            // Fc.
            tb_Fc = Utilities.Utilities.ConvertToDouble(vDimensions[i]["q"].ToString()) * Math.Pow(tb_v, 2);
            tb_Fr = tb_Fu + tb_Fc;
            // When tb_ChLinks / 2 is not a whole number, the breaking force from the row is cut to
            // 80%.
            if (((int)(tb_ChLinks / 2)) != tb_ChLinks / 2)
                tb_FB = Utilities.Utilities.ConvertToDouble(vDimensions[i]["fb"].ToString()) * 0.8;
            else
                tb_FB = Utilities.Utilities.ConvertToDouble(vDimensions[i]["fb"].ToString());
            // Static safety is breaking force over total pull. Dynamic safety also divides by the
            // service factor. tb_Sigma is total pull over the row's area f.
            tb_Safety_S = tb_FB / tb_Fr;
            tb_Sigma = tb_Fr / Utilities.Utilities.ConvertToDouble(vDimensions[i]["f"].ToString());
            tb_Safety_D = tb_FB / (tb_Fr * inp.ServiceFactor);

            // SS_Z is the smaller tooth count and SS_RPM the higher shaft speed; they index the
            // pressure and dynamic-safety tables.
            if (tb_z1 > tb_z2) SS_Z = tb_z2; else SS_Z = tb_z1;
            if (inp.DriveRSpeed > tb_n2) SS_RPM = inp.DriveRSpeed; else SS_RPM = tb_n2;

            // tb_P155 uses the same two table lookups as sigma_tbl, but with chainTypeCoef from
            // the selected type letter instead of K9 from the database.
            tb_P155 = Calculation.Calculation.tblAprox("BPressure", SS_Z, tb_v, "LILI", vBPressure) *
                Calculation.Calculation.tblAprox("PFriction", i_1, tb_C / Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()), "LILI", vPFriction) *
                chainTypeCoef * (1 / inp.ServiceFactor);

            tb_Safety_P = tb_P155 / tb_Sigma;

            // Types F and C keep MaxSpeedCoef as read. Every other type replaces it with the
            // smaller of 0.6 and 0.3 + pitch in inches / 2. A 25.4 mm pitch gives 0.8, so 0.6 is
            // used; a 9.525 mm pitch gives 0.4875.
            X155 = Utilities.Utilities.ConvertToDouble(vTypes[0]["MaxSpeedCoef"].ToString());
            switch (vTypes[0]["ID"].ToString())
            {
                case "F":
                    X155 = X155 + 0.0;
                    break;
                case "C":
                    X155 = X155 + 0.0;
                    break;
                default:
                    if (0.6 > 0.3 + (Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()) / 25.4) / 2)
                        X155 = 0.3 + (Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()) / 25.4) / 2;
                    else
                        X155 = 0.6;
                    break;
            }

            // The pitch and the pull are put into inch and pound-force units before this formula
            // is applied. The result is a speed in rpm; v_max below turns it into a chain speed using
            // the driver pitch diameter.
            W155 = 1000 * Math.Pow((82.5 / (Math.Pow(7.95, (Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()) / 25.4)) *
                Math.Pow(1.0278, tb_z1) *
                Math.Pow(1.323, tb_Fu * 0.22481 * 0.001))), (1 / (1.59 * Math.Log10(Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()) / 25.4) + 1.873)));
            // The rpm limit W155 becomes a chain speed in m/s: turns per second × driver
            // circumference in metres, scaled by X155.
            v_max = W155 / (60) * (tb_D1 * Math.PI) / 1000 * X155;
            // tb_P153 and tb_P154 are the required static and dynamic safeties, looked up by pitch
            // against chain speed and against the higher shaft speed.
            tb_P153 = Calculation.Calculation.tblAprox("SafetyS", Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()), tb_v, "LILI", vSafetyS);
            tb_P154 = Calculation.Calculation.tblAprox("SafetyD", Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString()), SS_RPM, "LILI", vSafetyD);

            // res is a field, so getChainDesignation can read the pitch and link count stored on
            // it below.
            res = new ResultsData();
            res.Pitch = Utilities.Utilities.ConvertToDouble(vDimensions[i]["pitch"].ToString());
            res.NoStrands = int.Parse(vDimensions[i]["numrows"].ToString());
            
            // vChains supplies the display name of the chain type for the result row.
            vChains.RowFilter = "ID = '" + vTypes[0]["ID"].ToString() + "'";
            res.ChainType = vChains[0]["txt"].ToString();
            
            // Double spaces in the dimension name become single. With imperial units the name is
            // converted to its inch form; otherwise dots become commas when the current culture
            // uses a decimal comma.
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
            {
                res.Dimension = Classes.UnitConverter.getInchDimension(vDimensions[i]["name"].ToString().Replace("  ", " "));
            }
            else
            {
                if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ","){
                    res.Dimension = vDimensions[i]["name"].ToString().Replace("  ", " ").Replace(".", ",");
                }
                else{
                    res.Dimension = vDimensions[i]["name"].ToString().Replace("  ", " ");
                }
            }

            res.DriveRNoTeeth = tb_z1;
            res.DriveNNoTeeth = tb_z2;
            // Display values are rounded to two decimals; the forces and safety factors below are
            // stored unrounded.
            res.Ratio = Math.Round(tb_i, 2);
            
            res.DriveRSpeed = inp.DriveRSpeed;
            res.DriveNSpeed = Math.Round(tb_n2, 2);
            res.TransferredPower = Math.Round(PpTable, 2);
            res.ChainSpeed = Math.Round(tb_v, 2);
            res.MaxChainSpeed = Math.Round(v_max, 2);
            res.CenterDistance = Math.Round(tb_C, 2);
            res.ActualServiceFactor = Math.Round(actualServiceFactor, 2);
            // The string form follows the current culture's decimal separator.
            res.StrActualServiceFactor = res.ActualServiceFactor.ToString();

            // Each sprocket's designation is built from the row's number, strand count, pitch,
            // chain type and that sprocket's teeth, resolved against vSprockets.
            res.DriveRDsgn = Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[i]["number"].ToString(),
                int.Parse(vDimensions[i]["numrows"].ToString()),
                res.Pitch, vTypes[0]["id"].ToString(), res.DriveRNoTeeth, vSprockets);
            
            res.DriveNDsgn = Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[i]["number"].ToString(),
                int.Parse(vDimensions[i]["numrows"].ToString()),
                res.Pitch, vTypes[0]["id"].ToString(), res.DriveNNoTeeth, vSprockets);
            res.NoLinks = tb_ChLinks;
            // Must stay after NoLinks and Pitch are set, because the length-based suffix is
            // computed from them.
            res.ChainDsgn = getChainDesignation(vDimensions[i]["dsgn"].ToString());
            res.Fu = tb_Fu;
            res.Fc = tb_Fc;
            res.FB = tb_FB;
            res.Fr = tb_Fr;
            res.SB = tb_Safety_S;
            res.SD = tb_Safety_D;
            res.p = tb_Sigma;
            res.SP = tb_Safety_P;
            // Messages accumulate: separated by spaces for the grid and by line breaks for the
            // details. Each text is read from vMessages by its id.
            res.gridMessages = "";
            res.detailMessages = "";

           if (InvalidSolution)
           {

               vMessages.RowFilter = "id = 97";
               res.gridMessages += vMessages[0]["txt"].ToString() + " ";
               res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }
            
            // Message 98 is added when the centre distance is less than the sum of the two pitch
            // radii.
            if (tb_C < (tb_D1 / 2 + tb_D2 / 2))
            {
                
                vMessages.RowFilter = "id = 98";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }
            // For SF = 1.5, message 99 appears below 1.38 and message 100 above 1.95.
            if (actualServiceFactor < 0.92 * inp.ServiceFactor)
            {
                
                vMessages.RowFilter = "id = 99";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }
            if (actualServiceFactor > 1.3 * inp.ServiceFactor)
            {
                
                vMessages.RowFilter = "id = 100";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }
            
            //Check if the solution sprocket designations are from some standard CALNORA table or not 
            bool isAccepted = true;
                // Only the driver designation is checked against the non-standard list. The first
                // match stops the search, and message 101 then replaces the two lookups below.
                foreach (object design in nonStandardDesigns)
                {
                    if (res.DriveRDsgn.Contains(design.ToString()))
                    {
                        isAccepted = false;
                        break;
                    }
                }
                
                if (!isAccepted)
                {
                    vMessages.RowFilter = "id = 101";
                    res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                    res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
                  
                }
                else
                {
                    // Messages 102 and 103 flag a driver or driven designation that
                    // isCALNORASprocketsDsgn does not find in vSprockets.
                    if (!Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveRDsgn, vSprockets))
                    {
                        
                        vMessages.RowFilter = "id = 102";
                        res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                        res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
                    }

                  if (!Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveNDsgn, vSprockets))
                    {
                        
                        vMessages.RowFilter = "id = 103";
                        res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                        res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
                    }
            }

            // Message 104 is shown only when no other message was added.
            if(res.gridMessages == "")
            {
                vMessages.RowFilter = "id = 104";
                res.gridMessages = vMessages[0]["txt"].ToString();

            }
                
            // The set holds just this one solution; binding and selecting index 0 shows its
            // details straight away.
            resultSet.Add(res);

            if (resultSet.Count > 0)
            {
                dgListOfResults.ItemsSource = resultSet;
                dgListOfResults.SelectedIndex = 0;
            }
            else
            {
                dgListOfResults.ItemsSource = null;
            }

        }

        /// <summary>
        /// Removes "..." from the row's designation and appends a length suffix: 10FT for up to
        /// 3300 mm, else 5MTR. 108 links × 25.4 = 2743.2 mm gives 10FT.
        /// </summary>
        private string getChainDesignation(string dsgn)
        {
            string result = "";
            double length = Math.Round(res.NoLinks * res.Pitch, 2);
            if (length <= 3300)
                result = dsgn.Replace("...", "") + "10FT";
            else
                result = dsgn.Replace("...", "") + "5MTR";
            return result;
        }
        /// <summary>
        /// Rewrites a base designation per chain type and appends the tooth count. For example,
        /// "16H" with type B and z = 20 gives "16B20". Type C drops the first character, takes a
        /// length based on the string without spaces minus two, and strips one leading zero: "A08B"
        /// becomes "8-1B20".
        /// </summary>
        private string getSprocketDesignation(string dsgn, string chaintype, double z)
        {
            string result = dsgn;
            switch (chaintype)
            {
                case "B":
                    result = result.Replace("H", "") + "B" + z.ToString();
                    break;
                case "I":
                    result = result.Replace("SH", "") + "B" + z.ToString();
                    break;
                case "C":
                    result = result.Substring(1, result.Replace(" ", "").Length - 2);
                    if (result.Substring(0, 1).Equals("0"))
                        result = result.Substring(1, result.Length - 1);
                    result = result + "-1B" + z.ToString();
                    break;
                case "F":
                    result = result.Substring(1, result.Length - 1) + "-1B" + z.ToString();
                    break;
                default:
                    result = result + "B" + z.ToString();
                    break;
            }
            return result;
        }        

        /// <summary>
        /// Clears and rebuilds the details grid on every call, with a fixed height of 850 and
        /// columns 280 and 120 wide.
        /// </summary>
        private void fillDetails()
        {
            grdDetails.Children.Clear();
            grdDetails.Height = 850;

            grdDetails.ColumnDefinitions.Clear();
            grdDetails.RowDefinitions.Clear();

            ColumnDefinition colDef1 = new ColumnDefinition();
            colDef1.Width = new GridLength(280);
            ColumnDefinition colDef2 = new ColumnDefinition();
            colDef2.Width = new GridLength(120);

            grdDetails.ColumnDefinitions.Add(colDef1);
            grdDetails.ColumnDefinitions.Add(colDef2);

            if (detailsTable.Rows.Count > 0)
            {
                for (int j = 0; j < detailsTable.Rows.Count; j++)
                {
                    // Rows with empty text become 16-pixel spacers, except the last row, which
                    // always sizes to its content.
                    if (j < detailsTable.Rows.Count - 1)
                        if (detailsTable.Rows[j]["txt"].ToString() != "")
                            grdDetails.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        else
                            grdDetails.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(16, GridUnitType.Pixel) });
                    else
                        grdDetails.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                    // Each row gets a wrapping Verdana text, bold when fontbold is true.
                    TextBlock tb = new TextBlock();
                    tb.FontFamily = new FontFamily("Verdana");
                    tb.FontSize = 11;
                    tb.Padding = new Thickness(0);
                    tb.TextWrapping = TextWrapping.Wrap;
                    tb.Text = detailsTable.Rows[j]["txt"].ToString();
                    if ((bool)detailsTable.Rows[j]["fontbold"])
                        tb.FontWeight = FontWeights.Bold;

                    // The value label is right-aligned in the second column. Red and Green set its
                    // colour; any other value keeps the default.
                    Label vl = new Label();
                    vl.FontFamily = new FontFamily("Verdana");
                    vl.FontSize = 11;
                    vl.Padding = new Thickness(0);
                    vl.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    vl.Content = detailsTable.Rows[j]["value"];
                    if (detailsTable.Rows[j]["fontcolor"] != null)

                        switch (detailsTable.Rows[j]["fontcolor"].ToString())
                        {
                            case "Red":
                                {
                                    vl.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                                    break;
                                }
                            case "Green":
                                {
                                    vl.Foreground = new SolidColorBrush(Color.FromRgb(0, 255, 0));
                                    break;
                                }
                        }

                    // Text and value share grid row j, so grid rows line up one-to-one with table
                    // rows.
                    Grid.SetRow(tb, j);
                    Grid.SetRow(vl, j);

                    Grid.SetColumn(tb, 0);
                    // A set cellspan lets the text run across the value column as well.
                    if (detailsTable.Rows[j]["cellspan"] != DBNull.Value)
                        Grid.SetColumnSpan(tb, 2);
                    
                    Grid.SetColumn(vl, 1);

                    grdDetails.Children.Add(tb);
                    grdDetails.Children.Add(vl);
                }
            }
        
        }
    }
}
