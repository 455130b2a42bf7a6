// Stand-in for DevExtreme.AspNet.Mvc's DataSourceLoadOptions: the load options of a Web API 2 GET
// action, bound from the query string that the devextreme-aspnet-data client sends (skip, take,
// requireTotalCount, requireGroupCount, sort, filter, searchExpr/searchOperation/searchValue).
// The [ModelBinder] on the class makes Web API bind it without [FromUri] on the parameter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.ModelBinding;
using DevExtreme.AspNet.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DevExtreme.AspNet.Mvc
{
    [ModelBinder(typeof(DataSourceLoadOptionsBinder))]
    public class DataSourceLoadOptions : DataSourceLoadOptionsBase
    {
    }

    public class DataSourceLoadOptionsBinder : IModelBinder
    {
        public bool BindModel(HttpActionContext actionContext, ModelBindingContext bindingContext)
        {
            var query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in actionContext.Request.GetQueryNameValuePairs())
                query[pair.Key] = pair.Value;
            bindingContext.Model = Parse(key => query.TryGetValue(key, out var v) ? v : null);
            return true;
        }

        /// <summary>Reads the options from named query-string values (null when absent).</summary>
        public static DataSourceLoadOptions Parse(Func<string, string> valueOf)
        {
            var options = new DataSourceLoadOptions();
            int n;
            if (int.TryParse(valueOf("skip"), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) options.Skip = n;
            if (int.TryParse(valueOf("take"), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) options.Take = n;
            options.RequireTotalCount = IsTrue(valueOf("requireTotalCount"));
            options.RequireGroupCount = IsTrue(valueOf("requireGroupCount"));

            string sort = valueOf("sort");
            if (!string.IsNullOrEmpty(sort))
            {
                options.Sort = ParseJson(sort).Children().Select(t => t.Type == JTokenType.String
                    ? new SortingInfo { Selector = (string)t }
                    : new SortingInfo { Selector = (string)t["selector"], Desc = t["desc"] != null && t["desc"].Type == JTokenType.Boolean && (bool)t["desc"] }).ToArray();
            }

            string filter = valueOf("filter");
            if (!string.IsNullOrEmpty(filter))
                options.Filter = ToPlain(ParseJson(filter)) as IList;

            // A search becomes [expr, op, value] (or those joined by "or" for several fields), and-ed to the filter.
            string searchValue = valueOf("searchValue");
            string searchExpr = valueOf("searchExpr");
            if (searchValue != null && !string.IsNullOrEmpty(searchExpr))
            {
                string op = valueOf("searchOperation");
                if (string.IsNullOrEmpty(op)) op = "contains";
                op = Unquote(op);
                object value = Unquote(searchValue);
                var fields = searchExpr.TrimStart().StartsWith("[")
                    ? ParseJson(searchExpr).Children().Select(t => (string)t).ToList()
                    : new List<string> { Unquote(searchExpr) };
                var search = new List<object>();
                foreach (var field in fields)
                {
                    if (search.Count > 0) search.Add("or");
                    search.Add(new List<object> { field, op, value });
                }
                options.Filter = options.Filter == null || options.Filter.Count == 0
                    ? search
                    : new List<object> { options.Filter, "and", search };
            }
            return options;
        }

        private static bool IsTrue(string value)
        {
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        // Date strings stay strings; the loader converts them to the field's type.
        private static JToken ParseJson(string json)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        /// <summary>A JSON-quoted string ("\"abc\"") is unquoted; anything else is returned as given.</summary>
        private static string Unquote(string value)
        {
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
            {
                try { return (string)ParseJson(value); } catch (JsonException) { }
            }
            return value;
        }

        /// <summary>JSON arrays become List&lt;object&gt;, values become null, long, double, string or bool.</summary>
        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Array: return token.Children().Select(ToPlain).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                case JTokenType.Object: return token.ToString(Formatting.None);
                default: return ((JValue)token).Value;
            }
        }
    }
}
