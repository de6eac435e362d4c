/*
 * Map tool that turns a sketched polygon into the shared AOI. When a sketch is complete, the tool
 * first calls RemovePolygon. It then projects the sketch to WGS84 on the map worker thread and
 * stores the coordinates, geometry, area and overlay handle in Global. The polygon event is raised
 * only after that, so catalog handlers read the new AOI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

namespace UP42AddIn.ViewModel
{
    /// <summary>
    /// Map tool that sketches the AOI. The finished polygon replaces the previous AOI in Global
    /// and is handed to the catalog through PolygonSetSuccess.
    /// </summary>
    internal class MapInputTool : MapTool
    {
        public MapInputTool()
        {
            IsSketchTool = true;
            SketchType = SketchGeometryType.Polygon;
            // The sketch arrives in map coordinates, and the projection below turns it into WGS84
            // longitude and latitude.
            SketchOutputMode = SketchOutputMode.Map;
        }

        protected override async Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            // This runs before the new overlay is added, so what it clears belongs to the earlier
            // sketch.
            new BaseVM().RemovePolygon();
            await QueuedTask.Run(() =>
            {
                Polygon polygon = GeometryEngine.Instance.Project(geometry, SpatialReferences.WGS84) as Polygon;
                // Each vertex becomes an [x, y] pair with longitude first; a vertex at 10°E 50°N
                // gives [10, 50].
                Global.Instance.PolygonCoordinates = polygon.Copy2DCoordinatesToList().Select(c => new List<double>() { c.X, c.Y }).ToList();
                Global.Instance.AoiGeom = polygon;
                // Square degrees scaled as in CatalogDockpaneVM.PrevisualizeGeometry
                Global.Instance.AoiArea = Math.Abs(Math.Round(polygon.Area * 1.196 * Math.Pow(10, 4), 2));
                var polygonSym = SymbolFactory.Instance.ConstructPolygonSymbol(
                    ColorFactory.Instance.CreateRGBColor(0, 0, 255, 20),
                    SimpleFillStyle.Solid,
                    SymbolFactory.Instance.ConstructStroke(ColorFactory.Instance.BlackRGB, 1.0));
                Global.Instance.AoiPolygon = MapView.Active.AddOverlay(polygon, polygonSym.MakeSymbolReference());
            });
            // The event is raised after the QueuedTask has finished, so every handler sees the
            // values stored above.
            await ApplicationFlowManager.TriggerPolygonSetSuccessEvent();
            return true;
        }
    }
}
