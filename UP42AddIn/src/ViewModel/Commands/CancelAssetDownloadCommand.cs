/*
 * Command for the storage dockpane that cancels the asset download through its view model;
 * CanExecute returns true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class CancelAssetDownloadCommand : ICommand
    {
        public AssetsDockpaneVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public CancelAssetDownloadCommand(AssetsDockpaneVM vm)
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
            VM.CancelAssetDownload();
        }
    }
}
