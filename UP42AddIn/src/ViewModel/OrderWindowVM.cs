/*
 * Nearly all of the order window's state comes from the shared Global instance: the asset being
 * ordered, its share of the area and the data products on offer. Only the chosen data product is
 * kept here. Estimating and placing follow the same steps. Each checks that a product is chosen,
 * renews the token, builds the same payload, calls the order endpoint and shows the result or the
 * error in the info window.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BRANEVO.Endpoints;
using BRANEVO.Model.OrderV2;
using BRANEVO.Model.UP42CollectionsV2;
using UP42AddIn.ViewModel.Commands;

namespace UP42AddIn.ViewModel
{
    /// <summary>
    /// View model for the order window: the catalog result chosen in the catalog dockpane is
    /// estimated and ordered with one data product of its collection, over the drawn AOI.
    /// </summary>
    public class OrderWindowVM : BaseVM
    {
        public EstimateOrderCommand EstimateOrder { get; set; }
        public PlaceOrderCommand PlaceOrder { get; set; }

        /// <summary>
        /// These getters read through to Global on each call, so they show whatever the catalog
        /// dockpane last stored, and nothing is copied here.
        /// </summary>
        public OrderAsset CurrentOrderAsset
        {
            get { return GlobalInstance.CurrentOrderAsset; }
        }
        public double PctOrderArea
        {
            get { return GlobalInstance.PctOrderArea; }
        }
        public List<DataProduct> DataProducts
        {
            get { return GlobalInstance.CurrentDataProducts; }
        }

        private DataProduct selectedDataProduct;
        public DataProduct SelectedDataProduct
        {
            get { return selectedDataProduct; }
            // The change notice lets the window's binding see a new selection.
            set { selectedDataProduct = value; OnPropertyChanged("SelectedDataProduct"); }
        }

        public OrderWindowVM()
        {
            EstimateOrder = new EstimateOrderCommand(this);
            PlaceOrder = new PlaceOrderCommand(this);
        }

        // The image id goes in params, the AOI in the feature collection
        private OrderPayloadV2 CreateOrderPayload()
        {
            // The payload holds a single feature with empty properties. The AOI is taken from the
            // order asset, not from the sketch stored in Global.
            return new OrderPayloadV2
            {
                dataProduct = SelectedDataProduct.id,
                @params = new Dictionary<string, object> { { "id", CurrentOrderAsset.selectedAssetID } },
                featureCollection = new FeatureCollection
                {
                    type = "FeatureCollection",
                    features = new List<Feature> { new Feature { type = "Feature", geometry = CurrentOrderAsset.AreaOfInterest, properties = new Dictionary<string, object>() } }
                }
            };
        }

        public async Task EstimateOrderAsset()
        {
            // This guard has to come first, because the payload reads SelectedDataProduct.id and
            // would fail on null.
            if (SelectedDataProduct == null)
            {
                GlobalInstance.InfoMessage = "Please select a data product.";
                InfoWindow();
                return;
            }
            // The token is renewed before the endpoint is built from the auth endpoint, so the
            // request runs with a current token.
            await RenewToken();
            UP42OrderEndpointsV2 up42Instance = new UP42OrderEndpointsV2(GlobalInstance.AuthEndpoint);
            try
            {
                // For example, a summary of 12 credits, size 3.5 and unit GB gives "Estimated
                // credits: 12" and "Estimated size: 3.5 GB" on two lines.
                OrderEstimateV2Output estimate = await up42Instance.EstimateOrder(CreateOrderPayload());
                GlobalInstance.InfoMessage = $"Estimated credits: {estimate.summary.totalCredits}\nEstimated size: {estimate.summary.totalSize} {estimate.summary.unit}";
            }
            catch (Exception exc)
            {
                GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
            }
            // The info window is shown after both success and failure, because the message was set
            // in either branch.
            InfoWindow();
        }

        public async Task PlaceOrderAsset()
        {
            if (SelectedDataProduct == null)
            {
                GlobalInstance.InfoMessage = "Please select a data product.";
                InfoWindow();
                return;
            }
            // The token is renewed here just as in the estimate.
            await RenewToken();
            UP42OrderEndpointsV2 up42Instance = new UP42OrderEndpointsV2(GlobalInstance.AuthEndpoint);
            try
            {
                // Unlike the estimate, placing an order also needs the workspace id held in
                // Global.
                OrderPlaceV2Ouput placed = await up42Instance.PlaceOrder(GlobalInstance.WorkspaceId, CreateOrderPayload());
                // Only the first result's id is reported.
                GlobalInstance.InfoMessage = $"Order placed: {placed.results[0].id}";
            }
            catch (Exception exc)
            {
                GlobalInstance.InfoMessage = $"An error occurred: {exc.Message}";
            }
            InfoWindow();
        }
    }
}
