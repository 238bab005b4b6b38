/*
 * Runs a four-tab wizard for sizing a chain drive and drawing its sprockets and chain. Step 1
 * needs a chain dimension; leaving it fills the sprocket-teeth and chain-length combos from
 * database queries and switches to the input tab. Step 2 checks the mandatory boxes and the
 * optional temperature before reading the input; step 3 lists results; step 4 shows details and a
 * drawing. Steps share window fields such as inp (pitch), selectedType, res and opened, plus
 * static state in Drawings and Calculation that is set just before each drawing call.
 */
namespace PTChainCalc
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using PTChainCalc.Calculation;
using PTChainCalc.Utilities;
using PTChainCalc.Classes;
using PTChainCalc.DataClasses;
using PTChainCalc.InputValidators;

    /// <summary>
    /// Interaction logic for SingleSolution.xaml
    /// </summary>
    public partial class SingleSolution : Window
    {
        #region Declarations

        /// <summary>
        /// Set in the constructor to use "." as the decimal separator; temperature text has commas
        /// swapped for dots before parsing with it, so "21,5" and "21.5" both parse to 21.5
        /// whatever the system culture.
        /// </summary>
        private NumberFormatInfo numformat = new NumberFormatInfo();
        private string str;
        private TextBox[] tbs;
        private ComboBox[] cmbs;
        /// <summary>
        /// Becomes true after the first successful pass through step 1; while true, later passes
        /// skip refilling the sprocket and chain-length lists.
        /// </summary>
        private bool opened = false;
        /// <summary>
        /// Localized "Standard" (message 93) and "Calculated" (message 92) texts; they head the
        /// strand-count combo and mark that no numeric strand count was picked.
        /// </summary>
        private string std;
        private string calc;
        private int numberOfDimen;
        private ResultsData res;
        /// <summary>
        /// Shared message view: every lookup sets RowFilter to one id and reads row 0, and the
        /// filter stays in place afterwards, so each reader must set its own filter first.
        /// </summary>
        private DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);
        private DataView vTypes;
        private DataView vDimensions;
        private DataView vTabData = Calculation.Calculation.getViewForCalculation("select ltrim(rtrim(tabdata_m.dsgn)) as dsgn, price from tabdata_m");
        private DataView vPFriction;
        private DataView vBPressure;
        private DataView vSafetyS;
        private DataView vSafetyD;
        private DataView vTempCoeff;
        private DataView vSprockets = Calculation.Calculation.getViewForCalculation("select * from CALNORASprockets");
        private DataView vTaperLocksFit = Calculation.Calculation.getViewForCalculation("select * from TaperLocksFit");
        private ArrayList[] arrCorr = new ArrayList[] {
            new ArrayList(), new ArrayList(),
            new ArrayList(), new ArrayList(),
            new ArrayList(), new ArrayList() };
        private DataView vStockItems = Calculation.Calculation.getViewForCalculation("select * from StockItems");
        private DataView vChains = Calculation.Calculation.getViewForCalculation(
            "select * from Chains_Lng where lng_id = " + Properties.Settings.Default.lngId);
        /// <summary>
        /// Empty until a chain type is picked; the sprocket query falls back to "D" while it is
        /// empty.
        /// </summary>
        private string selectedType = "";
        /// <summary>
        /// Zero means no dimension has been chosen, and the step 1 Next button refuses to continue.
        /// </summary>
        private int selectedDimen = 0;
        private string strSelectedDimen = "";
        private string strSelectedDimenName = "";
        private string ChainType = "";
        private InputDataSingle inp = new InputDataSingle();
        private double I_req;
        private double tb_z1;
        private double tb_z2;
        private double W144;
        private double W150;
        private double X155;
        private double W155;
        private double X144;
        private double X150;
        private double Y150;
        private double Z150;
        private double tb_i;
        private double tb_n2;
        private double tb_D1;
        private double tb_D2;
        private double SS_Z;
        private double SS_RPM;
        private double chainTypeCoef;
        private double actualServiceFactor;
        private double MultipleStrand;
        private double PpTable;
        private double PpTableNext;
        private double tb_v;
        private double tb_C_req;
        private double tb_C_optimal;
        private double tb_ChLinks_prop;
        private double tb_ChLinks;
        private double tb_L;
        private double tb_C;
        private double v_max;
        private double nmax;
        private double zmax;
        private double K8;
        private double K9;
        private double i_1;
        private double C_Pitch;
        private double PiMpa;
        private double sigma_tbl;
        private double tb_Safety_S;
        private double tb_Safety_D;
        private double tb_Safety_P;
        private double tb_P153;
        private double tb_P154;
        private double tb_P155;
        private double tb_Fu;
        private double tb_Fc;
        private double tb_Fr;
        private double tb_FB;
        private double tb_Sigma;
        private string[] btnTypes = new string[] {
                "btnType1", "btnType2", "btnType3", "btnType4", "btnType5", "btnType6", "btnType7", "btnType8"
            };
        private string[] types = new string[] {
                "D", "M", "F", "A", "B", "I", "L", "C"
            };
        private List<ResultsData> resultSet = new List<ResultsData>();
        private string[] btnPulleysAndSpeeds = new string[] {
                "btnSDriveR", "btnDriveR", "btnSDriveN", "btnDriveN"
            };
        private string[] btnChainAndCD = new string[] {
                "btnCD", "btnCL"
            };
        private double Life = 15000;
        /// <summary>
        /// Comma-separated designation prefixes; the constructor splits them at commas and adds
        /// each piece to nonStandardDesigns, giving 15 entries.
        /// </summary>
        string nStandardDesigns =
            "PHS 04B-,PHS 40B-,PHS 48B-,PHS 56B-,PHS 64B-,PHS 72B-,PHS 15-,PHS 25-,PHS 41-,PHS 120-,PHS 14-,PHS 160-,PHS 180-,PHS 200-,PHS 240-";
        ArrayList nonStandardDesigns = new ArrayList();
        DataTable detailsTable;
        bool InvalidSolution = false;

        #endregion

        public SingleSolution()
        {
            // Must run first, because every later line reads or wires the named controls it
            // creates.
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            vMessages.RowFilter = "id = 21";
            // The title is message 21 followed by the configured version string.
            this.Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;
            lblLang.Content = Utilities.Utilities.getOneDatabaseValue("select [name] from [Language] where id = " + Properties.Settings.Default.lngId, "name");

            #region Textbox array
            // The six mandatory text boxes; step 2 validates them as a group, and each one gets
            // the shared LostFocus handler.
            tbs = new TextBox[] {
                tbRP, tbT, tbSF, tbSDriveR, tbSDriveN, tbCD
            };
            for (int i = 0; i < tbs.Length; i++)
            {
                tbs[i].LostFocus += new System.Windows.RoutedEventHandler(
                    this.tb_LostFocus);
            }
            #endregion

            #region Standard and Calculated labels
            vMessages.RowFilter = "id = 93"; // Standard
            std = vMessages[0]["txt"].ToString();
            vMessages.RowFilter = "id = 92"; // Calculated
            calc = vMessages[0]["txt"].ToString();
            #endregion

            #region Combobox array
            // The three mandatory combo boxes, handled the same way as the text boxes above.
            cmbs = new ComboBox[] {
                cmbDriveR, cmbDriveN, cmbCL
            };
            for (int i = 0; i < cmbs.Length; i++)
            {
                cmbs[i].LostFocus += new System.Windows.RoutedEventHandler(
                    this.cmb_LostFocus);
            }

            #endregion

            makeStep1();

            setTypesHandlers();
            setPulleysAndSpeedsHandlers();
            setChainAndCDHandlers();
            initControlsAndLists();

            numformat.NumberDecimalSeparator = ".";

            string[] arr = nStandardDesigns.Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                nonStandardDesigns.Add(arr[i]);
            }

            LanguageManager.FillTranslations(this.wSingleSolutions);
            LanguageManager.FillDataGridSingle(dgListOfResults, vMessages);

            // Runs after the translations are filled in, so the unit substitutions act on the
            // final label texts.
            CorrectLabels();
        }

        #region Methods

        /// <summary>
        /// Only acts when imperial units are on: it swaps the metric unit markers in label texts
        /// for imperial ones, e.g. "(kW)" becomes "(HP)" and "(mm)" becomes "(in.)". A label
        /// without the exact marker is left as it is.
        /// </summary>
        private void CorrectLabels()
        {
            if (!Properties.Settings.Default.ImperialUnits)
            {
                return;
            }

            textBlock2.Text = textBlock2.Text.ToString().Replace("(kW)", "(HP)");
            textBlock3.Text = textBlock3.Text.ToString().Replace("(Nm)", "(lb.ft)");
            
            textBlock9.Text = textBlock9.Text.ToString().Replace("(mm)", "(in.)");
            textBlock19.Text = textBlock19.Text.ToString().Replace("(°C)", "(°F)");
            textBlockCL.Text = textBlockCL.Text.ToString().Replace("(mm)", "(in.)");
            tbNoLinksCD.Text = tbNoLinksCD.Text.ToString().Replace("(mm)", "(in.)");
            textBlock13.Text = textBlock13.Text.ToString().Replace("(mm)", "(in.)");
            textBlock14.Text = textBlock14.Text.ToString().Replace("(mm)", "(in.)");
        }

        /// <summary>
        /// Starts with the chain-length combo and the driven-speed box disabled, and sets the Tag
        /// of each matching button to "0".
        /// </summary>
        private void initControlsAndLists()
        {
            cmbCL.IsEnabled = false;
            btnCL.Tag = "0";
            
            tbSDriveN.IsEnabled = false;
            btnSDriveN.Tag = "0";

            fillChainTypesAndDimensions();
        }

        /// <summary>
        /// Fills both teeth combos with the distinct tooth counts of sprockets that match this
        /// pitch, the enabled sprocket types, the bore setting, the strand count and the chain
        /// type. The two queries are identical but get separate views, so selecting in one combo
        /// does not move the other.
        /// </summary>
        private void fillSprocketsLists(double pitch)
        {
            string strType = "";
            string strPbtb = "";
            string ch = "";

            // The chain type is matched as a substring by LIKE, so "D" matches any chaintype value
            // containing D.
            if (selectedType != "")
            {
                ch = selectedType;
            }
            else
            {
                ch = "D";
            }


            #region Check the type and pbtb settings
            // Builds the SQL IN list from the type checkboxes. For example, A and C give
            // "'A','C'", and A and B give "'A','B',", which TrimEnd turns into "'A','B'".
            if (Properties.Settings.Default.cbA)
            {
                strType += "'A',";
            }
            if (Properties.Settings.Default.cbB)
            {
                strType += "'B',";
            }
            if (Properties.Settings.Default.cbC)
            {
                strType += "'C'";
            }

            // Only one bore kind is queried: 'TB' when the setting is on, otherwise 'PB'.
            if (Properties.Settings.Default.cbTB)
            {
                strPbtb = "'TB'";
            }
            else
            {
                strPbtb = "'PB'";
            }

            if (strType == "'A',")
            {
                strType = "'A'";
            }
            if (strType == "'B',")
            {
                strType = "'B'";
            }
            strType = strType.TrimEnd(',');
            #endregion

            cmbDriveR.ItemsSource = null;
            cmbDriveN.ItemsSource = null;
            #region Number of Rows
            int nRows = 1;
            // Any text other than the two labels (in either language) or empty is taken as a typed
            // strand count and must parse as an integer; otherwise one strand is assumed.
            if (cmbNS.Text != std &&
                cmbNS.Text != calc &&
                cmbNS.Text != "" && 
                cmbNS.Text != "Standard" &&
                cmbNS.Text != "Calculated")
            {
                nRows = int.Parse(cmbNS.Text);
            }
            #endregion
            DataView vDriveRTeeth = Calculation.Calculation.getViewForCalculation(
                "select distinct noteeth from CALNORASprockets " +
                "where pitch=" + pitch.ToString().Replace(",", ".") + 
                " and [type] in (" + strType + ") and pbtb=" + strPbtb +
                " and numrows=" + nRows + 
                " and chaintype like '%" + ch + "%' " +
                "order by noteeth");
            cmbDriveR.ItemsSource = vDriveRTeeth;
            cmbDriveR.SelectedIndex = 0;

            DataView vDriveNTeeth = Calculation.Calculation.getViewForCalculation(
                "select distinct noteeth from CALNORASprockets " +
                "where pitch=" + pitch.ToString().Replace(",", ".") +
                " and [type] in (" + strType + ") and pbtb=" + strPbtb +
                " and numrows=" + nRows +
                " and chaintype like '%" + ch + "%' " +
                "order by noteeth");
            cmbDriveN.ItemsSource = vDriveNTeeth;
            cmbDriveN.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds the chain-length choices. It asks Calculation for the link count at a centre
        /// distance of 40 pitches with the chosen teeth, turns that into a length, adds 20 %, then
        /// lists every whole link count whose length does not exceed that limit, up to 1000 links.
        /// Example: pitch 10 and 50 links give 500 mm, 600 mm after the margin, so about 1 to 60
        /// links are offered.
        /// </summary>
        private void fillChainLengthsList()
        {
            double d = 0;
            d = Calculation.Calculation.getChainLinks(
                Utilities.Utilities.ConvertToDouble((40 * inp.Pitch).ToString()),
                Utilities.Utilities.ConvertToDouble(cmbDriveR.Text),
                Utilities.Utilities.ConvertToDouble(cmbDriveN.Text), inp.Pitch);
            d = Math.Round(d * inp.Pitch, 2);
            d = d * 1.20;
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("lnght", typeof(System.String));
            DataRow dr;
            for (int i = 1; i <= 1000; i++)
            {
                if (i * inp.Pitch > d)
                {
                    break;
                }
                dr = dt.NewRow();
                dr["id"] = i;
                // The display text is "length - links", with the length in inches when imperial
                // units are on; the id column keeps the link count.
                if (Properties.Settings.Default.ImperialUnits)
                {
                    dr["lnght"] = ((Math.Round(i * UnitConverter.ConvertMMToInch(inp.Pitch), 2)).ToString() + " - " + i);
                }
                else
                {
                    dr["lnght"] = (Math.Round(i * inp.Pitch, 2)).ToString() + " - " + i;
                }
                dt.Rows.Add(dr);
            }
            cmbCL.ItemsSource = dt.DefaultView;
            cmbCL.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists the strand counts stored for a chain type, with the Standard and Calculated
        /// entries placed ahead of them.
        /// </summary>
        private void fillNoStrandsList(string typeId)
        {
            cmbNS.ItemsSource = null;
            str = "select distinct Str(numrows) as nostrands, 0 as id from ChainDimensions where chaintype='" + typeId + "'";
            DataView dv = Calculation.Calculation.getViewForCalculation(str);
            dv.Sort = "nostrands";
            // Writing through the sorted view numbers the rows 1, 2, ... in sort order, and
            // ToTable copies them in that order.
            for (int i = 0; i < dv.Count; i++)
            {
                dv[i]["id"] = i + 1;
            }
            DataTable dt = dv.ToTable();
            // Calculated is inserted at position 0 and then Standard ahead of it, so the final
            // order is Standard, Calculated, then the counts, both labels with id 0; Standard is
            // preselected.
            DataRow dr = dt.NewRow();
            dr["nostrands"] = calc;
            dr["id"] = 0;
            dt.Rows.InsertAt(dr, 0);
            dr = dt.NewRow();
            dr["nostrands"] = std;
            dr["id"] = 0;
            dt.Rows.InsertAt(dr, 0);

            dv = dt.DefaultView;
            cmbNS.ItemsSource = dv;
            cmbNS.SelectedIndex = 0;
            // Editable so that a strand count can also be typed, which fillSprocketsLists then
            // parses.
            cmbNS.IsEditable = true;
        }

        #endregion

        #region events

        /// <summary>
        /// Leaves step 1 only when a dimension is chosen. On the first pass it loads the teeth
        /// lists; if the driver list comes back empty it shows message 94 (taper-bush setting) or
        /// 95 and stays, with opened still false, so the next attempt queries again.
        /// </summary>
        private void btnNext1_Click(object sender, RoutedEventArgs e)
        {
            if (selectedDimen == 0)
            {
                vMessages.RowFilter = "id=1"; // Please select the desired dimension !!!
                MessageBox.Show(
                    vMessages[0]["txt"].ToString(), Title,
                    MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            if (opened == false)
            {
                fillSprocketsLists(inp.Pitch);

                if (!cmbDriveR.HasItems)
                {
                    if (Properties.Settings.Default.cbTB)
                    {
                        vMessages.RowFilter = "id=94"; // Nothing found for these inputs !!!
                        MessageBox.Show(
                            vMessages[0]["txt"].ToString(), Title,
                            MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                    else
                    {
                        vMessages.RowFilter = "id=95";
                        MessageBox.Show(
                            vMessages[0]["txt"].ToString(), Title,
                            MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
                fillChainLengthsList();
            }
            // Every pass, not just the first, refreshes the chain type, switches to the input tab
            // and resets the centre distance.
            getChainType();
            tabControl1.SelectedItem = tabItem2;
            makeStep2();
            opened = true;

            if (Properties.Settings.Default.ImperialUnits)
            {
                // The default centre distance is 40 pitches, e.g. 400 mm for a 10 mm pitch, shown
                // in inches rounded to two decimals when imperial units are on.
                tbCD.Text = Math.Round(40 * UnitConverter.ConvertMMToInch(inp.Pitch), 2).ToString();
            }
            else
            {
                tbCD.Text = (40 * inp.Pitch).ToString();
            }
            setInfoLabels();
            #region Draw the Pulleys and Chain
            // Any exception from the length calculation or the drawing is swallowed, so the tab
            // still opens, possibly without a drawing.
            try
            {
                calcChainLength();

                // Clears the static Drawings state for a plain input preview without chosen
                // sprocket designs.
                Drawings.singleDetails = false;
                Drawings.driveRDsgn = "";
                Drawings.driveNDsgn = "";

                Drawings.drwSingle(gridDrwInput, inp.Pitch,
                    Utilities.Utilities.ConvertToDouble(cmbDriveR.Text),
                    Utilities.Utilities.ConvertToDouble(cmbDriveN.Text),
                    Utilities.Utilities.ConvertToDouble(tbCD.Text),
                    selectedType, vSprockets);
            }
            catch (Exception)
            {
            }
            #endregion
            #region Make the background white
            tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            #endregion
        }

        /// <summary>
        /// Returns to step 1; the lists already filled stay as they are because opened remains
        /// true.
        /// </summary>
        private void btnBack2_Click(object sender, RoutedEventArgs e)
        {
            Utilities.Utilities.moveFocus(tbs, cmbs);
            tabControl1.SelectedItem = tabItem1;
            makeStep1();
        }

        private void btnNext2_Click(object sender, RoutedEventArgs e)
        {
            Utilities.Utilities.moveFocus(tbs, cmbs);

            // All five checks must pass: the text boxes, the combos, the strand entry and an
            // integer tooth count in each teeth combo.
            if (!MandatoryInputValidator.ValidateTextBoxes(tbs) || 
                !MandatoryInputValidator.ValidateComboBoxes(cmbs) ||
                !MandatoryInputValidator.ValidateCmbNS(cmbNS) ||
                !MandatoryInputValidator.ValidateOneIntegerComboBox(cmbDriveR) ||
                !MandatoryInputValidator.ValidateOneIntegerComboBox(cmbDriveN))
            {
                vMessages.RowFilter = "id=2"; // Please enter all mandatory fields !!!
                MessageBox.Show(
                    vMessages[0]["txt"].ToString(), Title,
                    MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            #region Validate Temperature
            // Temperature is optional and an empty box skips this block. Text that does not parse
            // turns the box red, shows message 2 and stops. A value out of range only shows
            // message 88 and still continues.
            if (tbTemp.Text != "")
            {
                try
                {
                    double.Parse(tbTemp.Text.Replace(",", "."), numformat);
                    tbTemp.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));

                    if (Properties.Settings.Default.ImperialUnits)
                    {
                        // Imperial input is converted to °C before the check, so in both unit
                        // modes the accepted range is above -30 °C up to and including 250 °C; for
                        // example -30 is flagged and -29.9 is not.
                        if (UnitConverter.ConvertFToC(double.Parse(tbTemp.Text.Replace(",", "."), numformat)) <= -30 ||
                            UnitConverter.ConvertFToC(double.Parse(tbTemp.Text.Replace(",", "."), numformat)) > 250)
                        {
                            vMessages.RowFilter = "id=88"; // Enter the Ambient Temperature between -30 and 250 °C !!!
                            MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        if (double.Parse(tbTemp.Text.Replace(",", "."), numformat) <= -30 ||
                            double.Parse(tbTemp.Text.Replace(",", "."), numformat) > 250)
                        {
                            vMessages.RowFilter = "id=88"; // Enter the Ambient Temperature between -30 and 250 °C !!!
                            MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
                catch (Exception)
                {
                    tbTemp.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    vMessages.RowFilter = "id=2"; // Please enter all mandatory fields !!!
                    MessageBox.Show(
                        vMessages[0]["txt"].ToString(), Title,
                        MessageBoxButton.OK, MessageBoxImage.Stop);
                    e.Handled = true;
                    return;
                }
            }
            #endregion

            // Focus moves to a label before the input is read.
            label11.Focus();
            getInput();
            tabControl1.SelectedItem = tabItem3;
            makeStep3();
        }

        private void btnBack3_Click(object sender, RoutedEventArgs e)
        {
            // The result grid is emptied on the way back, so step 3 starts without stale rows.
            dgListOfResults.ItemsSource = null;
            tabControl1.SelectedItem = tabItem2;
            makeStep2();
        }

        /// <summary>
        /// Does nothing while the result list is empty; otherwise it builds and shows the details
        /// and draws the chosen sprockets from res.
        /// </summary>
        private void btnNext3_Click(object sender, RoutedEventArgs e)
        {
            if (dgListOfResults.Items.Count == 0)
            {
                return;
            }
            getDetails();
            fillDetails();

            tabControl1.SelectedItem = tabItem4;
            makeStep4();

            #region Draw the Pulleys and Chain
            try
            {
                // The strand count is placed in the static Calculation.numRows only for this
                // drawing and reset to 0 afterwards; if the drawing throws, the reset is skipped
                // and the value stays set.
                Calculation.Calculation.numRows = res.NoStrands;

                Drawings.singleDetails = true;
                // Passes the chosen sprocket designs so the detail drawing uses them, unlike the
                // blank designs used for the step 2 preview.
                Drawings.driveRDsgn = res.DriveRDsgn;
                Drawings.driveNDsgn = res.DriveNDsgn;

                Drawings.drwSingle(gridDrw, res.Pitch,
                    res.DriveRNoTeeth,
                    res.DriveNNoTeeth,
                    res.CenterDistance,
                    selectedType, vSprockets);

                Calculation.Calculation.numRows = 0;
            }
            catch (Exception)
            {
            }
            #endregion
        }

        /// <summary>
        /// Goes back to the result list; the grid is not cleared here, unlike in the step 3 back
        /// button.
        /// </summary>
        private void btnBack4_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabItem3;
            makeStep3();
        }

        #endregion
    }
}
