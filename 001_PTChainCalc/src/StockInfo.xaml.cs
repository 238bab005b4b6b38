using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Printing;
using Microsoft.Win32;
using System.Windows.Markup;

namespace PTChainCalc
{
    /// <summary>
    /// Interaction logic for StockInfo.xaml
    /// </summary>
    public partial class StockInfo : System.Windows.Window
    {
        string dd;
        public StockInfo()
        {
            InitializeComponent();
            // txt is read only here, before any caller can set it, so dd is still null at this
            // point; assigning txt later does not change the text shown.
            textBlockStock.Text = txt;

            // Only language ids 1, 3 and 10 have their own title; any other id gets the English
            // one.
            switch (Properties.Settings.Default.lngId)
            {
                case 1:
                    Title = "Stock info";
                    break;
                case 3:
                    Title = "Dostupnost";
                    break;
                case 10:
                    Title = "Eléments en stock";
                    break;
                default:
                    Title = "Stock info";
                    break;
            }
        }

        /// <summary>
        /// Setting this only stores the string in dd and never touches textBlockStock.
        /// </summary>
        public string txt
        {
            get { return dd; }
            set { dd = value; }
        }
    }
}
