/*
 * Command for the storage dockpane that toggles the clicked asset; CanExecute returns true for any
 * parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class ToggleAssetCommand : ICommand
    {
        public AssetsDockpaneVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public ToggleAssetCommand(AssetsDockpaneVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The cast uses as, so a parameter of another type sets the selection to null before
            // ToggleCurrentAsset runs.
            VM.SelectedAsset = parameter as AssetsDockpaneVM.UP42PlugInAsset;
            VM.ToggleCurrentAsset();
        }
    }
}
