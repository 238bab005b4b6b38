/*
 * Dialog that builds a service factor from one base value times any number of extra multipliers,
 * all read from the Content text of its controls. Exactly one of the twelve rbAdd radio buttons
 * supplies the base, and checkboxes cb1 to cb5 each multiply it. The static ServiceFactorData
 * keeps the chosen control names between openings: sf holds the base button's name and addsf the
 * checkbox names. The constructor uses these to restore the selection and recompute the value.
 * SelectedFactor recomputes the value on every change, and Apply and Cancel rebuild addsf before
 * closing.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

using PTChainCalc.Classes;
using PTChainCalc.Properties;
using PTChainCalc.Utilities;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for ServiceFactorNew.xaml
    /// </summary>
    public partial class ServiceFactorNew : Window
    {
        #region Properties
        private double selectedSF;
        /// <summary>
        /// SelectedSF holds the combined factor. Cancel sets it to -1, so a caller can tell a
        /// cancelled dialog from a chosen factor.
        /// </summary>
        public double SelectedSF
        {
            get { return selectedSF; }
            set { selectedSF = value; }
        }

        //local variables, use multi language
        private DataView vMessages = Utilities.Utilities.getMessages(Settings.Default.lngId);
        #endregion

        #region Constructor
        public ServiceFactorNew()
        {
            this.InitializeComponent();

            // The window title comes from message 21 in the current language, taken from the first
            // row of the filtered view and followed by the version setting.
            vMessages.RowFilter = "id = " + 21;
            Title = vMessages[0]["txt"] + " " + Settings.Default.version;

            // Without a stored base selection, the factor starts at 1.0.
            SelectedSF = 1;
            tbSF.Text = "1.0";
            if (ServiceFactorData.sf != null)
            {
                RadioButton rb = (RadioButton)FindName(ServiceFactorData.sf.ToString());
                rb.IsChecked = true;
                // The base factor is parsed from the button's label, so the label text must be a
                // number that ConvertToDouble accepts.
                SelectedSF = Utilities.Utilities.ConvertToDouble(rb.Content.ToString());
            }
            if (ServiceFactorData.addsf != null)
            {
                if (ServiceFactorData.addsf.Count > 0)
                {
                    for (int i = 0; i < ServiceFactorData.addsf.Count; i++)
                    {
                        CheckBox cb = (CheckBox)FindName((string)ServiceFactorData.addsf[i]);
                        cb.IsChecked = true;
                        // Each restored checkbox multiplies the running value. For example, a base
                        // of 1.25 with one box labelled 1.2 gives 1.5.
                        SelectedSF = SelectedSF * Utilities.Utilities.ConvertToDouble(cb.Content.ToString());
                    }
                }
            }
            // Only the displayed value is rounded to two decimals; SelectedSF keeps full
            // precision.
            tbSF.Text = Math.Round(SelectedSF,2).ToString();
            LanguageManager.FillTranslations(wServiceFactors);
        }
        #endregion

        #region Events
        /// <summary>
        /// Rebuilds the factor from all controls each time, so the order of clicks does not matter.
        /// </summary>
        protected void SelectedFactor(object sender, RoutedEventArgs e)
        {
            SelectedSF = 1;
            // The loops walk the names rbAdd11 to rbAdd34 (three groups of four). If none is
            // checked, the base stays 1 and ServiceFactorData.sf keeps its previous name.
            for (int i = 1; i <= 3; i++)
            {
                for (int j = 1; j <= 4; j++)
                {
                    RadioButton rb = (RadioButton)FindName("rbAdd"+i.ToString()+j.ToString());
                    if (rb.IsChecked == true )
                    {
                        ServiceFactorData.sf = rb.Name.ToString();
                        SelectedSF = Utilities.Utilities.ConvertToDouble(rb.Content.ToString());
                    }
                }
            }
            
            // add additional factors
            if (ServiceFactorData.addsf == null)
            {
                ServiceFactorData.addsf = new ArrayList();
            }

            // Each checked box multiplies the base. Its name is added to addsf here but never
            // removed; unchecked boxes drop out when Apply or Cancel rebuilds the list.
            for (int i = 1; i <= 5; i++)
            {
                CheckBox cb = (CheckBox)FindName("cb" + i.ToString());
                if(cb.IsChecked==true)
                {
                    SelectedSF = SelectedSF * Utilities.Utilities.ConvertToDouble(cb.Content.ToString());
                    if (!ServiceFactorData.addsf.Contains(cb.Name))
                    {
                        ServiceFactorData.addsf.Add(cb.Name);
                    }
                }
            }


            tbSF.Text = Math.Round(SelectedSF, 2).ToString();
            e.Handled = true;
        }
        protected void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            SelectedSF = -1;
            this.DialogResult = false;
            // Even on cancel, addsf is rebuilt from the boxes checked now, so the next opening
            // restores them.
            ServiceFactorData.addsf.Clear();
            for (int i = 1; i <= 5; i++)
            {
                CheckBox cb = (CheckBox)FindName("cb" + i.ToString());
                if (cb.IsChecked == true)
                {
                    if (!ServiceFactorData.addsf.Contains(cb.Name))
                    {
                        ServiceFactorData.addsf.Add(cb.Name);
                    }
                }
            }
            e.Handled = true;
            this.Close();
        }
        protected void btnApplay_Click(object sender, RoutedEventArgs e)
        {
            // Apply leaves SelectedSF as last computed by SelectedFactor or the constructor.
            this.DialogResult = true;
            ServiceFactorData.addsf.Clear();
            for (int i = 1; i <= 5; i++)
            {
                CheckBox cb = (CheckBox)FindName("cb" + i.ToString());
                if (cb.IsChecked == true)
                {
                    if (!ServiceFactorData.addsf.Contains(cb.Name))
                    {
                        ServiceFactorData.addsf.Add(cb.Name);
                    }
                }
            }

            e.Handled = true;
            this.Close();
        }
        #endregion
    }
}
