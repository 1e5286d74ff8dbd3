namespace BrineTor.Windows
{
    using System.Windows;

    /// <summary>
    /// A message with OK, or with Yes and No when asked; Yes sets DialogResult to true.
    /// </summary>
    public partial class MessageBoxYesNo : Window
    {
        public MessageBoxYesNo(string message, bool showYesNo, bool isError)
        {
            InitializeComponent();
            txtMessage.Text = message;
            if (isError)
                Title = "BrineTor - Error";
            cmdYes.Visibility = showYesNo ? Visibility.Visible : Visibility.Collapsed;
            cmdNo.Visibility = cmdYes.Visibility;
            cmdOk.Visibility = showYesNo ? Visibility.Collapsed : Visibility.Visible;
        }

        private void cmdYes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
