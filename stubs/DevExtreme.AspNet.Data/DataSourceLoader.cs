// Stand-in for DevExtreme.AspNet.Data's DataSourceLoader: Load applies the options' filter, sort,
// skip and take (and counts the filtered rows when requireTotalCount) by building System.Linq
// expression trees, so that on an EF IQueryable the work is done in SQL. Element types may be
// anonymous: fields are found by property name ("A.B" follows nested properties).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExtreme.AspNet.Data.ResponseModel;

namespace DevExtreme.AspNet.Data
{
    public static class DataSourceLoader
    {
        public static LoadResult Load<T>(IEnumerable<T> source, DataSourceLoadOptionsBase options)
        {
            return Load(source.AsQueryable(), options);
        }

        public static LoadResult Load<T>(IQueryable<T> source, DataSourceLoadOptionsBase options)
        {
            options = options ?? new DataSourceLoadOptionsBase();
            // In memory (a list): strings compare without regard to case and nulls are guarded.
            // On a database query: plain comparisons that the provider turns into SQL.
            bool inMemory = source.Provider is EnumerableQuery;
            var query = source;

            if (options.Filter != null && options.Filter.Count > 0)
            {
                var p = Expression.Parameter(typeof(T), "x");
                var body = new FilterBuilder(p, inMemory).Build(options.Filter);
                query = WhereBelowOrdering(query, Expression.Lambda<Func<T, bool>>(body, p));
            }

            var result = new LoadResult();
            if (options.RequireTotalCount)
                result.totalCount = query.Count();

            var sort = (options.Sort ?? new SortingInfo[0]).Where(s => !string.IsNullOrEmpty(s.Selector)).ToArray();
            if (sort.Length > 0)
            {
                for (int i = 0; i < sort.Length; i++)
                    query = OrderBy(query, sort[i].Selector, sort[i].Desc, i > 0);
            }
            else if (!inMemory && (options.Skip > 0 || options.Take > 0) && !IsOrdered(query.Expression))
            {
                // EF needs an order before Skip/Take.
                string key = DefaultSortKey(typeof(T));
                if (key != null) query = OrderBy(query, key, false, false);
            }

            if (options.Skip > 0) query = query.Skip(options.Skip);
            if (options.Take > 0) query = query.Take(options.Take);

            result.data = query.ToList();
            return result;
        }

        private static readonly string[] OrderingMethods = { "OrderBy", "OrderByDescending", "ThenBy", "ThenByDescending" };

        private static bool IsOrdered(Expression e)
        {
            var call = e as MethodCallExpression;
            return call != null && call.Method.DeclaringType == typeof(Queryable) && OrderingMethods.Contains(call.Method.Name);
        }

        /// <summary>Applies Where beneath the source's own trailing OrderBy/ThenBy calls, so the source's order
        /// stays the last thing before Skip/Take.</summary>
        private static IQueryable<T> WhereBelowOrdering<T>(IQueryable<T> source, Expression<Func<T, bool>> predicate)
        {
            var orderings = new Stack<MethodCallExpression>();
            var e = source.Expression;
            while (IsOrdered(e))
            {
                var call = (MethodCallExpression)e;
                orderings.Push(call);
                e = call.Arguments[0];
            }
            Expression result = Expression.Call(typeof(Queryable), "Where", new[] { typeof(T) }, e, Expression.Quote(predicate));
            while (orderings.Count > 0)
            {
                var call = orderings.Pop();
                result = Expression.Call(call.Method, new[] { result }.Concat(call.Arguments.Skip(1)));
            }
            return source.Provider.CreateQuery<T>(result);
        }

        private static IQueryable<T> OrderBy<T>(IQueryable<T> source, string selector, bool desc, bool then)
        {
            var p = Expression.Parameter(typeof(T), "x");
            var member = FilterBuilder.Member(p, selector);
            var lambda = Expression.Lambda(member, p);
            string method = (then ? "ThenBy" : "OrderBy") + (desc ? "Descending" : "");
            var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), member.Type }, source.Expression, Expression.Quote(lambda));
            return source.Provider.CreateQuery<T>(call);
        }

        /// <summary>A property named ID/Id, else the first property of a simple type.</summary>
        private static string DefaultSortKey(Type type)
        {
            var props = type.GetProperties();
            var id = props.FirstOrDefault(pr => string.Equals(pr.Name, "ID", StringComparison.OrdinalIgnoreCase));
            if (id != null) return id.Name;
            var simple = props.FirstOrDefault(pr =>
            {
                var t = Nullable.GetUnderlyingType(pr.PropertyType) ?? pr.PropertyType;
                return t.IsPrimitive || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Guid);
            });
            return simple == null ? null : simple.Name;
        }
    }
}
