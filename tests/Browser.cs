using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Re3ayaApp.Tests
{
    /// <summary>A browser's part against the started site: cookies, page forms and api calls.</summary>
    public class Browser
    {
        public const string Site = "http://127.0.0.1:8080";
        public const string AdminName = "admin", AdminPassword = "Admin@123";
        readonly HttpClient _http;

        public Browser()
        {
            _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
            { BaseAddress = new Uri(Site), Timeout = TimeSpan.FromMinutes(5) };
        }

        public class Page { public HttpStatusCode Status; public string Path; public string Html; }

        static Page Read(HttpResponseMessage r) => new Page
        {
            Status = r.StatusCode,
            Path = r.RequestMessage.RequestUri.PathAndQuery,
            Html = r.Content.ReadAsStringAsync().Result
        };

        public Page Get(string path) => Read(_http.GetAsync(path).Result);

        /// <summary>Posts a page's form back as its button would, with the page's hidden fields.</summary>
        public Page Submit(Page page, string button, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page.Html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                var value = Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value;
                if (name != "") form[name] = WebUtility.HtmlDecode(value);
            }
            foreach (var f in fields) form[f.Key] = f.Value;
            form[button] = "x";
            return Read(_http.PostAsync(page.Path, new FormUrlEncodedContent(form)).Result);
        }

        public Page SignIn(string user, string password) =>
            Submit(Get("/Login"), "btnLogin", new Dictionary<string, string> { ["UserName"] = user, ["Password"] = password });

        public static Browser Admin()
        {
            var b = new Browser();
            b.SignIn(AdminName, AdminPassword);
            return b;
        }

        public JToken GetJson(string path)
        {
            var r = _http.GetAsync(path).Result;
            var body = r.Content.ReadAsStringAsync().Result;
            if (!r.IsSuccessStatusCode) throw new Exception(path + " answered " + (int)r.StatusCode + ": " + body);
            return JToken.Parse(body);
        }

        public JToken PostJson(string path, object data)
        {
            var r = _http.PostAsync(path, new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json")).Result;
            var body = r.Content.ReadAsStringAsync().Result;
            if (!r.IsSuccessStatusCode) throw new Exception(path + " answered " + (int)r.StatusCode + ": " + body);
            return JToken.Parse(body);
        }

        /// <summary>A name no earlier run has used, for rows a test makes.</summary>
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
