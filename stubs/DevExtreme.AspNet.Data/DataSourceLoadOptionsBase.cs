// Stand-in for DevExtreme.AspNet.Data's DataSourceLoadOptionsBase and SortingInfo: the load options
// that the devextreme-aspnet-data client sends (skip, take, requireTotalCount, requireGroupCount,
// sort, filter). Search options arrive already merged into Filter (see DevExtreme.AspNet.Mvc).
using System.Collections;

namespace DevExtreme.AspNet.Data
{
    public class SortingInfo
    {
        public string Selector { get; set; }
        public bool Desc { get; set; }
    }

    public class DataSourceLoadOptionsBase
    {
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool RequireTotalCount { get; set; }
        /// <summary>Read from the query string; grouping is not applied by this stand-in.</summary>
        public bool RequireGroupCount { get; set; }
        public SortingInfo[] Sort { get; set; }
        /// <summary>The client's filter array: ["field", "op", value], ["!", f], [f, "and"|"or", f, ...],
        /// with nested lists as IList and values as null, long, double, string or bool.</summary>
        public IList Filter { get; set; }
    }
}
