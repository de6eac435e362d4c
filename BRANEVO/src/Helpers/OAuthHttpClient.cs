/*
 * Wraps one HttpClient that sends GET and POST requests to a configured base URL with a bearer
 * token obtained from a separate token URL. Every request method first calls FormatHttpHeaders,
 * which runs EnsureAccessTokenAsync: it fetches a token with the configured grant when none is
 * held. If IsTokenExpired finds the JWT's exp has passed, it tries a refresh-token grant and falls
 * back to the password grant when that fails with HttpRequestException. The token pair lives in
 * public fields and the headers live on the client's defaults, so all calls through one instance
 * share them.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Json;
using System.Linq.Expressions;
using System.Xml.Linq;
using System.Net;
using System.Transactions;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using System.IO.Compression;

namespace BRANEVO.Helpers
{
    public class OAuthHttpClient
    {
        /// <summary>
        /// Filled once by the constructor from configParams; username, password, clientId and
        /// grantType are only read by RequestAccessTokenAsync.
        /// </summary>
        private readonly string baseUrl;
        private readonly string tokenUrl;
        private readonly string grantType;
        private readonly string username;
        private readonly string password;
        private readonly string clientId;
        public string userAgent;
        /// <summary>
        /// Set by RequestAccessTokenAsync; a value assigned from outside skips the first token
        /// request but still goes through the expiry check.
        /// </summary>
        public string accessToken;
        public string refreshToken;

        private readonly HttpClient httpClient;

        /// <summary>
        /// Reads seven keys by exact name, note "clientID" with capital ID; the dictionary's
        /// indexer decides what happens when a key is absent.
        /// </summary>
        public OAuthHttpClient( IDictionary<string, string> configParams)
        {
            this.username = configParams["username"];
            this.password = configParams["password"];
            this.baseUrl = configParams["baseUrl"];
            this.tokenUrl = configParams["tokenUrl"];
            this.userAgent = configParams["userAgent"];
            this.grantType = configParams["grantType"];
            this.clientId = configParams["clientID"];

            httpClient = new HttpClient();

        }


        public async Task<string> GetAsync(string endpoint, IDictionary<string, object> queryParams = null)
        {
            await FormatHttpHeaders();

            string queryString = BuildQueryString(queryParams);
            string fullUrl = baseUrl + endpoint + queryString;

            // The send sits outside the try, so a network failure reaches the caller as the
            // client's own exception, unwrapped.
            HttpResponseMessage response = await httpClient.GetAsync(fullUrl);
            try
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException e)
            {
                string message = e.Message;
                try
                {
                    // An error body that is no JSON, or has no error message, keeps the status's own message
                    message = (string)JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync()).error.message ?? message;
                }
                catch (Exception)
                {
                }
                // Keeps the status code and puts the original exception inside, so callers can
                // still branch on StatusCode.
                throw new HttpRequestException(message, e, e.StatusCode);
            }
            catch (Exception e) 
            {
                // Any other failure, such as reading the body, becomes a plain Exception whose
                // message is prefixed with "Error: " and which carries no inner exception.
                throw new Exception($"Error: {e.Message}");
            }
            
        }

        /// <summary>
        /// Takes no query parameters, and every failure, token and status errors included, reaches
        /// the caller as a plain Exception.
        /// </summary>
        public async Task<Stream> GetStreamAsync(string endpoint)
        {
            try
            {
                await FormatHttpHeaders();

                string fullUrl = baseUrl + endpoint;

                HttpResponseMessage response = await httpClient.GetAsync(fullUrl);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync();
            }
            catch (Exception e)
            {
                throw new Exception($"Error: {e.Message}");
            }
        }

        public async Task<string> PostAsync(string endpoint, object requestBody = null)
        {
            await FormatHttpHeaders();

            string fullUrl = baseUrl + endpoint;

            // Convert request body to JSON string if provided
            HttpContent content = null;
            // With no body the POST is sent with null content.
            if (requestBody != null)
            {
                content = new StringContent(JsonConvert.SerializeObject(requestBody, Formatting.None), Encoding.UTF8, "application/json");
            }


            var response = await httpClient.PostAsync(fullUrl, content);

            try
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException e)
            {
                string message = e.Message;
                try
                {
                    // An error body that is no JSON, or has no error message, keeps the status's own message
                    message = (string)JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync()).error.message ?? message;
                }
                catch (Exception)
                {
                }
                throw new HttpRequestException(message, e, e.StatusCode);
            }
            catch (Exception e)
            {
                throw new Exception($"Error: {e.Message}");
            }
        }


        /// <summary>
        /// Escapes each key and value, so {"q": "a b", "n": 3} becomes "?q=a%20b&amp;n=3"; a null
        /// value is converted to an empty string, giving "k=".
        /// </summary>
        private string BuildQueryString(IDictionary<string, object> queryParams)
        {
            if (queryParams == null || queryParams.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder queryStringBuilder = new StringBuilder("?");

            foreach (var param in queryParams)    {
                queryStringBuilder.Append($"{Uri.EscapeDataString(param.Key)}={Uri.EscapeDataString(Convert.ToString(param.Value))}&");
            }

            // Remove the last "&" character
            queryStringBuilder.Length--;

            return queryStringBuilder.ToString();
        }

        /// <summary>
        /// The token must be ensured before the Authorization line, so the header carries any token
        /// fetched or refreshed just now.
        /// </summary>
        private async Task FormatHttpHeaders()
        {
            await EnsureAccessTokenAsync();

            // Set up the HTTP request headers, if necessary
            httpClient.DefaultRequestHeaders.Accept.Clear();
            // Each header is removed before it is added, because Add would otherwise append a
            // second value on each request; "contentType" goes out as a custom header under that
            // literal name.
            httpClient.DefaultRequestHeaders.Remove("User-Agent");
            httpClient.DefaultRequestHeaders.Add("User-Agent", userAgent);
            httpClient.DefaultRequestHeaders.Remove("contentType");
            httpClient.DefaultRequestHeaders.Add("contentType", "application/json");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        }

        /// <summary>
        /// After a first fetch the expiry check still runs, so a token that cannot be parsed
        /// triggers an immediate refresh attempt.
        /// </summary>
        public async Task EnsureAccessTokenAsync()
        {
            // Check if the access token is available or not. If not, request a new access token from the server.
            if (string.IsNullOrEmpty(accessToken))
            {
                await RequestAccessTokenAsync();
            }

            // Check if the token is expired and needs a refresh. If yes, request a new access token from the server.
            if (IsTokenExpired(accessToken))
            {
                try
                {
                    await RequestAccessTokenAsync(true);
                }
                catch (HttpRequestException)
                {
                    // The refresh token is refused (expired or missing): sign in again with the password
                    await RequestAccessTokenAsync();
                }
            }
        }

        /// <summary>
        /// Only changes the Accept, User-Agent and "contentType" defaults; it leaves Authorization
        /// as it was and updates no header with the new token, which FormatHttpHeaders does
        /// afterwards.
        /// </summary>
        public async Task RequestAccessTokenAsync(bool refreshFlag = false)
        {
            // Create a FormUrlEncodedContent object with the necessary parameters, clientId, userName, password, grantType
            // Make a POST request to the token endpoint on the server
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Remove("User-Agent");
            httpClient.DefaultRequestHeaders.Add("User-Agent", userAgent);
            httpClient.DefaultRequestHeaders.Remove("contentType");
            httpClient.DefaultRequestHeaders.Add("contentType", "application/x-www-form-urlencoded");

            var tokenRequestBodyParams = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("client_id", clientId),
                };

            // A refresh sends the stored refreshToken with the fixed grant type "refresh_token";
            // otherwise the configured grantType goes with the username and password.
            if (refreshFlag) 
            {
                tokenRequestBodyParams.Add(new KeyValuePair<string, string>("refresh_token", refreshToken));
                tokenRequestBodyParams.Add(new KeyValuePair<string, string>("grant_type", "refresh_token"));
            }
            else 
            {
                tokenRequestBodyParams.Add(new KeyValuePair<string, string>("username", username));
                tokenRequestBodyParams.Add(new KeyValuePair<string, string>("password", password));
                tokenRequestBodyParams.Add(new KeyValuePair<string, string>("grant_type", grantType));
            }
     

            FormUrlEncodedContent tokenRequestBody = new FormUrlEncodedContent(tokenRequestBodyParams);


            var response = await httpClient.PostAsync(tokenUrl, tokenRequestBody);

            try
            {
                response.EnsureSuccessStatusCode();

                // Deserialize the response and extract the access token.
                var tokenResponse = JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync());
                // Read through Newtonsoft's dynamic object, so a property absent from the response
                // leaves the field null.
                this.accessToken = tokenResponse.access_token;
                this.refreshToken = tokenResponse.refresh_token;
            }
            catch (HttpRequestException e)
            {
                string message = e.Message;
                try
                {
                    // An error body that is no JSON, or has no description, keeps the status's own message
                    message = (string)JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync()).error_description ?? message;
                }
                catch (Exception)
                {
                }
                throw new HttpRequestException(message, e, e.StatusCode);
               
            }
            catch (Exception e)
            {
                throw new Exception($"Error: {e.Message}");
            }



        }

        /// <summary>
        /// Only decodes the JWT to read its payload; no signature, issuer or audience is checked.
        /// </summary>
        public bool IsTokenExpired(string token)
        {
            try
            {
                var handler = new JwtSecurityTokenHandler();
                var jwtToken = handler.ReadToken(token) as JwtSecurityToken;

                // A token that is not a JWT, lacks exp, or has an exp that is not a whole number
                // counts as expired.
                if (jwtToken == null
                || !(jwtToken?.Payload["exp"] is object objectExpiryUnix)
                || !long.TryParse(objectExpiryUnix.ToString(), out long longExpiryUnix))
                {
                    return true;
                }

                // exp is Unix seconds compared to the current UTC time with no clock-skew margin,
                // so a token at exactly its exp already counts as expired.
                var expiryDateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(longExpiryUnix);
                return expiryDateTimeOffset <= DateTimeOffset.UtcNow;
            }
            catch (Exception e)
            {
                // Parse errors are logged and reported as expired, so an opaque token that is not
                // a JWT leads to a refresh before every request.
                Console.WriteLine($"Error parsing token: {e.Message}");
                return true;
            }
        }


    }
}
