// Stand-in for the GIS host's geometry API (the host program is not rebuilt here): only the
// types and members that the add-in calls, with the least body that lets its code go on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArcGIS.Core.Geometry
{
    public class SpatialReference
    {
        public int Wkid { get; set; }
    }

    public static class SpatialReferences
    {
        public static SpatialReference WGS84 { get; } = new SpatialReference { Wkid = 4326 };
    }

    public static class SpatialReferenceBuilder
    {
        public static SpatialReference CreateSpatialReference(int wkid)
        {
            return new SpatialReference { Wkid = wkid };
        }
    }

    public struct Coordinate2D
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public abstract class Geometry
    {
        public SpatialReference SpatialReference { get; set; }
    }

    public class MapPoint : Geometry
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Envelope : Geometry
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
    }

    public abstract class Multipart : Geometry
    {
        public List<MapPoint> Points { get; set; } = new List<MapPoint>();

        // Shoelace area of the ring, in the units of its coordinates
        public double Area
        {
            get
            {
                double area = 0;
                for (int i = 0; i < Points.Count; i++)
                {
                    MapPoint a = Points[i], b = Points[(i + 1) % Points.Count];
                    area += a.X * b.Y - b.X * a.Y;
                }
                return area / 2;
            }
        }

        public Envelope Extent
        {
            get
            {
                return new Envelope { XMin = Points.Min(p => p.X), YMin = Points.Min(p => p.Y), XMax = Points.Max(p => p.X), YMax = Points.Max(p => p.Y), SpatialReference = SpatialReference };
            }
        }

        public IReadOnlyList<Coordinate2D> Copy2DCoordinatesToList()
        {
            return Points.Select(p => new Coordinate2D { X = p.X, Y = p.Y }).ToList();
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

        public Geometry Project(Geometry geometry, SpatialReference spatialReference)
        {
            return geometry;
        }

        // The overlap of the two extents stands in for the host's polygon intersection
        public Geometry Intersection(Geometry geometry1, Geometry geometry2)
        {
            Envelope a = ((Multipart)geometry1).Extent, b = ((Multipart)geometry2).Extent;
            double xMin = Math.Max(a.XMin, b.XMin), yMin = Math.Max(a.YMin, b.YMin);
            double xMax = Math.Max(xMin, Math.Min(a.XMax, b.XMax)), yMax = Math.Max(yMin, Math.Min(a.YMax, b.YMax));
            return new Polygon
            {
                SpatialReference = geometry1.SpatialReference,
                Points = new List<MapPoint> { new MapPoint { X = xMin, Y = yMin }, new MapPoint { X = xMax, Y = yMin }, new MapPoint { X = xMax, Y = yMax }, new MapPoint { X = xMin, Y = yMax } }
            };
        }

        public MapPoint Centroid(Geometry geometry)
        {
            List<MapPoint> points = ((Multipart)geometry).Points;
            return new MapPoint { X = points.Average(p => p.X), Y = points.Average(p => p.Y), SpatialReference = geometry.SpatialReference };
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
            return new MapPoint { X = x, Y = y };
        }
    }

    public static class PolygonBuilder
    {
        public static Polygon CreatePolygon(IEnumerable<MapPoint> points, SpatialReference spatialReference)
        {
            return new Polygon { Points = points.ToList(), SpatialReference = spatialReference };
        }
    }
}
