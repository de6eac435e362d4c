/*
 * Plain data classes shaped after the JSON bodies of a remote service: login, catalog search input
 * and results, order estimate and placement, storage asset listing and download links, and the
 * collections list. No type here has behaviour; each nested namespace keeps one area apart, which
 * is why Feature and Content each exist twice under different shapes. Lowercase and mixed-case
 * property names are kept exactly as written, since binding by name depends on them. Order
 * payloads reuse the catalog AOI type for their geometry, so one area shape serves both searching
 * and ordering
 */
using System;
using System.Collections.Generic;

namespace BRANEVO.Model
{
    namespace UP42Auth
    {
        /// <summary>
        /// Carries the token when it arrives nested under AuthResponse.data
        /// </summary>
        public class Token
        {
            public string accessToken { get; set; }
        }

        /// <summary>
        /// The token can come back in two shapes, nested as data.accessToken or flat as
        /// access_token with token_type; whichever shape is absent stays null
        /// </summary>
        public class AuthResponse
        {
            public Token data { get; set; }
            public string access_token { get; set; }
            public string token_type { get; set; }
        }
    }
    namespace UP42Catalog
    {
        /// <summary>
        /// One page of search results; links holds rel and href pairs pointing at related pages
        /// </summary>
        public class CatalogSearchResult
        {
            public List<Feature> features { get; set; }
            public List<Link> links { get; set; }
            public string type { get; set; }
        }
        public class Feature
        {
            public Geometry geometry { get; set; }

            public Properties properties { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// coordinates nests three lists as in a GeoJSON Polygon: rings, each a list of positions,
        /// each a list of numbers; a square is one ring of five positions, with the first repeated
        /// last to close it
        /// </summary>
        public class Geometry
        {
            public string type { get; set; }
            public List<List<List<double>>> coordinates { get; set; }
            /// <summary>
            /// Typed with the lowercase geometry class, which has only coordinates and type, not
            /// the centerPoint and bounding polygon of Geometry
            /// </summary>
            public geometry geographicBoundingPolygon { get; set; }
            public CenterPoint centerPoint { get; set; }

        }
        public class geometry
        {
            public List<List<List<double>>> coordinates { get; set; }
            public string type { get; set; }
        }
        /// <summary>
        /// Both values are plain doubles, so an absent field reads as 0 rather than null
        /// </summary>
        public class CenterPoint
        {
            public double lon { get; set; }
            public double lat { get; set; }


        }
        public class Properties
        {
            public string id { get; set; }
            /// <summary>
            /// Nullable, so a result without a date keeps null instead of DateTime.MinValue
            /// </summary>
            public DateTime? acquisitionDate { get; set; }
            public string constellation { get; set; }
            public string collection { get; set; }
            public string providerName { get; set; }
            public List<string> blockNames { get; set; }
            /// <summary>
            /// Typed as object so any JSON value fits; callers must convert it before using it as a
            /// number
            /// </summary>
            public object cloudCoverage { get; set; }
            public List<string> Up42UsageType { get; set; }
            public ProviderProperties providerProperties { get; set; }
            public string sceneId { get; set; }
            /// <summary>
            /// A plain double, so an absent resolution reads as 0
            /// </summary>
            public double resolution { get; set; }
            public string deliveryTime { get; set; }
            public string producer { get; set; }
        }
        public class ProviderProperties
        {
            public long timeStamp { get; set; }
            public string uid { get; set; }
            public Acquisition acquisition { get; set; }
            public Orbit orbit { get; set; }
            public State state { get; set; }
            /// <summary>
            /// Reuses the catalog Geometry class for its shape
            /// </summary>
            public SpatialCoverage spatialCoverage { get; set; }
            public Identification identification { get; set; }


        }

        public class Acquisition
        {
            /// <summary>
            /// Viewing dates are held as long integers, not DateTime, so any conversion falls to
            /// the caller
            /// </summary>
            public long endViewingDate { get; set; }
            public string mission { get; set; }
            public string missionId { get; set; }
            public string missionCode { get; set; }
            public long beginViewingDate { get; set; }
            public string missionName { get; set; }
            public string polarization { get; set; }
            public string type { get; set; }
            public string sensorMode { get; set; }
            public string sensorId { get; set; }
        }

        public class Orbit
        {
            public int relativeNumber { get; set; }
            public int lastRelativeNumber { get; set; }
            public int lastNumber { get; set; }
            public string direction { get; set; }
        }
        public class State { 
            public Resources resources { get; set; }
            public Services services { get; set; }
            public long insertionDate { get; set; }
        }

        public class Resources
        {
            public bool thumbnail { get; set; }
            public bool quicklook { get; set; }
        }
        public class Services
        {
            public bool wmts { get; set; }
            /// <summary>
            /// download is a string, unlike the bool flags wmts, wcs and wms beside it
            /// </summary>
            public string download { get; set; }
            public bool wcs { get; set; }
            public bool wms { get; set; }
        }
        public class SpatialCoverage {
            public Geometry geometry { get; set; }
        }
        public class Identification { 
            public string profile { get; set; }
            public Dataset dataset { get; set; }
        }
        public class Dataset { }
        public class Link { 
            public string rel { get; set; }
            public string href { get; set; }
        }


        /// <summary>
        /// Body of a catalog search; limit is an int that stays 0 when left unset, and intersects
        /// takes the same nested polygon lists as Geometry
        /// </summary>
        public class CatalogSearchInput
        {
            public string datetime { get; set; }
            public AOI intersects { get; set; }
            public List<string> collections { get; set; }
            public int limit { get; set; }
            public List<Sortby> sortby { get; set; }
            public searchQuery query { get; set; }

        }
        /// <summary>
        /// The area of interest; type names the geometry kind, such as "Polygon", and coordinates
        /// nest rings of positions of numbers
        /// </summary>
        public class AOI
        {
            public string type { get; set; }
            public List<List<List<double>>> coordinates { get; set; }
        }

        public class Sortby
        {

            public string field { get; set; }
            public string direction { get; set; }
        }


        /// <summary>
        /// Each filter is a reference, so a filter left unset stays null while set ones carry their
        /// bounds or value lists
        /// </summary>
        public class searchQuery
        {
            public intParam cloudCoverage { get; set; }
            public intParam resolution { get; set; }
            public stringParam usageType { get; set; }
            public stringParam deliveryTime { get; set; }
            public stringParam producer { get; set; }
            public stringParam processingLevel { get; set; }
        }

        /// <summary>
        /// Both bounds are non-nullable ints, so setting only one still leaves the other at 0
        /// </summary>
        public class intParam
        {
            public int lte { get; set; }
            public int gt { get; set; }
        }
        public class stringParam
        {
            public List<string> inVal { get; set; }
        }



    }
    namespace OrderV2
    {
        /// <summary>
        /// Separate from UP42Catalog.Feature: geometry is an AOI and properties is an object of any
        /// shape
        /// </summary>
        public class Feature
        {
            public string type { get; set; }
            public UP42Catalog.AOI geometry { get; set; }
            public object properties { get; set; }
        }
        public class FeatureCollection
        {
            public string type { get; set; }
            public List<Feature> features { get; set; }
        }
        public class OrderPayloadV2
        {
            public string dataProduct { get; set; }
            public string displayName { get; set; }
            public List<string> tags { get; set; }
            public object @params { get; set; }
            public FeatureCollection featureCollection { get; set; }
        }

