using System.Windows;

namespace RepetierConnectionTest
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
	}
}
