// Stand-in for the GIS host's mapping API (the host program is not rebuilt here): only the types
// and members that the add-in calls, with the least body that lets its code go on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Layouts;

namespace ArcGIS.Desktop.Mapping
{
    public interface ILayerContainerEdit
    {
        List<Layer> Layers { get; }
    }

    public class Layer
    {
        public string Name { get; set; }
    }

    public class GroupLayer : Layer, ILayerContainerEdit
    {
        public List<Layer> Layers { get; } = new List<Layer>();

        public IReadOnlyList<Layer> FindLayers(string name, bool recursive)
        {
            return Layers.FindAll(l => l.Name == name);
        }

        public void RemoveLayers(IEnumerable<Layer> layers)
        {
            Layers.RemoveAll(layers.Contains);
        }
    }

    public class GraphicsLayer : Layer
    {
        public GraphicElement AddElement(CIMGraphic graphic)
        {
            return new GraphicElement { Graphic = graphic };
        }
    }

    public class Map : ILayerContainerEdit
    {
        public List<Layer> Layers { get; } = new List<Layer>();
        public SpatialReference SpatialReference { get; private set; }

        public void SetSpatialReference(SpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        public IReadOnlyList<Layer> FindLayers(string name, bool recursive)
        {
            return Layers.FindAll(l => l.Name == name);
        }

        public void RemoveLayer(Layer layer)
        {
            Layers.Remove(layer);
        }
    }

    public class MapView
    {
        public static MapView Active { get; } = new MapView();
        public Map Map { get; } = new Map();

        public bool ZoomTo(Geometry geometry)
        {
            return true;
        }

        public IDisposable AddOverlay(Geometry geometry, CIMSymbolReference symbol)
        {
            return new Overlay();
        }

        private class Overlay : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    public class LayerCreationParams
    {
        public string Name { get; set; }
    }

    public class GraphicsLayerCreationParams : LayerCreationParams
    {
    }

    public class LayerFactory
    {
        public static LayerFactory Instance { get; } = new LayerFactory();

        public T CreateLayer<T>(LayerCreationParams layerParams, ILayerContainerEdit container) where T : Layer, new()
        {
            T layer = new T { Name = layerParams.Name };
            container.Layers.Add(layer);
            return layer;
        }

        public Layer CreateLayer(Uri dataUri, ILayerContainerEdit container)
        {
            Layer layer = new Layer { Name = System.IO.Path.GetFileName(dataUri.LocalPath) };
            container.Layers.Add(layer);
            return layer;
        }

        public GroupLayer CreateGroupLayer(ILayerContainerEdit container, int index, string name)
        {
            GroupLayer layer = new GroupLayer { Name = name };
            container.Layers.Insert(index, layer);
            return layer;
        }
    }

    public enum SimpleFillStyle
    {
        Solid
    }

    public enum SimpleLineStyle
    {
        Solid
    }

    public class ColorFactory
    {
        public static ColorFactory Instance { get; } = new ColorFactory();
        public CIMColor BlueRGB { get; } = new CIMColor { Values = new double[] { 0, 0, 255, 100 } };
        public CIMColor BlackRGB { get; } = new CIMColor { Values = new double[] { 0, 0, 0, 100 } };

        public CIMColor CreateRGBColor(double red, double green, double blue, double alpha = 100)
        {
            return new CIMColor { Values = new double[] { red, green, blue, alpha } };
        }
    }

    public class SymbolFactory
    {
        public static SymbolFactory Instance { get; } = new SymbolFactory();

        public CIMStroke ConstructStroke(CIMColor color, double width, SimpleLineStyle lineStyle = SimpleLineStyle.Solid)
        {
            return new CIMStroke { Color = color, Width = width };
        }

        public CIMPolygonSymbol ConstructPolygonSymbol(CIMColor color, SimpleFillStyle fillStyle, CIMStroke outline)
        {
            return new CIMPolygonSymbol { Color = color, Outline = outline };
        }
    }

    public enum SketchGeometryType
    {
        Polygon
    }

    public enum SketchOutputMode
    {
        Map
    }

    public abstract class MapTool
    {
        protected bool IsSketchTool { get; set; }
        protected SketchGeometryType SketchType { get; set; }
        protected SketchOutputMode SketchOutputMode { get; set; }

        protected virtual Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            return Task.FromResult(false);
        }
    }
}

namespace ArcGIS.Desktop.Layouts
{
    public class GraphicElement
    {
        public CIMGraphic Graphic { get; set; }
        public bool LockedAspectRatio { get; private set; }

        public void SetLockedAspectRatio(bool locked)
        {
            LockedAspectRatio = locked;
        }
    }
}
