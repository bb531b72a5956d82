namespace LanviZa.Client.Desktop.QuickEPG {
    
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application {
    }
}
