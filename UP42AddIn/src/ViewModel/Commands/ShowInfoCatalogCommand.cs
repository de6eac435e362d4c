/*
 * Command for the catalog dockpane that shows the details of the clicked search result; CanExecute
 * returns true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class ShowInfoCatalogCommand : ICommand
    {
        public CatalogDockpaneVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public ShowInfoCatalogCommand(CatalogDockpaneVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            // The cast uses as, so a parameter of another type sets the selection to null before
            // ShowResultInfo runs.
            VM.SelectedCatalogResult = parameter as CatalogDockpaneVM.CatalogFeature;
            await VM.ShowResultInfo();
        }
    }
}
