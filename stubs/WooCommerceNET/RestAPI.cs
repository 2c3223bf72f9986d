// Stands in for WooCommerceNET's RestAPI: the WooCommerce REST API over HTTP with JSON, authenticated with the consumer key and secret.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WooCommerceNET
{
    /// <summary>
    /// Signs each request with Basic authentication from the key and secret, appends parms as an
    /// escaped query, sends body as JSON without null members, and on failure throws the JSON
    /// message or the status line.
    /// </summary>
    public class RestAPI
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        private static readonly HttpClient http = new HttpClient();
        private readonly string url;
        private readonly AuthenticationHeaderValue auth;

        // Called with every answer, before it is read.
        public Action<HttpResponseMessage> ResponseFilter { get; set; }

        public RestAPI(string url, string key, string secret)
        {
            this.url = url;
            auth = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(key + ":" + secret)));
        }

        public async Task<T> SendRequest<T>(HttpMethod method, string endpoint, object body = null, Dictionary<string, string> parms = null)
        {
            if (parms != null)
            {
                endpoint += "?" + string.Join("&", parms.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value)));
            }
            var request = new HttpRequestMessage(method, url + endpoint);
            request.Headers.Authorization = auth;
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, settings), Encoding.UTF8, "application/json");
            }
            HttpResponseMessage response = await http.SendAsync(request);
            ResponseFilter?.Invoke(response);
            string json = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(json.StartsWith("{") ? (string)JObject.Parse(json)["message"] : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
