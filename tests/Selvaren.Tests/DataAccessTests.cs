/*
 * Checks DataAccess.InsertInvoice and the CalbeVo stored procedures against SqlStandInProcess
 * databases built from SQL scripts. Header turns the ModelTests samples into a parsed header and
 * two details, the same way the device text is read. Query fills a DataTable from any SQL and is
 * also used by CalbeVoTests. DataAccess reads GlobalData.ConnectionString, so each test sets it
 * before inserting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Selvaren.Model;
using Selvaren.Service.Common;
using Xunit;

namespace Selvaren.Tests
{
    public class DataAccessTests
    {
        static netReceiptHeader Header(out List<netReceiptDetail> details)
        {
            netReceiptHeader header = new netReceiptHeader();
            int last;
            // Parse takes a leading "<" line and one field per line, so the prefix is added and
            // tabs become newlines. last is not used here.
            netReceiptHeader.Parse(ref header, "<\n" + ModelTests.Header.Replace('\t', '\n'), out last);
            details = new[] { ModelTests.Line1, ModelTests.Line2 }.Select(l => netReceiptDetail.Create(7, l.Replace('\t', '\n'))).ToList();
            return header;
        }

        public static DataTable Query(string connectionString, string sql)
        {
            DataTable table = new DataTable();
            // The adapter opens and closes the connection itself, and any failing connection or
            // SQL surfaces as SqlException.
            new SqlDataAdapter(sql, connectionString).Fill(table);
            return table;
        }

        [Fact]
        public void InsertInvoiceStoresHeaderAndLines()
        {
            using (SqlStandInProcess sql = new SqlStandInProcess("003_Selvaren/sql/receipts.sql"))
            {
                GlobalData.ConnectionString = sql.ConnectionString;
                List<netReceiptDetail> details;
                netReceiptHeader header = Header(out details);
                Assert.True(DataAccess.InsertInvoice("127.0.0.2", header, details));
                // Inserting the same invoice twice makes two header rows, so the second has id 2
                // and its lines carry that id.
                Assert.True(DataAccess.InsertInvoice("127.0.0.2", header, details));
                DataRow stored = Query(sql.ConnectionString, "SELECT * FROM receipt_header WHERE id = 2").Rows[0];
                Assert.Equal("127.0.0.2", stored["ip"]);
                Assert.Equal(62500L, stored["total_amounts"]);
                // 62500 is the header's eighth field, and 1402/01/05 10:30 is stored as the text
                // 2023-03-25 10:30:00.
                Assert.Equal("2023-03-25 10:30:00", stored["receipt_time"]);
                DataTable lines = Query(sql.ConnectionString, "SELECT receipt_header_id, row_no, name, unit, total_price FROM receipt_detail WHERE receipt_header_id = 2 ORDER BY row_no");
                // Line1's total is 25000 × 1.5 = 37500, while Line2, with unit Q, keeps 25000.
                Assert.Equal(new object[] { 2L, 1L, "سیب", "W", 37500L }, lines.Rows[0].ItemArray);
                Assert.Equal(new object[] { 2L, 2L, "نان", "Q", 25000L }, lines.Rows[1].ItemArray);
            }
        }

        [Fact]
        public void FailuresComeBackAsSqlException()
        {
            // No script is given, so receipt_header does not exist and the insert fails.
            using (SqlStandInProcess sql = new SqlStandInProcess())
            {
                GlobalData.ConnectionString = sql.ConnectionString;
                List<netReceiptDetail> details;
                Assert.False(DataAccess.InsertInvoice("127.0.0.2", Header(out details), details));
                // The failure comes back as false plus LastError, which holds the prefix and the
                // SQL error naming the table.
                Assert.Contains("SQL insert fail. ", DataAccess.LastError);
                Assert.Contains("receipt_header", DataAccess.LastError);
                // Changing part of the connection string makes Fill throw SqlException.
                Assert.Throws<SqlException>(() => Query(sql.ConnectionString.Replace("Stand1n", "wrong"), "SELECT 1"));
            }
        }

        [Fact]
        public void ProceduresGiveOutputAndSeveralResultSets()
        {
            using (SqlStandInProcess sql = new SqlStandInProcess("004_CalbeVo/sql/calbevo.sql"))
            using (SqlConnection con = new SqlConnection(sql.ConnectionString))
            {
                con.Open();
                for (int expected = 1; expected <= 2; expected++)
                {
                    SqlCommand cmd = new SqlCommand("save_radin", con) { CommandType = CommandType.StoredProcedure };
                    cmd.Parameters.AddWithValue("@st", 1);
                    cmd.Parameters.AddWithValue("@tim", new DateTime(2023, 3, 25, 10, 30, 0));
                    SqlParameter id = cmd.Parameters.Add("@id", SqlDbType.Int);
                    id.Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    // Each save_radin call returns its new id through the output parameter: 1,
                    // then 2.
                    Assert.Equal(expected, id.Value);
                }
                foreach (var item in new[] { Tuple.Create("نان", 0, 1), Tuple.Create("شیر", 7, 2), Tuple.Create("پنیر", 9, 2) })
                {
                    SqlCommand cmd = new SqlCommand("radin_scale", con) { CommandType = CommandType.StoredProcedure };
                    // The parameter is named st without @, and it is accepted as well.
                    cmd.Parameters.AddWithValue("st", 17);
                    cmd.Parameters.AddWithValue("@name", item.Item1);
                    cmd.Parameters.AddWithValue("@price", item.Item2);
                    cmd.Parameters.AddWithValue("@Directkey", item.Item3);
                    cmd.Parameters.AddWithValue("@group_id", 1);
                    cmd.ExecuteNonQuery();
                }
                SqlCommand list = new SqlCommand("radin_scale", con) { CommandType = CommandType.StoredProcedure };
                list.Parameters.AddWithValue("st", 14);
                list.Parameters.AddWithValue("@group_id", 1);
                DataSet ds = new DataSet();
                new SqlDataAdapter(list).Fill(ds);
                // The listing returns three result sets: all items of group 1 in insert order,
                // then نان alone, then شیر and پنیر.
                Assert.Equal(3, ds.Tables.Count);
                Assert.Equal(new object[] { "نان", "شیر", "پنیر" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["name"]));
                Assert.Equal("نان", ds.Tables[1].Rows.Cast<DataRow>().Single()["name"]);
                Assert.Equal(new object[] { "شیر", "پنیر" }, ds.Tables[2].Rows.Cast<DataRow>().Select(r => r["name"]));
                // The second saved receipt's time reads back as text.
                Assert.Equal("2023-03-25 10:30:00", new SqlCommand("SELECT tim FROM radin_recipt WHERE id = 2", con).ExecuteScalar());
                Assert.Throws<SqlException>(() => new SqlCommand("no_such_proc", con) { CommandType = CommandType.StoredProcedure }.ExecuteNonQuery());
            }
        }
    }
}
