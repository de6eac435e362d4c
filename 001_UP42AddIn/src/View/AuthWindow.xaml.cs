using System.Windows;
using System.Windows.Controls;
using UP42AddIn.ViewModel;

namespace UP42AddIn.View
{
    /// <summary>
    /// Interaction logic for AuthWindow.xaml
    /// </summary>
    public partial class AuthWindow : Window
    {
        public AuthWindow()
        {
            InitializeComponent();
        }

        // A PasswordBox does not bind, so its password is handed to the view model here
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((AuthWindowVM)DataContext).Pkey = ((PasswordBox)sender).Password;
        }
    }
}
