// Stand-in for the GIS host's cartographic model (the host program is not rebuilt here): only the
// types and members that the add-in calls.
using ArcGIS.Core.Geometry;

namespace ArcGIS.Core.CIM
{
    public class CIMColor
    {
        public double[] Values { get; set; }
    }

    public class CIMStroke
    {
        public CIMColor Color { get; set; }
        public double Width { get; set; }
    }

    public class CIMSymbol
    {
        public CIMSymbolReference MakeSymbolReference()
        {
            return new CIMSymbolReference { Symbol = this };
        }
    }

    public class CIMPolygonSymbol : CIMSymbol
    {
        public CIMColor Color { get; set; }
        public CIMStroke Outline { get; set; }
    }

    public class CIMSymbolReference
    {
        public CIMSymbol Symbol { get; set; }
    }

    public class CIMGraphic
    {
    }

    public class CIMPolygonGraphic : CIMGraphic
    {
        public Polygon Polygon { get; set; }
        public CIMSymbolReference Symbol { get; set; }
    }

    public class CIMPictureGraphic : CIMGraphic
    {
        public string SourceURL { get; set; }
        public Envelope Box { get; set; }
    }
}
