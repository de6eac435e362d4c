/*
 * Command for the catalog dockpane that starts an order for the current result; CanExecute returns
 * true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class ShowOrderCatalogCommand : ICommand
    {
        public CatalogDockpaneVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public ShowOrderCatalogCommand(CatalogDockpaneVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            // The command parameter is ignored; the view model works from its own selection.
            await VM.StartOrderAsset();
        }
    }
}
