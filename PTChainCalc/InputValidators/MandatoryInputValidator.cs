/*
 * Static helpers check whether WPF text boxes and combo boxes hold a number or an integer, and
 * record the result on the control itself. A failing control gets the (255,214,214) background or
 * a red foreground, and a passing one gets a white background or a black foreground. The array
 * variants stop at the first empty or unparsable control, so controls after it keep their previous
 * colors while false is returned. The decimal checks turn commas into dots and parse with a new
 * NumberFormatInfo, whose decimal separator is a dot. ValidateCmbNS loads two message texts into
 * the static std and calc fields on every call.
 */
using System;
using System.Linq;

namespace PTChainCalc.InputValidators
{
    public class MandatoryInputValidator
    {
        /// <summary>
        /// Shared by all callers and overwritten on each ValidateCmbNS call.
        /// </summary>
        private static string std = "";
        private static string calc = "";

        /// <summary>
        /// Null becomes an empty string and fails. Otherwise the text must parse with
        /// double.TryParse under the current culture; for example, "abc" fails and "12" passes.
        /// </summary>
        public static bool Validate(Object value)
        {
            bool ret = true;
            string strValue = (value ?? String.Empty).ToString();
            double dbl;
            if (strValue.Length == 0 || !double.TryParse(strValue, out dbl))
            {
                ret = false;
            }

            return ret;
        }

        public static bool ValidateTextBoxes(System.Windows.Controls.TextBox[] tbs)
        {
            // A new NumberFormatInfo uses a dot for decimals and a comma for groups. Because
            // commas become dots first, "1,5" parses as 1.5, while "1,000.5" becomes "1.000.5" and
            // fails.
            System.Globalization.NumberFormatInfo info = new System.Globalization.NumberFormatInfo();
            bool result = true;
            for (int i = 0; i < tbs.Length; i++)
            {
                if (tbs[i].Text == string.Empty)
                {
                    result = false;
                    tbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                    // The break leaves the later boxes unchecked and their colors unchanged.
                    break;
                }
                else
                {
                    try
                    {
                        double myValue = Double.Parse(tbs[i].Text.Replace(",", "."), info);
                        // Each box that passes is reset to white, so an earlier failure color
                        // clears once the value is fixed.
                        tbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                    }
                    catch (Exception)
                    {
                        result = false;
                        tbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                        break;
                    }
                }
            }
            return result;
        }

        public static bool ValidateIntegerTextBoxes(System.Windows.Controls.TextBox[] tbs)
        {
            bool result = true;
            for (int i = 0; i < tbs.Length; i++)
            {
                if (tbs[i].Text == string.Empty)
                {
                    result = false;
                    tbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                    break;
                }
                else
                {
                    try
                    {
                        
                        // Int32.Parse uses the current culture. "1.5" throws FormatException and
                        // "3000000000" throws OverflowException, and both are caught as invalid.
                        int myValue = Int32.Parse(tbs[i].Text);
                            tbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                    }
                    catch (Exception)
                    {
                        result = false;
                        tbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                        break;
                    }
                }
            }
            return result;
        }

        public static bool ValidateComboBoxes(System.Windows.Controls.ComboBox[] cmbs)
        {
            bool result = true;
            System.Globalization.NumberFormatInfo info = new System.Globalization.NumberFormatInfo();
            for (int i = 0; i < cmbs.Length; i++)
            {
                if (cmbs[i].Text == string.Empty)
                {
                    result = false;
                    cmbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                    break;
                }
                else
                {
                    try
                    {
                        // Text such as "12,5 - label" is parsed only up to " - ", giving 12.5.
                        // Because the test is IndexOf > 0, text that starts with " - " is parsed
                        // whole and fails.
                        if (cmbs[i].Text.IndexOf(" - ") > 0)
                        {
                            double myValue = Double.Parse((cmbs[i].Text.Substring(0, (cmbs[i].Text.IndexOf(" - "))).Replace(",", ".")), info);
                        }
                        else 
                        {
                            double myValue = Double.Parse((cmbs[i].Text).Replace(",", "."), info);
                        }
                        cmbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                    }
                    catch (Exception)
                    {
                        result = false;
                        cmbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                        break;
                    }
                }
            }
            return result;
        }

        public static bool ValidateIntegerComboBoxes(System.Windows.Controls.ComboBox[] cmbs)
        {
            bool result = true;
            for (int i = 0; i < cmbs.Length; i++)
            {
                if (cmbs[i].Text == string.Empty)
                {
                    result = false;
                    cmbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                    break;
                }
                else
                {
                    try
                    {

                        // Same integer rules as ValidateIntegerTextBoxes, applied to each combo
                        // box's text.
                        int myValue = Int32.Parse(cmbs[i].Text);
                        cmbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                    }
                    catch (Exception)
                    {
                        result = false;
                        cmbs[i].Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                        break;
                    }
                }
            }
            return result;
        }

