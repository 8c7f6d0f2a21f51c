/*
 * Writes one master-data record into a time-versioned table, using the timeconstraint code to
 * choose how stored periods are treated. "N1" splits overlapped periods on insert and closes the
 * hole a delete leaves. "N2" splits the same way but deletes without filling and supports
 * delimiting. "N3" stacks records per key with a running seq, and "A0" replaces, updates or
 * deletes by key alone. Before that, decimal values in dataEntity are normalized, and when the
 * EncDataImp setting is "1", amount and rate for a few tables go through SQLUtil.SEN. Every read
 * and write uses SystUtility helpers on the one ZentaRaEntities context passed in, and keyEntity
 * and dataEntity are edited in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;
using System.Data.Common;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.Core.DataContract;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        /// <summary>
        /// Entry point for every time-constraint write. keyEntity names the record, including its
        /// period under startDatePropKey and endDatePropKey, and dataEntity holds the row values;
        /// itypeMode picks Insert, Update, Delete or Delimit inside the chosen branch. userchange
        /// goes into the audit columns and mdType only appears in error texts. Rule violations are
        /// reported by throwing Exception with a message, while response is only written when the
        /// amount text fails to parse.
        /// </summary>
        public static void UpdateUsingTimeconstraint(ZentaRaEntities ent, string landscape, string userchange,
                                                     SystUtility.InfotypeMode itypeMode, string mdType, string entityName,
                                                     string timeconstraint, string startDatePropKey,
                                                     string endDatePropKey, Dictionary<string, object> keyEntity,
                                                     Dictionary<string, object> dataEntity, bool forceAction,
                                                     ref SolreraResult response)
        {
            #region prepare variables

            // colPK decides whether seq handling applies below; colEntity decides which columns
            // count as decimal and which audit columns are written.
            List<SystUtility.TableColumnDef> colPK = SystUtility.GetPrimaryKeyOfTable(entityName);
            List<SystUtility.TableColumnDef> colEntity = SystUtility.GetColumnOfTable(entityName);
            // Filled by every SelectDataEntity call below; only the A0 insert path reads it.
            int resultCount;

            #endregion

            // Fixes the thread culture so decimal.Parse and ToString below read and write '.' as
            // the decimal separator whatever culture the thread had; the setting stays on the
            // thread after this method returns.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

            #region Pretreatment : Trim Amount value from starting zero

            // For these five tables only the amount column is normalized, and dataEntity must
            // contain an "amount" key or the indexer throws KeyNotFoundException. Example:
            // "000150.50" parses to 150.50 and is written back as "150.50"; decimal keeps the
            // scale, so trailing zeros stay. A null amount becomes "0".
            if (entityName == "hr_md_emp_md0004" || entityName == "hr_md_emp_md0005" || entityName == "hr_md_emp_md0032" || entityName == "hr_md_emp_md0033" || entityName == "hr_md_emp_md0034")
            {
                string amountStr = dataEntity["amount"] != null ? dataEntity["amount"].ToString() : "0";
                decimal amountDecimal = decimal.Parse(amountStr);
                dataEntity["amount"] = amountDecimal.ToString();
            }
            else
            {
                // For every other table, each column typed "decimal" in the metadata that is also
                // present in dataEntity gets the same treatment; decimal columns the caller did
                // not send are not added.
                foreach (SystUtility.TableColumnDef item in colEntity)
                {
                    if (item.data_type == "decimal")
                    {
                        var dt = dataEntity.Where(x => x.Key == item.column_name);
                        // Count() > 0 here is only a presence test for the key, so an absent
                        // decimal column is skipped instead of making the indexer throw.
                        if (dt.Count() > 0)
                        {
                            string amountStr = dataEntity[item.column_name] != null ? dataEntity[item.column_name].ToString() : "0";
                            // decimal.Parse throws FormatException on text that is not a number
                            // under the en-US culture, such as an empty string, so callers must
                            // send numeric text or null.
                            decimal amountDecimal = decimal.Parse(amountStr);
                            dataEntity[item.column_name] = amountDecimal.ToString();
                        }
                    }
                }
            }

            #endregion


            #region Encryption
            // Runs after the normalization above, so SQLUtil.SEN receives the normalized amount
            // text. The table list differs from the one above: hr_tr0301_cum is included here, and
            // its amount was normalized only if the metadata types it as decimal.
            if (SystUtility.GetAppSet("EncDataImp") == "1")
            {
                if (entityName == "hr_md_emp_md0004" || entityName == "hr_md_emp_md0005" || entityName == "hr_tr0301_cum")
                {
                    // rate is optional: when absent, "0" is transformed but never written back;
                    // when present, its value must not be null, since ToString is called on it.
                    string rateValue = dataEntity.Keys.Contains("rate") ? dataEntity["rate"].ToString() : "0";
                    string amountStr = dataEntity["amount"] != null ? dataEntity["amount"].ToString() : "";
                    decimal amountDecimal;
                    // TryParse is used only as a check; on failure response is marked with success
                    // false and type "E", and amountStr itself is left as it was.
                    if (!decimal.TryParse(amountStr, out amountDecimal))
                    {
                        response.success = false;
                        response.message.type = "E";
                        response.message.text = "Cannot Parsing Amount Value";
                    }

                    rateValue = SQLUtil.SEN(rateValue, "ENCRYPTION_KEY_PLACEHOLDER");
                    // An empty amount, coming from a null value, is left empty rather than
                    // transformed, so dataEntity["amount"] ends up as "" in that case.
                    if (amountStr != "")
                    {
                        amountStr = SQLUtil.SEN(amountStr, "ENCRYPTION_KEY_PLACEHOLDER"); // encryption
                    }
                    if (dataEntity.Keys.Contains("rate"))
                    {
                        dataEntity["rate"] = rateValue;
                    }
                    dataEntity["amount"] = amountStr;
                }
            }
            #endregion


            #region Time Constraint 1

            // "N1" branch. Removing seq from keyEntity first makes every key lookup below cover
            // all stored periods of the record, whatever their seq.
            if (timeconstraint == "N1")
            {
                if (colPK.Select(x => x.column_name).Contains("seq"))
                {
                    keyEntity.Remove("seq");
                }

                #region insert
                if (itypeMode == SystUtility.InfotypeMode.Insert)
                {
                    // Without the two dates the key matches every stored period of the record,
                    // which is what the count and the overlap searches below need.
                    keyEntity.Remove(startDatePropKey);
                    keyEntity.Remove(endDatePropKey);
                    // Each audit field is removed before being added back because Dictionary.Add
                    // throws on an existing key; re-adding only where the table has that column
                    // keeps caller-supplied audit values out and writes nothing to columns the
                    // table lacks.
                    dataEntity.Remove("user_change");
                    dataEntity.Remove("last_change");
                    dataEntity.Remove("change_by");
                    dataEntity.Remove("change_date");
                    dataEntity.Remove("created_by");
                    dataEntity.Remove("created_date");
                    if (colEntity.Select(x => x.column_name).Contains("user_change")) dataEntity.Add("user_change", userchange);
                    // Audit times come from DateTime.Now in the DB14 form, while the period dates
                    // handled below use the DB8 form.
                    if (colEntity.Select(x => x.column_name).Contains("last_change")) dataEntity.Add("last_change", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (colEntity.Select(x => x.column_name).Contains("change_by")) dataEntity.Add("change_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("change_date")) dataEntity.Add("change_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    // Zero means the record has no stored period yet, so the new row is added
                    // without any splitting.
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (existData == 0)
                    {
                        // The first row of a key gets seq "1"; when rows already exist, dataEntity
                        // keeps whatever seq the caller sent.
                        if (colPK.Select(x => x.column_name).Contains("seq"))
                        {
                            dataEntity.Remove("seq");
                            dataEntity.Add("seq", "1");
                        }
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        // *** NOTE : data A =/= data B --> Pengecekan kesamaan data
                        // (Data A belongs to [Start Date , End Date]) && (Data B belongs to [Start Date , End Date])

                        #region Findout Infotype Records & Do them
                        string[] includes = new string[] { };
                        string whereExpression;
                        Dictionary<string, object> mapParam;

                        #region Extract 1 record 
                        // Three searches, each limited to the same key, sort the stored periods
                        // around the new range. Example: one stored period 1 Jan–31 Dec and a new
                        // one 1 Jun–31 Aug. Nothing lies fully inside, so recordsInside finds
                        // none. The stored row starts before 1 Jun and ends on or after it, so it
                        // is leftRecord. It also ends after 31 Aug and starts on or before it, so
                        // it is rightRecord too. The steps below leave 1 Jan–31 May, 1 Jun–31 Aug
                        // and 1 Sep–31 Dec.
                        whereExpression = " it." + startDatePropKey + " >= @start_date_data_updated " +
                                 " and it." + endDatePropKey + " <= @end_date_data_updated ";
                        mapParam = new Dictionary<string, object>();
                        mapParam.Add("start_date_data_updated", dataEntity[startDatePropKey]);
                        mapParam.Add("end_date_data_updated", dataEntity[endDatePropKey]);
                        // The false flag asks for every matching row, and the result goes to
                        // DeleteDataEntity; the left and right searches pass true and their
                        // results are handled as single rows.
                        var recordsInside = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, includes, SortDirection.Ascending, false, out resultCount);
                        #endregion
                        #region Extract Left Data record
                        whereExpression = " it." + startDatePropKey + " < @start_date_data_updated " +
                                                " and it." + endDatePropKey + " >= @start_date_data_updated ";
                        mapParam.Clear();
                        mapParam.Add("start_date_data_updated", dataEntity[startDatePropKey]);
                        // Ordered by start date descending, so among rows that start before the
                        // new range and reach into it, the latest-starting one becomes leftRecord.
                        var leftRecord = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, new string[] { startDatePropKey }, SortDirection.Descending, true, out resultCount);
                        #endregion
                        #region Extract Right Data record
                        whereExpression = " it." + endDatePropKey + " > @end_date_data_updated " +
                                                " and it." + startDatePropKey + " <= @end_date_data_updated ";
                        mapParam.Clear();
                        mapParam.Add("end_date_data_updated", dataEntity[endDatePropKey]);
                        // Ordered by start date ascending, so among rows that run past the new end
                        // date and start on or before it, the earliest-starting one becomes
                        // rightRecord.
                        var rightRecord = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, new string[] { startDatePropKey }, SortDirection.Ascending, true, out resultCount);
                        #endregion
                        #region Deletion of 1 record
                        // Delete : recordsInside
                        if (recordsInside != null)
                        {
                            // Rows fully covered by the new range are dropped, since the new row
                            // takes over that whole span.
                            SystUtility.DeleteDataEntity(ent, entityName, recordsInside);
                        }
                        // Delete : leftRecord
                        if (leftRecord != null)
                        {
                            // The copy is taken before the delete so its values survive. The
                            // period dates belong to the record's key, so the shortened period is
                            // written as a new row rather than edited in place.
                            var leftCopy = Utilities.CreateDuplication(leftRecord);
                            PropertyInfo propInfoUserChangeL = leftCopy.GetType().GetProperty("user_change");
                            PropertyInfo propInfoLastChangeL = leftCopy.GetType().GetProperty("last_change");
                            // A table used on this path needs user_change and last_change
                            // properties: GetProperty returns null for a missing one, and SetValue
                            // on null throws NullReferenceException.
                            propInfoUserChangeL.SetValue(leftCopy, userchange, null);
                            propInfoLastChangeL.SetValue(leftCopy, Converter.DatetimeToDateStrDB14(DateTime.Now), null);

                            SystUtility.DeleteSingleDataEntity(ent, entityName, leftRecord);
                            // The left piece now ends the day before the new start date, so a new
                            // start of 1 Jun gives the left piece an end of 31 May.
                            DateTime newDateTimeEndDateL = Converter.DateStrDB8ToDatetime(dataEntity[startDatePropKey].ToString()).AddDays(-1);
                            PropertyInfo propInfoEndDateL = leftCopy.GetType().GetProperty(endDatePropKey);
                            propInfoEndDateL.SetValue(leftCopy, Converter.DatetimeToDateStrDB8(newDateTimeEndDateL), null);

                            SystUtility.AddDataEntity(ent, entityName, leftCopy);
                        }
                        // Delete : rightRecord
                        if (rightRecord != null)
                        {
                            var rightCopy = Utilities.CreateDuplication(rightRecord);
                            PropertyInfo propInfoUserChangeR = rightCopy.GetType().GetProperty("user_change");
                            PropertyInfo propInfoLastChangeR = rightCopy.GetType().GetProperty("last_change");
                            propInfoUserChangeR.SetValue(rightCopy, userchange, null);
                            propInfoLastChangeR.SetValue(rightCopy, Converter.DatetimeToDateStrDB14(DateTime.Now), null);

                            // keyL holds the remaining key column names plus both date names;
                            // these are the only columns on which the two neighbour rows are
                            // compared.
                            List<string> keyL = new List<string>();
                            foreach (KeyValuePair<string, object> item in keyEntity)
                            {
                                keyL.Add(item.Key);
                            }
                            keyL.Add(startDatePropKey);
                            keyL.Add(endDatePropKey);
                            // When a single stored record covers the whole new range on both
                            // sides, the same row is found as both leftRecord and rightRecord.
                            // That row was already deleted through leftRecord. Comparing on the
                            // key and date columns keeps it from being deleted a second time, while
                            // leftCopy and rightCopy still add two trimmed copies, one on each side
                            // of the new range.
                            if (leftRecord == null)
                            {
                                SystUtility.DeleteSingleDataEntity(ent, entityName, rightRecord);
                            }
                            else
                            {
                                if (!Utilities.DataEqual(rightRecord, leftRecord, keyL.ToArray(), new string[] { }))
                                    SystUtility.DeleteSingleDataEntity(ent, entityName, rightRecord);
                            }

                            // The right piece now starts the day after the new end date, so a new
                            // end of 31 Aug gives the right piece a start of 1 Sep.
                            DateTime newDateTimeStartDateR = Converter.DateStrDB8ToDatetime(dataEntity[endDatePropKey].ToString()).AddDays(1);
                            PropertyInfo propInfoStartDateR = rightCopy.GetType().GetProperty(startDatePropKey);
                            propInfoStartDateR.SetValue(rightCopy, Converter.DatetimeToDateStrDB8(newDateTimeStartDateR), null);

                            // When leftRecord and rightRecord are the same stored row, this adds
                            // the second of its two trimmed copies.
                            SystUtility.AddDataEntity(ent, entityName, rightCopy);
                        }
                        #endregion
                        // Insert : dataEntity
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                        #endregion

                    }

                }
                #endregion


                #region update
                // Update never moves a period: keyEntity still holds both dates here, so the count
                // and select below address exactly one stored period.
                if (itypeMode == SystUtility.InfotypeMode.Update)
                {
                    dataEntity.Remove("user_change");
                    dataEntity.Remove("last_change");
                    dataEntity.Remove("change_by");
                    dataEntity.Remove("change_date");
                    dataEntity.Remove("created_by");
                    dataEntity.Remove("created_date");
                    // created_by and created_date were removed but are not re-added here, so they
                    // are not among the values applied to an existing row; they return only in the
                    // insert fallback.
                    if (colEntity.Select(x => x.column_name).Contains("user_change")) dataEntity.Add("user_change", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("last_change")) dataEntity.Add("last_change", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (colEntity.Select(x => x.column_name).Contains("change_by")) dataEntity.Add("change_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("change_date")) dataEntity.Add("change_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    // The exception fires when the start date or the end date differs from the key.
                    if (keyEntity[startDatePropKey].ToString() != dataEntity[startDatePropKey].ToString() || keyEntity[endDatePropKey].ToString() != dataEntity[endDatePropKey].ToString())
                    {
                        throw new Exception("Key Valid Time of record cannot be changed in update mode.\nTo change the valid time of record, please copy the record and change it.");
                    }
                    // An update for a key and period with no stored row falls through to an
                    // insert, with the creation audit fields filled in for it.
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (existData == 0)
                    {
                        if (colPK.Select(x => x.column_name).Contains("seq"))
                        {
                            // As on insert, the first record of the key is given seq 1, in place
                            // of any seq the caller sent.
                            dataEntity.Remove("seq");
                            dataEntity.Add("seq", "1");
                        }
                        if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                        if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        string[] includes = new string[] { };
                        // If this select returns null, the update stops with an exception and
                        // nothing is written.
                        var records = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), includes, SortDirection.Ascending, true, out resultCount);
                        if (records == null)
                        {
                            throw new Exception("Records updated with specified keys does not exist.");
                        }
                        // dataEntity is passed through ExtractJustValueFromData, and that result
                        // is what UpdateDataEntity applies to the fetched row.
                        dataEntity = SystUtility.ExtractJustValueFromData(entityName, dataEntity);
                        SystUtility.UpdateDataEntity(ent, entityName, records, dataEntity);
                    }
                }
                #endregion


                #region delete
                // N1 delete removes one period and then closes the hole it leaves. Example:
                // periods 1 Jan–31 May, 1 Jun–31 Aug and 1 Sep–31 Dec. Deleting 1 Jun–31 Aug
                // extends the left one to 1 Jan–31 Aug. Deleting 1 Jan–31 May instead finds no
                // left period, so 1 Jun–31 Aug is pulled back to 1 Jan–31 Aug.
                if (itypeMode == SystUtility.InfotypeMode.Delete)
                {
                    string whereExpression = "";
                    var mapParam = new Dictionary<string, object>();

                    // keyEntity still holds both dates here, so this fetches the one period named
                    // by the caller.
                    var allRecord = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), new string[] { },
                                                                 SortDirection.Ascending, true, out resultCount);
                    // delete it
                    SystUtility.DeleteSingleDataEntity(ent, entityName, allRecord);
                    #region
                    // The deleted period's dates are saved before they leave keyEntity, because
                    // the neighbour searches and the new boundaries below use them.
                    String keyStartDate = keyEntity[startDatePropKey].ToString();
                    String keyEndDate = keyEntity[endDatePropKey].ToString();
                    keyEntity.Remove(startDatePropKey);
                    keyEntity.Remove(endDatePropKey);
                    // Counting by key without dates now covers the remaining periods of the
                    // record; zero means the delete above removed the last one, which this rule
                    // forbids.
                    int cntKe = SystUtility.CountDataEntity(ent, entityName, keyEntity); // count key now
                    if (cntKe == 0)
                    {
                        throw new Exception("The Records for Data in Time Constraint 1 should be at least left 1 record.");
                    }
                    #endregion

                    #region update duplicate : left

                    // The left neighbour is the latest-starting row that ends before the deleted
                    // start, not only a row ending exactly the day before.
                    whereExpression = " it." + endDatePropKey + " < @start_date_data_deleted ";
                    mapParam.Clear();
                    mapParam.Add("start_date_data_deleted", keyStartDate);
                    var leftRecord = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, new string[] { startDatePropKey }, SortDirection.Descending, true, out resultCount);

                    if (leftRecord != null)
                    {
                        var leftCopy = Utilities.CreateDuplication(leftRecord);
                        PropertyInfo propInfoUserChangeL = leftCopy.GetType().GetProperty("user_change");
                        PropertyInfo propInfoLastChangeL = leftCopy.GetType().GetProperty("last_change");
                        propInfoUserChangeL.SetValue(leftCopy, userchange, null);
                        propInfoLastChangeL.SetValue(leftCopy, Converter.DatetimeToDateStrDB14(DateTime.Now), null);

                        SystUtility.DeleteSingleDataEntity(ent, entityName, leftRecord);
                        // The left neighbour's end moves to the deleted period's end date with no
                        // day shift, since it takes over the whole freed range.
                        DateTime newDateTimeEndDateL = Converter.DateStrDB8ToDatetime(keyEndDate);
                        PropertyInfo propInfoEndDateL = leftCopy.GetType().GetProperty(endDatePropKey);
                        propInfoEndDateL.SetValue(leftCopy, Converter.DatetimeToDateStrDB8(newDateTimeEndDateL), null);

                        SystUtility.AddDataEntity(ent, entityName, leftCopy);
                    }
                    else
                    {
                        // Only when no earlier period exists is the following record pulled back.
                        // Its start date moves to the deleted record's start date. This branch
                        // does not check rightRecord for null before copying it, so at least one
                        // neighbour is expected after the count check above.
                        whereExpression = " it." + startDatePropKey + " > @end_date_data_deleted ";
                        mapParam.Clear();
                        mapParam.Add("end_date_data_deleted", keyEndDate);
                        // Earliest-starting row that begins after the deleted end date.
                        var rightRecord = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, new string[] { startDatePropKey }, SortDirection.Ascending, true, out resultCount);
                        var rightCopy = Utilities.CreateDuplication(rightRecord);
                        PropertyInfo propInfoUserChangeR = rightCopy.GetType().GetProperty("user_change");
                        PropertyInfo propInfoLastChangeR = rightCopy.GetType().GetProperty("last_change");
                        propInfoUserChangeR.SetValue(rightCopy, userchange, null);
                        propInfoLastChangeR.SetValue(rightCopy, Converter.DatetimeToDateStrDB14(DateTime.Now), null);
                        // Del rightRecord
                        SystUtility.DeleteSingleDataEntity(ent, entityName, rightRecord);

                        // The right neighbour takes the deleted start date as its new start, again
                        // with no day shift.
                        DateTime newDateTimeStartDateR = Converter.DateStrDB8ToDatetime(keyStartDate);
                        PropertyInfo propInfoStartDateR = rightCopy.GetType().GetProperty(startDatePropKey);
                        propInfoStartDateR.SetValue(rightCopy, Converter.DatetimeToDateStrDB8(newDateTimeStartDateR), null);
                        SystUtility.AddDataEntity(ent, entityName, rightCopy);
                    }
                    #endregion

                }
                #endregion

                #region delimit
                // Delimit is not offered for N1; the exception is its whole behaviour.
                if (itypeMode == SystUtility.InfotypeMode.Delimit)
                {
                    throw new Exception("For MD Type or MD Sub using Time Constraint 1 cannot be delimited.");
                }
                #endregion

            }

            #endregion


            #region Time Constraint 2

            // "N2" branch. Insert and update follow the same steps as in N1; the differences lie
            // in delete, which leaves any gap open, and in delimit, which is supported here.
            if (timeconstraint == "N2")
            {
                if (colPK.Select(x => x.column_name).Contains("seq"))
                {
                    keyEntity.Remove("seq");
                }

                #region insert
                if (itypeMode == SystUtility.InfotypeMode.Insert)
                {
                    // As in N1, the dates leave keyEntity so the count and the overlap searches
                    // see every stored period of the record.
                    keyEntity.Remove(startDatePropKey);
                    keyEntity.Remove(endDatePropKey);
                    dataEntity.Remove("user_change");
                    dataEntity.Remove("last_change");
                    dataEntity.Remove("change_by");
                    dataEntity.Remove("change_date");
                    dataEntity.Remove("created_by");
                    dataEntity.Remove("created_date");
                    if (colEntity.Select(x => x.column_name).Contains("user_change")) dataEntity.Add("user_change", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("last_change")) dataEntity.Add("last_change", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (colEntity.Select(x => x.column_name).Contains("change_by")) dataEntity.Add("change_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("change_date")) dataEntity.Add("change_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    // Zero stored periods for the key means the new row goes straight in, with seq
                    // "1" where the table has one.
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (existData == 0)
                    {
                        if (colPK.Select(x => x.column_name).Contains("seq"))
                        {
                            dataEntity.Remove("seq");
                            dataEntity.Add("seq", "1");
                        }
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        // *** NOTE : data A =/= data B --> Pengecekan kesamaan data
                        // (Data A belongs to [Start Date , End Date]) && (Data B belongs to [Start Date , End Date])

                        #region Findout Infotype Records & Do them
                        string[] includes = new string[] { };
                        string whereExpression;
                        Dictionary<string, object> mapParam;

                        #region Extract 1 record 
                        // Same three-way split as the N1 insert: rows inside the new range are
                        // deleted, the overlapping row on each side is replaced by a trimmed copy,
                        // and then the new row is added.
                        whereExpression = " it." + startDatePropKey + " >= @start_date_data_updated " +
                                 " and it." + endDatePropKey + " <= @end_date_data_updated ";
                        mapParam = new Dictionary<string, object>();
                        mapParam.Add("start_date_data_updated", dataEntity[startDatePropKey]);
                        mapParam.Add("end_date_data_updated", dataEntity[endDatePropKey]);
                        var recordsInside = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, includes, SortDirection.Ascending, false, out resultCount);
                        #endregion
                        #region Extract Left Data record
                        whereExpression = " it." + startDatePropKey + " < @start_date_data_updated " +
                                                " and it." + endDatePropKey + " >= @start_date_data_updated ";
                        mapParam.Clear();
                        mapParam.Add("start_date_data_updated", dataEntity[startDatePropKey]);
                        var leftRecord = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, new string[] { startDatePropKey }, SortDirection.Descending, true, out resultCount);
                        #endregion
                        #region Extract Right Data record
                        whereExpression = " it." + endDatePropKey + " > @end_date_data_updated " +
                                                " and it." + startDatePropKey + " <= @end_date_data_updated ";
                        mapParam.Clear();
                        mapParam.Add("end_date_data_updated", dataEntity[endDatePropKey]);
                        var rightRecord = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, new string[] { startDatePropKey }, SortDirection.Ascending, true, out resultCount);
                        #endregion
                        #region Deletion of 1 record
                        // Delete : recordsInside
                        if (recordsInside != null)
                        {
                            SystUtility.DeleteDataEntity(ent, entityName, recordsInside);
                        }
                        // Delete : leftRecord
                        if (leftRecord != null)
                        {
                            var leftCopy = Utilities.CreateDuplication(leftRecord);
                            PropertyInfo propInfoUserChangeL = leftCopy.GetType().GetProperty("user_change");
                            PropertyInfo propInfoLastChangeL = leftCopy.GetType().GetProperty("last_change");
                            propInfoUserChangeL.SetValue(leftCopy, userchange, null);
                            propInfoLastChangeL.SetValue(leftCopy, Converter.DatetimeToDateStrDB14(DateTime.Now), null);

                            SystUtility.DeleteSingleDataEntity(ent, entityName, leftRecord);
                            // The left piece ends one day before the new start date.
                            DateTime newDateTimeEndDateL = Converter.DateStrDB8ToDatetime(dataEntity[startDatePropKey].ToString()).AddDays(-1);
                            PropertyInfo propInfoEndDateL = leftCopy.GetType().GetProperty(endDatePropKey);
                            propInfoEndDateL.SetValue(leftCopy, Converter.DatetimeToDateStrDB8(newDateTimeEndDateL), null);

                            SystUtility.AddDataEntity(ent, entityName, leftCopy);
                        }
                        // Delete : rightRecord
                        if (rightRecord != null)
                        {
                            var rightCopy = Utilities.CreateDuplication(rightRecord);
                            PropertyInfo propInfoUserChangeR = rightCopy.GetType().GetProperty("user_change");
                            PropertyInfo propInfoLastChangeR = rightCopy.GetType().GetProperty("last_change");
                            propInfoUserChangeR.SetValue(rightCopy, userchange, null);
                            propInfoLastChangeR.SetValue(rightCopy, Converter.DatetimeToDateStrDB14(DateTime.Now), null);

                            List<string> keyL = new List<string>();
                            foreach (KeyValuePair<string, object> item in keyEntity)
                            {
                                keyL.Add(item.Key);
                            }
                            keyL.Add(startDatePropKey);
                            keyL.Add(endDatePropKey);
                            if (leftRecord == null)
                            {
                                SystUtility.DeleteSingleDataEntity(ent, entityName, rightRecord);
                            }
                            else
                            {
                                // As in N1, a row that is both leftRecord and rightRecord is
                                // deleted only once, because DataEqual matches it on the key and
                                // date columns.
                                if (!Utilities.DataEqual(rightRecord, leftRecord, keyL.ToArray(), new string[] { }))
                                    SystUtility.DeleteSingleDataEntity(ent, entityName, rightRecord);
                            }

                            // The right piece starts one day after the new end date.
                            DateTime newDateTimeStartDateR = Converter.DateStrDB8ToDatetime(dataEntity[endDatePropKey].ToString()).AddDays(1);
                            PropertyInfo propInfoStartDateR = rightCopy.GetType().GetProperty(startDatePropKey);
                            propInfoStartDateR.SetValue(rightCopy, Converter.DatetimeToDateStrDB8(newDateTimeStartDateR), null);

                            SystUtility.AddDataEntity(ent, entityName, rightCopy);
                        }
                        #endregion
                        // Insert : dataEntity
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                        #endregion

                    }

                }
                #endregion


                #region update
                if (itypeMode == SystUtility.InfotypeMode.Update)
                {
                    dataEntity.Remove("user_change");
                    dataEntity.Remove("last_change");
                    dataEntity.Remove("change_by");
                    dataEntity.Remove("change_date");
                    dataEntity.Remove("created_by");
                    dataEntity.Remove("created_date");
                    if (colEntity.Select(x => x.column_name).Contains("user_change")) dataEntity.Add("user_change", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("last_change")) dataEntity.Add("last_change", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (colEntity.Select(x => x.column_name).Contains("change_by")) dataEntity.Add("change_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("change_date")) dataEntity.Add("change_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    // Same guard as N1: a change to either date in update mode throws before
                    // anything is written.
                    if (keyEntity[startDatePropKey].ToString() != dataEntity[startDatePropKey].ToString() || keyEntity[endDatePropKey].ToString() != dataEntity[endDatePropKey].ToString())
                    {
                        throw new Exception("Key Valid Time of record cannot be changed in update mode.\nTo change the valid time of record, please copy the record and change it.");
                    }
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (existData == 0)
                    {
                        if (colPK.Select(x => x.column_name).Contains("seq"))
                        {
                            dataEntity.Remove("seq");
                            dataEntity.Add("seq", "1");
                        }
                        if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                        if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        string[] includes = new string[] { };
                        // Fetches the one stored period named by the full key, dates included, for
                        // the in-place update below.
                        var records = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), includes, SortDirection.Ascending, true, out resultCount);
                        if (records == null)
                        {
                            throw new Exception("Records updated with specified keys does not exist.");
                        }
                        dataEntity = SystUtility.ExtractJustValueFromData(entityName, dataEntity);
                        SystUtility.UpdateDataEntity(ent, entityName, records, dataEntity);
                    }
                }
                #endregion


                #region delete
                if (itypeMode == SystUtility.InfotypeMode.Delete)
                {
                    // Delete removes the stored period only if it is found; it neither fills the
                    // gap nor requires another period to remain, and a missing row raises no
                    // error.
                    var records = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), new string[] { },
                                                                SortDirection.Ascending, true, out resultCount);
                    if (records != null)
                        SystUtility.DeleteSingleDataEntity(ent, entityName, records);                    
                }
                #endregion


                #region delimit
                if (itypeMode == SystUtility.InfotypeMode.Delimit)
                {
                    // Delimit ignores the dates the caller sent: with them removed, the search
                    // looks for the key's period that contains today.
                    keyEntity.Remove(startDatePropKey);
                    keyEntity.Remove(endDatePropKey);
                    string[] includes = new string[] { };
                    // Today is taken from DateTime.Today, the local date, in DB8 form, and is
                    // compared against both period bounds.
                    string now8 = Converter.DatetimeToDateStrDB8(DateTime.Today);
                    string whereExpression = " it." + startDatePropKey + " <= @now8 " +
                         " and it." + endDatePropKey + " >= @now8 ";
                    Dictionary<string, object> mapParam;
                    mapParam = new Dictionary<string, object>();
                    mapParam.Add("now8", now8);
                    // Example: a stored period 1 Jan–31 Dec with today 15 Mar is active and
                    // becomes 1 Jan–15 Mar; a key with no period covering today throws below.
                    var records = SystUtility.SelectDataEntity(ent, entityName, keyEntity, whereExpression, mapParam, includes, SortDirection.Ascending, true, out resultCount);
                    if (records == null)
                    {
                        throw new Exception("Records with specified keys can not be delimited since not in active time records.");
                    }
                    else
                    {   // ini dilakukan repacement dengan hasil pencarian query
                        // The copy is taken before the delete and added back with the new end
                        // date, because the dates belong to the key.
                        var objDel = Utilities.CreateDuplication(records);
                        SystUtility.DeleteSingleDataEntity(ent, entityName, records);

                        PropertyInfo propInfoUserChange = objDel.GetType().GetProperty("user_change");
                        PropertyInfo propInfoLastChanges = objDel.GetType().GetProperty("last_change");
                        PropertyInfo propInfoChange_By = objDel.GetType().GetProperty("change_by");
                        PropertyInfo propInfoChange_Date = objDel.GetType().GetProperty("change_date");
                        // Here each audit property is set only if the type has it, so tables
                        // lacking some of these columns can still be delimited.
                        if (propInfoUserChange != null) propInfoUserChange.SetValue(objDel, userchange, null);
                        if (propInfoLastChanges != null) propInfoLastChanges.SetValue(objDel, Converter.DatetimeToDateStrDB14(DateTime.Now), null);
                        if (propInfoChange_By != null) propInfoChange_By.SetValue(objDel, userchange, null);
                        if (propInfoChange_Date != null) propInfoChange_Date.SetValue(objDel, Converter.DatetimeToDateStrDB14(DateTime.Now), null);

                        PropertyInfo propInfoEndDate = objDel.GetType().GetProperty(endDatePropKey);
                        // The end date becomes today itself, not the day before, so the record
                        // stays valid through today.
                        propInfoEndDate.SetValue(objDel, Converter.DatetimeToDateStrDB8(DateTime.Today), null);

                        SystUtility.AddDataEntity(ent, entityName, objDel);
                    }
                }
                #endregion

            }

            #endregion


            #region Time Constraint 3
            // "N3" branch: each key may hold several records told apart by seq, and overlapping
            // periods are not split. The table must have seq in its primary key, or the branch
            // throws before keyEntity is touched.
            if (timeconstraint == "N3")
            {
                if (!colPK.Select(x => x.column_name).Contains("seq"))
                {
                    throw new Exception("Time Constraint for data specified is set to N3 in MD Type : " + mdType + ",\nHowever, there is no sequence field in table specified in MD Configuration");
                }
                // The caller's dates are saved because keyEntity loses them now and the update,
                // delete and delimit paths put them back; keyEntity must contain both date keys in
                // every N3 mode.
                String keyStartDate = keyEntity[startDatePropKey].ToString();
                String keyEndDate = keyEntity[endDatePropKey].ToString();
                keyEntity.Remove(startDatePropKey);
                keyEntity.Remove(endDatePropKey);
                // Audit fields are handled as in the other branches; the creation fields are added
                // only on the insert paths below.
                dataEntity.Remove("user_change");
                dataEntity.Remove("last_change");
                dataEntity.Remove("change_by");
                dataEntity.Remove("change_date");
                dataEntity.Remove("created_by");
                dataEntity.Remove("created_date");
                if (colEntity.Select(x => x.column_name).Contains("user_change")) dataEntity.Add("user_change", userchange);
                if (colEntity.Select(x => x.column_name).Contains("last_change")) dataEntity.Add("last_change", Converter.DatetimeToDateStrDB14(DateTime.Now));
                if (colEntity.Select(x => x.column_name).Contains("change_by")) dataEntity.Add("change_by", userchange);
                if (colEntity.Select(x => x.column_name).Contains("change_date")) dataEntity.Add("change_date", Converter.DatetimeToDateStrDB14(DateTime.Now));

                #region insert
                if (itypeMode == SystUtility.InfotypeMode.Insert)
                {
                    // seq is cleared from both dictionaries so the count covers all records of the
                    // key and the new seq is chosen here, not by the caller.
                    keyEntity.Remove("seq");
                    dataEntity.Remove("seq");
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (existData == 0)
                    {
                        // The first record of a key always gets seq "1".
                        dataEntity.Add("seq", "1");
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        string[] includes = new string[] { "seq" };
                        // With seq as the ordered column and descending order, this overload's
                        // result is taken as the record with the highest seq.
                        var last = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), includes, SortDirection.Descending, true, true, out resultCount);

                        PropertyInfo propInfoSeq = last.GetType().GetProperty("seq");
                        // The stored seq is read back as text and parsed, so it must hold an
                        // integer. Example: a highest seq of 4 gives the new record seq "5".
                        int seq = int.Parse(propInfoSeq.GetValue(last, null).ToString());

                        int seqnew = seq + 1;
                        dataEntity.Add("seq", seqnew.ToString());
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                }
                #endregion

                #region update
                // Update looks the record up by key plus seq, without dates; when nothing matches,
                // the data is inserted with seq "1" and the creation audit fields.
                if (itypeMode == SystUtility.InfotypeMode.Update)
                {
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (existData == 0)
                    {
                        if (colPK.Select(x => x.column_name).Contains("seq"))
                        {
                            dataEntity.Remove("seq");
                            dataEntity.Add("seq", "1");
                        }
                        if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                        if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        // An existing record can only be updated when the caller named its seq;
                        // this check comes after the count, so a missing seq with no stored rows
                        // still inserts.
                        if (!keyEntity.Keys.Contains("seq"))
                        {
                            throw new Exception("Time Constraint for data specified is set to N3 in MD Type : " + mdType + ",\nHowever, Data for Key Sequence is not specified");
                        }
                        dataEntity = SystUtility.ExtractJustValueFromData(entityName, dataEntity);
                        // The saved dates go back into the key so the update targets that exact
                        // period, and they are removed from dataEntity so an update cannot change
                        // the stored period.
                        keyEntity.Add(startDatePropKey, keyStartDate);
                        keyEntity.Add(endDatePropKey, keyEndDate);
                        dataEntity.Remove(startDatePropKey);
                        dataEntity.Remove(endDatePropKey);
                        // This overload takes the key dictionary rather than a fetched row, unlike
                        // the N1 and N2 update paths.
                        SystUtility.UpdateDataEntity(ent, entityName, keyEntity, dataEntity);
                    }
                }
                #endregion

                #region delete
                if (itypeMode == SystUtility.InfotypeMode.Delete)
                {
                    // Delete targets the exact record: the key, the seq if the caller sent it, and
                    // the saved dates.
                    keyEntity.Add(startDatePropKey, keyStartDate);
                    keyEntity.Add(endDatePropKey, keyEndDate);
                    var records = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), new string[] { }, SortDirection.Ascending, true, out resultCount);
                    // A record must exist for this key and period; the select result goes straight
                    // to DeleteSingleDataEntity.
                    SystUtility.DeleteSingleDataEntity(ent, entityName, records);
                }
                #endregion

                #region delimit
                if (itypeMode == SystUtility.InfotypeMode.Delimit)
                {
                    // Delimit in N3 needs the seq, and below, a period that contains today.
                    if (!keyEntity.Keys.Contains("seq"))
                    {
                        throw new Exception("Time Constraint for data specified is set to N3 in MD Type : " + mdType + ",\nHowever, Data for Key Sequence is not specified");
                    }
                    
                    String now8 = Converter.DatetimeToDateStrDB8(DateTime.Today);
                    // This string comparison relies on the DB8 date text sorting in date order.
                    // Example: with today 15 Mar, a period starting 1 Apr or ending 28 Feb is
                    // refused.
                    if (keyStartDate.ToString().CompareTo(now8) > 0 ||
                            keyEndDate.ToString().CompareTo(now8) < 0)
                    {
                        throw new Exception("Cannot delimit record with the specified time range.");
                    }
                    else
                    {
                        string[] includes = new string[] { };
                        keyEntity.Add(startDatePropKey, keyStartDate);
                        keyEntity.Add(endDatePropKey, keyEndDate);
                        var records = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), includes, SortDirection.Ascending, true, out resultCount);
                        if (records == null)
                        {
                            // Reached when key, seq and dates match no stored record.
                            throw new Exception("Records with specified keys does not exist.");
                        }
                        else
                        {
                            // As in N2, the record is copied, deleted and re-added so its end date
                            // can change; here the end becomes today's DB8 string computed above.
                            var objDel = Utilities.CreateDuplication(records);
                            SystUtility.DeleteSingleDataEntity(ent, entityName, records);

                            PropertyInfo propInfoUserChange = objDel.GetType().GetProperty("user_change");
                            PropertyInfo propInfoLastChange = objDel.GetType().GetProperty("last_change");
                            PropertyInfo propInfoChangeBy = objDel.GetType().GetProperty("change_by");
                            PropertyInfo propInfoChangeDate = objDel.GetType().GetProperty("change_date");
                            if (propInfoUserChange != null) propInfoUserChange.SetValue(objDel, userchange, null);
                            if (propInfoLastChange != null) propInfoLastChange.SetValue(objDel, Converter.DatetimeToDateStrDB14(DateTime.Now), null);
                            if (propInfoChangeBy != null) propInfoChangeBy.SetValue(objDel, userchange, null);
                            if (propInfoChangeDate != null) propInfoChangeDate.SetValue(objDel, Converter.DatetimeToDateStrDB14(DateTime.Now), null);

                            PropertyInfo propInfoEndDate = objDel.GetType().GetProperty(endDatePropKey);
                            propInfoEndDate.SetValue(objDel, now8, null);

                            SystUtility.AddDataEntity(ent, entityName, objDel);
                        }
                    }
                }
                #endregion
            }
            #endregion


            #region Time Constraint A0 : for IT1
            // "A0" branch: keyEntity is used exactly as the caller sent it, with no date or seq
            // handling, so the key alone decides which record is replaced, updated or deleted.
            if (timeconstraint == "A0")
            {
                dataEntity.Remove("user_change");
                dataEntity.Remove("last_change");
                dataEntity.Remove("change_by");
                dataEntity.Remove("change_date");
                dataEntity.Remove("created_by");
                dataEntity.Remove("created_date");
                if (colEntity.Select(x => x.column_name).Contains("user_change")) dataEntity.Add("user_change", userchange);
                if (colEntity.Select(x => x.column_name).Contains("last_change")) dataEntity.Add("last_change", Converter.DatetimeToDateStrDB14(DateTime.Now));
                if (colEntity.Select(x => x.column_name).Contains("change_by")) dataEntity.Add("change_by", userchange);
                if (colEntity.Select(x => x.column_name).Contains("change_date")) dataEntity.Add("change_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                if (itypeMode == SystUtility.InfotypeMode.Insert)
                {
                    // The creation audit fields are added before the branch, so both the plain
                    // insert and the replacement carry them.
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                    if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                    if (existData == 0)
                    {
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        string[] includes = new string[] { };
                        // On an existing key, the first row returned in descending order is
                        // deleted before the new row is added; resultCount keeps the delete from
                        // running when the select finds nothing.
                        var last = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), includes, SortDirection.Descending, true, out resultCount);
                        if (resultCount != 0) SystUtility.DeleteSingleDataEntity(ent, entityName, last);
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                }
                if (itypeMode == SystUtility.InfotypeMode.Update)
                {
                    // Update falls back to an insert when nothing matches the key; otherwise the
                    // stored row is updated by key.
                    int existData = SystUtility.CountDataEntity(ent, entityName, keyEntity);
                    if (existData == 0)
                    {
                        if (colEntity.Select(x => x.column_name).Contains("created_by")) dataEntity.Add("created_by", userchange);
                        if (colEntity.Select(x => x.column_name).Contains("created_date")) dataEntity.Add("created_date", Converter.DatetimeToDateStrDB14(DateTime.Now));
                        SystUtility.AddDataEntity(ent, entityName, dataEntity);
                    }
                    else
                    {
                        dataEntity = SystUtility.ExtractJustValueFromData(entityName, dataEntity);
                        SystUtility.UpdateDataEntity(ent, entityName, keyEntity, dataEntity);
                    }
                }

                if (itypeMode == SystUtility.InfotypeMode.Delete)
                {
                    // Delete fetches by key and passes the result straight to
                    // DeleteSingleDataEntity, so a record must exist for the key.
                    var records = SystUtility.SelectDataEntity(ent, entityName, keyEntity, "", new Dictionary<string, object>(), new string[] { },
                                                                SortDirection.Ascending, true, out resultCount);
                    SystUtility.DeleteSingleDataEntity(ent, entityName, records);
                }
            }
            #endregion

            #region Time Constraint A1 : for IT19, IT20, IT22
            if (timeconstraint == "A1")
            {


            }
            #endregion
        }
    }
}
