/*
 * Wraps catalog calls on the shared authenticated client: listing archive collections, searching a
 * host's STAC catalog, and fetching quicklook image streams. A search sends at most 100 results
 * per request but follows next-page links until the caller's requested total is reached. The
 * maxLimit field carries that total from the validation step into the paging loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using BRANEVO.Helpers;
using Newtonsoft.Json;
using BRANEVO.Model.UP42Catalog;
using BRANEVO.Model.UP42CollectionsV2;
using System.Threading.Tasks;

namespace BRANEVO.Endpoints
{
	public class UP42CatalogEndpoint
	{
		public OAuthHttpClient httpClient;
		/// <summary>
		/// Holds the caller's requested total from the latest search; it is set by
		/// ValidateSearchParams before the paging loop reads it.
		/// </summary>
		private int maxLimit;

		//api
		private readonly string CATALOG_SEARCH = "/catalog/hosts/{0}/stac/search";
		private readonly string GET_COLLECTIONS_V2 = "/v2/collections";
		private readonly string GET_QUICKLOOK_IMG= "/catalog/{0}/image/{1}/quicklook";

        public UP42CatalogEndpoint(UP42AuthEndpoint auth)

        {
			this.httpClient = auth.authClient;
        }

        //helper functions

        private CatalogSearchInput ValidateSearchParams(CatalogSearchInput catalogSearchInput)
        {
			maxLimit = catalogSearchInput.limit;
			// Caps the page size at 100 while keeping the requested total. For example, a limit of
			// 250 sends pages of 100 and aims for 250 features. The input object is changed in
			// place.
			catalogSearchInput.limit = maxLimit > 100 ? 100 : maxLimit;
			return catalogSearchInput;
		}

		public async Task<CollectionsPaginatedListV2> GetCollectionsV2(int pageSize = 85)
		{
			// Requests a single page of archive collections sorted by name in ascending order;
			// later pages are not fetched.
			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{ "size", pageSize.ToString() },
				{"sort","name,asc" },
				{ "type", "ARCHIVE" }
			};
            return JsonConvert.DeserializeObject<CollectionsPaginatedListV2>(await httpClient.GetAsync(GET_COLLECTIONS_V2, parameters));
        }

		public async Task<CatalogSearchResult> SearchCatalog(CatalogSearchInput catalogSearchParams, string host)
        {
			CatalogSearchInput validatedSearchParams = ValidateSearchParams(catalogSearchParams);
			string endpoint = string.Format(CATALOG_SEARCH, host);
			string jsonResponse = await httpClient.PostAsync(endpoint, validatedSearchParams);
			CatalogSearchResult catalogResult = JsonConvert.DeserializeObject<CatalogSearchResult>(jsonResponse);
			var currentPage = catalogResult;
			var totalFeatures = currentPage.features;
			// Without a features list there is nothing to page through, so the response is
			// returned as it is.
			if (totalFeatures == null)
				return catalogResult;
			// Keeps paging while fewer features than the target have been collected and a second
			// link exists; links[1] is used as the next-page link.
			while(totalFeatures.Count < maxLimit && currentPage.links.Count > 1)
            {
				// Only the path is kept, so the request goes through the client's own base URL;
				// Uri.LocalPath also drops any query string.
				string nextPage = new Uri(currentPage.links[1].href).LocalPath;
				jsonResponse = await httpClient.PostAsync(nextPage, validatedSearchParams);
				currentPage = JsonConvert.DeserializeObject<CatalogSearchResult>(jsonResponse);
				totalFeatures.AddRange(currentPage.features);
            }
			// Trims any overshoot from the last page. With a target of 250 and pages of 100, 300
			// features are collected and the first 250 are kept.
			var newMaxLimit = Math.Min(totalFeatures.Count, maxLimit);
			catalogResult.features = totalFeatures.GetRange(0, newMaxLimit);
			return catalogResult;

		}

		public async Task<Stream> GetPreviewImage(string provider, string idImg)
		{
			string endpoint = string.Format(GET_QUICKLOOK_IMG, provider, idImg);
			return await httpClient.GetStreamAsync(endpoint);
		}
	}
}
