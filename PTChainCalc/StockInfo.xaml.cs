/*
 * Shows stock text in a window whose title comes from the saved language setting. The txt property
 * keeps the text in a field and mirrors it into the text block.
 */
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
        string stockText;
        public StockInfo()
        {
            InitializeComponent();
            // The field is not yet assigned here, so the block gets its default value; real text
            // appears only when txt is set after construction.
            textBlockStock.Text = txt;

            // lngId values 1, 3 and 10 each pick a title; any other value falls back to the same
            // title as 1.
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

        public string txt
        {
            get { return stockText; }
            // Writes both the field and textBlockStock, so it relies on InitializeComponent having
            // already created the control.
            set { stockText = value; textBlockStock.Text = value; }
        }
    }
}
