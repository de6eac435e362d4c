using System.Windows.Controls;

namespace UP42AddIn.View
{
    /// <summary>
    /// Interaction logic for AssetsDockpaneView.xaml
    /// </summary>
    public partial class AssetsDockpaneView : UserControl
    {
        public AssetsDockpaneView()
        {
            InitializeComponent();
        }
    }
}
