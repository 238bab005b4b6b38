/*
 * Recomputes dependent drive fields of the SingleSolution window whenever the user edits one of
 * them, and redraws the preview in gridDrwInput. LostFocus and KeyUp handlers run
 * MandatoryInputValidator on the sender and stop when it fails. The tbRP, tbT and tbSDriveR
 * handlers convert values with ConvertToDouble, tint a bad box pink and a good one white, and
 * write the derived value, rounded to two places, into the partner box. The speed and count
 * handlers then call calcPulleysAndSpeeds, followed by calcCenterDistance or calcChainLength as
 * chosen by btnCD.Tag. For the buttons read in calcPulleysAndSpeeds and calcChainLength, a Tag of
 * "0" marks the field that is derived rather than typed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PTChainCalc.Calculation;
using PTChainCalc.Classes;
using PTChainCalc.DataClasses;
using PTChainCalc.InputValidators;
using PTChainCalc.Utilities;

namespace PTChainCalc
{
    public partial class SingleSolution : Window
    {
        #region Event Handlers

        #region Drive Data

        /// <summary>
        /// Derives tbT from the typed tbRP and the value in tbSDriveR through getMotorTorque, then
        /// redraws. A failed mandatory check returns at once and leaves e.Handled unset.
        /// </summary>
        private void tbRP_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)(sender))) return;

            // Both boxes must hold text, because the torque call needs two numbers. If either is
            // empty, the handler only sets e.Handled.
            if (tbSDriveR.Text != "" && tbRP.Text != "")
            {
                // Each box is converted once here only to test it. A throw tints it pink and stops
                // before tbT is touched, while success resets it to white. tbRP is tested first,
                // so when it fails tbSDriveR keeps its old tint.
                try
                {
                    Utilities.Utilities.ConvertToDouble(tbRP.Text);

                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                try
                {
                    Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);

                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                // Math.Round keeps two decimals, so a getMotorTorque result of 12.3456 would show
                // in tbT as 12.35.
                tbT.Text = Math.Round(Calculation.Calculation.getMotorTorque(Utilities.Utilities.ConvertToDouble(tbRP.Text), Utilities.Utilities.ConvertToDouble(tbSDriveR.Text)), 2).ToString();

                // tbT is revalidated because its text was set in code rather than typed. The
                // result does not stop the flow.
                MandatoryInputValidator.ValidateOneTextBox(tbT);
                // The drawing is reset to its plain form, with singleDetails off and both design
                // strings cleared, before redrawing. Any exception from converting the cmbDriveR,
                // cmbDriveN or tbCD text, or from drwSingle, is swallowed, so a half-filled form
                // does not interrupt editing.
                try
                {
                    Drawings.singleDetails = false;
                    Drawings.driveRDsgn = "";
                    Drawings.driveNDsgn = "";
                    Drawings.drwSingle(this.gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(this.tbCD.Text), selectedType, vSprockets);
                }
                catch (Exception exp) { }
            }
            // Marking the event handled stops it from routing further up the element tree.
            e.Handled = true;
        }

        /// <summary>
        /// Runs the same steps as tbRP_LostFocus, on each key release, so tbT follows the typing.
        /// </summary>
        private void tbRP_KeyUp(object sender, KeyEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)(sender))) return;

            if (tbSDriveR.Text != "" && tbRP.Text != "")
            {
                try
                {
                    Utilities.Utilities.ConvertToDouble(tbRP.Text);

                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                try
                {
                    Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);

                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                tbT.Text = Math.Round(Calculation.Calculation.getMotorTorque(Utilities.Utilities.ConvertToDouble(tbRP.Text), Utilities.Utilities.ConvertToDouble(tbSDriveR.Text)), 2).ToString();

                MandatoryInputValidator.ValidateOneTextBox(tbT);
                try
                {
                    Drawings.singleDetails = false;
                    Drawings.driveRDsgn = "";
                    Drawings.driveNDsgn = "";
                    Drawings.drwSingle(this.gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(this.tbCD.Text), selectedType, vSprockets);
                }
                catch (Exception exp) { }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Works as the inverse of the tbRP handlers: it derives tbRP from tbT and tbSDriveR
        /// through getMotorPower. Unlike them, it neither redraws nor calls calcPulleysAndSpeeds.
        /// </summary>
        private void tbT_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)sender)) return;

            if (tbSDriveR.Text != "" && tbT.Text != "")
            {
                try
                {
                    Utilities.Utilities.ConvertToDouble(tbT.Text);

                    tbT.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbT.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                try
                {
                    Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);

                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                // Writing tbRP here does not run the tbRP handlers, which react only to focus loss
                // and key release, so the two boxes do not recompute each other in a loop.
                this.tbRP.Text = Math.Round(Calculation.Calculation.getMotorPower(Utilities.Utilities.ConvertToDouble(tbT.Text), Utilities.Utilities.ConvertToDouble(tbSDriveR.Text)), 2).ToString();

                MandatoryInputValidator.ValidateOneTextBox(tbRP);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Runs the same steps as tbT_LostFocus, on each key release.
        /// </summary>
        private void tbT_KeyUp(object sender, KeyEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)sender)) return;

            if (tbSDriveR.Text != "" && tbT.Text != "")
            {
                try
                {
                    Utilities.Utilities.ConvertToDouble(tbT.Text);

                    tbT.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbT.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                try
                {
                    Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);

                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                this.tbRP.Text = Math.Round(Calculation.Calculation.getMotorPower(Utilities.Utilities.ConvertToDouble(tbT.Text), Utilities.Utilities.ConvertToDouble(tbSDriveR.Text)), 2).ToString();

                MandatoryInputValidator.ValidateOneTextBox(tbRP);
            }
            e.Handled = true;
        }

        #endregion

        #region Chain Drive

        /// <summary>
        /// A change to tbSDriveR affects both tbT and the speed ratio. The handler first refreshes
        /// tbT the way the tbRP handlers do, then reruns the speed and length chain.
        /// </summary>
        private void tbSDriveR_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)sender)) return;

            if (tbSDriveR.Text != "" && tbRP.Text != "")
            {
                try
                {
                    Utilities.Utilities.ConvertToDouble(tbRP.Text);

                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                try
                {
                    Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);

                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                tbT.Text = Math.Round(Calculation.Calculation.getMotorTorque(Utilities.Utilities.ConvertToDouble(tbRP.Text), Utilities.Utilities.ConvertToDouble(tbSDriveR.Text)), 2).ToString();

                MandatoryInputValidator.ValidateOneTextBox(tbT);
            }

            // Runs whether or not the tbT block ran, so speeds update even while tbRP is empty.
            // calcPulleysAndSpeeds goes first because it may rewrite cmbDriveR or cmbDriveN, which
            // calcChainLength reads.
            calcPulleysAndSpeeds();
            // btnCD.Tag picks the follow-up: "0" calls calcCenterDistance and any other value
            // calls calcChainLength. Tag must hold a string or null for the cast to succeed.
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
            e.Handled = true;
        }

        #endregion

        #region Driver

        /// <summary>
        /// The integer check gates recomputation, so a rejected entry leaves every derived field as
        /// it was.
        /// </summary>
        private void cmbDriveR_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneIntegerComboBox((ComboBox)sender)) return;

            calcPulleysAndSpeeds();
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
            e.Handled = true;
        }

        /// <summary>
        /// Shared KeyUp handler for combo boxes that works on whichever ComboBox raised the event.
        /// It must only be attached to ComboBox controls, or the cast throws.
        /// </summary>
        private void cmbs_KeyUp(object sender, KeyEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneIntegerComboBox((ComboBox)sender)) return;

            calcPulleysAndSpeeds();
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
            e.Handled = true;
        }

        /// <summary>
        /// Shared KeyUp handler for speed text boxes. It repeats the tbT refresh from
        /// tbSDriveR_LostFocus and then reruns the speed and length chain.
        /// </summary>
        private void tbSpeeds_KeyUp(object sender, KeyEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)sender)) return;

            if (tbSDriveR.Text != "" && tbRP.Text != "")
            {
                try
                {
                    Utilities.Utilities.ConvertToDouble(tbRP.Text);

                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbRP.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                try
                {
                    Utilities.Utilities.ConvertToDouble(tbSDriveR.Text);

                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                catch (Exception exp)
                {
                    tbSDriveR.Background = new SolidColorBrush(Color.FromRgb(255, 214, 214));
                    e.Handled = true;
                    return;
                }

                tbT.Text = Math.Round(Calculation.Calculation.getMotorTorque(Utilities.Utilities.ConvertToDouble(tbRP.Text), Utilities.Utilities.ConvertToDouble(tbSDriveR.Text)), 2).ToString();

                MandatoryInputValidator.ValidateOneTextBox(tbT);
            }

            calcPulleysAndSpeeds();
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
            e.Handled = true;
        }

        /// <summary>
        /// DropDownClosed passes plain EventArgs, so there is no Handled flag to set. No validation
        /// runs before recomputing.
        /// </summary>
        private void cmbDriveR_DropDownClosed(object sender, EventArgs e)
        {
            calcPulleysAndSpeeds();
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
        }

        #endregion

        #region Driven

        /// <summary>
        /// An edit to tbSDriven only reruns the speed and length chain; tbT is not refreshed here.
        /// </summary>
        private void tbSDriven_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)sender)) return;

            calcPulleysAndSpeeds();
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
            e.Handled = true;
        }

        /// <summary>
        /// Mirrors cmbDriveR_LostFocus for cmbDriveN.
        /// </summary>
        private void cmbDriveN_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneIntegerComboBox((ComboBox)sender)) return;

            calcPulleysAndSpeeds();
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
            e.Handled = true;
        }

        private void cmbDriveN_DropDownClosed(object sender, EventArgs e)
        {
            calcPulleysAndSpeeds();
            if ((string)this.btnCD.Tag == "0")
                calcCenterDistance();
            else
                calcChainLength();
        }

        #endregion

        #region Sprockets

        private void cmbNS_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateCmbNS((ComboBox)sender)) return;

            if (this.cmbNS.Text != this.std && cmbNS.Text != this.calc && cmbNS.Text != "Standard" && cmbNS.Text != "Calculated")
            {
            }
        }

        /// <summary>
        /// Both count texts are saved before fillSprocketsLists(inp.Pitch) and written back after
        /// it, so the user's entries survive the list refill.
        /// </summary>
        private void cmbNS_DropDownClosed(object sender, EventArgs e)
        {
            string driveRTeeth = this.cmbDriveR.Text;
            string driveNTeeth = this.cmbDriveN.Text;
            fillSprocketsLists(inp.Pitch);
            this.cmbDriveR.Text = driveRTeeth;
            this.cmbDriveN.Text = driveNTeeth;

            try
            {
                // Only the length is recomputed here, regardless of btnCD.Tag. calcChainLength
                // attempts its own redraw, and the explicit redraw follows it inside the same try,
                // so a throw from calcChainLength skips the second one.
                calcChainLength();
                Drawings.singleDetails = false;
                Drawings.driveRDsgn = "";
                Drawings.driveNDsgn = "";
                Drawings.drwSingle(this.gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(this.tbCD.Text), selectedType, vSprockets);
            }
            catch (Exception exp) { }

            if (!MandatoryInputValidator.ValidateCmbNS((ComboBox)sender)) return;
        }

        #endregion

        #region Lengths

        /// <summary>
        /// Editing tbCD always goes to calcChainLength, which writes cmbCL only when btnCL.Tag is
        /// "0" but redraws either way.
        /// </summary>
        private void tbCD_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)sender)) return;

            calcChainLength();
            e.Handled = true;
        }

        private void tbCD_KeyUp(object sender, KeyEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneTextBox((TextBox)sender)) return;

            calcChainLength();
            e.Handled = true;
        }

        /// <summary>
        /// Snaps a typed cmbCL value to the nearest whole number of pitches and rewrites it as
        /// "length - count", then calls calcCenterDistance.
        /// </summary>
        private void cmbCL_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MandatoryInputValidator.ValidateOneComboBox((ComboBox)sender)) return;

            // SelectedValue is null when the text was typed rather than picked, so list picks skip
            // the snapping. An empty box skips it too.
            if (this.cmbCL.SelectedValue == null && !Utilities.Utilities.isEmptyString(this.cmbCL.Text))
            {
                double CL;
                double linkCount;
                // Text already in "length - count" form is cut at the first " - ", and only the
                // length part is parsed. IndexOf > 0 also requires that the separator not start
                // the text.
                if (this.cmbCL.Text.IndexOf(" - ") > 0)
                {
                    CL = Utilities.Utilities.ConvertToDouble(this.cmbCL.Text.Substring(0, this.cmbCL.Text.IndexOf(" - ")));
                    // With ImperialUnits set, the length is divided by ConvertMMToInch(inp.Pitch)
                    // so that length and pitch share a unit; otherwise inp.Pitch is used directly.
                    if (Properties.Settings.Default.ImperialUnits)
                        linkCount = CL / UnitConverter.ConvertMMToInch(inp.Pitch);
                    else
                        linkCount = CL / inp.Pitch;
                }
                else
                {
                    CL = Utilities.Utilities.ConvertToDouble(this.cmbCL.Text);
                    if (Properties.Settings.Default.ImperialUnits)
                        linkCount = CL / UnitConverter.ConvertMMToInch(inp.Pitch);
                    else
                        linkCount = CL / inp.Pitch;
                }

                // Worked example, metric, with pitch 12.7 and CL 1000: linkCount is 78.74, n1 = 78
                // gives 990.6 and n2 = 79 gives 1003.3. Since 1000 is 9.4 from n1 and 3.3 from n2,
                // the text becomes "1003.3 - 79". A tie, or a whole linkCount where n1 equals n2,
                // takes n2.
                int n1 = (int)Math.Floor(linkCount);
                int n2 = (int)Math.Ceiling(linkCount);
                if (Properties.Settings.Default.ImperialUnits)
                {
                    if (CL - (n1 * UnitConverter.ConvertMMToInch(inp.Pitch)) < (n2 * UnitConverter.ConvertMMToInch(inp.Pitch)) - CL)
                        this.cmbCL.Text = (Math.Round(n1 * UnitConverter.ConvertMMToInch(inp.Pitch), 2)).ToString() + " - " + n1;
                    else
                        this.cmbCL.Text = (Math.Round(n2 * UnitConverter.ConvertMMToInch(inp.Pitch), 2)).ToString() + " - " + n2;
                }
                else
                {
                    if (CL - (n1 * inp.Pitch) < (n2 * inp.Pitch) - CL)
                        this.cmbCL.Text = (Math.Round(n1 * inp.Pitch, 2)).ToString() + " - " + n1;
                    else
                        this.cmbCL.Text = (Math.Round(n2 * inp.Pitch, 2)).ToString() + " - " + n2;
                }
            }
            // Runs even when no snapping happened, so a picked or unchanged value still updates
            // the result.
            calcCenterDistance();
            e.Handled = true;
        }

        /// <summary>
        /// Same steps as cmbCL_LostFocus, but only on Enter, so partial typing is not snapped on
        /// every keystroke.
        /// </summary>
        private void cmbCL_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;
            if (!MandatoryInputValidator.ValidateOneComboBox((ComboBox)sender)) return;

            if (this.cmbCL.SelectedValue == null && !Utilities.Utilities.isEmptyString(this.cmbCL.Text))
            {
                double CL;
                double linkCount;
                if (this.cmbCL.Text.IndexOf(" - ") > 0)
                {
                    CL = Utilities.Utilities.ConvertToDouble(this.cmbCL.Text.Substring(0, this.cmbCL.Text.IndexOf(" - ")));
                    if (Properties.Settings.Default.ImperialUnits)
                        linkCount = CL / UnitConverter.ConvertMMToInch(inp.Pitch);
                    else
                        linkCount = CL / inp.Pitch;
                }
                else
                {
                    CL = Utilities.Utilities.ConvertToDouble(this.cmbCL.Text);
                    if (Properties.Settings.Default.ImperialUnits)
                        linkCount = CL / UnitConverter.ConvertMMToInch(inp.Pitch);
                    else
                        linkCount = CL / inp.Pitch;
                }

                int n1 = (int)Math.Floor(linkCount);
                int n2 = (int)Math.Ceiling(linkCount);
                if (Properties.Settings.Default.ImperialUnits)
                {
                    if (CL - (n1 * UnitConverter.ConvertMMToInch(inp.Pitch)) < (n2 * UnitConverter.ConvertMMToInch(inp.Pitch)) - CL)
                        this.cmbCL.Text = (Math.Round(n1 * UnitConverter.ConvertMMToInch(inp.Pitch), 2)).ToString() + " - " + n1;
                    else
                        this.cmbCL.Text = (Math.Round(n2 * UnitConverter.ConvertMMToInch(inp.Pitch), 2)).ToString() + " - " + n2;
                }
                else
                {
                    if (CL - (n1 * inp.Pitch) < (n2 * inp.Pitch) - CL)
                        this.cmbCL.Text = (Math.Round(n1 * inp.Pitch, 2)).ToString() + " - " + n1;
                    else
                        this.cmbCL.Text = (Math.Round(n2 * inp.Pitch, 2)).ToString() + " - " + n2;
                }
            }
            calcCenterDistance();
            e.Handled = true;
        }

        /// <summary>
        /// A picked list item is used as it is, without snapping or validation.
        /// </summary>
        private void cmbCL_DropDownClosed(object sender, EventArgs e)
        {
            calcCenterDistance();
        }

        #endregion

        #endregion

        #region Calculation

        /// <summary>
        /// Function for calculation of pulleys and speeds
        /// </summary>
        private void calcPulleysAndSpeeds()
        {
            // calculation of transmit ratio
            double i = 0;
            // Fills in one missing value of the relation cmbDriveR/cmbDriveN =
            // tbSDriveN/tbSDriveR. i starts as cmbDriveR divided by cmbDriveN. If conversion
            // throws, i stays 0, and the guards below treat 0 as unusable.
            try { i = Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text) / Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text); }
            catch (Exception exp) { };

            // Checks run in a fixed priority: tbSDriveN, tbSDriveR, cmbDriveN, cmbDriveR. The
            // first field whose button Tag is "0" and whose other three inputs hold text is
            // derived, and the method returns. A marked field with missing inputs falls through to
            // the next check.
            if (this.btnSDriveN.Tag.ToString() == "0")
            {
                if (!Utilities.Utilities.isEmptyString(this.cmbDriveR.Text) && !Utilities.Utilities.isEmptyString(this.cmbDriveN.Text) && !Utilities.Utilities.isEmptyString(this.tbSDriveR.Text))
                {
                    if (!MandatoryInputValidator.ValidateOneTextBox(tbSDriveR) || i == 0) return;
                    // Example: cmbDriveR 20 and cmbDriveN 40 give i = 0.5, so tbSDriveR 1000
                    // yields tbSDriveN 500.
                    this.tbSDriveN.Text = Math.Round(Utilities.Utilities.ConvertToDouble(this.tbSDriveR.Text) * i, 2).ToString();
                    return;
                }
            }

            if (this.btnSDriveR.Tag.ToString() == "0")
            {
                if (!Utilities.Utilities.isEmptyString(this.cmbDriveR.Text) && !Utilities.Utilities.isEmptyString(this.cmbDriveN.Text) && !Utilities.Utilities.isEmptyString(this.tbSDriveN.Text))
                {
                    if (!MandatoryInputValidator.ValidateOneTextBox(tbSDriveN) || i == 0) return;
                    // Inverse of the step above: with i = 0.5, tbSDriveN 500 yields tbSDriveR
                    // 1000.
                    this.tbSDriveR.Text = Math.Round(Utilities.Utilities.ConvertToDouble(this.tbSDriveN.Text) / i, 2).ToString();
                    return;
                }
            }

            // For the count branches, i becomes the speed ratio tbSDriveN/tbSDriveR. A throw
            // leaves the earlier value of i in place.
            try { i = Utilities.Utilities.ConvertToDouble(this.tbSDriveN.Text) / Utilities.Utilities.ConvertToDouble(this.tbSDriveR.Text); }
            catch (Exception exp) { };

            if (this.btnDriveN.Tag.ToString() == "0")
            {
                if (!Utilities.Utilities.isEmptyString(this.cmbDriveR.Text) && !Utilities.Utilities.isEmptyString(this.tbSDriveN.Text) && !Utilities.Utilities.isEmptyString(this.tbSDriveR.Text))
                {
                    if (!MandatoryInputValidator.ValidateOneComboBox(cmbDriveR)) return;
                    // Example: tbSDriveR 1000, tbSDriveN 333 and cmbDriveR 20 give i = 0.333, and
                    // 20/0.333 rounds to 60. Rounding to a whole count changes the true ratio, so
                    // correctDrivenSpeed then adjusts tbSDriveN to match.
                    this.cmbDriveN.Text = Math.Round(Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text) / i, 0).ToString();
                    this.correctDrivenSpeed(true);
                    return;
                }
            }

            if (this.btnDriveR.Tag.ToString() == "0")
            {
                if (!Utilities.Utilities.isEmptyString(this.tbSDriveR.Text) && !Utilities.Utilities.isEmptyString(this.cmbDriveN.Text) && !Utilities.Utilities.isEmptyString(this.tbSDriveN.Text))
                {
                    if (!MandatoryInputValidator.ValidateOneComboBox(cmbDriveN)) return;
                    // Example: cmbDriveN 40 with speeds 1000 and 500 gives i = 0.5 and cmbDriveR
                    // 20. The rounded count is followed by the same speed correction.
                    this.cmbDriveR.Text = Math.Round(Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text) * i, 0).ToString();
                    this.correctDrivenSpeed(true);
                    return;
                }
            }

            // Reached only when no branch derived a value and returned, so a successful derivation
            // skips this redraw.
            try
            {
                Drawings.singleDetails = false;
                Drawings.driveRDsgn = "";
                Drawings.driveNDsgn = "";
                Drawings.drwSingle(this.gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(this.tbCD.Text), selectedType, vSprockets);
            }
            catch (Exception exp) { }
        }

        /// <summary>
        /// With btndriver true, recomputes tbSDriveN from tbSDriveR and the count ratio whenever
        /// the speed ratio is not exactly equal to it. Continuing the example, 20/60 is 0.3333
        /// while 333/1000 is 0.333, so tbSDriveN becomes 333.33. It has no try block, so a
        /// conversion throw reaches the caller; with btndriver false nothing happens.
        /// </summary>
        private void correctDrivenSpeed(bool btndriver)
        {
            if (btndriver)
            {
                double i = Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text) / Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text);
                if (!(Utilities.Utilities.ConvertToDouble(this.tbSDriveN.Text) / Utilities.Utilities.ConvertToDouble(this.tbSDriveR.Text) == i))
                {
                    this.tbSDriveN.Text = Math.Round(Utilities.Utilities.ConvertToDouble(this.tbSDriveR.Text) * i, 2).ToString();
                }
            }
        }

        /// <summary>
        /// Function for calculation of chain length
        /// </summary>
        private void calcChainLength()
        {
            // Derives cmbCL only when btnCL.Tag is "0" and tbCD and both count combos hold text;
            // otherwise it falls through to the redraw. A failed validation returns before the
            // redraw.
            if (this.btnCL.Tag.ToString() == "0" && !Utilities.Utilities.isEmptyString(this.tbCD.Text) && !Utilities.Utilities.isEmptyString(this.cmbDriveR.Text) && !Utilities.Utilities.isEmptyString(this.cmbDriveN.Text))
            {
                if (!MandatoryInputValidator.ValidateOneComboBox(cmbDriveR)) return;
                if (!MandatoryInputValidator.ValidateOneComboBox(cmbDriveN)) return;
                if (!MandatoryInputValidator.ValidateOneTextBox(tbCD)) return;

                // getChainLinks takes tbCD, both counts and inp.Pitch, and its result L is used
                // below as a number of pitches.
                double L = Calculation.Calculation.getChainLinks(Utilities.Utilities.ConvertToDouble(this.tbCD.Text),
                    Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text),
                    Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text),
                    inp.Pitch);

                // The display is "length - L": length is L times the pitch, converted with
                // ConvertMMToInch under ImperialUnits and rounded to two places, while L is
                // appended unrounded. Metric example: L = 80 and pitch 12.7 give "1016 - 80".
                if (Properties.Settings.Default.ImperialUnits)
                    this.cmbCL.Text = (Math.Round(L * UnitConverter.ConvertMMToInch(inp.Pitch), 2)).ToString() + " - " + L;
                else
                    this.cmbCL.Text = (Math.Round(L * inp.Pitch, 2)).ToString() + " - " + L;

                // setInfoLabels runs only after a fresh length has been written.
                setInfoLabels();
            }

            // The redraw runs whether or not the length was derived, and conversion or drawing
            // errors are swallowed.
            try
            {
                Drawings.singleDetails = false;
                Drawings.driveRDsgn = "";
                Drawings.driveNDsgn = "";
                Drawings.drwSingle(this.gridDrwInput, inp.Pitch, Utilities.Utilities.ConvertToDouble(this.cmbDriveR.Text), Utilities.Utilities.ConvertToDouble(this.cmbDriveN.Text), Utilities.Utilities.ConvertToDouble(this.tbCD.Text), selectedType, vSprockets);
            }
            catch (Exception exp) { }
        }
        #endregion
    }
}
