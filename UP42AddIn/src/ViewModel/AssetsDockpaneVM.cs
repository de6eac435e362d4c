/*
 * Backs the storage dockpane. It pages through the account's stored assets from the UP42 storage
 * endpoint and keeps one page of them as bindable rows. It then downloads, loads or composites the
 * rows the user picks. LoadAssetsDP fetches a page using the shared cursor, page size and date
 * filters from BaseDockpaneVM, rebuilds ProjectAssets and marks rows already on disk through
 * IdentifyDownloadedAssets. ShowAssetsDP and CompositeAssetCommandDP call GetImageList to fetch or
 * reuse files under RootFolder, then hand its image list to DimapHandler or RasterOperations. The
 * storageHandler field links these steps: GetImageList creates it, and the callers and
 * CancelAssetDownload read it afterwards.
 */
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using System.Collections.Generic;
using System;
using System.Net.Http;
using BRANEVO.Model.UP42Auth;
using BRANEVO.Model.UP42Storage;
using BRANEVO.Endpoints;
using UP42AddIn.ViewModel.Commands;
using UP42AddIn.ViewModel.Helpers;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using UP42AddIn.View;
using System.Threading.Tasks;

namespace UP42AddIn.ViewModel
{
    public class AssetsDockpaneVM : BaseDockpaneVM
    {
        /// <summary>
        /// Lock object registered with WPF in the constructor; rows are added under it so the bound
        /// view can read ProjectAssets while it is filled off the UI thread.
        /// </summary>
        private readonly object ProjectAssetsLock = new object();

        private string _heading = "Storage";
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

        GetAssetStorageResponse assetsList;
        /// <summary>
        /// Last page response from the storage endpoint; the setter raises no change notification,
        /// and LoadAssetsDP reads pageable, totalPages and content from it.
        /// </summary>
        public GetAssetStorageResponse AssetsList
        {
            get
            {
                return assetsList;
            }
            set
            {
                assetsList = value;
            }
        }

        /// <summary>
        /// Rows shown in the dockpane, one page at a time; every load clears the list and builds
        /// new row objects from AssetsList, so per-row state such as Selected does not survive a
        /// page change or reload.
        /// </summary>
        private BindingList<UP42PlugInAsset> projectAssets = new BindingList<UP42PlugInAsset>();
        public BindingList<UP42PlugInAsset> ProjectAssets
        {
            get { return projectAssets; }
            set { projectAssets = value; OnPropertyChanged("ProjectAssets"); }
        }

        /// <summary>
        /// Row the toggle, info and composite actions work on; ToggleCurrentAsset,
        /// CompositeAssetCommandDP and ShowAssetInfo all dereference it, so it must be set before
        /// they run.
        /// </summary>
        private UP42PlugInAsset selectedAsset;
        public UP42PlugInAsset SelectedAsset {
            get { return selectedAsset; }
            set { selectedAsset = value; }
        }


        /// <summary>
        /// Replaced by IdentifyDownloadedAssets and GetImageList each time they run; ShowAssetsDP,
        /// CompositeAssetCommandDP and CancelAssetDownload read whichever instance was created
        /// last.
        /// </summary>
        public Storage storageHandler;


        public AssetsOpenAuthWindow OpenAuthWindow { get; set; }
        public SearchAssetsCommand SearchAssets { get; set; }
        public ShowAssetsCommand ShowAssets { get; set; }
        public CompositeAssetCommand CompositeAsset { get; set; }
        public ToggleAssetCommand ToggleAsset { get; set; }
        public PreviousAssetsCommand PreviousAssets { get; set; }
        public NextAssetsCommand NextAssets { get; set; }
        public ShowInfoAssetCommand InfoAssets { get; set; }
        public CancelAssetDownloadCommand CancelDownload { get; set; }
        public OpenBrowserAssetCommand AssetOpenBrowser { get; set; }

        /// <summary>
        /// Set to true by GetImageList just before a download starts; ShowAssetsDP sets it back to
        /// false after each asset that finishes.
        /// </summary>
        private bool stopDownloadVisibility = false;
        public bool StopDownloadVisibility
        {
            get { return stopDownloadVisibility; }
            set { stopDownloadVisibility = value; OnPropertyChanged("StopDownloadVisibility"); }
        }

