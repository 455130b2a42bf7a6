// Replaces the SQL generation of the EntityFramework6.Npgsql package: turns the EF6 command trees that
// Re3ayaApp's LINQ queries and SaveChanges produce into PostgreSQL SQL text. Every relational node
// becomes a FROM item or a sub-SELECT; nested rows (join results) are kept as a map from property
// paths to column references, so no SQL text is re-parsed.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Npgsql
{
    internal sealed class SqlGenerator
    {
        // A value in SQL: either one column/expression (Leaf) or a row of named members (Rec).
        private abstract class Node { }

        private sealed class Leaf : Node
        {
            public readonly string Sql;
            public Leaf(string sql) { Sql = sql; }
        }

        private sealed class Rec : Node
        {
            public readonly List<KeyValuePair<string, Node>> Members = new List<KeyValuePair<string, Node>>();
            public void Add(string name, Node n) { Members.Add(new KeyValuePair<string, Node>(name, n)); }
            public Node Get(string name)
            {
                foreach (var m in Members) if (m.Key == name) return m.Value;
                throw new NotSupportedException("Npgsql provider: no member " + name);
            }
        }

        // A FROM item (table, sub-select or join clause) and the shape of its rows.
        private sealed class Source
        {
            public string From;
            public Node Map;
            public bool IsJoin;
        }

        // A SELECT statement and the shape of its rows, with column names as leaves.
        private sealed class Select
        {
            public string Sql;
            public Node Shape;
        }

        private readonly NpgsqlCommand _command;
        private readonly Dictionary<string, Node> _vars = new Dictionary<string, Node>();
        private int _aliasCount;
        private bool _parameterizeConstants;
        private int _paramCount;

        public SqlGenerator(NpgsqlCommand command)
        {
            _command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            var q = tree as DbQueryCommandTree;
            if (q != null) return GenerateQuery(q.Query);
            _parameterizeConstants = true;
            var ins = tree as DbInsertCommandTree;
            if (ins != null) return GenerateInsert(ins);
            var upd = tree as DbUpdateCommandTree;
            if (upd != null) return GenerateUpdate(upd);
            var del = tree as DbDeleteCommandTree;
            if (del != null) return GenerateDelete(del);
            throw new NotSupportedException("Npgsql provider: command tree " + tree.GetType().Name);
        }

        // ---------------------------------------------------------------- queries

        private string GenerateQuery(DbExpression query)
        {
            if (query.ResultType.EdmType is CollectionType) return ToSelect(query).Sql;
            return MakeSelect(Expr(query), "", false).Sql;
        }

        private static bool IsRelational(DbExpression e)
        {
            return e.ResultType.EdmType is CollectionType;
        }

        private string NewAlias(string hint)
        {
            var a = (hint ?? "t");
            if (a.Length > 40) a = a.Substring(0, 40);
            return a + "_" + (_aliasCount++).ToString(CultureInfo.InvariantCulture);
        }

        private void Bind(string name, Node map)
        {
            _vars[name] = map;
        }

        // Adds "expr AS alias" for every leaf of node; returns the node with column names as leaves.
        private static Node SelectList(List<string> items, Node node, HashSet<string> used, string name)
        {
            var leaf = node as Leaf;
            if (leaf != null)
            {
                var alias = UniqueName(used, name);
                items.Add(leaf.Sql + " AS " + Quote(alias));
                return new Leaf(alias);
            }
            var rec = (Rec)node;
            var result = new Rec();
            foreach (var m in rec.Members) result.Add(m.Key, SelectList(items, m.Value, used, m.Key));
            return result;
        }

        private static string UniqueName(HashSet<string> used, string name)
        {
            if (name.Length > 50) name = name.Substring(0, 50);
            var n = name;
            var i = 1;
            while (used.Contains(n.ToLowerInvariant())) n = name + (i++).ToString(CultureInfo.InvariantCulture);
            used.Add(n.ToLowerInvariant());
            return n;
        }

        private static Node Qualify(Node shape, string alias)
        {
            var leaf = shape as Leaf;
            if (leaf != null) return new Leaf(Quote(alias) + "." + Quote(leaf.Sql));
            var rec = (Rec)shape;
            var result = new Rec();
            foreach (var m in rec.Members) result.Add(m.Key, Qualify(m.Value, alias));
            return result;
        }

        private static IEnumerable<Leaf> Leaves(Node n)
        {
            var leaf = n as Leaf;
            if (leaf != null) { yield return leaf; yield break; }
            foreach (var m in ((Rec)n).Members)
                foreach (var l in Leaves(m.Value)) yield return l;
        }

        private Select MakeSelect(Node node, string tail, bool distinct)
        {
            var sb = new StringBuilder(distinct ? "SELECT DISTINCT " : "SELECT ");
            var items = new List<string>();
            var shape = SelectList(items, node, new HashSet<string>(), "C");
            sb.Append(items.Count == 0 ? "1 AS \"C\"" : string.Join(", ", items));
            sb.Append(tail);
            return new Select { Sql = sb.ToString(), Shape = shape };
        }

        // A relational expression as a FROM item.
        private Source ToSource(DbExpression e, string hint)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    {
                        var set = ((DbScanExpression)e).Target;
                        var alias = NewAlias(hint);
                        var table = (set.Schema != null ? Quote(set.Schema) + "." : "") + Quote(set.Table ?? set.Name);
                        var map = new Rec();
                        foreach (var p in set.ElementType.Members.OfType<EdmProperty>()) map.Add(p.Name, new Leaf(Quote(alias) + "." + Quote(p.Name)));
                        return new Source { From = table + " AS " + Quote(alias), Map = map };
                    }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                    {
                        var j = (DbJoinExpression)e;
                        var l = ToSource(j.Left.Expression, j.Left.VariableName);
                        Bind(j.Left.VariableName, l.Map);
                        var r = ToSource(j.Right.Expression, j.Right.VariableName);
                        Bind(j.Right.VariableName, r.Map);
                        var kw = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN "
                            : e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " FULL OUTER JOIN ";
                        var cond = Sql(j.JoinCondition);
                        var map = new Rec();
                        map.Add(j.Left.VariableName, l.Map);
                        map.Add(j.Right.VariableName, r.Map);
                        return new Source { From = l.From + kw + Paren(r) + " ON " + cond, Map = map, IsJoin = true };
                    }
                case DbExpressionKind.CrossJoin:
                    {
                        var cj = (DbCrossJoinExpression)e;
                        var sb = new StringBuilder();
                        var map = new Rec();
                        var first = true;
                        foreach (var input in cj.Inputs)
                        {
                            var s = ToSource(input.Expression, input.VariableName);
                            Bind(input.VariableName, s.Map);
                            map.Add(input.VariableName, s.Map);
                            if (!first) sb.Append(" CROSS JOIN ");
                            sb.Append(first ? s.From : Paren(s));
                            first = false;
                        }
                        return new Source { From = sb.ToString(), Map = map, IsJoin = true };
                    }
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                    {
                        var a = (DbApplyExpression)e;
                        var l = ToSource(a.Input.Expression, a.Input.VariableName);
                        Bind(a.Input.VariableName, l.Map);
                        var rs = ToSelect(a.Apply.Expression);
                        var alias = NewAlias(a.Apply.VariableName);
                        var rmap = Qualify(rs.Shape, alias);
                        Bind(a.Apply.VariableName, rmap);
                        var from = l.From + (e.ExpressionKind == DbExpressionKind.CrossApply ? " CROSS JOIN LATERAL (" : " LEFT OUTER JOIN LATERAL (")
                            + rs.Sql + ") AS " + Quote(alias) + (e.ExpressionKind == DbExpressionKind.OuterApply ? " ON TRUE" : "");
                        var map = new Rec();
                        map.Add(a.Input.VariableName, l.Map);
                        map.Add(a.Apply.VariableName, rmap);
                        return new Source { From = from, Map = map, IsJoin = true };
                    }
                case DbExpressionKind.Function:
                    {
                        // A table-valued store function.
                        var f = (DbFunctionExpression)e;
                        var alias = NewAlias(hint);
                        var call = FunctionName(f.Function) + "(" + string.Join(", ", f.Arguments.Select(Sql)) + ")";
                        var elem = ((CollectionType)f.ResultType.EdmType).TypeUsage.EdmType;
                        var map = new Rec();
                        var rt = elem as RowType;
                        if (rt != null) foreach (var p in rt.Properties) map.Add(p.Name, new Leaf(Quote(alias) + "." + Quote(p.Name)));
                        return new Source { From = call + " AS " + Quote(alias), Map = map };
                    }
                default:
                    {
                        var s = ToSelect(e);
                        var alias = NewAlias(hint);
                        return new Source { From = "(" + s.Sql + ") AS " + Quote(alias), Map = Qualify(s.Shape, alias) };
                    }
            }
        }

        private static string Paren(Source s)
        {
            return s.IsJoin ? "(" + s.From + ")" : s.From;
        }

        // A relational expression as a SELECT statement.
        private Select ToSelect(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Filter:
                    {
                        var f = (DbFilterExpression)e;
                        var src = ToSource(f.Input.Expression, f.Input.VariableName);
                        Bind(f.Input.VariableName, src.Map);
                        return MakeSelect(src.Map, " FROM " + src.From + " WHERE " + Sql(f.Predicate), false);
                    }
                case DbExpressionKind.Project:
                    {
                        var p = (DbProjectExpression)e;
                        var src = ToSource(p.Input.Expression, p.Input.VariableName);
                        Bind(p.Input.VariableName, src.Map);
                        return MakeSelect(Expr(p.Projection), " FROM " + src.From, false);
                    }
                case DbExpressionKind.Sort:
                    {
                        var s = (DbSortExpression)e;
                        return Sorted(s.Input, s.SortOrder, null, null, false);
                    }
                case DbExpressionKind.Skip:
                    {
                        var s = (DbSkipExpression)e;
                        return Sorted(s.Input, s.SortOrder, s.Count, null, false);
                    }
                case DbExpressionKind.Limit:
                    {
                        var l = (DbLimitExpression)e;
                        var sort = l.Argument as DbSortExpression;
                        if (sort != null) return Sorted(sort.Input, sort.SortOrder, null, l.Limit, l.WithTies);
                        var skip = l.Argument as DbSkipExpression;
                        if (skip != null) return Sorted(skip.Input, skip.SortOrder, skip.Count, l.Limit, l.WithTies);
                        var src = ToSource(l.Argument, "Limit");
                        return MakeSelect(src.Map, " FROM " + src.From + " LIMIT " + Sql(l.Limit), false);
                    }
                case DbExpressionKind.Distinct:
                    {
                        var d = (DbDistinctExpression)e;
                        var src = ToSource(d.Argument, "Distinct");
                        return MakeSelect(src.Map, " FROM " + src.From, true);
                    }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Intersect:
                case DbExpressionKind.Except:
                    {
                        var b = (DbBinaryExpression)e;
                        var l = ToSelect(b.Left);
                        var r = ToSelect(b.Right);
                        var op = e.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL "
                            : e.ExpressionKind == DbExpressionKind.Intersect ? " INTERSECT " : " EXCEPT ";
                        return new Select { Sql = "(" + l.Sql + ")" + op + "(" + r.Sql + ")", Shape = l.Shape };
                    }
                case DbExpressionKind.NewInstance:
                    {
                        // A collection constructor: one row per element.
                        var n = (DbNewInstanceExpression)e;
                        if (n.Arguments.Count == 0)
                        {
                            var elem = ((CollectionType)n.ResultType.EdmType).TypeUsage;
                            return MakeSelect(new Leaf("CAST(NULL AS " + StoreTypeName(elem) + ")"), " WHERE FALSE", false);
                        }
                        Select first = null;
                        var sb = new StringBuilder();
                        foreach (var a in n.Arguments)
                        {
                            var s = MakeSelect(Expr(a), "", false);
                            if (first == null) first = s; else sb.Append(" UNION ALL ");
                            sb.Append(s.Sql);
                        }
                        return new Select { Sql = sb.ToString(), Shape = first.Shape };
                    }
                default:
                    {
                        var src = ToSource(e, "Extent");
                        return MakeSelect(src.Map, " FROM " + src.From, false);
                    }
            }
        }

        private Select Sorted(DbExpressionBinding input, IList<DbSortClause> keys, DbExpression offset, DbExpression limit, bool withTies)
        {
            var src = ToSource(input.Expression, input.VariableName);
            Bind(input.VariableName, src.Map);
            var tail = new StringBuilder(" FROM ").Append(src.From);
            if (keys != null && keys.Count > 0)
            {
                tail.Append(" ORDER BY ");
                for (var i = 0; i < keys.Count; i++)
                {
                    if (i > 0) tail.Append(", ");
                    tail.Append(KeySql(keys[i].Expression));
                    // SQL Server puts NULLs first in ascending order.
                    tail.Append(keys[i].Ascending ? " ASC NULLS FIRST" : " DESC NULLS LAST");
                }
            }
            if (offset != null) tail.Append(" OFFSET ").Append(Sql(offset));
            if (limit != null)
            {
                if (withTies && keys != null && keys.Count > 0)
                    tail.Append(offset != null ? " ROWS" : "").Append(" FETCH FIRST (").Append(Sql(limit)).Append(") ROWS WITH TIES");
                else
                    tail.Append(" LIMIT ").Append(Sql(limit));
            }
            return MakeSelect(src.Map, tail.ToString(), false);
        }

        // A bare integer in ORDER BY / GROUP BY would be read as a column position.
        private string KeySql(DbExpression e)
        {
            var s = Sql(e);
            if (e.ExpressionKind == DbExpressionKind.Constant) return "CAST(" + s + " AS " + StoreTypeName(e.ResultType) + ")";
            return s;
        }

        private Select GroupBy(DbGroupByExpression g)
        {
            var src = ToSource(g.Input.Expression, g.Input.VariableName);
            Bind(g.Input.VariableName, src.Map);
            Bind(g.Input.GroupVariableName, src.Map);
            var row = (RowType)((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType;
            var node = new Rec();
            var i = 0;
            var keys = new List<string>();
            foreach (var k in g.Keys)
            {
                var ks = KeySql(k);
                keys.Add(ks);
                node.Add(row.Properties[i++].Name, new Leaf(ks));
            }
            foreach (var a in g.Aggregates)
                node.Add(row.Properties[i++].Name, new Leaf(Aggregate(a)));
            var tail = " FROM " + src.From + (keys.Count > 0 ? " GROUP BY " + string.Join(", ", keys) : "");
            return MakeSelect(node, tail, false);
        }

        private string Aggregate(DbAggregate a)
        {
            var fa = a as DbFunctionAggregate;
            if (fa == null) throw new NotSupportedException("Npgsql provider: group aggregate");
            var name = fa.Function.Name.ToLowerInvariant();
            var arg = fa.Arguments.Count > 0 ? Sql(fa.Arguments[0]) : "*";
            var distinct = fa.Distinct ? "DISTINCT " : "";
            string fn;
            switch (name)
            {
                case "count":
                case "bigcount": fn = "count"; break;
                case "sum": fn = "sum"; break;
                case "max": fn = "max"; break;
                case "min": fn = "min"; break;
                case "avg": fn = "avg"; break;
                case "stdev": fn = "stddev_samp"; break;
                case "stdevp": fn = "stddev_pop"; break;
                case "var": fn = "var_samp"; break;
                case "varp": fn = "var_pop"; break;
                default:
                    if (fa.Function.NamespaceName == "Edm") throw new NotSupportedException("Npgsql provider: aggregate " + name);
                    fn = FunctionName(fa.Function); break;
            }
            // PostgreSQL widens count/sum/avg; EF reads the type of the aggregate.
            return "CAST(" + fn + "(" + distinct + arg + ") AS " + StoreTypeName(a.ResultType) + ")";
        }

        // ---------------------------------------------------------------- scalar expressions

        private string Sql(DbExpression e)
        {
            var n = Expr(e);
            var leaf = n as Leaf;
            if (leaf != null) return leaf.Sql;
            var first = Leaves(n).FirstOrDefault();
            if (first != null && ((Rec)n).Members.Count == 1) return first.Sql;
            throw new NotSupportedException("Npgsql provider: a row value where a single value is needed (" + e.ExpressionKind + ")");
        }

        private Node Expr(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                    {
                        var name = ((DbVariableReferenceExpression)e).VariableName;
                        Node n;
                        if (!_vars.TryGetValue(name, out n)) throw new InvalidOperationException("Npgsql provider: unbound variable " + name);
                        return n;
                    }
                case DbExpressionKind.Property:
                    {
                        var p = (DbPropertyExpression)e;
                        var inst = Expr(p.Instance);
                        var rec = inst as Rec;
                        if (rec == null) throw new NotSupportedException("Npgsql provider: property " + p.Property.Name + " of a scalar");
                        return rec.Get(p.Property.Name);
                    }
                case DbExpressionKind.NewInstance:
                    {
                        var n = (DbNewInstanceExpression)e;
                        if (n.ResultType.EdmType is CollectionType) throw new NotSupportedException("Npgsql provider: collection value in a scalar position");
                        var st = (StructuralType)n.ResultType.EdmType;
                        var props = st.Members.Where(m => m is EdmProperty).ToList();
                        var rec = new Rec();
                        for (var i = 0; i < n.Arguments.Count; i++) rec.Add(props[i].Name, Expr(n.Arguments[i]));
                        return rec;
                    }
                case DbExpressionKind.Constant:
                    return new Leaf(Constant((DbConstantExpression)e));
                case DbExpressionKind.Null:
                    {
                        if (!(e.ResultType.EdmType is PrimitiveType)) return NullRow(e.ResultType);
                        return new Leaf("CAST(NULL AS " + StoreTypeName(e.ResultType) + ")");
                    }
                case DbExpressionKind.ParameterReference:
                    return new Leaf("@" + ((DbParameterReferenceExpression)e).ParameterName);
                case DbExpressionKind.Equals: return Bin(e, " = ");
                case DbExpressionKind.NotEquals: return Bin(e, " <> ");
                case DbExpressionKind.LessThan: return Bin(e, " < ");
                case DbExpressionKind.LessThanOrEquals: return Bin(e, " <= ");
                case DbExpressionKind.GreaterThan: return Bin(e, " > ");
                case DbExpressionKind.GreaterThanOrEquals: return Bin(e, " >= ");
                case DbExpressionKind.And: return Bin(e, " AND ");
                case DbExpressionKind.Or: return Bin(e, " OR ");
                case DbExpressionKind.Plus: return Bin(e, " + ");
                case DbExpressionKind.Minus: return Bin(e, " - ");
                case DbExpressionKind.Multiply: return Bin(e, " * ");
                case DbExpressionKind.Divide: return Bin(e, " / ");
                case DbExpressionKind.Modulo: return Bin(e, " % ");
                case DbExpressionKind.Not:
                    return new Leaf("(NOT " + Sql(((DbNotExpression)e).Argument) + ")");
                case DbExpressionKind.UnaryMinus:
                    return new Leaf("(-" + Sql(((DbArithmeticExpression)e).Arguments[0]) + ")");
                case DbExpressionKind.IsNull:
                    {
                        var arg = Expr(((DbIsNullExpression)e).Argument);
                        var leaves = Leaves(arg).Select(l => l.Sql + " IS NULL").ToList();
                        return new Leaf("(" + string.Join(" AND ", leaves) + ")");
                    }
                case DbExpressionKind.Like:
                    {
                        var l = (DbLikeExpression)e;
                        var esc = l.Escape.ExpressionKind == DbExpressionKind.Null ? "''" : Sql(l.Escape);
                        return new Leaf("(" + Sql(l.Argument) + " LIKE " + Sql(l.Pattern) + " ESCAPE " + esc + ")");
                    }
                case DbExpressionKind.Case:
                    {
                        var c = (DbCaseExpression)e;
                        var sb = new StringBuilder("CASE");
                        for (var i = 0; i < c.When.Count; i++)
                            sb.Append(" WHEN ").Append(Sql(c.When[i])).Append(" THEN ").Append(Sql(c.Then[i]));
                        if (c.Else != null) sb.Append(" ELSE ").Append(Sql(c.Else));
                        sb.Append(" END");
                        return new Leaf(sb.ToString());
                    }
                case DbExpressionKind.Cast:
                    {
                        var c = (DbCastExpression)e;
                        return new Leaf("CAST(" + Sql(c.Argument) + " AS " + StoreTypeName(c.ResultType) + ")");
                    }
                case DbExpressionKind.In:
                    {
                        var i = (DbInExpression)e;
                        if (i.List.Count == 0) return new Leaf("FALSE");
                        return new Leaf("(" + Sql(i.Item) + " IN (" + string.Join(", ", i.List.Select(Sql)) + "))");
                    }
                case DbExpressionKind.IsEmpty:
                    return new Leaf("(NOT EXISTS (" + ToSelect(((DbIsEmptyExpression)e).Argument).Sql + "))");
                case DbExpressionKind.Element:
                    {
                        var s = ToSelect(((DbElementExpression)e).Argument);
                        var leaves = Leaves(s.Shape).ToList();
                        if (leaves.Count == 1) return new Leaf("(" + s.Sql + ")");
                        // A row: one scalar sub-select per column.
                        return Rebuild(s.Shape, l => "(SELECT " + Quote(l) + " FROM (" + s.Sql + ") AS " + Quote(NewAlias("Element")) + ")");
                    }
                case DbExpressionKind.Function:
                    return new Leaf(Function((DbFunctionExpression)e));
                default:
                    throw new NotSupportedException("Npgsql provider: expression kind " + e.ExpressionKind);
            }
        }

        private Node Rebuild(Node shape, Func<string, string> f)
        {
            var leaf = shape as Leaf;
            if (leaf != null) return new Leaf(f(leaf.Sql));
            var rec = new Rec();
            foreach (var m in ((Rec)shape).Members) rec.Add(m.Key, Rebuild(m.Value, f));
            return rec;
        }

        private Node NullRow(TypeUsage type)
        {
            var st = type.EdmType as StructuralType;
            if (st == null) throw new NotSupportedException("Npgsql provider: null of type " + type);
            var rec = new Rec();
            foreach (var m in st.Members.OfType<EdmProperty>())
                rec.Add(m.Name, m.TypeUsage.EdmType is PrimitiveType ? new Leaf("CAST(NULL AS " + StoreTypeName(m.TypeUsage) + ")") : NullRow(m.TypeUsage));
            return rec;
        }

        private Node Bin(DbExpression e, string op)
        {
            var ar = e as DbArithmeticExpression;
            if (ar != null) return new Leaf("(" + Sql(ar.Arguments[0]) + op + Sql(ar.Arguments[1]) + ")");
            var b = (DbBinaryExpression)e;
            return new Leaf("(" + Sql(b.Left) + op + Sql(b.Right) + ")");
        }

        private string Constant(DbConstantExpression c)
        {
            if (_parameterizeConstants)
            {
                var name = "p" + (_paramCount++).ToString(CultureInfo.InvariantCulture);
                _command.Parameters.Add(NpgsqlServices.CreateParameter(name, c.ResultType, c.Value));
                return "@" + name;
            }
            return Literal(c.Value, c.ResultType);
        }

        private static string Literal(object v, TypeUsage type)
        {
            var kind = ((PrimitiveType)type.EdmType).PrimitiveTypeKind;
            var inv = CultureInfo.InvariantCulture;
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    return "'" + ((string)v).Replace("'", "''") + "'";
                case PrimitiveTypeKind.Boolean:
                    return (bool)v ? "TRUE" : "FALSE";
                case PrimitiveTypeKind.Int32:
                    {
                        var i = (int)v;
                        return i < 0 ? "(" + i.ToString(inv) + ")" : i.ToString(inv);
                    }
                case PrimitiveTypeKind.Int64:
                    return "CAST(" + ((long)v).ToString(inv) + " AS int8)";
                case PrimitiveTypeKind.Int16:
                    return "CAST(" + ((short)v).ToString(inv) + " AS int2)";
                case PrimitiveTypeKind.Byte:
                    return "CAST(" + ((byte)v).ToString(inv) + " AS int2)";
                case PrimitiveTypeKind.SByte:
                    return "CAST(" + ((sbyte)v).ToString(inv) + " AS int2)";
                case PrimitiveTypeKind.Decimal:
                    return "CAST(" + ((decimal)v).ToString(inv) + " AS numeric)";
                case PrimitiveTypeKind.Double:
                    return "CAST('" + ((double)v).ToString("R", inv) + "' AS float8)";
                case PrimitiveTypeKind.Single:
                    return "CAST('" + ((float)v).ToString("R", inv) + "' AS float4)";
                case PrimitiveTypeKind.DateTime:
                    return "CAST('" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.ffffff", inv) + "' AS timestamp)";
                case PrimitiveTypeKind.DateTimeOffset:
                    return "CAST('" + ((DateTimeOffset)v).ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", inv) + "' AS timestamptz)";
                case PrimitiveTypeKind.Time:
                    return "CAST('" + ((TimeSpan)v).ToString(@"hh\:mm\:ss\.ffffff", inv) + "' AS time)";
                case PrimitiveTypeKind.Guid:
                    return "CAST('" + ((Guid)v).ToString() + "' AS uuid)";
                case PrimitiveTypeKind.Binary:
                    {
                        var bytes = (byte[])v;
                        var sb = new StringBuilder("CAST('\\x");
                        foreach (var b in bytes) sb.Append(b.ToString("x2", inv));
                        return sb.Append("' AS bytea)").ToString();
                    }
            }
            throw new NotSupportedException("Npgsql provider: constant of type " + kind);
        }

        // ---------------------------------------------------------------- functions

        private string Function(DbFunctionExpression f)
        {
            if (f.Function.NamespaceName != "Edm")
            {
                var args = string.Join(", ", f.Arguments.Select(Sql));
                return FunctionName(f.Function) + "(" + args + ")";
            }
            var a = f.Arguments.Select(Sql).ToList();
            var name = f.Function.Name;
            switch (name)
            {
                // strings
                case "Concat": return "(" + a[0] + " || " + a[1] + ")";
                case "Contains": return "(strpos(" + a[0] + ", " + a[1] + ") > 0)";
                case "StartsWith": return "(strpos(" + a[0] + ", " + a[1] + ") = 1)";
                case "EndsWith": return "(right(" + a[0] + ", char_length(" + a[1] + ")) = " + a[1] + ")";
                case "IndexOf": return "strpos(" + a[1] + ", " + a[0] + ")";
                case "Length": return "char_length(" + a[0] + ")";
                case "Substring": return "substr(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Left": return "left(" + a[0] + ", " + a[1] + ")";
                case "Right": return "right(" + a[0] + ", " + a[1] + ")";
                case "Replace": return "replace(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Reverse": return "reverse(" + a[0] + ")";
                case "ToLower": return "lower(" + a[0] + ")";
                case "ToUpper": return "upper(" + a[0] + ")";
                // trimmed text stays citext, so that it compares ignoring case as the column does
                case "Trim": return "btrim(" + a[0] + ")::citext";
                case "LTrim": return "ltrim(" + a[0] + ")::citext";
                case "RTrim": return "rtrim(" + a[0] + ")::citext";
                // date parts
                case "Year": return DatePart("year", a[0]);
                case "Month": return DatePart("month", a[0]);
                case "Day": return DatePart("day", a[0]);
                case "Hour": return DatePart("hour", a[0]);
                case "Minute": return DatePart("minute", a[0]);
                case "Second": return "CAST(floor(date_part('second', " + a[0] + ")) AS int4)";
                case "Millisecond": return "(CAST(floor(date_part('milliseconds', " + a[0] + ")) AS int4) % 1000)";
                case "DayOfYear": return DatePart("doy", a[0]);
                case "CurrentDateTime": return "LOCALTIMESTAMP";
                case "CurrentUtcDateTime": return "CAST(now() AT TIME ZONE 'UTC' AS timestamp)";
                case "CurrentDateTimeOffset": return "now()";
                case "TruncateTime": return "date_trunc('day', " + a[0] + ")";
                case "CreateDateTime":
                    return "make_timestamp(" + a[0] + ", " + a[1] + ", " + a[2] + ", " + a[3] + ", " + a[4] + ", CAST(" + a[5] + " AS float8))";
                case "CreateTime":
                    return "make_time(" + a[0] + ", " + a[1] + ", CAST(" + a[2] + " AS float8))";
                case "AddYears": return AddInterval(f, a, "1 year");
                case "AddMonths": return AddInterval(f, a, "1 month");
                case "AddDays": return AddInterval(f, a, "1 day");
                case "AddHours": return AddInterval(f, a, "1 hour");
                case "AddMinutes": return AddInterval(f, a, "1 minute");
                case "AddSeconds": return AddInterval(f, a, "1 second");
                case "AddMilliseconds": return AddInterval(f, a, "1 millisecond");
                // SQL Server's DATEDIFF counts boundaries crossed.
                case "DiffYears": return "(" + DatePart("year", a[1]) + " - " + DatePart("year", a[0]) + ")";
                case "DiffMonths":
                    return "((" + DatePart("year", a[1]) + " - " + DatePart("year", a[0]) + ") * 12 + " + DatePart("month", a[1]) + " - " + DatePart("month", a[0]) + ")";
                case "DiffDays": return DiffTrunc("day", 86400, a);
                case "DiffHours": return DiffTrunc("hour", 3600, a);
                case "DiffMinutes": return DiffTrunc("minute", 60, a);
                case "DiffSeconds": return DiffTrunc("second", 1, a);
                // math
                case "Abs": return "abs(" + a[0] + ")";
                case "Round": return a.Count == 1 ? "round(" + a[0] + ")" : "round(" + a[0] + ", " + a[1] + ")";
                case "Floor": return "floor(" + a[0] + ")";
                case "Ceiling": return "ceiling(" + a[0] + ")";
                case "Truncate": return "trunc(" + a[0] + ", " + a[1] + ")";
                case "Power": return "power(" + a[0] + ", " + a[1] + ")";
                // bits
                case "BitwiseAnd": return "(" + a[0] + " & " + a[1] + ")";
                case "BitwiseOr": return "(" + a[0] + " | " + a[1] + ")";
                case "BitwiseXor": return "(" + a[0] + " # " + a[1] + ")";
                case "BitwiseNot": return "(~" + a[0] + ")";
                case "NewGuid": return "gen_random_uuid()";
            }
            throw new NotSupportedException("Npgsql provider: canonical function " + name);
        }

        private static string DatePart(string part, string arg)
        {
            return "CAST(date_part('" + part + "', " + arg + ") AS int4)";
        }

        private string AddInterval(DbFunctionExpression f, List<string> a, string unit)
        {
            return "CAST(" + a[0] + " + (" + a[1] + ") * INTERVAL '" + unit + "' AS " + StoreTypeName(f.ResultType) + ")";
        }

        private static string DiffTrunc(string unit, int seconds, List<string> a)
        {
            return "CAST(floor(date_part('epoch', date_trunc('" + unit + "', " + a[1] + ") - date_trunc('" + unit + "', " + a[0] + ")) / " + seconds + ") AS int4)";
        }

        private static string FunctionName(EdmFunction f)
        {
            var name = f.StoreFunctionNameAttribute ?? f.Name;
            if (f.BuiltInAttribute) return name;
            return (f.Schema != null ? Quote(f.Schema) + "." : "") + Quote(name);
        }

        // ---------------------------------------------------------------- modifications

        private Rec TargetMap(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            var map = new Rec();
            foreach (var p in set.ElementType.Members.OfType<EdmProperty>()) map.Add(p.Name, new Leaf(Quote(p.Name)));
            Bind(target.VariableName, map);
            return map;
        }

        private static string TableName(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            return (set.Schema != null ? Quote(set.Schema) + "." : "") + Quote(set.Table ?? set.Name);
        }

        private string Returning(DbExpression returning)
        {
            if (returning == null) return "";
            var node = Expr(returning);
            var rec = (Rec)node;
            return " RETURNING " + string.Join(", ", rec.Members.Select(m => ((Leaf)m.Value).Sql + " AS " + Quote(m.Key)));
        }

        private string GenerateInsert(DbInsertCommandTree t)
        {
            TargetMap(t.Target);
            var sb = new StringBuilder("INSERT INTO ").Append(TableName(t.Target));
            var sets = t.SetClauses.Cast<DbSetClause>().ToList();
            if (sets.Count == 0) sb.Append(" DEFAULT VALUES");
            else
            {
                sb.Append(" (").Append(string.Join(", ", sets.Select(s => Sql(s.Property)))).Append(") VALUES (");
                sb.Append(string.Join(", ", sets.Select(s => Sql(s.Value)))).Append(")");
            }
            sb.Append(Returning(t.Returning));
            return sb.ToString();
        }

        private string GenerateUpdate(DbUpdateCommandTree t)
        {
            TargetMap(t.Target);
            var sb = new StringBuilder("UPDATE ").Append(TableName(t.Target)).Append(" SET ");
            var sets = t.SetClauses.Cast<DbSetClause>().ToList();
            if (sets.Count == 0)
            {
                // Nothing to change (EF still wants the row checked): set a key column to itself.
                var key = Quote(((EntityType)((DbScanExpression)t.Target.Expression).Target.ElementType).KeyMembers[0].Name);
                sb.Append(key).Append(" = ").Append(key);
            }
            else sb.Append(string.Join(", ", sets.Select(s => Sql(s.Property) + " = " + Sql(s.Value))));
            sb.Append(" WHERE ").Append(Sql(t.Predicate));
            sb.Append(Returning(t.Returning));
            return sb.ToString();
        }

        private string GenerateDelete(DbDeleteCommandTree t)
        {
            TargetMap(t.Target);
            return "DELETE FROM " + TableName(t.Target) + " WHERE " + Sql(t.Predicate);
        }

        // ---------------------------------------------------------------- names and types

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        internal static string StoreTypeName(TypeUsage type)
        {
            var pt = type.EdmType as PrimitiveType;
            if (pt == null) throw new NotSupportedException("Npgsql provider: no SQL type for " + type);
            switch (pt.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return "bool";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: return "int2";
                case PrimitiveTypeKind.Int32: return "int4";
                case PrimitiveTypeKind.Int64: return "int8";
                case PrimitiveTypeKind.Single: return "float4";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.Decimal: return "numeric";
                case PrimitiveTypeKind.String: return "text";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamptz";
                case PrimitiveTypeKind.Time: return "time";
                case PrimitiveTypeKind.Guid: return "uuid";
                case PrimitiveTypeKind.Binary: return "bytea";
            }
            throw new NotSupportedException("Npgsql provider: no SQL type for " + pt.PrimitiveTypeKind);
        }
    }
}
