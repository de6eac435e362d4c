/*
 * Command for the catalog details window that closes the window through its view model; CanExecute
 * returns true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class CatalogInfoCloseCommand : ICommand
    {
        public CatalogDetailsWindowVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public CatalogInfoCloseCommand(CatalogDetailsWindowVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The parameter is passed on to CloseWindow unchanged.
            VM.CloseWindow(parameter);
        }
    }
}
