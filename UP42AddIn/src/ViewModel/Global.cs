/*
 * Holds state shared across the add-in in one eagerly created instance: the auth endpoint and
 * credentials, the workspace id, a status message, the area-of-interest and asset geometries with
 * their areas, and the current quick image path, preview, data products and order asset. Each
 * property is a plain get/set over a private field, with no validation, locking or change
 * notification. Callers therefore decide the order in which values are written and read. Fields
 * start as empty strings, false, zero or null until a caller sets them.
 */
using System;
using System.Collections.Generic;
using BRANEVO.Model.UP42Catalog;
using BRANEVO.Model.UP42CollectionsV2;
using BRANEVO.Model.OrderV2;
using BRANEVO.Model.UP42Storage;
using BRANEVO.Endpoints;
using ArcGIS.Desktop.Mapping;
using static System.Collections.Specialized.BitVector32;
using ArcGIS.Core.Geometry;


namespace UP42AddIn.ViewModel
{
    public class Global
    {
        /// <summary>
        /// Null until a caller assigns it; nothing here creates or checks the endpoint.
        /// </summary>
        private BRANEVO.Endpoints.UP42AuthEndpoint authEndpoint;
        private string workspaceId = "";

        private string infoMessage = "";

        /// <summary>
        /// A stored flag only; it is not derived from the endpoint or the credentials.
        /// </summary>
        private bool authSuccess = false;

        private string username = "";
        private string password = "";
        /// <summary>
        /// Null, not an empty list, until assigned, so readers must check before iterating.
        /// </summary>
        private List<List<double>> polygonCoordinates;

        /// <summary>
        /// The static readonly initializer builds the single instance when the type is initialized,
        /// and the private constructor stops other code from creating another.
        /// </summary>
        private static readonly Global instance = new Global();

        /// <summary>
        /// Held only as IDisposable and never disposed here, so code replacing the value is
        /// responsible for releasing the old one.
        /// </summary>
        private IDisposable aoiPolygon; 

        private Polygon aoiGeom; 
        private double aoiArea;

        private Polygon assetGeom;
        private double assetArea;

        /// <summary>
        /// Stored as given; nothing here computes the intersection or the percentage from the
        /// geometries, so these values can disagree with AoiGeom and AssetGeom.
        /// </summary>
        private double intersectArea;

        private double pctOrderArea;

        private string currentQuickImagePath;

        /// <summary>
        /// Same ownership rule as AoiPolygon: this class never disposes the stored value.
        /// </summary>
        private IDisposable currentQuickPrev;

        private List<DataProduct> currentDataProducts;

        private OrderAsset currentOrderAsset;

        private Global()
        {
        }

        public static Global Instance => instance;

        public BRANEVO.Endpoints.UP42AuthEndpoint AuthEndpoint
        {
            get { return authEndpoint; }
            set
            {
                authEndpoint = value;
            }
        }
        public string WorkspaceId
        {
            get { return workspaceId; }
            set
            {
                workspaceId = value;
            }
        }

        public string InfoMessage
        {
            get { return infoMessage; }
            set
            {
                infoMessage = value;
            }

        }

        public bool AuthSuccess
        {
            get { return authSuccess; }
            set
            {
                authSuccess = value;
            }

        }

        public List<List<double>> PolygonCoordinates
        {
            get { return polygonCoordinates; }
            set
            {
                polygonCoordinates = value;
            }

        }

        public IDisposable AoiPolygon
        {
            get { return aoiPolygon; }
            set
            {
                aoiPolygon = value;
            }
        }

        public Polygon AoiGeom
        {
            get { return aoiGeom; }
            set
            {
                aoiGeom = value;
            }
        }
        public double AoiArea
        {
            get { return aoiArea; }
            set
            {
                aoiArea = value;
            }
        }
        public Polygon AssetGeom
        {
            get { return assetGeom; }
            set
            {
                assetGeom = value;
            }
        }
        public double AssetArea
        {
            get { return assetArea; }
            set
            {
                assetArea = value;
            }
        }
        public double IntersectArea
        {
            get { return intersectArea; }
            set
            {
                intersectArea = value;
            }
        }
        public double PctOrderArea
        {
            get { return pctOrderArea; }
            set
            {
                pctOrderArea = value;
            }
        }

        public string CurrentQuickImagePath
        {
            get { return currentQuickImagePath; }
            set { currentQuickImagePath = value; }
        }
        public System.IDisposable CurrentQuickPrev
        {
            get { return currentQuickPrev; }
            set { currentQuickPrev = value; }
        }
        public List<DataProduct> CurrentDataProducts
        {
            get { return currentDataProducts; }
            set { currentDataProducts = value; }
        }
        public OrderAsset CurrentOrderAsset
        {
            get { return currentOrderAsset; }
            set { currentOrderAsset = value; }
        }
        public string Username
        {
            get { return username; }
            set
            {
                username = value;
            }
        }
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
            }
        }
    }

}
