/*
 * View model for a details window that copies CurrentQuickImagePath from GlobalInstance into a
 * change-notifying property at construction and creates the close command bound to itself.
 */
using UP42AddIn.ViewModel.Commands;

namespace UP42AddIn.ViewModel
{
        public class CatalogDetailsWindowVM : BaseVM
        {
        public CatalogInfoCloseCommand CatalogCloseCommand { get; set; }

        private string quickImagePath;
        public string QuickImagePath
        {
            get
            {
                return quickImagePath;
            }
            set
            {
                quickImagePath = value;
                OnPropertyChanged("QuickImagePath");
            }
        }

        public CatalogDetailsWindowVM() 
        {
            // The path is read once here, so later changes to the shared value do not reach an
            // existing view model.
            QuickImagePath = GlobalInstance.CurrentQuickImagePath;

            CatalogCloseCommand = new CatalogInfoCloseCommand(this);

        }

    }
}
