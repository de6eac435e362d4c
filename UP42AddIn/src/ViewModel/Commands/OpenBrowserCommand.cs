/*
 * Command for the sign-in window that opens the platform console in a browser; CanExecute returns
 * true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class OpenBrowserCommand : ICommand
    {
        // The platform's console, opened by the sign-in window and the storage dockpane
        public const string CONSOLE_URL = "https://console.zenrafen.com";

        public AuthWindowVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public OpenBrowserCommand(AuthWindowVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored, and the address is always the constant above.
            VM.OpenWebBrowser(CONSOLE_URL);
        }
    }
}