        public static bool ValidateCmbNS(System.Windows.Controls.ComboBox cmb)
        {
            bool result = true;
            // messages[0] throws when no row matches the filter, and that exception is not caught
            // here.
            System.Data.DataView messages = Utilities.Utilities.getMessages(PTChainCalc.Properties.Settings.Default.lngId);
            messages.RowFilter = "id=93";
            std = messages[0]["txt"].ToString();
            messages.RowFilter = "id=92";
            calc = messages[0]["txt"].ToString();
            if (cmb.Text == string.Empty)
            {
                result = false;
                cmb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
            }
            else
            {
                // The two loaded texts and the fixed words Standard and Calculated are accepted
                // without parsing; any other text must be an Int32. Parse results color the
                // foreground, while empty text colors the background.
                if ((cmb.Text != std) && (cmb.Text != calc) && (cmb.Text != "Standard") && (cmb.Text != "Calculated"))
                {
                    try
                    {
                        int myValue = Int32.Parse(cmb.Text);
                        cmb.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                    }
                    catch (Exception)
                    {
                        result = false;
                        cmb.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
                    }
                }
                else 
                {
                    cmb.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                }
            }
            return result;
        }

        /// <summary>
        /// Same check as ValidateTextBoxes for a single box, so there is no early stop.
        /// </summary>
        public static bool ValidateOneTextBox(System.Windows.Controls.TextBox tb)
        {
            bool result = true;
            System.Globalization.NumberFormatInfo info = new System.Globalization.NumberFormatInfo();
            if (tb.Text == string.Empty)
            {
                result = false;
                tb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
            }
            else
            {
                try
                {
                    double myValue = Double.Parse(tb.Text.Replace(",", "."), info);
                    tb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                }
                catch (Exception)
                {
                    result = false;
                    tb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                }
            }
            return result;
        }

        public static bool ValidateOneIntegerTextBox(System.Windows.Controls.TextBox tb)
        {
            bool result = true;
            if (tb.Text == string.Empty)
            {
                result = false;
                tb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
            }
            else
            {
                try
                {
                    // If Utilities.Utilities.ConvertToDouble throws, the box is marked invalid;
                    // the integer check below runs either way.
                    double myValue = Utilities.Utilities.ConvertToDouble(tb.Text);
                    tb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                }
                catch (Exception)
                {
                    result = false;
                    tb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                }
                int intValue;
                // The text must round-trip exactly. "007" parses to 7, but "7" differs, so it
                // fails, as do "+5" and " 5"; "-3" passes. Because result is only ever set to
                // false, a failure here wins even if the first check already turned the box white.
                if (!Int32.TryParse(tb.Text, out intValue) || intValue.ToString() != tb.Text)
                {
                    result = false;
                    tb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                }
                
            }
            return result;
        }

        public static bool ValidateOneComboBox(System.Windows.Controls.ComboBox cmb)
        {
            bool result = true;
            if (cmb.Text == string.Empty)
            {
                result = false;
                cmb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
            }
            else
            {
                try
                {
                    // Uses the same " - " split as ValidateComboBoxes, but passes the text to
                    // ConvertToDouble unchanged, without replacing commas.
                    if (cmb.Text.IndexOf(" - ") > 0)
                    {
                        double myValue = Utilities.Utilities.ConvertToDouble((cmb.Text).Substring(0, (cmb.Text.IndexOf(" - "))));
                    }
                    else
                    {
                        double myValue = Utilities.Utilities.ConvertToDouble(cmb.Text);
                    }
                    cmb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                }
                catch (Exception)
                {
                    result = false;
                    cmb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                }
            }
            return result;
        }

        public static bool ValidateOneIntegerComboBox(System.Windows.Controls.ComboBox cmb)
        {
            bool result = true;
            if (cmb.Text == string.Empty)
            {
                result = false;
                cmb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
            }
            else
            {
                try
                {
                    // Two independent checks: ConvertToDouble sets the background and Int32.Parse
                    // sets the foreground, and both must succeed for true. Text that
                    // ConvertToDouble accepts but that is not an Int32, such as a decimal, fails
                    // the second check and turns red.
                    double myValue = Utilities.Utilities.ConvertToDouble(cmb.Text);
                    cmb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                }
                catch(Exception)
                {
                    result = false;
                    cmb.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 214, 214));
                }
                try
                {
                    int ii = Int32.Parse(cmb.Text).ToString().Count();                    
                    cmb.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                }
                catch (Exception)
                {
                    result = false;
                    cmb.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
                }
                             
            }
            return result;
        }
    }
}
