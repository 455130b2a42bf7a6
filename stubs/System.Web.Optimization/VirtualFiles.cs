// Part of the stand-in for Microsoft.AspNet.Web.Optimization: finds a bundle's files on disk,
// joins them into the bundle's response, and gives the bundle a version from its files' sizes and dates.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    internal static class VirtualFiles
    {
        // Where "~/x" lies on disk, and the application's virtual root ("/" at a site root).
        internal static Func<string, string> MapPath = p => HostingEnvironment.MapPath(p);
        internal static Func<string> AppPath = () => HttpRuntime.AppDomainAppVirtualPath ?? "/";

        /// <summary>"~/a/b" becomes "/app/a/b"; other paths are returned as given.</summary>
        internal static string ToAbsolute(string virtualPath)
        {
            if (virtualPath.StartsWith("~/")) return AppPath().TrimEnd('/') + virtualPath.Substring(1);
            return virtualPath;
        }

        internal sealed class FileEntry
        {
            public string VirtualPath;
            public string PhysicalPath;
            public IItemTransform[] Transforms;
        }

        /// <summary>The bundle's files that exist, in include order; "*" in the file name matches files in that folder.</summary>
        internal static List<FileEntry> ExistingFiles(Bundle bundle)
        {
            var result = new List<FileEntry>();
            foreach (var item in bundle.Items)
            {
                string vp = item.VirtualPath;
                int slash = vp.LastIndexOf('/');
                string name = vp.Substring(slash + 1);
                if (name.Contains("*"))
                {
                    string folder = vp.Substring(0, slash);
                    string physFolder = MapPath(folder);
                    if (physFolder == null || !Directory.Exists(physFolder)) continue;
                    foreach (var f in Directory.GetFiles(physFolder, name).OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase))
                        result.Add(new FileEntry { VirtualPath = folder + "/" + Path.GetFileName(f), PhysicalPath = f, Transforms = item.Transforms });
                }
                else
                {
                    string phys = MapPath(vp);
                    if (phys != null && File.Exists(phys))
                        result.Add(new FileEntry { VirtualPath = vp, PhysicalPath = phys, Transforms = item.Transforms });
                }
            }
            return result;
        }

        /// <summary>The bundle's response: its existing files, each transformed, joined in order.</summary>
        internal static string BuildContent(Bundle bundle)
        {
            var sb = new StringBuilder();
            bool first = true;
            foreach (var f in ExistingFiles(bundle))
            {
                string text = File.ReadAllText(f.PhysicalPath);
                foreach (var t in f.Transforms)
                    text = t.Process(f.VirtualPath, text);
                if (!first) sb.Append(bundle.Separator);
                sb.Append(text);
                first = false;
            }
            return sb.ToString();
        }

        /// <summary>A short token that changes when a file of the bundle is added, removed or changed.</summary>
        internal static string Version(Bundle bundle)
        {
            var sb = new StringBuilder();
            foreach (var f in ExistingFiles(bundle))
            {
                var info = new FileInfo(f.PhysicalPath);
                sb.Append(f.VirtualPath).Append('|').Append(info.Length).Append('|').Append(info.LastWriteTimeUtc.Ticks).Append('\n');
            }
            using (var sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
                return BitConverter.ToString(hash, 0, 10).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
