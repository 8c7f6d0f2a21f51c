/*
 * Checks the messages returned by SystData.ValidateInputWithPayrollPolicy for md types 0003, 0004
 * and 0005, each mapped to its table with time constraint N2. Each fact seeds configuration and
 * earlier records for employee E1, then calls Check with changed fields. It compares the message
 * reduced to type, action and text, and "S:" is the outcome expected when no rule objects.
 */
using System.Collections.Generic;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using Xunit;
using Mode = SoldeVex.ZentaRa.Product.HR.SysData.SystUtility.InfotypeMode;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    public class PayrollPolicyTests : Db
    {
        public PayrollPolicyTests()
        {
            foreach (string md in new[] { "0003", "0004", "0005" })
                Insert("hr_cust_md_conf", new { landscape = L, md_type = "empmd" + md, table_name = "hr_md_emp_md" + md, timeconstraint = "N2" });
        }

        /// <summary>
        /// Starts from a record for E1 valid 20240301 to 99991231 and overlays the given field and
        /// value pairs. The first argument passed is a copy, so both dictionaries start equal but
        /// are separate objects. The result joins type and action, so type W with action 1 gives
        /// "W1:" before the text.
        /// </summary>
        private static string Check(string mdType, Mode mode, params object[] fields)
        {
            Dictionary<string, object> data = Dict("landscape", L, "emp_id", "E1", "start_date", "20240301", "end_date", "99991231");
            foreach (var field in Dict(fields))
                data[field.Key] = field.Value;
            using (ZentaRaEntities ent = new ZentaRaEntities())
            {
                MessageResult msg = SystData.ValidateInputWithPayrollPolicy(ent, mdType, mode, new Dictionary<string, object>(data), data);
                return msg.type + (msg.action == null ? "" : msg.action) + ":" + msg.text;
            }
        }

        [Fact]
        public void GradeAndBankAccountRules()
        {
            // The earlier record has grade 3 and ends 20240229, the day before the checked start.
            // The facts expect grade 2 to be reported as lower, 5 as raised by more than one
            // level, and 4 to pass.
            Insert("hr_md_emp_md0003", new { landscape = L, emp_id = "E1", start_date = "20240101", end_date = "20240229", pay_grade = "3" });
            // This parameter turns on the bank length check. B1 demands a 10-character account,
            // and B9 has no row, which gives the "no specific length" warning.
            Insert("base_cust_parameter", new { param = "HR_PA_BANK_REC_LNGTH", val1 = "1", start_date = "20000101", end_date = "99991231" });
            Insert("base_cust_ref_bankid", new { landscape = L, code = "B1", acc_length = "10" });

            Assert.StartsWith("W1:The Grade specified in the specified Time Period is less than", Check("empmd0003", Mode.Insert, "pay_grade", "2"));
            Assert.StartsWith("W1:The Grade specified in the specified Time Period is raised up more than 1 level", Check("empmd0003", Mode.Update, "pay_grade", "5"));
            Assert.StartsWith("W1:Bank id does not have specific length.", Check("empmd0003", Mode.Insert, "pay_grade", "4", "bank_id", "B9", "bank_account", "1234567890"));
            Assert.StartsWith("W1:Bank account you have been input is not in correct length", Check("empmd0003", Mode.Insert, "pay_grade", "4", "bank_id", "B1", "bank_account", "123"));
            Assert.Equal("S:", Check("empmd0003", Mode.Insert, "pay_grade", "4", "bank_id", "B1", "bank_account", "1234567890"));
            // Delete mode is expected to pass even with grade 9.
            Assert.Equal("S:", Check("empmd0003", Mode.Delete, "pay_grade", "9"));
        }

        [Fact]
        public void AmountRules()
        {
            // Wage type 1000 allows 1,000 to 9,000 with message type E, so amounts outside that
            // range give "E:" with no action. Type 1100 has only a minimum and no message type,
            // and the fact expects W1 for it.
            Insert("hr_cu0300", new { landscape = L, code = "1000", start_date = "20000101", end_date = "99991231", description = "Basic", valuation = "D", min_amount = 1000m, max_amount = 9000m, amt_range_msg_type = "E" });
            Insert("hr_cu0300", new { landscape = L, code = "1100", start_date = "20000101", end_date = "99991231", valuation = "D", min_amount = 100m });
            Insert("hr_md_emp_md0003", new { landscape = L, emp_id = "E1", start_date = "20240101", end_date = "99991231", pay_grade = "3" });
            // With salary range validation on, grade 3 allows 2,000 to 8,000. So 8,500 is inside
            // wage type 1000's limits but outside the grade scale.
            Insert("base_cust_parameter", new { param = "HR_PA_SALARY_RANGE_VAL", val1 = "1", start_date = "20000101", end_date = "99991231" });
            Insert("hr_cust_cmpstn_salary_range", new { pay_grad = "3", start_date = "20000101", end_date = "99991231", min = 2000m, max = 8000m });
            // The earlier amount of 3,000 ends 20240229. The facts expect 6,000, exactly twice
            // 3,000, to be reported, and 5,999 to pass.
            Insert("hr_md_emp_md0004", new { landscape = L, emp_id = "E1", wage_type = "1000", start_date = "20240101", end_date = "20240229", amount = "3000" });
            Insert("hr_md_emp_md0005", new { landscape = L, emp_id = "E1", wage_type = "1000", start_date = "20240101", end_date = "20240229", amount = "3000" });

            Assert.Equal("E:The Amount specified is less than minimal amount (1,000) it should be. Do you still want to save it?", Check("empmd0004", Mode.Insert, "wage_type", "1000", "amount", "500"));
            Assert.StartsWith("E:The Amount specified is greater than maximal amount (9,000)", Check("empmd0005", Mode.Insert, "wage_type", "1000", "amount", "9500"));
            Assert.StartsWith("W1:The Amount specified is less than minimal amount (100)", Check("empmd0004", Mode.Insert, "wage_type", "1100", "amount", "50"));
            Assert.StartsWith("W1:The Amount specified is less or bigger than pay grade scale.", Check("empmd0004", Mode.Insert, "wage_type", "1000", "amount", "8500"));
            Assert.Equal("S:", Check("empmd0004", Mode.Insert, "wage_type", "1000", "amount", "5999"));
            Assert.StartsWith("W1:The Amount of (WT: 1000 - Basic) specified in the specified Time Period is greater than 2x amount Period Before.", Check("empmd0004", Mode.Insert, "wage_type", "1000", "amount", "6000"));
            // For 0005 the same rule fires at 8,000 against that table's own earlier 3,000.
            Assert.StartsWith("W1:The Amount of (WT: 1000 - Basic)", Check("empmd0005", Mode.Insert, "wage_type", "1000", "amount", "8000"));

            // With ENCRYPTPAYROLL set, the earlier amount is stored as SQLUtil.SEN's Base64
            // ciphertext of 3000. The facts then expect the same 5,999 and 6,000 outcomes as with
            // the plain value.
            Insert("hr_cu0307", new { landscape = L, pay_param = "ENCRYPTPAYROLL", start_date = "20000101", end_date = "99991231", value = "1" });
            Exec("UPDATE hr_md_emp_md0004 SET amount = @p0", SQLUtil.SEN("3000", "ENCRYPTION_KEY_PLACEHOLDER"));
            Assert.Equal("S:", Check("empmd0004", Mode.Insert, "wage_type", "1000", "amount", "5999"));
            Assert.StartsWith("W1:The Amount of (WT: 1000 - Basic)", Check("empmd0004", Mode.Insert, "wage_type", "1000", "amount", "6000"));
        }
    }
}
