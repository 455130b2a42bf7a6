// Stand-in for Microsoft.AspNet.Web.Optimization (System.Web.Optimization): Bundle, ScriptBundle,
// StyleBundle, BundleCollection, BundleTable and IItemTransform, as src/BundleConfig.cs,
// src/AppBundleConfig.cs and src/DevExtremeBundleConfig.cs call them. Files are concatenated, not minified.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Web.Optimization
{
    /// <summary>Changes the text of one included file before it joins the bundle.</summary>
    public interface IItemTransform
    {
        string Process(string includedVirtualPath, string input);
    }

    /// <summary>A virtual path (which may end in a "*" wildcard) and the transforms applied to its files.</summary>
    internal sealed class BundleItem
    {
        public string VirtualPath;
        public IItemTransform[] Transforms;
    }

    /// <summary>A virtual path that serves the ordered concatenation of the files included in it.</summary>
    public class Bundle
    {
        internal readonly List<BundleItem> Items = new List<BundleItem>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; private set; }

        internal virtual string ContentType { get { return "text/plain"; } }

        internal virtual string Separator { get { return "\n"; } }

        public Bundle Include(params string[] virtualPaths)
        {
            foreach (var p in virtualPaths)
                Items.Add(new BundleItem { VirtualPath = p.Trim(), Transforms = new IItemTransform[0] });
            return this;
        }

        public Bundle Include(string virtualPath, params IItemTransform[] transforms)
        {
            Items.Add(new BundleItem { VirtualPath = virtualPath.Trim(), Transforms = transforms ?? new IItemTransform[0] });
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }

        internal override string ContentType { get { return "text/javascript"; } }

        // A semicolon between files keeps one file's last statement from running into the next.
        internal override string Separator { get { return "\n;\n"; } }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }

        internal override string ContentType { get { return "text/css"; } }
    }

    public class BundleCollection : IEnumerable<Bundle>
    {
        private readonly List<Bundle> _bundles = new List<Bundle>();

        /// <summary>Adds a bundle; a later bundle with the same path replaces the earlier one.</summary>
        public void Add(Bundle bundle)
        {
            _bundles.RemoveAll(b => string.Equals(b.Path, bundle.Path, StringComparison.OrdinalIgnoreCase));
            _bundles.Add(bundle);
        }

        /// <summary>The bundle registered for an app-relative path ("~/bundles/x"), or null.</summary>
        public Bundle GetBundleFor(string virtualPath)
        {
            if (virtualPath == null) return null;
            return _bundles.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<Bundle> GetEnumerator() { return _bundles.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection _bundles = new BundleCollection();

        public static BundleCollection Bundles { get { return _bundles; } }

        /// <summary>True: one tag per bundle URL. False: one tag per existing file of the bundle.</summary>
        public static bool EnableOptimizations { get; set; }
    }
}
