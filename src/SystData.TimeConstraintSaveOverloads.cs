/*
 * Applies a create, update or delete of time-constrained master data in one database transaction,
 * or simulates it by rolling the transaction back. The overloads that take no context open their
 * own connection, start a ReadCommitted transaction and call the overload that takes a context.
 * They then commit, or roll back when simulate is set. On an exception they roll back, write an
 * error message into response and log it. The context-taking SetDataEntityTC uses
 * SetDataEntityTimeConstraint when the key holds emp_id, start_date and end_date. Otherwise it
 * reads the md type's configuration and calls UpdateUsingTimeconstraint.
 */
using log4net;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        /// <summary>
        /// Wraps the context-taking SetDataEntityTimeConstraint in its own context and transaction,
        /// passing the caller's start and end date property names through unchanged.
        /// </summary>
        public static void SetDataEntityTimeConstraint(string landscape, string userchange, SystUtility.InfotypeMode itypeMode, string mdType
                                                        , string startDatePropKey, string endDatePropKey, Dictionary<string, object> keyEntity
                                                        , Dictionary<string, object> dataEntity, bool forceAction, bool simulate, ref SolreraResult response)
        {
            using ZentaRaEntities db = new ZentaRaEntities();
            // The connection is opened here so the transaction begins on the same connection that
            // every query made through db inside the try uses.
            db.Connection.Open();
            using (var transaction = db.Connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                try
                {
                    SetDataEntityTimeConstraint(db, landscape, userchange, itypeMode, mdType, startDatePropKey, endDatePropKey
                                                , keyEntity, dataEntity, forceAction, simulate, ref response);

                    // With simulate set, all validations and writes run and are then discarded,
                    // while response keeps what the inner call reported.
                    if (simulate)
                        transaction.Rollback();
                    else
                        transaction.Commit();
                }
                catch(Exception ex)
                {
                    transaction.Rollback();

                    response.message.type = "E";
                    // Reports the innermost message up to two levels deep: for ex with an inner
                    // exception that has its own inner exception, the text of that second inner
                    // exception is shown; with one level, the inner text is shown.
                    response.message.text = ex.InnerException == null ? ex.Message : (ex.InnerException.InnerException == null ? ex.InnerException.Message : ex.InnerException.InnerException.Message);
                    response.success = false;
                    Log.Error(ex.Message, ex);
                }
                finally
                {
                    // The connection may already have been closed, so it is closed only while
                    // still open.
                    if (db.Connection.State == System.Data.ConnectionState.Open)
                        db.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Takes the caller's context and opens, commits or rolls back nothing itself, so the
        /// caller owns the transaction and decides whether changes persist.
        /// </summary>
        public static void SetDataEntityTC(ZentaRaEntities ent, string landscape, string userchange, SystUtility.InfotypeMode itypeMode, string mdType
                                            , Dictionary<string, object> keyEntity, Dictionary<string, object> dataEntity, bool forceAction
                                            , bool simulate, ref SolreraResult response)
        {
            #region Parameter Preparations
            string mdTable = "";
            string timeConstraint = "";

            // These are the only codes accepted as a configured time constraint; any other value
            // in the configuration is rejected below.
            List<string> validTimeConstraints = new List<string>() { "N1", "N2", "N3", "ST", "TM", "A0", "A1" };

            bool obj_indentity_permit = false;

            // For Insert and Delete, any caller-supplied key is discarded and rebuilt from the data
            // record, so the key always matches the data being written.
            if (itypeMode == SystUtility.InfotypeMode.Insert || itypeMode == SystUtility.InfotypeMode.Delete)
                keyEntity = SystUtility.ExtractKeyFromDataMType(mdType, dataEntity);

            // An absent key becomes an empty string, and any empty value sends the call to the
            // configuration-driven branch below.
            string emp_id = !keyEntity.Keys.Contains("emp_id") ? "" : keyEntity["emp_id"].ToString();
            string startDate = !keyEntity.Keys.Contains("start_date") ? "" : keyEntity["start_date"].ToString();
            string endDate = !keyEntity.Keys.Contains("end_date") ? "" : keyEntity["end_date"].ToString();

            // For D100, version and status are removed from the key before it is passed on, so
            // they never reach the update calls.
            if (mdType == "D100")
            {
                keyEntity.Remove("version");
                keyEntity.Remove("status");
            }
            #endregion

            // The keyed path always uses the fixed names start_date and end_date. For example, a
            // key with emp_id and start_date but no end_date takes the else branch.
            if (emp_id != "" && startDate != "" && endDate != "")
            {
                SetDataEntityTimeConstraint(ent, landscape, userchange, itypeMode, mdType, "start_date", "end_date"
                                            , keyEntity, dataEntity, forceAction, simulate, ref response);
            }
            else {
                // The configuration is matched on both landscape and md type, and the first match
                // is used.
                var mdConf = ent.hr_cust_md_conf.Where(x => x.landscape == landscape && x.md_type == mdType).FirstOrDefault();

                if (mdConf == null)
                {
                    throw new Exception("MD Configuration for MD Type : " + mdType + " does not exist.");
                }
                mdTable = mdConf.table_name;
                if (string.IsNullOrEmpty(mdConf.table_name))
                {
                    throw new Exception("Table MD Name is not configured well in MD Configuration for Master Data Type : " + mdType);
                }
                // Each check below throws, so the wrapper rolls back and the message reaches
                // response.
                if (!SystUtility.IsThereTableNameInDB(mdConf.table_name))
                {
                    throw new Exception("Database Table MD specified in MD Configuration for Master Data Type : " + mdType + ", does not exist");
                }
                if (!validTimeConstraints.Contains(mdConf.timeconstraint))
                {
                    throw new Exception("Time Constraint is not configured well in MD Configuration for Master Data Type : " + mdType);
                }
                List<hr_cust_md_conf_sub> mdConfSub = new List<hr_cust_md_conf_sub>();

                // With ST, the constraint is set per sub-type and chosen by the key value in the
                // field named by md_sub_fieldname. At that level only N1, N2 or N3 is allowed. If
                // the key lacks that field, the indexer throws and the wrapper reports it.
                if (mdConf.timeconstraint == "ST")
                {
                    if (string.IsNullOrEmpty(mdConf.md_sub_fieldname))
                    {
                        throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Fieldname is empty or null value.");
                    }
                    mdConfSub = ent.hr_cust_md_conf_sub.Where(x => x.landscape == landscape && x.md_type == mdType).ToList();
                    if (mdConfSub.Count == 0)
                    {
                        throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Configuration does not exist.");
                    }

                    // For example, with md_sub_fieldname "subtype" and key subtype 2, ToString
                    // gives "2" and selects the sub row whose mdsub_fieldvalue is "2".
                    var mdSub = mdConfSub.Where(x => x.mdsub_fieldvalue == keyEntity[mdConf.md_sub_fieldname].ToString()).FirstOrDefault();

                    if (mdSub == null)
                    {
                        throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Configuration for MD Sub : " + keyEntity[mdConf.md_sub_fieldname] + ",\ndoes not exist.");
                    }
                    if (mdSub.timeconstraint != "N1" && mdSub.timeconstraint != "N2" && mdSub.timeconstraint != "N3")
                    {
                        throw new Exception("Time Constraint is configured for each MD Sub in MD Type : " + mdType + ",\nHowever, the MD Sub Configuration for MD Sub : " + keyEntity[mdConf.md_sub_fieldname] + ",\nis not configured well.");
                    }
                    timeConstraint = mdSub.timeconstraint;
                    // Only the value "1" counts as permitted; any other value or null leaves it
                    // false.
                    obj_indentity_permit = mdSub.obj_indentity_permit == "1";
                }
                else if (mdConf.timeconstraint == "TM")
                {
                }
                else
                {
                    // N1, N2, N3, A0 and A1 are used as configured. TM takes the empty branch
                    // above and leaves timeConstraint as an empty string.
                    timeConstraint = mdConf.timeconstraint;
                }

                // UpdateUsingTimeconstraint only reports errors, so the response starts as a success.
                response.message = new MessageResult { code = "", text = "", type = "S" };
                response.success = true;
                // The table name from the configuration and the fixed start_date and end_date
                // names go to UpdateUsingTimeconstraint, which may overwrite the success state set
                // just above.
                UpdateUsingTimeconstraint(ent, landscape, userchange, itypeMode, mdType, mdTable, timeConstraint,
                                          "start_date", "end_date", keyEntity, dataEntity, forceAction, ref response);
            }
        }

        /// <summary>
        /// Same transaction wrapper as the first overload, but it delegates to the context-taking
        /// SetDataEntityTC, which picks between the keyed path and the configuration-driven path.
        /// </summary>
        public static void SetDataEntityTC(string landscape, string userchange, SystUtility.InfotypeMode itypeMode, string mdType
                                        , Dictionary<string, object> keyEntity, Dictionary<string, object> dataEntity, bool forceAction
                                        , bool simulate, ref SolreraResult response)
        {
            using ZentaRaEntities db = new ZentaRaEntities();
            db.Connection.Open();
            using (var transaction = db.Connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                try
                {
                    SetDataEntityTC(db, landscape, userchange, itypeMode, mdType, keyEntity, dataEntity, forceAction, simulate, ref response);

                    // Rolling back under simulate keeps a dry run from persisting anything while
                    // still returning its outcome.
                    if (simulate)
                        transaction.Rollback();
                    else
                        transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();

                    response.message.type = "E";
                    // Uses the same innermost-message rule as the first overload, so both entry
                    // points report errors the same way.
                    response.message.text = ex.InnerException == null ? ex.Message : (ex.InnerException.InnerException == null ? ex.InnerException.Message : ex.InnerException.InnerException.Message);
                    response.success = false;
                    Log.Error(ex.Message, ex);
                }
                finally
                {
                    if (db.Connection.State == System.Data.ConnectionState.Open)
                        db.Connection.Close();
                }
            }
        }
    }
}
