namespace BrineTor
{
    using BrineTor.Properties;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class Option : Window
    {
        private Settings settings;

		public Option()
        {
				
			this.InitializeComponent();
            this.settings = Settings.Default;
            try
            {
                // The setting is round-tripped through its string form and int.Parse, so a value
                // that is not a whole number throws out of the constructor.
                this.txtmin.Text = int.Parse(this.settings.wallpaperchange.ToString()).ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int minutes;
            // Text that is not an integer is ignored without feedback and nothing is saved; zero
            // and negative values are accepted as typed.
            if (!int.TryParse(this.txtmin.Text, out minutes))
            {
                return;
            }
            this.settings.wallpaperchange = minutes;
            this.settings.Save();
        }
    }
}
