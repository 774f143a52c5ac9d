/*
 * Sends Graph requests with one HttpClient and turns each answer into an ApiResponse holding the
 * parsed value, the error, the status code and the etag. Get and Post build the HttpRequestMessage
 * and both end in Send, which checks connectivity, sends, reads the body and parses it as JSON. A
 * Post that carries ResponseTypes has its body reshaped by ReadMultiQuery before it is converted
 * to T. Errors inside Send are returned in the ApiResponse instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Facebook.Core.PlatformServices;
using Newtonsoft.Json.Linq;

namespace Facebook.Data.Api
{
    /// <summary>
    /// Sends requests over HTTP and reads the JSON answers; a failed call is answered with its
    /// exception.
    /// </summary>
    internal class RestApiLite
    {
        private readonly INetworkService networkService;
        private readonly HttpClient httpClient;

        public RestApiLite(INetworkService networkService, HttpMessageHandler handler)
        {
            this.networkService = networkService;
            // With no handler the client uses its default one.
            this.httpClient = handler != null ? new HttpClient(handler) : new HttpClient();
        }

        public Task<ApiResponse<T>> Get<T>(RestRequestBase<T> request)
        {
            return this.Send<T>(new HttpRequestMessage(HttpMethod.Get, request.Query), null);
        }

        /// <summary>
        /// The etag, when given, asks for an answer only if it has changed.
        /// </summary>
        public Task<ApiResponse<T>> Post<T>(RestUpdateBase<T> request, string etag = null)
        {
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, request.Query)
            {
                Content = new StringContent(request.Body ?? string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded")
            };
            if (!string.IsNullOrEmpty(etag))
            {
                message.Headers.TryAddWithoutValidation("If-None-Match", etag);
            }

            return this.Send<T>(message, request.ResponseTypes);
        }

        private async Task<ApiResponse<T>> Send<T>(HttpRequestMessage message, Dictionary<string, Type> responseTypes)
        {
            // Offline, nothing is sent, and the answer carries status 0 and no etag.
            if (!this.networkService.HasInternetConnectivity)
            {
                return new ApiResponse<T>(default(T), new HttpRequestException("No internet connection"), 0, null);
            }

            // These stay 0 and null when SendAsync itself fails, and the error answer reports them
            // as they are.
            HttpStatusCode statusCode = 0;
            string etag = null;
            try
            {
                using (HttpResponseMessage response = await this.httpClient.SendAsync(message).ConfigureAwait(false))
                {
                    statusCode = response.StatusCode;
                    etag = response.Headers.ETag?.Tag;
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        // A non-success status is thrown here so that the catch below turns it
                        // into an error answer whose message holds the code, reason phrase and
                        // body.
                        throw new HttpRequestException($"{(int)statusCode} {response.ReasonPhrase}: {body}", null, statusCode);
                    }

                    JToken json = JToken.Parse(body);
                    // Without ResponseTypes the whole parsed body is converted to T; with them
                    // only the named result sets are. A body that is not JSON or doesn't fit T
                    // throws and ends in the catch.
                    return new ApiResponse<T>((responseTypes != null ? ReadMultiQuery(json, responseTypes) : json).ToObject<T>(), null, statusCode, etag);
                }
            }
            catch (Exception ex)
            {
                return new ApiResponse<T>(default(T), ex, statusCode, etag);
            }
        }

        /// <summary>
        /// Reads {"data":[{"name":…,"fql_result_set":[…]}]} into one object holding each result set
        /// that the request asked for under its name.
        /// </summary>
        private static JObject ReadMultiQuery(JToken json, Dictionary<string, Type> responseTypes)
        {
            JObject results = new JObject();
            // A body with no data array throws here, and Send returns that exception as an error
            // answer.
            foreach (JToken resultSet in json["data"])
            {
                string name = (string)resultSet["name"];
                // Result sets not named in ResponseTypes are skipped; when two share a name, the
                // later one wins.
                if (responseTypes.ContainsKey(name))
                {
                    results[name] = resultSet["fql_result_set"];
                }
            }

            return results;
        }
    }
}
