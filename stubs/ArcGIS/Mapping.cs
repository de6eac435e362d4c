// Stand-in for the GIS host's mapping API (the host program is not rebuilt here): only the types
// and members that the add-in calls, with the least body that lets its code compile.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Layouts;

namespace ArcGIS.Desktop.Mapping
{
    public interface ILayerContainerEdit
    {
    }

    public class Layer
    {
    }

    public class GroupLayer : Layer, ILayerContainerEdit
    {
        public IReadOnlyList<Layer> FindLayers(string name, bool recursive)
        {
            return new List<Layer>();
        }

        public void RemoveLayers(IEnumerable<Layer> layers)
        {
        }
    }

    public class GraphicsLayer : Layer
    {
        public GraphicElement AddElement(CIMGraphic graphic)
        {
            return new GraphicElement();
        }
    }

    public class Map : ILayerContainerEdit
    {
        public void SetSpatialReference(SpatialReference spatialReference)
        {
        }

        /// <summary>
        /// Always empty here, while the host searches the map's layers by name.
        /// </summary>
        public IReadOnlyList<Layer> FindLayers(string name, bool recursive)
        {
            return new List<Layer>();
        }

        public void RemoveLayer(Layer layer)
        {
        }
    }

    public class MapView
    {
        /// <summary>
        /// Always an instance here, while the host gives null when no map view is active.
        /// </summary>
        public static MapView Active { get; } = new MapView();
        public Map Map { get; } = new Map();

        public bool ZoomTo(Geometry geometry)
        {
            return true;
        }

        /// <summary>
        /// Returns null here, while the host returns an IDisposable that removes the overlay when
        /// disposed.
        /// </summary>
        public IDisposable AddOverlay(Geometry geometry, CIMSymbolReference symbol)
        {
            return null;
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
            return new T();
        }

        public Layer CreateLayer(Uri dataUri, ILayerContainerEdit container)
        {
            return new Layer();
        }

        public GroupLayer CreateGroupLayer(ILayerContainerEdit container, int index, string name)
        {
            return new GroupLayer();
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
        public CIMColor BlueRGB { get; } = new CIMColor();
        public CIMColor BlackRGB { get; } = new CIMColor();

        public CIMColor CreateRGBColor(double red, double green, double blue, double alpha = 100)
        {
            return new CIMColor();
        }
    }

    public class SymbolFactory
    {
        public static SymbolFactory Instance { get; } = new SymbolFactory();

        public CIMStroke ConstructStroke(CIMColor color, double width, SimpleLineStyle lineStyle = SimpleLineStyle.Solid)
        {
            return new CIMStroke();
        }

        public CIMPolygonSymbol ConstructPolygonSymbol(CIMColor color, SimpleFillStyle fillStyle, CIMStroke outline)
        {
            return new CIMPolygonSymbol();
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
        public void SetLockedAspectRatio(bool locked)
        {
        }
    }
}
