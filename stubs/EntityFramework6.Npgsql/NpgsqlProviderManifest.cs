// Replaces the provider manifest of the EntityFramework6.Npgsql package: the PostgreSQL store types that
// EF6 maps Re3ayaApp's entity properties to, and LIKE escaping for string Contains/StartsWith/EndsWith.
using System;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Text;
using System.Xml;

namespace Npgsql
{
    internal sealed class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        internal const string Token = "PostgreSQL";
        internal const char LikeEscape = '\\';

        private const string ManifestXml = @"<?xml version='1.0' encoding='utf-8'?>
<ProviderManifest Namespace='Npgsql' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'>
  <Types>
    <Type Name='int2' PrimitiveTypeKind='Int16' />
    <Type Name='int4' PrimitiveTypeKind='Int32' />
    <Type Name='int8' PrimitiveTypeKind='Int64' />
    <Type Name='tinyint' PrimitiveTypeKind='Byte' />
    <Type Name='sbyte' PrimitiveTypeKind='SByte' />
    <Type Name='bool' PrimitiveTypeKind='Boolean' />
    <Type Name='float4' PrimitiveTypeKind='Single' />
    <Type Name='float8' PrimitiveTypeKind='Double' />
    <Type Name='numeric' PrimitiveTypeKind='Decimal'>
      <FacetDescriptions>
        <Precision Minimum='1' Maximum='1000' DefaultValue='29' Constant='false' />
        <Scale Minimum='0' Maximum='1000' DefaultValue='6' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='text' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='1073741823' DefaultValue='1073741823' Constant='false' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='timestamp' PrimitiveTypeKind='DateTime'>
      <FacetDescriptions>
        <Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='timestamptz' PrimitiveTypeKind='DateTimeOffset'>
      <FacetDescriptions>
        <Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='time' PrimitiveTypeKind='Time'>
      <FacetDescriptions>
        <Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='uuid' PrimitiveTypeKind='Guid' />
    <Type Name='bytea' PrimitiveTypeKind='Binary'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='1073741823' DefaultValue='1073741823' Constant='false' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public NpgsqlProviderManifest() : base(CreateReader()) { }

        private static XmlReader CreateReader()
        {
            return XmlReader.Create(new StringReader(ManifestXml));
        }

        private PrimitiveType Store(string name)
        {
            return StoreTypeNameToStorePrimitiveType[name];
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var name = storeType.EdmType.Name.ToLowerInvariant();
            var edm = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            switch (name)
            {
                case "text":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "bytea":
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case "numeric":
                    {
                        Facet p, s;
                        if (storeType.Facets.TryGetValue("Precision", false, out p) && !p.IsUnbounded && p.Value != null
                            && storeType.Facets.TryGetValue("Scale", false, out s) && !s.IsUnbounded && s.Value != null)
                            return TypeUsage.CreateDecimalTypeUsage(edm, (byte)p.Value, (byte)s.Value);
                        return TypeUsage.CreateDecimalTypeUsage(edm);
                    }
                case "timestamp":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case "timestamptz":
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edm, null);
                case "time":
                    return TypeUsage.CreateTimeTypeUsage(edm, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var pt = edmType.EdmType as PrimitiveType;
            if (pt == null) throw new ArgumentException("Npgsql provider: no store type for " + edmType);
            switch (pt.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return TypeUsage.CreateDefaultTypeUsage(Store("bool"));
                case PrimitiveTypeKind.Byte: return TypeUsage.CreateDefaultTypeUsage(Store("tinyint"));
                case PrimitiveTypeKind.SByte: return TypeUsage.CreateDefaultTypeUsage(Store("sbyte"));
                case PrimitiveTypeKind.Int16: return TypeUsage.CreateDefaultTypeUsage(Store("int2"));
                case PrimitiveTypeKind.Int32: return TypeUsage.CreateDefaultTypeUsage(Store("int4"));
                case PrimitiveTypeKind.Int64: return TypeUsage.CreateDefaultTypeUsage(Store("int8"));
                case PrimitiveTypeKind.Single: return TypeUsage.CreateDefaultTypeUsage(Store("float4"));
                case PrimitiveTypeKind.Double: return TypeUsage.CreateDefaultTypeUsage(Store("float8"));
                case PrimitiveTypeKind.Guid: return TypeUsage.CreateDefaultTypeUsage(Store("uuid"));
                case PrimitiveTypeKind.String: return TypeUsage.CreateStringTypeUsage(Store("text"), true, false);
                case PrimitiveTypeKind.Binary: return TypeUsage.CreateBinaryTypeUsage(Store("bytea"), false);
                case PrimitiveTypeKind.DateTime: return TypeUsage.CreateDateTimeTypeUsage(Store("timestamp"), null);
                case PrimitiveTypeKind.DateTimeOffset: return TypeUsage.CreateDateTimeOffsetTypeUsage(Store("timestamptz"), null);
                case PrimitiveTypeKind.Time: return TypeUsage.CreateTimeTypeUsage(Store("time"), null);
                case PrimitiveTypeKind.Decimal:
                    {
                        Facet p, s;
                        if (edmType.Facets.TryGetValue("Precision", false, out p) && !p.IsUnbounded && p.Value != null
                            && edmType.Facets.TryGetValue("Scale", false, out s) && !s.IsUnbounded && s.Value != null)
                            return TypeUsage.CreateDecimalTypeUsage(Store("numeric"), (byte)p.Value, (byte)s.Value);
                        return TypeUsage.CreateDecimalTypeUsage(Store("numeric"));
                    }
            }
            throw new NotSupportedException("Npgsql provider: no store type for " + pt.PrimitiveTypeKind);
        }

        /// <summary>
        /// Every information type, including the store schema definition and mapping, throws in
        /// this stub, unlike the EntityFramework6.Npgsql package, whose manifest returns its store
        /// schema XML for those two.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            // Only asked for by database-first tooling (store schema definition); not used here.
            throw new NotSupportedException("Npgsql provider: " + informationType + " is not available");
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = LikeEscape;
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            var sb = new StringBuilder(argument.Length);
            foreach (var c in argument)
            {
                if (c == '%' || c == '_' || c == LikeEscape) sb.Append(LikeEscape);
                sb.Append(c);
            }
            return sb.ToString();
        }

        public override bool SupportsInExpression()
        {
            return true;
        }
    }
}
