/*
 * Command for the storage dockpane that opens the platform console in a browser; CanExecute
 * returns true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class OpenBrowserAssetCommand : ICommand
    {
        public AssetsDockpaneVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public OpenBrowserAssetCommand(AssetsDockpaneVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // It uses the address held in OpenBrowserCommand, so both commands open the same page.
            VM.OpenWebBrowser(OpenBrowserCommand.CONSOLE_URL);
        }
    }
}
