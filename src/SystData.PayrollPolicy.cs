/*
 * Checks an employee master-data record that is about to be saved against payroll policy rules
 * kept in customizing tables, and returns a MessageResult for the caller to act on. The result
 * starts as type "S" and becomes a warning ("W" with action "1") or an error ("E") at the first
 * check that fails; each check returns at once, so their order decides which message is shown.
 * Checks run only in Insert and Update mode: empmd0003 compares pay grades and bank account
 * length, while empmd0004 and empmd0005 test amount ranges and compare against the previous
 * amount. All periods are compared as strings with CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using System.Data.Entity.Core.Objects;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.Core.Utility;
using System.Transactions;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        /// <summary>
        /// keys must hold landscape, emp_id, start_date and end_date, and for empmd0004 and
        /// empmd0005 also wage_type; a missing entry makes the indexer throw, while a null value is
        /// read as "". data must hold the fields read by the branch that runs (pay_grade, bank_id,
        /// bank_account, amount). In any other mode only the encryption lookup runs, and the result
        /// stays "S".
        /// </summary>
        public static MessageResult ValidateInputWithPayrollPolicy(ZentaRaEntities ent, string md_type, SystUtility.InfotypeMode infoTypeMode, Dictionary<string, object> keys, Dictionary<string, object> data)
        {
            // Success is the default, so a record that passes every check, or matches no branch,
            // returns type "S" with no text.
            MessageResult msg_rs = new MessageResult();
            msg_rs.type = "S";
            // Insert callers pass their keys inside data, so the keys are rebuilt from data for
            // this md_type before any of them are read.
            if (infoTypeMode == SystUtility.InfotypeMode.Insert)
                keys = SystUtility.ExtractKeyFromDataMType(md_type, data);
            // Null key values become "", so the queries below compare against an empty string
            // rather than null.
            string landscape = keys["landscape"] == null ? "" : keys["landscape"].ToString();
            string emp_id = keys["emp_id"] == null ? "" : keys["emp_id"].ToString();
            string start_date = keys["start_date"] == null ? "" : keys["start_date"].ToString();
            string end_date = keys["end_date"] == null ? "" : keys["end_date"].ToString();
            // Takes the first ENCRYPTPAYROLL value whose validity period contains either
            // start_date or end_date, so a policy covering only one end of the input period still
            // counts. If no row matches, the result is null, which is not "1", and stored amounts
            // are then parsed as plain numbers.
            string encry_payroll = ent.hr_cu0307.Where(x => x.landscape == landscape && x.pay_param == "ENCRYPTPAYROLL" &&
            (((x.start_date.CompareTo(start_date) <= 0) && (x.end_date.CompareTo(start_date) >= 0)) ||
            ((x.start_date.CompareTo(end_date) <= 0) && (x.end_date.CompareTo(end_date) >= 0)))).Select(x => x.value).FirstOrDefault();
            // Delete and other modes skip every policy check below.
            if (infoTypeMode == SystUtility.InfotypeMode.Insert || infoTypeMode == SystUtility.InfotypeMode.Update)
            {
                // cust_name is the first company-code description for the landscape and is used
                // only to bypass the grade check.
                string cust_name = ent.base_cust_ref_companycode.Where(x => x.landscape == landscape).Select(x => x.description).FirstOrDefault();
                if (md_type == "empmd0003")
                {
                    // The query is deferred and ordered newest-first, so FirstOrDefault after the
                    // start_date filter gives the latest grade that starts on or before the new
                    // period.
                    IOrderedQueryable<hr_md_emp_md0003> checkPayGrade = ent.hr_md_emp_md0003.Where(x => x.landscape == landscape && x.emp_id == emp_id).OrderByDescending(x => x.start_date);
                    // For one customer description the grade-step check is skipped, but the bank
                    // length check still runs.
                    if (cust_name != "Contoso Finance")
                    {
                        // Throws if pay_grade is missing or not an integer; stored grades are
                        // parsed the same way below.
                        int payGrade = int.Parse(data["pay_grade"].ToString());
                        //checkPayGrade to get the recent pay grade setting as they are sort descendingly
                        var recentGradeRecord = checkPayGrade.Where(y => y.start_date.CompareTo(start_date) <= 0).FirstOrDefault();
                        // With no earlier grade record there is nothing to compare against, and
                        // validation moves on to the bank check.
                        if (recentGradeRecord != null)
                        {
                            // Example: with a recent grade of 5, an input of 4 warns that the
                            // grade dropped, 7 warns that it jumped 2 levels, and 5 or 6 pass.
                            int recentGrade = int.Parse(recentGradeRecord.pay_grade); // convert to int to compare with the input
                            if (recentGrade > payGrade)
                            {
                                msg_rs.type = "W";
                                msg_rs.action = "1";
                                msg_rs.text = "The Grade specified in the specified Time Period is less than The Grade Period Before. Are you sure to save changes to the Server?";
                                return msg_rs;
                            }
                            else if ((payGrade - recentGrade) > 1)
                            {
                                msg_rs.type = "W";
                                msg_rs.action = "1";
                                msg_rs.text = "The Grade specified in the specified Time Period is raised up more than 1 level from The Grade Period Before. Are you sure to save changes to the Server?";
                                return msg_rs;
                            }
                        }
                    }

                    //check bank account length
                    string rs_BankLnghtValidation = ent.base_cust_parameter.Where(x => x.start_date.CompareTo(start_date) <= 0 && x.end_date.CompareTo(end_date) >= 0 && x.param == "HR_PA_BANK_REC_LNGTH").Select(x => x.val1).FirstOrDefault();
                    // The bank length rule is active only when a HR_PA_BANK_REC_LNGTH row whose
                    // period covers the whole input period has val1 "1". That row is matched by
                    // param and period only.
                    if (rs_BankLnghtValidation == "1")
                    {
                        string bank_id = data["bank_id"] == null ? "" : data["bank_id"].ToString();
                        string bank_acc = data["bank_account"] == null ? "" : data["bank_account"].ToString();
                        // acc_length is stored as text, so the check compares the account's
                        // character count as a string. For example, a 10-character account matches
                        // "10".
                        string acc_length = ent.base_cust_ref_bankid.Where(x => x.landscape == landscape && x.code == bank_id).Select(x => x.acc_length).FirstOrDefault();
                        // Null means the bank id is not found for this landscape or has no length
                        // set; the user is still asked to confirm.
                        if (acc_length == null)
                        {
                            msg_rs.type = "W";
                            msg_rs.action = "1";
                            msg_rs.text = "Bank id does not have specific length. Do you still want to save it?";
                            return msg_rs;
                        }
                        else
                        {
                            if (bank_acc.Length.ToString() != acc_length)
                            {
                                msg_rs.type = "W";
                                msg_rs.action = "1";
                                msg_rs.text = "Bank account you have been input is not in correct length (too short/long). Do you still want to save it?";
                                return msg_rs;
                            }
                        }
                    }
                    //check bank account length end
                }
                else if (md_type == "empmd0004")
                {
                    // A missing amount counts as 0. A non-numeric amount makes decimal.Parse
                    // throw.
                    string wage_type = keys["wage_type"] == null ? "" : keys["wage_type"].ToString();
                    decimal input_amt = data["amount"] == null ? decimal.Parse("0.00") : decimal.Parse(data["amount"].ToString());


                    // descr is used only in the doubling message text. This lookup filters on code
                    // and date only, not on landscape.
                    string descr = ent.hr_cu0300.Where(x => x.code == wage_type && x.start_date.CompareTo(start_date) <= 0 && x.end_date.CompareTo(start_date) >= 0).Select(x => x.description).FirstOrDefault();
                    // This finds the wage-type rule valid on start_date for this landscape, which
                    // may carry min and max limits.
                    hr_cu0300 checkValRange = ent.hr_cu0300.Where(x => x.landscape == landscape && x.code == wage_type && x.start_date.CompareTo(start_date) <= 0 && x.end_date.CompareTo(start_date) >= 0).FirstOrDefault();
                    if (checkValRange != null)
                    {
                        // Only valuation "D" applies amount limits; any other valuation skips both
                        // range tests.
                        if (checkValRange.valuation == "D")
                        {
                            if (checkValRange.min_amount != null)
                            {
                                if (input_amt < checkValRange.min_amount.Value)
                                {
                                    // amt_range_msg_type "E" makes the breach a blocking error
                                    // with no confirm action; any other value gives a confirmable
                                    // warning.
                                    if (!string.IsNullOrWhiteSpace(checkValRange.amt_range_msg_type) && (checkValRange.amt_range_msg_type == "E"))
                                    {
                                        msg_rs.type = "E";
                                    }
                                    else
                                    {
                                        msg_rs.type = "W";
                                        msg_rs.action = "1";
                                    }
                                    // Example: a minimum of 1000 with an input of 900 produces the
                                    // text "(1,000)". The "###,###" format prints nothing for a
                                    // limit of 0 and drops any decimals.
                                    msg_rs.text = "The Amount specified is less than minimal amount (" + checkValRange.min_amount.Value.ToString("###,###") + ") it should be. Do you still want to save it?";
                                    return msg_rs;
                                }
                            }
                            // The maximum is checked only after the minimum passes, so an input
                            // can fail at most one limit per call.
                            if (checkValRange.max_amount != null)
                            {
                                if (input_amt > checkValRange.max_amount.Value)
                                {
                                    if (!string.IsNullOrWhiteSpace(checkValRange.amt_range_msg_type) && (checkValRange.amt_range_msg_type == "E"))
                                    {
                                        msg_rs.type = "E";
                                    }
                                    else
                                    {
                                        msg_rs.type = "W";
                                        msg_rs.action = "1";
                                    }
                                    msg_rs.text = "The Amount specified is greater than maximal amount (" + checkValRange.max_amount.Value.ToString("###,###") + ") it should be. Do you still want to save it?";
                                    return msg_rs;
                                }
                            }
                        }
                    }

                    //check pay grade setting
                    var checkPayGrad = ent.hr_md_emp_md0003.Where(x => x.start_date.CompareTo(start_date) <= 0 && x.end_date.CompareTo(end_date) >= 0 &&
                                                                       x.landscape == landscape && x.emp_id == emp_id);

                    // The salary-range check against the pay-grade scale is enabled only when a
                    // HR_PA_SALARY_RANGE_VAL row covering the whole input period has val1 "1".
                    var enable_PayGradBC = ent.base_cust_parameter.Where(k => k.start_date.CompareTo(start_date) <= 0 &&
                                                                            k.end_date.CompareTo(end_date) >= 0 &&
                                                                            k.param == "HR_PA_SALARY_RANGE_VAL");

                    string enable_PayGradBC_Val = enable_PayGradBC.Select(l => l.val1).FirstOrDefault();
                    if (enable_PayGradBC_Val == "1")
                    {
                        // This joins the salary ranges to the employee's grade records that cover
                        // the input period, matching pay_grad to pay_grade, and keeps the first
                        // range whose own period also covers it. A null result means no applicable
                        // scale.
                        var cmpstn_range = ent.hr_cust_cmpstn_salary_range.Join(checkPayGrad,
                                                                    x => x.pay_grad, y => y.pay_grade,
                                                                    (x, y) => new { x, y }).Where(h => h.x.start_date.CompareTo(start_date) <= 0 &&
                                                                                                       h.x.end_date.CompareTo(end_date) >= 0).Select(h => h.x).FirstOrDefault();

                        // Only wage type "1000" is tested, and both bounds are inclusive. Example:
                        // with min 3000 and max 5000, an input of 5000 passes and 5001 warns.
                        if (wage_type == "1000" && cmpstn_range != null)
                        {
                            if (cmpstn_range.min > input_amt || cmpstn_range.max < input_amt)
                            {
                                msg_rs.type = "W";
                                msg_rs.action = "1";
                                msg_rs.text = "The Amount specified is less or bigger than pay grade scale. Are you sure to save changes to the Server?";
                                return msg_rs;
                            }
                        }
                    }
                    //check pay grade setting end

                    IOrderedQueryable<hr_md_emp_md0004> checkWage = ent.hr_md_emp_md0004.Where(x => x.landscape == landscape && x.emp_id == emp_id && x.start_date.CompareTo(start_date) <= 0 && x.wage_type == wage_type).OrderByDescending(x => x.start_date);

                    // This is the latest record of the same wage type that starts on or before the
                    // new start_date, and it serves as the "period before".
                    var exist_amount = checkWage.FirstOrDefault();
                    if (exist_amount != null)
                    {
                        // The stored amount is text; when encry_payroll is "1", it is passed
                        // through SQLUtil.SDE before parsing, otherwise it is parsed directly.
                        decimal decrypted_amount = (encry_payroll == "1" ? decimal.Parse(SQLUtil.SDE(exist_amount.amount, "ENCRYPTION_KEY_PLACEHOLDER")) : decimal.Parse(exist_amount.amount));
                        // Example: a previous amount of 1000 warns for an input of 2000 or more,
                        // while 1999 passes. An input of 0 is never flagged.
                        if ((2 * decrypted_amount <= input_amt) && input_amt != 0)
                        {
                            msg_rs.type = "W";
                            msg_rs.action = "1";
                            msg_rs.text = "The Amount of (WT: " + wage_type + " - " + descr + ") specified in the specified Time Period is greater than 2x amount Period Before. Are you sure to save changes to the Server?";
                            return msg_rs;
                        }
                    }
                }

                else if (md_type == "empmd0005")
                {
                    // empmd0005 repeats the empmd0004 range and doubling checks without the
                    // salary-scale test. This query is only filtered by wage type and date later,
                    // at the doubling step.
                    IOrderedQueryable<hr_md_emp_md0005> checkWage = ent.hr_md_emp_md0005.Where(x => x.landscape == landscape && x.emp_id == emp_id).OrderByDescending(x => x.start_date);

                    string wage_type = keys["wage_type"] == null ? "" : keys["wage_type"].ToString();
                    decimal input_amt = data["amount"] == null ? decimal.Parse("0.00") : decimal.Parse(data["amount"].ToString());


                    string descr = ent.hr_cu0300.Where(x => x.code == wage_type && x.start_date.CompareTo(start_date) <= 0 && x.end_date.CompareTo(start_date) >= 0).Select(x => x.description).FirstOrDefault();
                    hr_cu0300 checkValRange = ent.hr_cu0300.Where(x => x.landscape == landscape && x.code == wage_type && x.start_date.CompareTo(start_date) <= 0 && x.end_date.CompareTo(start_date) >= 0).FirstOrDefault();
                    if (checkValRange != null)
                    {
                        if (checkValRange.valuation == "D")
                        {
                            if (checkValRange.min_amount != null)
                            {
                                if (input_amt < checkValRange.min_amount.Value)
                                {
                                    if (!string.IsNullOrWhiteSpace(checkValRange.amt_range_msg_type) && (checkValRange.amt_range_msg_type == "E"))
                                    {
                                        msg_rs.type = "E";
                                    }
                                    else
                                    {
                                        msg_rs.type = "W";
                                        msg_rs.action = "1";
                                    }
                                    msg_rs.text = "The Amount specified is less than minimal amount (" + checkValRange.min_amount.Value.ToString("###,###") + ") it should be. Do you still want to save it?";
                                    return msg_rs;
                                }
                            }
                            if (checkValRange.max_amount != null)
                            {
                                if (input_amt > checkValRange.max_amount.Value)
                                {
                                    if (!string.IsNullOrWhiteSpace(checkValRange.amt_range_msg_type) && (checkValRange.amt_range_msg_type == "E"))
                                    {
                                        msg_rs.type = "E";
                                    }
                                    else
                                    {
                                        msg_rs.type = "W";
                                        msg_rs.action = "1";
                                    }
                                    msg_rs.text = "The Amount specified is greater than maximal amount (" + checkValRange.max_amount.Value.ToString("###,###") + ") it should be. Do you still want to save it?";
                                    return msg_rs;
                                }
                            }
                        }
                    }
                    // The newest-first ordering from checkWage means this picks the most recent
                    // record of the same wage type that starts on or before start_date.
                    var exist_amount = checkWage.Where(x => x.start_date.CompareTo(start_date) <= 0 && x.wage_type == wage_type).FirstOrDefault();
                    if (exist_amount != null)
                    {
                        // This decodes the stored amount the same way as empmd0004, so both
                        // branches depend on the ENCRYPTPAYROLL lookup made at the top.
                        decimal decrypted_amount = (encry_payroll == "1" ? decimal.Parse(SQLUtil.SDE(exist_amount.amount, "ENCRYPTION_KEY_PLACEHOLDER")) : decimal.Parse(exist_amount.amount));
                        if ((2 * decrypted_amount <= input_amt) && input_amt != 0)
                        {
                            msg_rs.type = "W";
                            msg_rs.action = "1";
                            msg_rs.text = "The Amount of (WT: " + wage_type + " - " + descr + ") specified in the specified Time Period is greater than 2x amount Period Before. Are you sure to save changes to the Server?";
                            return msg_rs;
                        }
                    }
                }
            }
            // The result reaches this point still typed "S" only if no check returned early.
            return msg_rs;
        }
    }
}
