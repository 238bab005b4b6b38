/*
 * Manages eight toggle buttons named btnType1 to btnType8, each storing "1" in its Tag when
 * selected and "0" when not, with a background image matching that state. Clicking a button flips
 * its own state, while the select-all, deselect-all and two preset handlers set all eight at once.
 * One preset selects types 1 to 3 and the other types 4 to 8. The constructor also fills the
 * headers of menu items bmi1 to bmi4 and mi1 to mi4 with localized text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Data;
using System.Windows.Media.Animation;

namespace PTChainCalc.UserControls
{
    /// <summary>
    /// Logica di interazione per ChainSelection.xaml
    /// </summary>
    public partial class ChainSelection : UserControl
    {
        /// <summary>
        /// Shared message table: each header read uses the row picked by the RowFilter set just
        /// before it.
        /// </summary>
        private DataView vMessages = Utilities.Utilities.getMessages(Properties.Settings.Default.lngId);

        private string[] btnTypes = { "btnType1", "btnType2", "btnType3", "btnType4", "btnType5", "btnType6", "btnType7", "btnType8" };
        
        public ChainSelection()
        {
            InitializeComponent(); 
            setTypesHandlers();

            // Each message id fills two headers, so bmiN and miN always show the same text.
            vMessages.RowFilter = "id = 82";
            bmi1.Header = vMessages[0]["txt"];
            mi1.Header = vMessages[0]["txt"];
            vMessages.RowFilter = "id = 83";
            bmi2.Header = vMessages[0]["txt"];
            mi2.Header = vMessages[0]["txt"];
            vMessages.RowFilter = "id = 84";
            bmi3.Header = vMessages[0]["txt"];
            mi3.Header = vMessages[0]["txt"];
            vMessages.RowFilter = "id = 85";
            bmi4.Header = vMessages[0]["txt"];
            mi4.Header = vMessages[0]["txt"];
        }

        private void setTypesHandlers()
        {
            for (int i = 1; i <= 8; i++)
            {
                // Looks each button up by its XAML name; the cast assumes all eight names exist
                // and are Buttons.
                Button _current = (Button)this.FindName("btnType" + i);
                _current.Click += new RoutedEventHandler(changeBackground);
            }
        }

        /// <summary>
        /// Only a Tag equal to "1" counts as selected; any other value, null included, counts as
        /// off, so a button with no Tag turns on at its first click.
        /// </summary>
        private void changeBackground(object sender, RoutedEventArgs e)
        {
            Button _current = (Button)sender;

            if ((string)_current.Tag == "1")
            {
                ImageBrush ib = new ImageBrush();
                // Loads the image from the assembly's resources through a pack URI and puts a new
                // brush on the button at each toggle.
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "0";
            }
            else
            {
                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "1";
            }
        }

        void selectAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 1; i <= 8; i++)
            {
                Button _current = (Button)this.FindName("btnType" + i);

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "1";
            }
        }

        /// <summary>
        /// Sets all eight buttons to off in the same way a click does, Tag "0" and inactive image.
        /// </summary>
        public void deselectAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 1; i <= 8; i++)
            {
                Button _current = (Button)this.FindName("btnType" + i);

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "0";
            }
        }

        /// <summary>
        /// Clears all eight first so that types 4 to 8 end up off; with types 2 and 6 selected
        /// beforehand, types 1, 2 and 3 are selected afterwards and 6 is not.
        /// </summary>
        void selectBS_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 1; i <= 8; i++)
            {
                Button _current = (Button)this.FindName("btnType" + i);

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "0";
            }

            for (int i = 1; i <= 3; i++)
            {
                Button _current = (Button)this.FindName("btnType" + i);

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "1";
            }
        }

        /// <summary>
        /// Same pattern as selectBS_Click for the other group: after clearing all eight, only types
        /// 4 to 8 are selected.
        /// </summary>
        void selectANSI_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 1; i <= 8; i++)
            {
                Button _current = (Button)this.FindName("btnType" + i);

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-inactive.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "0";
            }

            for (int i = 4; i <= 8; i++)
            {
                Button _current = (Button)this.FindName("btnType" + i);

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new ImageSourceConverter().ConvertFromString("pack://application:,,,/PTChainCalc;component/Resources/item-active.jpg") as ImageSource;
                _current.Background = ib;

                _current.Tag = "1";
            }
        }
    }
}