        /// <summary>
        /// Heading line, the asset name followed by a newline, that UpdateDownloadProgress puts in
        /// front of each progress message.
        /// </summary>
        private string currentAssetDownloading;
        public string CurrentAssetDownloading
        {
            get { return currentAssetDownloading; }
            set { currentAssetDownloading = value; OnPropertyChanged("CurrentAssetDownloading"); }
        }

        private string showAssetStage = "";
        public string ShowAssetStage
        {
            get { return showAssetStage; }
            set
            {
                showAssetStage = value;
                OnPropertyChanged("ShowAssetStage");
            }
        }
        /// <summary>
        /// Page count from the last response, used in the page indicator.
        /// </summary>
        private int totalPages;
        public int TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; OnPropertyChanged("TotalPages"); }
        }

        public AssetsDockpaneVM()
        {
            // Every command is built with a reference to this instance.
            OpenAuthWindow = new AssetsOpenAuthWindow(this);
            SearchAssets = new SearchAssetsCommand(this);
            ShowAssets = new ShowAssetsCommand(this);
            CompositeAsset = new CompositeAssetCommand(this);
            ToggleAsset = new ToggleAssetCommand(this);
            PreviousAssets = new PreviousAssetsCommand(this);
            NextAssets = new NextAssetsCommand(this);
            InfoAssets = new ShowInfoAssetCommand(this);
            CancelDownload = new CancelAssetDownloadCommand(this);
            AssetOpenBrowser = new OpenBrowserAssetCommand(this);
            // Subscribe to credential change events
            ApplicationFlowManager.CredentialsChangeSuccess += LoadAssetTriggerHandler;
            // When a login already exists at creation, the first page is fetched at once; the
            // async lambda is started as an Action so the constructor does not wait for it, and
            // the list fills in when the request completes.
            if (GlobalInstance.AuthSuccess) {
                Action fetchData = async () => {
                    await LoadAssetsDP();
                };
                fetchData();
            }
            // Registers ProjectAssets with ProjectAssetsLock so WPF takes the same lock when
            // reading the collection that LoadAssetsDP holds while adding rows.
            BindingOperations.EnableCollectionSynchronization(ProjectAssets, ProjectAssetsLock);
        }


        /// <summary>
        /// Requests the page at MainListCursor of size Step for the current workspace, optionally
        /// limited by creation dates, and replaces ProjectAssets with its content. Without a
        /// successful login it returns at once and leaves the list as it is.
        /// </summary>
        public async Task LoadAssetsDP()
        {
            if (!GlobalInstance.AuthSuccess)
            {
                return;
            }
            // The date filters are read here, before the first await, so the request uses the
            // values current when the load began.
            var StartDate2 = StartDate;
            var EndDate2 = EndDate;

            // An expired token is renewed first; RenewToken reports its own failures, and the
            // request below still runs.
            await RenewToken();
            UP42StorageEndpoint up42_instance = new UP42StorageEndpoint(GlobalInstance.AuthEndpoint);

            try
            {
                await QueuedTask.Run(async () =>
                {
                    // The page number is the zero-based MainListCursor, so cursor 0 asks for the
                    // first page; size is Step, ten by default.
                    Dictionary<string, object> filters = new Dictionary<string, object>() { { "page", MainListCursor.ToString() }, { "size", Step.ToString() }, { "workspaceId", GlobalInstance.WorkspaceId } };
                    if (StartDate2.HasValue)
                    {
                        // 'T' and 'Z' are copied literally, and the DateTime is formatted as it is
                        // held, without conversion to UTC.
                        filters.Add("createdAfter", StartDate2.Value.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    }
                    if (EndDate2.HasValue)
                    {
                        filters.Add("createdBefore", EndDate2.Value.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    }
                    // AssetsList is assigned only if the request returns, so after a failure it
                    // keeps whatever page it held before.
                    AssetsList = await up42_instance.GetAssetsPaginated(filters);
                });
            }
            catch (Exception e)
            {
                // Request errors are shown to the user and not rethrown.
                GlobalInstance.InfoMessage = string.Format("An error occurred: {0}", e.Message);
                InfoWindow();
            }

            // With no response at all, the current rows are left as they are.
            if (AssetsList is null)
            {
                return;
            }

            ProjectAssets.Clear();
            int ListCursor = AssetsList.pageable.pageNumber;
            TotalPages = (int)AssetsList.totalPages;
            foreach (var listedAsset in AssetsList.content)
            {
                // Each Add holds the lock registered in the constructor, so WPF's reads of the
                // collection do not overlap the insert.
                lock (ProjectAssetsLock)
                {
                    // Each row starts unselected with the generic no-preview icon; aliasName
                    // starts as the asset name, and orderId is null when the asset has no order.
                    ProjectAssets.Add(new UP42PlugInAsset()
                    {
                        Selected = false,
                        id = listedAsset.id,
                        name = listedAsset.name,
                        aliasName = listedAsset.name,
                        createdAt = listedAsset.createdAt,
                        workspaceId = listedAsset.workspaceId,
                        orderId = listedAsset.order != null ? listedAsset.order.id : null,
                        source = listedAsset.source,
                        size = listedAsset.size,
                        contentType = listedAsset.contentType,
                        collectionName = listedAsset.collectionName,
                        producerName = listedAsset.producerName,
                        FileIcon = @"ThumbnailGenericNoPrevV2.png"
                    });
                }
            }
            // Assets already on disk show their own thumbnail.
            IdentifyDownloadedAssets();
            // pageNumber is zero-based, so pageNumber 0 with totalPages 4 gives "Page 1 of 4".
            CurrentListIndicator = string.Format("Page {0} of {1}",ListCursor+1,totalPages);
            // Rebuilt rows re-enable the pane, which setMainCursor and the date setters disable
            // before they trigger the load.
            DockpaneVisibilityPrev = true;
            DockpaneEnabled = true;
        }

        /// <summary>
        /// Reload handler for the credentials event, which date changes and paging also raise; it
        /// does nothing while IsProcessingRunning is set by a download or composite, so the rows
        /// being processed are not cleared mid-run.
        /// </summary>
        public async Task LoadAssetTriggerHandler(bool isReloadingBackend = false)
        {
            if (!IsProcessingRunning)
            {
                await LoadAssetsDP();
            }
        }


        /// <summary>
        /// Looks for each row's download folder under RootFolder and, when it exists, sets the
        /// row's icon to the thumbnail Storage finds there. Folder naming matches GetImageList: for
        /// .zip names it is the text before the first dot, for other names the first six characters
        /// of the id.
        /// </summary>
        public void IdentifyDownloadedAssets()
        {
            storageHandler = new Storage();
            foreach (var listedAsset in ProjectAssets)
            {
                if (listedAsset.name.EndsWith(".zip"))
                {
                    // Example: "scene.v2.zip" gives the folder "scene", since everything after the
                    // first dot is dropped.
                    var justName = listedAsset.name.Split('.')[0];
                    var rootFolder = Path.Combine(RootFolder, justName);

                    if (Directory.Exists(rootFolder))
                    {
                        storageHandler.GetRasterImages(rootFolder);
                        if (storageHandler.ThumbnailSrc != null)
                        {
                            listedAsset.FileIcon = storageHandler.ThumbnailSrc;
                        }

                    }
                }
                else
                {
                    // Ids shorter than six characters make Substring throw, and this method does
                    // not catch it.
                    var six_id = listedAsset.id.Substring(0, 6);
                    var datasetFolder = Path.Combine(RootFolder, six_id);
                    if (Directory.Exists(datasetFolder))
                    {
                        storageHandler.GetRasterImages(datasetFolder);
                        if (storageHandler.ThumbnailSrc != null)
                        {
                            listedAsset.FileIcon = storageHandler.ThumbnailSrc;
                        }
                    }
                }
            }
        }

        async Task UpdateDownloadProgress(System.Net.DownloadProgressChangedEventArgs e)
        {
            // TotalBytesToReceive is divided by 10^6, so 52,400,000 bytes at 40% reads "40% of
            // 52.40MB" under the download heading.
            ShowAssetStage = CurrentAssetDownloading + string.Format("{0}% of {1:N2}MB", e.ProgressPercentage, e.TotalBytesToReceive / Math.Pow(10, 6));
        }

        /// <summary>
        /// Acts on the Storage instance most recently assigned to storageHandler, which is the one
        /// GetImageList downloads with while a download runs; before any instance exists the field
        /// is null and the call throws.
        /// </summary>
        public void CancelAssetDownload()
        {
            storageHandler.CancelDownload();
        }

        /// <summary>
        /// Makes sure the asset's files are on disk under RootFolder, downloading only when the
        /// expected file or folder is absent, and otherwise asks Storage for the images already
        /// there. Callers read ImageList and ThumbnailSrc from storageHandler afterwards; download
        /// errors are rethrown after the partial result is removed.
        /// </summary>
        private async Task GetImageList(UP42PlugInAsset targetAsset)
        {
            UP42StorageEndpoint up42_instance = new UP42StorageEndpoint(GlobalInstance.AuthEndpoint);
            storageHandler = new Storage();
            // A fresh handler per call gets the progress subscription, so progress from this
            // download updates ShowAssetStage.
            storageHandler.DownloadProgress += UpdateDownloadProgress;
            CurrentAssetDownloading = string.Format("Downloading asset {0}\n", targetAsset.name);
            // The download url is requested for the asset id even when its files are already on
            // disk.
            var downloadResponse = await up42_instance.DownloadStorageUrl(targetAsset.id);
            var targetUrl = downloadResponse.url;
            var targetFile = targetAsset.name;
            // Every name ends up as .zip or .tgz: "abc" becomes "abc.tgz", while "abc.zip" and
            // "abc.tgz" keep their names.
            if (!targetAsset.name.EndsWith(".zip") && !targetAsset.name.EndsWith(".tgz"))
            {
                targetFile += ".tgz";
            }


            #region zip format
            if (targetFile.EndsWith(".zip"))
            {
                if (!File.Exists(Path.Combine(RootFolder, targetAsset.name))) //Check if the asset was previously downloaded
                {
                    var targetDownloadPath = Path.Combine(RootFolder, targetFile); //Full path on the disk where the file will be saved
                    StopDownloadVisibility = true;
                    try
                    {
                        await storageHandler.DownloadFile(targetUrl, targetDownloadPath);
                    }
                    catch (Exception)
                    {
                        // No part of a failed download is kept, so the next run fetches it again
                        if (File.Exists(targetDownloadPath))
                        {
                            File.Delete(targetDownloadPath);
                        }
                        throw;
                    }
                }
                else //Asset already exists and then the image list is obtained without downloading it
                {
                    var justName = targetFile.Split('.')[0]; //Get the first part of the target file name (without the extension)
                    var currentRootFolder = Path.Combine(RootFolder, justName); //Last destination of the extracted files
                    storageHandler.GetRasterImages(currentRootFolder);
                }
            }
            #endregion zip format

            #region tgz format
            if (targetFile.EndsWith(".tgz"))
            {
                //The folder is named after the first six characters of the asset id
                var six_id = targetAsset.id.Substring(0, 6);

                string rootFolderPath = Path.Combine(RootFolder, six_id);
                string targetTgzDownloadPath = Path.Combine(rootFolderPath, targetFile);

                // The folder is created before the download, so the folder's existence alone is
                // taken to mean the asset is downloaded. A failed download removes it again.
                if (!Directory.Exists(rootFolderPath))
                {
                    Directory.CreateDirectory(rootFolderPath);
                    StopDownloadVisibility = true;
                    try
                    {
                        await storageHandler.DownloadFile(targetUrl, targetTgzDownloadPath);
                    }
                    catch (Exception)
                    {
                        if (Directory.Exists(rootFolderPath))
                        {
                            Directory.Delete(rootFolderPath, true);
                        }
                        throw;
                    }
                }
                else
                {
                    storageHandler.GetRasterImages(rootFolderPath);
                }
            }
            #endregion tgz format
        }

        /// <summary>
        /// Loads every selected row onto the map. For each one, GetImageList fetches or reuses the
        /// files, then each image in storageHandler.ImageList goes to DimapHandler.LoadFiles. The
        /// pane is disabled and dimmed while this runs, and IsProcessingRunning blocks list
        /// reloads; as async void, it gives its caller nothing to await.
        /// </summary>
        public async void ShowAssetsDP()
        {
            if (!VerifyCredentials())
            {
                return;
            }
            IsProcessingRunning = true;
            DockpaneEnabled = false;
            DownloadingIcon = true;
            DockpaneOpacity = 0.05;
            await QueuedTask.Run(async () =>
            {
                // Stays true only if no selected row finished or was cancelled, which covers both
                // an empty selection and every selected row failing; then the no-images message is
                // shown.
                bool emptyCurrentAsset = true;
                foreach (UP42PlugInAsset listedAsset in ProjectAssets)
                {
                    if (listedAsset.Selected)
                    {
                        try {
                            // Rows are handled one at a time; each download is awaited before the
                            // next selected row starts.
                            await GetImageList(listedAsset);
                            // Cleared after each asset because GetImageList set it when a download
                            // began.
                            StopDownloadVisibility = false;
                            if (storageHandler.ImageList != null)
                            {
                                DimapHandler.GetImageSets(storageHandler.ImageList);

                                ShowAssetStage = string.Format("Loading asset {1} \n from destination folder:",listedAsset.size / Math.Pow(10, 6),listedAsset.name);

                                ShowAssetStage += RootFolder;

                                // Each entry of ImageList is loaded by its own awaited call, in
                                // list order.
                                foreach (var image in storageHandler.ImageList)
                                {
                                    await DimapHandler.LoadFiles(image);
                                }
                            }
                            else
                            {
                                GlobalInstance.InfoMessage = string.Format("No image to load on your job {0}", listedAsset.id);
                                InfoWindow();
                            }

                            // The row's icon switches to the thumbnail of the handled asset when
                            // Storage found one.
                            if (storageHandler.ThumbnailSrc != null)
                            {
                                listedAsset.FileIcon = storageHandler.ThumbnailSrc;
                            }

                            // Deselecting means a second run skips rows already loaded.
                            listedAsset.Selected = false;
                            emptyCurrentAsset = false;
                        }
                        catch (System.Net.WebException wex) when (wex.Status == System.Net.WebExceptionStatus.RequestCanceled)
                        {
                            //Download is cancelled
                            listedAsset.Selected = false;
                            // Cancellation counts as handled: the row is deselected and no error
                            // window appears.
                            emptyCurrentAsset = false;
                        }
                        catch (Exception e)
                        {
                            // Any other failure is reported, the row stays selected, and the loop
                            // moves on to the next row.
                            GlobalInstance.InfoMessage = string.Format("An error occurred: {0}", e.Message);
                            InfoWindow();
                        }
                    }
                }
                if (emptyCurrentAsset)
                {
                    GlobalInstance.InfoMessage = "No images with supported TIF or JP2 format were found in your asset.";
                    InfoWindow();
                }
            });

            // Restored after the queued work, also when a row failed, since row errors are caught
            // inside the loop.
            DockpaneEnabled = true;
            DownloadingIcon = false;
            IsProcessingRunning = false;
            DockpaneOpacity = 1;
        }

        /// <summary>
        /// Selection is matched by id, not by reference, so the row in ProjectAssets is toggled
        /// even if SelectedAsset is a different object with the same id. Selecting returns at once,
        /// while deselecting keeps scanning.
        /// </summary>
        public async void ToggleCurrentAsset()
        {
            await QueuedTask.Run(() =>
            {
                foreach (var listedAsset in ProjectAssets)
                {
                    if (SelectedAsset.id == listedAsset.id)
                    {
                        if (!listedAsset.Selected)
                        {
                            listedAsset.Selected = true;
                            return;
                        }
                        else
                        {
                            listedAsset.Selected = false;
                        }
                    }
                }
            });
        }
        //Composite Asset
        public async void CompositeAssetCommandDP()
        {
            // Composites only SelectedAsset, not the checked rows: GetImageList fetches or reuses
            // its files, DimapHandler.GetImageSets groups them, and RasterOperations runs
            // "Composite" on them, writing to RootFolderTarget.
            if (!VerifyCredentials())
            {
                return;
            }
            IsProcessingRunning = true;
            DockpaneEnabled = false;
            DownloadingIcon = true;
            DockpaneOpacity = 0.3;
            bool emptyCurrentAsset = true;
            await QueuedTask.Run(async () =>
            {
                //Get the image list
                try {
                    await GetImageList(SelectedAsset);

                    //Create the band combination composition
                    if (storageHandler.ImageList != null)
                    {
                        List<string[]> imageSets = DimapHandler.GetImageSets(storageHandler.ImageList);
                        ShowAssetStage = string.Format("Compositing asset of {0:N2} MB to destination folder\n", SelectedAsset.size / Math.Pow(10, 6));
                        ShowAssetStage += RootFolderTarget;
                        await RasterOperations.ExcecuteRasterOperation(imageSets, "Composite", RootFolderTarget);
                    }
                    else
                    {
                        GlobalInstance.InfoMessage = string.Format("No image to load on your job {0}", SelectedAsset.id);
                        InfoWindow();
                    }

                    if (storageHandler.ThumbnailSrc != null)
                    {
                        SelectedAsset.FileIcon = storageHandler.ThumbnailSrc;
                    }

                    SelectedAsset.Selected = false;
                    emptyCurrentAsset = false;
                }
                catch (Exception e)
                {
                    GlobalInstance.InfoMessage = string.Format("An error occurred: {0}", e.Message);
                    InfoWindow();
                }

                // emptyCurrentAsset is cleared only when the whole step succeeds, so after an
                // exception both the error and the no-images message are shown.
                if (emptyCurrentAsset)
                {
                    GlobalInstance.InfoMessage = "No images with supported TIF or JP2 format were found in your asset.";
                    InfoWindow();
                }
            });
            DockpaneEnabled = true;
            DownloadingIcon = false;
            IsProcessingRunning = false;
            DockpaneOpacity = 1;
        }

        /// <summary>
        /// Builds a tab-aligned summary of SelectedAsset, skipping optional fields that are null,
        /// and passes it through GlobalInstance.InfoMessage to the details window.
        /// </summary>
        public void ShowAssetInfo()
        {
            string text = "\n";
            // ID, Source and Product Type get two tabs instead of one so the values line up in a
            // column.
            text += string.Format("{0}:\t\t{1}\n", "ID", SelectedAsset.id);
            // The name is cut to its first 20 characters; shorter names are shown whole.
            text += string.Format("{0}:\t{1}\n", "Name (short)", SelectedAsset.name.Substring(0, Math.Min(20, SelectedAsset.name.Length)));
            if (SelectedAsset.workspaceId != null)
                text += string.Format("{0}:\t{1}\n", "Workspace ID", SelectedAsset.workspaceId);
            text += string.Format("{0}:\t{1}\n", "Created At",SelectedAsset.createdAt);
            if (SelectedAsset.orderId != null)
                text += string.Format("{0}:\t{1}\n", "Order ID", SelectedAsset.orderId);
            if (SelectedAsset.source != null)
                text += string.Format("{0}:\t\t{1}\n", "Source", SelectedAsset.source);
            // Bytes shown as megabytes of 10^6 bytes: 1,500,000 becomes "1.50 MB".
            text += string.Format("{0}:\t{1:N2} MB\n", "Asset Size", SelectedAsset.size / Math.Pow(10, 6));
            if (SelectedAsset.collectionName != null)
                text += string.Format("{0}:\t{1}\n", "Collection", SelectedAsset.collectionName);
            if (SelectedAsset.producerName != null)
                text += string.Format("{0}:\t{1}\n", "Producer", SelectedAsset.producerName);
            if (SelectedAsset.contentType != null)
                text += string.Format("{0}:\t\t{1}\n", "Product Type", SelectedAsset.contentType);
            
            GlobalInstance.InfoMessage = text;
            DetailsWindow();
        }

        /// <summary>
        /// A storage Content item extended with UI state: Selected marks rows for ShowAssetsDP, and
        /// FileIcon holds the thumbnail path. Both raise this class's own PropertyChanged, so bound
        /// row views refresh without rebuilding the list.
        /// </summary>
        public class UP42PlugInAsset : Content, INotifyPropertyChanged
        {
            private bool selected;
            public bool Selected
            {
                get { return selected; }
                set { selected = value; OnPropertyChanged("Selected"); }
            }
            public string aliasName { get; set; }

            public string orderId { get; set; }

            /// <summary>
            /// Starts as the generic no-preview image name and is replaced by a thumbnail path when
            /// the asset's files are found on disk.
            /// </summary>
            private string fileIcon;
            public string FileIcon
            {
                get { return fileIcon; }
                set { fileIcon = value; OnPropertyChanged("FileIcon"); }
            }
            public event PropertyChangedEventHandler PropertyChanged;

            public void OnPropertyChanged(string property_name)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
            }
        }
    }

}
