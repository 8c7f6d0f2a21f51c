/*
 * Drives SystData.SetDataEntityTimeConstraint and SetDataEntityTC through inserts, updates,
 * deletes and delimits under the time-constraint codes read from hr_cust_md_conf (N1, N2, N3, A0,
 * A1, and ST for a code per sub type), then checks the periods left in the table. Conf writes the
 * configuration row a save needs, Save makes the call and returns its response, and Saved and
 * Refused assert success or an exact E message. Periods and Loans render the stored rows as sorted
 * start-end:value strings, so one assertion compares a whole timeline. Action rows in
 * base_sys_action_method name methods that run before validation or after the write, and
 * Validation supplies the validation methods those rows call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using Xunit;
using Mode = SoldeVex.ZentaRa.Product.HR.SysData.SystUtility.InfotypeMode;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    public class TimeConstraintTests : Db
    {
        /// <summary>
        /// Delimit closes a record at today's date, as the N2 and N3 tests show, so expected
        /// strings embed today's yyyyMMdd.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyyMMdd");
        /// <summary>
        /// Exact text an update is refused with when the data's start or end differs from the
        /// key's.
        /// </summary>
        private const string FixedValidTime = "Key Valid Time of record cannot be changed in update mode.\nTo change the valid time of record, please copy the record and change it.";

        /// <summary>
        /// A save looks up its md type here for the table and time-constraint code; without a row
        /// it is refused, as SetDataEntityTimeConstraintReportsBadConfiguration shows.
        /// </summary>
        private static void Conf(string mdType, string table, string timeconstraint)
        {
            Insert("hr_cust_md_conf", new { landscape = L, md_type = mdType, table_name = table, timeconstraint });
        }

        /// <summary>
        /// Period columns are always start_date and end_date and the user is always tester; the
        /// tests pass a null key for inserts and deletes and the stored record's key for updates
        /// and delimits.
        /// </summary>
        private static SolreraResult Save(Mode mode, string mdType, Dictionary<string, object> key, Dictionary<string, object> data, bool simulate = false)
        {
            SolreraResult response = new SolreraResult();
            SystData.SetDataEntityTimeConstraint(L, "tester", mode, mdType, "start_date", "end_date", key, data, false, simulate, ref response);
            return response;
        }

        private static void Saved(Mode mode, string mdType, Dictionary<string, object> key, Dictionary<string, object> data)
        {
            SolreraResult response = Save(mode, mdType, key, data);
            Assert.True(response.success, response.message.text);
        }

        /// <summary>
        /// Compares the full error text, so any change of wording in the save breaks these tests.
        /// </summary>
        private static void Refused(string message, Mode mode, string mdType, Dictionary<string, object> key, Dictionary<string, object> data)
        {
            SolreraResult response = Save(mode, mdType, key, data);
            Assert.False(response.success);
            Assert.Equal("E", response.message.type);
            Assert.Equal(message, response.message.text);
        }

        private static Dictionary<string, object> Key(string start, string end)
        {
            return Dict("landscape", L, "emp_id", "E1", "start_date", start, "end_date", end);
        }

        private static Dictionary<string, object> Schedule(string start, string end, string ws)
        {
            Dictionary<string, object> data = Key(start, end);
            data["ws_type"] = ws;
            return data;
        }

        /// <summary>
        /// Reads E1's rows ordered by start then end and joins them as start-end:value, for example
        /// 20240101-20240229:A; an empty table gives the empty string.
        /// </summary>
        private static string Periods(string column = "ws_type", string table = "hr_md_emp_md0025")
        {
            return string.Join(" ", Query("SELECT * FROM " + table + " WHERE emp_id = 'E1' ORDER BY start_date, end_date")
                .Select(r => r["start_date"] + "-" + r["end_date"] + ":" + r[column]));
        }

        /// <summary>
        /// The one namespace goes into both dll_name and namespace; region_exec PRE_MD_VALIDATION
        /// or POST_MD_ACTION decides whether the method runs before the write or after it.
        /// </summary>
        private static void Action(string region, int seq, string @namespace, string className, string method)
        {
            Insert("base_sys_action_method", new { landscape = L, region_exec = region, seq, dll_name = @namespace, @namespace, class_name = className, method_name = method });
        }

        [Fact]
        public void SetDataEntityTimeConstraintSavesCommitsOrSimulates()
        {
            Conf("empmd0025", "hr_md_emp_md0025", "N2");
            // Simulated: success, but Periods finds no row.
            Assert.True(Save(Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"), true).success);
            Assert.Equal("", Periods());

            Saved(Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"));
            var row = Query("SELECT * FROM hr_md_emp_md0025").Single();
            Assert.Equal("20240101-20241231:A", Periods());
            // The save stamps user_change with the user passed in and last_change with a
            // 14-character value.
            Assert.Equal("tester", row["user_change"]);
            Assert.Equal(14, ((string)row["last_change"]).Length);
        }

        [Fact]
        public void SetDataEntityTimeConstraintReportsBadConfiguration()
        {
            // Three faults in turn (no configuration row, the unknown code N9, a table that does
            // not exist), each refused with its own text and none writing a row.
            Refused("MD Configuration for MD Type : empmd0025 does not exist.", Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"));
            Conf("empmd0025", "hr_md_emp_md0025", "N9");
            Refused("Time Constraint is not configured well in MD Configuration for Master Data Type : empmd0025", Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"));
            Conf("empmd0099", "hr_md_emp_md0099", "N2");
            Refused("Database Table MD specified in MD Configuration for Master Data Type : empmd0099, does not exist", Mode.Insert, "empmd0099", null, Schedule("20240101", "20241231", "A"));
            Assert.Equal("", Periods());
        }

        [Fact]
        public void SubTypesTakeTheirOwnTimeConstraint()
        {
            // ST takes the code from hr_cust_md_conf_sub, chosen by the value of the field named
            // in md_sub_fieldname; wage_type 1000 maps to N2.
            Insert("hr_cust_md_conf", new { landscape = L, md_type = "empmd0004", table_name = "hr_md_emp_md0004", timeconstraint = "ST", md_sub_fieldname = "wage_type" });
            Insert("hr_cust_md_conf_sub", new { landscape = L, md_type = "empmd0004", mdsub_fieldvalue = "1000", timeconstraint = "N2" });
            Dictionary<string, object> pay = Key("20240101", "20241231");
            pay["wage_type"] = "1000";
            pay["amount"] = "00150.50";
            Saved(Mode.Insert, "empmd0004", null, pay);
            // The amount 00150.50 is stored as 150.50.
            Assert.Equal("20240101-20241231:150.50", Periods("amount", "hr_md_emp_md0004"));

            pay["wage_type"] = "2000";
            // No sub row exists for wage type 2000, so the save is refused.
            Refused("Time Constraint is configured for each MD Sub in MD Type : empmd0004,\nHowever, the MD Sub Configuration for MD Sub : 2000,\ndoes not exist.", Mode.Insert, "empmd0004", null, pay);
        }

        [Fact]
        public void ValidationActionsMayRefuseAndPostActionsRunAfterTheWrite()
        {
            Conf("empmd0025", "hr_md_emp_md0025", "N2");
            // empmd0003 carries payroll 1; the hr_md_emp_md0015 row gives E1 an empty retro_date
            // for the post action to fill.
            Insert("hr_cust_md_conf", new { landscape = L, md_type = "empmd0003", table_name = "hr_md_emp_md0003", timeconstraint = "A0", payroll = "1" });
            Insert("hr_md_emp_md0015", new { landscape = L, emp_id = "E1", start_date = "20240101", end_date = "99991231", payment_up_to = "202406", retro_date = "" });
            // Veto puts an E response into the parameters; the Exec below renames it to Fail,
            // which throws, and the exception's message becomes the refusal text.
            Action("PRE_MD_VALIDATION", 1, "SoldeVex.ZentaRa.Product.HR.SysData.Tests", "Validation", "Veto");
            Action("POST_MD_ACTION", 1, "SoldeVex.ZentaRa.Product.HR.SysData", "SystData", "UpdateRetroAndCorrectionStatInEmpStat");

            // The mdType parameter holds the md type being saved, hence "Refused by empmd0025".
            Refused("Refused by empmd0025", Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"));
            Exec("UPDATE base_sys_action_method SET method_name = 'Fail' WHERE region_exec = 'PRE_MD_VALIDATION'");
            Refused("Cannot validate", Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"));
            Assert.Equal("", Periods());
            // Refused saves write neither the record nor what the post action would change.
            Assert.Equal("", Query("SELECT retro_date FROM hr_md_emp_md0015").Single()["retro_date"]);

            Exec("DELETE FROM base_sys_action_method WHERE region_exec = 'PRE_MD_VALIDATION'");
            Dictionary<string, object> grade = Key("20240315", "99991231");
            grade["pay_grade"] = "3";
            // With no validation row left, the post action runs after this insert: it sets
            // retro_date to the record's start, 20240315, and correction_status to 1.
            Saved(Mode.Insert, "empmd0003", null, grade);
            var control = Query("SELECT retro_date, correction_status FROM hr_md_emp_md0015").Single();
            Assert.Equal("20240315", control["retro_date"]);
            Assert.Equal("1", control["correction_status"]);
        }

        [Fact]
        public void SetDataEntityTCRebuildsKeysFromTheData()
        {
            Conf("empmd0025", "hr_md_emp_md0025", "N2");
            SolreraResult response = new SolreraResult();
            // SetDataEntityTC takes no period column names; the delete finds the record from the
            // data alone and leaves the table empty.
            SystData.SetDataEntityTC(L, "tester", Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"), false, false, ref response);
            Assert.True(response.success, response.message.text);
            SystData.SetDataEntityTC(L, "tester", Mode.Delete, "empmd0025", null, Schedule("20240101", "20241231", "A"), false, false, ref response);
            Assert.True(response.success, response.message.text);
            Assert.Equal("", Periods());

            // Without an employee the configuration is read here and the rule applied directly.
            Conf("orm003", "hr_md_orm_relationship", "N2");
            // A relationship record without emp_id, saved under the orm003 configuration.
            Dictionary<string, object> relation = Dict("landscape", L, "class", "P", "object", "P1", "rel_dir", "A", "rel_type", "003", "seq", 1,
                "start_date", "20240101", "end_date", "99991231", "rel_class", "E", "rel_object", "E1");
            response = new SolreraResult();
            // This overload runs on a context whose connection the caller opens and whose
            // transaction the caller commits.
            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                ent.Connection.Open();
                using (var transaction = ent.Connection.BeginTransaction())
                {
                    SystData.SetDataEntityTC(ent, L, "tester", Mode.Insert, "orm003", null, relation, false, false, ref response);
                    transaction.Commit();
                }
            }
            Assert.True(response.success, response.message.text);
            Assert.Equal("S", response.message.type);
            Assert.Equal("E1", Query("SELECT rel_object FROM hr_md_orm_relationship").Single()["rel_object"]);

            response = new SolreraResult();
            // The overload without a context refuses an md type that has no configuration row.
            SystData.SetDataEntityTC(L, "tester", Mode.Insert, "orm999", null, relation, false, false, ref response);
            Assert.False(response.success);
            Assert.Equal("MD Configuration for MD Type : orm999 does not exist.", response.message.text);
        }

        [Fact]
        public void N1KeepsTimeCoveredWithoutGaps()
        {
            Conf("empmd0025", "hr_md_emp_md0025", "N1");
            // N1: inserting B inside the open A splits A around it. A ends 20240229, the day
            // before B (2024 is a leap year), and resumes 20240401, the day after.
            Saved(Mode.Insert, "empmd0025", null, Schedule("20240101", "99991231", "A"));
            Saved(Mode.Insert, "empmd0025", null, Schedule("20240301", "20240331", "B"));
            Assert.Equal("20240101-20240229:A 20240301-20240331:B 20240401-99991231:A", Periods());

            // An update that keeps the key's dates only changes the value.
            Saved(Mode.Update, "empmd0025", Key("20240301", "20240331"), Schedule("20240301", "20240331", "C"));
            Assert.Equal("20240101-20240229:A 20240301-20240331:C 20240401-99991231:A", Periods());
            // Moving the start, or only the end, in an update is refused.
            Refused(FixedValidTime, Mode.Update, "empmd0025", Key("20240301", "20240331"), Schedule("20240302", "20240330", "C"));
            Refused(FixedValidTime, Mode.Update, "empmd0025", Key("20240301", "20240331"), Schedule("20240301", "20240330", "D"));

            // Deleting B leaves no gap: the record before it stretches to 20240331 and stays a row
            // apart from the 20240401 part.
            Saved(Mode.Delete, "empmd0025", null, Schedule("20240301", "20240331", "C"));
            Assert.Equal("20240101-20240331:A 20240401-99991231:A", Periods());
            // Deleting the first record makes the one after it start at 20240101, so one open
            // record covers everything.
            Saved(Mode.Delete, "empmd0025", null, Schedule("20240101", "20240331", "A"));
            Assert.Equal("20240101-99991231:A", Periods());

            // Under N1 the last record can't be deleted and no record can be delimited; the table
            // stays as it was.
            Refused("The Records for Data in Time Constraint 1 should be at least left 1 record.", Mode.Delete, "empmd0025", null, Schedule("20240101", "99991231", "A"));
            Refused("For MD Type or MD Sub using Time Constraint 1 cannot be delimited.", Mode.Delimit, "empmd0025", Key("20240101", "99991231"), Schedule("20240101", "99991231", "A"));
            Assert.Equal("20240101-99991231:A", Periods());

            // An update of a key with no record inserts it as the first, with seq 1.
            Conf("loan1", "hr_md_emp_md0032", "N1");
            // Key and data carry seq 7, yet the record is stored with seq 1.
            Saved(Mode.Update, "loan1", LoanKey("20240101", "99991231", "7"), Loan("20240101", "99991231", "100", "7"));
            Assert.Equal("1:20240101-99991231:100", Loans());
        }

        [Fact]
        public void N2KeepsPeriodsApartAndAllowsGaps()
        {
            Conf("empmd0025", "hr_md_emp_md0025", "N2");
            // N2: C overlaps both parts of A and all of B; B goes, the first part of A is cut to
            // end 20240131, and the second part now starts 20240501.
            Saved(Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"));
            Saved(Mode.Insert, "empmd0025", null, Schedule("20240301", "20240331", "B"));
            Saved(Mode.Insert, "empmd0025", null, Schedule("20240201", "20240430", "C"));
            Assert.Equal("20240101-20240131:A 20240201-20240430:C 20240501-20241231:A", Periods());

            Saved(Mode.Update, "empmd0025", Key("20240201", "20240430"), Schedule("20240201", "20240430", "D"));
            Refused(FixedValidTime, Mode.Update, "empmd0025", Key("20240201", "20240430"), Schedule("20240201", "20240331", "E"));
            // Deleting D leaves the gap 20240201-20240430 open, unlike N1.
            Saved(Mode.Delete, "empmd0025", null, Schedule("20240201", "20240430", "D"));
            Assert.Equal("20240101-20240131:A 20240501-20241231:A", Periods());

            // Only a record still running can be delimited; this one ended in 2024.
            Refused("Records with specified keys can not be delimited since not in active time records.", Mode.Delimit, "empmd0025", Key("20240101", "20240131"), Schedule("20240101", "20240131", "A"));
            Saved(Mode.Insert, "empmd0025", null, Schedule("20250101", "99991231", "E"));
            // Delimit sets the end date of the open record to today.
            Saved(Mode.Delimit, "empmd0025", Key("20250101", "99991231"), Schedule("20250101", "99991231", "E"));
            Assert.Equal("20240101-20240131:A 20240501-20241231:A 20250101-" + Today + ":E", Periods());

            Conf("loan2", "hr_md_emp_md0032", "N2");
            // As under N1, an update with no stored record inserts it with seq 1.
            Saved(Mode.Update, "loan2", LoanKey("20240101", "99991231", "7"), Loan("20240101", "99991231", "100", "7"));
            Assert.Equal("1:20240101-99991231:100", Loans());
        }

        /// <summary>
        /// Without seq the save assigns one; a seq is set only when given, as the delete in the N3
        /// test needs.
        /// </summary>
        private static Dictionary<string, object> Loan(string start, string end, string amount, string seq = null)
        {
            Dictionary<string, object> data = Key(start, end);
            data["loan_type"] = "L1";
            data["amount"] = amount;
            if (seq != null)
                data["seq"] = seq;
            return data;
        }

        /// <summary>
        /// A null seq leaves it out of the key, to show that N3 refuses such a key.
        /// </summary>
        private static Dictionary<string, object> LoanKey(string start, string end, string seq)
        {
            Dictionary<string, object> key = Key(start, end);
            key["loan_type"] = "L1";
            if (seq != null)
                key["seq"] = seq;
            return key;
        }

        private static string Loans()
        {
            // One entry per row as seq:start-end:amount, in seq order.
            return string.Join(" ", Query("SELECT * FROM hr_md_emp_md0032 ORDER BY seq").Select(r => r["seq"] + ":" + r["start_date"] + "-" + r["end_date"] + ":" + r["amount"]));
        }

        [Fact]
        public void N3TellsRecordsApartBySeq()
        {
            Conf("empmd0032", "hr_md_emp_md0032", "N3");
            // N3 lets records share a period: they get seq 1 and 2 in insert order, and 0100.50 is
            // stored as 100.5.
            Saved(Mode.Insert, "empmd0032", null, Loan("20240101", "99991231", "0100.50"));
            Saved(Mode.Insert, "empmd0032", null, Loan("20240101", "99991231", "200"));
            Assert.Equal("1:20240101-99991231:100.5 2:20240101-99991231:200", Loans());

            // The key's seq 2 picks which of the two same-dated records is updated.
            Saved(Mode.Update, "empmd0032", LoanKey("20240101", "99991231", "2"), Loan("20240101", "99991231", "300"));
            Refused("Time Constraint for data specified is set to N3 in MD Type : empmd0032,\nHowever, Data for Key Sequence is not specified",
                Mode.Update, "empmd0032", LoanKey("20240101", "99991231", null), Loan("20240101", "99991231", "300"));

            // Delimit changes only the end date: record 1 keeps 100.5 although the data says 100.
            Saved(Mode.Delimit, "empmd0032", LoanKey("20240101", "99991231", "1"), Loan("20240101", "99991231", "100"));
            // The key's period no longer matches any stored record, so the delimit is refused.
            Refused("Cannot delimit record with the specified time range.", Mode.Delimit, "empmd0032", LoanKey("20240101", "20240131", "1"), Loan("20240101", "20240131", "100"));
            // A delete takes seq from the data, removing record 2 and leaving record 1 ending
            // today.
            Saved(Mode.Delete, "empmd0032", null, Loan("20240101", "99991231", "300", "2"));
            Assert.Equal("1:20240101-" + Today + ":100.5", Loans());
        }

        [Fact]
        public void A0KeepsOneRecordPerKeyAndA1WritesNothing()
        {
            Conf("empmd0003", "hr_md_emp_md0003", "A0");
            Dictionary<string, object> grade = Key("20240101", "99991231");
            grade["pay_grade"] = "3";
            // A0: a second insert with the same key replaces the value, so one row remains with 4.
            Saved(Mode.Insert, "empmd0003", null, grade);
            grade["pay_grade"] = "4";
            Saved(Mode.Insert, "empmd0003", null, grade);
            Assert.Equal("20240101-99991231:4", Periods("pay_grade", "hr_md_emp_md0003"));
            grade["pay_grade"] = "5";
            Saved(Mode.Update, "empmd0003", Key("20240101", "99991231"), grade);
            Assert.Equal("20240101-99991231:5", Periods("pay_grade", "hr_md_emp_md0003"));
            // A delete removes the only record.
            Saved(Mode.Delete, "empmd0003", null, grade);
            Assert.Equal("", Periods("pay_grade", "hr_md_emp_md0003"));

            Conf("empmd0025", "hr_md_emp_md0025", "A1");
            // A1 reports success but writes nothing.
            Saved(Mode.Insert, "empmd0025", null, Schedule("20240101", "20241231", "A"));
            Assert.Equal("", Periods());
        }
    }

    /// <summary>A validation action of the caller's, configured as a PRE_MD_VALIDATION row.</summary>
    public static class Validation
    {
        /// <summary>
        /// Leaves its refusal in parameters["response"] instead of throwing; the save reports that
        /// response's E message as its own.
        /// </summary>
        public static void Veto(ref Dictionary<string, object> parameters)
        {
            SolreraResult response = new SolreraResult();
            response.message.type = "E";
            response.message.text = "Refused by " + parameters["mdType"];
            parameters["response"] = response;
        }

        /// <summary>
        /// Throws instead of answering; the save reports the exception's message as an E refusal.
        /// </summary>
        public static void Fail(ref Dictionary<string, object> parameters)
        {
            throw new Exception("Cannot validate");
        }
    }
}
