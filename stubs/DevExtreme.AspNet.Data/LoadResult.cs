// Stand-in for DevExtreme.AspNet.Data.ResponseModel.LoadResult: serialized by Web API's Json.NET
// formatter as {"data":[...],"totalCount":N}; totalCount is left out when it was not asked for.
using System.Collections;

namespace DevExtreme.AspNet.Data.ResponseModel
{
    public class LoadResult
    {
        public IEnumerable data;
        public int totalCount = -1;

        // Json.NET calls ShouldSerialize<member>() to decide whether to write the member.
        public bool ShouldSerializetotalCount() { return totalCount != -1; }
    }
}
