using System.Windows;

namespace UP42AddIn.View
{
    /// <summary>
    /// Interaction logic for CatalogDetailsWindow.xaml
    /// </summary>
    public partial class CatalogDetailsWindow : Window
    {
        public CatalogDetailsWindow()
        {
            InitializeComponent();
        }
    }
}
