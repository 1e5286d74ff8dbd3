/*
 * Shows the stored wallpaperchange setting in the text box and, when the button is clicked, writes
 * an edited integer back to the persisted application settings.
 */
namespace BrineTor
{
    using BrineTor.Properties;
    using System.Windows;
    using System.Windows.Controls;

    public partial class Option : Window
    {
        private Settings settings;

		public Option()
        {
				
			this.InitializeComponent();
            this.settings = Settings.Default;
            this.txtmin.Text = this.settings.wallpaperchange.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int minutes;
            // Text that is not an integer returns early, so the setting is neither changed nor
            // saved and no message is shown.
            if (!int.TryParse(this.txtmin.Text, out minutes))
            {
                return;
            }
            this.settings.wallpaperchange = minutes;
            this.settings.Save();
        }
    }
}
