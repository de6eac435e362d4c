using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace UP42AddIn
{
    /// <summary>
    /// The storage dockpane declared in Config.daml; its content is AssetsDockpaneView.
    /// </summary>
    internal class AssetsDockpane : DockPane
    {
        private const string _dockPaneID = "UP42AddIn_AssetsDockpane";

        internal static void Show()
        {
            DockPane pane = FrameworkApplication.DockPaneManager.Find(_dockPaneID);
            if (pane == null)
            {
                return;
            }
            pane.Activate();
        }
    }

    /// <summary>
    /// The ribbon button that shows the dockpane.
    /// </summary>
    internal class AssetsDockpane_ShowButton : Button
    {
        protected override void OnClick()
        {
            AssetsDockpane.Show();
        }
    }
}
