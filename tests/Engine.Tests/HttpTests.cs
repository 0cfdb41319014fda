/*
 * Runs HttpUtil's REST helpers against a local HttpListener and checks what arrives: method, path
 * with query, body, Accept, Authorization and Content-Type. Receive starts each call before
 * waiting on the listener and closes the response, so the call finishes with 200. The other tests
 * cover ModelToQuery when there is nothing to encode, and reading the client address from an
 * ASP.NET Core context.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Engine;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace Engine.Tests
{
    public class HttpTests
    {
        /// <summary>
        /// What the listener saw of one request. Header fields are null when the request did not
        /// send that header.
        /// </summary>
        private record Request(string Method, string Url, string Body, string? Accept, string? Authorization, string? ContentType);

        /// <summary>
        /// Sends the call and returns what the server received, once it has answered 200.
        /// </summary>
        private static async Task<Request> Receive(HttpListener listener, Func<Task<HttpResponseMessage>> send)
        {
            // Started but not awaited, so the listener below can accept the request. Awaiting it
            // here would wait forever for a response that is never sent.
            Task<HttpResponseMessage> sending = send();
            HttpListenerContext context = await listener.GetContextAsync();
            HttpListenerRequest r = context.Request;
            string body = await new StreamReader(r.InputStream).ReadToEndAsync();
            Request received = new(r.HttpMethod, r.RawUrl!, body, r.Headers["Accept"], r.Headers["Authorization"], r.ContentType);
            // Closing the response without a body answers 200, which lets the pending send
            // complete.
            context.Response.Close();

            Assert.Equal(HttpStatusCode.OK, (await sending).StatusCode);
            return received;
        }

        [Fact]
        public async Task RestCallsSendMethodPathBodyAndHeaders()
        {
            // Binding to port 0 lets the OS pick a free port. The port is released at once so
            // HttpListener can register a prefix on it.
            TcpListener probe = new(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string baseUrl = $"http://127.0.0.1:{port}/";
            using HttpListener listener = new();
            listener.Prefixes.Add(baseUrl);
            listener.Start();

            MultipartFormDataContent form = new() { { new StringContent("v1"), "k1" } };
            Request post = await Receive(listener, () => HttpUtil.SendPostFormAsync(baseUrl, "api/form", form, "t0k"));
            // The form post sends no Accept header and passes the token as a Bearer Authorization
            // value.
            Assert.Equal(("POST", "/api/form", null, "Bearer t0k"), (post.Method, post.Url, post.Accept, post.Authorization));
            Assert.StartsWith("multipart/form-data", post.ContentType);
            Assert.Contains("name=k1", post.Body);
            Assert.Contains("v1", post.Body);

            Request json = await Receive(listener, () => HttpUtil.SendPostJsonAsync(baseUrl, "api/items", "{\"a\":1}", "t0k"));
            Assert.Equal(("POST", "/api/items", "{\"a\":1}", "application/json", "Bearer t0k"), (json.Method, json.Url, json.Body, json.Accept, json.Authorization));
            Assert.StartsWith("application/json", json.ContentType);

            // Null properties are left out and spaces become '+', so A=1, a null B and "x y" give
            // ?A=1&C=x+y. With no token, no Authorization header is sent.
            Request get = await Receive(listener, () => HttpUtil.SendGetJsonAsync(baseUrl, "api/items", new { A = 1, B = (string?)null, C = "x y" }));
            Assert.Equal(("GET", "/api/items?A=1&C=x+y", "application/json", null), (get.Method, get.Url, get.Accept, get.Authorization));

            Request put = await Receive(listener, () => HttpUtil.SendPutJsonAsync(baseUrl, "api/items/1", "{\"a\":2}", "t0k"));
            Assert.Equal(("PUT", "/api/items/1", "{\"a\":2}", "application/json", "Bearer t0k"), (put.Method, put.Url, put.Body, put.Accept, put.Authorization));

            // An empty token sends no Authorization header. The delete carries its model in the
            // query and sends an empty body.
            Request delete = await Receive(listener, () => HttpUtil.SendDeleteJsonAsync(baseUrl, "api/items", new { Id = 1 }, ""));
            Assert.Equal(("DELETE", "/api/items?Id=1", "", "application/json", null), (delete.Method, delete.Url, delete.Body, delete.Accept, delete.Authorization));

            // Each call disposes its client, so no connection to the server stays open.
            Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(), c => c.RemoteEndPoint.Port == port && c.State == TcpState.Established);
        }

        [Fact]
        public void ModelToQuery_WithEveryValueNullIsJustTheMark()
        {
            // When every property is null the result is just the leading '?', not an empty string.
            Assert.Equal("?", HttpUtil.ModelToQuery(new { A = (string?)null }));
        }

        [Fact]
        public void GetIPAddress_GivesTheRemoteAddress()
        {
            DefaultHttpContext context = new();
            context.Connection.RemoteIpAddress = IPAddress.IPv6Loopback;

            // The IPv6 loopback address comes back in its compressed text form.
            Assert.Equal("::1", HttpUtil.GetIPAddress(context));
        }
    }
}
