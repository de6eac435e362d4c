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
            // The box is cleared with the view model's password, as after a failed sign-in
            var vm = (AuthWindowVM)DataContext;
            vm.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Pkey" && vm.Pkey == "") { PasswordInput.Clear(); }
            };
        }

        // A PasswordBox does not bind, so its password is handed to the view model here
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((AuthWindowVM)DataContext).Pkey = ((PasswordBox)sender).Password;
        }
    }
}
