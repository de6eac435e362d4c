/*
 * Code-behind for the catalog dockpane's user control; it adds no logic beyond loading the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace UP42AddIn.View
{
    /// <summary>
    /// Interaction logic for CatalogDockpaneView.xaml
    /// </summary>
    public partial class CatalogDockpaneView : UserControl
    {
        public CatalogDockpaneView()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
