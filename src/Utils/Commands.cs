/*
 * Declares shared routed commands for views to bind to handlers. UcProvider owns the first three,
 * MainWindow owns OpenApp, and each command is named after its field.
 */
namespace BrineTor.Utils
{
    using BrineTor.UserControls;
    using System.Windows.Input;

    class Commands
    {
        public static RoutedCommand SetWallPaper = new RoutedCommand("SetWallPaper", typeof(UcProvider));
        public static RoutedCommand Exclude = new RoutedCommand("Exclude", typeof(UcProvider));
        public static RoutedCommand DeleteItem = new RoutedCommand("DeleteItem", typeof(UcProvider));
        public static RoutedCommand OpenApp = new RoutedCommand("OpenApp", typeof(MainWindow));
    }
}
