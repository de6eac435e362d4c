/*
 * Handles the end of a download through FileManagement's overridden callbacks. A completed
 * download is extracted, and after extraction the folder is searched for raster images and a
 * thumbnail, whose paths land in ImageList and ThumbnailSrc. A cancelled download has its partial
 * output removed and the client disposed. Progress reports are passed on to the DownloadProgress
 * event, so a listener should be subscribed before a download starts.
 */
using ArcGIS.Desktop.Framework.Dialogs;
using System.Net;
using System.Linq;
using BRANEVO.Helpers;
using System.IO;
using System;
using System.Threading.Tasks;

namespace UP42AddIn.ViewModel.Helpers
{
    public class Storage : FileManagement
    {
        public string ThumbnailSrc { get; set; }
        public string[] ImageList { get; set; }

        public delegate Task AppEvent(DownloadProgressChangedEventArgs e);
        public event AppEvent DownloadProgress;

        /// <summary>
        /// Runs when the download finishes. The file path is the one DownloadFile kept in DownloadPath.
        /// </summary>
        public override async void ManageFileCallback(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            string path = DownloadPath;
            // A null Error means the transfer completed, so the archive at DownloadPath is
            // extracted. Extraction failures surface only as a message box, because this async
            // void handler has no caller to pass them to.
            if (e.Error == null)
            {
                try
                {
                    await ExtractFiles(path);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else  // e.error not null 
            {
                // A cancelled download leaves partial output behind: a .zip is deleted as a single
                // file, while for a .tgz the whole containing folder is removed.
                if (e.Cancelled)
                {
                    DownloadInProgress = false;
                    if (path.EndsWith(".zip"))
                    {
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                    }
                    else if (path.EndsWith(".tgz"))
                    {
                        var sections = path.Split('\\');
                        // Drops the last backslash segment to get the parent folder, e.g.
                        // C:\data\job\scene.tgz gives C:\data\job.
                        var dirToRemove = string.Join("\\", sections.Take(sections.Count() - 1).ToArray());
                        if (Directory.Exists(dirToRemove))
                        {
                            Directory.Delete(dirToRemove, true);
                        }

                    }
                    // The client is disposed only on cancellation; other errors are just reported
                    // below.
                    Client.Dispose();
                    return;
                }
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.ToString());
                }
            }

        }              

        public override async Task AfterExtract(string path)
        {
            GetRasterImages(path);
        }

        public void GetRasterImages(string path)
        {
            var dimapHandler = new DimapHandler();
            dimapHandler.SearchFiles(path);
            ImageList = dimapHandler.imageList;
            if (dimapHandler.imageThumbnails != null)
            {
                // Only the first thumbnail found is kept.
                ThumbnailSrc = dimapHandler.imageThumbnails[0];
            }
        }

        public override void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            // Forwards each progress report unchanged to the DownloadProgress subscribers.
            DownloadProgress(e);
        }
    }
}
