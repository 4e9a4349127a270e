/*
 * Code-behind for the main window; it only loads the components defined in XAML.
 */
using System.Windows;

namespace Pelrotix.ImageTweeter
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
