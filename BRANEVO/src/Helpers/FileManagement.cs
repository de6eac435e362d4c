/*
 * Downloads a file over HTTP and unpacks zip or tgz archives beside it, handing completion,
 * progress and post-extraction work to subclasses through abstract callbacks. DownloadFile makes a
 * fresh client per call, wires both event handlers to the subclass, records DownloadPath and
 * awaits the transfer. CancelDownload clears DownloadInProgress before cancelling, so the
 * exception filter in DownloadFile can tell a cancel from any other failure. ExtractFiles runs on
 * its own with a saved archive path and passes AfterExtract the folder that holds the unpacked
 * content
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.IO.Compression;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Readers;
using SharpCompress.Common;

namespace BRANEVO.Helpers
{
    public abstract class FileManagement
    {
        /// <summary>
        /// Replaced on each DownloadFile call and disposed when that call ends, so it refers to a
        /// live client only while a download is awaited
        /// </summary>
        private WebClient client;
        public WebClient Client { get => client; set => client = value; }
        /// <summary>
        /// Shared between DownloadFile and CancelDownload; a false value at the moment the transfer
        /// throws marks the failure as a cancel
        /// </summary>
        public bool DownloadInProgress;
        // The file being downloaded, for the completed callback; kept off the request, so the link stays as given
        public string DownloadPath;

        public abstract void ManageFileCallback(object sender, AsyncCompletedEventArgs e);

        public abstract void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e);
        public abstract Task AfterExtract(string targetFolder);


        public async Task DownloadFile(string url, string path)
        {
            DownloadInProgress = true;
            // A DownloadClient rather than a plain WebClient, so the response is kept for
            // CancelDownload to close
            using (Client = new DownloadClient())
            {
                Client.DownloadFileCompleted += new AsyncCompletedEventHandler(ManageFileCallback);
                Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
                // Set before the transfer starts, so the completed callback reads the path of this
                // download
                DownloadPath = path;
                try
                {
                    await Client.DownloadFileTaskAsync(new Uri(url), path);
                }
                catch (WebException ex) when (!DownloadInProgress)
                {
                    // Cancelled while the body was flowing: ends as a cancel before the server answers does
                    throw new WebException(ex.Message, ex, WebExceptionStatus.RequestCanceled, null);
                }
            }
            DownloadInProgress = false;
        }

        public void CancelDownload()
        {
            // With nothing running, Client may be null or already disposed, so it is left alone
            if (!DownloadInProgress) { return; }
            // Cleared before cancelling, so by the time the transfer throws the catch filter in
            // DownloadFile already sees false
            DownloadInProgress = false;
            Client.CancelAsync();
            // CancelAsync stops the request only until the server answers; closing the response stops its body
            ((DownloadClient)Client).Response?.Close();
        }

        // Keeps the response, so that a cancel also stops a transfer whose body is already flowing
        private class DownloadClient : WebClient
        {
            public WebResponse Response;

            protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result)
            {
                // Overwritten for every response this client receives, so the latest one is what
                // CancelDownload closes
                return Response = base.GetWebResponse(request, result);
            }
        }

        public async Task ExtractFiles(string path)
        {
            // Splits only on the platform separator; for "data/scene.zip" on a '/' system the
            // sections are "data" and "scene.zip", giving folderPath "data"
            var sections = path.Split(Path.DirectorySeparatorChar);
            var folderPath = string.Join(Path.DirectorySeparatorChar, sections.Take(sections.Count() - 1).ToArray());
            // The suffix match is case-sensitive, so ".ZIP" or any other ending matches neither
            // branch and AfterExtract is not called
            if (path.EndsWith(".zip"))
            {
                // Keeps the text before the first dot, so "scene.v2.zip" unpacks into the folder
                // "scene"
                var filename = sections.Last().Split(".").First();
                var targetFolder = Path.Combine(folderPath, filename);

                // An existing folder is taken as already unpacked; AfterExtract still runs on it
                if (!Directory.Exists(targetFolder))
                {
                    ZipFile.ExtractToDirectory(path, targetFolder);
                }
                await AfterExtract(targetFolder);
            }
            else if (path.EndsWith(".tgz"))
            {
                // Unpacks straight into the archive's own folder, not a subfolder, replacing files
                // of the same name
                using (Stream stream = File.OpenRead(path))
                using (var reader = ReaderFactory.Open(stream))
                {
                    while (reader.MoveToNextEntry())
                    {
                        // Directory entries are skipped; ExtractFullPath recreates folders from
                        // each file's path
                        if (!reader.Entry.IsDirectory)
                        {
                            reader.WriteEntryToDirectory(folderPath, new ExtractionOptions()
                            {
                                ExtractFullPath = true,
                                Overwrite = true
                            });
                        }
                    }
                }
                await AfterExtract(folderPath);
            }


        }


    }
}
