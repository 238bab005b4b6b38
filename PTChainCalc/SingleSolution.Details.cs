/*
 * Builds the detail view for the solution selected in the results grid, exports it to PDF, and
 * shows stock for the chosen chain and driver sprocket. getDetails rebuilds detailsTable from
 * scratch. Each label comes from the vMessages view filtered to one message id. Values come from
 * inp and the selected ResultsData, converted to imperial units and with the label's unit tag
 * swapped when that setting is on. The PDF handler sends whatever detailsTable getDetails last
 * built, so the table must match the current selection. The stock handlers filter vStockItems,
 * format the matches through getStockInfo into a modal StockInfo dialog, and then clear the
 * filter. The views vMessages, vSprockets, vTaperLocksFit and vStockItems are shared and
 * re-filtered by these methods, and vMessages keeps whatever id filter was applied last.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PTChainCalc.Calculation;
using System.Data;
using CarlosAg.ExcelXmlWriter;
using PTChainCalc.Classes;
using System.Windows.Controls;
using PTChainCalc.PdfReports;


namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for SingleSolution.xaml
    /// </summary>
    public partial class SingleSolution : Window
    {
        /// <summary>
        /// Rows are added in a fixed order: input values, centre distance and driven speed, chain
        /// data, driver sprocket, driven sprocket, lubrication, forces and ratios, then any extra
        /// messages. Every label lookup sets vMessages.RowFilter to a single id and reads row [0],
        /// so each id used here is expected to exist in the messages table. Blank rows with empty
        /// txt and value act as spacers between sections.
        /// </summary>
        private void getDetails()
        {
            detailsTable = new System.Data.DataTable();
            DataRow dr;

            // The txt column holds the label and value holds the displayed figure or text. The
            // flags fontbold, cellspan and fontcolor tell the renderer how to draw each row: bold
            // for section headers, spanning both cells for long text, and a colour name for
            // highlighting.
            detailsTable.Columns.Add("txt", typeof(string));
            detailsTable.Columns.Add("value", typeof(string));
            detailsTable.Columns.Add("fontbold", typeof(bool));
            detailsTable.Columns.Add("cellspan", typeof(bool));
            detailsTable.Columns.Add("fontcolor", typeof(string));

            // Every result value below is read from this cast of the grid's selected item, so a
            // ResultsData row has to be selected before this runs.
            ResultsData rd = (ResultsData)this.dgListOfResults.SelectedItem;

            // Section header rows are bold and have an empty value, so only the label text shows.
            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 22";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = "";
            dr["fontbold"] = true;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 23";
            dr["txt"] = vMessages[0]["txt"];
            // In imperial mode only the label's unit tag is swapped here; the rated power value is
            // taken from inp as stored, with no conversion in this method.
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[kW]", "[HP]");
            dr["value"] = inp.RatedPower.ToString();
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 24";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[Nm]", "[lb.ft]");
            dr["value"] = inp.RatedTorque.ToString();
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 25";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = inp.ServiceFactor.ToString();
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 26";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = inp.DriveRSpeed.ToString();
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 27";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = inp.DriveNSpeed.ToString();
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            dr["txt"] = "";
            dr["value"] = "";
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 28";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = "";
            dr["fontbold"] = true;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 29";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
            // In imperial mode the centre distance is converted and rounded to 3 decimals; in
            // metric it is shown as stored, unrounded.
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(rd.CenterDistance), 3) : rd.CenterDistance;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 30";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.DriveNSpeed;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            dr["txt"] = "";
            dr["value"] = "";
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 31";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = "";
            dr["fontbold"] = true;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 32";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.ChainDsgn;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 33";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.ActualServiceFactor;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 34";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[kW]", "[HP]");
            // Transferred power is converted to HP and rounded to 2 decimals in imperial mode, and
            // left unrounded in metric mode.
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertKWToHP(rd.TransferredPower), 2) : rd.TransferredPower;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 35";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.NoLinks;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 36";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[m/s]", "[ft/min]");
            // Chain speed is rounded to 2 decimals in both unit systems; the next row applies the
            // same rule to the maximum chain speed.
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMdivideSToFootdevideMin(rd.ChainSpeed), 2) : Math.Round(rd.ChainSpeed, 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 37";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[m/s]", "[ft/min]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMdivideSToFootdevideMin(rd.MaxChainSpeed), 2) : Math.Round(rd.MaxChainSpeed, 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 38";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
            // Chain length is the number of links times the pitch, rounded to 2 decimals; for
            // example 120 links at 12.7 mm gives 1524 mm. The next row reuses this value, so it
            // stays in the display unit chosen here.
            double chainLength = Properties.Settings.Default.ImperialUnits ? (Math.Round(rd.NoLinks * UnitConverter.ConvertMMToInch(rd.Pitch), 2)) : (Math.Round(rd.NoLinks * rd.Pitch, 2));
            dr["value"] = chainLength;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 39";
            // The label for message 39 is kept in a local string because vMessages is re-filtered
            // to 40 or 41 below before the sentence is assembled.
            string strMessCL = vMessages[0]["txt"].ToString();
            if (Properties.Settings.Default.ImperialUnits)
            {
                this.vMessages.RowFilter = "id = 40";
                // The count is rounded up, so any remainder adds one more unit. The length is in
                // inches here, so the 3300 mm piece is converted too.
                dr["txt"] = strMessCL + " " + Math.Ceiling(chainLength / UnitConverter.ConvertMMToInch(3300.0)).ToString() + " " + vMessages[0]["txt"];
            }
            else if (rd.ChainDsgn.IndexOf("10FT") > 0)
            {
                // A designation containing "10FT" after its first character is counted in 3300 mm
                // pieces; for example 1524 mm gives Ceiling(0.46) = 1. IndexOf must be greater
                // than 0, so a designation that starts with "10FT" falls through to the 5000 mm
                // branch.
                this.vMessages.RowFilter = "id = 40";
                dr["txt"] = strMessCL + " " + Math.Ceiling(chainLength / 3300.0).ToString() + " " + vMessages[0]["txt"];
            }
            else
            {
                // Every other metric chain is counted in 5000 mm pieces; for example 6000 mm gives
                // Ceiling(1.2) = 2. The unit word comes from message 41 instead of 40.
                this.vMessages.RowFilter = "id = 41";
                dr["txt"] = strMessCL + " " + Math.Ceiling(chainLength / 5000.0).ToString() + " " + vMessages[0]["txt"];
            }
            dr["value"] = "";
            dr["fontbold"] = false;
            // This row carries its whole sentence in txt and an empty value, and cellspan marks it
            // to span both columns.
            dr["cellspan"] = true;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            dr["txt"] = "";
            dr["value"] = "";
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 42";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = "";
            dr["fontbold"] = true;
            detailsTable.Rows.Add(dr);

            //driver chain-wheel
            dr = detailsTable.NewRow();
            // The driver designation reuses label id 32, the same label as the chain designation
            // row. Its value turns red when isCALNORASprocketsDsgn returns false for the
            // designation checked against vSprockets.
            this.vMessages.RowFilter = "id = 32";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.DriveRDsgn;
            dr["fontbold"] = false;
            if (!Calculation.Calculation.isCALNORASprocketsDsgn(rd.DriveRDsgn, vSprockets))
                dr["fontcolor"] = "Red";
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 44";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
            // Pitch diameter is pitch divided by sin(π / teeth). For example, 12.7 mm pitch and 19
            // teeth gives 12.7 / 0.16459 ≈ 77.16 mm. In imperial mode the pitch is converted
            // before dividing, so the result is already in inches.
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(rd.Pitch) / Math.Sin(Math.PI / rd.DriveRNoTeeth), 2) : Math.Round(rd.Pitch / Math.Sin(Math.PI / rd.DriveRNoTeeth), 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 45";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.DriveRNoTeeth;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 46";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(rd.Pitch), 3) : rd.Pitch;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            // Bush rows are added only when "TB" appears after the first character of the
            // designation and vSprockets has a row for that designation. The sprocket filter is
            // cleared afterwards so later isCALNORASprocketsDsgn calls and other users of the view
            // see every row again.
            if (rd.DriveRDsgn.IndexOf("TB") > 0)
            {
                this.vSprockets.RowFilter = "dsgn = '" + rd.DriveRDsgn + "'";
                if (this.vSprockets.Count > 0)
                {
                    dr = detailsTable.NewRow();
                    this.vMessages.RowFilter = "id = 47";
                    dr["txt"] = vMessages[0]["txt"];
                    // shaft diameter
                    if (tbShaftDriver.Text != "")
                    {
                        // The bush code is "PHF TB", then the bush number from the sprocket row,
                        // then "X" and the typed shaft diameter. "MM" is appended only in metric
                        // mode, and an empty shaft box yields "..." in place of the diameter.
                        if (Properties.Settings.Default.ImperialUnits)
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriver.Text;
                        else
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriver.Text + "MM";
                    }
                    else
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...";
                        else
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...MM";
                    }
                    dr["fontbold"] = false;
                    detailsTable.Rows.Add(dr);

                    //shaft clearance fit 
                    this.vTaperLocksFit.RowFilter = "id = '" + vSprockets[0]["bushno"] + "'";
                    dr = detailsTable.NewRow();
                    this.vMessages.RowFilter = "id = 48";


                    dr["txt"] = vMessages[0]["txt"];
                    if (Properties.Settings.Default.ImperialUnits)
                        dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
                    if (Properties.Settings.Default.ImperialUnits)
                        dr["value"] = Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMin"]), 3) + " -- " + Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMax"]), 3);
                    else
                        dr["value"] = vTaperLocksFit[0]["FitMin"] + " -- " + vTaperLocksFit[0]["FitMax"];
                    dr["fontbold"] = false;
                    detailsTable.Rows.Add(dr);
                }
                this.vSprockets.RowFilter = "";
            }

            //deriven chain-wheel
            dr = detailsTable.NewRow();
            dr["txt"] = "";
            dr["value"] = "";
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 49";
            dr["txt"] = vMessages[0]["txt"]; ;
            dr["value"] = "";
            dr["fontbold"] = true;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 32";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.DriveNDsgn;
            dr["fontbold"] = false;
            if (!Calculation.Calculation.isCALNORASprocketsDsgn(rd.DriveNDsgn, vSprockets))
                dr["fontcolor"] = "Red";
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 44";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(rd.Pitch) / Math.Sin(Math.PI / rd.DriveNNoTeeth), 2) : Math.Round(rd.Pitch / Math.Sin(Math.PI / rd.DriveNNoTeeth), 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 45";
            dr["txt"] = vMessages[0]["txt"];
            dr["value"] = rd.DriveNNoTeeth;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 46";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(rd.Pitch), 3) : rd.Pitch;
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            // The same "TB" position rule and sprocket lookup apply here as for the driver, and
            // the vSprockets filter is again cleared at the end of the block.
            if (rd.DriveNDsgn.IndexOf("TB") > 0)
            {
                this.vSprockets.RowFilter = "dsgn = '" + rd.DriveNDsgn + "'";
                if (this.vSprockets.Count > 0)
                {

                    dr = detailsTable.NewRow();
                    this.vMessages.RowFilter = "id = 47";
                    dr["txt"] = vMessages[0]["txt"];
                    if (tbShaftDriven.Text != "")
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriven.Text;
                        else
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriven.Text + "MM";
                    }
                    else
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...";
                        else
                            dr["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...MM";
                    }
                    dr["fontbold"] = false;
                    detailsTable.Rows.Add(dr);

                    this.vTaperLocksFit.RowFilter = "id = '" + vSprockets[0]["bushno"] + "'";
                    dr = detailsTable.NewRow();
                    this.vMessages.RowFilter = "id = 48";

                    dr["txt"] = vMessages[0]["txt"];
                    if (Properties.Settings.Default.ImperialUnits)
                        dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
                    if (Properties.Settings.Default.ImperialUnits)
                        dr["value"] = Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMin"]), 3) + " -- " + Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMax"]), 3);
                    else
                        dr["value"] = vTaperLocksFit[0]["FitMin"] + " -- " + vTaperLocksFit[0]["FitMax"];
                    dr["fontbold"] = false;
                    detailsTable.Rows.Add(dr);

                }
                this.vSprockets.RowFilter = "";
            }

            DataView lubr = null;
            dr = detailsTable.NewRow();
            dr["txt"] = "";
            dr["value"] = "";
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);
            // The lubrication type depends on how close the chain speed is to the maximum: below
            // 60% is type 1, from 60% up to 80% is type 2, and from 80% up is type 3. For example,
            // with a maximum of 10 m/s, speeds of 5, 7 and 9 pick types 1, 2 and 3.
            if (rd.ChainSpeed < 0.6 * rd.MaxChainSpeed)
                lubr = Calculation.Calculation.getLubrication(1);
            if (rd.ChainSpeed >= 0.6 * rd.MaxChainSpeed && rd.ChainSpeed < 0.8 * rd.MaxChainSpeed)
                lubr = Calculation.Calculation.getLubrication(2);
            if (rd.ChainSpeed >= 0.8 * rd.MaxChainSpeed)
                lubr = Calculation.Calculation.getLubrication(3);
            // When the lookup returns rows, a bold spanning header joins message 50 with the
            // typestr of the first row. Each returned entry then gets its own spanning row of
            // "name - description".
            if (lubr.Count > 0)
            {
                dr = detailsTable.NewRow();
                this.vMessages.RowFilter = "id = 50";
                dr["txt"] = vMessages[0]["txt"] + " " + lubr[0]["typestr"];
                dr["value"] = "";
                dr["cellspan"] = true;
                dr["fontbold"] = true;
                detailsTable.Rows.Add(dr);

                for (int l = 0; l < lubr.Count; l++)
                {
                    dr = detailsTable.NewRow();
                    dr["txt"] = lubr[l]["name"] + " - " + lubr[l]["description"];
                    dr["value"] = "";
                    dr["cellspan"] = true;
                    dr["fontbold"] = false;
                    detailsTable.Rows.Add(dr);
                }
            }


            dr = detailsTable.NewRow();
            dr["txt"] = "";
            dr["value"] = "";
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 51";
            dr["txt"] = vMessages[0]["txt"]; ;
            dr["value"] = "";
            dr["fontbold"] = true;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 52";
            dr["txt"] = vMessages[0]["txt"]; ;
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[N]", "[lb]");
            // Each force (Fu, Fc, FB, Fr) is rounded to a whole number, in N for metric or
            // converted to lb for imperial, with the label's "[N]" swapped to match.
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(rd.Fu), 0) : Math.Round(rd.Fu, 0);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 53";
            dr["txt"] = vMessages[0]["txt"]; ;
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[N]", "[lb]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(rd.Fc), 0) : Math.Round(rd.Fc, 0);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 54";
            dr["txt"] = vMessages[0]["txt"]; ;
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[N]", "[lb]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(rd.FB), 0) : Math.Round(rd.FB, 0);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 55";
            dr["txt"] = vMessages[0]["txt"]; ;
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[N]", "[lb]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(rd.Fr), 0) : Math.Round(rd.Fr, 0);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 56";
            dr["txt"] = vMessages[0]["txt"]; ;
            // SB, SD and SP are shown rounded to 2 decimals with no unit conversion. The pressure
            // p between them is converted from MPa to psi in imperial mode.
            dr["value"] = Math.Round(rd.SB, 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 57";
            dr["txt"] = vMessages[0]["txt"]; ;
            dr["value"] = Math.Round(rd.SD, 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 58";
            dr["txt"] = vMessages[0]["txt"]; ;
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[MPa]", "[psi]");
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMPaToPsi(rd.p), 2) : Math.Round(rd.p, 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 59";
            dr["txt"] = vMessages[0]["txt"]; ;
            dr["value"] = Math.Round(rd.SP, 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            dr = detailsTable.NewRow();
            this.vMessages.RowFilter = "id = 60";
            dr["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
                dr["txt"] = dr["txt"].ToString().Replace("[mm]", "[in.]");
            // This row shows 2% of the centre distance, rounded to 2 decimals; for example 500 mm
            // gives 10 mm.
            dr["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(0.02 * UnitConverter.ConvertMMToInch(rd.CenterDistance), 2) : Math.Round(0.02 * rd.CenterDistance, 2);
            dr["fontbold"] = false;
            detailsTable.Rows.Add(dr);

            // Extra calculation messages are added only when the selected result has a non-empty
            // detailMessages. They come after a spacer as one row marked to span both columns.
            if (rd.detailMessages != "")
            {
                dr = detailsTable.NewRow();
                dr["txt"] = "";
                dr["value"] = "";
                dr["fontbold"] = false;
                detailsTable.Rows.Add(dr);

                dr = detailsTable.NewRow();
                dr["txt"] = rd.detailMessages;
                dr["value"] = "";
                dr["cellspan"] = 2;
                dr["fontbold"] = false;
                detailsTable.Rows.Add(dr);
            }
        }


        /// <summary>
        /// The PDF export receives the current detailsTable together with the chain and sprocket
        /// designations and the raw shaft box texts. After the call, the static err flag on
        /// PdfReports decides whether to show the warning from message 87.
        /// </summary>
        private void btnPdfSingle_Click(object sender, RoutedEventArgs e)
        {
            ResultsData rd = (ResultsData)this.dgListOfResults.SelectedItem;

            PdfReports.PdfReports.pdfSingleSolution(this.detailsTable, rd.ChainDsgn, rd.DriveRDsgn, rd.DriveNDsgn, tbShaftDriver.Text, tbShaftDriven.Text, this.vMessages);
            if (PdfReports.PdfReports.err)
            {
                this.vMessages.RowFilter = "id = 87";
                MessageBox.Show(vMessages[0]["txt"].ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            
            // Marking the event handled stops it from routing any further once the export has been
            // attempted.
            e.Handled = true;
        }

        /// <summary>
        /// The chain stock filter matches products starting "PHC " plus strSelectedDimen and "-".
        /// When cmbNS holds a specific entry rather than the std or calc choices or their English
        /// texts, that entry is added to the prefix as well. Entries whose qty is the string '0'
        /// are excluded.
        /// </summary>
        private void textBlockCL_MouseUp(object sender, MouseEventArgs e)
        {

            if (this.cmbNS.Text != std && this.cmbNS.Text != calc && this.cmbNS.Text != "Standard" && this.cmbNS.Text != "Calculated")
            {
                this.vStockItems.RowFilter = "product like 'PHC " + strSelectedDimen + "-" + this.cmbNS.Text.Trim() + "%' and qty <> '0'";
            }
            else {
                this.vStockItems.RowFilter = "product like 'PHC " + strSelectedDimen + "-%' and qty <> '0'";
            }

            StockInfo StockDlg = new StockInfo();

            // An empty result from getStockInfo is replaced by message 20 alone; otherwise message
            // 105 is placed above the listing after a blank line. The stock filter is cleared
            // before the modal dialog opens.
            StockDlg.textBlockStock.Text = getStockInfo(this.vStockItems);
            if (StockDlg.textBlockStock.Text == "")
            {
                this.vMessages.RowFilter = "id = 20";
                StockDlg.textBlockStock.Text = vMessages[0]["txt"] + "\n";
            }
            else
            {
                this.vMessages.RowFilter = "id = 105";
                StockDlg.textBlockStock.Text = vMessages[0]["txt"] + "\n\n" + StockDlg.textBlockStock.Text;
            }

            this.vStockItems.RowFilter = "";

            StockDlg.ShowDialog();
            e.Handled = true;
        }

        /// <summary>
        /// The sprocket stock filter uses the same product prefix rules with "PHS " and adds a
        /// check on the ending. DataView SUBSTRING is 1-based, so starting at len(product) - (L -
        /// 1) with length L takes the last L characters, which must equal cmbDriveR.Text. The
        /// character just before them must not be a digit. For example, with "19" the filter
        /// accepts an ending "-19" but rejects "119", so a count of 19 teeth is not confused with
        /// 119.
        /// </summary>
        private void textBlockDriveR_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.cmbNS.Text != std && this.cmbNS.Text != calc && this.cmbNS.Text != "Standard" && this.cmbNS.Text != "Calculated")
            {
                this.vStockItems.RowFilter = "product like 'PHS " + strSelectedDimen + "-" + this.cmbNS.Text.Trim() +
                                              "%' and substring(product, len(product) - " + (int.Parse(this.cmbDriveR.Text.Length.ToString()) - 1).ToString() + ", " +
                                                this.cmbDriveR.Text.Length + ") = '" + this.cmbDriveR.Text + "' and substring(product, len(product) - " + int.Parse(this.cmbDriveR.Text.Length.ToString()).ToString() + ", 1) not in ('0', '1', '2', '3', '4', '5', '6', '7', '8', '9') and qty <> '0'";
            }
            else
            {
                this.vStockItems.RowFilter = "product like 'PHS " + strSelectedDimen + "-%' and substring(product, len(product) - " + (int.Parse(this.cmbDriveR.Text.Length.ToString()) - 1).ToString() + ", " +
                                                this.cmbDriveR.Text.Length + ") = '" + this.cmbDriveR.Text + "' and substring(product, len(product) - " + int.Parse(this.cmbDriveR.Text.Length.ToString()).ToString() + ", 1) not in ('0', '1', '2', '3', '4', '5', '6', '7', '8', '9') and qty <> '0'";
            }

            StockInfo StockDlg = new StockInfo();
            // The message and reset steps match the chain handler: message 20 when nothing is in
            // stock, message 105 above the listing otherwise, and the vStockItems filter cleared
            // before the dialog opens.
            StockDlg.textBlockStock.Text = getStockInfo(this.vStockItems);
            if (StockDlg.textBlockStock.Text == "")
            {
                this.vMessages.RowFilter = "id = 20";
                StockDlg.textBlockStock.Text = vMessages[0]["txt"] + "\n";
            }
            else
            {
                this.vMessages.RowFilter = "id = 105";
                StockDlg.textBlockStock.Text = vMessages[0]["txt"] + "\n\n" + StockDlg.textBlockStock.Text;
            }

            this.vStockItems.RowFilter = "";

            StockDlg.ShowDialog();
            e.Handled = true;
        }
    }
}
