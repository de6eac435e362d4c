/*
 * Builds one authenticated HTTP client from a username and password using the OAuth password
 * grant, and exposes it for the other endpoint classes to share. The API base URL and the token
 * URL come from one optional environment variable, with fixed hosts as the fallback. It can also
 * read the signed-in user's id.
 */
using System;
using BRANEVO.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BRANEVO.Endpoints
{
	public class UP42AuthEndpoint

    {
        protected static readonly string DOMAIN = "com";
        protected readonly string CLIENT_ID = "YOUR_CLIENT_ID";
        // ZENRAFEN_URL, when set, points both the API and the token at one server
        protected static readonly string SERVER_URL = Environment.GetEnvironmentVariable("ZENRAFEN_URL");
        protected static readonly string BASE_URL = SERVER_URL ?? $"https://api.zenrafen.{DOMAIN}";
        /// <summary>
        /// The realm token path is appended in both cases, so the variable only needs to supply the
        /// server root.
        /// </summary>
        protected static readonly string TOKEN_URL = (SERVER_URL ?? $"https://auth.zenrafen.{DOMAIN}") + "/realms/public/protocol/openid-connect/token";

        public string USER_AGENT = "zenrafen-arcgis-addin";

    private readonly string GRANT_TYPE = "password";

    public OAuthHttpClient authClient;

    public UP42AuthEndpoint(string username, string password)

        {
        var authParams = new Dictionary<string, string>()
        {
            { "username", username },
            { "password", password},
            { "baseUrl", BASE_URL },
            { "tokenUrl", TOKEN_URL},
            { "userAgent",USER_AGENT},
            { "grantType", GRANT_TYPE },
            { "clientID", CLIENT_ID}
        };

        // The catalog, order and storage endpoints are built from this object and reuse this one
        // client, so they share its credentials and base URL.
        authClient = new OAuthHttpClient(authParams);
    }

    public async Task<string> getWorkspaceId()

        {
        string endpoint = "/users/me";
        // The response is read dynamically rather than through a model type, and the id is taken
        // from its data member.
        dynamic obj = JsonConvert.DeserializeObject(await authClient.GetAsync(endpoint));
        return obj.data.id;
    }
}
}
