/*
 * Recalculates one chain drive for the chain type and dimension already selected, and shows it as
 * the only row of the results grid. It looks up the dimension row, loads the chain and lookup
 * tables, then tries strand counts from 1 upward until the transferred power gives at least 92% of
 * the required service factor. From the last pass it derives forces, safety factors and the
 * maximum chain speed, and fills a ResultsData object. Warning texts from vMessages are attached
 * to that result. The method reads form state that must be set beforehand: inp, Life, vChains,
 * vMessages, vSprockets and nonStandardDesigns.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PTChainCalc.Calculation;
using PTChainCalc.Classes;
using PTChainCalc.DataClasses;
using PTChainCalc.Utilities;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for SingleSolution.xaml
    /// </summary>
    public partial class SingleSolution : Window
    {
        //Calculation for Selected Design
        private void startSolveCalculated()
        {
            //Rekalkulacija za lance iz sekcije za lance po meri
            InvalidSolution = false;
            // Both are cleared first, so the grid holds only the single result added at the end of
            // this method.
            resultSet.Clear();
            dgListOfResults.ItemsSource = null;

            // The dimension is matched by comparing the first strSelectedDimen.Length characters
            // of number with the selected text, within the selected chain type, and top 1 keeps
            // one row if several share that prefix. Single quotes are doubled so they stay inside
            // the SQL literal. int.Parse throws if the returned id text is not an integer.
            str = "select top 1 * from ChainDimensions where chaintype='" + selectedType.Replace("'", "''") + "' and left(number, " + strSelectedDimen.Length + ")='" + strSelectedDimen.Replace("'", "''") + "'";
            selectedDimen = int.Parse(Utilities.Utilities.getOneDatabaseValue(str, "id"));

            str = "select ID, name, C1, C2, C3, C4, C5, C6, C7, MultipleStrand, ChainTypeCoef, MaxSpeedCoef " +
                "from Chains where ID = '" + selectedType.Replace("'", "''") + "'";
            // Only vTypes[0] is read from here on, so this query must return a row for the type
            // code.
            vTypes = Calculation.Calculation.getViewForCalculation(str);

            //Rekalkulacija za lance iz sekcije za lance po meri
            str = "select * from ChainDimensions where id = " + selectedDimen + " and visible = -1";
            // With the visible = -1 condition, a hidden dimension gives an empty view, and every
            // later vDimensions[0] access throws.
            vDimensions = Calculation.Calculation.getViewForCalculation(str);

            // The lookup tables are loaded in full and are read later in memory through tblAprox
            // and RowFilter.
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

            // Korak 1 : Izracunavanje ukljucenog odnosa
            I_req = inp.DriveRSpeed / inp.DriveNSpeed;

            // tb_z1 is the driving sprocket's tooth count and tb_z2 the driven one's. Their order
            // matters for tb_i, tb_D1 and the W155 formula.
            tb_z1 = inp.DriveRNoTeeth;
            tb_z2 = inp.DriveNNoTeeth;

            // Reduce chain type coefficient, when chainType is equal to 'F'
            switch (selectedType)
            {
                // The 0.8 factor is used only in tb_P155. sigma_tbl uses the table's ChainTypeCoef
                // (K9) instead.
                case "F":
                    chainTypeCoef = 0.8;
                    break;
                default:
                    chainTypeCoef = 1;
                    break;
            }

            // Korak 2: Procenjuje se potreban broj reda
            // Korak 3: Iterativno procenjivanje izabranog broja reda lanca u odnosu na preniesenu snagu



            tb_i = tb_z2 / tb_z1;
            // The driven speed comes from the tooth ratio. For example, z1 = 19, z2 = 38 and 1450
            // rpm give i = 2 and n2 = 725.
            tb_n2 = inp.DriveRSpeed / tb_i;

            // If no strand count from 1 to 100 reaches 92% of the service factor, strands stays 0.
            // The result then reports 0 strands with the values of the 100th pass.
            int strands = 0;
            int i;

            for (i = 1; i <= 100; i++)
            {
                // Each pass multiplies the single-strand rated power by the multiple-strand factor
                // for i strands.
                MultipleStrand = Calculation.Calculation.CAprox(vTypes[0]["MultipleStrand"].ToString(), i, false);
                PpTable = MultipleStrand *
                          Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed, tb_n2,
                              (vTypes[0]["ID"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C1"].ToString()), Utilities.Utilities.ConvertToDouble(vTypes[0]["C2"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C3"].ToString()), Utilities.Utilities.ConvertToDouble(vTypes[0]["C4"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C5"].ToString()), Utilities.Utilities.ConvertToDouble(vTypes[0]["C6"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C7"].ToString()), Utilities.Utilities.ConvertToDouble(vDimensions[0]["K1"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vDimensions[0]["K2"].ToString()), Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), Life);

                // This is the same rating at a driving speed 10 rpm higher. A lower value means
                // the rating falls as speed rises.
                PpTableNext = MultipleStrand *
                          Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed + 10, tb_n2,
                              (vTypes[0]["ID"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C1"].ToString()), Utilities.Utilities.ConvertToDouble(vTypes[0]["C2"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C3"].ToString()), Utilities.Utilities.ConvertToDouble(vTypes[0]["C4"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C5"].ToString()), Utilities.Utilities.ConvertToDouble(vTypes[0]["C6"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vTypes[0]["C7"].ToString()), Utilities.Utilities.ConvertToDouble(vDimensions[0]["K1"].ToString()),
                              Utilities.Utilities.ConvertToDouble(vDimensions[0]["K2"].ToString()), Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), Life);

                // Poveravanje provera validnosti ulaznih podataka, da u slucaju da je max broja okretaja manji od ulaznog, preniesena snaga opada 
                // a ne raste
                if (PpTableNext < PpTable)
                {
                    // The flag is never reset inside the loop, so a drop at any strand count
                    // raises message 97.
                    InvalidSolution = true;
                }
                nmax = Math.Max(inp.DriveRSpeed, tb_n2);
                if (inp.DriveRSpeed > tb_n2)
                {
                    zmax = tb_z1;
                }
                else
                {
                    zmax = tb_z2;
                }
                // The dimension's power correction is applied before the temperature coefficient.
                // Both only scale PpTable.
                PpTable = PpTable * Utilities.Utilities.ConvertToDouble(vDimensions[0]["powercorr"].ToString());
                if (inp.Temperature != null)
                {
                    String temperature = inp.Temperature.ToString();

                    // The temperature table is searched in Celsius, so Fahrenheit input is
                    // converted first.
                    if (Properties.Settings.Default.ImperialUnits)
                    {
                        temperature = UnitConverter.ConvertFToC((double)inp.Temperature).ToString();
                    }

                    // Commas become dots so the number parses in the RowFilter expression under
                    // any culture. The interval is open at TempMin and closed at TempMax. If no
                    // row matches, PpTable is left unchanged.
                    vTempCoeff.RowFilter = temperature.Replace(",", ".") + " > TempMin and "
                                          + temperature.Replace(",", ".") + " <= TempMax ";
                    if (vTempCoeff.Count > 0)
                    {
                        PpTable = PpTable * Utilities.Utilities.ConvertToDouble(vTempCoeff[0]["TempCoeff"].ToString());
                    }
                }

                // Pitch diameter is p / sin(π/z). For example, p = 25.4 and z = 19 give about
                // 154.3, and at 1450 rpm the chain speed is π·154.3·1450/60000 ≈ 11.72.
                tb_D1 = inp.Pitch / Math.Sin(Math.PI / tb_z1);
                tb_D2 = inp.Pitch / Math.Sin(Math.PI / tb_z2);
                tb_v = (Math.PI * tb_D1 * inp.DriveRSpeed) / 60000;

                tb_C_optimal = 40 * Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());

                tb_C_req = inp.CenterDistance;

                if (Properties.Settings.Default.ImperialUnits)
                {
                    tb_C_req = UnitConverter.ConvertInchToMM(tb_C_req);
                }

                // This estimates the link count for the required centre distance. With C = 1000, p
                // = 25.4 and z = 19/38, W150 ≈ 78.74 + 28.5 + 0.23 = 107.47, X150 = 54, Y150 = 108
                // (rounded to even) and Z150 = 107.
                W150 = 2 * tb_C_req / Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) + (tb_z1 + tb_z2) / 2 +
                       Math.Pow(((tb_z2 - tb_z1) / (2 * Math.PI)), 2) * Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / tb_C_req;
                X150 = Math.Truncate((W150 / 2) + 0.5);
                Y150 = X150 * 2;
                Z150 = Math.Truncate(W150 + 0.5);

                tb_ChLinks_prop = Y150;

                // The user's link count, not the proposed Y150, drives all later values.
                tb_ChLinks = inp.NoLinks;

                // An odd link count cuts the usable power to 65%.
                if (!(tb_ChLinks % 2 == 0))
                {
                    PpTable = 0.65 * PpTable;
                }

                // PpTable is compared with the rated power in kW, so a horsepower input is
                // converted first.
                if (Properties.Settings.Default.ImperialUnits)
                {
                    actualServiceFactor = PpTable / UnitConverter.ConvertHPToKW(inp.RatedPower);
                }
                else
                {
                    actualServiceFactor = PpTable / inp.RatedPower;
                }


                // Together, these two tests stop at the first strand count where
                // actualServiceFactor >= 0.92·ServiceFactor. For example, with a required factor
                // of 1.5, an actual factor of 1.38 is accepted.
                if (actualServiceFactor >= 0.92 * inp.ServiceFactor && (actualServiceFactor < 1 * inp.ServiceFactor))
                {
                    strands = i;
                    break;
                }
                if (actualServiceFactor >= inp.ServiceFactor)
                {
                    strands = i;
                    break;
                }
            }

            // After the loop, every value comes from the last pass. The centre distance is
            // recomputed from the link count, not taken from the requested one.
            tb_L = tb_ChLinks * Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());
            tb_C = Calculation.Calculation.getCenterDistance(tb_ChLinks, tb_z1, tb_z2,
                Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()));

            if (Properties.Settings.Default.ImperialUnits)
            {
                tb_C = UnitConverter.ConvertInchToMM(tb_C);
            }


            K9 = Utilities.Utilities.ConvertToDouble(vTypes[0]["ChainTypeCoef"].ToString());

            // i_1 is the ratio expressed as 1 or more for the friction table lookup. For example,
            // 0.5 becomes 2.
            if (tb_i < 1)
            {
                i_1 = 1 / tb_i;
            }
            else
            {
                i_1 = tb_i;
            }

            C_Pitch = tb_C / Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());
            // The interpolated friction value is divided by the service factor. Multiplied by the
            // bearing pressure and the chain type coefficient, it gives the allowed pressure
            // sigma_tbl.
            K8 = Calculation.Calculation.tblAprox("PFriction", i_1, C_Pitch, "LILI", vPFriction) *
                (1/ inp.ServiceFactor);

            PiMpa = Calculation.Calculation.tblAprox("BPressure", Math.Min(tb_z1, tb_z2), tb_v, "LILI", vBPressure);
            sigma_tbl = PiMpa * K9 * K8;

            // Sve sile su u [kN]
            tb_Fu = inp.RatedPower * 1000 / tb_v;

            if (Properties.Settings.Default.ImperialUnits)
            {
                tb_Fu = (UnitConverter.ConvertHPToKW(inp.RatedPower) * 1000) / tb_v;
            }

            // The centrifugal part is mass per length q times v², and the resulting force adds it
            // to the peripheral force.
            tb_Fc = Utilities.Utilities.ConvertToDouble(vDimensions[0]["q"].ToString()) * Math.Pow(tb_v, 2);
            tb_Fr = tb_Fu + tb_Fc;

            //Provera da li je vrednost paran broj clanaka
            if (!((int)(tb_ChLinks / 2) == (tb_ChLinks / 2.0)))
            {
                tb_FB = Utilities.Utilities.ConvertToDouble(vDimensions[0]["fb"].ToString()) * 0.8;
            }
            else
            {
                tb_FB = Utilities.Utilities.ConvertToDouble(vDimensions[0]["fb"].ToString());
            }

            // Static safety is breaking load over resulting force, and dynamic safety also
            // multiplies the force by the service factor. tb_Sigma is the force over the table's f
            // value, used as the actual pressure.
            tb_Safety_S = tb_FB / tb_Fr;
            tb_Sigma = tb_Fr / Utilities.Utilities.ConvertToDouble(vDimensions[0]["f"].ToString());
            tb_Safety_D = tb_FB / (tb_Fr * inp.ServiceFactor);

            // SS_Z is the smaller tooth count and SS_RPM the higher speed. These are the worst
            // cases for the pressure and safety table lookups.
            if (tb_z1 > tb_z2)
            {
                SS_Z = tb_z2;
            }
            else
            {
                SS_Z = tb_z1;
            }

            if (inp.DriveRSpeed > tb_n2)
            {
                SS_RPM = inp.DriveRSpeed;
            }
            else
            {
                SS_RPM = tb_n2;
            }


            // This repeats the sigma_tbl lookups but uses chainTypeCoef instead of K9. Dividing by
            // tb_Sigma then gives the pressure safety factor.
            tb_P155 = Calculation.Calculation.tblAprox("BPressure", SS_Z, tb_v, "LILI", vBPressure) *
                      Calculation.Calculation.tblAprox("PFriction", i_1, tb_C / Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), "LILI", vPFriction) *
                      chainTypeCoef *
                      1 / inp.ServiceFactor;

            tb_Safety_P = tb_P155 / tb_Sigma;


            // Only types F and C keep the table's MaxSpeedCoef. Every other type uses min(0.6, 0.3
            // + pitch in inches / 2): a 12.7 pitch gives 0.55, and 25.4 gives 0.8, which is capped
            // to 0.6.
            X155 = Utilities.Utilities.ConvertToDouble(vTypes[0]["MaxSpeedCoef"].ToString());

            switch (vTypes[0]["ID"].ToString())
            {
                case "F":
                case "C":
                    X155 = X155 + 0;
                    break;
                default:
                    if (0.6 > 0.3 + (Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / 25.4) / 2)
                    {
                        X155 = 0.3 + (Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()) / 25.4) / 2;
                    }
                    else
                    {
                        X155 = 0.6;
                    }
                    break;
            }

            // This gives a limiting rotational speed from the pitch in inches, the driving tooth
            // count and Fu. Fu is scaled by 0.22481 pound-force per newton and then by 0.001.
            W155 = 1000 * Math.Pow(82.5/
                                   ((Math.Pow(7.95, Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString())/25.4))*
                                    (Math.Pow(1.0278, tb_z1))*
                                    (Math.Pow(1.323, (tb_Fu*0.22481 * 0.001)))),
                1/(1.59*(Math.Log10(Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString())/25.4))+1.873));

            // The rpm becomes revolutions per second, times the driving pitch circumference in mm,
            // divided by 1000, then scaled by X155.
            v_max = (W155 / 60) * (tb_D1 * Math.PI) / 1000 * X155;

            tb_P153 = Calculation.Calculation.tblAprox("SafetyS", Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), tb_v, "LILI", vSafetyS);
            tb_P154 = Calculation.Calculation.tblAprox("SafetyD", Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString()), SS_RPM, "LILI", vSafetyD);

            res = new ResultsData();

            res.Pitch = Utilities.Utilities.ConvertToDouble(vDimensions[0]["pitch"].ToString());
            res.NoStrands = strands;

             // vChains is a shared view, and this filter leaves it narrowed to the current type
             // after the method returns.
             vChains.RowFilter = "ID = '" + vTypes[0]["ID"].ToString() + "'";
            res.ChainType = (vChains[0]["txt"].ToString());

            if (Properties.Settings.Default.ImperialUnits)
            {
                // Double spaces are collapsed, and "-1" or "- 1" is replaced by the strand count,
                // so a name ending in "-1" with 3 strands shows "-3". Replace acts on every
                // occurrence in the name.
                res.Dimension = UnitConverter.getInchDimension(vDimensions[0]["name"].ToString().Replace("  ", " ").Replace("-1", "-" + strands.ToString()).Replace("- 1", "- " + strands.ToString()));
            }
            else
            {
                // Under a culture that uses a comma as decimal separator, the dots in the stored
                // name are shown as commas.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    res.Dimension = vDimensions[0]["name"].ToString().Replace(".", ",").Replace("  ", " ").Replace("-1", "-" + strands.ToString()).Replace("- 1", "- " + strands.ToString());
                }
                else
                {
                    res.Dimension = vDimensions[0]["name"].ToString().Replace("  ", " ").Replace("-1", "-" + strands.ToString()).Replace("- 1", "- " + strands.ToString());
                }
            }
            
            res.DriveRNoTeeth = tb_z1;
            res.DriveNNoTeeth = tb_z2;
            res.Ratio = Math.Round(tb_i, 2);
            res.DriveRSpeed = inp.DriveRSpeed;
            res.DriveNSpeed = Math.Round(tb_n2, 2);
            res.TransferredPower = Math.Round(PpTable, 2);
            res.ChainSpeed = Math.Round(tb_v, 2);
            res.MaxChainSpeed = Math.Round(v_max, 2);
            res.CenterDistance = Math.Round(tb_C, 2);
            res.ActualServiceFactor = Math.Round(actualServiceFactor, 2);
            res.StrActualServiceFactor = res.ActualServiceFactor.ToString();

            // Both sprocket designations are built from the same dimension, strand count, pitch
            // and type, differing only in tooth count.
            res.DriveRDsgn = Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[0]["number"].ToString(), strands, res.Pitch, vTypes[0]["id"].ToString(), res.DriveRNoTeeth, vSprockets);
            res.DriveNDsgn = Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[0]["number"].ToString(), strands, res.Pitch, vTypes[0]["id"].ToString(), res.DriveNNoTeeth, vSprockets);

            
            res.NoLinks = tb_ChLinks;
            res.ChainDsgn = getChainDesignation(vDimensions[0]["dsgn"].ToString().Replace("  ", " ").Replace("-1", "-" + strands.ToString()).Replace("- 1", "- " + strands.ToString()));
            res.Fu = tb_Fu;
            res.Fc = tb_Fc;
            res.FB = tb_FB;
            res.Fr = tb_Fr;
            res.SB = tb_Safety_S;
            res.SD = tb_Safety_D;
            res.p = tb_Sigma;
            res.SP = tb_Safety_P;

            res.gridMessages = "";
            res.detailMessages = "";

            // Each check appends the table text: space-separated for the grid and one line per
            // message for the details.
            if (InvalidSolution)
            {
                vMessages.RowFilter = "id = 97";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }

            // Message 98 is added when the centre distance is shorter than the sum of both pitch
            // radii.
            if (tb_C < tb_D1/2 + tb_D2/2)
            {
                vMessages.RowFilter = "id = 98";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }


            // The loop stops only once the factor reaches 92%, so this message appears exactly
            // when no strand count succeeded and strands is 0.
            if (actualServiceFactor < 0.92 * inp.ServiceFactor)
            {
                vMessages.RowFilter = "id = 99";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }


            // Message 100 marks a drive rated above 130% of the required service factor.
            if (actualServiceFactor > 1.3 * inp.ServiceFactor)
            {
                vMessages.RowFilter = "id = 100";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }

            bool isAccepted = true;
            // isAccepted becomes false when the driving designation
            // contains a listed non-standard design. In that case only message 101 is added, and
            // the catalogue checks 102 and 103 are skipped.
            for (int j = 0; j < nonStandardDesigns.Count; j++)
            {
                // This is a substring match, and only the driving sprocket's designation is
                // tested.
                if (res.DriveRDsgn.Contains(nonStandardDesigns[j].ToString()))
                {
                    isAccepted = false;
                    break;
                }
            }

            if (!isAccepted)
            {
                // Dodavanje obavestenja u slucaju da se radi o nestandardnom cevcaniku iz tabele
                vMessages.RowFilter = "id = 101";
                res.gridMessages += vMessages[0]["txt"].ToString() + " ";
                res.detailMessages += vMessages[0]["txt"].ToString() + "\r\n";
            }
            else
            {
                // Messages 102 and 103 are raised independently, one for each sprocket whose
                // designation isCALNORASprocketsDsgn does not accept.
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

            // Message 104 is added only when no other message was added, and it goes to the grid
            // text alone, so detailMessages stays empty.
            if (res.gridMessages == "")
            {
                vMessages.RowFilter = "id = 104";
                res.gridMessages += vMessages[0]["txt"].ToString();
            }

            // Dodavanje noveg rezultata u listu rezultata
            resultSet.Add(res);

            // Azuriranje korisnog interfejsa
            if (resultSet.Count > 0)
            {
                // Polja u listi predstavljaju public propertije objekata iz liste, ista stvar bi bila ukoliko bi se
                // iteriralo kroz listu
                dgListOfResults.ItemsSource = resultSet;

                // Selektovanje prvog elementa u listi, kako bi se u detaljima prikazali pokazatelji za proracun.
                dgListOfResults.SelectedIndex = 0;
            }
            else
            {
                dgListOfResults.ItemsSource = null;
            }
        }
    }
}
