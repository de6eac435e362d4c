using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace UP42AddIn
{
    /// <summary>
    /// The catalog dockpane declared in Config.daml; its content is CatalogDockpaneView.
    /// </summary>
    internal class CatalogDockpane : DockPane
    {
        private const string _dockPaneID = "UP42AddIn_CatalogDockpane";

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
    internal class CatalogDockpane_ShowButton : Button
    {
        protected override void OnClick()
        {
            CatalogDockpane.Show();
        }
    }
}
