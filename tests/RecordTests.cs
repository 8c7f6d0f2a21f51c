/*
 * Exercises the record calls of SystData (AddDataEntity, UpdateDataEntity, DeleteDataEntity and
 * SelectEntity) against real tables. Each test writes rows through those calls or through Insert,
 * then checks them with Query or a select. Every call reports through a SolreraResult passed by
 * ref, so a test reuses one response and asserts on success, message type and text, or data after
 * each step. The last flag of each write call simulates when true: the call reports success and
 * leaves the table as it was. The final test saves through SetDataEntityTimeConstraint to show
 * that an amount is stored ciphered and selected back as plain text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using Xunit;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    public class RecordTests : Db
    {
        /// <summary>
        /// Builds a full hr_md_emp_md0025 record with the end date fixed at 99991231, so the
        /// landscape, employee and start date given make up the rest of its key.
        /// </summary>
        private static Dictionary<string, object> Schedule(string emp, string start, string ws)
        {
            return Dict("landscape", L, "emp_id", emp, "start_date", start, "end_date", "99991231", "ws_type", ws);
        }

        /// <summary>
        /// Checks success before the cast, with the provider's message as failure text, so a failed
        /// select reports why instead of failing on the cast; a many-row select leaves an ArrayList
        /// of row dictionaries in data.
        /// </summary>
        private static List<Dictionary<string, object>> Rows(SolreraResult response)
        {
            Assert.True(response.success, response.message.text);
            return ((ArrayList)response.data).Cast<Dictionary<string, object>>().ToList();
        }

        [Fact]
        public void AddedRecordIsReadBack()
        {
            SolreraResult response = new SolreraResult();
            // Last flag false, so the row is really written; compare the simulated add in the next
            // test.
            SystData.AddDataEntity("hr_md_emp_md0025", Schedule("E1", "20240101", "NORM"), ref response, false, false);
            Assert.True(response.success, response.message.text);

            int count;
            // True with a null field list reads every column, an empty sort list leaves the order
            // to the call, and false before out count makes data a list rather than one
            // dictionary; count receives the number of matching rows.
            SystData.SelectEntity("hr_md_emp_md0025", Dict("emp_id", "E1"), true, null, new string[0], SortDirection.Ascending, false, out count, ref response);
            Assert.Equal(1, count);
            Dictionary<string, object> row = Rows(response).Single();
            Assert.Equal("NORM", row["ws_type"]);
            Assert.Equal("20240101", row["start_date"]);
        }

        [Fact]
        public void AddSimulatesAndReportsTheProvidersError()
        {
            SolreraResult response = new SolreraResult();
            // Simulated: success is reported, yet the Query below finds the table still empty.
            SystData.AddDataEntity("hr_md_emp_md0025", Schedule("E1", "20240101", "NORM"), ref response, false, true);
            Assert.True(response.success);
            Assert.Empty(Query("SELECT * FROM hr_md_emp_md0025"));

            SystData.AddDataEntity("hr_md_emp_md0025", Schedule("E1", "20240101", "NORM"), ref response, false, false);
            // Same landscape, employee, start and end as the row just added, so the insert breaks
            // the table's unique key; the provider's error text is passed through in message.text
            // with type E.
            SystData.AddDataEntity("hr_md_emp_md0025", Schedule("E1", "20240101", "LATE"), ref response, false, false);
            Assert.False(response.success);
            Assert.Equal("E", response.message.type);
            Assert.Contains("UNIQUE constraint failed", response.message.text);
            // The failed insert leaves the first row, NORM, as it was.
            Assert.Equal("NORM", Query("SELECT ws_type FROM hr_md_emp_md0025").Single()["ws_type"]);
        }

        [Fact]
        public void UpdateAndDeleteFindTheRecordByItsKey()
        {
            SolreraResult response = new SolreraResult();
            SystData.AddDataEntity("hr_md_emp_md0025", Schedule("E1", "20240101", "NORM"), ref response, false, false);
            SystData.AddDataEntity("hr_md_emp_md0025", Schedule("E2", "20240101", "NORM"), ref response, false, false);
            // The key holds every key column and leaves ws_type out; the new value goes in a
            // separate dictionary.
            Dictionary<string, object> key = Dict("landscape", L, "emp_id", "E1", "start_date", "20240101", "end_date", "99991231");

            // A simulated update also succeeds without writing, so the LATE checked below comes
            // only from the real update that follows.
            SystData.UpdateDataEntity("hr_md_emp_md0025", key, Dict("ws_type", "LATE"), ref response, false, true);
            Assert.True(response.success);
            SystData.UpdateDataEntity("hr_md_emp_md0025", key, Dict("ws_type", "LATE"), ref response, false, false);
            Assert.True(response.success, response.message.text);
            // E2 shares start and end dates with E1 and differs only in emp_id, so only the row
            // matching the whole key changes.
            Assert.Equal("E1:LATE E2:NORM", string.Join(" ", Query("SELECT * FROM hr_md_emp_md0025 ORDER BY emp_id").Select(r => r["emp_id"] + ":" + r["ws_type"])));

            SystData.DeleteDataEntity("hr_md_emp_md0025", key, ref response, false, false);
            Assert.True(response.success, response.message.text);
            // The row is gone, so a second delete with the same key finds nothing and fails; E2 is
            // untouched.
            SystData.DeleteDataEntity("hr_md_emp_md0025", key, ref response, false, false);
            Assert.False(response.success);
            Assert.Equal("E2", Query("SELECT emp_id FROM hr_md_emp_md0025").Single()["emp_id"]);
        }

        [Fact]
        public void SelectFiltersOrdersPicksFieldsAndPages()
        {
            // 57 rows, E1 to E57; even i give EVEN, so 28 EVEN rows (E2 to E56) and 29 ODD.
            for (int i = 1; i <= 57; i++)
                Insert("hr_md_emp_md0025", new { landscape = L, emp_id = "E" + i, start_date = "20240101", end_date = "99991231", ws_type = i % 2 == 0 ? "EVEN" : "ODD" });
            SolreraResult response = new SolreraResult();
            int count;

            // Adds a where clause whose @ws_type is bound from the parameter dictionary, reads
            // only emp_id and sorts it descending; the ids are strings, so E8 sorts above E6, E56
            // and every other EVEN id.
            SystData.SelectEntity("hr_md_emp_md0025", Dict("landscape", L), "it.ws_type = @ws_type", Dict("ws_type", "EVEN"), false, new[] { "emp_id" },
                new[] { "emp_id" }, SortDirection.Descending, false, out count, ref response);
            Assert.Equal(28, count);
            // With false and a field list, a row holds only the requested column.
            Assert.Equal(new object[] { "emp_id" }, Rows(response)[0].Keys.ToArray());
            Assert.Equal("E8", Rows(response)[0]["emp_id"]);

            // The single-row flag makes data one dictionary, the first in ascending string order:
            // E1, since "E1" sorts before "E10".
            SystData.SelectEntity("hr_md_emp_md0025", Dict("landscape", L), true, null, new[] { "emp_id" }, SortDirection.Ascending, true, out count, ref response);
            Assert.True(response.success, response.message.text);
            Assert.Equal("E1", ((Dictionary<string, object>)response.data)["emp_id"]);

            // With 40 and 20 after count, 17 rows come back (57 minus 40) while count still
            // reports all 57 matches; with 20 and 20 below, a full 20 rows come back.
            SystData.SelectEntity("hr_md_emp_md0025", Dict("landscape", L), true, null, new[] { "emp_id" }, SortDirection.Ascending, false, out count, 40, 20, ref response);
            Assert.Equal(57, count);
            Assert.Equal(17, Rows(response).Count);
            // An empty where clause with an empty parameter dictionary filters nothing.
            SystData.SelectEntity("hr_md_emp_md0025", Dict("landscape", L), "", new Dictionary<string, object>(), true, null, new[] { "emp_id" }, SortDirection.Ascending, false, out count, 20, 20, ref response);
            Assert.Equal(20, Rows(response).Count);

            // A single-row select that matches nothing fails instead of returning empty data.
            SystData.SelectEntity("hr_md_emp_md0025", Dict("emp_id", "X"), true, null, new string[0], SortDirection.Ascending, true, out count, ref response);
            Assert.False(response.success);
        }

        [Fact]
        public void TheFirstOrderColumnIsTheMainOrder()
        {
            // Five periods for one employee, two each for P1 and P2, stored in start-date order;
            // sorting by position then start_date must group them by position first.
            foreach (string[] period in new[] { new[] { "20240101", "P2" }, new[] { "20240201", "P1" }, new[] { "20240301", "P3" }, new[] { "20240401", "P1" }, new[] { "20240501", "P2" } })
                Insert("hr_md_emp_md0002", new { landscape = L, emp_id = "E1", start_date = period[0], end_date = period[0], position = period[1] });
            SolreraResult response = new SolreraResult();
            int count;
            SystData.SelectEntity("hr_md_emp_md0002", Dict("emp_id", "E1"), true, null, new[] { "position", "start_date" }, SortDirection.Ascending, false, out count, ref response);
            Assert.Equal("P1:20240201 P1:20240401 P2:20240101 P2:20240501 P3:20240301", string.Join(" ", Rows(response).Select(r => r["position"] + ":" + r["start_date"])));
        }

        [Fact]
        public void EncryptedAmountsAreStoredCipheredAndReadBackPlain()
        {
            // Setup for the cipher: a hr_cu0307 row for ENCRYPTPAYROLL with value 1, and an N2
            // configuration telling the save which table empmd0004 uses.
            Insert("hr_cu0307", new { landscape = L, pay_param = "ENCRYPTPAYROLL", start_date = "20000101", end_date = "99991231", value = "1" });
            Insert("hr_cust_md_conf", new { landscape = L, md_type = "empmd0004", table_name = "hr_md_emp_md0004", timeconstraint = "N2" });
            SolreraResult response = new SolreraResult();
            // Key is null for an insert; the amount goes in as 01500.00.
            SystData.SetDataEntityTimeConstraint(L, "tester", SystUtility.InfotypeMode.Insert, "empmd0004", "start_date", "end_date", null,
                Dict("landscape", L, "emp_id", "E1", "wage_type", "1000", "start_date", "20240101", "end_date", "99991231", "amount", "01500.00"), false, false, ref response);
            Assert.True(response.success, response.message.text);
            // The stored text is not the plain amount.
            Assert.NotEqual("1500.00", Query("SELECT amount FROM hr_md_emp_md0004").Single()["amount"]);

            int count;
            SystData.SelectEntity("hr_md_emp_md0004", Dict("emp_id", "E1"), true, null, new string[0], SortDirection.Ascending, true, out count, ref response);
            Assert.True(response.success, response.message.text);
            // The select gives the amount back in plain text, without the leading zero it went in
            // with.
            Assert.Equal("1500.00", ((Dictionary<string, object>)response.data)["amount"]);
            // Reading only wage_type works on a ciphered table too.
            SystData.SelectEntity("hr_md_emp_md0004", Dict("emp_id", "E1"), false, new[] { "wage_type" }, new string[0], SortDirection.Ascending, true, out count, ref response);
            Assert.True(response.success, response.message.text);
            Assert.Equal("1000", ((Dictionary<string, object>)response.data)["wage_type"]);
        }
    }
}
