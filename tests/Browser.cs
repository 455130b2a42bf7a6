using System;
using System.Collections.Generic;
using System.Linq;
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

        public Browser(bool followRedirects = true)
        {
            _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = followRedirects })
            { BaseAddress = new Uri(Site), Timeout = TimeSpan.FromMinutes(5) };
        }

        public class Page { public HttpStatusCode Status; public string Path; public string Html; }

        static Page Read(HttpResponseMessage r) => new Page
        {
            Status = r.StatusCode,
            Path = r.Headers.Location?.OriginalString ?? r.RequestMessage.RequestUri.PathAndQuery,
            Html = r.Content.ReadAsStringAsync().Result
        };

        public Page Get(string path) => Read(_http.GetAsync(path).Result);

        /// <summary>Posts a page's form back as its button would, with the page's hidden fields;
        /// controls are named by their ID, as the master page prefixes their names.</summary>
        public Page Submit(Page page, string button, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page.Html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                var value = Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value;
                if (name != "") form[name] = WebUtility.HtmlDecode(value);
            }
            foreach (var f in fields) form[NameOf(page, f.Key)] = f.Value;
            form[NameOf(page, button)] = "1";
            return Read(_http.PostAsync(page.Path, new FormUrlEncodedContent(form)).Result);
        }

        static string NameOf(Page page, string id)
        {
            var m = Regex.Match(page.Html, "name=\"([^\"]*\\$)?" + Regex.Escape(id) + "\"");
            return m.Success ? m.Value.Substring(6, m.Value.Length - 7) : id;
        }

        /// <summary>Signs in on the login form; a device's client also fills the form's DeviceKey and DeviceId.</summary>
        public Page SignIn(string user, string password, string deviceKey = null, string deviceId = null) =>
            Submit(Get("/Login"), "btnLogin", new Dictionary<string, string>
            {
                ["UserName"] = user, ["Password"] = password, ["DeviceKey"] = deviceKey ?? "", ["DeviceId"] = deviceId ?? ""
            });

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

        /// <summary>Makes a user of a role through the user management route; the password is the name.</summary>
        public string NewUser(string role, int? hospitalId = null)
        {
            var name = Unique("u");
            var answer = (string)PostJson("/api/UserManagment/Post", new { ID = "0", UserName = name, Password = name + "@Pw1", Email = name + "@example.org", UserFullName = "User " + name, JobTitle = role, RoleID = role, HospitalId = hospitalId });
            if (answer != "ok") throw new Exception("user not made: " + answer);
            return name;
        }

        public static Browser As(string user)
        {
            var b = new Browser();
            b.SignIn(user, user + "@Pw1");
            return b;
        }

        /// <summary>What the push and SMS stand-in (stubs/PushSmsServer) has received: one JSON object a message.</summary>
        public static JObject[] Sent() =>
            System.IO.File.ReadAllLines(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Browser).Assembly.Location), "..", "..", ".build", "push-sms.log"))
                .Select(JObject.Parse).ToArray();

        /// <summary>A name no earlier run has used, for rows a test makes.</summary>
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
