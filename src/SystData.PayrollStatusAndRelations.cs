/*
 * Keeps an employee's payroll control flags and object relationships in step with master data
 * changes. The two entry points that take a parameter dictionary unpack it with defaults and act
 * only when an entity context is present and the call is not a simulation. The payroll routine may
 * move the control record's retro date earlier, then marks the record for correction, saving after
 * each change. The relationship routine uses the master data type to choose a relation type and
 * the position to relate. It then hands off to UpdateRelationEmpToObject, which makes the insert
 * and delete calls to SystUtility.SaveRelationORM in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using System.Data;
using System.Data.SqlClient;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.Core.Utility;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using Microsoft.SqlServer.Server;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        /// <summary>
        /// Reads s_date, ent, simulate, mdConf and empPayrollControl from the dictionary. Missing
        /// keys fall back to an empty string, null or false, so a call without ent, without
        /// empPayrollControl, or with simulate set to true changes nothing.
        /// </summary>
        public static void UpdateRetroAndCorrectionStatInEmpStat(ref Dictionary<string, object> parameters)
        {
            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = String.IsNullOrEmpty(s_date) ? "" : s_date;

            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            hr_cust_md_conf mdConf = parameters.ContainsKey("mdConf") ? (hr_cust_md_conf)parameters["mdConf"] : null;
            hr_md_emp_md0015 empPayrollControl = parameters.ContainsKey("empPayrollControl") ? (hr_md_emp_md0015)parameters["empPayrollControl"] : null;

            if (!simulate && ent != null)
            {
                if (empPayrollControl != null)
                {
                        // mdConf must be supplied whenever empPayrollControl is. The retro date is
                        // only considered when mdConf's payroll flag is exactly "1".
                        if (mdConf.payroll == "1")
                        {
                            // Compares the first six characters of s_date with payment_up_to as
                            // strings, so s_date needs at least six characters. For example, a
                            // prefix of "123456" against "123457" gives a negative result and the
                            // retro check runs; against "123455" it is skipped.
                            if (s_date.Substring(0, 6).CompareTo(empPayrollControl.payment_up_to) <= 0)
                            {
                                // The retro date only ever moves earlier. An empty value is filled
                                // in, and a stored "150" is replaced by an s_date of "120" but
                                // kept against an s_date of "180".
                                if (empPayrollControl.retro_date == "" || empPayrollControl.retro_date.CompareTo(s_date) > 0)
                                {
                                    empPayrollControl.retro_date = s_date;
                                    ent.SaveChanges();
                                }
                            }
                        }
                    // Runs whether or not the retro date changed, so every non-simulated call with
                    // a control record marks it. This second SaveChanges persists the mark even
                    // when the first one did not run.
                    empPayrollControl.correction_status = "1";
                    ent.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Update relation to Object when change in MD, parameters include:
        /// ent: SoldeVex.ZentaRa.Product.Core.DataComponent.ZentaRaEntities
        /// landscape: Landscape
        /// userchange: ID of user who saves data
        /// emp_id: Employee number
        /// s_date: Valid from
        /// e_date: Valid to
        /// itypeMode: Modify mode
        /// mdType: Type of MD, such as: "empmd0002", "appmd0002" ...
        /// keyEntity: Dictionary object, which are primary key fields in master data table
        /// dataEntity: Dictionary object, which are data fields in master data table
        /// forceAction: true. Save relation to Object, false. Not save relation to Object
        /// simulate: true. Simulation is to test, otherwise false
        /// </summary>
        /// <param name="parameters"></param>
        public static void UpdateRelationORMRelateToMD(ref Dictionary<string, object> parameters)
        {
            // These strings are read with a direct cast, so a value of another type under mdType,
            // landscape or userchange throws instead of being converted. emp_id and the dates go
            // through ToString instead.
            string mdType = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            string landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            string userchange = parameters.ContainsKey("userchange") ? (string)parameters["userchange"] : "";
            
            string emp_id = parameters.ContainsKey("emp_id") ? parameters["emp_id"].ToString() : "";
            emp_id = String.IsNullOrEmpty(emp_id) ? "" : emp_id;

            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = String.IsNullOrEmpty(s_date) ? "" : s_date;
            
            string e_date = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";
            e_date = String.IsNullOrEmpty(e_date) ? "" : e_date;

            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            // Defaults to Insert when "itypeMode" is missing.
            SystUtility.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.Insert;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            // Missing key or data dictionaries default to empty ones. For the two master data
            // types it handles, the typed overload still reads "position" from dataEntity, so an
            // empty default throws there.
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? (Dictionary<string, object>)parameters["keyEntity"] : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();

            // Without an entity context nothing is done and no error is raised.
            if (ent != null)
                UpdateRelationORMRelateToMD(ent, landscape, userchange, emp_id, s_date, e_date, itypeMode, mdType, keyEntity, dataEntity, forceAction, simulate);
        }

        /// <summary>
        /// Update relation to Object when change in MD.
        /// </summary>
        public static void UpdateRelationEmpToObject(ZentaRaEntities ent, string landscape, string userchange, string emp_id, string s_date, string e_date, SystUtility.InfotypeMode itypeMode, string rel_type, string object_type, string object_id, string object_id_after, string rel_object_type, bool isMDImpactDeleteORM, SolreraResult response, bool forceAction)
        {
            // Loads every relationship row into memory before filtering, because AsEnumerable
            // moves the Where to the client. Only rows of this relation type from an object of
            // this type to the employee (as SaveRelationORM writes them: class, rel_object) are kept.
            var listRelation = ent.hr_md_orm_relationship.AsEnumerable().Where(x => x.rel_type == rel_type && x.@class == object_type && x.rel_object == emp_id
            ).Select(x => x.@object).ToList();

            // When the new object is non-empty, each object currently related to the employee gets
            // an Insert call followed by a Delete call with the new validity dates. The test is
            // IsNullOrEmpty, so a whitespace-only object_id still runs this loop, although the
            // Delete branch below treats it as absent.
            if (!String.IsNullOrEmpty(object_id))
            {
                foreach (var relation in listRelation)
                {
                    SystUtility.SaveRelationORM(ent, userchange, "hr_md_orm_relationship",
                                    SystUtility.InfotypeMode.Insert, rel_type, relation, object_type, emp_id, rel_object_type, landscape, "1", "1", s_date, e_date, ref response, forceAction);

                    SystUtility.SaveRelationORM(ent, userchange, "hr_md_orm_relationship",
                                   SystUtility.InfotypeMode.Delete, rel_type, relation, object_type, emp_id, rel_object_type, landscape, "1", "1", s_date, e_date, ref response, forceAction);
                }
            }
            
            // Insert and Update are handled alike. The new object is passed to Insert, and when
            // the caller flagged the employee status as a termination, the same object is then
            // passed to Delete with the same dates.
            if ((SystUtility.InfotypeMode.Insert == itypeMode || itypeMode == SystUtility.InfotypeMode.Update))
            {
                if (!String.IsNullOrEmpty(object_id))
                {
                    SystUtility.SaveRelationORM(ent, userchange, "hr_md_orm_relationship",
                                     SystUtility.InfotypeMode.Insert, rel_type, object_id, object_type, emp_id, rel_object_type, landscape, "1", "1", s_date, e_date, ref response, forceAction);

                    if (isMDImpactDeleteORM)
                    {
                        SystUtility.SaveRelationORM(ent, userchange, "hr_md_orm_relationship",
                                 SystUtility.InfotypeMode.Delete, rel_type, object_id, object_type, emp_id, rel_object_type, landscape, "1", "1", s_date, e_date, ref response, forceAction);
                    }
                }
            }
            else if (itypeMode == SystUtility.InfotypeMode.Delete)
            {
                // For a deletion, the removed object gets the same Insert-then-Delete pair used
                // for existing relations above.
                if (!String.IsNullOrWhiteSpace(object_id))
                {
                    SystUtility.SaveRelationORM(ent, userchange, "hr_md_orm_relationship",
                                    SystUtility.InfotypeMode.Insert, rel_type, object_id, object_type, emp_id, rel_object_type, landscape, "1", "1", s_date, e_date, ref response, forceAction);
                    SystUtility.SaveRelationORM(ent, userchange, "hr_md_orm_relationship",
                                   SystUtility.InfotypeMode.Delete, rel_type, object_id, object_type, emp_id, rel_object_type, landscape, "1", "1", s_date, e_date, ref response, forceAction);
                }

                // The neighbouring record's position, chosen by the caller, is then inserted
                // again. When the caller found no neighbour, this value is empty and the step is
                // skipped.
                if (!String.IsNullOrWhiteSpace(object_id_after))
                {
                    SystUtility.SaveRelationORM(ent, userchange, "hr_md_orm_relationship",
                                    SystUtility.InfotypeMode.Insert, rel_type, object_id_after, object_type, emp_id, rel_object_type, landscape, "1", "1", s_date, e_date, ref response, forceAction);
                }
            }
        }

        /// <summary>
        /// Update relation to Object when change in MD
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="landscape"></param>
        /// <param name="userchange"></param>
        /// <param name="emp_id"></param>
        /// <param name="s_date"></param>
        /// <param name="e_date"></param>
        /// <param name="itypeMode"></param>
        /// <param name="mdType"></param>
        /// <param name="keyEntity"></param>
        /// <param name="dataEntity"></param>
        /// <param name="forceAction"></param>
        /// <param name="simulate"></param>
        public static void UpdateRelationORMRelateToMD(ZentaRaEntities ent, string landscape, string userchange, string emp_id, string s_date, string e_date, 
                SystUtility.InfotypeMode itypeMode, string mdType, Dictionary<string, object> keyEntity, 
                Dictionary<string, object> dataEntity, bool forceAction, bool simulate)
        {
            // A success response is built locally and threaded through each SaveRelationORM call
            // by reference. It is not returned to the caller.
            SolreraResult response = new SolreraResult();
            MessageResult messageResult = new MessageResult();

            messageResult.code = "";
            messageResult.text = "";
            messageResult.type = "S";

            response.message = messageResult;
            response.success = true;

            // In simulation no relationship call is made at all.
            if (!simulate)
            {
                #region "empmd0002"

                if (mdType == "empmd0002")
                {
                    // dataEntity must contain "position" with a non-null value here. An empty
                    // position skips the termination lookup and, later, every relation call that
                    // needs an object.
                    string object_id = dataEntity["position"].ToString();
                    string object_id_after = "";
                    bool isMDImpactDeleteORM = false;
                    if (itypeMode == SystUtility.InfotypeMode.Insert || itypeMode == SystUtility.InfotypeMode.Update)
                    {
                        if (!string.IsNullOrEmpty(object_id))
                        {
                            // Collects every val1 of the EMPSTATTERMINATECODE parameter rows. A
                            // match with the record's employee_status, which dataEntity must then
                            // contain, sets the flag that makes UpdateRelationEmpToObject delete
                            // the just-inserted relation. Several matching rows just set the flag
                            // again.
                            var param_emp_status = ent.base_cust_parameter.Where(x => x.param == "EMPSTATTERMINATECODE").Select(x => x.val1).ToList();
                            var employee_status = dataEntity["employee_status"];
                            if (employee_status != null)
                            {
                                if (param_emp_status.Count > 0)
                                {
                                    foreach (var itemp in param_emp_status)
                                    {
                                        // Compares against the whole code in each val1.
                                        if (employee_status.ToString() == itemp)
                                            isMDImpactDeleteORM = true;
                                    }
                                }
                            }
                        }
                    }
                    else if (itypeMode == SystUtility.InfotypeMode.Delete)
                    {
                        // Picks the position the employee falls back to: the record with the
                        // latest start strictly before s_date, otherwise the one with the earliest
                        // start after it. Records starting exactly on s_date are skipped on both
                        // sides. For starts "100", "200" and "300", an s_date of "200" yields the
                        // "100" record and an s_date of "100" yields the "200" record.
                        var item = ent.hr_md_emp_md0002.Where(x => x.landscape == landscape && x.emp_id == emp_id
                            && x.start_date.CompareTo(s_date) < 0).OrderByDescending(x => x.start_date).FirstOrDefault();
                        if (item != null)
                        {
                            object_id_after = item.position;
                        }
                        else
                        {
                            var item2 = ent.hr_md_emp_md0002.Where(x => x.landscape == landscape && x.emp_id == emp_id
                               && x.start_date.CompareTo(s_date) > 0).OrderBy(x => x.start_date).FirstOrDefault();
                            if (item2 != null)
                            {
                                object_id_after = item2.position;
                            }
                        }
                    }

                    // Employee records use relation type "003" between a "P" object and an "E"
                    // related object.
                    UpdateRelationEmpToObject(ent, landscape, userchange, emp_id, s_date, e_date, itypeMode, "003", "P", 
                            object_id, object_id_after, "E", isMDImpactDeleteORM, response, forceAction);
                }

                #endregion

                #region "appmd0002"
                // Applicant records follow the same flow with their own table, relation type "004"
                // and related type "A". There is no termination check here, so the
                // delete-after-insert flag stays false.
                if (mdType == "appmd0002")
                {
                    string object_id = dataEntity["position"].ToString();
                    string object_id_after = "";
                    bool isMDImpactDeleteORM = false;
                    if (itypeMode == SystUtility.InfotypeMode.Delete)
                    { 
                        // Uses the same neighbour search as for employees, run against the
                        // applicant table.
                        var item = ent.hr_md_app_md0002.Where(x => x.landscape == landscape && x.emp_id == emp_id
                            && x.start_date.CompareTo(s_date) < 0).OrderByDescending(x => x.start_date).FirstOrDefault();
                        if (item != null)
                        {
                            object_id_after = item.position;
                        }
                        else
                        {
                            var item2 = ent.hr_md_app_md0002.Where(x => x.landscape == landscape && x.emp_id == emp_id
                               && x.start_date.CompareTo(s_date) > 0).OrderBy(x => x.start_date).FirstOrDefault();
                            if (item2 != null)
                            {
                                object_id_after = item2.position;
                            }
                        }
                    }

                    UpdateRelationEmpToObject(ent, landscape, userchange, emp_id, s_date, e_date, itypeMode, "004", "P",
                            object_id, object_id_after, "A", isMDImpactDeleteORM, response, forceAction);
                }
                #endregion
            }
        }

    }
}
