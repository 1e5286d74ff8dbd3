namespace BrineTor.Windows
{
    using System.Windows;

    /// <summary>
    /// Shows a News (its Title and Message), or a document put in docViewer.
    /// </summary>
    public partial class NewsViewer : Window
    {
        public NewsViewer()
        {
            InitializeComponent();
        }
    }
}
