/*
 * Runs the static SystUtility helpers against a live database. Each test seeds configuration or
 * data rows, calls one or more helpers, and checks the strings, column lists, dictionaries, rows
 * or counters they return. Several helpers report failures through a reused ref result object, so
 * the tests read its message text right after each false return. NextPositionId serves as an ID
 * generator that a catalog row names by assembly, class and method, so object ID creation leads
 * back into this class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using Xunit;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    public class UtilityTests : Db
    {
        /// <summary>
        /// Computed once, in yyyyMMdd form such as 20240301, to match the date that GetORMID passes
        /// to the generator when it is called without a date.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyyMMdd");

        /// <summary>
        /// Joins the column names with commas, so a whole key or column list can be compared as one
        /// ordered string.
        /// </summary>
        private static string Names(List<SystUtility.TableColumnDef> columns)
        {
            return string.Join(",", columns.Select(c => c.column_name));
        }

        [Fact]
        public void SettingsAndParameters()
        {
            Assert.Equal("100", SystUtility.GetAppSet("LandsSystem"));
            Assert.Equal("", SystUtility.GetAppSet("NoSuchSetting"));
            // EncDataImp reads empty until an ENCRYPTPAYROLL payroll parameter row exists, so this
            // setting comes from hr_cu0307 and not from the same source as LandsSystem.
            Assert.Equal("", SystUtility.GetAppSet("EncDataImp"));
            Insert("hr_cu0307", new { landscape = L, pay_param = "ENCRYPTPAYROLL", start_date = "20000101", end_date = "99991231", value = "1" });
            Assert.Equal("1", SystUtility.GetAppSet("EncDataImp"));

            Insert("hr_cu0307", new { landscape = L, pay_param = "PAYDAY", start_date = "20240101", end_date = "20240630", value = "25" });
            // PAYDAY is valid from 20240101 to 20240630. A query range that only overlaps its
            // start (20231201–20240115) or its end (20240601–20241231) still finds 25. A range
            // lying wholly after it (from 20240701) gets an empty string.
            Assert.Equal("25", SystUtility.GetPayrollParamStat(L, "20231201", "20240115", "PAYDAY"));
            Assert.Equal("25", SystUtility.GetPayrollParamStat(L, "20240601", "20241231", "PAYDAY"));
            Assert.Equal("", SystUtility.GetPayrollParamStat(L, "20240701", "20241231", "PAYDAY"));

            Insert("base_sys_param", new { landscape = L, param = "MailHost", value = "localhost" });
            // The row is stored as MailHost, so the parameter name is matched without regard to
            // case.
            Assert.Equal("localhost", SystUtility.GetSystemParam("MAILHOST"));
            Assert.Equal("", SystUtility.GetSystemParam("Other"));

            Insert("base_cust_message", new { message_id = "M1", lang = "EN", message_text = "Saved." });
            Insert("base_cust_message", new { message_id = "M2", lang = "ID", message_text = "Disimpan." });
            Assert.Equal("Saved.", SystUtility.GetSystemMessage("M1"));
            // M2 exists only with lang ID, and the empty result shows that only the EN text is
            // returned here.
            Assert.Equal("", SystUtility.GetSystemMessage("M2"));
        }

        [Fact]
        public void MdConfigurationLookups()
        {
            Insert("hr_cust_md_conf", new { landscape = L, md_type = "empmd0004", table_name = "hr_md_emp_md0004", timeconstraint = "ST", md_sub_fieldname = "wage_type", app_cat = "PY" });
            Assert.Equal("hr_md_emp_md0004", SystUtility.GetTableOfMDType("empmd0004"));
            Assert.Equal("", SystUtility.GetTableOfMDType("empmd9999"));
            Assert.Equal("wage_type", SystUtility.GetFieldMDSubOfMDType("empmd0004"));
            // With the ST time constraint, the sub-field wage_type sits in the key between emp_id
            // and the dates. An unknown type gives an empty list.
            Assert.Equal("landscape,emp_id,wage_type,start_date,end_date", Names(SystUtility.GetPrimaryKeyOfMDType("empmd0004")));
            Assert.Empty(SystUtility.GetPrimaryKeyOfMDType("empmd9999"));
            Assert.True(SystUtility.IsMDTypeInMDCat(L, "empmd0004", "PY"));
            Assert.False(SystUtility.IsMDTypeInMDCat(L, "empmd0004", "TM"));
            // Table existence is checked against the database itself: md9999 has no table and no
            // configuration row.
            Assert.True(SystUtility.IsThereTableNameInDB("hr_md_emp_md0004"));
            Assert.False(SystUtility.IsThereTableNameInDB("hr_md_emp_md9999"));
        }

        [Fact]
        public void RecordDictionaries()
        {
            Insert("hr_cust_md_conf", new { landscape = L, md_type = "empmd0004", table_name = "hr_md_emp_md0004", timeconstraint = "N2" });
            Dictionary<string, object> all = Dict("landscape", L, "emp_id", "E1", "wage_type", null, "start_date", "20240101", "end_date", "99991231",
                "amount", "10", "currency", null, "screen", "x");
            // wage_type is left out because its value is null, although ValidateKeysInDB later
            // treats it as a key field. Non-column entries such as screen are dropped as well.
            Assert.Equal("landscape,emp_id,start_date,end_date", string.Join(",", SystUtility.ExtractKeyFromData("hr_md_emp_md0004", all).Keys));
            Assert.Equal("landscape,emp_id,start_date,end_date", string.Join(",", SystUtility.ExtractKeyFromDataMType("empmd0004", all).Keys));
            // Only non-key column values remain: currency is null and screen is not a column, so
            // amount is the only one left.
            Assert.Equal("amount", string.Join(",", SystUtility.ExtractJustValueFromData("hr_md_emp_md0004", all).Keys));
            Assert.Equal("landscape,emp_id,start_date,end_date,amount", string.Join(",", SystUtility.ExtractTableDataFromAllData("hr_md_emp_md0004", all).Keys));

            hr_md_emp_md0004 row = new hr_md_emp_md0004 { landscape = L, emp_id = "E1", wage_type = "1000", amount = "10" };
            // Reading a typed row gives only the properties that were set, in column order.
            Assert.Equal("landscape,emp_id,wage_type,amount", string.Join(",", SystUtility.ExtractDataFromObjectData("hr_md_emp_md0004", row).Keys));

            Dictionary<string, object> dest = Dict("emp_id", "E2", "amount", "5", "flag", "X");
            // Only non-key entries flow from all into dest. emp_id keeps E2, amount takes 10 from
            // the source, flag survives because the source lacks it, and screen arrives even
            // though it is no column of the table.
            SystUtility.CopyNotKeyFields("hr_md_emp_md0004", all, ref dest);
            Assert.Equal("E2", dest["emp_id"]);
            Assert.Equal("10", dest["amount"]);
            Assert.Equal("X", dest["flag"]);
            Assert.Equal("x", dest["screen"]);
        }

        [Fact]
        public void InputChecksAgainstColumnDefinitions()
        {
            List<SystUtility.TableColumnDef> cols = SystUtility.GetColumnOfTable("hr_md_emp_md0004");
            Assert.Equal("landscape,emp_id,wage_type,start_date,end_date,number,amount,flag,currency,user_change,last_change", Names(cols));
            MessageResult msg = new MessageResult();
            SystUtility.TableColumnDef landscape = cols.Single(c => c.column_name == "landscape");
            // A three-character value passes and a four-character one fails, so landscape holds at
            // most 3 characters. Each failure overwrites msg.text.
            Assert.True(SystUtility.CheckColumn(landscape, "100", ref msg));
            Assert.False(SystUtility.CheckColumn(landscape, "1000", ref msg));
            Assert.Equal("Value for Field : landscape exceed the length of field.", msg.text);

            SystUtility.TableColumnDef text = SystUtility.GetColumnOfTable("base_cust_message").Single(c => c.column_name == "message_text");
            // message_text allows exactly 255 characters; 256 is rejected.
            Assert.True(SystUtility.CheckColumn(text, new string('x', 255), ref msg));
            Assert.False(SystUtility.CheckColumn(text, new string('x', 256), ref msg));

            SystUtility.TableColumnDef number = cols.Single(c => c.column_name == "number");
            // number accepts 13 integer digits plus 2 decimals. 12345678901234.5 also has 15
            // digits but fails on precision because its 14 integer digits exceed precision minus
            // scale. 1.234 fails on scale, 3 being more than 2.
            Assert.True(SystUtility.CheckColumn(number, "1234567890123.45", ref msg));
            Assert.False(SystUtility.CheckColumn(number, "1234567890123456", ref msg));
            Assert.False(SystUtility.CheckColumn(number, "12345678901234.5", ref msg));
            Assert.Equal("Value for Field : number has invalid precision.", msg.text);
            Assert.False(SystUtility.CheckColumn(number, "1.234", ref msg));
            Assert.Equal("Value for Field : number has invalid scale.", msg.text);
            Assert.False(SystUtility.CheckColumn(number, "abc", ref msg));
            Assert.Equal("Value for Field : number is not a decimal value.", msg.text);

            SystUtility.TableColumnDef seq = SystUtility.GetColumnOfTable("hr_md_orm_relationship").Single(c => c.column_name == "seq");
            Assert.False(SystUtility.CheckColumn(seq, "1a", ref msg));
            // An integer column gets its own message, separate from the decimal check.
            Assert.Equal("Value for Field : seq is not a numeric value.", msg.text);

            uint precision = 0, scale = 0;
            SystUtility.GetInfo(12.345m, ref precision, ref scale);
            // 12.345m has five digits, three of them after the point.
            Assert.Equal(new uint[] { 5, 3 }, new[] { precision, scale });
            SystUtility.GetInfo(0.00m, ref precision, ref scale);
            // For 0.00m the integer zero still counts as one digit, giving precision 3 = 1 + scale
            // 2.
            Assert.Equal(new uint[] { 3, 2 }, new[] { precision, scale });
        }

        [Fact]
        public void KeysAndFieldsAreValidatedAgainstTheDatabase()
        {
            Insert("hr_cust_md_conf", new { landscape = L, md_type = "empmd0004", table_name = "hr_md_emp_md0004", timeconstraint = "N2" });
            Dictionary<string, object> keys = Dict("landscape", L, "emp_id", "E1", "wage_type", "1000", "start_date", "20240101", "end_date", "99991231");
            SolreraResult result = new SolreraResult();
            // Both validators take either an MD type or a table name, with the other argument
            // empty. The tests use both forms.
            Assert.True(SystUtility.ValidateKeysInDB("empmd0004", "", keys, ref result));
            Assert.True(SystUtility.ValidateDataFieldInDB("", "hr_md_emp_md0004", keys, ref result));

            keys.Remove("wage_type");
            // With wage_type removed, key validation reports it as a missing key field, while the
            // data-field check at 132 words it as unspecified.
            Assert.False(SystUtility.ValidateKeysInDB("", "hr_md_emp_md0004", keys, ref result));
            Assert.Equal("Key Field : wage_type does not exist.", result.message.text);
            Assert.False(SystUtility.ValidateDataFieldInDB("empmd0004", "", keys, ref result));
            Assert.Equal("Field : wage_type is not specified.", result.message.text);
            keys["emp_id"] = "E123456789X";
            Assert.False(SystUtility.ValidateKeysInDB("empmd0004", "", keys, ref result));
            // An over-long key value gets the same length message that CheckColumn produces.
            Assert.Equal("Value for Field : emp_id exceed the length of field.", result.message.text);
            Assert.False(SystUtility.ValidateKeysInDB("empmd9999", "", keys, ref result));
            Assert.Equal("MD Type or Table Name is not valid.", result.message.text);
            Assert.False(SystUtility.ValidateDataFieldInDB("", "no_table", keys, ref result));
            Assert.Equal("MD Type or Table Name is not valid.", result.message.text);
        }

        /// <summary>
        /// Used as the generator named by the catalog row for class O. It joins class, date and a
        /// flag letter: "O", "20240301", true gives "O20240301S".
        /// </summary>
        public static string NextPositionId(ZentaRaEntities ent, string landscape, string @class, string date, bool isSpecial)
        {
            return @class + date + (isSpecial ? "S" : "N");
        }

        [Fact]
        public void ObjectIdsComeFromTheCatalogCounterOrItsGenerator()
        {
            Insert("hr_cust_orm_o_catalog", new { landscape = L, @class = "P", last_id = "000099" });
            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                // GetORMID2 does not move the counter until SaveChanges. So 000100 comes back
                // again for either flag, and the six-digit width is kept.
                Assert.Equal("000100", SystUtility.GetORMID2(ent, L, "P", true));
                Assert.Equal("000100", SystUtility.GetORMID2(ent, L, "P", true));
                Assert.Equal("000100", SystUtility.GetORMID2(ent, L, "P", false));
                ent.SaveChanges();
                // GetORMID persists its own increment: the database shows 000101 after the context
                // is disposed, with no further SaveChanges.
                Assert.Equal("000101", SystUtility.GetORMID(ent, L, "P"));
            }
            Assert.Equal("000101", Query("SELECT last_id FROM hr_cust_orm_o_catalog").Single()["last_id"]);
            // A context that read the counter before another one moved it on still takes the next ID.
            using (ZentaRaEntities first = new ZentaRaEntities())
            using (ZentaRaEntities second = new ZentaRaEntities())
            {
                Assert.Equal("000102", SystUtility.GetORMID(first, L, "P"));
                Assert.Equal("000103", SystUtility.GetORMID(second, L, "P"));
                // first re-reads the counter and skips past second's 000103 instead of reusing its
                // earlier value.
                Assert.Equal("000104", SystUtility.GetORMID(first, L, "P"));
            }
            Insert("hr_cust_orm_o_catalog", new { landscape = L, @class = "Q", last_id = "999" });
            using (ZentaRaEntities ent = new ZentaRaEntities())
                Assert.Equal("1000", SystUtility.GetORMID(ent, L, "Q"));

            Insert("hr_cust_orm_o_catalog", new { landscape = L, @class = "O", last_id = "1", gen_id_executed = true, dll_name_gen_id = "SoldeVex.ZentaRa.Product.HR.SysData.Tests",
                class_name_gen_id = "SoldeVex.ZentaRa.Product.HR.SysData.Tests.UtilityTests", method_name_gen_id = "NextPositionId" });
            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                // With gen_id_executed set, the generator's result replaces the counter, and
                // GetORMID2 passes the date and the special flag through.
                Assert.Equal("O20240301S", SystUtility.GetORMID2(ent, L, "O", "20240301", true));
                // Without a date or flag, GetORMID supplies today's date and false, hence the
                // trailing N.
                Assert.Equal("O" + Today + "N", SystUtility.GetORMID(ent, L, "O"));
            }
        }

        [Fact]
        public void EntityHelpersOnAContext()
        {
            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                for (int i = 1; i <= 12; i++)
                    SystUtility.AddDataEntity(ent, "hr_md_emp_md0035", Dict("landscape", L, "emp_id", "E1", "loan_type", "L1", "seq", i.ToString(), "start_date", "20240101", "end_date", "99991231"));
                SystUtility.AddDataEntity(ent, "hr_md_emp_md0035", (object)new hr_md_emp_md0035 { landscape = L, emp_id = "E2", loan_type = "L1", seq = "1", start_date = "20240101", end_date = "99991231" });
                Dictionary<string, object> loan = Dict("landscape", L, "emp_id", "E1", "loan_type", "L1");
                // Only the 12 E1/L1 rows match; the E2 row added from a typed object is excluded.
                Assert.Equal(12, SystUtility.CountDataEntity(ent, "hr_md_emp_md0035", loan));

                int count;
                object last = SystUtility.SelectDataEntity(ent, "hr_md_emp_md0035", loan, "", new Dictionary<string, object>(), new[] { "seq" }, SortDirection.Descending, true, true, out count);
                // Compared with the next call, the extra true sorts seq numerically, so 12 is the
                // highest.
                Assert.Equal("12", ((hr_md_emp_md0035)last).seq);
                object textOrder = SystUtility.SelectDataEntity(ent, "hr_md_emp_md0035", loan, "", new Dictionary<string, object>(), new[] { "seq" }, SortDirection.Descending, true, out count);
                // Sorted as text, "9" ranks above "12".
                Assert.Equal("9", ((hr_md_emp_md0035)textOrder).seq);
                object page = SystUtility.SelectDataEntity(ent, "hr_md_emp_md0035", loan, "it.seq <> @seq", Dict("seq", "3"), new string[0], SortDirection.Ascending, false, out count, 10, 5);
                // count reports all 11 rows other than seq 3, while the list holds one row, which
                // fits skipping 10 and taking up to 5.
                Assert.Equal(11, count);
                Assert.Single((List<hr_md_emp_md0035>)page);

                SystUtility.UpdateDataEntity(ent, "hr_md_emp_md0035", Dict("emp_id", "E1", "seq", "1"), Dict("user_change", "u1"));
                SystUtility.UpdateDataEntity(ent, "hr_md_emp_md0035", last, Dict("user_change", "u12"));
                SystUtility.DeleteDataEntity(ent, "hr_md_emp_md0035", Dict("emp_id", "E1", "seq", "2"));
                SystUtility.DeleteSingleDataEntity(ent, "hr_md_emp_md0035", SystUtility.SelectDataEntity(ent, "hr_md_emp_md0035", Dict("emp_id", "E1", "seq", "3"), "", new Dictionary<string, object>(), new string[0], SortDirection.Ascending, true, out count));
                // The filter compares seq as text. It deletes 5 to 9, but 10, 11 and 12 sort below
                // "4" and survive.
                SystUtility.DeleteDataEntity(ent, "hr_md_emp_md0035", SystUtility.SelectDataEntity(ent, "hr_md_emp_md0035", Dict("emp_id", "E1"), "it.seq > @seq", Dict("seq", "4"), new string[0], SortDirection.Ascending, false, out count));
            }
            // No SaveChanges was called, so the helpers save their own changes. seq 2 and 3 are
            // gone and the two updates are visible. Rows sort by seq as text.
            Assert.Equal("E1:1:u1 E1:10: E1:11: E1:12:u12 E1:4: E2:1:", string.Join(" ", Query("SELECT * FROM hr_md_emp_md0035 ORDER BY emp_id, seq").Select(r => r["emp_id"] + ":" + r["seq"] + ":" + r["user_change"])));
        }

        [Fact]
        public void KeyTwoDecryptsTheLandscapesKeys()
        {
            string key = "unchanged";
            SystUtility.KeyTwo("key1", ref key);
            // With no sys_dk row for the landscape, KeyTwo leaves the ref value untouched.
            Assert.Equal("unchanged", key);
            Insert("sys_dk", new { landscape = L, key_1 = SQLUtil.SEN("first", "YOUR_DECRYPTION_KEY"), key_2 = SQLUtil.SEN("second", "YOUR_DECRYPTION_KEY") });
            SystUtility.KeyTwo("key1", ref key);
            // Each key name picks its column, and the stored values come back decrypted.
            Assert.Equal("first", key);
            SystUtility.KeyTwo("key2", ref key);
            Assert.Equal("second", key);
        }

        [Fact]
        public void HashSqlDateFormatAndActionMethods()
        {
            // The digest is pinned as 64 lowercase hex characters.
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", SystUtility.GetHash("abc"));

            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                SystUtility.ExecuteSql(ent, "INSERT INTO sys_dk (landscape) VALUES ('200')");
                // ExecuteSql leaves the context's connection closed after it runs.
                Assert.Equal(ConnectionState.Closed, ent.Connection.State);
            }
            Assert.Single(Query("SELECT * FROM sys_dk WHERE landscape = '200'"));

            // Y, m, d, H, i and s map to four-digit year, two-digit month, day, hour, minute and
            // second.
            Assert.Equal("2024-03-05 07:08:09", SystUtility.DateTimeFormat(new DateTime(2024, 3, 5, 7, 8, 9), "Y-m-d H:i:s"));
            // The default form is pinned only by its length, since its value changes with the
            // clock.
            Assert.Equal(14, SystUtility.DateTimeFormat().Length);

            Insert("base_sys_action_method", new { landscape = L, region_exec = "POST_MD_ACTION", seq = 2, method_name = "Second" });
            Insert("base_sys_action_method", new { landscape = L, region_exec = "POST_MD_ACTION", seq = 1, method_name = "First" });
            Insert("base_sys_action_method", new { landscape = L, region_exec = "PRE_MD_VALIDATION", seq = 1, method_name = "Other" });
            DataTable actions = SystUtility.GetDataActionMethod(L, "POST_MD_ACTION");
            // Rows come back in seq order, not insertion order, and other regions are filtered
            // out.
            Assert.Equal("First Second", string.Join(" ", actions.Rows.Cast<DataRow>().Select(r => r["method_name"])));
        }
    }
}
