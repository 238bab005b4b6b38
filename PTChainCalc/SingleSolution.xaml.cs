/*
 * Runs a four-step chain selection wizard inside one window: the makeStep methods repaint the step
 * strip and lock or unlock its labels, and label clicks jump to the matching back or next button
 * handler. Clicking one of eight type buttons records the type and rebuilds a grid of dimension
 * buttons from a database query. Clicking a dimension then looks up its ChainDimensions id and
 * pitch and refills the strand list. getInput reads the form and that id into the shared inp
 * object. Two button groups choose which speed, tooth count, centre distance or chain length input
 * is switched off. The handler wiring (setTypesHandlers and the two set...Handlers methods) must
 * run before any of these clicks work.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using PTChainCalc.DataClasses;
using PTChainCalc.Calculation;
using PTChainCalc.Utilities;
using PTChainCalc.Classes;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for SingleSolution.xaml
    /// </summary>
    public partial class SingleSolution : Window
    {

        /// <summary>
        /// Shows step 1 as current: the first segment gets the highlighted background and arrow,
        /// and the later segments stay plain. Only lbl1 is enabled and blue (0,102,204); the other
        /// labels are disabled and grey (141,144,147). The results grid is emptied so results from
        /// an earlier pass are not shown.
        /// </summary>
        private void makeStep1()
        {
            img0.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-leftcorner-1.jpg") as ImageSource;
            img1.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg1.jpg") as ImageSource;
            img01.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-10.jpg") as ImageSource;
            img2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img02.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img3.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img03.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img04.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-lrightcorner-0_.jpg") as ImageSource;

            lbl1.IsEnabled = true;
            lbl1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl2.IsEnabled = false;
            lbl2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));
            lbl3.IsEnabled = false;
            lbl3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));
            lbl4.IsEnabled = false;
            lbl4.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));
            // Unbinding the grid here, and again in makeStep2, drops old results when the user
            // goes back to edit input. makeStep3 and makeStep4 leave the grid bound.
            dgListOfResults.ItemsSource = null;
        }

        /// <summary>
        /// Marks step 2 as current. Steps 1 and 2 are clickable, 3 and 4 are locked, and the
        /// results grid is cleared.
        /// </summary>
        private void makeStep2()
        {
            img0.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-leftcorner-0.jpg") as ImageSource;
            img1.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img01.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-01.jpg") as ImageSource;
            img2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg1.jpg") as ImageSource;
            img02.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-10.jpg") as ImageSource;
            img3.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img03.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img04.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-lrightcorner-0_.jpg") as ImageSource;

            lbl1.IsEnabled = true;
            lbl1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl2.IsEnabled = true;
            lbl2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl3.IsEnabled = false;
            lbl3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));
            lbl4.IsEnabled = false;
            lbl4.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));
            dgListOfResults.ItemsSource = null;
        }

        /// <summary>
        /// Marks step 3 as current with labels 1 to 3 enabled. Unlike steps 1 and 2, it leaves
        /// dgListOfResults as it is.
        /// </summary>
        private void makeStep3()
        {
            img0.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-leftcorner-0.jpg") as ImageSource;
            img1.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img01.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img02.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-01.jpg") as ImageSource;
            img3.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg1.jpg") as ImageSource;
            img03.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-10.jpg") as ImageSource;
            img4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img04.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-lrightcorner-0_.jpg") as ImageSource;

            lbl1.IsEnabled = true;
            lbl1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl2.IsEnabled = true;
            lbl2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl3.IsEnabled = true;
            lbl3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl4.IsEnabled = false;
            lbl4.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 144, 147));

        }

        /// <summary>
        /// Marks the last step as current, enables all four labels, and uses the highlighted
        /// right-corner image so the strip ends on the active segment.
        /// </summary>
        private void makeStep4()
        {
            img0.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-leftcorner-0.jpg") as ImageSource;
            img1.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img01.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img02.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-00.jpg") as ImageSource;
            img3.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg0.jpg") as ImageSource;
            img03.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-arrow-01.jpg") as ImageSource;
            img4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-bg1.jpg") as ImageSource;
            img04.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/stepnav-lrightcorner-1_.jpg") as ImageSource;

            lbl1.IsEnabled = true;
            lbl1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl2.IsEnabled = true;
            lbl2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl3.IsEnabled = true;
            lbl3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));
            lbl4.IsEnabled = true;
            lbl4.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 102, 204));

            
        }

        /// <summary>
        /// Each step label forwards to a back or next button handler, passing null for both sender
        /// and event args, so the target handler runs with neither.
        /// </summary>
        private void lbl1_MouseUp(object sender, RoutedEventArgs e)
        {
            btnBack2_Click(null, null);
        }

        private void lbl2_MouseUp(object sender, RoutedEventArgs e)
        {
            btnBack3_Click(null, null);
        }

        private void lbl3_MouseUp(object sender, RoutedEventArgs e)
        {
            btnNext2_Click(null, null);
        }

        private void lbl4_MouseUp(object sender, RoutedEventArgs e)
        {
            btnNext3_Click(null, null);
        }

        /// <summary>
        /// Opens a fresh main window before closing this one, so a window stays open throughout.
        /// The wizard state is dropped with this window.
        /// </summary>
        private void imgHome_MouseUp(object sender, RoutedEventArgs e)
        {
            MainWindow main = new MainWindow();
            main.Show();
            this.Close();
            e.Handled = true;
        }

        #region chain types and dimensions
        /// <summary>
        /// Builds the display text from the current selections. The first type button whose Tag is
        /// "1" supplies the text of its matching lblType. The first tagged dimension button then
        /// appends "; " and its label content, so type "A" with dimension "B" gives "A; B".
        /// </summary>
        private void getChainType()
        {
            for (int i = 1; i <= 8; i++)
            {
                Button currentButton = (Button)(this.FindName("btnType" + i));
                if (currentButton.Tag.ToString() == "1")
                {
                    TextBlock lblType = (TextBlock)(this.FindName("lblType" + i));
                    ChainType = lblType.Text.ToString();
                    break;
                }
            }

            // gridDimensions holds one button and one label per dimension, so halving
            // Children.Count gives the number of dimensions to scan.
            for (int i = 1; i <= gridDimensions.Children.Count / 2; i++)
            {
                Button currentButton = (Button)(gridDimensions.FindName("btnDimen" + i));
                if (currentButton.Tag.ToString() == "1")
                {
                    Label lblDimen = (Label)(gridDimensions.FindName("lblDimen" + i));
                    // If no type button is tagged, ChainType keeps whatever it held before, and
                    // the dimension is appended to that.
                    ChainType = ChainType + "; " + lblDimen.Content.ToString();
                    break;
                }
            }
            lblInputChainType.Content = ChainType;

        }

        /// <summary>
        /// Gathers every calculation input into inp. Pitch comes from the database row whose id is
        /// selectedDimen, so a dimension must already be chosen. The other values are converted
        /// from the text boxes and combo boxes.
        /// </summary>
        private void getInput()
        {
            // selectedDimen is an int, so the id goes into the query as a bare number with no
            // quotes.
            str = "select * from ChainDimensions where id=" + selectedDimen;
            inp.Pitch = Utilities.Utilities.ConvertToDouble(Utilities.Utilities.getOneDatabaseValue(str, "pitch"));
            inp.RatedPower = Utilities.Utilities.ConvertToDouble(tbRP.Text);
            inp.RatedTorque = Utilities.Utilities.ConvertToDouble(tbT.Text);
            inp.ServiceFactor = Utilities.Utilities.ConvertToDouble(tbSF.Text);
            inp.DriveRSpeed = Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);
            inp.DriveNSpeed = Utilities.Utilities.ConvertToDouble(tbSDriveN.Text);
            inp.DriveRNoTeeth = Utilities.Utilities.ConvertToDouble(cmbDriveR.Text);
            inp.DriveNNoTeeth = Utilities.Utilities.ConvertToDouble(cmbDriveN.Text);
            inp.CenterDistance = Utilities.Utilities.ConvertToDouble(tbCD.Text);
            // Chain length entries may read "value - extra text". Only the part before " - " is
            // converted. The > 0 test means a separator at position 0 does not count, and the
            // whole text is converted instead.
            if (cmbCL.Text.IndexOf(" - ") > 0)
            {
                inp.ChainLength = Utilities.Utilities.ConvertToDouble(cmbCL.Text.Substring(0, cmbCL.Text.IndexOf(" - ")));
            }
            else
            {
                inp.ChainLength = Utilities.Utilities.ConvertToDouble(cmbCL.Text);
            }

            // Links are chain length over pitch, rounded with Math.Round's default to-even rule.
            // For example, 1000 / 12.7 = 78.74 gives 79, and 78.5 gives 78. In imperial mode the
            // length is converted from inches to mm first, because pitch is divided as
            // millimetres.
            if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
            {
                inp.NoLinks = (int)Math.Round(UnitConverter.ConvertInchToMM(inp.ChainLength) / inp.Pitch, 0);
            }
            else
            {
                inp.NoLinks = (int)Math.Round((inp.ChainLength / inp.Pitch), 0);
            }
            
            // Temperature is optional. An empty box stores null instead of a number.
            if (tbTemp.Text != "")
            {
                inp.Temperature = Utilities.Utilities.ConvertToDouble(tbTemp.Text);
            }
            else
            {
                inp.Temperature = null;
            }
        }
        /// <summary>
        /// Opens the extra settings dialog with its units group hidden. Only an accepted dialog
        /// refills the strand list, using the type already selected.
        /// </summary>
        private void tbSprocketsSelection_MouseUp(object sender, RoutedEventArgs e)
        {
            AdditionalSettings settingsDialog = new AdditionalSettings();
            settingsDialog.gbUnits.Visibility = Visibility.Collapsed;
            if (settingsDialog.ShowDialog() == true)
            {
                if (settingsDialog.DialogResult.Value)
                {
                    fillNoStrandsList(selectedType);
                }
            }

            e.Handled = true;
        }
        /// <summary>
        /// Opens the service factor dialog after moving focus with moveFocus. A positive result is
        /// written back rounded to two decimals, so 1.2345 becomes 1.23. A cancelled dialog or a
        /// zero result leaves tbSF unchanged.
        /// </summary>
        private void btnSF_Click(object sender, RoutedEventArgs e)
        {
            Utilities.Utilities.moveFocus(tbs, cmbs);
            ServiceFactorNew serviceFactor = new ServiceFactorNew();
            serviceFactor.ShowDialog();
            if (serviceFactor.DialogResult == true)
            {
                if (serviceFactor.SelectedSF > 0)
                {
                    tbSF.Text = Math.Round(serviceFactor.SelectedSF, 2).ToString();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// The validator's own work on the text box is what counts here. Its return value does not
        /// change the outcome, because the event is marked handled on both branches.
        /// </summary>
        protected void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox currentTextBox = (TextBox)sender;

            if (PTChainCalc.InputValidators.MandatoryInputValidator.ValidateOneTextBox(currentTextBox))
            {
                e.Handled = true;
            }
            else
                e.Handled = true;
        }

        /// <summary>
        /// Checks the temperature as a double in the current culture. Valid text turns the box
        /// white and invalid text turns it pink (255,214,214). Empty text is acceptable, since
        /// getInput maps it to null, and it leaves the background as it was.
        /// </summary>
        protected void tbTemp_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox currentTextBox = (TextBox)sender;
            try
            {
                double.Parse(currentTextBox.Text);
                currentTextBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            }

            catch (Exception)
            {
                if (currentTextBox.Text != "")
                {
                    currentTextBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Uses the same parse-and-colour rule as tbTemp_LostFocus, applied to the service factor
        /// box. Empty text again leaves the colour unchanged.
        /// </summary>
        protected void tbSF_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox currentTextBox = (TextBox)sender;
            try
            {
                double.Parse(currentTextBox.Text);
                currentTextBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            }

            catch (Exception)
            {
                if (currentTextBox.Text != "")
                {
                    currentTextBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// As in tb_LostFocus, the combo box validator does its work as a side effect. The event is
        /// marked handled whatever it returns.
        /// </summary>
        protected void cmb_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ComboBox currentCmb = (System.Windows.Controls.ComboBox)sender;

            if (PTChainCalc.InputValidators.MandatoryInputValidator.ValidateOneComboBox(currentCmb))
            {
                e.Handled = true;
            }
            else
                e.Handled = true;
        }


        /// <summary>
        /// Wires btnType1 to btnType8 to changeBackground. Buttons are found by name, so the XAML
        /// must define all eight.
        /// </summary>
        private void setTypesHandlers()
        {
            for (int i = 1; i <= 8; i++)
            {
                Button currentButton = (Button)(this.FindName("btnType" + i));
                currentButton.Click += new RoutedEventHandler(changeBackground);
            }
        }

        /// <summary>
        /// Makes the clicked type the only selection. Every type button is reset to the inactive
        /// image and Tag "0", and the clicked one gets the active image and Tag "1". getChainType
        /// later reads these Tag values.
        /// </summary>
        private void changeBackground(object sender, RoutedEventArgs e)
        {
            // Clearing the type and dimension first means a new type never keeps a dimension id
            // that belonged to the previous type.
            selectedType = "";
            selectedDimen = 0;
            for (int j = 1; j <= 8; j++)
            {
                Button currentButton = (Button)(this.FindName("btnType" + j));
                ImageBrush bg = new ImageBrush();
                bg.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                currentButton.Background = bg;
                currentButton.Tag = "0";
            }

            Button b = (Button)sender;
            ImageBrush bg1 = new ImageBrush();
            bg1.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
            b.Background = bg1;
            b.Tag = "1";
            // The type index comes from the button name. For example, "btnType3" gives 3, which
            // maps to types[2].
            selectedType = types[short.Parse(b.Name.ToString().Replace("btnType", "")) - 1];
            getDimensions(types[short.Parse(b.Name.ToString().Replace("btnType", "")) - 1]);
            // The new dimension grid is freshly built and nothing in it is selected yet.
            opened = false;
            e.Handled = true;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal: a'b becomes
        /// a''b. Null becomes an empty string.
        /// </summary>
        private static string sqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the dimension grid for one chain type. Each row of the query, in ord order,
        /// becomes a 26x26 toggle button and a label beside it. The label's Tag keeps the raw dimen
        /// key used for database lookups, while its Content shows dimen2, converted to inches in
        /// imperial mode.
        /// </summary>
        private void getDimensions(string chain_id)
        {
            gridDimensions.Children.Clear();
            DataView dv = Calculation.Calculation.getViewForCalculation("select dimen, dimen2 from ChainTypeDimension where [type] ='" + sqlEscape(chain_id) + "' order by ord");
            // numberOfDimen sets how many btnDimenN buttons changeDimenBackground resets. It must
            // match what this method registers.
            numberOfDimen = dv.Count;
            int row = 0;
            int j = 1;
            int k = 0;
            // Children.Clear does not remove registered names. A new NameScope is attached on
            // every rebuild so names from the previous type cannot clash with RegisterName below.
            NameScope.SetNameScope(gridDimensions, new NameScope());
            for (int i = 0; i < dv.Count; i++)
            {
                // The first eight entries fill column pair 1 and 2. At the ninth entry the layout
                // moves to column pair 3 and 4 and restarts at row 0. k = 8 keeps the numbering
                // going, so that entry becomes btnDimen9 and lblDimen9.
                if (row == 8)
                {
                    row = 0;
                    j = 3;
                    k = 8;
                }

                Button btn = new Button();
                ImageBrush bg1 = new ImageBrush();
                bg1.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                btn.Background = bg1;
                btn.BorderBrush = null;
                btn.BorderThickness = new Thickness(0, 0, 0, 0);
                btn.Tag = "0";
                btn.Height = 26;
                btn.Width = 26;
                btn.Cursor = System.Windows.Input.Cursors.Hand;
                btn.Focusable = false;
                btn.Click += new RoutedEventHandler(changeDimenBackground);
                Grid.SetColumn(btn, j);
                Grid.SetRow(btn, row);
                gridDimensions.Children.Add(btn);

                Label lbl = new Label();
                lbl.FontSize = 11;
                lbl.FontFamily = new System.Windows.Media.FontFamily("Verdana");
                if (PTChainCalc.Properties.Settings.Default.ImperialUnits)
                {
                    lbl.Content = UnitConverter.getInchDimension(dv[i]["dimen2"].ToString());
                }
                else
                {
                    lbl.Content = dv[i]["dimen2"];
                }
                
                lbl.Tag = dv[i]["dimen"];
                Grid.SetColumn(lbl, j + 1);
                Grid.SetRow(lbl, row);
                gridDimensions.Children.Add(lbl);

                // Button and label share one number, so either can be found from the other by
                // swapping the name prefix.
                btn.Name = "btnDimen" + (row + 1 + k);
                lbl.Name = "lblDimen" + (row + 1 + k);
                gridDimensions.RegisterName(btn.Name, btn);
                gridDimensions.RegisterName(lbl.Name, lbl);
                row++;
            }
        }

        /// <summary>
        /// Makes the clicked dimension the only selection among btnDimen1 to
        /// btnDimen{numberOfDimen}. It then reads the paired label, so "btnDimen5" leads to
        /// "lblDimen5", and uses that label's Tag key to load the dimension id and pitch.
        /// </summary>
        private void changeDimenBackground(object sender, RoutedEventArgs e)
        {
            for (int j = 1; j <= numberOfDimen; j++)
            {
                Button currentButton = (Button)(gridDimensions.FindName("btnDimen" + j));
                ImageBrush bg = new ImageBrush();
                bg.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                currentButton.Background = bg;
                currentButton.Tag = "0";
            }

            Button b = (Button)sender;
            ImageBrush bg1 = new ImageBrush();
            bg1.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
            b.Background = bg1;
            b.Tag = "1";
            Label lbl = (Label)(gridDimensions.FindName(b.Name.Replace("btnDimen", "lblDimen")));
            string dimenKey = lbl.Tag.ToString();
            
            // The id is stored for getInput's pitch query, and the pitch goes straight into inp.
            // Both come from the first ChainDimensions row of the selected type whose number
            // starts with the key.
            selectedDimen = getSelectedDimen(dimenKey);
            strSelectedDimen = lbl.Tag.ToString();
            strSelectedDimenName = b.Name;
            inp.Pitch = getSelectedPitch(dimenKey);
            opened = false;
            // The strand list depends on both the type and the dimension, so it is refilled after
            // every dimension change.
            fillNoStrandsList(selectedType);
            e.Handled = true;
        }

        /// <summary>
        /// Matches rows by prefix: left(number, key length) = key. For example, key "AB" matches
        /// any number that starts with "AB". top 1 picks a single row when several match. The query
        /// text is also kept in the shared str field.
        /// </summary>
        private int getSelectedDimen(string s)
        {
            str = "select top 1 * from ChainDimensions where chaintype='" + sqlEscape(selectedType) + "' and left(number, " + s.Length + ")='" + sqlEscape(s) + "'";
            return int.Parse(Utilities.Utilities.getOneDatabaseValue(str, "id"));
        }

        /// <summary>
        /// Runs the same prefix query as getSelectedDimen but returns the pitch column converted to
        /// double.
        /// </summary>
        private double getSelectedPitch(string s)
        {
            str = "select top 1 * from ChainDimensions where chaintype='" + sqlEscape(selectedType) + "' and left(number, " + s.Length + ")='" + sqlEscape(s) + "'";
            return Utilities.Utilities.ConvertToDouble(Utilities.Utilities.getOneDatabaseValue(str, "pitch"));
        }

        #endregion chain types adnd dimensions

        #region PullysAndSpeeds and ChainLengthAndCD

        /// <summary>
        /// In this group the logic is the reverse of the type buttons. Every button is set to the
        /// active image with Tag "1", and the clicked one alone gets the inactive image with Tag
        /// "0". The input that belongs to the clicked button is disabled, and the other three are
        /// enabled.
        /// </summary>
        private void changeBackgroundPulleysAndSpeedsHandlers(object sender, RoutedEventArgs e)
        {
            // Moving focus first makes the LostFocus handlers run on the field being edited before
            // its IsEnabled state may change.
            Utilities.Utilities.moveFocus(tbs, cmbs);
            for (int j = 0; j < btnPulleysAndSpeeds.Length; j++)
            {
                Button currentButton = (Button)(this.FindName(btnPulleysAndSpeeds[j]));
                ImageBrush bg = new ImageBrush();
                bg.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                currentButton.Background = bg;
                currentButton.Tag = "1";
            }

            Button b = (Button)sender;
            ImageBrush bg1 = new ImageBrush();
            bg1.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
            b.Background = bg1;
            b.Tag = "0";

            // Each case disables only the field tied to the clicked button. btnSDriveR disables
            // the driver speed box, and btnDriveN disables the driven tooth count box. A name not
            // listed leaves all four fields as they were.
            switch (b.Name)
            {
                case "btnSDriveR":
                    tbSDriveR.IsEnabled = false;
                    tbSDriveN.IsEnabled = true;
                    cmbDriveR.IsEnabled = true;
                    cmbDriveN.IsEnabled = true;
                    break;
                case "btnDriveR":
                    tbSDriveR.IsEnabled = true;
                    tbSDriveN.IsEnabled = true;
                    cmbDriveR.IsEnabled = false;
                    cmbDriveN.IsEnabled = true;
                    break;
                case "btnSDriveN":
                    tbSDriveR.IsEnabled = true;
                    tbSDriveN.IsEnabled = false;
                    cmbDriveR.IsEnabled = true;
                    cmbDriveN.IsEnabled = true;
                    break;
                case "btnDriveN":
                    tbSDriveR.IsEnabled = true;
                    tbSDriveN.IsEnabled = true;
                    cmbDriveR.IsEnabled = true;
                    cmbDriveN.IsEnabled = false;
                    break;

            }

            e.Handled = true;
        }

        /// <summary>
        /// Switches between entering centre distance and entering chain length, using the same
        /// inverted Tag scheme as the pulleys group. btnCD disables the centre distance box and
        /// hides the two link-count text blocks. btnCL disables the chain length combo and shows
        /// them.
        /// </summary>
        private void changeBackgroundChainAndCDHandlers(object sender, RoutedEventArgs e)
        {
            Utilities.Utilities.moveFocus(tbs, cmbs);
            for (int j = 0; j < btnChainAndCD.Length; j++)
            {
                Button currentButton = (Button)(this.FindName(btnChainAndCD[j]));
                ImageBrush bg = new ImageBrush();
                bg.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                currentButton.Background = bg;
                currentButton.Tag = "1";
            }

            Button b = (Button)sender;
            ImageBrush bg1 = new ImageBrush();
            bg1.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
            b.Background = bg1;
            b.Tag = "0";

            switch (b.Name)
            {
                case "btnCD":
                    tbCD.IsEnabled = false;
                    cmbCL.IsEnabled = true;
                    tbNoLinksCD.Visibility = System.Windows.Visibility.Hidden;
                    tbNoLinksLength.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case "btnCL":
                    tbCD.IsEnabled = true;
                    cmbCL.IsEnabled = false;
                    tbNoLinksCD.Visibility = System.Windows.Visibility.Visible;
                    tbNoLinksLength.Visibility = System.Windows.Visibility.Visible;
                    break;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Attaches the pulleys-and-speeds handler to each button named in btnPulleysAndSpeeds.
        /// Each name must resolve through FindName, or the cast fails.
        /// </summary>
        private void setPulleysAndSpeedsHandlers()
        {

            for (int i = 0; i < btnPulleysAndSpeeds.Length; i++)
            {
                Button currentButton = (Button)(this.FindName(btnPulleysAndSpeeds[i]));
                currentButton.Click += new RoutedEventHandler(changeBackgroundPulleysAndSpeedsHandlers);
            }
        }
        /// <summary>
        /// Attaches the chain-length-or-centre-distance handler to each button named in
        /// btnChainAndCD. The names are looked up the same way as in setPulleysAndSpeedsHandlers.
        /// </summary>
        private void setChainAndCDHandlers()
        {
            for (int i = 0; i < btnChainAndCD.Length; i++)
            {
                Button currentButton = (Button)(this.FindName(btnChainAndCD[i]));
                currentButton.Click += new RoutedEventHandler(changeBackgroundChainAndCDHandlers);
            }
        }

        #endregion PullysAndSpeeds and ChainLengthAndCD
    }

}
