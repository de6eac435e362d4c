/*
 * Turns the polygon vertices held in GlobalInstance.PolygonCoordinates into an area-of-interest
 * definition. DrawAOI runs on ArcGIS Pro's QueuedTask thread, builds a WGS84 polygon from those
 * vertices, then reads its 2D coordinates back into AoiDef as a single ring of [x, y] pairs inside
 * an outer list. When no coordinates are set, AoiDef keeps its previous value, and any exception
 * is shown in a message box instead of reaching the caller.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System.Collections.Generic;
using System;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Internal.Geometry;
using System.Threading.Tasks;

namespace UP42AddIn.ViewModel.Helpers
{
    public class UserInputHandler : BaseVM
    {
        /// <summary>
        /// Nested as rings, then vertices, then [x, y]; FormatAOI puts exactly one ring in it.
        /// </summary>
        private List<List<List<double>>> aoiDef;
        public List<List<List<double>>> AoiDef { get => aoiDef; set => aoiDef = value; }
        /// <summary>
        /// Blue solid fill with a 1.0-width black outline.
        /// </summary>
        private CIMPolygonSymbol _polygonSymbol = SymbolFactory.Instance.ConstructPolygonSymbol(
            ColorFactory.Instance.BlueRGB, SimpleFillStyle.Solid,
            SymbolFactory.Instance.ConstructStroke(ColorFactory.Instance.BlackRGB, 1.0)); // outline           

        public UserInputHandler()
        {

        }

        /// <summary>
        /// Returns null when no coordinates are set. Each entry gives x at index 0 and y at index
        /// 1, so [10.5, 52.1] becomes the point x=10.5, y=52.1.
        /// </summary>
        private Polygon RequestAOI()
        {
            if (GlobalInstance.PolygonCoordinates == null)
            {
                return null;
            }

            var points = new List<MapPoint>();
            foreach (var coordinate in GlobalInstance.PolygonCoordinates)
            {
                var point = MapPointBuilder.CreateMapPoint(coordinate[0], coordinate[1]);
                points.Add(point);
            }
            Polygon polygon = PolygonBuilder.CreatePolygon(points, SpatialReferences.WGS84);
            return polygon;
        }

        private void FormatAOI(Polygon polygon)
        {
            List<List<double>> coordinates = new List<List<double>>();
            // Reads the vertices back from the built polygon, not from the input list.
            foreach (Coordinate2D coordinate in polygon.Copy2DCoordinatesToList())
            {
                coordinates.Add(new List<double>() { coordinate.X, coordinate.Y });
            }
            // A fresh list replaces any earlier AoiDef, so repeated calls do not accumulate rings.
            AoiDef = new List<List<List<double>>>();
            AoiDef.Add(coordinates);
        }

        public async Task DrawAOI()
        {
            await QueuedTask.Run(() =>
            {
                try
                {                    
                    var polygon = RequestAOI();
                    if (polygon == null)
                    {
                        return;
                    }

                    FormatAOI(polygon);


                }
                catch (Exception ex)
                {
                    // The error is reported here and swallowed, so the awaiting caller completes
                    // normally.
                    System.Windows.MessageBox.Show("There was an error." + Environment.NewLine +
                                                   "Error: " + ex.Message);
                }


            });
        }


    }
}
