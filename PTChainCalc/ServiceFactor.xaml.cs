/*
 * Dialog that looks up a chain drive service factor in a local database file and hands it back
 * through SF. The constructor fills the three lists from the database, checks the default radio
 * buttons and then calls getSF. Duty buttons set p and start buttons set s, and each switches
 * which column its list shows. Every change reruns getSF, which queries the v_hPerDay row for p
 * and s and copies the column for the checked hours-per-day button into dc. Apply copies dc into
 * SF.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for ServiceFactor.xaml
    /// </summary>
    public partial class ServiceFactor : Window
    {
        #region Properties
        /// <summary>
        /// The connection points at PTChainsCalc.mdb in the application base directory. Only getSF
        /// opens and closes it explicitly; the adapter Fill calls in fillBoxes open and close it
        /// themselves.
        /// </summary>
        private OleDbConnection conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "PTChainsCalc.mdb");
        private OleDbDataAdapter da;
        private DataSet ds;
        private OleDbCommand comm;
        private OleDbDataReader dr;
        private String str = "";
        /// <summary>
        /// dc holds the last factor getSF read and is what Apply returns. It stays 0 until a lookup
        /// finds a row.
        /// </summary>
        private double dc = 0;
        private double dcs = 0;
        /// <summary>
        /// p is the duty choice (1 light to 4 extra heavy) and s the start choice (1 soft, 2 heavy
        /// starts). Both start at 0 and are the two query parameters of getSF.
        /// </summary>
        private int p = 0, s = 0;

        private double sf;

        /// <summary>
        /// SF is written only by Apply, so it keeps its default 0 unless the dialog closes through
        /// Apply.
        /// </summary>
        public double SF
        {
            get { return sf; }
            set { sf = value; }
        }
        #endregion

        #region Constructor
        public ServiceFactor()
        {
            this.InitializeComponent();
            // The lists must be filled before the radio buttons below are checked, because the
            // duty and start handlers change DisplayMemberPath on lbTODM and lbTOPM.
            fillBoxes();

            rb10.IsChecked = true;
            rbLD.IsChecked = true;
            rbSS.IsChecked = true;
            // The final lookup runs with the defaults in place (p = 1, s = 1 and the ten-hour
            // column), so tbSF shows a value when the dialog opens.
            getSF();

        }
        #endregion

        #region Events
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            SF = dc;
            // Setting DialogResult on a window shown with ShowDialog closes it and returns true,
            // after which the caller can read SF.
            this.DialogResult = true;
            e.Handled = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            e.Handled = true;
        }

        private void rb10_Checked(object sender, RoutedEventArgs e)
        {
            // The hours buttons only change which column getSF reads, so they rerun the lookup
            // with the current p and s.
            getSF();
            e.Handled = true;
        }
        private void rbOver10_Checked(object sender, RoutedEventArgs e)
        {
            getSF();
            e.Handled = true;
        }
        private void rbOver16_Checked(object sender, RoutedEventArgs e)
        {
            getSF();
            e.Handled = true;
        }
        private void rbLD_Checked(object sender, RoutedEventArgs e)
        {

            // The IsChecked test changes p and the shown column only when this button is the
            // selected one.
            if (rbLD.IsChecked == true)
            {
                lbTODM.DisplayMemberPath = "Light Duty";
                lbTODM.SelectedValuePath = "Light Duty";
                p = 1;
                getSF();
            }

            e.Handled = true;
        }
        private void rbMD_Checked(object sender, RoutedEventArgs e)
        {
            if (rbMD.IsChecked == true)
            {
                lbTODM.DisplayMemberPath = "Medium Duty";
                lbTODM.SelectedValuePath = "Medium Duty";
                p = 2;
                getSF();
            }
            e.Handled = true;
        }
        private void rbHD_Checked(object sender, RoutedEventArgs e)
        {
            if (rbHD.IsChecked == true)
            {
                lbTODM.DisplayMemberPath = "Heavy Duty";
                lbTODM.SelectedValuePath = "Heavy Duty";
                p = 3;
                getSF();
            }
            e.Handled = true;
        }
        private void rbEHD_Checked(object sender, RoutedEventArgs e)
        {
            if (rbEHD.IsChecked == true)
            {
                lbTODM.DisplayMemberPath = "Extra Heavy Duty";
                lbTODM.SelectedValuePath = "Extra Heavy Duty";
                p = 4;
                getSF();
            }
            e.Handled = true;
        }

        private void rbSS_Checked(object sender, RoutedEventArgs e)
        {
            lbTOPM.DisplayMemberPath = "Soft starts";
            lbTOPM.SelectedValuePath = "Soft starts";
            // s takes 1 for soft starts and 2 for heavy starts, and is sent to getSF as the prime
            // mover id.
            s = 1;
            getSF();
            e.Handled = true;
        }
        private void rbHS_Checked(object sender, RoutedEventArgs e)
        {
            lbTOPM.DisplayMemberPath = "Heavy starts";
            lbTOPM.SelectedValuePath = "Heavy starts";
            s = 2;
            getSF();
            e.Handled = true;
        }
        #endregion

        #region Methods
        private void fillBoxes()
        {
            // Each of the three queries loads only rows with lng_id 1. lbSIR gets a plain list of
            // the sir values, in the order the query returns them.
            str = "select id, sir from SpeedIncreaseRatio where lng_id=1";
            da = new OleDbDataAdapter(str, conn);
            ds = new DataSet();
            da.Fill(ds);
            ArrayList arrlist = new ArrayList();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                arrlist.Add(ds.Tables[0].Rows[i]["sir"]);
            }
            lbSIR.ItemsSource = arrlist;

            str = "select id, [Soft starts], [Heavy starts] from TypesOfPrimeMover where lng_id=1";
            da = new OleDbDataAdapter(str, conn);
            ds = new DataSet();
            da.Fill(ds, "TypesOfPrimeMover");
            // The DataSet becomes the list's DataContext, and DisplayMemberPath picks which column
            // of the named table is shown. The start handlers later switch it between the two
            // start columns.
            lbTOPM.DataContext = ds;
            lbTOPM.DisplayMemberPath = "Soft starts";
            lbTOPM.SelectedValuePath = "id";

            // Driven machine rows are ordered by id, and the duty handlers switch the shown column
            // among the four duty columns.
            str = "select id, [Light Duty], [Medium Duty], [Heavy Duty], [Extra Heavy Duty] from (TypesOfDrivenMachine) where lng_id=1 order by id";

            da = new OleDbDataAdapter(str, conn);
            ds = new DataSet();
            da.Fill(ds, "TypesOfDrivenMachine");
            lbTODM.DataContext = ds;
            lbTODM.DisplayMemberPath = "Light Duty";
            lbTODM.SelectedValuePath = "id";
        }
        private void getSF()
        {
            conn.Open();
            // OleDb binds ? placeholders by position, not by name, so p must be added before s to
            // match DrivenMachineType.id and then PrimeMoverType.id.
            str = "select * from v_hPerDay where DrivenMachineType.id = ? and PrimeMoverType.id = ? and DrivenMachineType.lng_id=1 and PrimeMoverType.lng_id=1";
            comm = new OleDbCommand(str, conn);
            comm.Parameters.AddWithValue("@p", p);
            comm.Parameters.AddWithValue("@s", s);
            dr = comm.ExecuteReader();
            // Only the first matching row is read. With no match, dc keeps its previous value and
            // tbSF shows that value again.
            if (dr.HasRows)
            {
                dr.Read();
                // Each hours button is tested in turn, and the factor comes from the column for
                // the checked one. For example, with rbOver10 checked, dc is read from "Over 10 to
                // 16".
                RadioButton rb = (RadioButton)FindName("rb10");
                if (rb.IsChecked == true)
                {
                    dc = (double)dr["10 and under"];
                    dcs = (double)dr["10 and underS"];
                }

                rb = (RadioButton)FindName("rbOver10");
                if (rb.IsChecked == true)
                {
                    dc = (double)dr["Over 10 to 16"];
                    dcs = (double)dr["Over 10 to 16S"];
                }

                rb = (RadioButton)FindName("rbOver16");
                if (rb.IsChecked == true)
                {
                    dc = (double)dr["Over 16"];
                    dcs = (double)dr["Over 16S"];
                }
            }
            // The reader and connection are closed before returning because the next getSF call
            // opens the connection again, and Open throws on a connection that is already open.
            dr.Close();
            conn.Close();
            tbSF.Text = dc.ToString();
        }
        #endregion
    }
}
