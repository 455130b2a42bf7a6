// Part of the stand-in for DevExtreme.AspNet.Data: turns the client's filter array into a predicate
// expression. Forms: ["field", "op", value], ["field", value] (meaning "="), ["!", f],
// [f, "and"|"or", f, ...] and [f, f, ...] (meaning "and"). Ops: =, <>, <, >, <=, >=, contains,
// notcontains, startswith, endswith. Values are null, numbers, strings, bools or date strings.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DevExtreme.AspNet.Data
{
    internal sealed class FilterBuilder
    {
        private readonly ParameterExpression _param;
        private readonly bool _inMemory;

        public FilterBuilder(ParameterExpression param, bool inMemory)
        {
            _param = param;
            _inMemory = inMemory;
        }

        public Expression Build(IList filter)
        {
            if (filter.Count > 0 && filter[0] is string first)
            {
                if (first == "!")
                    return Expression.Not(Build((IList)filter[1]));
                if (filter.Count == 2)
                    return Condition(first, "=", filter[1]);
                return Condition(first, ((string)filter[1]).ToLowerInvariant(), filter[2]);
            }

            Expression result = null;
            bool or = false;
            foreach (var item in filter)
            {
                if (item is string op) { or = op.Equals("or", StringComparison.OrdinalIgnoreCase); continue; }
                var part = Build((IList)item);
                result = result == null ? part : or ? Expression.OrElse(result, part) : Expression.AndAlso(result, part);
            }
            return result ?? Expression.Constant(true);
        }

        /// <summary>The property at "A.B" of the parameter, matched by exact name first, then ignoring case.</summary>
        internal static Expression Member(Expression target, string path)
        {
            foreach (var name in path.Split('.'))
            {
                var prop = target.Type.GetProperty(name)
                           ?? target.Type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (prop != null) { target = Expression.Property(target, prop); continue; }
                var field = target.Type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field == null) throw new ArgumentException("Unknown field '" + path + "' on " + target.Type.Name);
                target = Expression.Field(target, field);
            }
            return target;
        }

        private Expression Condition(string field, string op, object value)
        {
            var member = Member(_param, field);
            switch (op)
            {
                case "contains":
                case "notcontains":
                case "startswith":
                case "endswith":
                    return StringCondition(member, op, value);
                case "==": op = "="; break;
                case "!=": op = "<>"; break;
            }

            Type type = member.Type;
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            bool canBeNull = !type.IsValueType || underlying != type;

            if (value == null)
            {
                if (!canBeNull) return Expression.Constant(op == "<>");
                if (op == "=") return Expression.Equal(member, Expression.Constant(null, type));
                if (op == "<>") return Expression.NotEqual(member, Expression.Constant(null, type));
                return Expression.Constant(false);
            }

            object converted;
            try { converted = ConvertValue(value, underlying); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                // A value that the field's type cannot hold matches nothing.
                return Expression.Constant(op == "<>");
            }
            Expression constant = Parameter(converted, type);

            if (type == typeof(string))
            {
                if (_inMemory)
                {
                    // Case-insensitive, as SQL Server compared text.
                    var cmp = Expression.Call(typeof(string).GetMethod("Compare", new[] { typeof(string), typeof(string), typeof(StringComparison) }),
                        member, constant, Expression.Constant(StringComparison.OrdinalIgnoreCase));
                    return Compare(cmp, Expression.Constant(0), op);
                }
                if (op == "=" || op == "<>") return Compare(member, constant, op);
                var compare = Expression.Call(typeof(string).GetMethod("Compare", new[] { typeof(string), typeof(string) }), member, constant);
                return Compare(compare, Expression.Constant(0), op);
            }
            return Compare(member, constant, op);
        }

        private static Expression Compare(Expression left, Expression right, string op)
        {
            switch (op)
            {
                case "=": return Expression.Equal(left, right);
                case "<>": return Expression.NotEqual(left, right);
                case "<": return Expression.LessThan(left, right);
                case ">": return Expression.GreaterThan(left, right);
                case "<=": return Expression.LessThanOrEqual(left, right);
                case ">=": return Expression.GreaterThanOrEqual(left, right);
                default: throw new ArgumentException("Unknown filter operation '" + op + "'");
            }
        }

        private Expression StringCondition(Expression member, string op, object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            Expression str = member.Type == typeof(string) ? member : Expression.Call(member, "ToString", Type.EmptyTypes);
            string method = op == "notcontains" ? "Contains" : op == "startswith" ? "StartsWith" : op == "endswith" ? "EndsWith" : "Contains";
            MethodInfo mi = typeof(string).GetMethod(method, new[] { typeof(string) });

            if (!_inMemory)
            {
                Expression call = Expression.Call(str, mi, Parameter(text, typeof(string)));
                return op == "notcontains" ? Expression.Not(call) : call;
            }

            var toLower = typeof(string).GetMethod("ToLowerInvariant", Type.EmptyTypes);
            Expression test = Expression.Call(Expression.Call(str, toLower), mi, Expression.Constant(text.ToLowerInvariant()));
            if (member.Type.IsValueType)
                return op == "notcontains" ? Expression.Not(test) : test;
            var isNull = Expression.Equal(member, Expression.Constant(null, member.Type));
            return op == "notcontains"
                ? Expression.OrElse(isNull, Expression.Not(test))
                : Expression.AndAlso(Expression.Not(isNull), test);
        }

        private static object ConvertValue(object value, Type type)
        {
            if (type.IsInstanceOfType(value)) return value;
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return Convert.ToString(value, inv);
            if (type == typeof(DateTime)) return value is string s ? DateTime.Parse(s, inv) : Convert.ToDateTime(value, inv);
            if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse(Convert.ToString(value, inv), inv);
            if (type == typeof(Guid)) return Guid.Parse(Convert.ToString(value, inv));
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(Convert.ToString(value, inv), inv);
            if (type.IsEnum)
                return value is string es ? Enum.Parse(type, es, true) : Enum.ToObject(type, Convert.ToInt64(value, inv));
            return Convert.ChangeType(value, type, inv);
        }

        /// <summary>The value as a field read of a holder object, which EF sends as a SQL parameter
        /// (a bare constant would be written into the SQL text).</summary>
        private static Expression Parameter(object value, Type type)
        {
            var holderType = typeof(ValueHolder<>).MakeGenericType(type);
            var holder = Activator.CreateInstance(holderType);
            holderType.GetField("Value").SetValue(holder, value);
            return Expression.Field(Expression.Constant(holder), "Value");
        }
    }

    internal sealed class ValueHolder<T>
    {
        public T Value;
    }
}
