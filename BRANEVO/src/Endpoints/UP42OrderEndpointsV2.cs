/*
 * Order calls on the shared authenticated client: estimating an order payload, placing it under a
 * workspace, and fetching a data product's schema. Estimating and placing post the same payload
 * type, so an estimate can be made with the body that is later placed.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using BRANEVO.Helpers;
using BRANEVO.Model.OrderV2;

namespace BRANEVO.Endpoints
{
	public class UP42OrderEndpointsV2
	{
		// api
		private readonly string PRODUCT_SCHEMA = "/orders/schema/{0}";
		private readonly string ESTIMATE_ORDER = "/v2/orders/estimate";
		/// <summary>
		/// The workspace id is sent in the query string rather than in the body.
		/// </summary>
		private readonly string PLACE_ORDER = "/v2/orders?workspaceId={0}";

		public OAuthHttpClient httpClient;

		public UP42OrderEndpointsV2(UP42AuthEndpoint auth)
		{
			this.httpClient = auth.authClient;
		}

		public async Task<OrderEstimateV2Output> EstimateOrder(OrderPayloadV2 orderParams)
		{
			return JsonConvert.DeserializeObject<OrderEstimateV2Output>(await httpClient.PostAsync(ESTIMATE_ORDER, orderParams));
		}

		public async Task<OrderPlaceV2Ouput>PlaceOrder(string workspaceId, OrderPayloadV2 orderParams)
        {
			string endpoint = string.Format(PLACE_ORDER, workspaceId);
			return JsonConvert.DeserializeObject<OrderPlaceV2Ouput>(await httpClient.PostAsync(endpoint, orderParams));
		}

		public async Task<object> GetProductSchema(string dataProductID)
		{
			string endpoint = string.Format(PRODUCT_SCHEMA, dataProductID);
			// Deserialized without a target type, so the caller receives an untyped JSON object
			// tree.
			return JsonConvert.DeserializeObject(await httpClient.GetAsync(endpoint));
		}
	}
}
