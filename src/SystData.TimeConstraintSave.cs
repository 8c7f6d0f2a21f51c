/*
 * Saves one master-data record for an employee by choosing its configured time constraint and
 * passing it to UpdateUsingTimeconstraint, with configurable plugins run before and after. It
 * first works out the record's key, employee and date range. It then finds the employee's pay
 * group over that range and related payroll rows, and packs all of it into one parameter
 * dictionary. Pre-validation plugins get that dictionary in turn and can stop the save through its
 * "response" entry; only after that is the configuration checked and the constraint chosen.
 * Post-action plugins get the same dictionary after the update, and their errors are only logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using log4net;
using SoldeVex.Core.Utility;
using System.Data.Entity.Core.Objects;
using System.Configuration;
using System.Data.Common;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using System.Threading;
using System.Data.OleDb;
using System.Globalization;
using System.Net.Mail;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        /// <summary>
        /// Reports its outcome through response, which starts as success with type "S" and may be
        /// replaced by a plugin or by the update. For Insert and Delete the keyEntity argument is
        /// ignored and rebuilt from dataEntity. In other modes the caller's keyEntity supplies the
        /// employee, the dates and, for "ST", the MD sub value.
        /// </summary>
        public static void SetDataEntityTimeConstraint(ZentaRaEntities ent, string landscape, string userchange, SystUtility.InfotypeMode itypeMode, string mdType, string startDatePropKey, string endDatePropKey, Dictionary<string, object> keyEntity, Dictionary<string, object> dataEntity, bool forceAction, bool simulate, ref SolreraResult response)
        {
            MessageResult message = new MessageResult();
            message.code = "";
            message.text = "";
            message.type = "S";
            response.message = message;
            response.success = true;
            string entityName = "";
            string timeconstraint = "";
            string[] validTimeConstraints = new string[] { "N1", "N2", "N3", "ST", "TM", "A0", "A1" };
            bool obj_indentity_permit = false;
            hr_cust_md_conf mdConf = null;
            hr_cust_md_conf_sub md_sub = null;

            // The culture change applies to the whole current thread and stays after this method
            // returns, so later formatting and parsing on the thread use it too.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

            // A missing configuration leaves entityName null here; the error for it is raised only
            // after the pre-validation plugins have run.
            mdConf = ent.hr_cust_md_conf.Where(x => x.landscape == landscape && x.md_type == mdType).FirstOrDefault();
            entityName = mdConf?.table_name;

            if (itypeMode == SystUtility.InfotypeMode.Insert)
            {
                keyEntity = SystUtility.ExtractKeyFromData(entityName, dataEntity);
            }
            if (itypeMode == SystUtility.InfotypeMode.Delete)
            {
                keyEntity = SystUtility.ExtractKeyFromData(entityName, dataEntity);
            }

            // Insert reads the employee and dates from the new data, and every other mode reads
            // them from the key. The key must therefore hold emp_id and both date properties, or
            // the indexer throws.
            string emp_id = itypeMode == SystUtility.InfotypeMode.Insert ? dataEntity["emp_id"].ToString() : keyEntity["emp_id"].ToString();
            string s_date = itypeMode == SystUtility.InfotypeMode.Insert ? dataEntity[startDatePropKey].ToString() : keyEntity[startDatePropKey].ToString();
            string e_date = itypeMode == SystUtility.InfotypeMode.Insert ? dataEntity[endDatePropKey].ToString() : keyEntity[endDatePropKey].ToString();

            emp_id = string.IsNullOrEmpty(emp_id) ? "" : emp_id;
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            e_date = string.IsNullOrEmpty(e_date) ? "" : e_date;

            //we will determine the prev pay-group in all cases
            //to know if the data delimitation is on the same pay-group, or on a different pay-group
            string payGroupEmp = ent.hr_md_emp_md0002.Where(x => x.landscape == landscape && x.emp_id == emp_id && (
                ((x.start_date.CompareTo(s_date) <= 0 && x.end_date.CompareTo(s_date) >= 0) ||
                (x.start_date.CompareTo(e_date) <= 0 && x.end_date.CompareTo(e_date) >= 0))
                ||
                (x.start_date.CompareTo(s_date) >= 0 && x.end_date.CompareTo(e_date) <= 0)
            )).OrderByDescending(x => x.start_date).Select(x => x.payroll_group).FirstOrDefault();

            // The pay-group query above compares dates as strings, so stored dates must sort
            // lexically in date order. It takes rows that cover s_date or e_date or lie wholly
            // inside the range, newest start first. For example, with group A from "2020-01-01" to
            // "2021-12-31", group B from "2022-01-01" onward, and a range from "2021-12-01" to
            // "2022-01-31", both rows match and B is used. The employee payroll row below is not
            // filtered by date.
            var payControll = ent.hr_tr_payroll_group_maintenance.Where(x => x.landscape == landscape && x.payroll_group == payGroupEmp).FirstOrDefault();
            var empPayrollControl = ent.hr_md_emp_md0015.Where(x => x.landscape == landscape && x.emp_id == emp_id).FirstOrDefault();

            // integrate is always true here and reaches only the plugins, through the dictionary;
            // simulate likewise goes only to the plugins and not to the update.
            bool integrate = true;

            Dictionary<string, object> dicParamPre = new Dictionary<string, object>();
            dicParamPre.Add("ent", ent);
            dicParamPre.Add("landscape", landscape);
            dicParamPre.Add("userchange", userchange);
            dicParamPre.Add("startDatePropKey", startDatePropKey);
            dicParamPre.Add("endDatePropKey", endDatePropKey);
            dicParamPre.Add("itypeMode", itypeMode);
            dicParamPre.Add("mdType", mdType);
            dicParamPre.Add("keyEntity", keyEntity);
            dicParamPre.Add("dataEntity", dataEntity);
            dicParamPre.Add("forceAction", forceAction);
            dicParamPre.Add("integrate", integrate);
            dicParamPre.Add("simulate", simulate);
            dicParamPre.Add("mdConf", mdConf);
            dicParamPre.Add("entityName", entityName);
            dicParamPre.Add("payGroupEmp", payGroupEmp);
            dicParamPre.Add("payControll", payControll);
            dicParamPre.Add("empPayrollControl", empPayrollControl);
            dicParamPre.Add("emp_id", emp_id);
            dicParamPre.Add("s_date", s_date);
            dicParamPre.Add("e_date", e_date);

            // Validation plugins run in configured order before any configuration checks or
            // updates. Each one may replace the parameter dictionary, and the next plugin and the
            // post actions get that replacement. A plugin that throws stops the update, as a veto
            // does.
            DataTable dtSPControllerPre = SystUtility.GetDataActionMethod(landscape, "PRE_MD_VALIDATION");
            // An empty controller table goes straight to the configuration checks.
            foreach (DataRow ctlRow in dtSPControllerPre.Rows)
            {
                string dll_name = ctlRow["dll_name"].ToString();
                string namespace_data = ctlRow["namespace"].ToString();
                string class_name = ctlRow["class_name"].ToString();
                string method_name = ctlRow["method_name"].ToString();
                string method_desc = ctlRow["method_desc"].ToString();

                try
                {
                    ReflectionUtil refUtil = new ReflectionUtil();
                    object[] param = { dicParamPre };

                    refUtil.InvokeMethod(dll_name, $"{namespace_data}.{class_name}", method_name, 1, ref param);
                    // The update below uses the local keyEntity and dataEntity, so a plugin that
                    // swaps those dictionary entries does not change what is saved. Only in-place
                    // edits to the same dictionaries reach it.
                    dicParamPre = (Dictionary<string, object>)param[0];
                    // Any response a plugin leaves replaces the caller's response, even a
                    // successful one. A failed one returns at once, skipping later plugins, the
                    // update and the post actions.
                    if (dicParamPre.ContainsKey("response"))
                    {
                        response = (SolreraResult)dicParamPre["response"];
                        if (!response.success) return;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message, ex);
                    throw;
                }
            }

            // These checks run in this order, each throwing a plain Exception, so a missing
            // configuration is reported before a bad table name or time constraint.
            if (mdConf == null)
            {
                throw new Exception("MD Configuration for MD Type : " + mdType + " does not exist.");
            }

            if (string.IsNullOrEmpty(mdConf.table_name))
            {
                throw new Exception("Table MD Name is not configured well in MD Configuration for Master Data Type : " + mdType);
            }

            if (!SystUtility.IsThereTableNameInDB(mdConf.table_name))
            {
                throw new Exception("Database Table MD specified in MD Configuration for Master Data Type : " + mdType + ", does not exist");
            }
            
            // "TM" passes this check but leaves timeconstraint empty for the update, while "ST"
            // takes its constraint from the MD sub configuration.
            if (!validTimeConstraints.Contains(mdConf.timeconstraint))
            {
                throw new Exception("Time Constraint is not configured well in MD Configuration for Master Data Type : " + mdType);
            }

            var md_sub_list = new List<hr_cust_md_conf_sub>();
            if (mdConf.timeconstraint == "ST")
            {
                if (string.IsNullOrEmpty(mdConf.md_sub_fieldname))
                {
                    throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Fieldname is empty or null value.");
                }

                md_sub_list = ent.hr_cust_md_conf_sub.Where(x => x.landscape == landscape && x.md_type == mdType).ToList();

                if (md_sub_list.Count == 0)
                {
                    throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Configuration does not exist.");
                }

                // The sub configuration is matched on the key's value of the field named by
                // md_sub_fieldname, read as a string. Outside Insert and Delete, that value comes
                // from the caller's key, and a key without the field throws from the indexer.
                md_sub = md_sub_list.Where(x => x.mdsub_fieldvalue == keyEntity[mdConf.md_sub_fieldname].ToString()).FirstOrDefault();

                if (md_sub == null)
                {
                    throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Configuration for MD Sub : " + keyEntity[mdConf.md_sub_fieldname] + ",\ndoes not exist.");
                }
                
                // Only N1, N2 or N3 are accepted at sub level, so an ST configuration cannot point
                // to another ST or TM.
                if (md_sub.timeconstraint != "N1" && md_sub.timeconstraint != "N2" && md_sub.timeconstraint != "N3")
                {
                    throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Configuration for MD Sub : " + keyEntity[mdConf.md_sub_fieldname] + ",\nis not configured well.");
                }

                timeconstraint = md_sub.timeconstraint;
                obj_indentity_permit = md_sub.obj_indentity_permit == "1" ? true : false;
            }
            else if (mdConf.timeconstraint == "TM")
            {
                //do nothing
            }
            else
            {
                // N1, N2, N3, A0 and A1 are passed through unchanged.
                timeconstraint = mdConf.timeconstraint;
            }

            // The update writes its outcome into response. If it reports failure there rather than
            // throwing, the post actions below still run.
            UpdateUsingTimeconstraint(ent, landscape, userchange, itypeMode, mdType, entityName, timeconstraint, startDatePropKey, endDatePropKey, keyEntity, dataEntity, forceAction, ref response);

            // Post actions get the dictionary as the pre-validation plugins left it; the update's
            // result is not added to it.
            DataTable dtSPControllerPost = SystUtility.GetDataActionMethod(landscape, "POST_MD_ACTION");
            foreach (DataRow ctlRow in dtSPControllerPost.Rows)
            {
                string dll_name = ctlRow["dll_name"].ToString();
                string namespace_data = ctlRow["namespace"].ToString();
                string class_name = ctlRow["class_name"].ToString();
                string method_name = ctlRow["method_name"].ToString();
                string method_desc = ctlRow["method_desc"].ToString();

                try
                {
                    ReflectionUtil refUtil = new ReflectionUtil();
                    object[] param = { dicParamPre };

                    refUtil.InvokeMethod(dll_name, $"{namespace_data}.{class_name}", method_name, 1, ref param);
                }
                catch (Exception ex)
                {
                    // A failing post action is logged and the loop moves on to the next one; its
                    // error does not reach the caller.
                    Log.Error(ex.Message, ex);
                }
            }
        }
    }
}
