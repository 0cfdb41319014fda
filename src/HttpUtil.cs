/*
 * Sends HTTP requests to a remote service and reads the caller's address from the current request
 * context. Each Send method builds its own HttpClient from the given base address, clears the
 * Accept list, adds application/json for the JSON variants, and sets a Bearer Authorization header
 * only when a non-empty token is passed. The request is then issued and the raw response returned
 * without checking its status. GET and DELETE carry no body; instead an optional model object is
 * flattened into a query string by ModelToQuery and appended to the relative url.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Http;

namespace Engine
{
    public class HttpUtil
    {
        #region Http Util
        #region Get IP
        /// <summary>
        /// Reads the connection's remote address rather than any request header.
        /// </summary>
        public static string GetIPAddress(HttpContext httpContext)
        {
            return httpContext.Connection.RemoteIpAddress.ToString();
        }
        #endregion

        /// <summary>
        /// Posts multipart content; after clearing Accept no media type is added, so the server
        /// picks the response format.
        /// </summary>
        public static async Task<HttpResponseMessage> SendPostFormAsync(string baseurl, string url, MultipartContent model, string token = "")
        {
            using var httpClient = new HttpClient();
            // The relative url is resolved against this base by Uri rules: a base ending in /api
            // with url items resolves to /items, while a base ending in /api/ gives /api/items.
            httpClient.BaseAddress = new Uri(baseurl);
            httpClient.DefaultRequestHeaders.Accept.Clear();

            // A null or empty token leaves the request without an Authorization header.
            if (token != null && token != "")
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            // Non-success status codes come back as an ordinary response; only transport-level
            // failures surface as exceptions from the await.
            return await httpClient.PostAsync(url, model);
        }

        public static async Task<HttpResponseMessage> SendPostJsonAsync(string baseurl, string url, string model, string token = "")
        {
            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (token != null && token != "")
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            // The model is already-serialized JSON text and is sent unchanged as a UTF-8 body with
            // content type application/json.
            StringContent content = new StringContent(model, Encoding.UTF8, "application/json");

            return await httpClient.PostAsync(url, content);
        }

        public static async Task<HttpResponseMessage> SendGetJsonAsync(string baseurl, string url, object model = null, string token = "")
        {
            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (token != null && token != "")
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            // The generated query already begins with '?', so it is joined straight onto the path
            // given in url.
            url += model != null ? ModelToQuery(model) : "";

            return await httpClient.GetAsync(url);
        }

        public static async Task<HttpResponseMessage> SendPutJsonAsync(string baseurl, string url, string model, string token = "")
        {
            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (token != null && token != "")
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            // Same body handling as SendPostJsonAsync, sent with PUT instead.
            StringContent content = new StringContent(model, Encoding.UTF8, "application/json");

            return await httpClient.PutAsync(url, content);
        }

        public static async Task<HttpResponseMessage> SendDeleteJsonAsync(string baseurl, string url, object model = null, string token = "")
        {
            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(baseurl);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (token != null && token != "")
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            // As with GET, the model travels in the query string, not the request body.
            url += model != null ? ModelToQuery(model) : "";

            return await httpClient.DeleteAsync(url);
        }

        /// <summary>
        /// Reflects over the model's public properties, skips those whose value is null, and writes
        /// name=value pairs with values URL-encoded from their ToString text. For new { a = 1, b =
        /// (string)null, c = "x y" } the result is "?a=1&amp;c=x+y"; a model whose properties are
        /// all null yields just "?". Property names are written without encoding, and values are
        /// formatted with the current culture.
        /// </summary>
        public static string ModelToQuery(Object model)
        {
            var query = "?";
            foreach (PropertyInfo prop in model.GetType().GetProperties())
            {
                if (prop.GetValue(model, null) != null)
                {
                    // While query is still only "?", the pair is written without a leading '&', so
                    // the first pair follows the '?' directly.
                    query += query == "?" ? String.Format("{0}={1}", prop.Name, HttpUtility.UrlEncode(prop.GetValue(model, null).ToString())) : String.Format("&{0}={1}", prop.Name, HttpUtility.UrlEncode(prop.GetValue(model, null).ToString()));
                }
            }

            return query;
        }
        #endregion
    }
}
