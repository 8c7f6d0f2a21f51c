/*
 * Drives SystData.SetDataEntityTimeConstraint and the post-save method that each fact registers,
 * then reads the resulting tables. Conf maps md types to tables. PostAction adds a SystData method
 * name under the POST_MD_ACTION region. Saved performs one save and fails with the returned
 * message text when it does not succeed. The facts cover reminders and wage items made from
 * autofill rules, loans deleted together with their dependent rows, the payroll control record's
 * retro date and correction flag, and position relationships.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using Xunit;
using Mode = SoldeVex.ZentaRa.Product.HR.SysData.SystUtility.InfotypeMode;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    public class PostActionTests : Db
    {
        /// <summary>
        /// Serves as both dll_name and namespace of the registered action, which together with
        /// class_name SystData and method_name identify the method.
        /// </summary>
        private const string SysData = "SoldeVex.ZentaRa.Product.HR.SysData";

        /// <summary>
        /// payroll is always "1" here. category fills app_cat, for example PY for the two payroll
        /// item tables.
        /// </summary>
        private static void Conf(string mdType, string table, string timeconstraint, string category = null)
        {
            Insert("hr_cust_md_conf", new { landscape = L, md_type = mdType, table_name = table, timeconstraint, app_cat = category, payroll = "1" });
        }

        private static void PostAction(string method)
        {
            // The row with seq 1 stores the assembly, namespace, class and method name of the
            // action under the POST_MD_ACTION region.
            Insert("base_sys_action_method", new { landscape = L, region_exec = "POST_MD_ACTION", seq = 1, dll_name = SysData, @namespace = SysData, class_name = "SystData", method_name = method });
        }

        private static void Saved(Mode mode, string mdType, Dictionary<string, object> key, Dictionary<string, object> data)
        {
            SolreraResult response = new SolreraResult();
            // response is passed by ref and filled by the call. Its success flag and message text
            // are what the assertion reads.
            SystData.SetDataEntityTimeConstraint(L, "tester", mode, mdType, "start_date", "end_date", key, data, false, false, ref response);
            Assert.True(response.success, response.message.text);
        }

        /// <summary>
        /// An open-ended record (end 99991231) with movement type 01 and job J1. The employee,
        /// start date, position and status vary, and these are the values the reminder rules and
        /// relationship facts depend on.
        /// </summary>
        private static Dictionary<string, object> Action(string emp, string start, string position, string status)
        {
            return Dict("landscape", L, "emp_id", emp, "start_date", start, "end_date", "99991231", "movement_type", "01", "reason", "", "employee_status", status,
                "employee_type", "1", "employee_subtype", "A", "job", "J1", "position", position);
        }

        private static Dictionary<string, object> Pay(string emp)
        {
            // A pay record from 20240110 with pay grade 3. That grade matches the rule that gives
            // wage type 1000 an amount of 5000, not the grade-4 rule for 1100.
            return Dict("landscape", L, "emp_id", emp, "start_date", "20240110", "end_date", "99991231", "pay_industry", "I1", "pay_area", "A1", "pay_class", "C1", "pay_grade", "3");
        }

        private static string Rows(string sql)
        {
            return string.Join(" ", Query(sql).Select(r => string.Join(":", r.Values)));
        }

        [Fact]
        public void RemindersAndPayItemsFollowTheActionAndLoansTakeTheirRecordsAlong()
        {
            Conf("empmd0002", "hr_md_emp_md0002", "N2");
            Conf("empmd0003", "hr_md_emp_md0003", "N2");
            Conf("empmd0052", "hr_md_emp_md0052", "N2");
            Conf("empmd0004", "hr_md_emp_md0004", "N2", "PY");
            Conf("empmd0005", "hr_md_emp_md0005", "N2", "PY");
            Conf("empmd0006", "hr_md_emp_md0005", "N2", "OM");
            Conf("empmd0032", "hr_md_emp_md0032", "N3");
            PostAction("PostActionAfterMaintainMD");
            Insert("hr_cust_autofill_reminder", new { md_type = "empmd0002", movement_type = "01", employee_status = "1", task_type = "WELCOME", start_reminder = 3, end_reminder = 30, date_of_task = 1 });
            // BADGE requires job J2, but Action always sets J1, so no BADGE row is expected
            // anywhere.
            Insert("hr_cust_autofill_reminder", new { md_type = "empmd0002", movement_type = "01", task_type = "BADGE", job = "J2", start_reminder = 0, end_reminder = 5, date_of_task = 0 });
            Insert("hr_cust_autofill_reminder", new { md_type = "empmd0003", movement_type = "01", task_type = "CONTRACT", start_reminder = 0, end_reminder = 90, date_of_task = 7 });
            Insert("hr_cust_autofill_wagetype", new { md_type = "empmd0004", movement_type = "01", wt_generated = "1000", pay_scale = "3", amount = 5000m });
            Insert("hr_cust_autofill_wagetype", new { md_type = "empmd0004", movement_type = "01", wt_generated = "1100", pay_scale = "4", amount = 7000m });
            Insert("hr_cust_autofill_wagetype", new { md_type = "empmd0005", movement_type = "01", wt_generated = "2000", amount = 100m });
            Insert("hr_cust_autofill_wagetype", new { md_type = "empmd0006", movement_type = "01", wt_generated = "3000", amount = 1m });

            Saved(Mode.Insert, "empmd0002", null, Action("E1", "20240110", "P1", "1"));
            // Worked dates: 20240110 plus start_reminder 3 gives 20240113, plus end_reminder 30
            // gives 20240209, and plus date_of_task 1 gives 20240111.
            Assert.Equal("WELCOME:20240113:20240209:20240111", Rows("SELECT task_type, start_date, end_date, date_of_task FROM hr_md_emp_md0052"));

            Saved(Mode.Insert, "empmd0003", null, Pay("E1"));
            // E1's reminders are expected unchanged by the 0003 save, still the single WELCOME
            // row.
            Assert.Equal("WELCOME:20240113:20240209:20240111", Rows("SELECT task_type, start_date, end_date, date_of_task FROM hr_md_emp_md0052 ORDER BY task_type"));
            // 0004 takes the pay record's start and open end.
            Assert.Equal("1000:20240110:99991231:5000", Rows("SELECT wage_type, start_date, end_date, amount FROM hr_md_emp_md0004"));
            // 0005 is expected to end 20240131, the last day of the start month. The 3000 rule of
            // empmd0006 is left out even though that type also maps to hr_md_emp_md0005; its
            // category is OM, not PY.
            Assert.Equal("2000:20240110:20240131:100", Rows("SELECT wage_type, start_date, end_date, amount FROM hr_md_emp_md0005"));

            // No 0002 rule matches status 2, so the 0003 save makes its own reminder.
            Saved(Mode.Insert, "empmd0002", null, Action("E2", "20240110", "P2", "2"));
            Saved(Mode.Insert, "empmd0003", null, Pay("E2"));
            // Worked dates: 20240110 plus 0 gives 20240110, plus 90 days in leap-year 2024 gives
            // 20240409, and plus 7 gives 20240117.
            Assert.Equal("CONTRACT:20240110:20240409:20240117", Rows("SELECT task_type, start_date, end_date, date_of_task FROM hr_md_emp_md0052 WHERE emp_id = 'E2'"));
            Assert.Equal("1000 2000", Rows("SELECT wage_type FROM hr_md_emp_md0004 WHERE emp_id = 'E2' UNION ALL SELECT wage_type FROM hr_md_emp_md0005 WHERE emp_id = 'E2'"));

            foreach (string seq in new[] { "1", "2" })
            {
                // Two loans, seq 1 and 2, each with a row in 0032 to 0035. Tables 0033 and 0034
                // refer to the loan by loan_seq, while 0032 and 0035 use seq.
                Insert("hr_md_emp_md0032", new { landscape = L, emp_id = "E1", loan_type = "L1", seq, start_date = "20240101", end_date = "20241231", amount = 1200m });
                Insert("hr_md_emp_md0033", new { landscape = L, emp_id = "E1", loan_type = "L1", loan_seq = seq, start_date = "20240101", end_date = "20241231" });
                Insert("hr_md_emp_md0034", new { landscape = L, emp_id = "E1", loan_type = "L1", loan_seq = seq, start_date = "20240101", end_date = "20241231" });
                Insert("hr_md_emp_md0035", new { landscape = L, emp_id = "E1", loan_type = "L1", seq, start_date = "20240101", end_date = "20241231" });
            }
            Saved(Mode.Delete, "empmd0032", null, Dict("landscape", L, "emp_id", "E1", "loan_type", "L1", "seq", "1", "start_date", "20240101", "end_date", "20241231", "amount", "1200"));
            // After loan 1 is deleted, only loan 2's rows are expected in all four tables. Rows is
            // applied to each query in turn and the results are joined with spaces.
            Assert.Equal("2 2 2 2", string.Join(" ", new[] { "SELECT seq FROM hr_md_emp_md0032", "SELECT loan_seq FROM hr_md_emp_md0033", "SELECT loan_seq FROM hr_md_emp_md0034", "SELECT seq FROM hr_md_emp_md0035" }.Select(Rows)));
        }

        /// <summary>
        /// Builds the dictionary passed by ref to UpdateRetroAndCorrectionStatInEmpStat. The
        /// payroll flag sits on an unsaved hr_cust_md_conf, and Single() requires exactly one
        /// payroll control row.
        /// </summary>
        private static Dictionary<string, object> ControlParameters(ZentaRaEntities ent, string sDate, string payroll)
        {
            return Dict("ent", ent, "s_date", sDate, "simulate", false, "mdConf", new hr_cust_md_conf { payroll = payroll },
                "empPayrollControl", ent.hr_md_emp_md0015.Single());
        }

        [Fact]
        public void PayrollControlGetsAnEarlierRetroDateAndTheCorrectionFlag()
        {
            Insert("hr_md_emp_md0015", new { landscape = L, emp_id = "E1", start_date = "20240101", end_date = "99991231", payment_up_to = "202406", retro_date = "20240301" });
            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                // s_date, payroll flag of the md type, retro date after the call
                foreach (var change in new[] { new[] { "20240401", "1", "20240301" }, new[] { "20240215", "0", "20240301" },
                    new[] { "20240715", "1", "20240301" }, new[] { "20240215", "1", "20240215" } })
                {
                    Dictionary<string, object> parameters = ControlParameters(ent, change[0], change[1]);
                    SystData.UpdateRetroAndCorrectionStatInEmpStat(ref parameters);
                    Assert.Equal(change[2], Query("SELECT retro_date FROM hr_md_emp_md0015").Single()["retro_date"]);
                }
            }
            // After the loop, correction_status is expected to be 1 alongside the earlier retro
            // date.
            Assert.Equal("20240215:1", Rows("SELECT retro_date, correction_status FROM hr_md_emp_md0015"));
        }

        private static string Relations()
        {
            // Sorted by direction, object and start date so the joined text is stable across runs.
            return Rows("SELECT rel_dir, class, object, rel_class, rel_object, seq, start_date, end_date FROM hr_md_orm_relationship ORDER BY rel_dir, object, start_date");
        }

        [Fact]
        public void PositionRelationsFollowTheEmployeeRecord()
        {
            Conf("empmd0002", "hr_md_emp_md0002", "N2");
            PostAction("UpdateRelationORMRelateToMD");
            Insert("base_cust_parameter", new { param = "EMPSTATTERMINATECODE", val1 = "9", start_date = "20000101", end_date = "99991231" });

            Saved(Mode.Insert, "empmd0002", null, Action("E1", "20240101", "P1", "1"));
            // One save gives two rows over the record's dates, both with seq 1: direction A from
            // position P1 to employee E1, and direction B from E1 back to P1.
            Assert.Equal("A:P:P1:E:E1:1:20240101:99991231 B:E:E1:P:P1:1:20240101:99991231", Relations());

            Saved(Mode.Insert, "empmd0002", null, Action("E2", "20240101", "P1", "1"));
            // E2 on the same position gets seq 2 on its A row, as P1's second holder, while its
            // own B row keeps seq 1.
            Assert.Equal("A:P:P1:E:E1:1:20240101:99991231 A:P:P1:E:E2:2:20240101:99991231 B:E:E1:P:P1:1:20240101:99991231 B:E:E2:P:P1:1:20240101:99991231", Relations());

            // A status equal to EMPSTATTERMINATECODE's val1 creates no relation. Adding a second
            // parameter row with 91 makes status 91 create none as well.
            Saved(Mode.Insert, "empmd0002", null, Action("E3", "20240101", "P3", "9"));
            Assert.DoesNotContain("P3", Relations());
            Insert("base_cust_parameter", new { param = "EMPSTATTERMINATECODE", val1 = "91", start_date = "20000101", end_date = "99991231" });
            Saved(Mode.Insert, "empmd0002", null, Action("E4", "20240101", "P4", "91"));
            Assert.DoesNotContain("P4", Relations());

            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                // Called directly for md type appmd0002 and object A1. The expected direction-A
                // row of rel_type 004 has rel_class A.
                SystData.UpdateRelationORMRelateToMD(ent, L, "tester", "A1", "20240101", "99991231", Mode.Insert, "appmd0002", null, Dict("position", "P7"), false, false);
            }
            Assert.Equal("A:P:P7:A:A1:1:20240101:99991231", Rows("SELECT rel_dir, class, object, rel_class, rel_object, seq, start_date, end_date FROM hr_md_orm_relationship WHERE rel_type = '004' AND rel_dir = 'A'"));
        }

        [Fact]
        public void MovingTheEmployeeEndsTheOldPositionsRelation()
        {
            Conf("empmd0002", "hr_md_emp_md0002", "N2");
            PostAction("UpdateRelationORMRelateToMD");
            Saved(Mode.Insert, "empmd0002", null, Action("E1", "20240101", "P1", "1"));
            Saved(Mode.Insert, "empmd0002", null, Action("E1", "20240701", "P2", "1"));
            // The second save from 20240701 is expected to end both P1 rows on 20240630, the day
            // before, and to open P2 rows from 20240701.
            Assert.Equal("A:P:P1:E:E1:1:20240101:20240630 A:P:P2:E:E1:1:20240701:99991231 B:E:E1:P:P1:1:20240101:20240630 B:E:E1:P:P2:1:20240701:99991231", Relations());
        }
    }
}