        /// <summary>
        /// summary totals the credits and size of the whole estimate, while results and errors
        /// report per index
        /// </summary>
        public class OrderEstimateV2Output
        {
            public Summary summary { get; set; }
            public List<Result> results { get; set; }
            public List<Error> errors { get; set; }
        }

        public class Summary
        {
            public int totalCredits { get; set; }
            public double totalSize { get; set; }
            public string unit { get; set; }
        }

        public class Result
        {
            public int index { get; set; }
            public int credits { get; set; }
            public string unit { get; set; }
            public double size { get; set; }
        }
        /// <summary>
        /// Shared by the estimate and placement outputs, so both report failures in the same shape
        /// </summary>
        public class Error
        {
            public int index { get; set; }
            public string message { get; set; }
            public string details { get; set; }
        }

        public class ResultsPlace
        {
            public int index { get; set; }
            public string id { get; set; }

        }
        /// <summary>
        /// Placement answer; each ResultsPlace pairs an index with the id it was given
        /// </summary>
        public class OrderPlaceV2Ouput
        {
            public List<ResultsPlace> results { get; set; }
            public List<Error> errors { get; set; }

        }
    }
    namespace UP42Storage
    {
        /// <summary>
        /// One page of stored assets; pageable.pageNumber and totalPages describe where this page
        /// sits among all of them
        /// </summary>
        public class GetAssetStorageResponse
        {
            public List<Content> content { get; set; }
            public Pageable pageable { get; set; }
            public long totalPages { get; set; }
        }
        public class Pageable
        {
            public int pageNumber { get; set; }
        }
        public class Content
        {
            public string id { get; set; }
            public string name { get; set; }
            /// <summary>
            /// Non-nullable, so an asset without the field reads as DateTime's default value
            /// </summary>
            public DateTime createdAt { get; set; }
            public string workspaceId { get; set; }
            public Order order { get; set; }
            public string source { get; set; }
            /// <summary>
            /// A long, so sizes above int's 2,147,483,647 still fit
            /// </summary>
            public long size { get; set; }
            public string contentType { get; set; }
            public string collectionName { get; set; }
            public string producerName { get; set; }
        }
        public class Order
        {
            public string id { get; set; }
        }
        /// <summary>
        /// Holds a single url for an asset's download
        /// </summary>
        public class DownloadStorageAssetResponse
        {
            public string url { get; set; }
        }
    }
    namespace UP42CollectionsV2
    {
        /// <summary>
        /// Only the content list of the paginated answer is kept
        /// </summary>
        public class CollectionsPaginatedListV2
        {
            public List<Content> content { get; set; }
        }
        /// <summary>
        /// Separate from UP42Storage.Content: a collection with its providers and the data products
        /// it offers
        /// </summary>
        public class Content
        {
            public string name { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public List<Provider> providers { get; set; }
            public List<DataProduct> dataProducts { get; set; }
        }
        public class Provider
        {
            public string name { get; set; }
            public List<string> roles { get; set; }
        }
        /// <summary>
        /// id and title of one data product offered within a collection
        /// </summary>
        public class DataProduct
        {
            public string id { get; set; }
            public string title { get; set; }
        }
    }

}
