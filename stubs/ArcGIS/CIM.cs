// Stand-in for the GIS host's cartographic model (the host program is not rebuilt here): only the
// types and members that the add-in calls.
using ArcGIS.Core.Geometry;

namespace ArcGIS.Core.CIM
{
    public class CIMColor
    {
    }

    public class CIMStroke
    {
    }

    public class CIMSymbol
    {
        public CIMSymbolReference MakeSymbolReference()
        {
            return new CIMSymbolReference();
        }
    }

    public class CIMPolygonSymbol : CIMSymbol
    {
    }

    public class CIMSymbolReference
    {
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
