/*
 * Command for the storage dockpane that moves back one page of assets; CanExecute returns true for
 * any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class PreviousAssetsCommand : ICommand
    {
        public AssetsDockpaneVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public PreviousAssetsCommand(AssetsDockpaneVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            // The view model's page count is passed as the limit, with "Back" as the direction.
            await VM.setMainCursor(VM.TotalPages, "Back");
        }
    }
}
