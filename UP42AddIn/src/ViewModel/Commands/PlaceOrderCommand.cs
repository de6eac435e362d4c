/*
 * Command for the order window that places the order through its view model; CanExecute returns
 * true for any parameter.
 */
using System;
using System.Windows.Input;

namespace UP42AddIn.ViewModel.Commands
{
    public class PlaceOrderCommand : ICommand
    {
        public OrderWindowVM VM { get; set; }

        public event EventHandler CanExecuteChanged;

        public PlaceOrderCommand(OrderWindowVM vm)
        {
            VM = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            // This async void awaits the order and its message.
            await VM.PlaceOrderAsset();
        }
    }
}
