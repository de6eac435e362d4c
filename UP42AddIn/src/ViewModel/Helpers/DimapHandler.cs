using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace UP42AddIn.ViewModel.Helpers
{
    /// <summary>
    /// Finds the images and thumbnails of an extracted asset and loads images onto the map.
    /// </summary>
    public class DimapHandler
    {
        public string[] imageList;
        public string[] imageThumbnails;

        /// <summary>
        /// Searches the folder and its subfolders. A list stays null when no file of its kind is
        /// found.
        /// </summary>
        public void SearchFiles(string folder)
        {
            imageList = FindFiles(folder, ".tif", ".tiff", ".jp2");
            imageThumbnails = FindFiles(folder, ".jpg", ".png");
        }

        private static string[] FindFiles(string folder, params string[] extensions)
        {
            if (!Directory.Exists(folder))
            {
                return null;
            }
            var files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).ToArray();
            return files.Length > 0 ? files : null;
        }

        //Groups the images by the folder they lie in, one set per folder
        public static List<string[]> GetImageSets(string[] images)
        {
            return images.GroupBy(i => Path.GetDirectoryName(i)).Select(g => g.ToArray()).ToList();
        }

        //Adds the image to the active map as a layer
        public static async Task LoadFiles(string image)
        {
            await QueuedTask.Run(() =>
            {
                LayerFactory.Instance.CreateLayer(new Uri(image), MapView.Active.Map);
            });
        }
    }
}
