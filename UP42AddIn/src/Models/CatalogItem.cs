/*
 * Holds one catalog entry: a block's information paired with a dataset name.
 */
using UP42.Core.CatalogModels.Api.Response;
using System.ComponentModel;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Dialogs;
using UP42;

namespace UP42AddIn.Models
{
    public class CatalogItem
    {
        public BlockInformation Block { get; set; }
        /// <summary>
        /// Component-model views label this property "Dataset" instead of "Name".
        /// </summary>
        [DisplayName("Dataset")]
        public string Name { get; set; }
    }



}
