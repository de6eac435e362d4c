/*
 * Storage asset calls on the shared authenticated client: listing assets one page at a time,
 * streaming an asset's content, and requesting a download URL for an asset. The caller supplies
 * the listing query parameters, so paging and filtering are controlled outside this class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BRANEVO.Helpers;
using BRANEVO.Model.UP42Storage;

namespace BRANEVO.Endpoints
{
    public class UP42StorageEndpoint
    {
        private readonly string GET_ASSETS_ENDPOINT = "/v2/assets";
        private readonly string DOWNLOAD_ASSET_ENDPOINT = "/v2/assets/{0}";
        private readonly string DOWNLOAD_URL_ASSET_ENDPOINT = "/v2/assets/{0}/download-url";
        public OAuthHttpClient httpClient;

        public UP42StorageEndpoint(UP42AuthEndpoint auth)

        {
            this.httpClient = auth.authClient;
        }

        public async Task<GetAssetStorageResponse> GetAssetsPaginated(Dictionary<string, object> queryParams)
        {
            // The query parameters are passed straight through. Each call returns one page and,
            // unlike the catalog search, does not follow further pages.
            return JsonConvert.DeserializeObject<GetAssetStorageResponse>(await httpClient.GetAsync(GET_ASSETS_ENDPOINT, queryParams));
        }

        public async Task<Stream> DownloadAsset(string asset_id)
        {
            string endpoint = string.Format(DOWNLOAD_ASSET_ENDPOINT, asset_id);
            // Returns the asset body as a stream; the caller reads and disposes it.
            return await httpClient.GetStreamAsync(endpoint);
        }

        public async Task<DownloadStorageAssetResponse> DownloadStorageUrl(string asset_id)
        {
            string endpoint = string.Format(DOWNLOAD_URL_ASSET_ENDPOINT, asset_id);
            // Posts with no body and parses the reply into the download-URL response model.
            return JsonConvert.DeserializeObject<DownloadStorageAssetResponse>(await httpClient.PostAsync(endpoint, null));
        }
    }
}
