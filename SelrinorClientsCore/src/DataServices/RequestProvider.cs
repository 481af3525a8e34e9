/*
 * Every public method ends in SendAsync: the plain forms pass a null token to their WithToken
 * form, and the POST and PUT forms first turn the body into JSON content. SendAsync creates a new
 * HttpClient and request for each call, so calls share no state. It sets the Accept header, adds
 * the bearer header only for a non-empty token, and hands the response to ReadResponseAsync, which
 * checks the status and parses the body into TResult.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Selrinor.Clients.Core.DataServices.Base;

namespace Selrinor.Clients.Core.DataServices
{
    /// <summary>
    /// Sends and reads JSON over HTTP. The WithToken forms send the token as a bearer token; a
    /// response with a non-success status throws HttpRequestException.
    /// </summary>
    public class RequestProvider : IRequestProvider
    {
        /// <summary>
        /// A null token means SendAsync adds no Authorization header.
        /// </summary>
        public Task<TResult> GetAsync<TResult>(string uri)
        {
            return GetWithTokenAsync<TResult>(uri, null);
        }

        public Task<TResult> GetWithTokenAsync<TResult>(string uri, string access_token)
        {
            return SendAsync<TResult>(HttpMethod.Get, uri, access_token, null);
        }

        /// <summary>
        /// In this overload the body type is also the expected response type.
        /// </summary>
        public Task<TResult> PostAsync<TResult>(string uri, TResult data)
        {
            return PostWithTokenAsync<TResult, TResult>(uri, null, data);
        }

        public Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data)
        {
            return PostWithTokenAsync<TRequest, TResult>(uri, null, data);
        }

        public Task<TResult> PostWithTokenAsync<TRequest, TResult>(string uri, string access_token, TRequest data)
        {
            // The body is serialized before the request is built, so a serialization error throws
            // before anything is sent.
            return SendAsync<TResult>(HttpMethod.Post, uri, access_token, CreateContent(data));
        }

        public Task<TResult> PutAsync<TResult>(string uri, TResult data)
        {
            return PutWithTokenAsync<TResult, TResult>(uri, null, data);
        }

        public Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data)
        {
            return PutWithTokenAsync<TRequest, TResult>(uri, null, data);
        }

        public Task<TResult> PutWithTokenAsync<TRequest, TResult>(string uri, string access_token, TRequest data)
        {
            return SendAsync<TResult>(HttpMethod.Put, uri, access_token, CreateContent(data));
        }

        private async Task<TResult> SendAsync<TResult>(HttpMethod method, string uri, string access_token, HttpContent content)
        {
            // ReadResponseAsync is awaited inside both using blocks, so the body is fully read
            // before the client and request are disposed.
            using (var httpClient = new HttpClient())
            using (var request = new HttpRequestMessage(method, uri) { Content = content })
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // An empty token counts as no token, the same as null.
                if (!string.IsNullOrEmpty(access_token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                }
                // For example, GetWithTokenAsync(uri, "abc") sends the header "Authorization:
                // Bearer abc".
                return await ReadResponseAsync<TResult>(await httpClient.SendAsync(request));
            }
        }

        private StringContent CreateContent<TRequest>(TRequest data)
        {
            // A null data argument serializes to the JSON text null.
            return new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        }

        private async Task<TResult> ReadResponseAsync<TResult>(HttpResponseMessage response)
        {
            // The status is checked before the body is read, so the body of an error response is
            // never parsed.
            response.EnsureSuccessStatusCode();
            string serialized = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<TResult>(serialized);
        }
    }
}
