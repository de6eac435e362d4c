/*
 * Lets a user draw an area of interest on the active map, search an imagery catalog for one chosen
 * collection within a date range and cloud-cover limit, page through the results, draw a result's
 * footprint or quick-look image on the map, and start an order for it. The constructor wires the
 * commands and subscribes SetAoiDef and PopulateHostList to ApplicationFlowManager events.
 * PopulateHostList fills the title-keyed collection dictionaries that a new search looks up
 * through SelectedCollection. SearchCatalogAssets(true) queries the service and caches its
 * features in SearchAssetsComplete, then copies one page of Step items, starting at
 * MainListCursor, into the bound SearchAssets; SetMainCursor moves that page through
 * SearchCatalogAssets(false). Messages, credentials, geometries, areas and the pending order pass
 * through GlobalInstance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Threading.Tasks;

using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Layouts;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Internal.Geometry;

using UP42AddIn.ViewModel.Commands;
using UP42AddIn.ViewModel.Helpers;

using BRANEVO.Endpoints;
using BRANEVO.Model.UP42Auth;
using BRANEVO.Model.UP42Catalog;
using BRANEVO.Model.UP42CollectionsV2;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.IO;

namespace UP42AddIn.ViewModel
{
    public class CatalogDockpaneVM : BaseDockpaneVM
    {
        private string _heading = "Catalog";
        public string Heading
        {
            get
            {
                return _heading;
            }
            set
            {
                _heading = value;
            }
        }

        /// <summary>
        /// Wraps a catalog Feature with a check-box flag that raises PropertyChanged on every set,
        /// even when the value is unchanged. PrevisualizeQuickImage reads Selected to choose
        /// between adding and removing a quick-look layer, and GetPreviewImage and a failed image
        /// draw set it back to false.
        /// </summary>
        public class CatalogFeature : Feature, INotifyPropertyChanged
        {
            private bool selected;
            public bool Selected
            {
                get
                {
                    return selected;
                }
                set
                {
                    selected = value;
                    OnPropertyChanged("Selected");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// With no argument, CallerMemberName supplies the calling member's name; Selected
            /// passes its name explicitly instead.
            /// </summary>
            public void OnPropertyChanged([CallerMemberName] string property_name = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
            }
        }

        // Catalog properties
        private AOI areaOfInterest;
        /// <summary>
        /// SetAoiDef assigns the backing field rather than this setter, so an AOI drawn on the map
        /// raises no change notification; SearchCatalogAssets refuses to run while it is null and
        /// sends it as the intersects filter.
        /// </summary>
        public AOI AreaOfInterest
        {
            get
            {
                return areaOfInterest;
            }
            set
            {
                areaOfInterest = value;
                OnPropertyChanged();
            }
        }
        private DateTime? startDate;
        /// <summary>
        /// Both dates are nullable; the constructor sets EndDate to today and StartDate one year
        /// earlier, and FormatDateFilter reads their values, so a new search needs both set.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return startDate;
            }
            set
            {
                startDate = value;
                OnPropertyChanged();
            }
        }
        private DateTime? endDate;
        public DateTime? EndDate
        {
            get
            {
                return endDate;
            }
            set
            {
                endDate = value;
                OnPropertyChanged();
            }
        }
        
        private CatalogSearchResult catalogSearch;
        public CatalogSearchResult CatalogSearch
        {
            get
            {
                return catalogSearch;
            }
            set
            {
                catalogSearch = value;
                OnPropertyChanged();
            }
        }
        public List<List<List<double>>> aoi = new List<List<List<double>>>();
        /// <summary>
        /// Every feature of the last new search, in response order; paging reads windows from here
        /// without calling the service again.
        /// </summary>
        public List<CatalogFeature> SearchAssetsComplete = new List<CatalogFeature>();
        /// <summary>
        /// The bound page shown in the list; it is registered with CatalogAssetLock for
        /// cross-thread access, and every Add during paging takes that lock.
        /// </summary>
        public BindingList<CatalogFeature> searchAssets = new BindingList<CatalogFeature>();
        /// <summary>
        /// Shared by BindingOperations.EnableCollectionSynchronization and the paging loop so WPF
        /// and this code do not touch SearchAssets at the same time.
        /// </summary>
        readonly object CatalogAssetLock = new object();

        public BindingList<CatalogFeature> SearchAssets
        {
            get
            {
                return searchAssets;
            }
            set
            {
                searchAssets = value;
                OnPropertyChanged();
            }
        }
        private CatalogFeature selectedCatalogResult;
        /// <summary>
        /// A non-null value starts PrevisualizeGeometry without awaiting it, so the setter returns
        /// and raises its notification while the footprint is still being drawn; null clears the
        /// selection and leaves the map as it is.
        /// </summary>
        public CatalogFeature SelectedCatalogResult
        {
            get
            {
                return selectedCatalogResult;
            }
            set
            {
                selectedCatalogResult = value;
                if (selectedCatalogResult != null)
                {
                    PrevisualizeGeometry();
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Titles offered as collection choices; each listed title is a key in HostsDir,
        /// CollectionNamesDir and DataProductsDir.
        /// </summary>
        private List<string> collectionTitles = new List<string>();
        public List<string> CollectionTitles
        {
            get
            {
                return collectionTitles;
            }
            set
            {
                collectionTitles = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Maps a collection title to the name of its host provider, found by FilterHost, which a
        /// search passes to SearchCatalog as the host for that collection.
        /// </summary>
        public Dictionary<string, string> HostsDir = new Dictionary<string, string>();
        /// <summary>
        /// Maps a collection title to the collection name sent in the search request's collections
        /// filter.
        /// </summary>
        public Dictionary<string, string> CollectionNamesDir = new Dictionary<string, string>();

        /// <summary>
        /// Maps a collection title to its data products; a new search copies the selected entry to
        /// GlobalInstance.CurrentDataProducts.
        /// </summary>
        public Dictionary<string, List<DataProduct>> DataProductsDir = new Dictionary<string, List<DataProduct>>();
        private string selectedCollection;
        /// <summary>
        /// Holds a title from CollectionTitles; a new search looks it up in all three dictionaries,
        /// so it must be a key there, and null stops the search with a message.
        /// </summary>
        public string SelectedCollection
        {
            get
            {
                return selectedCollection;
            }
            set
            {
                selectedCollection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Status text for the user: DrawAOI sets a drawing prompt, a search without results sets a
        /// hint, and a search with results clears it.
        /// </summary>
        private string catalogStage;
        public string CatalogStage
        {
            get
            {
                return catalogStage;
            }
            set
            {
                catalogStage = value;
                OnPropertyChanged();
            }
        }
        private int cloudCoverage = 20;

        /// <summary>
        /// The setter clamps to 0..100 before notifying, so 130 becomes 100 and -5 becomes 0; the
        /// value starts at 20 and is sent as the lte bound on cloud coverage.
        /// </summary>
        public int CloudCoverage
        {
            get { return cloudCoverage; }
            set
            {
                cloudCoverage = value;
                if (cloudCoverage < 0)
                {
                    cloudCoverage = 0;
                }
                if (cloudCoverage > 100)
                {
                    cloudCoverage = 100;
                }
                OnPropertyChanged();
            }
        }
        private bool checkboxEnabled;

        public bool CheckboxEnabled
        {
            get { return checkboxEnabled; }
            set
            {
                checkboxEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each command receives this view model; the constructor creates all eight.
        /// </summary>
        public SearchCatalogCommand DiscoverAssets { get; set; }
        public PreviousCatalogCommand PreviousCatalogAssets { get; set; }
        public NextCatalogCommand NextCatalogAssets { get; set; }
        public ShowInfoCatalogCommand InfoCatalog { get; set; }
        public PreviewCatalogCommand PreviewAsset { get; set; }
        public PreviewCatalogGeomCommand PreviewGeom { get; set; }
        public ShowOrderCatalogCommand PlaceOrder { get; set; }
        public DefineAoiCommand DefineAOI { get; set; }

        public CatalogDockpaneVM() : base()
        {
            DiscoverAssets = new SearchCatalogCommand(this);
            DefineAOI = new DefineAoiCommand(this);
            EndDate = System.DateTime.Today;
            StartDate = EndDate.Value.AddYears(-1);
            DockpaneEnabled = true;

            // SetAoiDef stores a polygon when PolygonSetSuccess fires, and PopulateHostList
            // reloads the collections when CredentialsChangeSuccess fires.
            ApplicationFlowManager.PolygonSetSuccess += SetAoiDef;
            ApplicationFlowManager.CredentialsChangeSuccess += PopulateHostList;
            PreviousCatalogAssets = new PreviousCatalogCommand(this);
            NextCatalogAssets = new NextCatalogCommand(this);
            InfoCatalog = new ShowInfoCatalogCommand(this);
            PreviewAsset = new PreviewCatalogCommand(this);
            PreviewGeom = new PreviewCatalogGeomCommand(this);
            PlaceOrder = new ShowOrderCatalogCommand(this);

            if (GlobalInstance.AuthSuccess)
            {
                // The async lambda held as an Action runs fire-and-forget, so the constructor
                // returns before the collection list is filled; the list reaches the view later
                // through the CollectionTitles setter.
                Action act = async () =>
                {
                    await PopulateHostList(true);
                };
                act();
            }
            //Fix thread problems
            BindingOperations.EnableCollectionSynchronization(SearchAssets, CatalogAssetLock);
        }
        /// <summary>
        /// Builds a start/end interval string from the two dates, extending the end to the last
        /// second of its day. Example: start and end at midnight on 2023-03-10 and 2024-03-10 give
        /// "2023-03-10T00:00:00Z/2024-03-10T23:59:59Z". The Z is written as a literal letter and
        /// the values are not converted to UTC. Both dates must be non-null or .Value throws.
        /// </summary>
        private string FormatDateFilter()
        {
            string d1 = StartDate.Value.ToString("yyyy-MM-ddTHH:mm:ssZ");
            DateTime endDateInclusive = EndDate.Value.AddDays(1).AddSeconds(-1);
            string d2 = endDateInclusive.ToString("yyyy-MM-ddTHH:mm:ssZ");
            return d1 + "/" + d2;
        }
        /// <summary>
        /// Starts a new AOI: after the credential check it clears the shown page, hides the
        /// preview, posts the drawing prompt and activates the map input tool. The finished polygon
        /// is stored by SetAoiDef, which the constructor subscribes to PolygonSetSuccess.
        /// </summary>
        public async Task DrawAOI()
        {
            if (!VerifyCredentials())
            {
                return;
            }
            // Leaving current map and information if the user decides a new one
            SearchAssets.Clear();
            DockpaneVisibilityPrev = false;
            DownloadingIcon = true;

            // Display a message regarding the next step
            CatalogStage = $"Draw AOI on the map and double click on the last point to complete";

            await FrameworkApplication.SetCurrentToolAsync("UP42AddIn_ViewModel_MapInputTool");
        }
        /// <summary>
        /// Waits for UserInputHandler to deliver a drawn AOI and stores it as a Polygon AOI for the
        /// next search; a null result keeps any earlier AOI. It also clears the DownloadingIcon
        /// flag that DrawAOI set.
        /// </summary>
        public async Task SetAoiDef()
        {
            UserInputHandler InputHandler = new UserInputHandler();
            //Activate map input tool within the helper and populate the instance 
            await InputHandler.DrawAOI();
            
            DownloadingIcon = false;
            if(InputHandler.AoiDef != null)
            {
                this.areaOfInterest = new AOI { coordinates = InputHandler.AoiDef, type = "Polygon" };
            }
        }

        /// <summary>
        /// Moves the page start by Step in the given direction and reloads that page from the
        /// cache. Example with Step 10 and 25 results: cursor 10 plus Next gives 20, accepted; 20
        /// plus Next gives 30, which is not below 25, so nothing changes; Back from 0 gives -10,
        /// also refused. Any other direction string keeps the cursor and reloads the same page.
        /// </summary>
        public async Task SetMainCursor(int listLength, string direction)
        {
            int newCursor = MainListCursor;

            if (direction == "Next") { newCursor += Step; }
            if (direction == "Back") { newCursor -= Step; }

            if (newCursor < 0 || newCursor >= listLength)
            {
                return;
            }
            else { MainListCursor = newCursor; }

            // Paging turns the pane off here; SearchCatalogAssets turns it on again once the page
            // is shown.
            DockpaneEnabled = false; 
            await this.SearchCatalogAssets(false);
        }

        /// <summary>
        /// With isReloadingBackend true, runs a new query for the selected collection and caches
        /// its features; with false, only redraws the page at MainListCursor from the cached
        /// SearchAssetsComplete. Checks run in order: credentials, date order, dates present for a
        /// new search, AOI present.
        /// </summary>
        public async Task SearchCatalogAssets(bool isReloadingBackend)
        {           
            // Invoke instance check if creds valid
            if (!VerifyCredentials())
            {
                return;
            }
            // A lifted comparison with a null date yields false, so an empty date passes this
            // check; a new search refuses it below. Paging comes here with the pane turned off,
            // so a refusal turns it on again.
            if(EndDate < StartDate)
            {
                GlobalInstance.InfoMessage = "End date should be greater than start date.";
                InfoWindow();
                DockpaneEnabled = true;
                return;
            }
            // A new search needs both dates for its date filter; paging does not use them.
            if (isReloadingBackend && (StartDate == null || EndDate == null))
            {
                GlobalInstance.InfoMessage = "Please select a start and an end date.";
                InfoWindow();
                return;
            }
            // Both modes need an AOI, although only a new search sends it.
            if(areaOfInterest == null)
            {
                GlobalInstance.InfoMessage = "Plase first define your AOI.";
                InfoWindow();
                return;
            }

            DockpaneEnabled = false; // prevent concurrency issues

            if (isReloadingBackend) // Only refresh data when move f/backward /reload
            {
                // Renew token
                await this.RenewToken();

                // Erase all elements from the previous instance
                CatalogSearch = new CatalogSearchResult();
                SearchAssets.Clear();

                BRANEVO.Endpoints.UP42CatalogEndpoint up42Instance = new BRANEVO.Endpoints.UP42CatalogEndpoint(GlobalInstance.AuthEndpoint);

                // Date filter (start/end date)
                string dateFilter = this.FormatDateFilter();

                // Restart cursor to 0
                MainListCursor = 0;
                
                string selectedHost;
                string shortCollectionName;
                // The selection is checked only after the previous results were cleared, so
                // refusing here leaves an empty list; a title missing from any of the three
                // dictionaries makes the indexer throw KeyNotFoundException.
                if (SelectedCollection != null)
                {
                    selectedHost = HostsDir[SelectedCollection];
                    shortCollectionName = CollectionNamesDir[SelectedCollection];
                    GlobalInstance.CurrentDataProducts = DataProductsDir[SelectedCollection]; //Populate with current dataProd
                }
                else
                {
                    GlobalInstance.InfoMessage = "Plase select a collection.";
                    InfoWindow();
                    DockpaneEnabled = true;
                    return;
                }

                // The request combines the date interval, the AOI as the intersects geometry, the
                // single selected collection name and CloudCoverage as an upper bound on cloud
                // cover.
                CatalogSearchInput searchParams = new()
                {
                    datetime = dateFilter,
                    limit = 100, // max 100
                    intersects = areaOfInterest,
                    collections = new List<string> { shortCollectionName },
                    query = new searchQuery
                    {
                        cloudCoverage = new intParam
                        {
                            lte = CloudCoverage
                        }
                    },
                };

                // The call runs through QueuedTask.Run; a thrown error is shown, and CatalogSearch
                // then keeps the object created above, so the check below decides from its
                // features list.
                await QueuedTask.Run(async () =>
                {
                    try
                    {
                        CatalogSearch = await up42Instance.SearchCatalog(searchParams, selectedHost); //The host changes from the chosen collection
                    }
                    catch (Exception exc)
                    {
                        GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
                        InfoWindow();
                    }
                }, TaskCreationOptions.None);

                // A missing or empty features list ends the search with the hint and message,
                // re-enables the pane and hides the preview.
                if (CatalogSearch.features is null || CatalogSearch.features.Count == 0)
                {
                    CatalogStage = "No results for your search, please extend your AOI or change filter criteria";
                    DownloadingIcon = true;
                    GlobalInstance.InfoMessage = "No results from your search params, please extend your AOI or change filter criteria";
                    InfoWindow();
                    SearchAssets.Clear();
                    DockpaneEnabled = true;
                    DockpaneVisibilityPrev = false;
                    return;
                }
                SearchAssetsComplete.Clear();
                // Each feature becomes an unchecked CatalogFeature that takes the response's
                // geometry, properties and type.
                foreach (Feature f in CatalogSearch.features)
                {
                    CatalogFeature Cat = new CatalogFeature()
                    {
                        Selected = false,
                        geometry = f.geometry,
                        properties = f.properties,
                        type = f.type
                    };
                    SearchAssetsComplete.Add(Cat);
                }
                if (SearchAssetsComplete.Count == 0)
                {
                    CatalogStage = "No results for your search, please extend your AOI or change filter criteria";
                    DownloadingIcon = true;
                    GlobalInstance.InfoMessage = "No results from your search params, please extend your AOI or change filter criteria";
                    InfoWindow();
                    SearchAssets.Clear();
                    DockpaneEnabled = true;
                    DockpaneVisibilityPrev = false;
                    return;
                }
                DownloadingIcon = false;
                CatalogStage = "";
            }

            // Picks the page window, shortening the last page. Example with Step 10, cursor 20 and
            // 25 cached results: 20 + 10 exceeds 25, so downstep is 5, GetRange(20, 5) shows items
            // 20 to 24, and the indicator reads "20 - 25 of 25".
            int cursor = MainListCursor;
            int downstep = Step;
            if (MainListCursor + Step > SearchAssetsComplete.Count)
            {
                downstep = SearchAssetsComplete.Count - MainListCursor;
            }
            // Transfer backend info to frontVM class
            SearchAssets.Clear();
            // Each Add takes the same lock registered for SearchAssets, so the bound view can read
            // the collection from its own thread.
            foreach (CatalogFeature F in SearchAssetsComplete.GetRange(cursor, downstep))
            {
                lock (CatalogAssetLock)
                {
                    SearchAssets.Add(F);
                }
            }
            // Maintain the front information
            CurrentListIndicator = $"{cursor} - {cursor + downstep} of {SearchAssetsComplete.Count}";
            DockpaneVisibilityPrev = true;
            DockpaneEnabled = true; // allow UI
        }

        /// <summary>
        /// Reloads the collection choices when isReloadingBackend is true and does nothing
        /// otherwise. It renews the token, empties the three dictionaries and the title list,
        /// fetches one list of collections with size 85, skips TASKING entries and keys each
        /// remaining one by title. Clearing comes before the fetch, so on an error the message is
        /// shown and the lists keep only what was added before it.
        /// </summary>
        public async Task PopulateHostList(bool isReloadingBackend)
        {
            if (isReloadingBackend) // Only refresh data when move f/backward /reload
            {
                // Renew token
                await this.RenewToken();

                BRANEVO.Endpoints.UP42CatalogEndpoint up42Instance = new BRANEVO.Endpoints.UP42CatalogEndpoint(GlobalInstance.AuthEndpoint);
                HostsDir.Clear();
                CollectionTitles.Clear();
                CollectionNamesDir.Clear();
                DataProductsDir.Clear();

                try
                {
                    await QueuedTask.Run(async () =>
                    {
                        CollectionsPaginatedListV2 result = await up42Instance.GetCollectionsV2(85); //Max size
                        foreach (Content h in result.content)
                        {
                            if (h.type != "TASKING") //Filter due to discrepancies
                            {
                                // Titles are the keys of all three dictionaries, so a duplicate
                                // title makes Add throw. The catch below reports it, and the lists
                                // stay filled only up to that entry. The title is listed last, so
                                // every listed title has its entries.
                                HostsDir.Add(h.title, FilterHost(h.providers));
                                CollectionNamesDir.Add(h.title, h.name);
                                DataProductsDir.Add(h.title, h.dataProducts);
                                CollectionTitles.Add(h.title);
                            }
                        }
                    }, TaskCreationOptions.None);
                }
                catch (Exception exc)
                {
                    GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
                    InfoWindow();
                }
                // A new list tells the bound view that the titles changed.
                CollectionTitles = new List<string>(CollectionTitles);
            }
        }

        /// <summary>
        /// Returns the name of the first provider whose roles include "HOST", or an empty string
        /// when none does, which then becomes the host sent with a search. Example: providers A
        /// with role PRODUCER and B with roles HOST and PRODUCER give "B".
        /// </summary>
        private static string FilterHost(List<Provider> providers)
        {
            foreach(Provider p in providers)
            {
                if (p.roles.Contains("HOST"))
                {
                    return p.name;
                }
            }
            return string.Empty;
        }

        // Show the information from the selected assets subset
        public async Task ShowResultInfo()
        {
            // Fetches or reuses the cached preview, stores its path in
            // GlobalInstance.CurrentQuickImagePath and writes the result's details as lines; ID,
            // acquisition date and resolution always appear, the other fields only when non-null.
            // A failed preview still shows the details, with the fallback file name as the path.
            // Without a selection the first read throws, and the catch shows that error instead of
            // the details window.
            try
            {
                string previewName = SelectedCatalogResult.properties.id + ".jpg";
                List<string> previewImage = await GetPreviewImage(previewName);
                string PreviewImagePath = previewImage[0];
                GlobalInstance.CurrentQuickImagePath = PreviewImagePath;
                string logMessage = "\n";
                logMessage += $"Image ID: {SelectedCatalogResult.properties.id}\n";
                logMessage += $"Acquisition Date: {SelectedCatalogResult.properties.acquisitionDate}\n";
                if (SelectedCatalogResult.properties.cloudCoverage != null)
                    logMessage += $"Cloud Coverage: {SelectedCatalogResult.properties.cloudCoverage}\n";
                if (SelectedCatalogResult.properties.constellation != null)
                    logMessage += $"Constellation: {SelectedCatalogResult.properties.constellation}\n";
                if (SelectedCatalogResult.properties.providerName != null)
                    logMessage += $"Provider: {SelectedCatalogResult.properties.providerName}\n";
                if (SelectedCatalogResult.properties.collection != null)
                    logMessage += $"Collection: {SelectedCatalogResult.properties.collection}\n";
                if (SelectedCatalogResult.properties.sceneId != null)
                    logMessage += $"SceneId: {SelectedCatalogResult.properties.sceneId}\n";
                if (SelectedCatalogResult.properties.producer != null)
                    logMessage += $"Producer: {SelectedCatalogResult.properties.producer}\n";
                logMessage += $"Resolution: {SelectedCatalogResult.properties.resolution}\n";
                GlobalInstance.InfoMessage = logMessage;
                CatalogDetailsWindow();
            }
            catch (Exception exc)
            {
                GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
                InfoWindow();
            }
        }
 
        /// <summary>
        /// Builds an OrderAsset from the selected result and the current AOI on QueuedTask.Run and
        /// stores it as GlobalInstance.CurrentOrderAsset. Without a selection the thrown message is
        /// shown, and the order window opens only when a result is selected after the await.
        /// </summary>
        public async Task StartOrderAsset()
        {

            try
            {
                await QueuedTask.Run(() =>
                {
                    if (SelectedCatalogResult != null)
                    {
                        OrderAsset order = new()
                        {
                            selectedAssetID = SelectedCatalogResult.properties.id,
                            selectedAssetCollection = SelectedCatalogResult.properties.collection,
                            AreaOfInterest = AreaOfInterest,
                            selectedFeature = SelectedCatalogResult
                        };
                        GlobalInstance.CurrentOrderAsset = order;
                    }
                    else
                    {
                        throw new Exception("Please select an asset from the list.");
                    }
                }, TaskCreationOptions.None);

            }
            catch (Exception exc)
            {
                GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
                InfoWindow();
            }
            if (SelectedCatalogResult != null)
            { 
                OrderWindow();
            }
        }
        /// <summary>
        /// Draws the selected result's footprint in its own graphics layer, zooms to it, then
        /// computes the footprint area, its overlap with GlobalInstance.AoiGeom and the overlap's
        /// share of GlobalInstance.AoiArea. MapView.Active must be set, or the first line throws.
        /// </summary>
        public async Task PrevisualizeGeometry()
        {
            Map map = MapView.Active.Map;
            List<List<List<double>>> geometry_quickimage = SelectedCatalogResult.geometry.coordinates;
            if (geometry_quickimage == null)
            {
                return;
            }
            await QueuedTask.Run(() =>
            {
                List<MapPoint> aoiMapPoints = new List<MapPoint>();
                // Points from every ring go into one list in order, with c[0] taken as x and c[1]
                // as y in WGS84, so an outer ring and a hole become one point sequence.
                foreach (List<List<double>> subLst in geometry_quickimage)
                {
                    foreach (List<double> c in subLst)
                    {
                        MapPoint point = ArcGIS.Core.Internal.Geometry.MapPointBuilder.CreateMapPoint(c[0], c[1]);
                        aoiMapPoints.Add(point);
                    }
                }
                Polygon polygon = PolygonBuilder.CreatePolygon(aoiMapPoints, SpatialReferences.WGS84);
                // Stored before the null check, so if the builder returns null,
                // GlobalInstance.AssetGeom is cleared too; the area step after this block then
                // throws and reports the error.
                GlobalInstance.AssetGeom = polygon;

                // Assuring the viability of the input geometry
                if (polygon is null)
                {
                    return;
                }

                // After this point we start with the layer creation
                var foundLayers = map.FindLayers("UP42_Quickview_Geometry", true);

                // Only the first layer with this name is removed, so each call normally replaces
                // the previous footprint.
                if (foundLayers.Count > 0)
                {
                    map.RemoveLayer(foundLayers[0]);
                }

                // Geometry layer creation
                GraphicsLayerCreationParams geometryLayerParams = new() { Name = "UP42_Quickview_Geometry" };
                var GGL = LayerFactory.Instance.CreateLayer<GraphicsLayer>(geometryLayerParams, map);
                // symbol and graphic
                var polygonSym = SymbolFactory.Instance.ConstructPolygonSymbol(
                    ColorFactory.Instance.CreateRGBColor(255, 0, 0, 10),
                    SimpleFillStyle.Solid,
                    SymbolFactory.Instance.ConstructStroke(
                        ColorFactory.Instance.CreateRGBColor(255, 0, 0), 2, SimpleLineStyle.Solid));
                // The symbol above fills red at alpha 10 of 100, a faint shade, inside a solid red
                // outline of width 2.
                var fillPolygonGraphic = new CIMPolygonGraphic
                {
                    Polygon = polygon,
                    Symbol = polygonSym.MakeSymbolReference()
                };
                GGL.AddElement(fillPolygonGraphic);
                MapView.Active.ZoomTo(polygon);
            }, TaskCreationOptions.None);

            // Areas take each polygon's Area in WGS84 units, scale it by 1.196 × 10^4, round to
            // two places and make it positive. Example: an Area of 0.01 gives 119.6, and an
            // overlap of 50 against an AoiArea of 200 gives a PctOrderArea of 25. A missing AOI
            // geometry, or an intersection that is not a Polygon, raises an error that is shown.
            try
            {
                // Geometry calculation
                GlobalInstance.AssetArea = Math.Abs(Math.Round(GlobalInstance.AssetGeom.Area * 1.196 * Math.Pow(10, 4), 2));
                var IntersectionGeom = GeometryEngine.Instance.Intersection(GeometryEngine.Instance.SimplifyAsFeature(GlobalInstance.AoiGeom), GeometryEngine.Instance.SimplifyAsFeature(GlobalInstance.AssetGeom)) as Polygon;
                var CentroidGeom = GeometryEngine.Instance.Centroid(GlobalInstance.AssetGeom);
                GlobalInstance.IntersectArea = Math.Abs(Math.Round(IntersectionGeom.Area * 1.196 * Math.Pow(10, 4), 2));
                GlobalInstance.PctOrderArea = Math.Round(100 * (GlobalInstance.IntersectArea / GlobalInstance.AoiArea), 2);
            }
            catch (Exception exc)
            {
                GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
                InfoWindow();
            }
        }
        /// <summary>
        /// Toggles the selected result's quick-look image inside the group layer
        /// "UP42_Quickview_Images", creating that group at index 0 when missing. An unchecked
        /// result only has its layer, named by result id, removed; a checked one gets its preview
        /// downloaded or reused, any old layer of that id replaced, and the picture drawn over the
        /// footprint before the map zooms to it.
        /// </summary>
        public async Task PrevisualizeQuickImage()
        {
            // The result selected at the call, kept while the selection may change
            CatalogFeature SelectedCatalogCopy = SelectedCatalogResult;

            if (!SelectedCatalogCopy.Selected) // Removing
            {
                await QueuedTask.Run(() =>
                {
                    Map map = MapView.Active.Map;
                    var foundLayers = map.FindLayers("UP42_Quickview_Images", true);
                    GroupLayer GGL =
                        foundLayers.Count > 0 ?
                        foundLayers[0] as GroupLayer :
                        LayerFactory.Instance.CreateGroupLayer(map, 0, "UP42_Quickview_Images");
                    // Selectively remove the result
                    var resultfoundLayers = GGL.FindLayers(SelectedCatalogCopy.properties.id, true);
                    if (resultfoundLayers.Count > 0)
                    {
                        GGL.RemoveLayers(resultfoundLayers);
                    }
                }, TaskCreationOptions.None);
                return;
            }

            await QueuedTask.Run(async () =>
            {
                //Quickview handling!
                string fileName = SelectedCatalogCopy.properties.id + ".jpg";
                // GetPreviewImage downloads for the current SelectedCatalogResult; fileName only
                // names the cached file.
                List<string> previewImage = await GetPreviewImage(fileName);
                string PreviewImagePath = previewImage[0];
                string PreviewImageB64 = previewImage[1];

                List<List<List<double>>> geometry_quickimage = SelectedCatalogCopy.geometry.coordinates;
                Map map = MapView.Active.Map;
                if (geometry_quickimage == null)
                {
                    return;
                }

                // Vertices container
                List<MapPoint> aoiMapPoints = new List<MapPoint>();
                foreach (List<List<double>> subLst in geometry_quickimage)
                {
                    foreach (List<double> c in subLst)
                    {
                        MapPoint point = ArcGIS.Core.Internal.Geometry.MapPointBuilder.CreateMapPoint(c[0], c[1]);
                        aoiMapPoints.Add(point);
                    }
                }
                Polygon polygon = PolygonBuilder.CreatePolygon(aoiMapPoints, SpatialReferences.WGS84);
                GlobalInstance.AssetGeom = polygon;
                if (polygon is null)
                {
                    return;
                }

                //After here the group layer logic
                var foundLayers = map.FindLayers("UP42_Quickview_Images", true);
                GroupLayer GGL =
                    foundLayers.Count > 0 ?
                    foundLayers[0] as GroupLayer :
                    LayerFactory.Instance.CreateGroupLayer(map, 0, "UP42_Quickview_Images");
                // Find layers comprising the same result ID
                var resultfoundLayers = GGL.FindLayers(SelectedCatalogCopy.properties.id, true);

                if (resultfoundLayers.Count > 0)
                {
                    GGL.RemoveLayers(resultfoundLayers);
                }

                GraphicsLayerCreationParams quickImgLayerParams = new() { Name = SelectedCatalogCopy.properties.id };
                var QGL = LayerFactory.Instance.CreateLayer<GraphicsLayer>(quickImgLayerParams, GGL);

                try
                {
                    CIMPictureGraphic PG = new CIMPictureGraphic();
                    PG.SourceURL = PreviewImagePath; // B64 OR URL according to UX Behavior 
                    // The picture covers the footprint's bounding rectangle, not its outline.
                    PG.Box = polygon.Extent;
                    var rasterBitmapElem = QGL.AddElement(PG);
                    // Unlocking the aspect ratio lets the image stretch to fill that rectangle
                    // instead of keeping its own proportions.
                    rasterBitmapElem.SetLockedAspectRatio(false);
                }
                catch (Exception exc)
                {
                    // The empty layer goes, the result is unchecked and the map stays where it was
                    GGL.RemoveLayers(new List<Layer> { QGL });
                    SelectedCatalogCopy.Selected = false;
                    GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
                    InfoWindow();
                    return;
                }
                MapView.Active.ZoomTo(polygon);
            }, TaskCreationOptions.None);

        }
        /// <summary>
        /// Returns a two-item list: the local path of the preview and a data URI of its bytes.
        /// Previews are cached under RootFolder\PreviewImages by file name, and an existing file is
        /// reused without a download; the download itself uses the provider and id of
        /// SelectedCatalogResult. On any failure inside the try, the file is deleted, the current
        /// result is unchecked, and the list holds "PreviewNotAvailable.jpeg" and an empty string.
        /// The pane is off while this runs.
        /// </summary>
        public async Task<List<string>> GetPreviewImage(string fileName)
        {
            await RenewToken();
            DockpaneEnabled = false;
            UP42CatalogEndpoint up42Instance = new(GlobalInstance.AuthEndpoint);
            List<string> previewImage = new List<string>();
            // Ensure you use Windows Path separator instead of "/"
            string dirPath = Path.Combine(RootFolder, "PreviewImages");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            string pathFile = Path.Combine(dirPath, fileName);
            string base64String = "data:image/png;base64,";
            // Files of 2048 bytes or less count as failed; a 1500-byte download throws below and
            // is deleted in the catch.
            long minimumValidFileSize = 2048;

            try
            {
                if (!System.IO.File.Exists(pathFile))
                {
                    // The local file is created before the request, so a failed download leaves an
                    // empty file, which the catch removes.
                    using (FileStream localFile = System.IO.File.Create(pathFile))
                    using (Stream previewStream = await up42Instance.GetPreviewImage(SelectedCatalogResult.properties.providerName,SelectedCatalogResult.properties.id))
                    {
                        if (previewStream.CanRead)
                        {
                            // The service stream is rewound and copied whole; a stream that cannot
                            // seek throws here and lands in the catch.
                            previewStream.Seek(0, SeekOrigin.Begin);
                            previewStream.CopyTo(localFile);
                        }
                    }
                }
                // Validate that the file is not corrupted
                FileInfo fileInfo = new FileInfo(pathFile);
                if (fileInfo.Length <= minimumValidFileSize)
                {
                    throw new Exception("Downloaded image is too small or invalid.");
                }
                using (FileStream vFileStream = new FileStream(pathFile, FileMode.Open, FileAccess.Read))
                {
                    if (vFileStream.CanRead)
                    {
                        // The whole file is read into one buffer and appended as Base64 after the
                        // data URI prefix.
                        byte[] bytes = new byte[vFileStream.Length];
                        vFileStream.Read(bytes, 0, bytes.Length);
                        base64String = base64String + System.Convert.ToBase64String(bytes);
                    }
                }
            }
            catch (Exception)
            {
                // A failed or short download is not kept in the cache, so the next request
                // downloads it again.
                if (System.IO.File.Exists(pathFile))
                {
                    System.IO.File.Delete(pathFile);
                }
                SelectedCatalogResult.Selected = false;
                pathFile = "PreviewNotAvailable.jpeg";
                base64String = "";
            }
            previewImage.Add(pathFile);
            previewImage.Add(base64String);
            DockpaneEnabled = true;
            return previewImage;
        }
    }
}
