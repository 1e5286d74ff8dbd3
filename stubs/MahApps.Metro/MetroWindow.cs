// Stand-in for the MahApps.Metro UI package, which the package registry here does not serve:
// MainWindow derives from MetroWindow, so this is a plain WPF Window and nothing else.
namespace MahApps.Metro.Controls
{
    using System.Windows;

    public class MetroWindow : Window
    {
    }
}
