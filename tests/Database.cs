/*
 * Points the code under test at a local PostgreSQL database through ODBC. The constructor first
 * adds providers 2 to 5 to XML_Providers.xml, keeping the file's shipped text, then rebuilds the
 * public schema with tables, SQL functions standing in for stored procedures and views standing in
 * for the Oracle and DB2 catalogs. Dispose writes the saved text back, so it must run after the
 * class's tests. The static helpers each open a connection of their own and set up or check data
 * outside the code under test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommonClass;

namespace Tests
{
    /// <summary>
    /// The PostgreSQL database that tests/run starts, emptied and filled for a test class, with the
    /// providers the tests name added to XML_Providers.xml until the class is done: 1 (shipped,
    /// Oracle), 2 (Access), 3 (inactive), 4 (Oracle on a port where nothing listens) and 5 (DB2).
    /// </summary>
    public sealed class Database : IDisposable
    {
        /// <summary>
        /// Port 5433 matters: provider 4 is built by replacing it.
        /// </summary>
        public const string ConnectionString = "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5433;Database=libraries;Uid=libraries;Pwd=Libraries-Test-1";

        private readonly string providers = Path.Combine(Repository.XmlDataBase, "XML_Providers.xml");
        private readonly string shipped;

        public Database()
        {
            // Read before any change so Dispose can put the shipped text back.
            shipped = File.ReadAllText(providers);
            XElement rows = XElement.Parse(shipped);
            rows.Add(Provider(2, "Access", "true", ConnectionString), Provider(3, "Oracle", "false", ConnectionString),
                Provider(4, "Oracle", "true", ConnectionString.Replace("5433", "1")), Provider(5, "DB2", "true", ConnectionString));
            rows.Save(providers);

            // Dropping public with cascade removes every table, function and view left by an
            // earlier run, so each class starts from the same rows; statements run in order, and
            // one that fails throws and stops the rest. Inner quotes in the SQL bodies are
            // doubled, so crilc_errors returns Reported followed by the date as YYYY-MM-DD for
            // borrower 1 only, and delete_table quotes the table name with %I. syscat lies outside
            // public, hence its own drop if exists.
            Run("drop schema public cascade", "create schema public",
                "create table borrowers (id int primary key, pan varchar(10), name varchar(50), rpt_date varchar(10))",
                "insert into borrowers values (1, 'AAACS1234K', 'Steel Works Ltd', '31-03-2026'), (2, 'AABCT5678L', 'Textile Mills Ltd', '31-03-2026'), (3, 'AADCP9012M', 'Power Gen Ltd', '28-02-2026')",
                "create table states (state varchar(20), reported_on date)",
                "insert into states values ('Maharashtra', '2026-03-31'), ('Kerala', '2026-03-31'), ('Goa', '2026-02-28')",
                "create table form_sp (form_id varchar(10), sp_name varchar(30))",
                "insert into form_sp values ('1039', 'crilc_errors')",
                // Stand-ins for the stored procedures, taking their parameters in the order the code binds them.
                "create function get_borrowers(rptdate varchar) returns table(pan varchar, name varchar) language sql as 'select pan, name from borrowers where rpt_date = rptdate order by id'",
                "create function applicable_sp(ddlformid varchar) returns table(returnval varchar) language sql as 'select sp_name from form_sp where form_id = ddlformid'",
                "create function crilc_errors(p_date timestamp) returns table(pan varchar, error text) language sql as 'select pan, ''Reported '' || to_char(p_date, ''YYYY-MM-DD'') from borrowers where id = 1'",
                "create function nxfip_data(p_date timestamp) returns table(state varchar) language sql as 'select state from states where reported_on = p_date::date order by state'",
                "create function nxfip_state_data(p_date timestamp, p_state varchar) returns table(state varchar) language sql as 'select state from states where state = p_state and reported_on = p_date::date'",
                "create function state_list(p_state timestamp) returns table(state varchar) language sql as 'select state from states where reported_on <= p_state::date order by state'",
                "create function delete_table(datatablename varchar) returns void language plpgsql as 'begin execute format(''delete from %I'', datatablename); end'",
                // Stand-ins for the Oracle dictionary views.
                "create view tabs as select table_name::varchar from information_schema.tables where table_schema = 'public' and table_type = 'BASE TABLE'",
                "create view all_tab_columns as select table_name::varchar, column_name::varchar from information_schema.columns where table_schema = 'public' and table_name in (select table_name from tabs)",
                // A stand-in for the DB2 catalog view.
                "drop schema if exists syscat cascade", "create schema syscat",
                "create view syscat.columns as select table_schema::varchar as tabschema, table_name::varchar as tabname, column_name::varchar as colname from information_schema.columns");
        }

        /// <summary>
        /// The connection string is stored through EncryptDecrypt.Encrypt rather than in clear
        /// text, and IsActive is written as the text given.
        /// </summary>
        private static XElement Provider(int id, string type, string isActive, string connectionString)
        {
            return new XElement("Row", new XAttribute("ProviderId", id), new XAttribute("ProviderType", type), new XAttribute("IsActive", isActive),
                new XElement("ConnectionString", EncryptDecrypt.Encrypt(connectionString, "YOUR_CONNECTION_STRING_KEY")));
        }

        /// <summary>Runs statements directly, outside the code under test.</summary>
        public static void Run(params string[] statements)
        {
            using (var connection = new OdbcConnection(ConnectionString))
            {
                connection.Open();
                foreach (string statement in statements)
                {
                    // Each statement runs on the one open connection in order; the connection
                    // closes when the loop ends or a statement throws.
                    new OdbcCommand(statement, connection).ExecuteNonQuery();
                }
            }
        }

        public static object Scalar(string query)
        {
            using (var connection = new OdbcConnection(ConnectionString))
            {
                connection.Open();
                // Returns the first column of the first row, on a fresh connection each call.
                return new OdbcCommand(query, connection).ExecuteScalar();
            }
        }

        public static long Count(string table)
        {
            // The table name is joined into the SQL as given; Convert.ToInt64 accepts whatever
            // integer type the driver returns for count(*).
            return Convert.ToInt64(Scalar("select count(*) from " + table));
        }

        /// <summary>One column of the rows, as text.</summary>
        public static string[] Column(IEnumerable<DataRow> rows, int column = 0)
        {
            // A DBNull cell becomes an empty string, since DBNull.ToString returns one.
            return rows.Select(r => r[column].ToString()).ToArray();
        }

        public static string[] Column(DataTable table, int column = 0)
        {
            // Cast is needed because DataRowCollection is not generic.
            return Column(table.Rows.Cast<DataRow>(), column);
        }

        public void Dispose()
        {
            // Writes back the text read in the constructor, removing providers 2 to 5; the schema
            // and its rows stay as they are.
            File.WriteAllText(providers, shipped);
        }
    }
}
