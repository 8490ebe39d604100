using System.Windows;

namespace Duv
{
    // Interaction logic for App.xaml
    public partial class App : Application
    {
    }
}
