/*
 * Provides static add, update, delete and select calls over named tables, each on its own
 * ZentaRaEntities connection that is opened at the start and closed in a finally block. The write
 * calls hand the real work to SystUtility inside a ReadCommitted transaction, then commit it or,
 * when simulate is set, roll it back. The select call asks SystUtility.SelectDataEntity for
 * matching rows, then copies each row's properties into a name-to-value dictionary by reflection.
 * Every call reports through the ref response: a success flag, a MessageResult typed "S" or "E",
 * and for selects the rows in data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using System.Data.Entity.Core.Objects;
using System.Data.OleDb;
using System.Reflection;
using System.Data;
using SoldeVex.Core.Utility;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using System.Collections;
using System.Web;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using log4net;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        public static void AddDataEntity(String entityName, Dictionary<String, Object> dataEntity, ref SolreraResult response, bool forceAction, bool simulate)
        {
            MessageResult errorMessage = new MessageResult();
            using ZentaRaEntities db = new ZentaRaEntities();
            db.Connection.Open();

            // The transaction is opened on the same connection the context uses, so everything
            // SystUtility does in the try block falls under this single commit or rollback.
            using (System.Data.Common.DbTransaction transaction = db.Connection.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    SystUtility.AddDataEntity(db, entityName, dataEntity);

                    // A simulated run still executes the insert, so database errors such as
                    // constraint failures still reach the catch, but the rollback keeps none of
                    // the changes.
                    if (simulate)
                    {
                        transaction.Rollback();
                    }
                    else
                    {
                        transaction.Commit();
                    }

                    // A success reply looks the same for simulated and committed runs, and text is
                    // left unset.
                    errorMessage.type = "S";
                    response.success = true;
                    response.message = errorMessage;
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    errorMessage.type = "E";
                    // The message comes from the deepest of at most two wrapped exceptions: if an
                    // error wraps one that wraps a third, the third's message is reported, and an
                    // error with nothing wrapped reports its own.
                    errorMessage.text = ex.InnerException == null ? ex.Message : ex.InnerException.InnerException == null ? ex.InnerException.Message : ex.InnerException.InnerException.Message;
                    response.success = false;
                    response.message = errorMessage;
                }
                finally
                {
                    // The state check turns this into a no-op when the connection is already
                    // closed; the context itself is disposed when the method exits.
                    if (db.Connection.State == ConnectionState.Open)
                        db.Connection.Close();
                }
            }
        }

        public static void UpdateDataEntity(String entityName, Dictionary<String, Object> keyEntity, Dictionary<String, Object> dataEntity, ref SolreraResult response, bool forceAction, bool simulate)
        {
            MessageResult errorMessage = new MessageResult();
            using ZentaRaEntities db = new ZentaRaEntities();
            db.Connection.Open();

            using (System.Data.Common.DbTransaction transaction = db.Connection.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    // keyEntity and dataEntity go to SystUtility unchanged, and it decides how the
                    // keys select what is updated.
                    SystUtility.UpdateDataEntity(db, entityName, keyEntity, dataEntity);

                    if (simulate)
                    {
                        transaction.Rollback();
                    }
                    else
                    {
                        transaction.Commit();
                    }

                    errorMessage.type = "S";
                    response.success = true;
                    response.message = errorMessage;
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    errorMessage.type = "E";
                    errorMessage.text = ex.InnerException == null ? ex.Message : ex.InnerException.InnerException == null ? ex.InnerException.Message : ex.InnerException.InnerException.Message;
                    response.success = false;
                    response.message = errorMessage;
                }
                finally
                {
                    if (db.Connection.State == ConnectionState.Open)
                        db.Connection.Close();
                }
            }
        }

        public static void DeleteDataEntity(String entityName, Dictionary<String, Object> keyEntity, ref SolreraResult response, bool forceAction, bool simulate)
        {
            MessageResult errorMessage = new MessageResult();
            using ZentaRaEntities db = new ZentaRaEntities();
            db.Connection.Open();

            using (System.Data.Common.DbTransaction transaction = db.Connection.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    // As with the other writes, a delete under simulate runs against the database
                    // and is then rolled back.
                    SystUtility.DeleteDataEntity(db, entityName, keyEntity);

                    if (simulate)
                    {
                        transaction.Rollback();
                    }
                    else
                    {
                        transaction.Commit();
                    }

                    errorMessage.type = "S";
                    response.success = true;
                    response.message = errorMessage;
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    errorMessage.type = "E";
                    errorMessage.text = ex.InnerException == null ? ex.Message : ex.InnerException.InnerException == null ? ex.InnerException.Message : ex.InnerException.InnerException.Message;
                    response.success = false;
                    response.message = errorMessage;
                }
                finally
                {
                    if (db.Connection.State == ConnectionState.Open)
                        db.Connection.Close();
                }
            }
        }

        public static void SelectEntity(String entityName, Dictionary<String, Object> keyEntity, String addPredicateWhere, Dictionary<String, Object> addWhereParam, bool isGetAllFields, String[] retrievedFields, String[] orderColumns, SortDirection sortDirection, bool isSingle, out int countSelect, ref SolreraResult response)
        {
            // Forwards with start and limit both 0, so every counted row is returned.
            SelectEntity(entityName, keyEntity, addPredicateWhere, addWhereParam, isGetAllFields, retrievedFields, orderColumns, sortDirection, isSingle, out countSelect, 0, 0, ref response);
        }

        /// <summary>
        /// Filtering, extra where text with its parameters, ordering and paging are all left to
        /// SystUtility.SelectDataEntity; this method only shapes the rows it gets back. countSelect
        /// is the count that call reports, and it also bounds how many rows are read out.
        /// </summary>
        public static void SelectEntity(String entityName, Dictionary<String, Object> keyEntity, String addPredicateWhere, Dictionary<String, Object> addWhereParam, bool isGetAllFields, String[] retrievedFields, String[] orderColumns, SortDirection sortDirection, bool isSingle, out int countSelect, int start, int limit, ref SolreraResult response)
        {
            MessageResult errorMessage = new MessageResult();
            using ZentaRaEntities db = new ZentaRaEntities();
            db.Connection.Open();

            using (System.Data.Common.DbTransaction transaction = db.Connection.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    Assembly asm = Assembly.Load("SoldeVex.ZentaRa.Product.Core.DataComponent");
                    // The entity class is looked up by appending entityName to the DataComponent
                    // namespace. An unknown name gives a null type, which makes the first
                    // MakeGenericMethod call throw, so the failure only appears once at least one
                    // row is to be built.
                    Type entityType = asm.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + entityName);

                    object tabResult = SystUtility.SelectDataEntity(db, entityName, keyEntity, addPredicateWhere, addWhereParam, orderColumns, sortDirection, false, out countSelect, start, limit);

                    // With isSingle and no matching rows the call ends in an "E" reply: without
                    // paging, row 0 is still requested from an empty result, and with paging the
                    // loop builds nothing and reading the first list item throws.
                    int iLimit = isSingle ? 1 : countSelect;

                    ArrayList arDataSelect = new ArrayList();
                    Dictionary<String, Object> keyValues;
                    // The column list is fetched once per call and reused for every row when all
                    // fields are wanted.
                    List<SystUtility.TableColumnDef> tableCols = SystUtility.GetColumnOfTable(entityName);
                    // Start and limit both 0 mean no paging, so every counted row is built.
                    // Otherwise the row count is capped at limit and at the rows left after start.
                    // For example, 57 counted rows with limit 20 give 20 from start 0 and 17 from
                    // start 40, and 5 with limit 20 give 5.
                    int countRet = ((start == 0) && (limit == 0)) ? iLimit : Math.Min(iLimit < limit ? iLimit : limit, countSelect - start);

                    for (int i = 0; i < countRet; i++)
                    {
                        keyValues = new Dictionary<String, Object>();
                        // tabResult is typed only as object, so ElementAt is closed over the
                        // runtime entity type and invoked by reflection with the row index; the
                        // first public Enumerable method with that name is used.
                        MethodInfo method = typeof(Enumerable).GetMethods().Where(x => x.Name == "ElementAt").First().MakeGenericMethod(entityType);
                        // Exceptions raised inside ElementAt arrive wrapped in a
                        // TargetInvocationException, so the catch reports the inner message, for
                        // example an index out of range.
                        object rowResult = method.Invoke(null, new object[] { tabResult , i});

                        if (isGetAllFields)
                        {
                            // Every column listed for the table gets a key, and a column with no
                            // matching property on the entity is stored as null rather than
                            // skipped.
                            foreach (var column in tableCols.ToList())
                            {
                                PropertyInfo property = rowResult.GetType().GetProperty(column.column_name);

                                object value = null;
                                if (property != null)
                                    value = property.GetValue(rowResult, null);

                                keyValues.Add(column.column_name, value);
                            }
                        }
                        else
                        {
                            // Only the requested names are read, in the given order. An unknown
                            // name yields null, a name listed twice makes Add throw, and a null
                            // array also fails, each ending the whole call with an "E" reply.
                            for (int j = 0; j < retrievedFields.Length; j++)
                            {
                                PropertyInfo property = rowResult.GetType().GetProperty(retrievedFields[j]);

                                object value = null;
                                if (property != null)
                                    value = property.GetValue(rowResult, null);

                                keyValues.Add(retrievedFields[j], value);
                            }
                        }
                        // Only when the app setting EncDataImp is "1", the amount of these two
                        // tables is converted through SQLUtil.SDE, when it was read. A null amount
                        // becomes an empty string and is not converted.
                        if (SystUtility.GetAppSet("EncDataImp") == "1")
                        {
                            // The check runs on the finished dictionary, so it only applies when
                            // amount was among the fetched keys.
                            if ((entityName == "hr_md_emp_md0004" || entityName == "hr_md_emp_md0005") && keyValues.ContainsKey("amount"))
                            {
                                string encAmount = (keyValues["amount"] != null) ? keyValues["amount"].ToString() : "";
                                if (encAmount != "")
                                {
                                    encAmount = SQLUtil.SDE(encAmount, "ENCRYPTION_KEY_PLACEHOLDER");
                                }
                                // In these two tables amount is always replaced by a string here,
                                // so callers get text rather than the stored type.
                                keyValues["amount"] = encAmount;
                            }
                        }
                        arDataSelect.Add(keyValues);
                    }

                    errorMessage.type = "S";
                    response.success = true;
                    response.message = errorMessage;
                    // In single mode data holds the first dictionary itself rather than a one-item
                    // list.
                    response.data = isSingle ? arDataSelect[0] : arDataSelect;
                }
                catch (Exception ex)
                {
                    // An out parameter must be assigned on every exit, so the failure path reports
                    // zero rows; response.data keeps whatever the caller passed in.
                    countSelect = 0;

                    errorMessage.type = "E";
                    errorMessage.text = ex.InnerException == null ? ex.Message : ex.InnerException.InnerException == null ? ex.InnerException.Message : ex.InnerException.InnerException.Message;
                    response.success = false;
                    response.message = errorMessage;
                }
                finally
                {
                    if (db.Connection.State == ConnectionState.Open)
                        db.Connection.Close();
                }
            }
        }

        public static void SelectEntity(String entityName, Dictionary<String, Object> keyEntity, bool isGetAllFields, String[] retrievedFields, String[] orderColumns, SortDirection sortDirection, bool isSingle, out int countSelect, ref SolreraResult response)
        {
            // Same as the unpaged main form, with no extra where text and an empty parameter set.
            SystData.SelectEntity(entityName, keyEntity, "", new Dictionary<string, object>(), isGetAllFields, retrievedFields, orderColumns, sortDirection, isSingle, out countSelect, ref response);
        }

        public static void SelectEntity(String entityName, Dictionary<String, Object> keyEntity, bool isGetAllFields, String[] retrievedFields, String[] orderColumns, SortDirection sortDirection, bool isSingle, out int countSelect, int start, int limit, ref SolreraResult response)
        {
            // Paged variant of the form above, passing start and limit through.
            SystData.SelectEntity(entityName, keyEntity, "", new Dictionary<string, object>(), isGetAllFields, retrievedFields, orderColumns, sortDirection, isSingle, out countSelect, start, limit, ref response);
        }
    }
}
