/*
 * Command for the sign-in window that closes it through its view model; CanExecute returns true
 * for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class AuthCloseCommand : ICommand
    {
        public AuthWindowVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public AuthCloseCommand(AuthWindowVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored.
            VM.CloseAuthWindow();
        }
    }
}
