/*
 * Calls the stored procedure, data dictionary and bulk copy wrappers of ClsSqlQuerys against the
 * Database fixture and checks the rows they return or leave behind. Some calls run under a changed
 * DbType through Repository.WithSetting. These go through static helpers that take their input
 * from, and leave their result in, the domain data under argument and result. Dates reach the
 * procedures either as DateTime values or as dd-MM-yyyy strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommonClass;
using Xunit;
using static Tests.Database;

namespace Tests
{
    /// <summary>
    /// Stored procedures, dictionary queries and bulk copy through the Oracle and DB2 stand-ins,
    /// against the PostgreSQL functions and views that stand in for them (see Database).
    /// </summary>
    public class StoredProcedureTests : IClassFixture<Database>
    {
        private static readonly DateTime March = new DateTime(2026, 3, 31);
        private static readonly DateTime February = new DateTime(2026, 2, 28);

        private readonly ClsSqlQuerys queries = new ClsSqlQuerys();

        private static void GetTableWithTheSettings()
        {
            // The result is stored as domain data so WithSetting can hand it back to the test.
            AppDomain.CurrentDomain.SetData("result", Column(new ClsSqlQuerys().GetTable("get_borrowers", "28-02-2026")));
        }

        [Fact]
        public void GetTableReturnsTheProceduresRows()
        {
            // Giving a provider number as well as the date selects the three-argument form; the
            // two-argument form uses the default provider from the settings.
            Assert.Equal(new[] { "AAACS1234K", "AABCT5678L" }, Column(queries.GetTable("get_borrowers", "1", "31-03-2026")));
            DataTable oracle = queries.GetTable("get_borrowers", "31-03-2026");
            // In the default provider's result, the second column holds the borrower names.
            Assert.Equal(new[] { "Steel Works Ltd", "Textile Mills Ltd" }, Column(oracle, 1));
            // Under DbType DB2, the February date returns only the third borrower.
            Assert.Equal(new[] { "AADCP9012M" }, Repository.WithSetting("DbType", "DB2", GetTableWithTheSettings));
        }

        [Fact]
        public void TheReportingProceduresTakeTheirDateAndState()
        {
            Assert.Equal(new[] { "Kerala", "Maharashtra" }, Column(queries.GetDataForNXFIP("nxfip_data", March, 1)));
            Assert.Equal(new[] { "Goa" }, Column(queries.GetDataForNXFIP("nxfip_state_data", February, "Goa", 1)));
            // The state procedure also filters by date, and Goa is reported only for February.
            Assert.Empty(queries.GetDataForNXFIP("nxfip_state_data", March, "Goa", 1).Rows);
            Assert.Equal(new[] { "Goa" }, Column(queries.StateListMasterForFIP("state_list", February, 1)));

            DataTable errors = queries.ValidationErrors("crilc_errors", March);
            Assert.Equal(("AAACS1234K", "Reported 2026-03-31"), (errors.Rows[0][0].ToString(), errors.Rows[0][1].ToString()));
        }

        [Fact]
        public void GetApplicableSPNameReadsTheOutputParameter()
        {
            Assert.Equal("crilc_errors", queries.getApplicableSPName(1039, "applicable_sp"));
            // A form with no matching row yields an empty string, not null.
            Assert.Equal("", queries.getApplicableSPName(2066, "applicable_sp"));
        }

        [Fact]
        public void DeleteTableCallsTheProcedureWithTheTableName()
        {
            // A copy of borrowers gives the procedure a table with rows to empty.
            Database.Run("create table scratch as select * from borrowers");

            queries.DeleteTable("delete_table", "scratch");

            Assert.Equal(0L, Count("scratch"));
            Database.Run("drop table scratch");
        }

        private static DataTable Masters(params (string Code, string Name)[] rows)
        {
            var table = new DataTable();
            table.Columns.Add("code");
            table.Columns.Add("name");
            foreach (var row in rows)
            {
                table.Rows.Add(row.Code, row.Name);
            }
            return table;
        }

        private static void InsertWithTheSettings()
        {
            // The table arrives as domain data set from WithSetting's last argument.
            new ClsSqlQuerys().InsertMasterDB((DataTable)AppDomain.CurrentDomain.GetData("argument"), "masters");
        }

        [Fact]
        public void InsertMasterDBCopiesEveryRow()
        {
            // The target declares name before code, the reverse of Masters, so a copy by position
            // would swap the values. The check on SUB shows that columns are matched by name.
            Database.Run("drop table if exists masters", "create table masters (name varchar(20), code varchar(5))");

            queries.InsertMasterDB(Masters(("STD", "Standard"), ("SUB", "Substandard")), "masters");
            Repository.WithSetting("DbType", "DB2", InsertWithTheSettings, Masters(("LOS", "Loss")));
            // An empty table copies nothing and must not fail.
            queries.InsertMasterDB(Masters(), "masters");

            Assert.Equal(new[] { "LOS", "STD", "SUB" }, Column(queries.FunPubStaReturnDataSet("select code, name from masters order by code").Tables[0]));
            Assert.Equal("Substandard", Database.Scalar("select name from masters where code = 'SUB'"));
        }

        [Fact]
        public void TheDictionaryQueriesListTablesAndColumns()
        {
            string[] tables = { "borrowers", "form_sp", "states" };
            // The dictionary lists more tables than these, so only the ones the fixture creates
            // are compared.
            Assert.Equal(tables, Column(queries.FunPubReturnDataSetTableName()).Intersect(tables).OrderBy(t => t));
            Assert.Equal(tables, Column(queries.FunPubReturnDataSetTableName(1)).Intersect(tables).OrderBy(t => t));

            string[] columns = { "id", "pan", "name", "rpt_date" };
            // The table name matches whatever its case, and all four columns must be listed in any
            // order.
            Assert.Equal(columns, Column(queries.FunPubReturnDataSetAllColumn("BORROWERS")).OrderBy(c => Array.IndexOf(columns, c)));
            Assert.Equal(columns, Column(queries.FunPubReturnDataSetAllColumn(1, "Borrowers")).OrderBy(c => Array.IndexOf(columns, c)));

            // Each details row pairs a table name with a column name, and providers 1 and 5 must
            // give the same pairs as the default.
            foreach (IEnumerable<DataRow> details in new[] { queries.FunPubReturnDataSetTableDetails(), queries.FunPubReturnDataSetTableDetails(1), queries.FunPubReturnDataSetTableDetails(5) })
            {
                Assert.Equal(new[] { "state", "reported_on" }, details.Where(r => r[0].ToString() == "states").Select(r => r[1].ToString()).OrderByDescending(c => c));
            }
        }

        [Fact]
        public void FunAllTListsEachTableWithItsColumns()
        {
            // FunAllT builds one node per table with its columns as children, and the column nodes
            // are leaves whose LstT is null.
            List<ClsCollapsibleList> tables = new ClsCollapsibleList().FunAllT("1");

            ClsCollapsibleList formSp = tables.Single(t => t.Id == "form_sp");
            Assert.Equal(new[] { "form_id", "sp_name" }, formSp.LstT.Select(c => c.Id).OrderBy(c => c));
            Assert.All(formSp.LstT, c => Assert.Null(c.LstT));
            Assert.Contains(tables, t => t.Id == "borrowers" && t.LstT.Count == 4);
        }
    }
}
