/*
 * Command for the sign-in window that starts the sign-in through its view model; CanExecute
 * returns true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class AuthCommand : ICommand
    {
        public AuthWindowVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public AuthCommand(AuthWindowVM vm)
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
            VM.AuthenticateProject();
        }
    }
}
