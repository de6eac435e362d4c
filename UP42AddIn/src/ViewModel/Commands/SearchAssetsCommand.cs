/*
 * Command for the storage dockpane that loads the asset list, but only once the credentials check
 * passes; CanExecute returns true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class SearchAssetsCommand : ICommand
    {
        public AssetsDockpaneVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public SearchAssetsCommand(AssetsDockpaneVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            // When the check returns false, nothing is loaded and the command ends quietly.
            if (VM.VerifyCredentials())
            {
                await VM.LoadAssetsDP();
            }
        }
    }
}
