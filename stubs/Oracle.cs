// Stand-in for Oracle.ManagedDataAccess.Client and .Types (ODP.NET), not served for net48: hands on
// to System.Data.Odbc through Stubs.Odbc, with an ODBC connection string.
using System;
using System.Data;
using System.Data.Common;
using Stubs.Odbc;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Varchar2, RefCursor }

    public enum OracleBulkCopyOptions { UseInternalTransaction }

    public class OracleConnection : ForwardingConnection
    {
        public OracleConnection(string connectionString) : base(connectionString) { }
        protected override DbCommand CreateDbCommand() => new OracleCommand { Connection = this };
    }

    public class OracleParameter : ForwardingParameter
    {
        public OracleParameter() { }
        public OracleParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }
        public OracleDbType OracleDbType { get; set; } = OracleDbType.Varchar2;
        internal override bool IsCursor => OracleDbType == OracleDbType.RefCursor;

        internal override object FromResult(object value)
        {
            if (OracleDbType != OracleDbType.Varchar2)
                return value;
            return value == null || value is DBNull ? Types.OracleString.Null : new Types.OracleString(value.ToString());
        }
    }

    public class OracleParameterCollection : ForwardingParameterCollection
    {
        public OracleParameter Add(string name, object value)
        {
            OracleParameter parameter = new OracleParameter(name, value);
            Add(parameter);
            return parameter;
        }

        public OracleParameter Add(string name, OracleDbType dbType)
        {
            OracleParameter parameter = new OracleParameter { ParameterName = name, OracleDbType = dbType };
            Add(parameter);
            return parameter;
        }
    }

    public class OracleCommand : ForwardingCommand
    {
        public OracleCommand() : base(new OracleParameterCollection()) { }
        public new OracleParameterCollection Parameters => (OracleParameterCollection)DbParameterCollection;
        public new OracleParameter CreateParameter() => new OracleParameter();
        protected override DbParameter CreateDbParameter() => new OracleParameter();
    }

    public class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }

    public class OracleBulkCopy : ForwardingBulkCopy
    {
        /// <summary>
        /// The options are ignored in this stub, unlike ODP.NET, where UseInternalTransaction makes
        /// the copy run in a transaction of its own.
        /// </summary>
        public OracleBulkCopy(string connectionString, OracleBulkCopyOptions options) : base(connectionString) { }
    }
}

namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleString
    {
        public static readonly OracleString Null = new OracleString();
        private readonly string value;

        public OracleString(string value)
        {
            this.value = value;
        }

        public bool IsNull => value == null;
        /// <summary>
        /// Reading Value of a null OracleString throws InvalidOperationException in this stub,
        /// unlike ODP.NET, which throws OracleNullValueException.
        /// </summary>
        public string Value => value ?? throw new InvalidOperationException("OracleString is null");
    }
}
