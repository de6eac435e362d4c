// Stand-in for the GIS host's geometry API (the host program is not rebuilt here): only the
// types and members that the add-in calls, with the least body that lets its code compile.
using System.Collections.Generic;

namespace ArcGIS.Core.Geometry
{
    public class SpatialReference
    {
    }

    public static class SpatialReferences
    {
        public static SpatialReference WGS84 { get; } = new SpatialReference();
    }

    public static class SpatialReferenceBuilder
    {
        public static SpatialReference CreateSpatialReference(int wkid)
        {
            return new SpatialReference();
        }
    }

    public struct Coordinate2D
    {
        public double X { get; }
        public double Y { get; }
    }

    public abstract class Geometry
    {
    }

    public class MapPoint : Geometry
    {
    }

    public class Envelope : Geometry
    {
    }

    public abstract class Multipart : Geometry
    {
        public double Area { get; }
        public Envelope Extent { get; }

        public IReadOnlyList<Coordinate2D> Copy2DCoordinatesToList()
        {
            return new List<Coordinate2D>();
        }
    }

    public class Polygon : Multipart
    {
    }

    public class GeometryEngine
    {
        public static GeometryEngine Instance { get; } = new GeometryEngine();

        public Geometry SimplifyAsFeature(Geometry geometry)
        {
            return geometry;
        }

        /// <summary>
        /// Hands the input back unprojected here, while the host converts it to the given spatial
        /// reference.
        /// </summary>
        public Geometry Project(Geometry geometry, SpatialReference spatialReference)
        {
            return geometry;
        }

        /// <summary>
        /// Gives an empty polygon whatever the inputs, while the host computes their actual
        /// overlap.
        /// </summary>
        public Geometry Intersection(Geometry geometry1, Geometry geometry2)
        {
            return new Polygon();
        }

        public MapPoint Centroid(Geometry geometry)
        {
            return new MapPoint();
        }
    }
}

namespace ArcGIS.Core.Internal.Geometry
{
    using ArcGIS.Core.Geometry;

    public static class MapPointBuilder
    {
        public static MapPoint CreateMapPoint(double x, double y)
        {
            return new MapPoint();
        }
    }

    public static class PolygonBuilder
    {
        public static Polygon CreatePolygon(IEnumerable<MapPoint> points, SpatialReference spatialReference)
        {
            return new Polygon();
        }
    }
}
