/*
 * Runs the general query methods of ClsSqlQuerys against the shared Database fixture: data sets,
 * scalars, non-queries, the transactional array forms, next id and row count, and the conditional
 * executors. Overloads without a number use the default provider from the settings, while those
 * taking one pick a provider row. Rows 1 and 2 reach the same data, row 3 is inactive and row 4
 * cannot connect. Tests that write create their own table through Table, so their row counts don't
 * depend on other tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using CommonClass;
using WelmeTro;
using Xunit;
using static Tests.Database;

namespace Tests
{
    /// <summary>
    /// General queries of ClsSqlQuerys through the Oracle stand-in (the settings' DatabaseType and
    /// provider 1) and through an Access provider row, against PostgreSQL.
    /// </summary>
    public class SqlQuerysTests : IClassFixture<Database>
    {
        /// <summary>
        /// xUnit builds a new test class for each test, so this instance is not shared between
        /// tests.
        /// </summary>
        private readonly ClsSqlQuerys queries = new ClsSqlQuerys();

        /// <summary>A new table of the test's own with the given ids.</summary>
        private static string Table(string name, params int[] ids)
        {
            // Dropping first lets a rerun start from exactly the given ids even if an earlier run
            // left the table behind.
            Database.Run("drop table if exists " + name, "create table " + name + " (id int primary key)");
            using (var connection = new OdbcConnection(Database.ConnectionString))
            {
                connection.Open();
                foreach (int id in ids)
                {
                    // Ids go in as ODBC parameters, bound by position to the ? placeholder.
                    var insert = new OdbcCommand("insert into " + name + " values (?)", connection);
                    insert.Parameters.Add(new OdbcParameter("id", id));
                    insert.ExecuteNonQuery();
                }
            }
            return name;
        }

        [Fact]
        public void GetConnStringDecryptsTheDefaultProvider()
        {
            // The default provider's stored connection string must come back as the plain string
            // the fixture connects with.
            Assert.Equal(Database.ConnectionString, queries.GetConnString());
        }

        [Fact]
        public void FunPubBoolCheckConnectionOpensTheConnection()
        {
            Assert.True(queries.FunPubBoolCheckConnection(Database.ConnectionString, "Oracle"));
            Assert.True(queries.FunPubBoolCheckConnection(Database.ConnectionString, "Access"));
            // With the connection string altered, opening fails and the method throws a plain
            // Exception instead of returning false.
            Assert.Throws<Exception>(() => queries.FunPubBoolCheckConnection(Database.ConnectionString.Replace("5433", "1"), "Oracle"));
        }

        [Fact]
        public void FunPubStaReturnDataSetFillsOneTablePerQuery()
        {
            string[] both = { "select name from borrowers order by id", "select state from states where reported_on = '2026-02-28'" };

            DataSet settings = queries.FunPubStaReturnDataSet(both);
            // Each query fills its own table, named by its index in the array.
            Assert.Equal(new[] { "0", "1" }, settings.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal(new[] { "Steel Works Ltd", "Textile Mills Ltd", "Power Gen Ltd" }, Column(settings.Tables["0"]));
            Assert.Equal(new[] { "Goa" }, Column(settings.Tables["1"]));

            // Provider 2 runs the same two queries and must return the same rows.
            DataSet access = queries.FunPubStaReturnDataSet(2, both);
            Assert.Equal(Column(settings.Tables["1"]), Column(access.Tables["1"]));

            Assert.Equal(new[] { "AADCP9012M" }, Column(queries.FunPubStaReturnDataSet("select pan from borrowers where id = 3").Tables[0]));
            Assert.Equal(new[] { "AABCT5678L" }, Column(queries.FunPubStaReturnDataSet(1, "select pan from borrowers where id = 2").Tables[0]));
            Assert.Equal(new[] { "AAACS1234K" }, Column(queries.FunPubStaReturnDataSet(2, "select pan from borrowers where id = 1").Tables[0]));
            Assert.ThrowsAny<Exception>(() => queries.FunPubStaReturnDataSet(1, "select pan from missing_table"));
        }

        [Fact]
        public void FunPubStaReturnExecuteScalarReturnsTheFirstValue()
        {
            Assert.Equal("Power Gen Ltd", queries.FunPubStaReturnExecuteScalar("select name from borrowers where id = 3"));
            // Convert.ToInt64 keeps the check independent of the integer type the driver boxes the
            // count in.
            Assert.Equal(3L, Convert.ToInt64(queries.FunPubStaReturnExecuteScalar(2, "select count(*) from borrowers")));
        }

        [Fact]
        public void FunPubStaReturnExecuteNonQueryReturnsTheRowsAffected()
        {
            string table = Table("nonquery_single", 1, 2, 3);

            // Starting from {1, 2, 3}, deleting id 1 leaves 2 and 3, and the update moves both to
            // 12 and 13. The insert then adds 1 again, so three rows remain.
            Assert.Equal(1, queries.FunPubStaReturnExecuteNonQuery("delete from " + table + " where id = 1"));
            Assert.Equal(2, queries.FunPubStaReturnExecuteNonQuery(2, "update " + table + " set id = id + 10"));
            Assert.Equal(1, queries.FunPubStaReturnExecuteNonQuery(1, "insert into " + table + " values (1)"));
            Assert.Equal(3, Count(table));
        }

        [Fact]
        public void TheArrayFormsRunInOneTransaction()
        {
            string table = Table("nonquery_array", 1);

            // Starting from {1}, the insert reports 1 row and the update 2, leaving {11, 12}; the
            // delete then leaves {12}.
            Assert.Equal(new List<int> { 1, 2 }, queries.FunPubStaReturnExecuteNonQuery(new[] { "insert into " + table + " values (2)", "update " + table + " set id = id + 10" }));
            Assert.Equal(new List<int> { 1 }, queries.FunPubStaReturnExecuteNonQuery(2, new[] { "delete from " + table + " where id = 11" }));

            // Each batch fails on its second statement, one on a duplicate key and one on a
            // missing table. The first statement of each batch must be rolled back too, so only 12
            // remains.
            Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteNonQuery(new[] { "insert into " + table + " values (3)", "insert into " + table + " values (12)" }));
            Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteNonQuery(2, new[] { "delete from " + table, "insert into missing_table values (1)" }));
            Assert.Equal(new[] { 12 }, Column(queries.FunPubStaReturnDataSet("select id from " + table).Tables[0]).Select(int.Parse));
        }

        [Fact]
        public void FunPubGetNextIdAndGetRowCountReadTheTable()
        {
            // The next id is the maximum plus one, or 1 for an empty table; GetRowCount returns
            // the count as text.
            Assert.Equal(4, queries.FunPubGetNextId("borrowers", "id"));
            Assert.Equal(1, queries.FunPubGetNextId(Table("next_id_empty"), "id"));
            Assert.Equal("3", queries.GetRowCount("borrowers"));
        }

        [Fact]
        public void FunPubConditionalExecuteNonQueryRunsOnlyWhenTheConditionFindsNothing()
        {
            string table = Table("conditional_plain", 1);

            // A condition that finds a row blocks the statements: the result is a single entry
            // keyed -1 with a null list, and nothing is inserted.
            Dictionary<int, List<int>> blocked = queries.FunPubConditionalExecuteNonQuery("select id from " + table + " where id = 1", new List<string> { "insert into " + table + " values (2)" });
            Assert.Equal(-1, blocked.Single().Key);
            Assert.Null(blocked.Single().Value);
            Assert.Equal(1, Count(table));

            // A condition that finds nothing runs every statement and keys the per-statement
            // counts by 1. One row is inserted, then both rows 1 and 5 are updated.
            Dictionary<int, List<int>> ran = queries.FunPubConditionalExecuteNonQuery("select id from " + table + " where id = 5", new List<string> { "insert into " + table + " values (5)", "update " + table + " set id = id + 10" });
            Assert.Equal(new List<int> { 1, 2 }, ran[1]);
            Assert.Equal(2, Count(table));
        }

        [Fact]
        public void FunPubConditionalExecuteNonQueryWithAListRunsAllOrNone()
        {
            string table = Table("conditional_list", 1);
            ClsConditionalQuery Query(string id, string condition, string statement)
            {
                return new ClsConditionalQuery { PropPubStrQueryId = id, PropPubStrCondQuery = condition, PropPubStrExeQuery = new List<string> { statement } };
            }

            // With false, one blocked query stops the whole list: A is marked -1, and B, which has
            // no condition, is marked 0 and doesn't run.
            List<ClsConditionalReturn> blocked = queries.FunPubConditionalExecuteNonQuery(new List<ClsConditionalQuery>
                { Query("A", "select id from " + table, "insert into " + table + " values (2)"), Query("B", null, "insert into " + table + " values (3)") }, false);
            Assert.Equal(new[] { ("A", -1), ("B", 0) }, blocked.Select(r => (r.PropPubStrQueryId, r.PropPubIntQueryStatus)));
            Assert.Equal(1, Count(table));

            // No condition matches here, so both run: A inserts one row and B deletes both rows.
            List<ClsConditionalReturn> ran = queries.FunPubConditionalExecuteNonQuery(new List<ClsConditionalQuery>
                { Query("A", "select id from " + table + " where id = 9", "insert into " + table + " values (2)"), Query("B", null, "delete from " + table) }, false);
            Assert.Equal(new[] { ("A", 1, 1), ("B", 1, 2) }, ran.Select(r => (r.PropPubStrQueryId, r.PropPubIntQueryStatus, r.PropPubIntNoOfRowsAffected.Single())));
            Assert.Equal(0, Count(table));

            // With true, each query is judged alone. E is blocked because states has rows, F's
            // condition finds the table empty because E never inserted 7, so F and G both run.
            List<ClsConditionalReturn> inserted = queries.FunPubConditionalExecuteNonQuery(new List<ClsConditionalQuery>
                { Query("E", "select state from states", "insert into " + table + " values (7)"), Query("F", "select id from " + table, "insert into " + table + " values (8)"), Query("G", null, "insert into " + table + " values (9)") }, true);
            Assert.Equal(new[] { ("E", -1, null), ("F", 1, "1"), ("G", 1, "1") }, inserted.Select(r => (r.PropPubStrQueryId, r.PropPubIntQueryStatus, r.PropPubIntNoOfRowsAffected == null ? null : string.Join(",", r.PropPubIntNoOfRowsAffected))));
            Assert.Equal(new[] { "8", "9" }, Column(queries.FunPubStaReturnDataSet("select id from " + table + " order by id").Tables[0]));
        }

        [Fact]
        public void AnInactiveProviderOrAFailingConnectionIsReported()
        {
            // Provider 3 is rejected by its inactive flag before any connection is made. Provider
            // 4 fails on opening, with a message that starts with Connection Failed.
            Assert.Equal("Provider is In-Active", Assert.Throws<Exception>(() => queries.FunPubStaReturnDataSet(3, "select 1")).Message);
            Assert.Equal("Provider is In-Active", Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteNonQuery(3, new[] { "select 1" })).Message);
            Assert.StartsWith("Connection Failed (", Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteScalar(4, "select 1")).Message);
            Assert.StartsWith("Connection Failed (", Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteNonQuery(4, new[] { "select 1" })).Message);
        }
    }
}
