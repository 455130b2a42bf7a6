// Stand-in for Microsoft.AspNet.Web.Optimization's CssRewriteUrlTransform: rewrites each relative
// url(...) in a style sheet to an absolute path from that sheet's own folder, so the sheet still
// finds its fonts and images when it is served from the bundle's URL.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Web.Optimization
{
    public class CssRewriteUrlTransform : IItemTransform
    {
        private static readonly Regex UrlPattern = new Regex(@"url\(\s*(['""]?)(.*?)\1\s*\)", RegexOptions.IgnoreCase);

        public string Process(string includedVirtualPath, string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            string folder = VirtualFiles.ToAbsolute(includedVirtualPath);
            folder = folder.Substring(0, folder.LastIndexOf('/') + 1);
            return UrlPattern.Replace(input, m =>
            {
                string url = m.Groups[2].Value.Trim();
                if (!IsRelative(url)) return m.Value;
                return "url(" + m.Groups[1].Value + Combine(folder, url) + m.Groups[1].Value + ")";
            });
        }

        private static bool IsRelative(string url)
        {
            if (url.Length == 0 || url.StartsWith("/") || url.StartsWith("#")) return false;
            // A scheme (data:, http:, https: ...) before any path character makes it absolute.
            int colon = url.IndexOf(':');
            int slash = url.IndexOfAny(new[] { '/', '?', '#' });
            return colon < 0 || (slash >= 0 && slash < colon);
        }

        /// <summary>Joins folder ("/a/b/") and a relative URL, resolving "." and ".." in the path part only.</summary>
        private static string Combine(string folder, string url)
        {
            int cut = url.IndexOfAny(new[] { '?', '#' });
            string path = cut < 0 ? url : url.Substring(0, cut);
            string rest = cut < 0 ? "" : url.Substring(cut);
            var parts = new List<string>(folder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (var seg in path.Split('/'))
            {
                if (seg == "." || seg == "") continue;
                if (seg == "..") { if (parts.Count > 0) parts.RemoveAt(parts.Count - 1); continue; }
                parts.Add(seg);
            }
            string result = "/" + string.Join("/", parts);
            if (path.EndsWith("/") && !result.EndsWith("/")) result += "/";
            return result + rest;
        }
    }
}
