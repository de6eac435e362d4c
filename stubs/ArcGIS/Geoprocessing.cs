// Stand-in for the GIS host's geoprocessing API (the host program is not rebuilt here): only the
// members that the add-in calls; the host's tools do not run here.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ArcGIS.Desktop.Core.Geoprocessing
{
    public interface IGPResult
    {
    }

    public static class Geoprocessing
    {
        public static IReadOnlyList<string> MakeValueArray(params object[] values)
        {
            return new List<string>();
        }

        public static Task<IGPResult> ExecuteToolAsync(string toolPath, IReadOnlyList<string> values)
        {
            return Task.FromResult<IGPResult>(null);
        }
    }
}
