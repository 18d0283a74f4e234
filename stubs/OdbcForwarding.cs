// Shared base of the stand-ins for Oracle.ManagedDataAccess.Client and IBM.Data.DB2, which are
// not served for net48: each connection, command, parameter and adapter hands on to
// System.Data.Odbc, with an ODBC connection string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;

namespace Stubs.Odbc
{
    public abstract class ForwardingConnection : DbConnection
    {
        internal readonly OdbcConnection Inner;

        protected ForwardingConnection(string connectionString)
        {
            Inner = new OdbcConnection(connectionString);
        }

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);
        protected abstract override DbCommand CreateDbCommand();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public abstract class ForwardingParameter : DbParameter
    {
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override int Size { get; set; }
        public override void ResetDbType() => DbType = DbType.String;

        /// <summary>True when the parameter stands for the result set of a stored procedure.</summary>
        internal abstract bool IsCursor { get; }

        /// <summary>The value an output parameter takes from the first row of the result.</summary>
        internal virtual object FromResult(object value) => value;
    }

    public class ForwardingParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        internal IEnumerable<ForwardingParameter> All => items.Cast<ForwardingParameter>();
        public override int Count => items.Count;
        public override object SyncRoot => ((ICollection)items).SyncRoot;
        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains((DbParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        public override int IndexOf(object value) => items.IndexOf((DbParameter)value);
        public override int IndexOf(string parameterName) => items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => items.Insert(index, (DbParameter)value);
        public override void Remove(object value) => items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => items[index];
        protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = value;
    }

    public abstract class ForwardingCommand : DbCommand
    {
        private ForwardingConnection connection;
        private DbTransaction transaction;

        protected ForwardingCommand(ForwardingParameterCollection parameters)
        {
            DbParameterCollection = parameters;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbParameterCollection DbParameterCollection { get; }
        protected override DbConnection DbConnection { get => connection; set => connection = (ForwardingConnection)value; }
        protected override DbTransaction DbTransaction { get => transaction; set => transaction = value; }
        /// <summary>
        /// Cancel does nothing here, whereas a provider command asks the server to stop the running
        /// statement.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Prepare does nothing here, because ToOdbc builds a new ODBC command on every execute and
        /// nothing is prepared on the server.
        /// </summary>
        public override void Prepare() { }

        private ForwardingParameterCollection Params => (ForwardingParameterCollection)DbParameterCollection;

        /// <summary>
        /// The ODBC command: a stored procedure runs as "{call NAME(?, ...)}" with its input
        /// parameters in order; any other text runs as it is, its parameters bound by position.
        /// </summary>
        private OdbcCommand ToOdbc()
        {
            OdbcCommand odbc = new OdbcCommand(CommandText, connection.Inner, (OdbcTransaction)transaction) { CommandTimeout = CommandTimeout };
            List<ForwardingParameter> inputs = Params.All.Where(p => p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput).ToList();
            if (CommandType == CommandType.StoredProcedure)
                odbc.CommandText = "{call " + CommandText + "(" + string.Join(", ", inputs.Select(p => "?")) + ")}";
            foreach (ForwardingParameter p in inputs)
                odbc.Parameters.Add(new OdbcParameter(p.ParameterName, p.Value ?? DBNull.Value));
            return odbc;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ToOdbc().ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            if (CommandType != CommandType.StoredProcedure)
                return ToOdbc().ExecuteNonQuery();
            // Output parameters take their values from the first row of the procedure's result.
            using (DbDataReader reader = ToOdbc().ExecuteReader())
            {
                bool hasRow = reader.Read();
                foreach (ForwardingParameter p in Params.All.Where(x => x.Direction != ParameterDirection.Input && !x.IsCursor))
                {
                    // When no result column matches the parameter name, FirstOrDefault gives 0, so
                    // the parameter takes the first column's value instead of a value matched by
                    // name.
                    int ordinal = Enumerable.Range(0, reader.FieldCount).FirstOrDefault(i => string.Equals(reader.GetName(i), p.ParameterName, StringComparison.OrdinalIgnoreCase));
                    p.Value = p.FromResult(hasRow && reader.FieldCount > 0 ? reader.GetValue(ordinal) : DBNull.Value);
                }
                return reader.RecordsAffected;
            }
        }

        public override object ExecuteScalar()
        {
            return ToOdbc().ExecuteScalar();
        }
    }

    /// <summary>Inserts each row of a DataTable into DestinationTableName, column by name, in one transaction.</summary>
    public abstract class ForwardingBulkCopy : IDisposable
    {
        private readonly string connectionString;

        protected ForwardingBulkCopy(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public int BulkCopyTimeout { get; set; }
        public string DestinationTableName { get; set; }

        public void WriteToServer(DataTable table)
        {
            using (OdbcConnection conn = new OdbcConnection(connectionString))
            {
                conn.Open();
                using (OdbcTransaction trans = conn.BeginTransaction())
                {
                    List<DataColumn> columns = table.Columns.Cast<DataColumn>().ToList();
                    string sql = "INSERT INTO " + DestinationTableName + " (" + string.Join(", ", columns.Select(c => c.ColumnName))
                        + ") VALUES (" + string.Join(", ", columns.Select(c => "?")) + ")";
                    foreach (DataRow row in table.Rows)
                    {
                        // BulkCopyTimeout defaults to 0, which for an ODBC command means waiting
                        // without limit, and it applies to each row's INSERT on its own.
                        OdbcCommand cmd = new OdbcCommand(sql, conn, trans) { CommandTimeout = BulkCopyTimeout };
                        foreach (DataColumn column in columns)
                            cmd.Parameters.Add(new OdbcParameter(column.ColumnName, row[column]));
                        cmd.ExecuteNonQuery();
                    }
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Dispose does nothing here, since each WriteToServer call opens and closes its own ODBC
        /// connection.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
