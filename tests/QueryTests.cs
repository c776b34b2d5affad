/*
 * Integration tests for the ORDGOODS query, run against the PostgreSQL database that ORDGOODS_PG
 * names, through the report-service stub. The test constructors truncate and reseed both tables,
 * so every test shares one database. Parallel runs are turned off so that one test can't truncate
 * rows another is reading. Query.Run builds the UI row that BuildBABST reads and returns its
 * dataset, and the tests check that dataset's ORDGOODS table.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Text;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WPFExcelReport.Tests
{
    public static class Query
    {
        // The query as ORDGOODS joins it: SetUp hands OracleDB and proxy to ORDGOODSData, and
        // btnQuery_Click fills the row that BuildBABST reads from the boxes.
        public static DataSet Run(string article, string customer, string begin, string end)
        {
            ORDGOODSData data = new ORDGOODSData();
            data.OracleDB = new OracleConnection();
            data.proxy = new IntexReptServBLClient();
            DataTable tableUI = new DataTable("UIData");
            foreach (string column in new[] { "ARTICLE", "CUSTOMER", "WBSRTDATE", "WBENTDATE" })
                tableUI.Columns.Add(column, typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["ARTICLE"] = article;
            // Pads the customer code to eight digits, so "1234" becomes "00001234". A blank
            // customer gives "00000000", which the second test expects to match every customer.
            dwUI["CUSTOMER"] = data.Right("00000000" + customer, 8);
            dwUI["WBSRTDATE"] = begin;
            dwUI["WBENTDATE"] = end;
            return data.BuildBABST(dwUI);
        }

        public static void Seed()
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("ORDGOODS_PG")))
            {
                connection.Open();
                // Truncating first keeps rows from an earlier test out of this one.
                new NpgsqlCommand("TRUNCATE SYTAREX_GOODS_DIFF, SYTAREX_ORDER_PROCESS", connection).ExecuteNonQuery();
                // CO2 shares CO1's article and customer, but its date 20261231 lies past the test
                // range end 20261215, so only CO1 is expected for article A1.
                Order(connection, "CO1", "A1X", "00001234", "广州纺织", "20261205", "A", "J");
                Order(connection, "CO2", "A1X", "00001234", "广州纺织", "20261231", "J");
                Order(connection, "CO3", "A2Y", "00005678", "深圳织造", "20261210", "A");
                Order(connection, "CO4", "B3Z", "00005678", "深圳织造", "20261210");
                Order(connection, "CO5", "B4Z", "00005678", "深圳织造", "20261210");
                Order(connection, "CO6", "B6Z", "00005678", "深圳织造", "20261210");
                Order(connection, "CO7", "B9Z", "00005678", "深圳织造", "20261210");
            }
        }

        private static void Order(NpgsqlConnection connection, string co, string article, string code, string name, string date, params string[] statuses)
        {
            // Values are inserted by position, so this statement depends on the table's column
            // order. The same date fills all three date columns.
            NpgsqlCommand command = new NpgsqlCommand("INSERT INTO SYTAREX_GOODS_DIFF VALUES (@date, @date, @date, @name, @code, @co, 90, @article, 98, 'L1', 100, 95, 100)", connection);
            command.Parameters.AddWithValue("date", date);
            // The database holds the customer's GB2312 bytes, which come back as Latin-1 text.
            command.Parameters.AddWithValue("name", Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(name)));
            command.Parameters.AddWithValue("code", code);
            command.Parameters.AddWithValue("co", co);
            command.Parameters.AddWithValue("article", article);
            command.ExecuteNonQuery();
            // Each status becomes its own row. An order given no statuses gets none, and the tests
            // expect a blank STATUS for it.
            foreach (string status in statuses)
            {
                command = new NpgsqlCommand("INSERT INTO SYTAREX_ORDER_PROCESS VALUES (@co, @status)", connection);
                command.Parameters.AddWithValue("co", co);
                command.Parameters.AddWithValue("status", status);
                command.ExecuteNonQuery();
            }
        }
    }

    public class QueryTests
    {
        public QueryTests()
        {
            // xUnit builds a new instance for each test, so each test starts from freshly seeded
            // tables.
            Query.Seed();
        }

        [Fact]
        public void QueryReturnsTheCustomersOrdersOfTheArticleInTheDateRange()
        {
            // Dates are passed as yyyyMMdd text, the same form the seed stores.
            DataTable orders = Query.Run("A1", "1234", "20261201", "20261215").Tables["ORDGOODS"];

            DataRow order = Assert.Single(orders.Rows.Cast<DataRow>());
            Assert.Equal("CO1", order["CO"]);
            Assert.Equal("广州纺织", order["CUSTOMER"]);
            Assert.Equal("市场组", order["ARTICLEGROUP"]);
            Assert.Equal("完成", order["STATUS"]);
            // WEAVEWASTE comes back as text with a trailing percent sign, so it is trimmed and
            // parsed before the comparison with 5.
            Assert.Equal(5m, decimal.Parse(order["WEAVEWASTE"].ToString().TrimEnd('%')));
        }

        [Fact]
        public void BlankCustomerMeansAnyCustomerAndEachArticleGetsItsGroup()
        {
            DataTable orders = Query.Run("", "", "20261201", "20261215").Tables["ORDGOODS"];

            // Sorting makes the comparison independent of row order. CO2 is absent because of its
            // date. A2Y and B4Z both map to 色织组.
            Assert.Equal(new[] { "CO1 市场组 完成", "CO3 色织组 ", "CO4 高档组 ", "CO5 色织组 ", "CO6 差异化组 ", "CO7 新塘 " },
                orders.Rows.Cast<DataRow>().Select(order => order["CO"] + " " + order["ARTICLEGROUP"] + " " + order["STATUS"]).OrderBy(order => order));
        }
    }
}
