using System.Windows;

namespace LormeDor.Front.DeliveryCheck.WPF
{
    /// <summary>
    /// Tells the cashier that overdue delivery orders are still open; OK closes it with true.
    /// </summary>
    public partial class OpenOrder : Window
    {
        public OpenOrder()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
