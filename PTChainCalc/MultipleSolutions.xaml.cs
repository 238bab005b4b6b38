/*
 * Runs a three-step chain drive selection window. The first tab collects power, speeds, center
 * distance, tooth range and the chosen chain type letters, and getInput copies them into an
 * InputData object. startSolve then walks every selected chain type, every visible dimension row
 * and every smaller-sprocket tooth count, computing ratings, forces and safeties, and keeps the
 * candidates that pass its filters in resultSet. Those results are priced, sorted and bound to
 * dgListOfResults, and getDetails and fillDetails turn the selected one into a details grid that
 * the PDF export also reads. A separate tab turns tooth and speed ranges plus user correction
 * bands into a spreadsheet of power ratings. Many fields are scratch state that startSolve writes
 * and isCorrect reads, and the single vMessages view is re-filtered by id before every localized
 * text lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PTChainCalc.Classes;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for MultipleSolutions.xaml
    /// </summary>
    public partial class MultipleSolutions : Window
    {
        /// <summary>
        /// Localized label for the result count, taken from message 9 in the constructor. Every
        /// place that resets or fills tbTotal puts it in front of the count, for example tot + "
        /// 0".
        /// </summary>
        string tot = "";
        /// <summary>
        /// Chain type letters picked on the first tab. checkSelection rebuilds this as a new list
        /// each time, and getInput hands that list to inp.SelectedChains, so inp keeps pointing at
        /// the older list until getInput runs again.
        /// </summary>
        ArrayList selectedTypes;

        /// <summary>
        /// Comma-separated input text box names, split into an array once when the window is built.
        /// </summary>
        string[] inputTextBoxes = "tbRP,tbSF,tbSDriveR,tbSDriveN,tbSDriveNTol,tbCD,tbCDTolPlus,tbCDTolMinus,tbDriveRmin,tbDriveRmax".Split(',');
        /// <summary>
        /// The four mandatory decimal inputs: power, service factor, driver speed and driven speed.
        /// btnNext1_Click validates them together, and each of them also gets a LostFocus check.
        /// </summary>
        TextBox[] tbs;
        /// <summary>
        /// Minimum and maximum smaller-sprocket tooth counts. They go through the integer validator
        /// because getInput reads them with int.Parse.
        /// </summary>
        TextBox[] tbsInt;

        /// <summary>
        /// Validated inputs held in metric units. getInput fills it, and startSolve and getDetails
        /// read it.
        /// </summary>
        DataClasses.InputData inp;
        /// <summary>
        /// Shared view of localized messages. Callers set RowFilter to one id and read row 0, so
        /// each lookup depends on the filter it has just set, and that filter stays in place until
        /// the next lookup changes it.
        /// </summary>
        DataView vMessages;
        /// <summary>
        /// Scratch string that several methods reuse for SQL text, type letters and help text. Its
        /// value between calls means nothing, except that readFile uses it to carry a button number
        /// out of its switch.
        /// </summary>
        string str;
        /// <summary>
        /// Designation and price rows from tabdata_m, with designations trimmed. startSolve filters
        /// it by exact designation to add up a price.
        /// </summary>
        DataView vTabData;
        /// <summary>
        /// Six power-correction bands, one per row of the correction grid. fillCorrectionValues
        /// sets each slot either to five doubles (rpm min, rpm max, teeth min, teeth max, percent)
        /// or to null.
        /// </summary>
        ArrayList[] arrCorr;
        /// <summary>
        /// Stock item rows. When the stock-only toggle is on, a result survives only if at least
        /// three product rows match its chain and two sprocket designations.
        /// </summary>
        DataView vStockItems;
        /// <summary>
        /// All sprocket rows. They are used for sprocket designations, the standard-design check,
        /// the drawing and the bushing lookups, and getDetails clears its RowFilter after filtering
        /// it.
        /// </summary>
        DataView vSprockets;
        /// <summary>
        /// Bushing fit ranges keyed by bushing number, read for FitMin and FitMax in the details
        /// table.
        /// </summary>
        DataView vTaperLocksFit;
        /// <summary>
        /// Chain names in the current language, filtered by ID to fill each result's chain type
        /// text.
        /// </summary>
        DataView vChains;
        /// <summary>
        /// Comma-separated designation fragments. The constructor splits them into
        /// nonStandardDesigns, and getDetails flags a driver sprocket whose designation contains
        /// any of them.
        /// </summary>
        private string nStandardDesigns;
        private ArrayList nonStandardDesigns;
        /// <summary>
        /// Bullet list of the design rules that isCorrect found broken for the current candidate,
        /// headed by message 74. It is empty when every rule holds, and it is copied onto each
        /// stored result.
        /// </summary>
        private string recDesignLimits;
        /// <summary>
        /// Reusable builder for isCorrect's bullet lines, cleared at the start of every call.
        /// </summary>
        StringBuilder sb;
        /// <summary>
        /// A freshly constructed NumberFormatInfo uses '.' as its decimal separator whatever the
        /// current culture is. Temperature parsing therefore replaces ',' with '.' before calling
        /// double.Parse, so "25,5" and "25.5" both parse.
        /// </summary>
        System.Globalization.NumberFormatInfo numformat;

        /// <summary>
        /// Views reloaded for each calculation. vTypes holds the selected chain types with C1..C7
        /// and the strand spec, and vDimensions holds the visible dimension rows of the type being
        /// scanned. The rest are lookup tables passed to tblAprox or used for the temperature band
        /// filter.
        /// </summary>
        private DataView vTypes;
        private DataView vDimensions;
        private DataView vPFriction;
        private DataView vBPressure;
        private DataView vSafetyS;
        private DataView vSafetyD;
        private DataView vTempCoeff;
        /// <summary>
        /// Tooth step of the smaller-sprocket loop. It is 2 when only odd counts are wanted and 1
        /// otherwise, and it is forced to 1 when the range shrinks to a single value.
        /// </summary>
        private int z1_step;
        /// <summary>
        /// Required ratio, driver speed divided by driven speed.
        /// </summary>
        double I_req;
        /// <summary>
        /// Count of visible dimension rows for the current type, read from the database before
        /// vDimensions is loaded.
        /// </summary>
        private int maxRows;
        /// <summary>
        /// Driver and driven tooth counts of the candidate being tested. isCorrect reads both, so
        /// startSolve must set them before calling it.
        /// </summary>
        double tb_z1;
        double tb_z2;
        /// <summary>
        /// Bounds of the smaller-sprocket loop. They are reset from inp for each chain type because
        /// the odd-only adjustment changes them.
        /// </summary>
        double z1_min;
        double z1_max;

        /// <summary>
        /// Intermediate values of startSolve, overwritten for every candidate. The 144 group gives
        /// the driven tooth count, the 150 group the link count, and the 155 group the speed-limit
        /// factor and limiting rpm.
        /// </summary>
        private double W144;
        private double W150;
        private double X155;
        private double W155;
        private double X144;
        private double Y144;
        private double Z144;
        private double X150;
        private double Y150;
        private double Z150;
        /// <summary>
        /// Ratio, driven speed and pitch diameters of the current candidate. Each pitch diameter is
        /// the pitch divided by sin(pi/teeth).
        /// </summary>
        private double tb_i;
        private double tb_n2;
        private double tb_D1;
        private double tb_D2;
        /// <summary>
        /// Smaller of the two tooth counts and larger of the two speeds. They feed the bearing
        /// pressure lookup and the dynamic safety lookup.
        /// </summary>
        private double SS_Z;
        private double SS_RPM;
        /// <summary>
        /// 0.8 for chain type F and 1 for all others. It scales the permissible pressure tb_P155.
        /// </summary>
        private double chainTypeCoef;
        /// <summary>
        /// Transferred power divided by rated power, taken after every derating factor has been
        /// applied.
        /// </summary>
        private double actualServiceFactor;
        /// <summary>
        /// Strand multiplier from CAprox for the row's strand count. It is applied to both the
        /// rating and the next-speed rating.
        /// </summary>
        private double MultipleStrand;
        /// <summary>
        /// Rating of the candidate. It starts as the table rating and is then multiplied by the
        /// row's power correction, the temperature coefficient and, for an odd link count, 0.65.
        /// </summary>
        private double PpTable;

        /// <summary>
        /// Rating at driver speed plus 10 rpm. It is compared with PpTable to discard candidates
        /// whose rating falls as speed rises.
        /// </summary>
        private double PpTableNext;
        /// <summary>
        /// Chain speed in m/s, required and optimal center distances in mm, proposed and chosen
        /// link counts, chain length, and the center distance recomputed from the links.
        /// </summary>
        private double tb_v;
        private double tb_C_req;
        private double tb_C_optimal;
        private double tb_ChLinks_prop;
        private double tb_ChLinks;
        private double tb_L;
        private double tb_C;
        /// <summary>
        /// Maximum permitted chain speed in m/s, compared with tb_v by isCorrect.
        /// </summary>
        private double v_max;
        /// <summary>
        /// K8 is the interpolated friction table value divided by the service factor, and K9 is the
        /// chain type coefficient from vTypes. Together with PiMpa they give sigma_tbl.
        /// </summary>
        private double K8;
        private double K9;
        /// <summary>
        /// Ratio flipped so it is at least 1 (0.5 becomes 2) for the friction table lookup.
        /// </summary>
        private double i_1;
        /// <summary>
        /// Recomputed center distance expressed in pitches.
        /// </summary>
        private double C_Pitch;
        /// <summary>
        /// Bearing pressure table value for the smaller tooth count and the chain speed. A value
        /// below 5 excludes the candidate.
        /// </summary>
        private double PiMpa;
        private double sigma_tbl;
        /// <summary>
        /// Static, dynamic and pressure safety factors. isCorrect compares them with tb_P153,
        /// tb_P154 and 1.
        /// </summary>
        private double tb_Safety_S;
        private double tb_Safety_D;
        private double tb_Safety_P;
        /// <summary>
        /// Table minimums for static safety (by pitch and chain speed) and dynamic safety (by pitch
        /// and the larger rpm), plus the permissible pressure tb_P155.
        /// </summary>
        private double tb_P153;
        private double tb_P154;
        private double tb_P155;
        /// <summary>
        /// Forces in newtons: the peripheral force from power and speed, the centrifugal force
        /// q·v², their sum, and the breaking force, which is cut by 20% for an odd link count.
        /// </summary>
        private double tb_Fu;
        private double tb_Fc;
        private double tb_Fr;
        private double tb_FB;
        /// <summary>
        /// Pressure on the chain: the resultant force divided by the row's f value.
        /// </summary>
        private double tb_Sigma;

        /// <summary>
        /// Life in hours passed to getTransfferedPower, set to 15000 in the constructor.
        /// </summary>
        private double Life;
        /// <summary>
        /// Exclusion flags, each set to 1 when a candidate falls outside one range. Any flag that
        /// is set drops the candidate, whatever limitList says.
        /// </summary>
        private int X131;
        private int X132;
        private int X133;
        private int X134;
        private int X135;
        private int X136;
        private int X137;
        /// <summary>
        /// Sum of the chain and sprocket prices of the candidate being stored.
        /// </summary>
        double price;
        /// <summary>
        /// Copy of the limit-list toggle, read when Calculate is pressed. When it is true, a
        /// candidate that fails isCorrect is skipped rather than kept with a limits note.
        /// </summary>
        private bool limitList;
        /// <summary>
        /// Whether a price row was found for the chain and for each sprocket. A missing one gives
        /// the result the 1000000000 price.
        /// </summary>
        private bool chainExists;
        private bool sprocket1Exists;
        private bool sprocket2Exists;
        /// <summary>
        /// Candidate being built. getChainDesignation reads its link count and pitch through this
        /// field, so those two must be set before the designation is.
        /// </summary>
        Calculation.ResultsData res;
        /// <summary>
        /// Kept candidates, cleared at each solve. sortedResultSet is a deferred price ordering of
        /// this list, and it is what the grid and the list PDF read.
        /// </summary>
        List<Calculation.ResultsData> resultSet;
        IOrderedEnumerable<Calculation.ResultsData> sortedResultSet;

        /// <summary>
        /// Details rows for the selected result. getDetails builds them, and fillDetails and the
        /// single-solution PDF read them.
        /// </summary>
        private DataTable detailsTable;


        /// <summary>
        /// Loads the lookup views, sets up state and builds the language-dependent UI. The views
        /// are queried before InitializeComponent, while anything that touches named controls has
        /// to come after it.
        /// </summary>
        public MultipleSolutions()
        {
            inp = new DataClasses.InputData();

            // Messages in the language chosen in settings. Every later text lookup filters this
            // same view.
            vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

            // Six empty correction lists, so arrCorr has entries before fillCorrectionValues first
            // runs.
            arrCorr = new ArrayList[6];
            arrCorr[0] = new ArrayList();
            arrCorr[1] = new ArrayList();
            arrCorr[2] = new ArrayList();
            arrCorr[3] = new ArrayList();
            arrCorr[4] = new ArrayList();
            arrCorr[5] = new ArrayList();

            // The sprocket, bushing-fit and localized chain views stay loaded for the whole life
            // of the window.
            vSprockets = Calculation.Calculation.getViewForCalculation("select * from CALNORASprockets");
            vTaperLocksFit = Calculation.Calculation.getViewForCalculation("select * from TaperLocksFit");
            vChains = Calculation.Calculation.getViewForCalculation("select * from Chains_Lng where lng_id = " + Properties.Settings.Default.lngId);

            nStandardDesigns = "PHS 04B-,PHS 40B-,PHS 48B-,PHS 56B-,PHS 64B-,PHS 72B-,PHS 15-,PHS 25-,PHS 41-,PHS 120-,PHS 14-,PHS 160-,PHS 180-,PHS 200-,PHS 240-";
            nonStandardDesigns = new ArrayList();
            recDesignLimits = "";
            sb = new StringBuilder();
            numformat = new System.Globalization.NumberFormatInfo();

            // Default life of 15000 hours, zero price, and the limit list off until Calculate
            // reads the toggle.
            Life = 15000;
            price = 0;
            limitList = false;

            resultSet = new List<Calculation.ResultsData>();

            InitializeComponent();
            // Message 21 is the window title, followed by the version from settings.
            vMessages.RowFilter = "id = 21";
            
            Title = vMessages[0]["txt"] + " " + Properties.Settings.Default.version;
            // Shows the name of the current language, read from the Language table by id.
            lblLang.Content = Utilities.Utilities.getOneDatabaseValue("select [name] from [Language] where id = " + Properties.Settings.Default.lngId, "name");

            #region work with textboxes
            // Only the four mandatory decimal inputs get the LostFocus validation handler. The
            // tolerance and temperature boxes are checked only when Next is pressed.
            tbs = new System.Windows.Controls.TextBox[4];
            tbs[0] = tbRP;
            tbs[1] = tbSF;
            tbs[2] = tbSDriveR;
            tbs[3] = tbSDriveN;

            for (int i = 0; i < tbs.Length; i++)
            {
                tbs[i].LostFocus += new RoutedEventHandler(tb_LostFocus);
            }

            tbsInt = new System.Windows.Controls.TextBox[2];
            tbsInt[0] = tbDriveRmin;
            tbsInt[1] = tbDriveRmax;
            #endregion work with textboxes

            // Designations are trimmed in SQL so that the exact-match RowFilters in startSolve can
            // find them.
            vTabData = Calculation.Calculation.getViewForCalculation("select ltrim(rtrim(tabdata_m.dsgn)) as dsgn, price from tabdata_m");
            vStockItems = Calculation.Calculation.getViewForCalculation("select * from StockItems");

            // Shows step one and fills the chain type and subtype combos on the power-ratings tab.
            makeStep1();
            fillChainTypesAndDimensions();
            // Copies the designation fragments into the list that getDetails searches.
            String[] arstr = nStandardDesigns.Split(',');
            for (int i = 0; i < arstr.Length; i++)
            {
                nonStandardDesigns.Add(arstr[i]);
            }

            // Keeps the total-count label, then clears the filter.
            vMessages.RowFilter = "id=9";
            tot = vMessages[0]["txt"].ToString();
            vMessages.RowFilter = "";

            // Translates the window and the grid headers. CorrectLabels edits the header text
            // these calls set, so it has to run after them.
            Classes.LanguageManager.FillTranslations(wMultipleSolutions);
            Classes.LanguageManager.FillDataGridMulti(dgListOfResults, vMessages);
            CorrectLabels();
        }

        /* Zmeni popisky na MultipleSolutions okne dle jednotek a setupu */
        private void CorrectLabels()
        {
            // In imperial mode this swaps unit suffixes in grid headers 5, 6 and 7 and in five
            // labels. The indexes tie it to the grid's column order, and text without the metric
            // suffix is left as it is.
            if (Properties.Settings.Default.ImperialUnits)
            {
                //Change datagrid columns descriptions
                dgListOfResults.Columns[5].Header = dgListOfResults.Columns[5].Header.ToString().Replace("(kW)", "(HP)");
                dgListOfResults.Columns[6].Header = dgListOfResults.Columns[6].Header.ToString().Replace("(m/s)", "(ft/min)");
                dgListOfResults.Columns[7].Header = dgListOfResults.Columns[7].Header.ToString().Replace("(mm)", "(in.)");

                label1.Text = label1.Text.ToString().Replace("(kW)", "(HP)");
                label8.Text = label8.Text.ToString().Replace("(mm)", "(in.)");
                label18.Text = label18.Text.ToString().Replace("(°C)", "(°F)");
                label118.Text = label118.Text.ToString().Replace("(mm)", "(in.)");
                label119.Text = label119.Text.ToString().Replace("(mm)", "(in.)");
            }
        }

        /// <summary>
        /// Validates step one in a fixed order and stops at the first failure with a localized
        /// error. The order is: type selection, mandatory decimals, the integer tooth range, the
        /// entered center distance and its tolerances, the driven speed tolerance, and temperature.
        /// On success it builds inp and moves to the results tab.
        /// </summary>
        private void btnNext1_Click(object sender, RoutedEventArgs e)
        {
            // At least one chain type button must be active. checkSelection also refreshes
            // selectedTypes.
            if (!checkSelection())
            {
                vMessages.RowFilter = "id=1";
                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                return;
            }
            if (!InputValidators.MandatoryInputValidator.ValidateTextBoxes(tbs))
            {
                vMessages.RowFilter = "id=2";
                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                return;
            }
            if (!InputValidators.MandatoryInputValidator.ValidateIntegerTextBoxes(tbsInt))
            {
                vMessages.RowFilter = "id=2";
                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                return;
            }

            // Center distance is required only when the entered option is on. Each tolerance is
            // validated only if something was typed in it.
            if (rbEntered.IsChecked.Value)
            {
                if (!InputValidators.MandatoryInputValidator.ValidateOneTextBox(tbCD))
                {
                    vMessages.RowFilter = "id=2";
                    MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    e.Handled = true;
                    return;
                }
            }
            if (rbEntered.IsChecked.Value && tbCDTolPlus.Text != "")
            {
                if (!InputValidators.MandatoryInputValidator.ValidateOneTextBox(tbCDTolPlus))
                {
                    vMessages.RowFilter = "id=2";
                    MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    e.Handled = true;
                    return;
                }
            }
            if (rbEntered.IsChecked.Value && tbCDTolMinus.Text != "")
            {
                if (!InputValidators.MandatoryInputValidator.ValidateOneTextBox(tbCDTolMinus))
                {
                    vMessages.RowFilter = "id=2";
                    MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    e.Handled = true;
                    return;
                }
            }
            if (tbSDriveNTol.Text != "")
            {
                if (!InputValidators.MandatoryInputValidator.ValidateOneTextBox(tbSDriveNTol))
                {
                    vMessages.RowFilter = "id=2";
                    MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    e.Handled = true;
                    return;
                }
            }

            // Clears any error tint left on the mandatory boxes once all of them have passed.
            for (int i = 0; i < tbs.Length; i++)
            {
                tbs[i].Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            }

            // Temperature is optional. A value outside -30 to 250 °C only shows an information
            // message and the step continues; in imperial mode it is converted first, so 500 °F
            // becomes 260 °C. A value that cannot be parsed tints the box and stops the step.
            if (tbTemp.Text != "")
            {
                try
                {
                    // The parse is only a check; the value itself is read again later by getInput.
                    double.Parse(tbTemp.Text.Replace(",", "."), numformat);
                    tbTemp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                        {
                            if (UnitConverter.ConvertFToC(double.Parse(tbTemp.Text.Replace(",", "."), numformat)) <= -30 || UnitConverter.ConvertFToC(double.Parse(tbTemp.Text.Replace(",", "."), numformat)) > 250)
                            {
                                vMessages.RowFilter = "id=88";
                                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                        else
                        {
                            if (double.Parse(tbTemp.Text.Replace(",", "."), numformat) <= -30 || double.Parse(tbTemp.Text.Replace(",", "."), numformat) > 250)
                            {
                                vMessages.RowFilter = "id=88";
                                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    tbTemp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xd6, 0xd6));
                    vMessages.RowFilter = "id=2";
                    MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    e.Handled = true;
                    return;
                }
            }

            //made inp object with inputs to this object
            getInput();

            // Inputs are captured before the step changes. The correction bands are refreshed too,
            // and earlier results are cleared because they were computed from the old inputs.
            tabControl1.SelectedItem = tabItem3;
            makeStep2();
            fillCorrectionValues();
            dgListOfResults.ItemsSource = null;
            tbTotal.Text = tot + " 0";
        }

        /// <summary>
        /// Returns to the input tab. makeStep1 also clears the results list and the total.
        /// </summary>
        private void btnBack2_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabItem1;
            makeStep1();
        }

        /// <summary>
        /// Shows the results tab with all three step labels active. The third step label also leads
        /// here.
        /// </summary>
        private void btnNext2_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabItem3;
            makeStep3();

            e.Handled = true;
        }

        /// <summary>
        /// Goes back to the inputs, which also discards the listed results.
        /// </summary>
        private void btnBack3_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabItem1;
            makeStep1();
            e.Handled = true;
        }

        /// <summary>
        /// Opens the details tab for the selected result, and does nothing when the grid is empty.
        /// getDetails must run before fillDetails, because fillDetails lays out the table that
        /// getDetails builds.
        /// </summary>
        private void btnNext3_Click(object sender, RoutedEventArgs e)
        {
            if (dgListOfResults.Items.Count == 0)
            {
                e.Handled = true;
                return;
            }
            else
            {
                tabControl1.SelectedItem = tabItem4;
                getDetails();
                fillDetails();
                makeStep3();
                // The selected row is read again to draw the sprockets and chain.
                Calculation.ResultsData res = (Calculation.ResultsData)dgListOfResults.SelectedItem;
                Classes.Drawings.drwMulti(gridDrw, res, vSprockets);

                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns from the details tab to the results tab. The results stay bound.
        /// </summary>
        private void btnBack4_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabItem3;
            makeStep2();

            e.Handled = true;
        }

        /// <summary>
        /// Highlights step one in the step bar and disables the other step labels. Unlike the other
        /// step methods it also unbinds the results and resets the total, so every way back to the
        /// inputs discards the list.
        /// </summary>
        private void makeStep1()
        {
            img0.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-leftcorner-1.jpg") as ImageSource;
            img1.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg1.jpg") as ImageSource;
            img01.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-10.jpg") as ImageSource;
            img2.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img02.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img3.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img03.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-lrightcorner-0_.jpg") as ImageSource;

            lbl1.IsEnabled = true;
            lbl1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl2.IsEnabled = false;
            lbl2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));
            lbl3.IsEnabled = false;
            lbl3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));

            dgListOfResults.ItemsSource = null;
            tbTotal.Text = tot + " 0";
        }

        /// <summary>
        /// Highlights step two: labels one and two are active, label three is grayed.
        /// </summary>
        private void makeStep2()
        {
            img0.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-leftcorner-0.jpg") as ImageSource;
            img1.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img01.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-01.jpg") as ImageSource;
            img2.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg1.jpg") as ImageSource;
            img02.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-10.jpg") as ImageSource;
            img3.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img03.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-lrightcorner-0_.jpg") as ImageSource;

            lbl1.IsEnabled = true;
            lbl1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl2.IsEnabled = true;
            lbl2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl3.IsEnabled = false;
            lbl3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));
        }

        /// <summary>
        /// Highlights step three with all step labels active.
        /// </summary>
        private void makeStep3()
        {
            img0.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-leftcorner-0.jpg") as ImageSource;
            img1.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img01.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img2.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img02.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-01.jpg") as ImageSource;
            img3.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg1.jpg") as ImageSource;
            img03.Source = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/stepnav-lrightcorner-1_.jpg") as ImageSource;

            lbl1.IsEnabled = true;
            lbl1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl2.IsEnabled = true;
            lbl2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl3.IsEnabled = true;
            lbl3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
        }

        /// <summary>
        /// Step labels reuse the button handlers. Label one goes back to the inputs, label two
        /// re-runs the step-one validation, and label three shows the results step.
        /// </summary>
        private void lbl1_MouseUp(object sender, RoutedEventArgs e)
        {
            btnBack2_Click(null, null);
        }

        private void lbl2_MouseUp(object sender, RoutedEventArgs e)
        {
            btnNext1_Click(sender, e);
        }

        private void lbl3_MouseUp(object sender, RoutedEventArgs e)
        {
            btnNext2_Click(sender, e);
        }

        /// <summary>
        /// Opens a new main window and closes this one, dropping all state held here.
        /// </summary>
        private void imgHome_MouseUp(object sender, RoutedEventArgs e)
        {
            MainWindow nwMain = new MainWindow();
            nwMain.Show();
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Opens the additional settings dialog modally with its units group hidden, so units
        /// cannot be switched from inside this window.
        /// </summary>
        private void tbSprocketsSelection_MouseUp(object sender, RoutedEventArgs e)
        {
            AdditionalSettings adds = new AdditionalSettings();
            adds.gbUnits.Visibility = Visibility.Collapsed;
            adds.ShowDialog();
            e.Handled = true;
        }

        /// <summary>
        /// Shows the recommended design limits dialog modally.
        /// </summary>
        private void lblShowLimits_Click(object sender, RoutedEventArgs e)
        {
            RecDesignLimits recDesLimits = new RecDesignLimits();
            recDesLimits.ShowDialog();
        }

        /// <summary>
        /// Reads the eight type buttons inside chainSelection1; a button is active when its Tag is
        /// "1". Button n maps to a letter: 1 D, 2 M, 3 F, 4 A, 5 B, 6 I, 7 L, 8 C. It returns
        /// whether any letter was collected. readFile uses the reverse mapping, so the two must
        /// change together.
        /// </summary>
        private bool checkSelection()
        {
            selectedTypes = new ArrayList();

            for (int i = 1; i <= 8; i++)
            {
                System.Windows.Controls.Button btn = (System.Windows.Controls.Button)chainSelection1.FindName("btnType" + i);
                if ((String)btn.Tag == "1")
                {
                    switch (i)
                    {
                        case 1:
                            {
                                str = "D";
                                break;
                            }
                        case 2:
                            {
                                str = "M";
                                break;
                            }
                        case 3:
                            {
                                str = "F";
                                break;
                            }
                        case 4:
                            {
                                str = "A";
                                break;
                            }
                        case 5:
                            {
                                str = "B";
                                break;
                            }
                        case 6:
                            {
                                str = "I";
                                break;
                            }
                        case 7:
                            {
                                str = "L";
                                break;
                            }
                        case 8:
                            {
                                str = "C";
                                break;
                            }
                    }
                    // str carries the letter out of the switch; every i from 1 to 8 has a case.
                    selectedTypes.Add(str);
                }
            }
            return Utilities.Utilities.isNonEmptyArrayList(selectedTypes);
        }

        /// <summary>
        /// Runs the single-box validator when a mandatory box loses focus. Its result is not used
        /// and both branches only mark the event handled, so any visible effect comes from
        /// ValidateOneTextBox itself.
        /// </summary>
        protected void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            //Validate if all mandatory textboxes are filled
            TextBox tbLostFocus = (TextBox)sender;

            if (InputValidators.MandatoryInputValidator.ValidateOneTextBox(tbLostFocus))
            {
                e.Handled = true; ;
            }
            else
            {
                e.Handled = true; ;
            }
        }

        /// <summary>
        /// Choosing the optimal center distance disables the value and tolerance boxes. Their text
        /// is kept and is still saved by writeFile.
        /// </summary>
        private void rbOptimal_Checked(object sender, RoutedEventArgs e)
        {
            tbCD.IsEnabled = false;
            tbCDTolPlus.IsEnabled = false;
            tbCDTolMinus.IsEnabled = false;

            e.Handled = true;
        }

        /// <summary>
        /// Choosing an entered center distance enables the three boxes and puts focus on the value
        /// box.
        /// </summary>
        private void rbEntered_Checked(object sender, RoutedEventArgs e)
        {
            tbCD.IsEnabled = true;
            tbCDTolPlus.IsEnabled = true;
            tbCDTolMinus.IsEnabled = true;
            tbCD.Focus();

            e.Handled = true;
        }

        /// <summary>
        /// Tints the temperature box light red when its text does not parse (after ',' becomes '.')
        /// and white when it does. An empty box fails the parse but is left untinted.
        /// </summary>
        protected void tbTemp_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox s = (TextBox)sender;

            try
            {
                double.Parse(s.Text.Replace(",", "."), numformat);
                s.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            }
            catch (Exception)
            {
                if (s.Text != "")
                {
                    s.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xd6, 0xd6));
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Copies the validated text into inp, converting to metric when the imperial setting is
        /// on: power from HP to kW and center distance from inches to mm. Optional fields become
        /// null when empty. Temperature is stored as typed, in °F under imperial units, and
        /// startSolve converts it for the table lookup.
        /// </summary>
        private void getInput()
        {
            //choosen chain types
            inp.SelectedChains = selectedTypes;

            inp.RatedPower = Properties.Settings.Default.ImperialUnits ? UnitConverter.ConvertHPToKW(Utilities.Utilities.ConvertToDouble(tbRP.Text)) : Utilities.Utilities.ConvertToDouble(tbRP.Text);
            inp.ServiceFactor = Utilities.Utilities.ConvertToDouble(tbSF.Text);
            inp.DriveRSpeed = Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);
            inp.DriveNSpeed = Utilities.Utilities.ConvertToDouble(tbSDriveN.Text);
            // Torque in Nm from kW and rpm, rounded to 2 places. For example, 7.5 kW at 1450 rpm
            // gives 7.5·9550/1450 = 49.40.
            inp.RatedTorque = Math.Round((inp.RatedPower * 9550) / inp.DriveRSpeed, 2);

            // Radio choices become codes that startSolve compares: "E" or "EO" for the links, and
            // "O" or "EO" for each sprocket's teeth.
            if (rbNoLinksE.IsChecked.Value)
            {
                inp.NoLinks = "E";
            }
            else
            {
                inp.NoLinks = "EO";
            }

            if (rbDriveRNoTeethO.IsChecked.Value)
            {
                inp.DriveRNoTeeth = "O";
            }
            else
            {
                inp.DriveRNoTeeth = "EO";
            }

            if (rbDriveNNoTeethO.IsChecked.Value)
            {
                inp.DriveNNoTeeth = "O";
            }
            else
            {
                inp.DriveNNoTeeth = "EO";
            }

            // Mode "E" keeps the entered center distance in mm. Mode "O" stores 0, and startSolve
            // uses 40 pitches instead.
            if (rbEntered.IsChecked.Value)
            {
                inp.CenterDistanceOptimal = "E";
                inp.CenterDistance = Properties.Settings.Default.ImperialUnits ? UnitConverter.ConvertInchToMM(Utilities.Utilities.ConvertToDouble(tbCD.Text)) : Utilities.Utilities.ConvertToDouble(tbCD.Text);
            }
            else
            {
                inp.CenterDistanceOptimal = "O";
                inp.CenterDistance = 0;
            }
            // int.Parse is used here because these boxes already passed the integer validator.
            inp.SmallerSprocketTeethMin = int.Parse(tbDriveRmin.Text);
            inp.SmallerSprocketTeethMax = int.Parse(tbDriveRmax.Text);

            if (tbTemp.Text != "")
            {
                inp.Temperature = Utilities.Utilities.ConvertToDouble(tbTemp.Text);
            }
            else
            {
                inp.Temperature = null;
            }

            if (tbSDriveNTol.Text != "")
            {
                inp.DriveNSpeedTol = Utilities.Utilities.ConvertToDouble(tbSDriveNTol.Text);
            }
            else
            {
                inp.DriveNSpeedTol = null;
            }
            if (tbCDTolPlus.Text != "")
            {
                inp.CenterDistanceTolPlus = Utilities.Utilities.ConvertToDouble(tbCDTolPlus.Text);
            }
            else
            {
                inp.CenterDistanceTolPlus = null;
            }
            if (tbCDTolMinus.Text != "")
            {
                inp.CenterDistanceTolMinus = Utilities.Utilities.ConvertToDouble(tbCDTolMinus.Text);
            }
            else
            {
                inp.CenterDistanceTolMinus = null;
            }
        }

        /// <summary>
        /// Clears every step-one input and tint, restores the default radio choices, empties both
        /// shaft boxes and deselects all chain types. readFile calls it first so that a loaded file
        /// starts from a blank form.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            tbRP.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbRP.Text = "";
            tbSF.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbSF.Text = "";
            tbSDriveR.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbSDriveR.Text = "";
            tbSDriveN.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbSDriveN.Text = "";
            tbSDriveNTol.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbSDriveNTol.Text = "";

            tbCD.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbCD.Text = "";
            tbCDTolPlus.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbCDTolPlus.Text = "";
            tbCDTolMinus.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbCDTolMinus.Text = "";

            tbDriveRmin.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbDriveRmin.Text = "";
            tbDriveRmax.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbDriveRmax.Text = "";

            tbTemp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbTemp.Text = "";

            rbNoLinksE.IsChecked = true;
            rbDriveRNoTeethO.IsChecked = true;
            rbDriveNNoTeethO.IsChecked = true;
            rbOptimal.IsChecked = true;

            tbShaftDriver.Text = "";
            tbShaftDriver.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            tbShaftDriven.Text = "";
            tbShaftDriven.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));

            chainSelection1.deselectAll_Click(null, null);
        }

        /// <summary>
        /// Rebuilds the six correction bands from the grid rows tbRpmMin1..tbCorr6. A row whose
        /// five boxes are all filled and numeric gives [rpmMin, rpmMax, teethMin, teethMax,
        /// percent]. Otherwise its slot becomes null and getPowerRatings skips it.
        /// </summary>
        private void fillCorrectionValues()
        {
            for (int i = 0; i < 6; i++)
            {
                arrCorr[i] = new ArrayList();
                TextBox tbRpmMin = (TextBox)gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                TextBox tbRpmMax = (TextBox)gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                TextBox tbTeethMin = (TextBox)gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                TextBox tbTeethMax = (TextBox)gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                TextBox tbCorr = (TextBox)gridPowerCoeff2.FindName("tbCorr" + (i + 1));
                if (tbRpmMin.Text != "" && tbRpmMax.Text != "" && tbTeethMin.Text != "" && tbTeethMax.Text != "" && tbCorr.Text != "")
                {
                    if (Utilities.Utilities.isNumeric(tbRpmMin.Text) && Utilities.Utilities.isNumeric(tbRpmMax.Text) && Utilities.Utilities.isNumeric(tbTeethMin.Text) && Utilities.Utilities.isNumeric(tbTeethMax.Text) && Utilities.Utilities.isNumeric(tbCorr.Text))
                    {
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tbRpmMin.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tbRpmMax.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tbTeethMin.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tbTeethMax.Text));
                        arrCorr[i].Add(Utilities.Utilities.ConvertToDouble(tbCorr.Text));
                    }
                    else
                    {
                        arrCorr[i] = null;
                    }
                }
                else
                {
                    arrCorr[i] = null;
                }
            }
        }

        /// <summary>
        /// Empties all thirty correction boxes. The arrCorr bands keep their last values until
        /// fillCorrectionValues runs again.
        /// </summary>
        private void btnResetPowCorr_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 6; i++)
            {
                TextBox tbRpmMin = (TextBox)gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                TextBox tbRpmMax = (TextBox)gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                TextBox tbTeethMin = (TextBox)gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                TextBox tbTeethMax = (TextBox)gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                TextBox tbCorr = (TextBox)gridPowerCoeff2.FindName("tbCorr" + (i + 1));
                tbRpmMin.Text = "";
                tbRpmMax.Text = "";
                tbTeethMin.Text = "";
                tbTeethMax.Text = "";
                tbCorr.Text = "";

                e.Handled = true;
            }
        }

        /// <summary>
        /// Fills the chain type combo, leaving out five IDs, and selects the first type. It then
        /// loads that type's subtypes. The subtype query unions a '-- All --' row with ord 0 ahead
        /// of the real rows, so index 0 means all subtypes, and single quotes in the type ID are
        /// doubled for the SQL literal.
        /// </summary>
        private void fillChainTypesAndDimensions()
        {
            cmbChainType.ItemsSource = null;

            DataView vChainTypes = Calculation.Calculation.getViewForCalculation("select id, name, sortno, C1, C2, C3, C4, C5, C6, C7, MultipleStrand from Chains where id not in ('E', 'G', 'H', 'J', 'K') order by sortno");
            cmbChainType.ItemsSource = vChainTypes;
            cmbChainType.SelectedIndex = 0;

            cmbChainSubType.ItemsSource = null;
            DataView vChainSubTypes = Calculation.Calculation.getViewForCalculation("select '-- All --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + Convert.ToString(cmbChainType.SelectedValue).Replace("'", "''") + "' order by ord");
            cmbChainSubType.ItemsSource = vChainSubTypes;
            cmbChainSubType.SelectedIndex = 0;
        }

        /// <summary>
        /// Reloads the subtypes for the newly chosen type and resets to '-- All --'.
        /// readFilePowCorr repeats the same query.
        /// </summary>
        private void cmbChainType_DropDownClosed(object sender, EventArgs e)
        {
            cmbChainSubType.ItemsSource = null;
            DataView vChainSubTypes = Calculation.Calculation.getViewForCalculation("select '-- All --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + Convert.ToString(cmbChainType.SelectedValue).Replace("'", "''") + "' order by ord");
            cmbChainSubType.ItemsSource = vChainSubTypes;
            cmbChainSubType.SelectedIndex = 0;
        }

        /// <summary>
        /// Takes the factor from the service factor dialog only if the dialog closed with true and
        /// returned a positive value, rounded to 2 places.
        /// </summary>
        private void btnSF_Click(object sender, RoutedEventArgs e)
        {
            ServiceFactorNew sfactor = new ServiceFactorNew();
            sfactor.ShowDialog();
            if (sfactor.DialogResult.HasValue && sfactor.DialogResult.Value)
            {
                if (sfactor.SelectedSF > 0)
                {
                    tbSF.Text = Math.Round(sfactor.SelectedSF, 2).ToString();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Reads the limit-list toggle tag into limitList and shows a busy cursor while startSolve
        /// runs synchronously on the UI thread. It then writes the number of listed results into
        /// the total.
        /// </summary>
        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = (System.Windows.Controls.Button)this.FindName("btnLimitList");

            if (btn.Tag.ToString() == "1")
            {
                limitList = true;
            }
            else
            {
                limitList = false;
            }

            btnCalculate.Cursor = CursorFactory.InitWorkingAniCursor();
            startSolve();
            btnCalculate.Cursor = Cursors.Hand;
            
            tbTotal.Text = tot + " " + dgListOfResults.Items.Count.ToString();
            e.Handled = true;
        }

        /// <summary>
        /// Enumerates candidates for each selected chain type, each visible dimension row of that
        /// type and each smaller-sprocket tooth count in range. A candidate must pass a series of
        /// filters: speed tolerance, rising rating, service factor, center distance tolerance,
        /// strand setting, optional limits, range flags and stock. Survivors are priced and stored;
        /// at the end they are sorted by price, given a price index and an id, converted to
        /// imperial units if needed, and bound to the grid.
        /// </summary>
        private void startSolve()
        {
            resultSet.Clear();
            dgListOfResults.ItemsSource = null;
            // The views are reloaded on every solve so that a changed selection or a new inp takes
            // effect.
            makeChainTypeView();
            makeCoefficientsViews();

            // Ratio of the requested speeds, for example 1450/725 = 2.
            I_req = inp.DriveRSpeed / inp.DriveNSpeed;
            z1_min = inp.SmallerSprocketTeethMin;

            str = "select * from TemperatureCoeff";
            vTempCoeff = Calculation.Calculation.getViewForCalculation(str);

            for (int i = 0; i < vTypes.Count; i++)
            {
                z1_min = inp.SmallerSprocketTeethMin;
                z1_max = inp.SmallerSprocketTeethMax;
                // Odd-only mode raises an even minimum to the next odd number and steps by 2, so a
                // range of 16..25 scans 17, 19, 21, 23 and 25.
                if (inp.DriveRNoTeeth == "O")
                {
                    z1_step = 2;
                    if (2 * (int)(z1_min / 2) == z1_min)
                    {
                        z1_min = z1_min + 1;
                    }
                }
                else
                {
                    z1_step = 1;
                }
                // A maximum below the minimum is raised to it, which gives a single pass. A single
                // pass also forces the step to 1.
                if (z1_max < z1_min)
                {
                    z1_max = z1_min;
                }

                if (z1_min == z1_max)
                {
                    z1_step = 1;
                }


                // Chain type F scales the permissible pressure by 0.8, and every other type by 1.
                switch (vTypes[i]["ID"].ToString())
                {
                    case "F":
                        {
                            chainTypeCoef = 0.8;
                            break;
                        }
                    default:
                        {
                            chainTypeCoef = 1;
                            break;
                        }
                }
                // Only dimension rows with visible = -1 take part. The type ID from vTypes is
                // concatenated into the SQL.
                str = "select count(*) as maxrows from ChainDimensions where chaintype = '" + vTypes[i]["ID"] + "' and visible = -1";
                maxRows = int.Parse(Utilities.Utilities.getOneDatabaseValue(str, "maxrows").ToString());

                str = "select * from ChainDimensions where chaintype = '" + vTypes[i]["ID"] + "' and visible = -1";
                vDimensions = Calculation.Calculation.getViewForCalculation(str);
                for (int j = 0; j < vDimensions.Count; j++)
                {
                    // z is the smaller sprocket's tooth count. For a ratio of at least 1 it is the
                    // driver; for a ratio below 1 the driver is z/I_req rounded. For example,
                    // I_req 0.5 and z 17 give a 34-tooth driver and, through W144, a 17-tooth
                    // driven sprocket.
                    for (int z = (int)z1_min; z <= (int)z1_max; z = z + z1_step)
                    {
                        if (I_req < 1)
                        {
                            tb_z1 = Math.Truncate(z / I_req + 0.5);
                        }
                        else
                        {
                            tb_z1 = z;
                        }

                        // Driven tooth count. Y144 is the truncated product made odd (an even
                        // value gets +1), and Z144 is the product rounded. With z1 17 and I_req 2,
                        // W144 is 34, so Y144 is 35 and Z144 is 34; odd-only driven mode picks
                        // Y144.
                        W144 = tb_z1 * I_req;

                        X144 = Math.Truncate(W144);
                        // For an odd X144 the half ends in .5, so Convert.ToInt64 gives a
                        // different value and X144 is kept. For an even X144 the half is whole, so
                        // 1 is added.
                        if (Convert.ToInt64(X144 / 2) != X144 / 2)
                        {
                            Y144 = X144;
                        }
                        else
                        {
                            Y144 = X144 + 1;
                        }
                        Z144 = Math.Truncate(W144 + 0.5);
                        if (inp.DriveNNoTeeth == "O")
                        {
                            tb_z2 = Y144;
                        }
                        else
                        {
                            tb_z2 = Z144;
                        }
                        // Actual ratio and driven speed: 35/17 = 2.0588, so a 1450 rpm driver
                        // gives 704.3 rpm.
                        tb_i = tb_z2 / tb_z1;
                        tb_n2 = inp.DriveRSpeed / tb_i;
                        // When a tolerance is set, the driven speed must lie within the requested
                        // speed plus or minus that percent. 725 rpm at 3% allows 703.25 to 746.75,
                        // so 704.3 passes.
                        if (inp.DriveNSpeedTol != null && (tb_n2 < inp.DriveNSpeed * (1 - inp.DriveNSpeedTol / 100) || tb_n2 > inp.DriveNSpeed * (1 + inp.DriveNSpeedTol / 100)))
                        {
                            continue;
                        }
                        //addition for chaintype
                        tb_D1 = Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) / Math.Sin(Math.PI / tb_z1);
                        tb_D2 = Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) / Math.Sin(Math.PI / tb_z2);

                        // Strand factor from the type's MultipleStrand spec and this row's strand
                        // count.
                        MultipleStrand = Calculation.Calculation.CAprox(vTypes[i]["MultipleStrand"].ToString(), Utilities.Utilities.ConvertToDouble(vDimensions[j]["numrows"].ToString()), false);

                        // Rating from the type coefficients C1..C7, the row's K1, K2 and pitch,
                        // the two tooth counts and speeds, and the life hours.
                        PpTable = MultipleStrand * Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed, tb_n2, vTypes[i]["ID"].ToString(),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C1"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C2"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C3"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C4"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C5"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C6"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C7"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vDimensions[j]["K1"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vDimensions[j]["K2"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()),
                                                                                               Life);
                        // The same rating at driver speed plus 10 rpm. If that is lower, the
                        // candidate is skipped as lying past the rating's peak.
                        PpTableNext = MultipleStrand * Calculation.Calculation.getTransfferedPower(tb_z1, tb_z2, inp.DriveRSpeed + 10, tb_n2, vTypes[i]["ID"].ToString(),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C1"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C2"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C3"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C4"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C5"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C6"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vTypes[i]["C7"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vDimensions[j]["K1"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vDimensions[j]["K2"].ToString()),
                                                                                               Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()),
                                                                                               Life);
                        if (PpTableNext < PpTable)
                        {
                            continue;
                        }

                        // Larger of the two speeds, used for the dynamic safety table.
                        if (inp.DriveRSpeed > tb_n2)
                        {
                            SS_RPM = inp.DriveRSpeed;
                        }
                        else
                        {
                            SS_RPM = tb_n2;
                        }

                        // Chain speed in m/s from the pitch diameter in mm and the rpm:
                        // π·69.1·1450/60000 ≈ 5.25.
                        tb_v = Math.PI * tb_D1 * inp.DriveRSpeed / 60000;
                        // The optimal distance is 40 pitches, for example 508 mm at a 12.7 mm
                        // pitch. It is used unless a distance was entered.
                        tb_C_optimal = 40 * Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString());
                        if (inp.CenterDistanceOptimal == "O")
                        {
                            tb_C_req = tb_C_optimal;
                        }
                        else
                        {
                            tb_C_req = inp.CenterDistance;
                        }
                        // Link count from distance: 2C/p + (z1+z2)/2 + ((z2−z1)/2π)²·p/C. With C =
                        // 40p, z1 17 and z2 35 this gives 80 + 26 + 0.205 = 106.205. X150 rounds
                        // half of it (53) and Y150 doubles that to the even 106, while Z150 is the
                        // plain rounding, 106. Mode "E" takes the even count, otherwise the
                        // rounded one.
                        W150 = 2 * tb_C_req / Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) + (tb_z1 + tb_z2) / 2 + Math.Pow((tb_z2 - tb_z1) / (2 * Math.PI), 2) * Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) / tb_C_req;
                        X150 = Math.Truncate((W150 / 2) + 0.5);
                        Y150 = X150 * 2;
                        Z150 = Math.Truncate(W150 + 0.5);
                        if (inp.NoLinks == "E")
                        {
                            tb_ChLinks_prop = Y150;
                        }
                        else
                        {
                            tb_ChLinks_prop = Z150;
                        }
                        tb_ChLinks = tb_ChLinks_prop;
                        // Applies the row's own power correction before the temperature and
                        // odd-link factors.
                        PpTable *= Utilities.Utilities.ConvertToDouble(vDimensions[j]["powercorr"].ToString());

                        // Temperature coefficient. The first band with TempMin < t ≤ TempMax
                        // applies, and imperial input is converted to Celsius first because the
                        // bands are compared with a Celsius value. No matching band leaves the
                        // rating unchanged.
                        if (inp.Temperature != null)
                        {
                            String temperature = inp.Temperature.ToString();

                            if (Properties.Settings.Default.ImperialUnits)
                            {
                                temperature = UnitConverter.ConvertFToC((double)inp.Temperature).ToString();  //if using standard system, input is in the Metric units! Input value is used in database!
                            }

                            // The number is written into the filter text with '.' as separator so
                            // the filter expression reads it as a number.
                            vTempCoeff.RowFilter = temperature.Replace(",", ".") + " > TempMin and " + temperature.Replace(",", ".") + " <= TempMax ";

                            if (vTempCoeff.Count > 0)
                            {
                                PpTable *= Utilities.Utilities.ConvertToDouble(vTempCoeff[0]["TempCoeff"].ToString());
                            }
                        }

                        // An odd link count cuts the rating to 65%.
                        if (tb_ChLinks % 2 != 0)
                        {
                            PpTable = 0.65 * PpTable;
                        }

                        // Candidates below 92% of the requested service factor are dropped. With a
                        // factor of 1.5, the actual factor must be at least 1.38.
                        actualServiceFactor = PpTable / inp.RatedPower;

                        if (actualServiceFactor < inp.ServiceFactor * 0.92)
                        {
                            continue;
                        }
                        // Length in mm, and the center distance recomputed from the rounded link
                        // count.
                        tb_L = tb_ChLinks * Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString());
                        tb_C = Calculation.Calculation.getCenterDistance(tb_ChLinks, tb_z1, tb_z2, Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()));
                        // Under imperial units the recomputed distance goes through the inch-to-mm
                        // conversion before it is compared with inp.CenterDistance, which is in
                        // mm.
                        if (Properties.Settings.Default.ImperialUnits)
                        {
                            tb_C = UnitConverter.ConvertInchToMM(tb_C);
                        }
                        // An entered center distance with tolerances bounds the recomputed
                        // distance. 500 mm with +2% and −1% keeps 495 to 510 mm, and a missing
                        // tolerance leaves that side open.
                        if (rbEntered.IsChecked.Value && tbCD.Text != "")
                        {
                            if (inp.CenterDistanceTolPlus != null && tb_C > inp.CenterDistance * (1 + inp.CenterDistanceTolPlus / 100))
                            {
                                continue;
                            }
                            if (inp.CenterDistanceTolMinus != null && tb_C < inp.CenterDistance * (1 - inp.CenterDistanceTolMinus / 100))
                            {
                                continue;
                            }
                        }

                        // i_1 flips the ratio so it is at least 1 for the friction lookup.
                        K9 = Utilities.Utilities.ConvertToDouble(vTypes[i]["ChainTypeCoef"].ToString());
                        if (tb_i < 1)
                        {
                            i_1 = 1 / tb_i;
                        }
                        else
                        {
                            i_1 = tb_i;
                        }
                        C_Pitch = tb_C / Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString());
                        // Both lookups use tblAprox in "LILI" mode over their tables. K8 is also
                        // divided by the service factor.
                        K8 = Calculation.Calculation.tblAprox("PFriction", i_1, C_Pitch, "LILI", vPFriction) * (1 / inp.ServiceFactor); ;
                        PiMpa = Calculation.Calculation.tblAprox("BPressure", Math.Min(tb_z1, tb_z2), tb_v, "LILI", vBPressure);
                        sigma_tbl = PiMpa * K9 * K8;

                        // Peripheral force in N from kW and m/s: 7.5 kW at 5.25 m/s gives about
                        // 1429 N. The centrifugal force q·v² is added to it to give the resultant.
                        tb_Fu = (inp.RatedPower * 1000) / tb_v;
                        tb_Fc = Utilities.Utilities.ConvertToDouble(vDimensions[j]["q"].ToString()) * Math.Pow(tb_v, 2);
                        tb_Fr = tb_Fu + tb_Fc;
                        // An odd link count also cuts the breaking force to 80%. (int)(n/2)
                        // differs from n/2 only when n is odd, for example 107/2 = 53.5.
                        if ((int)(tb_ChLinks / 2) != tb_ChLinks / 2)
                        {
                            tb_FB = Utilities.Utilities.ConvertToDouble(vDimensions[j]["fb"].ToString()) * 0.8;
                        }
                        else
                        {
                            tb_FB = Utilities.Utilities.ConvertToDouble(vDimensions[j]["fb"].ToString());
                        }
                        // Static safety is breaking force over resultant force, dynamic safety
                        // also divides by the service factor, and pressure is resultant force over
                        // the row's f.
                        tb_Safety_S = tb_FB / tb_Fr;
                        tb_Sigma = tb_Fr / Utilities.Utilities.ConvertToDouble(vDimensions[j]["f"].ToString());
                        tb_Safety_D = tb_FB / (tb_Fr * inp.ServiceFactor);
                        // Smaller tooth count, used in the bearing pressure lookup below.
                        if (tb_z1 > tb_z2)
                        {
                            SS_Z = tb_z2;
                        }
                        else
                        {
                            SS_Z = tb_z1;
                        }
                        // Permissible pressure is bearing pressure × friction × type coefficient,
                        // divided by the service factor. The pressure safety is its ratio to the
                        // actual pressure.
                        tb_P155 = (Calculation.Calculation.tblAprox("BPressure", SS_Z, tb_v, "LILI", vBPressure) * Calculation.Calculation.tblAprox("PFriction", i_1, tb_C / Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()), "LILI", vPFriction) * chainTypeCoef) * (1 / inp.ServiceFactor);
                        tb_Safety_P = tb_P155 / tb_Sigma;
                        // Speed-limit factor. Types F and C keep MaxSpeedCoef from vTypes. Other
                        // types use min(0.6, 0.3 + pitch in inches / 2), so 12.7 mm gives 0.55 and
                        // 19.05 mm gives 0.6.
                        X155 = Utilities.Utilities.ConvertToDouble(vTypes[i]["MaxSpeedCoef"].ToString());
                        switch (vTypes[i]["ID"].ToString())
                        {
                            case "F":
                            case "C":
                                {
                                    X155 = X155 * 1;
                                    break;
                                }
                            default:
                                {
                                    if (0.6 > 0.3 + Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) / 25.4 / 2)
                                    {
                                        X155 = 0.3 + Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) / 25.4 / 2;
                                    }
                                    else
                                    {
                                        X155 = 0.6;
                                    }
                                    break;
                                }
                        }
                        // Limiting rpm from an empirical formula in pitch inches, driver teeth and
                        // peripheral force converted to thousands of pounds-force (0.22481 lbf per
                        // N). v_max turns that rpm into m/s on the driver pitch circle and scales
                        // it by X155.
                        W155 = (1000 * Math.Pow(82.5 / (Math.Pow(7.95, Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) / 25.4) * Math.Pow(1.0278, tb_z1) * Math.Pow(1.323, tb_Fu * 0.22481 * 0.001)), 1 / (1.59 * Math.Log10(Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()) / 25.4) + 1.873)));
                        v_max = (W155 / 60) * (tb_D1 * Math.PI) / 1000 * X155;
                        // Minimum static safety by pitch and chain speed, and minimum dynamic
                        // safety by pitch and the larger rpm.
                        tb_P153 = Calculation.Calculation.tblAprox("SafetyS", Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()), tb_v, "LILI", vSafetyS);
                        tb_P154 = Calculation.Calculation.tblAprox("SafetyD", Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()), SS_RPM, "LILI", vSafetyD);

                        // When cbA is the only one of cbA, cbB and cbC that is set, rows with more
                        // than one strand are skipped.
                        if ((Properties.Settings.Default.cbA && !Properties.Settings.Default.cbB && !Properties.Settings.Default.cbC) && vDimensions[j]["numrows"].ToString() != "1")
                        {
                            continue;
                        }

                        // With the limit list on, a rule failure drops the candidate. Otherwise
                        // isCorrect still runs, so that recDesignLimits describes this candidate's
                        // failures.
                        if (limitList)
                        {
                            if (!isCorrect())
                            {
                                continue;
                            }
                        }
                        else
                        {
                            isCorrect();
                        }

                        #region possible scan info later
                        // Range flags that apply whatever the limit toggle says. Each of these
                        // excludes the candidate: pressure below 5, service ratio below 0.75 or
                        // above 3, static safety below 7, dynamic safety below 5, or a required
                        // distance under 70% of the sum of pitch diameters. X136 is set to 0.
                        if (PiMpa < 5)
                        {
                            X131 = 1;
                        }
                        else
                        {
                            X131 = 0;
                        }
                        if (PpTable / inp.RatedPower < 0.75)
                        {
                            X132 = 1;
                        }
                        else
                        {
                            X132 = 0;
                        }
                        if (PpTable / inp.RatedPower > 3)
                        {
                            X133 = 1;
                        }
                        else
                        {
                            X133 = 0;
                        }
                        if (tb_Safety_S < 7)
                        {
                            X134 = 1;
                        }
                        else
                        {
                            X134 = 0;
                        }
                        if (tb_Safety_D < 5)
                        {
                            X135 = 1;
                        }
                        else
                        {
                            X135 = 0;
                        }
                        X136 = 0;
                        if (tb_C_req < (tb_D1 + tb_D2) * 0.7)
                        {
                            X137 = 1;
                        }
                        else
                        {
                            X137 = 0;
                        }
                        #endregion

                        if (X131 + X132 + X133 + X134 + X135 + X136 + X137 == 0)
                        {
                            // A new result object for each kept candidate, so grid rows never
                            // share state.
                            res = new Calculation.ResultsData();

                            // Localized chain name looked up by type ID. ChainId keeps the
                            // dimension row's own chain type.
                            vChains.RowFilter = "ID = '" + vTypes[i]["ID"].ToString() + "'";
                            res.ChainType = vChains[0]["txt"].ToString();
                            res.ChainId = vDimensions[j]["chaintype"].ToString();
                            // Dimension text has double spaces collapsed. In metric mode dots
                            // become commas when the culture uses a comma separator, and imperial
                            // mode goes through getInchDimension.
                            if (Properties.Settings.Default.ImperialUnits)
                            {
                                res.Dimension = UnitConverter.getInchDimension(vDimensions[j]["name"].ToString().Replace("  ", " "));
                            }
                            else
                            {
                                //culture
                                if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                                {
                                    res.Dimension = vDimensions[j]["name"].ToString().Replace("  ", " ").Replace(".", ",");
                                }
                                else
                                {
                                    res.Dimension = vDimensions[j]["name"].ToString().Replace("  ", " ");
                                }
                            }
                            // Values are stored in metric and rounded to 2 places. The Str copies
                            // feed text bindings and are refreshed after the imperial conversion.
                            res.DriveRNoTeeth = tb_z1;
                            res.DriveNNoTeeth = tb_z2;
                            res.Ratio = Math.Round(tb_i, 2);
                            res.DriveRSpeed = inp.DriveRSpeed;
                            res.DriveNSpeed = Math.Round(tb_n2, 2);
                            res.StrDriveNSpeed = res.DriveNSpeed.ToString();      //pouze pro LabelBinding do DataGridu
                            res.TransferredPower = Math.Round(PpTable, 2);
                            res.StrTransferredPower = res.TransferredPower.ToString();      //pouze pro LabelBinding do DataGridu
                            res.ChainSpeed = Math.Round(tb_v, 2);
                            res.StrChainSpeed = res.ChainSpeed.ToString();      //pouze pro LabelBinding do DataGridu

                            res.MaxChainSpeed = Math.Round(v_max, 2);
                            res.CenterDistance = Math.Round(tb_C, 2);
                            res.StrCenterDistance = res.CenterDistance.ToString();      //pouze pro LabelBinding do DataGridu

                            res.ActualServiceFactor = Math.Round(actualServiceFactor, 2);
                            res.StrActualServiceFactor = res.ActualServiceFactor.ToString();      //pouze pro LabelBinding do DataGridu

                            res.NoStrands = int.Parse(vDimensions[j]["numrows"].ToString());
                            // Both sprocket designations come from the same number, strand count,
                            // pitch and type, and differ only in tooth count.
                            res.DriveRDsgn = Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[j]["number"].ToString(), int.Parse(vDimensions[j]["numrows"].ToString()), Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()), vDimensions[j]["chaintype"].ToString(), tb_z1, vSprockets);
                            res.DriveNDsgn = Calculation.Calculation.getCALNORASprocketDesignation(vDimensions[j]["number"].ToString(), int.Parse(vDimensions[j]["numrows"].ToString()), Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString()), vDimensions[j]["chaintype"].ToString(), tb_z2, vSprockets);
                            res.NoLinks = tb_ChLinks;
                            // Link count and pitch must be set before getChainDesignation, which
                            // reads them through the res field.
                            res.Pitch = Utilities.Utilities.ConvertToDouble(vDimensions[j]["pitch"].ToString());
                            res.ChainDsgn = getChainDesignation(vDimensions[j]["dsgn"].ToString());
                            // Forces, safeties and pressure are copied onto the result for the
                            // details view and the PDF. recDesignLimits carries isCorrect's notes
                            // for this candidate.
                            res.Fu = tb_Fu;
                            res.Fc = tb_Fc;
                            res.FB = tb_FB;
                            res.Fr = tb_Fr;
                            res.SB = tb_Safety_S;
                            res.SD = tb_Safety_D;
                            res.p = tb_Sigma;
                            res.SP = tb_Safety_P;
                            res.recDesignLimits = recDesignLimits;

                            // Adds up the prices of the chain and both sprockets by exact
                            // designation match. If any of them has no price row, the result gets
                            // 1000000000, which sorts last and later shows message 20 instead of
                            // an index.
                            this.price = 0;
                            vTabData.RowFilter = "dsgn = '" + res.ChainDsgn + "'";
                            chainExists = false;
                            sprocket1Exists = false;
                            sprocket2Exists = false;
                            if (vTabData.Count > 0)
                            {
                                if (vTabData[0]["price"] != null)
                                {
                                    chainExists = true;
                                    this.price += Utilities.Utilities.ConvertToDouble(vTabData[0]["price"].ToString());
                                }
                            }
                            vTabData.RowFilter = "dsgn = '" + res.DriveRDsgn + "'";
                            if (vTabData.Count > 0)
                            {
                                if (vTabData[0]["price"] != null)
                                {
                                    sprocket1Exists = true;
                                    this.price += Utilities.Utilities.ConvertToDouble(vTabData[0]["price"].ToString());
                                }
                            }
                            vTabData.RowFilter = "dsgn = '" + res.DriveNDsgn + "'";
                            if (vTabData.Count > 0)
                            {
                                if (vTabData[0]["price"] != null)
                                {
                                    sprocket2Exists = true;
                                    this.price += Utilities.Utilities.ConvertToDouble(vTabData[0]["price"].ToString());
                                }
                            }

                            if (chainExists && sprocket1Exists && sprocket2Exists)
                            {
                                res.Price = this.price;
                            }
                            else
                            {
                                res.Price = 1000000000;
                            }

                            // Stock-only mode keeps the result only if at least three stock rows
                            // match its three designations by product.
                            if ((String)btnStockItemsOnly.Tag == "1")
                            {
                                vStockItems.RowFilter = "product='" + res.ChainDsgn + "' or product='" + res.DriveRDsgn + "' or product='" + res.DriveNDsgn + "'";
                                if (vStockItems.Count < 3)
                                {
                                    continue;
                                }
                            }

                            resultSet.Add(res);
                        }
                    }
                }
            }

            #region Calculate price index for valid resultSet
            // Price index is price over the cheapest price × 100, with three decimals: 250 against
            // a minimum of 200 gives 125.000. The ids follow price order from 0.
            if (resultSet.Count > 0)
            {
                // OrderBy is deferred, so every ElementAt and Count call runs the sort again. The
                // items are the same objects held in resultSet, so changes made through it stay.
                sortedResultSet = resultSet.OrderBy(s => s.Price);
                double minPrice = sortedResultSet.First().Price;
                for (int i = 0; i < sortedResultSet.Count(); i++)
                {
                    if (sortedResultSet.ElementAt(i).Price == 1000000000)
                    {
                        vMessages.RowFilter = "id = 20";
                        sortedResultSet.ElementAt(i).PriceIndex = vMessages[0]["txt"].ToString();
                    }
                    else
                    {
                        sortedResultSet.ElementAt(i).PriceIndex = (sortedResultSet.ElementAt(i).Price / minPrice * 100).ToString("##0.000");
                    }
                    sortedResultSet.ElementAt(i).id = i;
                }
                // Imperial conversion happens only now, after filtering and pricing in metric.
                // Center distance goes to inches with 3 decimals, speeds to ft/min and power to
                // HP.
                if (Properties.Settings.Default.ImperialUnits)
                {
                    foreach (var result in sortedResultSet)
                    {
                        result.CenterDistance = Math.Round(UnitConverter.ConvertMMToInch(result.CenterDistance), 3);
                        result.StrCenterDistance = result.CenterDistance.ToString();

                        result.ChainSpeed = Math.Round(UnitConverter.ConvertMdivideSToFootdevideMin(result.ChainSpeed), 2);
                        result.StrChainSpeed = result.ChainSpeed.ToString();
                        result.MaxChainSpeed = Math.Round(UnitConverter.ConvertMdivideSToFootdevideMin(result.MaxChainSpeed), 2);

                        result.TransferredPower = Math.Round(UnitConverter.ConvertKWToHP(result.TransferredPower), 2);
                        result.StrTransferredPower = result.TransferredPower.ToString();
                    }
                }
                // Binding the sorted sequence and selecting the cheapest row lets the details open
                // without a click.
                dgListOfResults.ItemsSource = sortedResultSet;
                dgListOfResults.SelectedIndex = 0;
            }
            else
            {
                dgListOfResults.ItemsSource = null;
            }
            #endregion
        }

        private string getChainName()
        {
            string result = "";

            return result;
        }

        /// <summary>
        /// Builds the chain designation to order. It takes the table designation with "..." removed
        /// and adds "10FT" when the chain length is at most 3300 mm, or "5MTR" otherwise; 106 links
        /// at 12.7 mm make 1346.2 mm and get 10FT. The length comes from the res field, not from a
        /// parameter.
        /// </summary>
        private string getChainDesignation(string dsgn)
        {
            string result = "";

            double length = Math.Round(res.NoLinks * res.Pitch,2);

            if (length <= 3300)
            {
                result = dsgn.Replace("...", "") + "10FT";
            }
            else
            {
                result = dsgn.Replace("...", "") + "5MTR";
            }

            return result;
        }

        //out of use
        private string getSprocketDesignation(string dsgn, string chaintype, double z)
        {
            string result = dsgn;

            switch (chaintype)
            {
                case "B":       //A sprocket
                    {
                        result = result.Replace("H", "") + "B" + z.ToString();
                        break;
                    }
                case "I":
                    {
                        result = result.Replace("SH", "") + "B" + z.ToString();
                        break;
                    }
                case "C":   //simplex sprocket
                    {
                        //taky obsahuje C na zacatku i na konci
                        result = result.Substring(1, result.Replace(" ", "").Length - 2);
                        if (result.Substring(0, 1).Equals("0"))
                        {
                            result = result.Substring(1, result.Length - 1);
                        }
                        result = result + "-1B" + z.ToString();
                        break;
                    }
                case "F":   //simplex chain
                    {
                        result = result.Substring(1, result.Length - 1) + "-1B" + z.ToString();
                        break;
                    }
                default:
                    {
                        result = result + "B" + z.ToString();
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Turns the selected letters into a quoted SQL IN list (D and M give 'D', 'M'). It then
        /// loads those types in sortno order with the coefficient columns that startSolve reads.
        /// </summary>
        private void makeChainTypeView()
        {
            str = "";
            if (inp.SelectedChains.Count > 0)
            {
                for (int i = 0; i < inp.SelectedChains.Count; i++)
                {
                    str += "'" + inp.SelectedChains[i] + "'";
                    if (i < inp.SelectedChains.Count - 1)
                    {
                        str += ", ";
                    }
                }
            }
            str = "select ID, name, C1, C2, C3, C4, C5, C6, C7, MultipleStrand, ChainTypeCoef, MaxSpeedCoef from Chains where ID in (" + str + ") order by sortno";
            vTypes = Calculation.Calculation.getViewForCalculation(str);
        }

        /// <summary>
        /// Reloads the friction, bearing pressure and safety tables that tblAprox interpolates on
        /// each solve.
        /// </summary>
        private void makeCoefficientsViews()
        {
            str = "select * from PFriction";
            vPFriction = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from BPressure";
            vBPressure = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from SafetyS";
            vSafetyS = Calculation.Calculation.getViewForCalculation(str);

            str = "select * from SafetyD";
            vSafetyD = Calculation.Calculation.getViewForCalculation(str);
        }

        /// <summary>
        /// Checks the current candidate's fields, as startSolve left them, against the design
        /// rules. It appends one bulleted localized message for each broken rule and returns false
        /// if any rule broke. The notes, headed by message 74, go into recDesignLimits.
        /// </summary>
        private bool isCorrect()
        {
            recDesignLimits = "";

            sb.Clear();
            bool correct = true;

            // The driver needs at least 9 teeth, and the driven sprocket needs 9 to 120.
            if (tb_z1 < 9)
            {
                vMessages.RowFilter = "id = 64";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            if (tb_z2 < 9 || tb_z2 > 120)
            {
                vMessages.RowFilter = "id = 65";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            // With an entered distance, the requested value is checked against 70% of the sum of
            // pitch diameters. In optimal mode the recomputed distance is checked instead, with
            // its own message.
            if (tb_C_req < (tb_D1 + tb_D2) * 0.7 && rbEntered.IsChecked.Value)
            {
                vMessages.RowFilter = "id = 66";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            if (tb_C < (tb_D1 + tb_D2) * 0.7 && !rbEntered.IsChecked.Value)
            {
                vMessages.RowFilter = "id = 67";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            if (tb_v > v_max)
            {
                vMessages.RowFilter = "id = 68";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            // Rated power may exceed the candidate's rating by at most 0.01 kW.
            if (inp.RatedPower > PpTable + 0.01)
            {
                vMessages.RowFilter = "id = 69";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            // Static safety must reach both its table minimum and 5. Dynamic safety must reach
            // both its table minimum and 4.
            if (tb_Safety_S < tb_P153 || tb_Safety_S < 5)
            {
                vMessages.RowFilter = "id = 70";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            if (tb_Safety_D < tb_P154 || tb_Safety_D < 4)
            {
                vMessages.RowFilter = "id = 71";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            // Actual pressure must not exceed the permissible pressure, and the pressure safety
            // must be above 1.
            if (tb_Sigma > tb_P155)
            {
                vMessages.RowFilter = "id = 72";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            if (tb_Safety_P <= 1)
            {
                vMessages.RowFilter = "id = 73";
                sb.Append("• " + vMessages[0]["txt"] + "\r\n");
                correct = false;
            }
            if (sb.ToString() != "")
            {
                vMessages.RowFilter = "id = 74";
                recDesignLimits = vMessages[0]["txt"] + "\r\n\r\n" + sb.ToString();
            }
            return correct;
        }

        /// <summary>
        /// Switches the button between its active and inactive images and stores the state in Tag
        /// as "1" or "0". btnCalculate_Click reads that tag.
        /// </summary>
        private void btnLimitList_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = (System.Windows.Controls.Button)sender;
            if ((String)btn.Tag == "1")
            {
                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                btn.Background = ib;
                btn.Tag = "0";
            }
            else
            {
                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                btn.Background = ib;
                btn.Tag = "1";
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same toggle for the stock-only filter, whose tag startSolve reads.
        /// </summary>
        private void btnStockItemsOnly_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = (System.Windows.Controls.Button)sender;
            if ((String)btn.Tag == "1")
            {
                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                btn.Background = ib;
                btn.Tag = "0";
            }
            else
            {
                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                btn.Background = ib;
                btn.Tag = "1";
            }
            e.Handled = true;
        }

        /// <summary>
        /// Lays detailsTable out in grdDetails as two columns of 280 and 120 px. Each row's text
        /// goes in column 0 and its value, right-aligned, in column 1; fontbold makes the text bold
        /// and cellspan makes it span both columns. The final row holds the longest notes and is
        /// text only, 400 px wide and wrapped.
        /// </summary>
        private void fillDetails()
        {
            grdDetails.Children.Clear();
            grdDetails.Height = 950;

            grdDetails.ColumnDefinitions.Clear();
            grdDetails.RowDefinitions.Clear();

            System.Windows.Controls.ColumnDefinition colDef1 = new System.Windows.Controls.ColumnDefinition();
            colDef1.Width = new System.Windows.GridLength(280);

            System.Windows.Controls.ColumnDefinition colDef2 = new System.Windows.Controls.ColumnDefinition();
            colDef2.Width = new System.Windows.GridLength(120);

            grdDetails.ColumnDefinitions.Add(colDef1);
            grdDetails.ColumnDefinitions.Add(colDef2);

            // Row heights: rows with blank text get a 16 px spacer and the rest size to their
            // content, and the third row from the end is always Auto. Of the last two positions,
            // only the final row adds a definition.
            if (detailsTable.Rows.Count > 0)
            {
                for (int r = 0; r < detailsTable.Rows.Count; r++)
                {
                    if (r < detailsTable.Rows.Count - 2)
                    {
                        if (r == detailsTable.Rows.Count - 3)
                        {
                            grdDetails.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = GridLength.Auto });
                        }
                        else
                        {
                            if (detailsTable.Rows[r]["txt"].ToString() != "")
                            {
                                grdDetails.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = GridLength.Auto });
                            }
                            else
                            {
                                grdDetails.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(16, GridUnitType.Pixel) });
                            }
                        }
                    }
                    else
                    {
                        if (r == detailsTable.Rows.Count - 1)
                        {
                            if (detailsTable.Rows[r]["txt"].ToString() != "")
                            {
                                grdDetails.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = GridLength.Auto });
                            }
                            else
                            {
                                grdDetails.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(16, GridUnitType.Pixel) });
                            }
                        }
                    }
                    if (r == detailsTable.Rows.Count - 1)
                    {
                        System.Windows.Controls.TextBlock txt = new System.Windows.Controls.TextBlock();
                        txt.FontFamily = new System.Windows.Media.FontFamily("Verdana");
                        txt.FontSize = 11;

                        txt.Padding = new Thickness(0);

                        if ((Boolean)detailsTable.Rows[r]["fontbold"])
                        {
                            txt.FontWeight = FontWeights.Bold;
                        }
                        txt.Text = detailsTable.Rows[r]["txt"].ToString();

                        txt.SetValue(System.Windows.Controls.Grid.RowProperty, r);

                        txt.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
                        if (detailsTable.Rows[r]["cellspan"] != DBNull.Value)
                        {
                            txt.SetValue(System.Windows.Controls.Grid.ColumnSpanProperty, 2);
                        }

                        txt.Width = 400;
                        txt.TextWrapping = TextWrapping.Wrap;

                        grdDetails.Children.Add(txt);
                    }
                    else
                    {
                        System.Windows.Controls.TextBlock txt = new System.Windows.Controls.TextBlock();
                        txt.FontFamily = new System.Windows.Media.FontFamily("Verdana");
                        txt.FontSize = 11;

                        txt.Padding = new Thickness(0);

                        if ((Boolean)detailsTable.Rows[r]["fontbold"])
                        {
                            txt.FontWeight = FontWeights.Bold;
                        }
                        txt.TextWrapping = TextWrapping.Wrap;
                        txt.Text = detailsTable.Rows[r]["txt"].ToString();

                        System.Windows.Controls.Label val = new System.Windows.Controls.Label();
                        val.FontFamily = new System.Windows.Media.FontFamily("Verdana");
                        val.FontSize = 11;
                        val.Padding = new Thickness(0);
                        val.HorizontalAlignment = HorizontalAlignment.Right;
                        val.Content = detailsTable.Rows[r]["value"];

                        // An unset fontcolor is DBNull, whose text is empty, so neither color case
                        // matches and the default brush stays.
                        if (detailsTable.Rows[r]["fontcolor"] != null)
                        {
                            switch (detailsTable.Rows[r]["fontcolor"].ToString())
                            {
                                case "Red":
                                    {
                                        val.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0x00, 0x00));
                                        break;
                                    }
                                case "Green":
                                    {
                                        val.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0xff, 0x00));
                                        break;
                                    }
                            }
                        }

                        txt.SetValue(System.Windows.Controls.Grid.RowProperty, r);
                        val.SetValue(System.Windows.Controls.Grid.RowProperty, r);

                        txt.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
                        if (detailsTable.Rows[r]["cellspan"] != DBNull.Value)
                        {
                            txt.SetValue(System.Windows.Controls.Grid.ColumnSpanProperty, 2);
                        }
                        val.SetValue(System.Windows.Controls.Grid.ColumnProperty, 1);

                        grdDetails.Children.Add(txt);
                        grdDetails.Children.Add(val);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the details table for the selected result in a fixed order: inputs, drive, chain,
        /// driver sprocket, driven sprocket, lubrication, forces and safeties, then any sprocket
        /// notes and design-limit notes. Values are shown in the current unit system, converting
        /// the metric inputs in inp where needed. Rows with blank text act as spacers.
        /// </summary>
        private void getDetails()
        {
            detailsTable = new DataTable();
            detailsTable.Columns.Add("txt", typeof(string));
            detailsTable.Columns.Add("value", typeof(string));
            detailsTable.Columns.Add("fontbold", typeof(Boolean));
            detailsTable.Columns.Add("cellspan", typeof(Boolean));
            detailsTable.Columns.Add("fontcolor", typeof(string));

            Calculation.ResultsData res = (Calculation.ResultsData)dgListOfResults.SelectedItem;
            // Sprocket notes are rebuilt on each call, so opening the details twice does not
            // repeat them.
            res.detailMessages = "";

            //check if sprocket is standart for tapper lock mount
            bool isStandardTappered = true;
            // A driver designation that contains any fragment from nonStandardDesigns gets message
            // 61. Otherwise, each sprocket missing from the sprocket table gets message 62 or 63.
            for (int i = 0; i < (nonStandardDesigns.Count); i++)
            {
                if
                (res.DriveRDsgn.Contains(nonStandardDesigns[i].ToString()) == true)
                {
                    isStandardTappered = false;
                    break;
                }
            }
            if (!isStandardTappered)
            {
                vMessages.RowFilter = "id = 61";
                res.detailMessages += "\r\n" + vMessages[0]["txt"] + "\r\n";
            }
            //check if sprockets isnt standard die cut simplex 
            else
            {
                if (!(Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveRDsgn, vSprockets)))
                {
                    vMessages.RowFilter = "id = 62";
                    res.detailMessages += vMessages[0]["txt"] + "\r\n";
                }
                if (!(Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveNDsgn, vSprockets)))
                {
                    vMessages.RowFilter = "id = 63";
                    res.detailMessages += vMessages[0]["txt"] + "\r\n";
                }
            }

            DataRow newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 22";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = "";
            newRow["fontbold"] = true;

            detailsTable.Rows.Add(newRow);
            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 23";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[kW]", "[HP]");
            }
            // Power and torque are kept in metric in inp, so they are converted here for imperial
            // display and rounded to 2 places.
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertKWToHP(inp.RatedPower), 2) : inp.RatedPower;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);
            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 24";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[Nm]", "[lb.ft]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNmToLBFT(inp.RatedTorque), 2) : inp.RatedTorque;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 25";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = inp.ServiceFactor;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 26";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = inp.DriveRSpeed; ;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 27";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = inp.DriveNSpeed;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            newRow["txt"] = "";
            newRow["value"] = "";
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 28";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = "";
            newRow["fontbold"] = true;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 29";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
            }
            // Result values were already converted to imperial in startSolve and are shown as
            // stored.
            newRow["value"] = res.CenterDistance;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 30";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.DriveNSpeed;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            newRow["txt"] = "";
            newRow["value"] = "";
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 31";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = "";
            newRow["fontbold"] = true;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 32";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.ChainDsgn;            //chain dsgn

            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 33";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.ActualServiceFactor;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 34";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[kW]", "[HP]");
            }
            newRow["value"] = res.TransferredPower;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 35";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.NoLinks;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 36";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[m/s]", "[ft/min]");
            }
            newRow["value"] = res.ChainSpeed;

            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 37";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[m/s]", "[ft/min]");
            }
            newRow["value"] = Math.Round(res.MaxChainSpeed, 2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 38";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
            }
            // Length from links and pitch, with the pitch converted to inches first in imperial
            // mode.
            double length = Properties.Settings.Default.ImperialUnits ? Math.Round(res.NoLinks * UnitConverter.ConvertMMToInch(res.Pitch),2) : Math.Round(res.NoLinks * res.Pitch, 2);
            newRow["value"] = length;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 39";
            // Number of chain pieces to order, rounded up. Imperial mode divides by 3300 mm
            // expressed in inches. Metric mode divides by 3300 for 10FT designations and by 5000
            // otherwise, so 1346.2 mm of 10FT chain gives 1 piece.
            string strChainToOrder = vMessages[0]["txt"].ToString();
            if (Properties.Settings.Default.ImperialUnits)
            {
                vMessages.RowFilter = "id = 40";
                newRow["txt"] = strChainToOrder + " " + Math.Ceiling(length / UnitConverter.ConvertMMToInch(3300)) + " " + vMessages[0]["txt"];
            }
            else
            {
                if (res.ChainDsgn.IndexOf("10FT") > 0)
                {
                    vMessages.RowFilter = "id = 40";
                    newRow["txt"] = strChainToOrder + " " + Math.Ceiling(length / 3300) + " " + vMessages[0]["txt"];
                }
                else
                {
                    vMessages.RowFilter = "id = 41";
                    newRow["txt"] = strChainToOrder + " " + Math.Ceiling(length / 5000) + " " + vMessages[0]["txt"];
                }
            }
            

            newRow["value"] = "";
            newRow["fontbold"] = false;
            newRow["cellspan"] = true;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            newRow["txt"] = "";
            newRow["value"] = "";
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 42";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = "";
            newRow["fontbold"] = true;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 32";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.DriveRDsgn;

            // Designations that are not in the sprocket table are shown in red.
            if (!(Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveRDsgn, vSprockets)))
            {
                newRow["fontcolor"] = "Red";
            }

            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 44";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
            }
            // Pitch diameter, with 3 decimals in inches or 2 in mm.
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(res.Pitch) / Math.Sin(Math.PI / res.DriveRNoTeeth), 3) : Math.Round(res.Pitch / Math.Sin(Math.PI / res.DriveRNoTeeth), 2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 45";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.DriveRNoTeeth;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 46";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(res.Pitch), 3) : res.Pitch;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            #region sprocket with TB
            // A designation containing "TB" after its first character gets a bushing row, built
            // from the sprocket's bushno and the driver shaft text. "..." stands in for a shaft
            // that was not entered, and metric mode adds an MM suffix; a fit range row follows.
            // vSprockets is unfiltered afterwards because other lookups share it.
            if (res.DriveRDsgn.IndexOf("TB") > 0)
            {
                vSprockets.RowFilter = "dsgn = '" + res.DriveRDsgn + "'";
                if (vSprockets.Count > 0)
                {
                    newRow = detailsTable.NewRow();
                    vMessages.RowFilter = "id = 47";
                    newRow["txt"] = vMessages[0]["txt"];
                    if (tbShaftDriver.Text != "")
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriver.Text;
                        }
                        else
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriver.Text + "MM";
                        }
                    }
                    else
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...";
                        }
                        else
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...MM";
                        }
                    }
                    newRow["fontbold"] = false;

                    detailsTable.Rows.Add(newRow);

                    vTaperLocksFit.RowFilter = "id = '" + vSprockets[0]["bushno"] + "'";
                    newRow = detailsTable.NewRow();
                    vMessages.RowFilter = "id = 48";
                    newRow["txt"] = vMessages[0]["txt"];
                    if (Properties.Settings.Default.ImperialUnits)
                    {
                        newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
                    }
                    if (Properties.Settings.Default.ImperialUnits)
                    {
                        // FitMin and FitMax are cast to double, so the imperial path needs them
                        // stored as doubles.
                        newRow["value"] = Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMin"]), 3) + " -- " + Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMax"]), 3);
                    }
                    else
                    {
                        newRow["value"] = vTaperLocksFit[0]["FitMin"] + " -- " + vTaperLocksFit[0]["FitMax"];
                    }
                    newRow["fontbold"] = false;

                    detailsTable.Rows.Add(newRow);
                }
                vSprockets.RowFilter = "";
            }
            #endregion

            newRow = detailsTable.NewRow();
            newRow["txt"] = "";
            newRow["value"] = "";
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 49";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = "";
            newRow["fontbold"] = true;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 32";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.DriveNDsgn;

            if (!(Calculation.Calculation.isCALNORASprocketsDsgn(res.DriveNDsgn, vSprockets)))
            {
                newRow["fontcolor"] = "Red";
            }

            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 44";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(res.Pitch) / Math.Sin(Math.PI / res.DriveNNoTeeth), 3) : Math.Round(res.Pitch / Math.Sin(Math.PI / res.DriveNNoTeeth),2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 45";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = res.DriveNNoTeeth;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 46";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMMToInch(res.Pitch), 3) : res.Pitch;
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            #region sprocket with TB
            if (res.DriveNDsgn.IndexOf("TB") > 0)
            {
                vSprockets.RowFilter = "dsgn = '" + res.DriveNDsgn + "'";
                if (vSprockets.Count > 0)
                {
                    newRow = detailsTable.NewRow();
                    vMessages.RowFilter = "id = 47";
                    newRow["txt"] = vMessages[0]["txt"];
                    if (tbShaftDriven.Text != "")
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriven.Text;
                        }
                        else
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X" + tbShaftDriven.Text + "MM";
                        }
                    }
                    else
                    {
                        if (Properties.Settings.Default.ImperialUnits)
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...";
                        }
                        else
                        {
                            newRow["value"] = "PHF TB" + vSprockets[0]["bushno"] + "X...MM";
                        }
                    }
                    newRow["fontbold"] = false;

                    detailsTable.Rows.Add(newRow);

                    vTaperLocksFit.RowFilter = "id = '" + vSprockets[0]["bushno"] + "'";
                    newRow = detailsTable.NewRow();
                    vMessages.RowFilter = "id = 48";
                    newRow["txt"] = vMessages[0]["txt"];
                    if (Properties.Settings.Default.ImperialUnits)
                    {
                        newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
                    }
                    if (Properties.Settings.Default.ImperialUnits)
                    {
                        newRow["value"] = Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMin"]), 3) + " -- " + Math.Round(UnitConverter.ConvertMMToInch((double)vTaperLocksFit[0]["FitMax"]), 3);
                    }
                    else
                    {
                        newRow["value"] = vTaperLocksFit[0]["FitMin"] + " -- " + vTaperLocksFit[0]["FitMax"];
                    }
                    newRow["fontbold"] = false;

                    detailsTable.Rows.Add(newRow);
                }
                vSprockets.RowFilter = "";
            }
            #endregion

            DataView vLubrication = null;

            newRow = detailsTable.NewRow();
            newRow["txt"] = "";
            newRow["value"] = "";
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            // Lubrication tier from the ratio of chain speed to its maximum: below 0.6 is tier 1,
            // 0.6 up to 0.8 is tier 2, and 0.8 or more is tier 3. At 5.25 of 10 m/s the tier is 1.
            if (res.ChainSpeed < 0.6 * res.MaxChainSpeed)
            {
                vLubrication = Calculation.Calculation.getLubrication(1);
            }
            if (res.ChainSpeed >= 0.6 * res.MaxChainSpeed && res.ChainSpeed < 0.8 * res.MaxChainSpeed)
            {
                vLubrication = Calculation.Calculation.getLubrication(2);
            }
            if (res.ChainSpeed >= 0.8 * res.MaxChainSpeed)
            {
                vLubrication = Calculation.Calculation.getLubrication(3);
            }
            // Adds a header with the tier's type text, then one spanning row per lubrication
            // method.
            if (vLubrication.Count > 0)
            {
                newRow = detailsTable.NewRow();
                vMessages.RowFilter = "id = 50";
                newRow["txt"] = vMessages[0]["txt"] + " " + vLubrication[0]["typestr"];
                newRow["value"] = "";
                newRow["cellspan"] = true;
                newRow["fontbold"] = true;
                detailsTable.Rows.Add(newRow);

                for (int j = 0; j < vLubrication.Count; j++)
                {
                    newRow = detailsTable.NewRow();

                    newRow["txt"] = vLubrication[j]["name"] + " - " + vLubrication[j]["description"]; ;
                    newRow["value"] = "";
                    newRow["cellspan"] = true;
                    newRow["fontbold"] = false;
                    detailsTable.Rows.Add(newRow);
                }
            }

            newRow = detailsTable.NewRow();
            newRow["txt"] = "";
            newRow["value"] = "";
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 51";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = "";
            newRow["fontbold"] = true;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 52";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[N]", "[lb]");
            }
            // Forces are stored in N and rounded to whole units, converted to pounds under
            // imperial settings.
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(res.Fu), 0) : Math.Round(res.Fu, 0);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 53";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[N]", "[lb]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(res.Fc), 0) : Math.Round(res.Fc, 0);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 54";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[N]", "[lb]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(res.FB), 0) : Math.Round(res.FB, 0);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 55";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[N]", "[lb]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertNToLB(res.Fr), 0) : Math.Round(res.Fr, 0);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 56";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = Math.Round(res.SB, 2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 57";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = Math.Round(res.SD, 2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 58";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[MPa]", "[psi]");
            }
            newRow["value"] = Properties.Settings.Default.ImperialUnits ? Math.Round(UnitConverter.ConvertMPaToPsi(res.p), 2) : Math.Round(res.p, 2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 59";
            newRow["txt"] = vMessages[0]["txt"];
            newRow["value"] = Math.Round(res.SP, 2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            newRow = detailsTable.NewRow();
            vMessages.RowFilter = "id = 60";
            newRow["txt"] = vMessages[0]["txt"];
            if (Properties.Settings.Default.ImperialUnits)
            {
                newRow["txt"] = newRow["txt"].ToString().Replace("[mm]", "[in.]");
            }
            // Shown as 2% of the center distance, in the units the result is already stored in.
            newRow["value"] = Math.Round(0.02 * res.CenterDistance, 2);
            newRow["fontbold"] = false;

            detailsTable.Rows.Add(newRow);

            // Sprocket notes and then design-limit notes go last, so fillDetails gives the final
            // entry its wide wrapped layout. An extra spacer goes before the sprocket notes when
            // no limit notes follow.
            if (res.detailMessages != "")
            {
                if (res.recDesignLimits == "")
                {
                    newRow = detailsTable.NewRow();
                    newRow["txt"] = "";
                    newRow["value"] = "";
                    newRow["fontbold"] = false;

                    detailsTable.Rows.Add(newRow);
                }

                newRow = detailsTable.NewRow();
                newRow["txt"] = "";
                newRow["value"] = "";
                newRow["fontbold"] = false;

                detailsTable.Rows.Add(newRow);

                newRow = detailsTable.NewRow();
                newRow["txt"] = res.detailMessages;
                newRow["value"] = "";
                newRow["cellspan"] = 2;
                newRow["fontbold"] = false;

                detailsTable.Rows.Add(newRow);
            }

            if (res.recDesignLimits != "")
            {
                newRow = detailsTable.NewRow();
                newRow["txt"] = "";
                newRow["value"] = "";
                newRow["fontbold"] = false;

                detailsTable.Rows.Add(newRow);

                newRow = detailsTable.NewRow();
                newRow["txt"] = res.recDesignLimits;
                newRow["value"] = "";
                newRow["cellspan"] = 2;
                newRow["fontbold"] = false;

                detailsTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Exports the sorted list only when a solve produced results. It then shows message 87 if
        /// the PDF module reports an error through its err flag.
        /// </summary>
        private void btnPdfList_Click(object sender, RoutedEventArgs e)
        {
            if (resultSet.Count > 0)
            {
                PdfReports.PdfReports.pdfListOfSolutions(sortedResultSet, vMessages);
            }
            if (PdfReports.PdfReports.err)
            {
                vMessages.RowFilter = "id = 87";
                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Exports the selected solution from detailsTable, so the details must already have been
        /// built for it; this button is reached from the details tab.
        /// </summary>
        private void btnPdfSingle_Click(object sender, RoutedEventArgs e)
        {
            Calculation.ResultsData res = (Calculation.ResultsData)dgListOfResults.SelectedItem;
            PdfReports.PdfReports.pdfSingleSolution(detailsTable, res.ChainDsgn, res.DriveRDsgn, res.DriveNDsgn, tbShaftDriver.Text, tbShaftDriven.Text, vMessages);
            if (PdfReports.PdfReports.err)
            {
                vMessages.RowFilter = "id = 87";
                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Saves the step-one inputs to a text file. The default name stamps the local time as
        /// yyyyMMdd_HHmmss, with each part zero-padded to two digits (month 3 becomes 03). The
        /// extension is chmi under imperial units and chm otherwise, and language 3 gets a
        /// localized name and filter.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = Properties.Settings.Default.ImperialUnits ? "chmi" : "chm";
            dlg.AddExtension = true;
            String month = DateTime.Now.Month.ToString();
            if (month.Length < 2)
            {
                month = "0" + month;
            }
            String day = DateTime.Now.Day.ToString();
            if (day.Length < 2)
            {
                day = "0" + day;
            }
            String hour = DateTime.Now.Hour.ToString();
            if (hour.Length < 2)
            {
                hour = "0" + hour;
            }
            String minute = DateTime.Now.Minute.ToString();
            if (minute.Length < 2)
            {
                minute = "0" + minute;
            }
            String second = DateTime.Now.Second.ToString();
            if (second.Length < 2)
            {
                second = "0" + second;
            }
            switch (Properties.Settings.Default.lngId)
            {
                case 3:
                {
                    dlg.FileName = "Zákazník-_Datum a Čas-" + DateTime.Now.Year.ToString() + month  + day + "_" + hour + minute + second + (Properties.Settings.Default.ImperialUnits ? ".chmi" : ".chm");
                    dlg.Filter = Properties.Settings.Default.ImperialUnits ? "Výpočet pro přenos výkonu CALNORA (*.chmi)|*.chmi" : "Výpočet pro přenos výkonu CALNORA (*.chm)|*.chm";
                    break;
                }
                default:
                {
                    dlg.FileName = "Customer-_DateTime-" + DateTime.Now.Year.ToString() + month + day + "_" + hour + minute + second + (Properties.Settings.Default.ImperialUnits ? ".chmi" : ".chm");
                    dlg.Filter = Properties.Settings.Default.ImperialUnits ? "CALNORA PT Chain Drive Calculation (*.chmi)|*.chmi" : "CALNORA PT Chain Drive Calculation (*.chm)|*.chm";
                    break;
                }
            }
            if (dlg.ShowDialog() == true)
            {
                String s = dlg.FileName;

                System.IO.File.WriteAllText(s, writeFile());
            }

            e.Handled = true;
        }

        /// <summary>
        /// Writes the inputs as [TAG][VALUE]text[/VALUE][/TAG] lines grouped inside section tags.
        /// Text is written as typed, in the current unit system, and readFile reads the inner tags
        /// back by name.
        /// </summary>
        private string writeFile()
        {
            string result = "";
            result += "[BELTTYPE]\r\n";
            string typ = "";
            // Refreshes selectedTypes from the buttons so the file holds the current selection,
            // joined with commas, for example D,M.
            checkSelection();
            for (int i = 0; i < selectedTypes.Count; i++)
            {
                if (i < selectedTypes.Count - 1)
                {
                    typ += selectedTypes[i] + ",";
                }
                else
                {
                    typ += selectedTypes[i];
                }
            }
            result += "[TYPE][VALUE]" + typ + "[/VALUE][/TYPE]\r\n";
            result += "[/BELTTYPE]\r\n";
            result += "[POWER]\r\n";
            result += "[RATED][VALUE]" + tbRP.Text + "[/VALUE][/RATED]\r\n";
            result += "[SF][VALUE]" + tbSF.Text + "[/VALUE][/SF]\r\n";
            result += "[/POWER]\r\n";
            result += "[SPEED]\r\n";
            result += "[DRIVERSPEED][VALUE]" + tbSDriveR.Text + "[/VALUE][/DRIVERSPEED]\r\n";
            result += "[DRIVENSPEED][VALUE]" + tbSDriveN.Text + "[/VALUE][/DRIVENSPEED]\r\n";
            result += "[DRIVENSPEEDTOL][VALUE]" + tbSDriveNTol.Text + "[/VALUE][/DRIVENSPEEDTOL]\r\n";
            result += "[/SPEED]\r\n";
            result += "[RADIOBUTTONS]\r\n";
            // Radio choices are saved as control names, which readFile compares exactly.
            if (rbNoLinksE.IsChecked.Value)
            {
                result += "[NOLINKS][VALUE]rbNoLinksE[/VALUE][/NOLINKS]\r\n";
            }
            else
            {
                result += "[NOLINKS][VALUE]rbNoLinksEO[/VALUE][/NOLINKS]\r\n";
            }
            if (rbDriveRNoTeethO.IsChecked.Value)
            {
                result += "[DRIVERNOTEETH][VALUE]rbDriveRNoTeethO[/VALUE][/DRIVERNOTEETH]\r\n";
            }
            else
            {
                result += "[DRIVERNOTEETH][VALUE]rbDriveRNoTeethEO[/VALUE][/DRIVERNOTEETH]\r\n";
            }
            if (rbDriveNNoTeethO.IsChecked.Value)
            {
                result += "[DRIVENNOTEETH][VALUE]rbDriveNNoTeethO[/VALUE][/DRIVENNOTEETH]\r\n";
            }
            else
            {
                result += "[DRIVENNOTEETH][VALUE]rbDriveNNoTeethEO[/VALUE][/DRIVENNOTEETH]\r\n";
            }
            result += "[/RADIOBUTTONS]\r\n";
            result += "[CENTERDISTANCE]\r\n";
            result += "[CD][VALUE]" + tbCD.Text + "[/VALUE][/CD]\r\n";
            result += "[CDTOLPLUS][VALUE]" + tbCDTolPlus.Text + "[/VALUE][/CDTOLPLUS]\r\n";
            result += "[CDTOLMINUS][VALUE]" + tbCDTolMinus.Text + "[/VALUE][/CDTOLMINUS]\r\n";
            if (rbOptimal.IsChecked.Value)
            {
                result += "[OPTIMAL][VALUE]rbOptimal[/VALUE][/OPTIMAL]\r\n";
            }
            else
            {
                result += "[OPTIMAL][VALUE]rbEntered[/VALUE][/OPTIMAL]\r\n";
            }
            result += "[/CENTERDISTANCE]\r\n";
            result += "[RANGEOFSMALLERSPROCKETTEETH]\r\n";
            result += "[RANGEMIN][VALUE]" + tbDriveRmin.Text + "[/VALUE][/RANGEMIN]\r\n";
            result += "[RANGEMAX][VALUE]" + tbDriveRmax.Text + "[/VALUE][/RANGEMAX]\r\n";
            result += "[/RANGEOFSMALLERSPROCKETTEETH]\r\n";
            result += "[TEMPERATURE][VALUE]" + tbTemp.Text + "[/VALUE][/TEMPERATURE]\r\n";
            result += "[SHAFTDRIVER][VALUE]" + tbShaftDriver.Text + "[/VALUE][/SHAFTDRIVER]\r\n";
            result += "[SHAFTDRIVEN][VALUE]" + tbShaftDriven.Text + "[/VALUE][/SHAFTDRIVEN]\r\n";
            return result;
        }

        /// <summary>
        /// Reads a saved input file and passes its text to readFile. Any exception while applying
        /// it shows message 111 followed by the exception text.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = Properties.Settings.Default.ImperialUnits ? "chmi" : "chm";
            dlg.AddExtension = true;
            switch (Properties.Settings.Default.lngId)
            {
                case 3:
                    {
                        dlg.Filter = Properties.Settings.Default.ImperialUnits ? "Výpočet pro přenos výkonu CALNORA (*.chmi)|*.chmi" : "Výpočet pro přenos výkonu CALNORA (*.chm)|*.chm";
                        break;
                    }
                default:
                    {
                        dlg.Filter = Properties.Settings.Default.ImperialUnits ? "CALNORA PT Chain Drive Calculation (*.chmi)|*.chmi" : "CALNORA PT Chain Drive Calculation (*.chm)|*.chm";
                        break;
                    }
            }
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                // Open document
                String filename = dlg.FileName;
                String s;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(filename))
                {
                    s = sr.ReadToEnd();
                }
                try
                {
                    readFile(s);
                }
                catch (Exception ex)
                {
                    vMessages.RowFilter = "id = 111";
                    MessageBox.Show(vMessages[0]["txt"] + ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears the form, then restores chain types, text boxes and radio choices from the tagged
        /// text. A file without a TYPE value stops right after the reset and leaves the form blank.
        /// </summary>
        private void readFile(String s)
        {
            btnReset_Click(null, null);

            string stype = Calculation.Calculation.getStringFromFile(s, "TYPE", false); ;
            if (String.IsNullOrEmpty(stype))
            { 
                return;
            }
            String[] types = stype.Split(',');

            if (selectedTypes == null)
            {
                selectedTypes = new ArrayList();
            }
            else
            {
                selectedTypes.Clear();
            }
            for (int i = 0; i < types.Length; i++)
            {
                selectedTypes.Add(types[i]);
            }
            // Maps each letter back to its button number, the reverse of checkSelection, and marks
            // that button active with Tag "1" and the active image.
            for (int i = 0; i < selectedTypes.Count; i++)
            {
                switch (selectedTypes[i].ToString())
                {
                    case "D":
                        {
                            str = "1"; break;
                        }
                    case "M":
                        {
                            str = "2"; break;
                        }
                    case "F":
                        {
                            str = "3"; break;
                        }
                    case "A":
                        {
                            str = "4"; break;
                        }
                    case "B":
                        {
                            str = "5"; break;
                        }
                    case "I":
                        {
                            str = "6"; break;
                        }
                    case "L":
                        {
                            str = "7"; break;
                        }
                    case "C":
                        {
                            str = "8"; break;
                        }
                }
                System.Windows.Controls.Button btn = (System.Windows.Controls.Button)chainSelection1.FindName("btnType" + str);
                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString(@"pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                btn.Background = ib;
                btn.Tag = "1";
            }
            // The boxes take the saved text as it is; nothing is validated until Next is pressed.
            tbRP.Text = Calculation.Calculation.getStringFromFile(s, "RATED", true);
            tbSF.Text = Calculation.Calculation.getStringFromFile(s, "SF", true);
            tbSDriveR.Text = Calculation.Calculation.getStringFromFile(s, "DRIVERSPEED", true);
            tbSDriveN.Text = Calculation.Calculation.getStringFromFile(s, "DRIVENSPEED", true);
            tbSDriveNTol.Text = Calculation.Calculation.getStringFromFile(s, "DRIVENSPEEDTOL", true);
            tbCD.Text = Calculation.Calculation.getStringFromFile(s, "CD", true);
            tbCDTolPlus.Text = Calculation.Calculation.getStringFromFile(s, "CDTOLPLUS", true);
            tbCDTolMinus.Text = Calculation.Calculation.getStringFromFile(s, "CDTOLMINUS", true);
            tbDriveRmin.Text = Calculation.Calculation.getStringFromFile(s, "RANGEMIN", true);
            tbDriveRmax.Text = Calculation.Calculation.getStringFromFile(s, "RANGEMAX", true);
            tbTemp.Text = Calculation.Calculation.getStringFromFile(s, "TEMPERATURE", true);
            tbShaftDriver.Text = Calculation.Calculation.getStringFromFile(s, "SHAFTDRIVER", true);
            tbShaftDriven.Text = Calculation.Calculation.getStringFromFile(s, "SHAFTDRIVEN", true);

            // Any value other than the expected control name selects the other option.
            if (Calculation.Calculation.getStringFromFile(s, "NOLINKS", false) == "rbNoLinksE")
            {
                rbNoLinksE.IsChecked = true;
            }
            else
            {
                rbNoLinksEO.IsChecked = true;
            }
            if (Calculation.Calculation.getStringFromFile(s, "DRIVERNOTEETH", false) == "rbDriveRNoTeethO")
            {
                rbDriveRNoTeethO.IsChecked = true;
            }
            else
            {
                rbDriveRNoTeethEO.IsChecked = true;
            }
            if (Calculation.Calculation.getStringFromFile(s, "DRIVENNOTEETH", false) == "rbDriveNNoTeethO")
            {
                rbDriveNNoTeethO.IsChecked = true;
            }
            else
            {
                rbDriveNNoTeethEO.IsChecked = true;
            }
            if (Calculation.Calculation.getStringFromFile(s, "OPTIMAL", false) == "rbOptimal")
            {
                rbOptimal.IsChecked = true;
            }
            else
            {
                rbEntered.IsChecked = true;
            }
        }

        /// <summary>
        /// Saves the power-ratings tab to a .cor file, with a timestamped default name built the
        /// same way as btnSave_Click's.
        /// </summary>
        private void btnSavePowCorr_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = "cor";
            dlg.AddExtension = true;

            String month = DateTime.Now.Month.ToString();
            if (month.Length < 2)
            {
                month = "0" + month;
            }
            String day = DateTime.Now.Day.ToString();
            if (day.Length < 2)
            {
                day = "0" + day;
            }
            String hour = DateTime.Now.Hour.ToString();
            if (hour.Length < 2)
            {
                hour = "0" + hour;
            }
            String minute = DateTime.Now.Minute.ToString();
            if (minute.Length < 2)
            {
                minute = "0" + minute;
            }
            String second = DateTime.Now.Second.ToString();
            if (second.Length < 2)
            {
                second = "0" + second;
            }

            dlg.FileName = "DateTime-" + DateTime.Now.Year.ToString() + month + day + "_" + hour + minute + second + ".cor";
            dlg.Filter = "CALNORA PT Chain Drive Calculation (*.cor)|*.cor";
            if (dlg.ShowDialog() == true)
            {
                String s = dlg.FileName;

                System.IO.File.WriteAllText(s, writeFilePowCorr());
            }
            e.Handled = true;
        }

        /// <summary>
        /// Writes the selected chain type and subtype values, the six range boxes and all thirty
        /// band boxes in the same tag format, with tags named after the controls.
        /// </summary>
        private string writeFilePowCorr()
        {
            string result = "";

            result += "[chainType][VALUE]" + cmbChainType.SelectedValue + "[/VALUE][/chainType]\r\n";
            result += "[chainSubType][VALUE]" + cmbChainSubType.SelectedValue + "[/VALUE][/chainSubType]\r\n";

            result += "[tbTeethRangeMin][VALUE]" + tbTeethRangeMin.Text + "[/VALUE][/tbTeethRangeMin]\r\n";
            result += "[tbTeethRangeMax][VALUE]" + tbTeethRangeMax.Text + "[/VALUE][/tbTeethRangeMax]\r\n";
            result += "[tbTeethRangeStep][VALUE]" + tbTeethRangeStep.Text + "[/VALUE][/tbTeethRangeStep]\r\n";
            result += "[tbSpeedRangeMin][VALUE]" + tbSpeedRangeMin.Text + "[/VALUE][/tbSpeedRangeMin]\r\n";
            result += "[tbSpeedRangeMax][VALUE]" + tbSpeedRangeMax.Text + "[/VALUE][/tbSpeedRangeMax]\r\n";
            result += "[tbSpeedRangeStep][VALUE]" + tbSpeedRangeStep.Text + "[/VALUE][/tbSpeedRangeStep]\r\n";

            for (int i = 0; i < 6; i++)
            {
                TextBox tbRpmMin = (TextBox)gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                TextBox tbRpmMax = (TextBox)gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                TextBox tbTeethMin = (TextBox)gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                TextBox tbTeethMax = (TextBox)gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                TextBox tbCorr = (TextBox)gridPowerCoeff2.FindName("tbCorr" + (i + 1));
                result += "[tbRpmMin" + (i + 1) + "][VALUE]" + tbRpmMin.Text + "[/VALUE][/tbRpmMin" + (i + 1) + "]\r\n";
                result += "[tbRpmMax" + (i + 1) + "][VALUE]" + tbRpmMax.Text + "[/VALUE][/tbRpmMax" + (i + 1) + "]\r\n";
                result += "[tbTeethMin" + (i + 1) + "][VALUE]" + tbTeethMin.Text + "[/VALUE][/tbTeethMin" + (i + 1) + "]\r\n";
                result += "[tbTeethMax" + (i + 1) + "][VALUE]" + tbTeethMax.Text + "[/VALUE][/tbTeethMax" + (i + 1) + "]\r\n";
                result += "[tbCorr" + (i + 1) + "][VALUE]" + tbCorr.Text + "[/VALUE][/tbCorr" + (i + 1) + "]\r\n";
            }
            return result;
        }

        /// <summary>
        /// Reads a .cor file and hands its text to readFilePowCorr.
        /// </summary>
        private void btnOpenPowCorr_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = "cor";
            dlg.AddExtension = true;
            dlg.Filter = "CALNORA PT Chain Drive Calculation (*.cor)|*.cor";
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                // Open document
                String filename = dlg.FileName;
                String s;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(filename))
                {
                    s = sr.ReadToEnd();
                }
                readFilePowCorr(s);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Restores the power-ratings tab. A chain type or subtype that cannot be selected is
        /// ignored. The subtype list is reloaded for the restored type before the saved subtype is
        /// selected, because the old list belongs to the previous type.
        /// </summary>
        private void readFilePowCorr(String s)
        {
            try
            {
                cmbChainType.SelectedValue = Calculation.Calculation.getStringFromFile(s, "chainType", true);
            }
            catch (Exception err)
            {
                //nic
            }
            try
            {
                cmbChainSubType.ItemsSource = null;
                DataView vChainSubTypes = Calculation.Calculation.getViewForCalculation("select '-- All --' as name, 0 as pitch, 0 as numrows, 0 as K1, 0 as K2, 0 as ord from ChainsDimensions union select name, pitch, numrows, K1, K2, ord from ChainsDimensions where id = '" + Convert.ToString(cmbChainType.SelectedValue).Replace("'", "''") + "' order by ord");
                cmbChainSubType.ItemsSource = vChainSubTypes;
                cmbChainSubType.SelectedIndex = 0;
                cmbChainSubType.SelectedValue = Calculation.Calculation.getStringFromFile(s, "chainSubType", true);
            }
            catch (Exception err)
            {
                //nic
            }
            
            tbTeethRangeMin.Text = Calculation.Calculation.getStringFromFile(s, "tbTeethRangeMin", true);
            tbTeethRangeMax.Text = Calculation.Calculation.getStringFromFile(s, "tbTeethRangeMax", true);
            tbTeethRangeStep.Text = Calculation.Calculation.getStringFromFile(s, "tbTeethRangeStep", true);
            tbSpeedRangeMin.Text = Calculation.Calculation.getStringFromFile(s, "tbSpeedRangeMin", true);
            tbSpeedRangeMax.Text = Calculation.Calculation.getStringFromFile(s, "tbSpeedRangeMax", true);
            tbSpeedRangeStep.Text = Calculation.Calculation.getStringFromFile(s, "tbSpeedRangeStep", true);
            for (int i = 0; i < 6; i++)
            {
                TextBox tbRpmMin = (TextBox)gridPowerCoeff2.FindName("tbRpmMin" + (i + 1));
                TextBox tbRpmMax = (TextBox)gridPowerCoeff2.FindName("tbRpmMax" + (i + 1));
                TextBox tbTeethMin = (TextBox)gridPowerCoeff2.FindName("tbTeethMin" + (i + 1));
                TextBox tbTeethMax = (TextBox)gridPowerCoeff2.FindName("tbTeethMax" + (i + 1));
                TextBox tbCorr = (TextBox)gridPowerCoeff2.FindName("tbCorr" + (i + 1));
                tbRpmMin.Text = Calculation.Calculation.getStringFromFile(s, "tbRpmMin" + (i + 1), true);
                tbRpmMax.Text = Calculation.Calculation.getStringFromFile(s, "tbRpmMax" + (i + 1), true);
                tbTeethMin.Text = Calculation.Calculation.getStringFromFile(s, "tbTeethMin" + (i + 1), true);
                tbTeethMax.Text = Calculation.Calculation.getStringFromFile(s, "tbTeethMax" + (i + 1), true);
                tbCorr.Text = Calculation.Calculation.getStringFromFile(s, "tbCorr" + (i + 1), true);
            }
        }

        /// <summary>
        /// Shows help entry 2 for the current language in tbHelp, with "&lt;br&gt;" turned into
        /// line breaks and a tinted background. Leaving the group clears it again.
        /// </summary>
        private void groupBox1_OnMouseOver(object sender, MouseEventArgs e)
        {
            str = Utilities.Utilities.getOneDatabaseValue("select * from Help where id=2 and lng_id=" + Properties.Settings.Default.lngId, "txt").Replace("<br>", "\n");
            tbHelp.Text = str;
            tbHelp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xe9, 0xe9, 0xf4));
            e.Handled = true;
        }

        private void groupBox1_OnMouseLeave(object sender, MouseEventArgs e)
        {
            tbHelp.Text = "";
            tbHelp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            e.Handled = true;
        }

        /// <summary>
        /// Same as above for help entry 3, shared by group boxes 2 and 3.
        /// </summary>
        private void groupBox2and3_OnMouseOver(object sender, MouseEventArgs e)
        {
            str = Utilities.Utilities.getOneDatabaseValue("select * from Help where id=3 and lng_id=" + Properties.Settings.Default.lngId, "txt").Replace("<br>", "\n");
            tbHelp.Text = str;
            tbHelp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xe9, 0xe9, 0xf4));
            e.Handled = true;
        }

        private void groupBox2and3_OnMouseLeave(object sender, MouseEventArgs e)
        {
            tbHelp.Text = "";
            tbHelp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            e.Handled = true;
        }

        /// <summary>
        /// Same as above for help entry 1.
        /// </summary>
        private void groupBox4_OnMouseOver(object sender, MouseEventArgs e)
        {
            str = Utilities.Utilities.getOneDatabaseValue("select * from Help where id=1 and lng_id=" + Properties.Settings.Default.lngId, "txt").Replace("<br>", "\n");
            tbHelp.Text = str;
            tbHelp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xe9, 0xe9, 0xf4));
            e.Handled = true;
        }

        private void groupBox4_OnMouseLeave(object sender, MouseEventArgs e)
        {
            tbHelp.Text = "";
            tbHelp.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xff, 0xff));
            e.Handled = true;
        }

        /// <summary>
        /// Opens the help window modally.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            str = Utilities.Utilities.getOneDatabaseValue("select * from Help where id=1 and lng_id=" + Properties.Settings.Default.lngId, "txt").Replace("<br>", "\n");
            Help help = new Help();
            help.ShowDialog();
            e.Handled = true;
        }

        /// <summary>
        /// Requires all six range boxes to hold integers and both steps to be positive, otherwise
        /// it shows a fixed error. It then refreshes the correction bands from the grid and builds
        /// the spreadsheet under a busy cursor.
        /// </summary>
        private void btnExcelPowCorr_Click(object sender, RoutedEventArgs e)
        {
            bool ok = true;
            if (tbTeethRangeMin.Text == "")
            {
                ok = false;
            }
            if (tbTeethRangeMax.Text == "")
            {
                ok = false;
            }
            if (tbTeethRangeStep.Text == "")
            {
                ok = false;
            }
            if (tbSpeedRangeMin.Text == "")
            {
                ok = false;
            }
            if (tbSpeedRangeMax.Text == "")
            {
                ok = false;
            }
            if (tbSpeedRangeStep.Text == "")
            {
                ok = false;
            }
            try
            {
                int.Parse(tbTeethRangeMin.Text);
            }
            catch (Exception err)
            {
                ok = false;
            }   
            try
            {
                int.Parse(tbTeethRangeMax.Text);
            }
            catch (Exception err)
            {
                ok = false;
            }
            try
            {
                int.Parse(tbTeethRangeStep.Text);
            }
            catch (Exception err)
            {
                ok = false;
            }
            try
            {
                int.Parse(tbSpeedRangeMin.Text);
            }
            catch (Exception err)
            {
                ok = false;
            }
            try
            {
                int.Parse(tbSpeedRangeMax.Text);
            }
            catch (Exception err)
            {
                ok = false;
            }
            try
            {
                int.Parse(tbSpeedRangeStep.Text);
            }
            catch (Exception err)
            {
                ok = false;
            }
            // A step of zero or less would never move the range loops forward, so it is rejected
            // here.
            if (ok && (int.Parse(tbTeethRangeStep.Text) <= 0 || int.Parse(tbSpeedRangeStep.Text) <= 0))
            {
                ok = false;
            }
            if (!ok)
            {
                MessageBox.Show("Wrong input!", Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            btnExcelPowCorr.Cursor = CursorFactory.InitWorkingAniCursor();

            fillCorrectionValues();

            getPowerRatings();

            btnExcelPowCorr.Cursor = Cursors.Hand;
            e.Handled = true;
        }

        /// <summary>
        /// Builds a spreadsheet with one sheet per chain type and one block per subtype, or every
        /// subtype when '-- All --' is chosen. Each block has one row per speed and one column per
        /// tooth count. A cell holds the lower of two formulas times the strand factor, raised by
        /// the first matching correction band and colored by that band. A cell below the value
        /// above it becomes a gray blank, and a drop in the last column ends the block after that
        /// row.
        /// </summary>
        private void getPowerRatings()
        {
            int lifeTime = 15000;
            double teeth, speed;
            double k;
            double chainNumOfStrands;
            double PV, PV2;

            CarlosAg.ExcelXmlWriter.Workbook book = new CarlosAg.ExcelXmlWriter.Workbook();
            CarlosAg.ExcelXmlWriter.Worksheet sheet = null;
            CarlosAg.ExcelXmlWriter.WorksheetRow row;
            // Named styles: sNumber for plain values, sBold for headers, sColor1 to sColor6 for
            // correction bands 1 to 6, and sEmpty for the gray blank cells.
            CarlosAg.ExcelXmlWriter.WorksheetStyle style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sNumber");
            style.NumberFormat = "##0.00";
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sBold");
            style.Font.Bold = true;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sColor1");
            style.NumberFormat = "##0.00";
            style.Interior.Color = "#ffff00";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sColor2");
            style.NumberFormat = "##0.00";
            style.Interior.Color = "#00ff00";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sColor3");
            style.NumberFormat = "##0.00";
            style.Interior.Color = "#999999";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sColor4");
            style.NumberFormat = "##0.00";
            style.Interior.Color = "#33ccff";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sColor5");
            style.NumberFormat = "##0.00";
            style.Interior.Color = "#ff9999";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sColor6");
            style.NumberFormat = "##0.00";
            style.Interior.Color = "#ffcc33";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sEmpty");
            style.Interior.Color = "#cccccc";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);
            style = new CarlosAg.ExcelXmlWriter.WorksheetStyle("sWarning");
            style.Interior.Color = "#ff0000";
            style.Interior.Pattern = CarlosAg.ExcelXmlWriter.StyleInteriorPattern.Solid;
            book.Styles.Add(style);

            // vTypes is replaced with the single type chosen in the combo. startSolve reloads it
            // from the selection, so a later solve is not affected.
            vTypes = Calculation.Calculation.getViewForCalculation("select id, name, sortno, C1, C2, C3, C4, C5, C6, C7, MultipleStrand from Chains where id = '" + Convert.ToString(cmbChainType.SelectedValue).Replace("'", "''") + "'");
            CarlosAg.ExcelXmlWriter.DataType dtStr = CarlosAg.ExcelXmlWriter.DataType.String;
            CarlosAg.ExcelXmlWriter.DataType dtInt = CarlosAg.ExcelXmlWriter.DataType.Number;
            vMessages.RowFilter = "id = 89";
            string strRpm = vMessages[0]["txt"].ToString();
            vMessages.RowFilter = "id = 90";
            string strTeeth = vMessages[0]["txt"].ToString();
            
            for (int b = 0; b < vTypes.Count; b++)
            {
                // Sheet names have parentheses removed and are cut to 21 characters.
                if (vTypes[b]["name"].ToString().Replace("(", "").Replace(")", "").Length > 21)
                {
                    sheet = book.Worksheets.Add(vTypes[b]["name"].ToString().Replace("(", "").Replace(")", "").Substring(0, 21));
                }
                else
                {
                    sheet = book.Worksheets.Add(vTypes[b]["name"].ToString().Replace("(", "").Replace(")", ""));
                }


                // Subtypes of the type, in ord order. Index 0 of the combo is the '-- All --' row,
                // so only a higher index filters by name.
                DataView vChainSubTypes = Calculation.Calculation.getViewForCalculation("select name, pitch, numrows, K1, K2 from ChainsDimensions where id = '" + vTypes[b]["id"] + "' order by ord");
                if (cmbChainSubType.SelectedIndex > 0)
                {
                    vChainSubTypes.RowFilter = "name = '" + cmbChainSubType.SelectedValue + "'";
                }
                else
                {
                    vChainSubTypes.RowFilter = "";
                }
                for (int a = 0; a < vChainSubTypes.Count; a++)
                {
                    row = sheet.Table.Rows.Add();

                    row = sheet.Table.Rows.Add();
                    // Block header: the subtype name with parentheses turned into spaces, followed
                    // by mm and KW, then a corner label combining the rpm and teeth texts.
                    row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(vChainSubTypes[a]["name"].ToString().Replace("(", " ").Replace(")", " ") + "mm   KW", dtStr, "sBold"));
                    row = sheet.Table.Rows.Add();
                    row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(strRpm + "\\" + strTeeth, dtStr, "sBold"));
                    DataTable dt = new DataTable();
                    int c = 1;
                    // The header row lists the tooth counts, and dt gets one double column c1..cN
                    // per count to hold the previous speed row's values.
                    for (int d = int.Parse(tbTeethRangeMin.Text); d <= int.Parse(tbTeethRangeMax.Text); d = d + int.Parse(tbTeethRangeStep.Text))
                    {
                        row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(d.ToString(), dtInt, "sBold"));
                        dt.Columns.Add("c" + c.ToString(), typeof(Double));
                        c++;
                    }
                    dt.Rows.Clear();
                    DataRow dr = dt.NewRow();
                    dt.Rows.Add(dr);
                    Boolean skip = false;
                    int columnCount = 0;
                    // Column count, used to recognize the last tooth column: 11 to 25 in steps of
                    // 2 gives 8 columns.
                    for (int d = int.Parse(tbTeethRangeMin.Text); d <= int.Parse(tbTeethRangeMax.Text); d = d + int.Parse(tbTeethRangeStep.Text))
                    {
                        columnCount++;
                    }
                    // Strand factor for the subtype's strand count, the same CAprox used by
                    // startSolve.
                    chainNumOfStrands = Calculation.Calculation.CAprox(vTypes[b]["MultipleStrand"].ToString(), Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["numrows"].ToString()), false);
                    // One row per speed from the minimum to the maximum in the given step; c is
                    // reset so column positions line up with dt.
                    for (int z = int.Parse(tbSpeedRangeMin.Text); z <= int.Parse(tbSpeedRangeMax.Text); z = z + int.Parse(tbSpeedRangeStep.Text))
                    {
                        row = sheet.Table.Rows.Add();
                        row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(z.ToString(), dtInt, "sBold"));
                        c = 1;
                        speed = z;
                        for (int x = int.Parse(tbTeethRangeMin.Text); x <= int.Parse(tbTeethRangeMax.Text); x = x + int.Parse(tbTeethRangeStep.Text))
                        {
                            teeth = x;
                            switch (vTypes[b]["id"].ToString())
                            {
                                #region two
                                case "A":
                                case "B":
                                case "D":
                                case "E":
                                case "I":
                                case "J":
                                case "K":
                                case "L":
                                case "M":
                                    {
                                        // Listed type IDs take the pitch p in inches. PV is
                                        // K1·teeth^C1·rpm^C2·p^(C3 − C4·p) × 0.7454, and PV2 is
                                        // 1000·K2·(teeth/rpm)^C5·p^C6·(15000/life)^C4 × 0.7454.
                                        PV = Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["K1"].ToString())
                                             * Math.Pow(teeth, Utilities.Utilities.ConvertToDouble(vTypes[b]["C1"].ToString()))
                                             * Math.Pow(speed, Utilities.Utilities.ConvertToDouble(vTypes[b]["C2"].ToString()))
                                             * Math.Pow(Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["pitch"].ToString()) / 25.4,
                                                        Utilities.Utilities.ConvertToDouble(vTypes[b]["C3"].ToString()) - Utilities.Utilities.ConvertToDouble(vTypes[b]["C4"].ToString()) * Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["pitch"].ToString()) / 25.4)
                                             * 0.7454;

                                        PV2 = 1000 * (Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["K2"].ToString())
                                              * Math.Pow(teeth / speed, Utilities.Utilities.ConvertToDouble(vTypes[b]["C5"].ToString()))
                                              * Math.Pow(Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["pitch"].ToString()) / 25.4, Utilities.Utilities.ConvertToDouble(vTypes[b]["C6"].ToString()))
                                              * Math.Pow(15000 / lifeTime, Utilities.Utilities.ConvertToDouble(vTypes[b]["C4"].ToString())))
                                              * 0.7454;

                                        break;
                                    }
                                #endregion
                                // Other type IDs use half the pitch, in inches, in both formulas.
                                default:
                                    {
                                        PV = Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["K1"].ToString())
                                             * Math.Pow(teeth, Utilities.Utilities.ConvertToDouble(vTypes[b]["C1"].ToString()))
                                             * Math.Pow(speed, Utilities.Utilities.ConvertToDouble(vTypes[b]["C2"].ToString()))
                                             * Math.Pow(Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["pitch"].ToString()) / 2 / 25.4,
                                                        Utilities.Utilities.ConvertToDouble(vTypes[b]["C3"].ToString()) - Utilities.Utilities.ConvertToDouble(vTypes[b]["C4"].ToString()) * Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["pitch"].ToString()) / 2 / 25.4)
                                             * 0.7454;

                                        PV2 = 1000 * (Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["K2"].ToString())
                                              * Math.Pow(teeth / speed, Utilities.Utilities.ConvertToDouble(vTypes[b]["C5"].ToString()))
                                              * Math.Pow(Utilities.Utilities.ConvertToDouble(vChainSubTypes[a]["pitch"].ToString()) / 2 / 25.4, Utilities.Utilities.ConvertToDouble(vTypes[b]["C6"].ToString()))
                                              * Math.Pow(15000 / lifeTime, Utilities.Utilities.ConvertToDouble(vTypes[b]["C4"].ToString())))
                                              * 0.7454;
                                        break;
                                    }
                            }

                            // The rating is the smaller of the two values times the strand factor.
                            if (PV > PV2)
                            {
                                k = PV2 * chainNumOfStrands;   //PpTable faktor
                            }
                            else
                            {
                                k = PV * chainNumOfStrands;   //PpTable faktor
                            }

                            #region fill in fields with exceptions
                            // Bands are tried from 1 to 6 and the first one containing both the
                            // speed and the tooth count wins; a 5 percent band turns 10.00 into
                            // 10.50. exceptionPosition stops at that band's 1-based number and
                            // picks the matching color style.
                            Boolean fillException = false;
                            int exceptionPosition = 0;
                            for (int p = 0; p <= 5; p++)
                            {
                                exceptionPosition++;
                                if (arrCorr[p] != null)
                                {
                                    if (z >= Utilities.Utilities.ConvertToDouble(arrCorr[p][0].ToString()) &&
                                        z <= Utilities.Utilities.ConvertToDouble(arrCorr[p][1].ToString()) &&
                                        x >= Utilities.Utilities.ConvertToDouble(arrCorr[p][2].ToString()) &&
                                        x <= Utilities.Utilities.ConvertToDouble(arrCorr[p][3].ToString()))
                                    {
                                        k = k + Utilities.Utilities.ConvertToDouble(arrCorr[p][4].ToString()) * k / 100;
                                        fillException = true;
                                        break;
                                    }
                                }
                            }
                            #endregion

                            // The first speed row is written without any comparison and stores
                            // nothing in dt, so comparisons begin from the second row.
                            if (z == int.Parse(tbSpeedRangeMin.Text))
                            {

                                if (fillException)
                                {
                                    row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(Math.Round(k, 2).ToString(), dtInt, "sColor" + exceptionPosition));
                                }
                                else
                                {
                                    row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(Math.Round(k, 2).ToString(), dtInt, "sNumber"));
                                }
                            }
                            else
                            {
                                //omezeni je nezbytne pro rovnolezito
                                if (dt.Rows[0][c - 1] != null && dt.Rows[0][c - 1].ToString() != "")
                                {
                                    // A value below the one stored for this column from the
                                    // previous row becomes a gray empty cell, but the computed
                                    // value is still stored for the next row.
                                    if (k < Utilities.Utilities.ConvertToDouble(dt.Rows[0][c - 1].ToString()))
                                    {
                                        row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell("", dtStr, "sEmpty"));
                                    }
                                    else
                                    {
                                        if (fillException)
                                        {
                                            row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(Math.Round(k, 2).ToString(), dtInt, "sColor" + exceptionPosition));
                                        }
                                        else
                                        {
                                            row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(Math.Round(k, 2).ToString(), dtInt, "sNumber"));
                                        }
                                    }
                                }
                                else
                                {
                                    if (fillException)
                                    {
                                        row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(Math.Round(k, 2).ToString(), dtInt, "sColor" + exceptionPosition));
                                    }
                                    else
                                    {
                                        row.Cells.Add(new CarlosAg.ExcelXmlWriter.WorksheetCell(Math.Round(k, 2).ToString(), dtInt, "sNumber"));
                                    }
                                }
                                //omezeni je nezbytne pro rovnolezito
                                if (c == columnCount)
                                {
                                    // When the last column falls below its stored value, skip is
                                    // set and the speed loop ends after this row is finished.
                                    if (dt.Rows[0]["c" + columnCount] != null && dt.Rows[0]["c" + columnCount].ToString() != "")
                                        if (k < Utilities.Utilities.ConvertToDouble(dt.Rows[0]["c" + columnCount].ToString()))
                                        {
                                            skip = true;
                                        }
                                }
                                // Stores this value for the next row's comparison and moves to the
                                // next column.
                                dt.Rows[0][c - 1] = k;
                                c++;
                            }
                        }
                        if (skip)
                        {
                            break;
                        }
                    }
                }
            }
            // Sets the first column width to 60 on the last sheet created.
            CarlosAg.ExcelXmlWriter.WorksheetColumn col = new CarlosAg.ExcelXmlWriter.WorksheetColumn();
            col.Index = 1;
            col.Width = 60;
            if (sheet != null)
                sheet.Table.Columns.Add(col);
            saveBook(book);
            book = null;
        }

        /// <summary>
        /// Saves to a fixed file name in the application folder, replacing any earlier export, then
        /// opens it through the shell. If saving fails it shows message 111 and opens nothing.
        /// </summary>
        private void saveBook(CarlosAg.ExcelXmlWriter.Workbook book)
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "PTChainsPowerCoefficients.xls";
            bool fileStatus = false;
            try
            {
                book.Save(path);
                fileStatus = true;
            }
            catch (Exception err)
            {
                fileStatus = false;
                vMessages.RowFilter = "id = 111";
                MessageBox.Show(vMessages[0]["txt"].ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            if (fileStatus)
            {
                System.Diagnostics.Process.Start(path);
            }
        }
    }
}
