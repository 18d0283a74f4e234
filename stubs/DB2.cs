// Stand-in for IBM.Data.DB2, not served for net48: hands on to System.Data.Odbc through
// Stubs.Odbc, with an ODBC connection string.
using System.Data.Common;
using Stubs.Odbc;

namespace IBM.Data.DB2
{
    public enum DB2Type { VarChar }

    public enum DB2BulkCopyOptions { Default }

    public class DB2Connection : ForwardingConnection
    {
        public DB2Connection(string connectionString) : base(connectionString) { }
        protected override DbCommand CreateDbCommand() => new DB2Command { Connection = this };
    }

    public class DB2Parameter : ForwardingParameter
    {
        public DB2Parameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }
        /// <summary>
        /// The type argument is ignored here, so DbType stays String, whereas IBM's class sets the
        /// parameter's type from it.
        /// </summary>
        public DB2Parameter(string parameterName, DB2Type type, int size) { ParameterName = parameterName; Size = size; }
        internal override bool IsCursor => false;
    }

    public class DB2Command : ForwardingCommand
    {
        public DB2Command() : base(new ForwardingParameterCollection()) { }
        protected override DbParameter CreateDbParameter() => new DB2Parameter(null, null);
    }

    public class DB2DataAdapter : DbDataAdapter
    {
        public DB2DataAdapter(DB2Command selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }

    public class DB2BulkCopy : ForwardingBulkCopy
    {
        public DB2BulkCopy(string connectionString, DB2BulkCopyOptions options) : base(connectionString) { }
    }
}
