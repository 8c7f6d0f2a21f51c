/*
 * Runs follow-up work after an employee master-data record is saved or deleted, chosen by the
 * mdType and mode found in a parameter dictionary. Any empmd0002 save stores its key and data in
 * the web session, and an empmd0002 insert also creates empmd0052 reminder records from matching
 * hr_cust_autofill_reminder rules. A later empmd0003 insert reads that stored record back, adds
 * its own reminders only if the 0002 step matched no rule, creates payroll records from matching
 * hr_cust_autofill_wagetype rules, and then clears the session entries. Deleting an empmd0032
 * record removes the rows in hr_md_emp_md0033, 0034 and 0035 that belong to the same loan. Nothing
 * runs when simulate is set or no entity context is passed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.Core.Utility;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        /// <summary>
        /// Reads every input from the dictionary by key, using an empty string, false, Insert or a
        /// new empty dictionary when a key is absent. A key that is present but holds the wrong
        /// type throws InvalidCastException at its cast, and a present key with a null value throws
        /// at ToString for emp_id, s_date and e_date. The method writes no result back into the
        /// dictionary; failures inside the generation loops are only logged.
        /// </summary>
        public static void PostActionAfterMaintainMD(ref Dictionary<string, object> parameters)
        {
            //get parameter
            string mdType = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            // The landscape is copied into every generated key and also scopes the loan-row
            // lookups in the 0032 branch.
            string landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            string userChange = parameters.ContainsKey("userchange") ? (string)parameters["userchange"] : "";
            // These two names pick the date fields in dataEntity and are reused as the date field
            // names of every generated record, so source and target records must share them.
            string startDatePropKey = parameters.ContainsKey("startDatePropKey") ? (string)parameters["startDatePropKey"] : "";
            string endDatePropKey = parameters.ContainsKey("endDatePropKey") ? (string)parameters["endDatePropKey"] : "";
            // emp_id is the employee written into every generated reminder and wage record; the
            // loan branch reads its own emp_id from keyEntity instead.
            string empid = parameters.ContainsKey("emp_id") ? parameters["emp_id"].ToString() : "";
            string startDate = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            string endDate = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";
            empid = String.IsNullOrEmpty(empid) ? "" : empid;
            startDate = String.IsNullOrEmpty(startDate) ? "" : startDate;
            endDate = String.IsNullOrEmpty(endDate) ? "" : endDate;
            // Without an entity context the whole method does nothing, since the check below skips
            // every branch.
            ZentaRaEntities entities = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            SystUtility.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ?
                (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.Insert;
            // forceAction and simulate are handed unchanged to SetDataEntityTimeConstraint for
            // each generated record.
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? (Dictionary<string, object>)parameters["keyEntity"] : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();

            // A simulated save must not create reminders, payroll entries or delete loan rows, so
            // all follow-up work is gated here.
            if (!simulate && entities != null)
            {
                // This single result starts as a success and is passed by ref to every
                // SetDataEntityTimeConstraint call below, so each check right after a call reads
                // whatever that call left in it.
                SolreraResult result = new SolreraResult();
                MessageResult message = new MessageResult();
                message.code = "";
                message.text = "";
                message.type = "S";
                result.message = message;
                result.success = true;

                //Task Reminder Handling in Employee Administration (Action when save Infotype 0002/0003)
                //if changed Inf 0002
                if (mdType.CompareTo("empmd0002") == 0)
                {
                    // Stored on every 0002 save, not only inserts, so the next 0003 insert uses
                    // the most recent 0002 record of this session.
                    SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars["md0002_key"] = keyEntity;
                    SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars["md0002_data"] = dataEntity;
                }

                // This flag lets the 0003 branch skip its own reminder rules when 0002 rules
                // already matched. The 0002 insert keeps it in the session beside its key and data,
                // since each call handles a single mdType.
                bool isNewTaskExists = (bool?)SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars["md0002_newtask"] ?? false;
                // The lookups below sit outside any try block, so a missing field such as
                // movement_type or a start date key ends the method with KeyNotFoundException.
                if ((mdType.CompareTo("empmd0002") == 0) && (itypeMode == SystUtility.InfotypeMode.Insert))
                {
                    string sdate = dataEntity[startDatePropKey].ToString();
                    string edate = dataEntity[endDatePropKey].ToString();
                    // All reminder dates are offsets in days from this 0002 start date.
                    DateTime DateData = Converter.DateStrDB8ToDatetime(sdate);

                    string mov_type = dataEntity["movement_type"].ToString();
                    string mov_reason = dataEntity["reason"].ToString();
                    string emp_status = dataEntity["employee_status"].ToString();
                    string emp_type = dataEntity["employee_type"].ToString();
                    string emp_subtype = dataEntity["employee_subtype"].ToString();
                    string job = dataEntity["job"].ToString();

                    Dictionary<string, object> ukey = new Dictionary<string, object>();
                    Dictionary<string, object> udata = new Dictionary<string, object>();

                    //ini task dari MD-0002 = pada saat save infotype 0002
                    List<hr_cust_autofill_reminder> taskList = (from x in entities.hr_cust_autofill_reminder select x).ToList();
                    taskList = taskList.AsParallel().Where(x => x.md_type == "empmd0002" && x.movement_type == mov_type
                       && (string.IsNullOrEmpty(x.reason) || (x.reason.CompareTo(mov_reason) == 0))
                       && (string.IsNullOrEmpty(x.employee_status) || (x.employee_status.CompareTo(emp_status) == 0))
                       && (string.IsNullOrEmpty(x.employee_type) || (x.employee_type.CompareTo(emp_type) == 0))
                       && (string.IsNullOrEmpty(x.employee_subtype) || (x.employee_subtype.CompareTo(emp_subtype) == 0))
                       && (string.IsNullOrEmpty(x.job) || (x.job.CompareTo(job) == 0))).ToList();
                    // True as soon as one rule matched; saved in the session so a following 0003
                    // insert knows 0002 reminders were created.
                    isNewTaskExists = (taskList.AsParallel().Count() == 0) ? false : true;
                    SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars["md0002_newtask"] = isNewTaskExists;

                    // Enumerating a parallel query with foreach runs the loop body on the calling
                    // thread, but the order in which matched rules arrive is not guaranteed.
                    foreach (var task in taskList.AsParallel())
                    {
                        // ukey and udata are reused for every rule, so they are emptied first to
                        // keep values of the previous rule out of this record.
                        ukey.Clear();
                        udata.Clear();

                        ukey["landscape"] = udata["landscape"] = landscape;
                        ukey["emp_id"] = udata["emp_id"] = empid;
                        // A rule with start_reminder 7 and end_reminder 14 gives a record valid
                        // from one week to two weeks after the 0002 start date; the same values
                        // form both key and data.
                        ukey[startDatePropKey] = udata[startDatePropKey] = Converter.DatetimeToDateStrDB8(DateData.AddDays(task.start_reminder));
                        ukey[endDatePropKey] = udata[endDatePropKey] = Converter.DatetimeToDateStrDB8(DateData.AddDays(task.end_reminder));

                        // date_of_task is also an offset in days from the 0002 start, so an offset
                        // of 0 puts the task on that start date.
                        udata["date_of_task"] = Converter.DatetimeToDateStrDB8(DateData.AddDays(task.date_of_task));
                        udata["task_type"] = task.task_type;
                        udata["task_status"] = task.task_status;
                        udata["remark"] = task.remark;
                        udata["pic1"] = task.pic1;
                        udata["pic2"] = task.pic2;
                        udata["pic3"] = task.pic3;
                        udata["pic4"] = task.pic4;
                        udata["user_change"] = userChange;
                        // last_change is stamped per record with the current local time.
                        udata["last_change"] = Converter.DatetimeToDateStrDB14(DateTime.Now);

                        try
                        {
                            // Every reminder is written as an empmd0052 insert. A failure of type
                            // E is logged, and exceptions are caught and logged, so one failing
                            // rule does not stop the remaining rules.
                            SetDataEntityTimeConstraint(entities, landscape, userChange, SystUtility.InfotypeMode.Insert, "empmd0052", startDatePropKey, endDatePropKey, ukey, udata, forceAction, simulate, ref result);
                            if (!result.success && result.message.type == "E")
                            {
                                Log.Error(result.message.text, new Exception(result.message.text));
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error(e.Message, e);
                        }
                    }
                }
                
                //if changed Inf 0003  
                if ((mdType.CompareTo("empmd0003") == 0) && (itypeMode == SystUtility.InfotypeMode.Insert))
                {
                    //Task Reminder Handling in Employee Administration (Action when save Infotype 0002/0003)
                    Dictionary<string, object> key = (Dictionary<string, object>)SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars["md0002_key"];
                    // Both values were written together by the 0002 save, so a non-empty key is
                    // taken to mean the data dictionary is present as well.
                    Dictionary<string, object> data = (Dictionary<string, object>)SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars["md0002_data"];
                    // With no stored 0002 record nothing is generated, yet the session entries are
                    // still removed after this block.
                    if (key != null && key.Count() != 0)
                    {
                        // Dates, movement and employee fields come from the stored 0002 data, not
                        // from the 0003 record being saved.
                        string sdate = data[startDatePropKey].ToString();
                        string edate = data[endDatePropKey].ToString();
                        string pyNewEndDate;

                        DateTime DateData = Converter.DateStrDB8ToDatetime(sdate);

                        string mov_type = data["movement_type"].ToString();
                        string mov_reason = data["reason"].ToString();
                        string emp_status = data["employee_status"].ToString();
                        string emp_type = data["employee_type"].ToString();
                        string emp_subtype = data["employee_subtype"].ToString();
                        string job = data["job"].ToString();
                        // Only the pay fields come from the current 0003 record; these lookups are
                        // outside any try block, so a missing one ends the method with
                        // KeyNotFoundException.
                        string pay_type = dataEntity["pay_industry"].ToString();
                        string pay_area = dataEntity["pay_area"].ToString();
                        string pay_class = dataEntity["pay_class"].ToString();
                        string pay_grade = dataEntity["pay_grade"].ToString();

                        Dictionary<string, object> ukey = new Dictionary<string, object>();
                        Dictionary<string, object> udata = new Dictionary<string, object>();

                        //if task not created by md0002
                        if (!isNewTaskExists)
                        {
                            //ini task dari MD-0003 = pada saat save infotype 0003
                            List<hr_cust_autofill_reminder> taskList = (from x in entities.hr_cust_autofill_reminder select x).ToList();
                            // Same matching as in the 0002 branch, but with rules for empmd0003;
                            // dates are still counted from the 0002 start date.
                            taskList = taskList.AsParallel().Where(x => x.md_type == "empmd0003" && (x.movement_type == mov_type &&
                                (string.IsNullOrEmpty(x.reason) || (x.reason.CompareTo(mov_reason) == 0)) &&
                                (string.IsNullOrEmpty(x.employee_status) || (x.employee_status.CompareTo(emp_status) == 0)) &&
                                (string.IsNullOrEmpty(x.employee_type) || (x.employee_type.CompareTo(emp_type) == 0)) &&
                                (string.IsNullOrEmpty(x.employee_subtype) || (x.employee_subtype.CompareTo(emp_subtype) == 0)) &&
                                (string.IsNullOrEmpty(x.job) || (x.job.CompareTo(job) == 0)))).ToList();


                            // Each matched rule becomes one empmd0052 insert built the same way as
                            // in the 0002 branch.
                            foreach (var task in taskList.AsParallel())
                            {
                                ukey.Clear();
                                udata.Clear();

                                ukey["landscape"] = udata["landscape"] = landscape;
                                ukey["emp_id"] = udata["emp_id"] = empid;
                                ukey[startDatePropKey] = udata[startDatePropKey] = Converter.DatetimeToDateStrDB8(DateData.AddDays(task.start_reminder));
                                ukey[endDatePropKey] = udata[endDatePropKey] = Converter.DatetimeToDateStrDB8(DateData.AddDays(task.end_reminder));

                                udata["date_of_task"] = Converter.DatetimeToDateStrDB8(DateData.AddDays(task.date_of_task));
                                udata["task_type"] = task.task_type;
                                udata["task_status"] = task.task_status;
                                udata["remark"] = task.remark;
                                udata["pic1"] = task.pic1;
                                udata["pic2"] = task.pic2;
                                udata["pic3"] = task.pic3;
                                udata["pic4"] = task.pic4;
                                udata["user_change"] = userChange;
                                udata["last_change"] = Converter.DatetimeToDateStrDB14(DateTime.Now);
                                try
                                {
                                    SetDataEntityTimeConstraint(entities, landscape, userChange, SystUtility.InfotypeMode.Insert, "empmd0052", startDatePropKey, endDatePropKey, ukey, udata, forceAction, simulate, ref result);
                                    if (!result.success && result.message.type == "E")
                                    {
                                        Log.Error(result.message.text, new Exception(result.message.text));
                                    }
                                }
                                catch (Exception e)
                                {
                                    Log.Error(e.Message, e);
                                }
                            }
                        }


                        //ini task wagetype = pada saat save infotype 0003
                        List<hr_cust_autofill_wagetype> wageList = (from x in entities.hr_cust_autofill_wagetype select x).ToList();
                        // Besides the movement and employee fields, a rule may restrict industry,
                        // pay area, pay class and pay scale; an empty field again matches any
                        // value.
                        List<hr_cust_autofill_wagetype> wageListFiltered = wageList.AsParallel().Where(x => x.movement_type == mov_type &&
                            (string.IsNullOrEmpty(x.reason) || (x.reason.CompareTo(mov_reason) == 0)) &&
                            (string.IsNullOrEmpty(x.employee_status) || (x.employee_status.CompareTo(emp_status) == 0)) &&
                            (string.IsNullOrEmpty(x.employee_type) || (x.employee_type.CompareTo(emp_type) == 0)) &&
                            (string.IsNullOrEmpty(x.employee_subtype) || (x.employee_subtype.CompareTo(emp_subtype) == 0)) &&
                            (string.IsNullOrEmpty(x.job) || (x.job.CompareTo(job) == 0)) &&
                            (string.IsNullOrEmpty(x.industry) || (x.industry.CompareTo(pay_type) == 0)) &&
                            (string.IsNullOrEmpty(x.pay_area) || (x.pay_area.CompareTo(pay_area) == 0)) &&
                            (string.IsNullOrEmpty(x.pay_class) || (x.pay_class.CompareTo(pay_class) == 0)) &&
                            (string.IsNullOrEmpty(x.pay_scale) || (x.pay_scale.CompareTo(pay_grade) == 0))).ToList();

                        foreach (var wageTask in wageListFiltered)
                        {
                            ukey.Clear();
                            udata.Clear();
                            // By default the wage record runs from the 0002 start date to the 0002
                            // end date.
                            pyNewEndDate = edate; //pay end date default

                            // For empmd0005 the end date is cut to the last day of the start
                            // month.
                            if (wageTask.md_type.CompareTo("empmd0005") == 0)
                            {
                                //generate new end date
                                DateTime reschedule_startDate = Converter.DateStrDB8ToDatetime(sdate.Substring(0, 6) + "01");
                                // The start string's first six characters plus 01 give the first
                                // day of that month; one month later minus one day is that month's
                                // last day, so a start in a 30-day month ends on day 30 and in a
                                // leap-year February on day 29.
                                pyNewEndDate = Converter.DatetimeToDateStrDB8(reschedule_startDate.AddMonths(1).AddDays(-1));
                            }

                            ukey["landscape"] = udata["landscape"] = landscape;
                            ukey["emp_id"] = udata["emp_id"] = empid;
                            ukey[startDatePropKey] = udata[startDatePropKey] = sdate;
                            ukey[endDatePropKey] = udata[endDatePropKey] = pyNewEndDate;

                            // wt_generated is the wage type written into the new record; number,
                            // amount, flag and currency are copied from the rule unchanged.
                            udata["wage_type"] = wageTask.wt_generated;
                            udata["number"] = wageTask.number;
                            udata["amount"] = wageTask.amount;
                            udata["flag"] = wageTask.flag;
                            udata["currency"] = wageTask.currency;
                            udata["user_change"] = userChange;
                            udata["last_change"] = Converter.DatetimeToDateStrDB14(DateTime.Now);

                            // Only rules whose md_type belongs to the PY category are written; any
                            // other matched rule is skipped without a log entry.
                            if (SystUtility.IsMDTypeInMDCat(landscape, wageTask.md_type, "PY"))
                            {
                                try
                                {
                                    // The record is inserted as the rule's own md_type, with the
                                    // same logging and continue-on-failure handling as the
                                    // reminders.
                                    SetDataEntityTimeConstraint(entities, landscape, userChange, SystUtility.InfotypeMode.Insert, wageTask.md_type, startDatePropKey, endDatePropKey, ukey, udata, forceAction, simulate, ref result);
                                    if (!result.success && result.message.type == "E")
                                    {
                                        Log.Error(result.message.text, new Exception(result.message.text));
                                    }
                                }
                                catch (Exception e)
                                {
                                    Log.Error(e.Message, e);
                                }
                            }
                        }
                    }
                    // The entries are cleared after each 0003 insert, whether or not anything was
                    // generated, so a second 0003 insert without a new 0002 save creates nothing.
                    SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars.Remove("md0002_key");
                    SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars.Remove("md0002_data");
                    SoldeVex.ZentaRa.Product.HR.WebComponent.WebState.WebState.SessionVars.Remove("md0002_newtask");
                }

                //Loans Repayment Handling in Employee Administration (Action when delete Infotype 0032)
                if ((mdType.CompareTo("empmd0032") == 0) && (itypeMode == SystUtility.InfotypeMode.Delete))
                {
                    // The loan is identified by the deleted record's own key fields; these lookups
                    // are outside any try block, so a missing key field ends the method before any
                    // delete.
                    string empid2 = keyEntity["emp_id"].ToString();
                    // sdate and edate are read but not used in the matching below.
                    string sdate = keyEntity["start_date"].ToString();
                    string edate = keyEntity["end_date"].ToString();
                    string ltype = keyEntity["loan_type"].ToString();
                    string lseq = keyEntity["seq"].ToString();
                    try
                    {
                        // Child rows are matched on landscape, employee, loan type and loan
                        // sequence; the 0033 and 0034 tables keep the sequence in loan_seq.
                        IQueryable<hr_md_emp_md0033> delEmpMD0033 = entities.hr_md_emp_md0033.Where(x => (x.landscape == landscape) && (x.emp_id == empid2)
                            && (x.loan_type == ltype) && (x.loan_seq == lseq));
                        // SaveChanges runs after each single delete, so a failure partway through
                        // leaves the earlier deletes committed. Each table has its own try block,
                        // so a failure in one does not stop cleanup of the others. The records are
                        // read in full first, since SaveChanges cannot run while the query is open.
                        foreach (hr_md_emp_md0033 delData in delEmpMD0033.ToList())
                        {
                            entities.DeleteObject(delData);
                            entities.SaveChanges();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e.Message, e);
                    }
                    try
                    {
                        // Same matching and per-row commit as for 0033.
                        IQueryable<hr_md_emp_md0034> delEmpMD0034 = entities.hr_md_emp_md0034.Where(x => (x.landscape == landscape) && (x.emp_id == empid2)
                            && (x.loan_type == ltype) && (x.loan_seq == lseq));
                        foreach (hr_md_emp_md0034 delData in delEmpMD0034.ToList())
                        {
                            entities.DeleteObject(delData);
                            entities.SaveChanges();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e.Message, e);
                    }
                    try
                    {
                        // The 0035 table keeps the sequence in a column named seq rather than
                        // loan_seq.
                        IQueryable<hr_md_emp_md0035> delEmpMD0035 = entities.hr_md_emp_md0035.Where(x => (x.landscape == landscape) && (x.emp_id == empid2)
                            && (x.loan_type == ltype) && (x.seq == lseq));
                        foreach (hr_md_emp_md0035 delData in delEmpMD0035.ToList())
                        {
                            entities.DeleteObject(delData);
                            entities.SaveChanges();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e.Message, e);
                    }
                }
            }




        }
    }
}
