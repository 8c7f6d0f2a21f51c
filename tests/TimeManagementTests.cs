/*
 * Tests SystData.ValidateInputWithTimeManagementPolicy and ValidateTimeCollision for attendance
 * (empmd0019), overtime (empmd0016) and absence (empmd0018) input against work schedules,
 * collision rules, quotas and absence-type rules. The constructor gives E1 the NORM schedule and a
 * calendar for next January 4 to 10: days 4 to 8 are working days from 0800 to 1700, and 9 and 10
 * are off. Check validates one period for E1 and returns the MessageResult; Collision returns only
 * the collision message, OK or type#text. hr_tm_time_collision rows name an event code, the code
 * it is checked against and the message type a clash gives; the quota tests add hr_md_emp_md0017
 * rows for this year and the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using Xunit;
using Mode = SoldeVex.ZentaRa.Product.HR.SysData.SystUtility.InfotypeMode;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    public class TimeManagementTests : Db
    {
        // Absences are checked in the current year or later: the tests use next year.
        private static readonly string Y = (DateTime.Today.Year + 1).ToString();

        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from this schedule and
        /// calendar.
        /// </summary>
        public TimeManagementTests()
        {
            Insert("hr_md_emp_md0025", new { landscape = L, emp_id = "E1", start_date = "20000101", end_date = "99991231", ws_type = "NORM" });
            Insert("hr_tm_day_type", new { day_type = "WDAY", flag = "WORK", start_time = "0800", end_time = "1700", daily_wh = "8" });
            Insert("hr_tm_day_type", new { day_type = "OFF", flag = "OFF" });
            // Dates read Y0104 to Y0110: day 8 or earlier is WDAY, days 9 and 10 are OFF.
            for (int day = 4; day <= 10; day++)
                Insert("hr_tm_workschedule_calender", new { workschedule_type = "NORM", country_id = "IDN", datespecified = Y + "01" + day.ToString("00"), day_type = day <= 8 ? "WDAY" : "OFF" });
        }

        private static void Rule(string timeEvent, string reference, string type)
        {
            Insert("hr_tm_time_collision", new { time_event = timeEvent, reference_check = reference, message_type = type });
        }

        /// <summary>
        /// The fields go as alternating names and values into the data dictionary; each call opens
        /// its own context.
        /// </summary>
        private static MessageResult Check(string mdType, Mode mode, string start, string end, params object[] fields)
        {
            using (ZentaRaEntities ent = new ZentaRaEntities())
                return SystData.ValidateInputWithTimeManagementPolicy(ent, true, mdType, mode, Dict("landscape", L, "emp_id", "E1", "start_date", start, "end_date", end), Dict(fields));
        }

        /// <summary>
        /// dayBefore defaults to "0"; the overnight overtime check passes "1".
        /// </summary>
        private static string Collision(CollisionType type, string start, string end, string timeStart, string timeEnd, string dayBefore = "0")
        {
            using (ZentaRaEntities ent = new ZentaRaEntities())
                return SystData.ValidateTimeCollision(ent, dayBefore, "E1", start, end, timeStart, timeEnd, type).Message;
        }

        [Fact]
        public void CollisionsScheduleAndOvertimeRules()
        {
            // With this parameter row the policy check applies the collision rules; Y0106, a day
            // with no absence, passes.
            Insert("base_cust_parameter", new { param = "HR_TM_TIME_COLLISION", val1 = "1", start_date = "20000101", end_date = "99991231" });
            Insert("hr_md_emp_md0018", new { landscape = L, emp_id = "E1", absence_type = "0100", start_date = Y + "0105", end_date = Y + "0105" });
            Rule("0019", "0018", "E");
            MessageResult msg = Check("empmd0019", Mode.Insert, Y + "0105", Y + "0105", "time_start", "0800", "time_end", "1700");
            // Type E, a text beginning with a space, and message2 also E.
            Assert.Equal(new[] { "E", " Attendance collision with absence", "E" }, new[] { msg.type, msg.text, msg.message2.type });
            Exec("UPDATE hr_tm_time_collision SET message_type = 'W'");
            msg = Check("empmd0019", Mode.Insert, Y + "0105", Y + "0105", "time_start", "0800", "time_end", "1700");
            Assert.Equal(new[] { "W", "1", " Attendance collision with absence" }, new[] { msg.type, msg.action, msg.text });
            Exec("UPDATE hr_tm_time_collision SET message_type = 'I'");
            Assert.Equal("S", Check("empmd0019", Mode.Insert, Y + "0105", Y + "0105", "time_start", "0800", "time_end", "1700").type);
            Assert.Equal("S", Check("empmd0019", Mode.Insert, Y + "0106", Y + "0106", "time_start", "0800", "time_end", "1700").type);

            Exec("DELETE FROM base_cust_parameter");
            Exec("DELETE FROM hr_md_emp_md0025");
            // With the schedule rows deleted, attendance and overtime alike are refused.
            Assert.Equal("The employee has no work schedule. Please add the work schedule first.", Check("empmd0019", Mode.Insert, Y + "0106", Y + "0106").text);
            Assert.Equal("The employee has no work schedule. Please add the work schedule first.", Check("empmd0016", Mode.Insert, Y + "0106", Y + "0106", "duration", "2").text);

            Insert("hr_md_emp_md0025", new { landscape = L, emp_id = "E1", start_date = "20000101", end_date = "99991231", ws_type = "NORM" });
            // A duration of 0.5 is below the one-hour minimum; 1 passes.
            Assert.Equal("Minimal Duration is 1 (one) hour", Check("empmd0016", Mode.Insert, Y + "0106", Y + "0106", "duration", "0.5").text);
            Assert.Equal("S", Check("empmd0016", Mode.Insert, Y + "0106", Y + "0106", "duration", "1").type);
            string today = DateTime.Today.ToString("yyyyMMdd"), longAgo = DateTime.Today.AddYears(-2).ToString("yyyyMMdd");
            Assert.Equal("S", Check("empmd0016", Mode.Insert, today, today, "duration", "2").type);
            // A delete of overtime dated two years back is refused as older than 2 months.
            msg = Check("empmd0016", Mode.Delete, longAgo, longAgo, "duration", "2");
            Assert.Equal("E:Overtime data can NOT be executed because more than 2 months", msg.type + ":" + msg.text);
        }

        private static object[] Absence(string type)
        {
            // The quota fields go in empty.
            return new object[] { "absence_type", type, "leave_quota", "", "remaining_quota", "" };
        }

        private static void Quota(string mode, string absenceType, string remaining)
        {
            // Sets the deduction mode, marks the absence type as deducting, maps it to quota type
            // Q1, and gives E1 a Q1 quota of 12 for year Y with the given remaining days.
            Insert("base_cust_parameter", new { param = "HR_TM_ABSENCE_DEDUCTION_TYPE", val1 = mode, start_date = "20000101", end_date = "99991231" });
            Insert("base_cust_ref_absencetype", new { absencetype = absenceType, quotadeduction = "Y" });
            Insert("hr_cust_tm_quota_type", new { absence_type = absenceType, quota_type = "Q1" });
            Insert("hr_md_emp_md0017", new { landscape = L, emp_id = "E1", absencetype = "Q1", start_date = Y + "0101", end_date = Y + "1231", start_deduction = Y + "0101", end_deduction = Y + "1231", original_quota = "12", remaining_quota = remaining });
        }

        private static string Quotas()
        {
            // Remaining days per quota row, this year's first.
            return string.Join(" ", Query("SELECT remaining_quota FROM hr_md_emp_md0017 ORDER BY start_date").Select(r => r["remaining_quota"]));
        }

        [Theory]
        [InlineData("1", "3", "0 10", "3 12")]
        [InlineData("2", "8", "3 12", "8 12")]
        [InlineData("3", "8", "3 12", "8 12")]
        public void QuotaIsDeductedOnInsertAndGivenBackOnDelete(string mode, string remaining, string afterInsert, string afterDelete)
        {
            // The absence Y0104 to Y0110 spans 7 days but counts 5, the working days 4 to 8. Mode
            // 1 with 3 left takes 3 now and 2 from next year (0 10) and gives them back on delete.
            // Modes 2 and 3 take all 5 from 8 left (3 12).
            Quota(mode, "0100", remaining);
            string next = (int.Parse(Y) + 1).ToString();
            Insert("hr_md_emp_md0017", new { landscape = L, emp_id = "E1", absencetype = "Q1", start_date = next + "0101", end_date = next + "1231", start_deduction = next + "0101", end_deduction = next + "1231", original_quota = "12", remaining_quota = "12" });

            Assert.Equal("S", Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0100")).type);
            Assert.Equal(afterInsert, Quotas());
            Assert.Equal("S", Check("empmd0018", Mode.Delete, Y + "0104", Y + "0110", Absence("0100")).type);
            Assert.Equal(afterDelete, Quotas());

            if (mode != "1")
            {
                // With 4 left and 5 needed, modes 2 and 3 refuse instead of borrowing, and both
                // quotas stay.
                Exec("UPDATE hr_md_emp_md0017 SET remaining_quota = '4' WHERE start_date = @p0", Y + "0101");
                MessageResult msg = Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0100"));
                Assert.Equal("E", msg.type);
                Assert.StartsWith("Your Remaining Leave Quota is NOT enough for this absence type and please check", msg.text);
                Assert.Equal("4 12", Quotas());

                // The days go back up to the original quota, above twelve too.
                Exec("UPDATE hr_md_emp_md0017 SET original_quota = '20', remaining_quota = '18' WHERE start_date = @p0", Y + "0101");
                Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0100"));
                Check("empmd0018", Mode.Delete, Y + "0104", Y + "0110", Absence("0100"));
                Assert.Equal("18 12", Quotas());
                Exec("DELETE FROM hr_md_emp_md0025");
                // Without a work schedule the absence is refused.
                Assert.Equal("The employee has no work schedule. Please add the work schedule first.", Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0100")).text);
            }
            else
            {
                // Days not borrowed go back to this year whatever next year's quota holds.
                Exec("UPDATE hr_md_emp_md0017 SET remaining_quota = '8'");
                Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0100"));
                Check("empmd0018", Mode.Delete, Y + "0104", Y + "0110", Absence("0100"));
                Assert.Equal("8 8", Quotas());
                // With no quota next year to borrow from, the absence is refused and the quota stays.
                Exec("DELETE FROM hr_md_emp_md0017 WHERE start_date <> @p0", Y + "0101");
                Exec("UPDATE hr_md_emp_md0017 SET remaining_quota = '3'");
                Assert.Equal("Your Remaining Quota Next Year Has Not Been Created", Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0100")).text);
                Assert.Equal("3", Quotas());
            }
        }

        [Fact]
        public void AbsenceRules()
        {
            Insert("base_cust_ref_absencetype", new { absencetype = "0200", quotadeduction = "N", leave_quota = "3" });
            // Type 0200 deducts nothing but carries leave_quota 3, fewer than the 5 days asked; 5
            // passes.
            Assert.Equal("Your Remaining Leave Quota is NOT enough for this absence type", Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0200")).text);
            Exec("UPDATE base_cust_ref_absencetype SET leave_quota = '5'");
            Assert.Equal("S", Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0200")).type);

            Insert("hr_md_emp_md0018", new { landscape = L, emp_id = "E1", absence_type = "0200", start_date = Y + "0104", end_date = Y + "0110" });
            // The same period already stored for this absence is refused.
            Assert.Equal("You Can NOT replace the existing data", Check("empmd0018", Mode.Insert, Y + "0104", Y + "0110", Absence("0200")).text);
            Assert.Equal("You Can NOT absence for previous year", Check("empmd0018", Mode.Insert, "20200104", "20200110", Absence("0200")).text);

            // A movement_type 01 record dated exactly 365 days back is too recent for the Hajj
            // type; 366 days passes below.
            Insert("hr_md_emp_md0002", new { landscape = L, emp_id = "E1", start_date = DateTime.Today.AddDays(-365).ToString("yyyyMMdd"), end_date = "99991231", movement_type = "01" });
            Assert.StartsWith("You are NOT allowed to use Hajj Absence type", Check("empmd0018", Mode.Insert, Y + "0201", Y + "0201", Absence("3800")).text);
            // A refused Hajj absence takes no quota.
            Quota("3", "3800", "12");
            Assert.StartsWith("You are NOT allowed to use Hajj Absence type", Check("empmd0018", Mode.Insert, Y + "0105", Y + "0105", Absence("3800")).text);
            Assert.Equal("12", Quotas());
            Exec("UPDATE hr_md_emp_md0002 SET start_date = @p0", DateTime.Today.AddDays(-366).ToString("yyyyMMdd"));
            Assert.Equal("S", Check("empmd0018", Mode.Insert, Y + "0201", Y + "0201", Absence("3800")).type);
            Insert("hr_md_emp_md0018", new { landscape = L, emp_id = "E1", absence_type = "3800", start_date = Y + "0201", end_date = Y + "0201" });
            // One Hajj absence is already stored, so another is refused.
            Assert.Equal("You've Been Already Using this Hajj Absence Type", Check("empmd0018", Mode.Insert, Y + "0301", Y + "0301", Absence("3800")).text);
        }

        [Fact]
        public void TimeCollisions()
        {
            // No absence and no rule: OK.
            Assert.Equal("OK", Collision(CollisionType.Attendance, Y + "0105", Y + "0105", "0800", "1700"));
            Insert("hr_md_emp_md0018", new { landscape = L, emp_id = "E1", absence_type = "0100", start_date = Y + "0105", end_date = Y + "0105" });
            Rule("0019", "0018", "E");
            // The attendance range Y0104 to Y0105 overlaps the stored absence on Y0105.
            Assert.Equal("E# Attendance collision with absence", Collision(CollisionType.Attendance, Y + "0104", Y + "0105", "0800", "1700"));

            Insert("hr_md_emp_md0019", new { landscape = L, emp_id = "E1", start_date = Y + "0106", end_date = Y + "0106", time_start = "0800", time_end = "2100" });
            Insert("hr_md_emp_md0016", new { landscape = L, emp_id = "E1", start_date = Y + "0107", end_date = Y + "0107" });
            Rule("0018", "0019", "W");
            Rule("0018", "0016", "E");
            // On Y0106 the absence meets the attendance row under the W rule, on Y0107 the
            // overtime row under the E rule, and Y0108 holds neither.
            Assert.Equal("W# Absence collision with attendance", Collision(CollisionType.Absence, Y + "0106", Y + "0106", "", ""));
            Assert.Equal("E# Absence collision with attendance", Collision(CollisionType.Absence, Y + "0107", Y + "0107", "", ""));
            Assert.Equal("OK", Collision(CollisionType.Absence, Y + "0108", Y + "0108", "", ""));

            Rule("0016", "0018", "E");
            // The overtime falls on the day of the stored absence.
            Assert.Equal("E# Overtime collision with Absence", Collision(CollisionType.Overtime, Y + "0105", Y + "0105", "1800", "2000"));
            // Both 0016 rules become W; the E rule added below is new.
            Exec("UPDATE hr_tm_time_collision SET message_type = 'W' WHERE time_event = '0016'");
            // Y0106 is a working day from 0800 to 1700, so 1600-1800 and 0700-1800 clash with it,
            // while 1800-2000 starts after it ends.
            Assert.Equal("W# Overtime  collision with Working Schedule", Collision(CollisionType.Overtime, Y + "0106", Y + "0106", "1600", "1800"));
            Assert.Equal("W# Overtime  collision with Working Schedule", Collision(CollisionType.Overtime, Y + "0106", Y + "0106", "0700", "1800"));
            Assert.Equal("OK", Collision(CollisionType.Overtime, Y + "0106", Y + "0106", "1800", "2000"));
            // With dayBefore "1" the overnight 2200-0200 does not clash.
            Assert.Equal("OK", Collision(CollisionType.Overtime, Y + "0106", Y + "0106", "2200", "0200", "1"));
            Assert.Equal("OK", Collision(CollisionType.Overtime, Y + "0108", Y + "0108", "1800", "2000"));
            Rule("0016", "0019", "E");
            // The new rule needs overtime within attendance: Y0108 has none, and on Y0106
            // 1800-2000 fits inside 0800-2100 while 2000-2200 runs past 2100.
            Assert.Equal("E# Overtime does not intersect with Attendance", Collision(CollisionType.Overtime, Y + "0108", Y + "0108", "1800", "2000"));
            Assert.Equal("OK", Collision(CollisionType.Overtime, Y + "0106", Y + "0106", "1800", "2000"));
            Assert.Equal("E# Overtime does not intersect with Attendance", Collision(CollisionType.Overtime, Y + "0106", Y + "0106", "2000", "2200"));
        }
    }
}
