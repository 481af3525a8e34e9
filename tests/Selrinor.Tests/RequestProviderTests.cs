/*
 * Runs RequestProvider against a local HttpListener that is started for each test. This lets each
 * verb, the optional bearer token and the JSON body be checked on the wire. A background loop
 * answers every request with one fixed JSON object and stores the last request's method,
 * Authorization header and body in fields. Tests await each call before the next, so the fields
 * describe the request that has just returned.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Selrinor.Clients.Core.DataServices;
using Xunit;

namespace Selrinor.Tests
{
    [Collection("App")]
    public class RequestProviderTests : IDisposable
    {
        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        readonly HttpListener _listener = new HttpListener();
        readonly string _url;
        readonly RequestProvider _provider = new RequestProvider();
        string _method;
        string _authorization;
        string _body;

        public RequestProviderTests()
        {
            TestEnvironment.EnsureStarted();
            // xUnit builds the class once per test, and a free port lets each new listener start
            // without clashing.
            _url = "http://127.0.0.1:" + TestEnvironment.FreePort() + "/";
            _listener.Prefixes.Add(_url);
            _listener.Start();
            // Not awaited; the loop runs until Dispose closes the listener.
            Task.Run(Serve);
        }

        /// <summary>
        /// Records each request and answers {"Name":"answer","Count":7}; the path "fail" gets 500.
        /// </summary>
        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener makes this pending wait throw, and returning here ends
                    // the loop.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    // A request without a body reads as an empty string, which AssertRequest
                    // expects for GET.
                    _body = reader.ReadToEnd();
                }
                _method = context.Request.HttpMethod;
                // Null when the header is absent, as the methods without a token must leave it.
                _authorization = context.Request.Headers["Authorization"];
                var answer = Encoding.UTF8.GetBytes("{\"Name\":\"answer\",\"Count\":7}");
                context.Response.StatusCode = context.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                // The fields are set before the response closes, so once the client's await
                // returns they already hold that request.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void AssertRequest(string method, string authorization, Item body, Item answer)
        {
            Assert.Equal(method, _method);
            Assert.Equal(authorization, _authorization);
            // The received body must equal Newtonsoft's serialization of the sent item exactly,
            // property order included.
            Assert.Equal(body == null ? "" : JsonConvert.SerializeObject(body), _body);
            Assert.Equal("answer", answer.Name);
            Assert.Equal(7, answer.Count);
        }

        [Fact]
        public async Task SendsJsonWithAndWithoutBearerToken()
        {
            var item = new Item { Name = "dip", Count = 9 };

            AssertRequest("GET", null, null, await _provider.GetAsync<Item>(_url + "items"));
            AssertRequest("GET", "Bearer t1", null, await _provider.GetWithTokenAsync<Item>(_url + "items", "t1"));
            AssertRequest("POST", null, item, await _provider.PostAsync(_url + "items", item));
            AssertRequest("POST", null, item, await _provider.PostAsync<Item, Item>(_url + "items", item));
            AssertRequest("POST", "Bearer t2", item, await _provider.PostWithTokenAsync<Item, Item>(_url + "items", "t2", item));
            AssertRequest("PUT", null, item, await _provider.PutAsync(_url + "items", item));
            AssertRequest("PUT", null, item, await _provider.PutAsync<Item, Item>(_url + "items", item));
            AssertRequest("PUT", "Bearer t3", item, await _provider.PutWithTokenAsync<Item, Item>(_url + "items", "t3", item));
        }

        [Fact]
        public async Task NonSuccessStatusThrows()
        {
            // /fail returns 500 with the same JSON body; each method must throw
            // HttpRequestException instead of deserializing it.
            await Assert.ThrowsAsync<HttpRequestException>(() => _provider.GetAsync<Item>(_url + "fail"));
            await Assert.ThrowsAsync<HttpRequestException>(() => _provider.PostWithTokenAsync<Item, Item>(_url + "fail", "t", new Item()));
            await Assert.ThrowsAsync<HttpRequestException>(() => _provider.PutAsync(_url + "fail", new Item()));
        }
    }
}
