/*
 * Mutable data holder grouping a selected asset's id, its collection, an AOI and a Feature, with
 * no validation.
 */
using BRANEVO.Model.UP42Catalog;

namespace UP42AddIn.ViewModel
{
    public class OrderAsset
    {
        public string selectedAssetID {  get; set; }

        public string selectedAssetCollection {  get; set; }

        public AOI AreaOfInterest {  get; set; }

        public Feature selectedFeature {  get; set; }
    }
}
