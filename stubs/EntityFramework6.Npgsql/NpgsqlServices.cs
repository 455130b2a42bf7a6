// Replaces Npgsql.NpgsqlServices from the EntityFramework6.Npgsql package: the EF6 DbProviderServices
// for PostgreSQL (invariant name "Npgsql"), written for what Re3ayaApp's code-first contexts ask of it.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Threading;
using System.Threading.Tasks;
using NpgsqlTypes;

namespace Npgsql
{
    public sealed class NpgsqlServices : DbProviderServices
    {
        public const string ProviderInvariantName = "Npgsql";

        public static readonly NpgsqlServices Instance = new NpgsqlServices();

        public NpgsqlServices()
        {
            // Npgsql allows one open reader per connection (no MARS): a strategy that "retries" makes EF
            // buffer every query result, so lazy loads while a query is read still work.
            AddDependencyResolver(new ExecutionStrategyResolver<NpgsqlExecutionStrategy>(
                ProviderInvariantName, null, () => new NpgsqlExecutionStrategy()));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return NpgsqlProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(CreateCommand(commandTree));
        }

        internal static NpgsqlCommand CreateCommand(DbCommandTree commandTree)
        {
            var command = new NpgsqlCommand();
            var gen = new SqlGenerator(command);
            command.CommandText = gen.Generate(commandTree);
            // Parameters of query trees (closure variables of LINQ queries); values are set later by EF.
            foreach (var p in commandTree.Parameters)
            {
                if (command.Parameters.Contains(p.Key)) continue;
                command.Parameters.Add(CreateParameter(p.Key, p.Value, null));
            }
            return command;
        }

        internal static NpgsqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var p = new NpgsqlParameter { ParameterName = name };
            NpgsqlDbType dbType;
            if (TryGetNpgsqlDbType(type, out dbType)) p.NpgsqlDbType = dbType;
            if (value is byte) value = (short)(byte)value;
            else if (value is sbyte) value = (short)(sbyte)value;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        internal static bool TryGetNpgsqlDbType(TypeUsage type, out NpgsqlDbType dbType)
        {
            dbType = NpgsqlDbType.Unknown;
            var pt = type?.EdmType as PrimitiveType;
            if (pt == null) return false;
            switch (pt.PrimitiveTypeKind)
            {
                // Text columns are citext: string values go as citext so that = and LIKE stay case-insensitive.
                case PrimitiveTypeKind.String: dbType = NpgsqlDbType.Citext; return true;
                case PrimitiveTypeKind.Int32: dbType = NpgsqlDbType.Integer; return true;
                case PrimitiveTypeKind.Int64: dbType = NpgsqlDbType.Bigint; return true;
                case PrimitiveTypeKind.Int16: dbType = NpgsqlDbType.Smallint; return true;
                case PrimitiveTypeKind.Byte: dbType = NpgsqlDbType.Smallint; return true;
                case PrimitiveTypeKind.SByte: dbType = NpgsqlDbType.Smallint; return true;
                case PrimitiveTypeKind.Boolean: dbType = NpgsqlDbType.Boolean; return true;
                case PrimitiveTypeKind.DateTime: dbType = NpgsqlDbType.Timestamp; return true;
                case PrimitiveTypeKind.DateTimeOffset: dbType = NpgsqlDbType.TimestampTz; return true;
                case PrimitiveTypeKind.Time: dbType = NpgsqlDbType.Time; return true;
                case PrimitiveTypeKind.Decimal: dbType = NpgsqlDbType.Numeric; return true;
                case PrimitiveTypeKind.Double: dbType = NpgsqlDbType.Double; return true;
                case PrimitiveTypeKind.Single: dbType = NpgsqlDbType.Real; return true;
                case PrimitiveTypeKind.Guid: dbType = NpgsqlDbType.Uuid; return true;
                case PrimitiveTypeKind.Binary: dbType = NpgsqlDbType.Bytea; return true;
            }
            return false;
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            var np = parameter as NpgsqlParameter;
            if (np != null && value != null)
            {
                // byte / sbyte go into smallint.
                if (value is byte) value = (short)(byte)value;
                else if (value is sbyte) value = (short)(sbyte)value;
            }
            parameter.Value = value ?? DBNull.Value;
        }
    }

    /// <summary>An execution strategy that reports RetriesOnFailure, so that EF buffers every query
    /// result (Npgsql has no MARS), but runs each operation once and never retries. It does not derive
    /// from DbExecutionStrategy: that class reports RetriesOnFailure = false while its own operation runs,
    /// which is exactly when EF decides whether to buffer.</summary>
    public sealed class NpgsqlExecutionStrategy : IDbExecutionStrategy
    {
        public bool RetriesOnFailure
        {
            get { return true; }
        }

        public void Execute(Action operation)
        {
            operation();
        }

        public TResult Execute<TResult>(Func<TResult> operation)
        {
            return operation();
        }

        public Task ExecuteAsync(Func<Task> operation, CancellationToken cancellationToken)
        {
            return operation();
        }

        public Task<TResult> ExecuteAsync<TResult>(Func<Task<TResult>> operation, CancellationToken cancellationToken)
        {
            return operation();
        }
    }
}
