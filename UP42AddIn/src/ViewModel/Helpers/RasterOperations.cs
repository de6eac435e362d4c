using ArcGIS.Desktop.Core.Geoprocessing;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace UP42AddIn.ViewModel.Helpers
{
    public static class RasterOperations
    {
        /// <summary>
        /// "Composite" stacks the bands of each image set into one raster in the folder, named
        /// after the set's folder, and adds it to the map.
        /// </summary>
        public static async Task ExcecuteRasterOperation(List<string[]> sets, string operation, string folder)
        {
            if (operation != "Composite")
            {
                return;
            }
            foreach (string[] set in sets)
            {
                string output = Path.Combine(folder, Path.GetFileName(Path.GetDirectoryName(set[0])) + "_composite.tif");
                var parameters = Geoprocessing.MakeValueArray(string.Join(";", set), output);
                // Its default flags add the output to the map
                await Geoprocessing.ExecuteToolAsync("management.CompositeBands", parameters);
            }
        }
    }
}
