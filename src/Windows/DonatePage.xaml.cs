namespace BrineTor.Windows
{
    using System.Diagnostics;
    using System.Windows;
    using BrineTor.BL.Services;

    /// <summary>
    /// Asks for a donation; donating is recorded so that the launch count stops asking.
    /// </summary>
    public partial class DonatePage : Window
    {
        public DonatePage()
        {
            InitializeComponent();
        }

        private void cmdDonate_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(
                "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID");
            DatabaseServices.UpdateDonate();
            Close();
        }

        private void cmdClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
