/*
 * Validates an employee time-management entry before it is saved, and for absences also books or
 * returns leave quota. It returns a MessageResult whose type is "S", "W" or "E". A time-collision
 * check runs first, but only when a HR_TM_TIME_COLLISION parameter covers the entry's dates, and
 * its "E#" or "W#" answer ends the call. Then mdType picks the rules: empmd0019 and empmd0016 need
 * a covering work schedule, and overtime is also limited by duration and age. Absence inserts are
 * checked for duplicates, year, the Hajj type and quota, while deletes give days back; both write
 * through SaveChanges on the same context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Core.Objects;
using System.Data;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        /// <summary>
        /// keyEntity carries start_date and end_date as 8-character date strings whose first four
        /// characters are the year. Every range query compares them as text, so a row matches when
        /// its start is not after begda and its end is not before endda. integrate decides which
        /// context is used. Most checks return at their first "E"; the rest set the type and fall
        /// through to the final return.
        /// </summary>
        public static MessageResult ValidateInputWithTimeManagementPolicy(ZentaRaEntities ent, Boolean integrate, String mdType, 
            SystUtility.InfotypeMode itypeMode, Dictionary<String, Object> keyEntity, Dictionary<String, Object> dataEntity)
        {
            MessageResult msgRes = new MessageResult();
            // Starts as success; each check below overwrites type, and the final return hands back
            // whatever the last check that ran left.
            msgRes.type = "S";

            // When integrate is false the caller's context is replaced by a new one, so every
            // query and every quota write in this call goes through the new context, and its
            // SaveChanges commits only changes tracked by it.
            if (integrate)
            {
                // do nothing
            }
            else
            {
                ent = new ZentaRaEntities();
            }

            // Stays null unless a collision parameter exists and mdType and mode match one of the
            // three checks below.
            SolreraResultBisnisModel modelCollision = null;

            // keyEntity must hold emp_id, start_date and end_date, or the Dictionary indexer
            // throws KeyNotFoundException.
            string empid = keyEntity["emp_id"].ToString();
            string begda = keyEntity["start_date"].ToString();
            string endda = keyEntity["end_date"].ToString();
            string attSchStart = string.Empty, attSchEnd = string.Empty, DBC = string.Empty;
            // day_before_flag is optional; when it is absent, DBC stays empty and is passed empty
            // to the collision check.
            var _dbc = dataEntity.Where(x => x.Key == "day_before_flag");
            if (_dbc.Count() > 0)
            {
                DBC = dataEntity["day_before_flag"].ToString();
            }
            
            // Only the existence of a HR_TM_TIME_COLLISION row whose validity covers the whole
            // begda to endda range matters here; its val1 only has to be non-null.
            var genPar = (from x in ent.base_cust_parameter where x.start_date.CompareTo(begda)<=0 && x.end_date.CompareTo(endda)>=0 && 
                              x.param=="HR_TM_TIME_COLLISION" select x.val1).FirstOrDefault();
            if (genPar != null)
            {
                // Overtime entries send their own start and end times to the collision check, as
                // attendance entries do below.
                if (mdType== "empmd0016"&&(itypeMode.ToString() == "Insert" || itypeMode.ToString() == "Update"))
                {
                    attSchStart = dataEntity["time_start"].ToString();
                    attSchEnd = dataEntity["time_end"].ToString();
                    modelCollision = ValidateTimeCollision(ent, DBC, empid, begda, endda, attSchStart, attSchEnd, CollisionType.Overtime);
                }
                if (mdType == "empmd0019" && (itypeMode.ToString() == "Insert" || itypeMode.ToString() == "Update"))
                {
                    attSchStart = dataEntity["time_start"].ToString();
                    attSchEnd = dataEntity["time_end"].ToString();
                    modelCollision = ValidateTimeCollision(ent, DBC, empid, begda, endda, attSchStart, attSchEnd, CollisionType.Attendance);
                }
                if (mdType == "empmd0018" && (itypeMode.ToString() == "Insert" || itypeMode.ToString() == "Update"))
                {
                    // Absence entries pass attSchStart and attSchEnd still empty, since they are
                    // not read from dataEntity for this type.
                    modelCollision = ValidateTimeCollision(ent, DBC, empid, begda, endda, attSchStart, attSchEnd, CollisionType.Absence);
                }

                // message2 carries the collision answer back alongside the main result.
                msgRes.message2 = new MessageResult();
            }

            if (modelCollision != null)
            {
                // The collision message is a code and a text joined by '#'. For "E#Overlaps an
                // entry", Split with RemoveEmptyEntries gives ["E", "Overlaps an entry"], and
                // element 1 becomes the text of message2 and, for E or W, of the main result.
                if (modelCollision.Message.Contains("#"))
                {
                    var resCollision = modelCollision.Message.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    var resCollisionMsg = resCollision[1];
                    msgRes.message2.text = resCollisionMsg;
                    msgRes.message2.type = "W";
                    // E# is tested before W#, so an error wins; it sets action "0" on message2 and
                    // ends the call before any schedule or quota check.
                    if (modelCollision.Message.Contains("E#"))
                    {
                        msgRes.text = resCollisionMsg;
                        msgRes.type = "E";
                        msgRes.message2.action = "0";
                        msgRes.message2.text = resCollisionMsg;
                        msgRes.message2.type = "E";
                        return msgRes;
                    }
                    else if (modelCollision.Message.Contains("W#"))
                    {
                        // A warning also ends the call, with action "1" on the main result, so the
                        // schedule checks and any quota deduction are skipped.
                        msgRes.text = resCollisionMsg;
                        msgRes.type = "W";
                        msgRes.action = "1";
                        msgRes.message2.text = resCollisionMsg;
                        msgRes.message2.type = "W";
                        return msgRes;
                    }
                }
            }

            #region Insert/Update Sched Check
            // Attendance entries need a work schedule row in hr_md_emp_md0025 for the employee
            // covering the whole range; a null ws_type means none was found.
            if (mdType == "empmd0019")
            {
                var attendance = (from x in ent.hr_md_emp_md0025 where x.emp_id == empid && x.start_date.CompareTo(begda)<=0 && x.end_date.CompareTo(endda)>=0 select x.ws_type).FirstOrDefault();

                if (attendance == null)
                {
                    msgRes.text = "The employee has no work schedule. Please add the work schedule first.";
                    msgRes.type = "E";
                    return msgRes;
                }
                else
                {
                    msgRes.type = "S";
                }
            }
            // Overtime inserts need a covering schedule and a duration of at least one hour.
            if (mdType == "empmd0016" && itypeMode.ToString() == "Insert")
            {
                var emp_id = keyEntity["emp_id"].ToString();
                var duration = dataEntity["duration"].ToString();

                var overtime = (from x in ent.hr_md_emp_md0025 where x.emp_id == emp_id && x.start_date.CompareTo(begda) <= 0 && x.end_date.CompareTo(endda) >= 0 select x.ws_type).FirstOrDefault();
                if (overtime == null)
                {                    
                    msgRes.text = "The employee has no work schedule. Please add the work schedule first.";
                    msgRes.type = "E";
                    return msgRes;
                }
                // duration is parsed as decimal, so "0.5" is refused while "1" or "1.5" passes.
                if (decimal.Parse(duration) < 1)
                {
                    msgRes.text = "Minimal Duration is 1 (one) hour";
                    msgRes.type = "E";
                    return msgRes;
                }
                else
                {
                    msgRes.type = "S";
                }
            }

            if (mdType == "empmd0016")
            {
                // today8 is today's date in the same 8-character form, so its first four
                // characters are the year compared with beginYear.
                var BegDate8 = Converter.DateStrDB8ToDatetime(begda);
                var beginYear = begda.Substring(0, 4);
                var emp_id = keyEntity["emp_id"].ToString();
                var today8 = Converter.DatetimeToDateStrDB8(DateTime.Today);
                var todayYear = today8.Substring(0, 4);

                // The schedule check runs again here so that overtime updates, which skip the
                // insert block above, are also refused without a schedule.
                var overtime = (from x in ent.hr_md_emp_md0025 where x.emp_id == emp_id && x.start_date.CompareTo(begda) <= 0 && x.end_date.CompareTo(endda) >= 0 select x.ws_type).FirstOrDefault();
                if (overtime == null)
                {
                    msgRes.text = "The employee has no work schedule. Please add the work schedule first.";
                    msgRes.type = "E";
                    return msgRes;
                }
                // Both dates are compared as integers of their 8 digits, so the gap is a digit
                // difference, not a day count. Same year: today 20240315 minus begda 20240110 is
                // 205, which reaches 200 and is refused; begda 20240201 gives 114 and passes. The
                // error is set without returning; no later check applies to empmd0016, so it is
                // what the call returns.
                if (beginYear == todayYear)
                {
                    if (Convert.ToInt32(today8) - Convert.ToInt32(begda) >= 200)
                    {
                        msgRes.text = "Overtime data can NOT be executed because more than 2 months";
                        msgRes.type = "E";
                    }
                    else
                    {
                        msgRes.type = "S";
                    }
                }
                else if (Convert.ToInt32(beginYear) < Convert.ToInt32(todayYear))
                {
                    // Start in an earlier year: today 20250105 minus begda 20241120 is 8985 and
                    // passes, while today 20250301 minus begda 20241101 is 9200 and is refused. A
                    // start year later than today's falls through both branches and keeps "S".
                    if (Convert.ToInt32(today8) - Convert.ToInt32(begda) >= 9000)
                    {
                        msgRes.text = "Overtime data can NOT be executed because more than 2 months";
                        msgRes.type = "E";
                    }
                    else
                    {
                        msgRes.type = "S";
                    }
                }                
            }
            #endregion

            #region Insert/Update Absence Check

            // This if and the Delete region below form one if/else-if chain, so at most one of
            // them runs, and both need absence_type in dataEntity.
            if (dataEntity.ContainsKey("absence_type") && mdType == "empmd0018" && itypeMode.ToString() == "Insert")
            {
                var abs_type = dataEntity["absence_type"].ToString();
                var emp_id = keyEntity["emp_id"].ToString();
                var BegDate8 = Converter.DateStrDB8ToDatetime(begda);
                var EndDate8 = Converter.DateStrDB8ToDatetime(endda);
                // dataEntity must also hold leave_quota and remaining_quota here, or the
                // Dictionary indexer throws KeyNotFoundException.
                var leaveQ = dataEntity["leave_quota"].ToString();
                var remainQ = dataEntity["remaining_quota"].ToString();

                var now8 = Converter.DatetimeToDateStrDB8(DateTime.Today);
                // Years come from the first four characters of the start date and of today's date.
                var tahunMasuk = Convert.ToInt32(begda.Substring(0, 4));
                var tahunSekarang = Convert.ToInt32(now8.Substring(0, 4));

                // An absence with the same type, employee, start date and end date already stored
                // is refused; an overlapping but differing range of the same type passes this
                // check.
                var checkingData = (from t in ent.hr_md_emp_md0018 where t.absence_type == abs_type && t.emp_id == emp_id && t.start_date == begda && t.end_date == endda select t).FirstOrDefault();
                if (checkingData != null)
                {
                    msgRes.text = "You Can NOT replace the existing data";
                    msgRes.type = "E";
                    return msgRes;
                }

                // An absence starting in an earlier calendar year than today is refused: begda
                // 20231228 with today in January 2024 fails even though it is only days back.
                if (tahunMasuk < tahunSekarang)
                {
                    msgRes.text = "You Can NOT absence for previous year";
                    msgRes.type = "E";
                    return msgRes;
                }

                // Runs whatever the deduction flag is, and before any quota is deducted, so a
                // refused Hajj absence takes no quota.
                if (abs_type == "3800" && itypeMode.ToString() == "Insert")
                {
                    // Any stored 3800 row for the employee in landscape "100" refuses another one,
                    // whatever its dates.
                    var emp = (from x in ent.hr_md_emp_md0018 where x.landscape == "100" && x.emp_id == emp_id && x.absence_type == "3800" select x).ToList();
                    if (emp.Count == 0)
                    {
                        msgRes.type = "S";
                    }
                    else
                    {
                        msgRes.text = "You've Been Already Using this Hajj Absence Type";
                        msgRes.type = "E";
                        return msgRes;
                    }

                    //hard code employee first entry date
                    var firstEntryDate = (from x in ent.hr_md_emp_md0002 where x.landscape == "100" && x.emp_id == emp_id && x.movement_type == "01" select x.start_date).FirstOrDefault();
                    // Service length is counted from the start date of the employee's
                    // movement_type "01" row to today.
                    var firstEntryDay = Converter.DateStrDB8ToDatetime(firstEntryDate);
                    var selisih = DateTime.Today - firstEntryDay;

                    // 365 days or fewer is refused, so an employee who entered 366 days ago
                    // passes.
                    if (selisih.TotalDays <= 365)
                    {
                        msgRes.text = "You are NOT allowed to use Hajj Absence type because Haven't work more than 365 Days ";
                        msgRes.type = "E";
                        return msgRes;
                    }
                    else
                    {
                        msgRes.type = "S";
                    }
                }

                // The deduction mode is the HR_TM_ABSENCE_DEDUCTION_TYPE row valid today, not on
                // the absence dates, while the type's quotadeduction flag decides whether quota is
                // touched. A flag other than "N" or "Y", or a mode other than 1, 2 or 3, leaves
                // the type set by the checks above.
                var quota_deduction = (from x in ent.base_cust_parameter where x.param == "HR_TM_ABSENCE_DEDUCTION_TYPE" && x.start_date.CompareTo(now8) <= 0 && x.end_date.CompareTo(now8) >= 0 select x.val1).FirstOrDefault();
                var flag_deduction = (from x in ent.base_cust_ref_absencetype where x.absencetype == abs_type select x.quotadeduction).FirstOrDefault();

                // Flag "N" only checks and writes nothing: the working days in the range must not
                // exceed the leave_quota number stored on the absence type itself. For example, 4
                // working days against a leave_quota of "3" is refused.
                if (flag_deduction == "N")
                {
                    var absence_format_employee = (from x in ent.base_cust_ref_absencetype where x.absencetype == abs_type select x.leave_quota).FirstOrDefault();

                    // Any exception in the schedule lookup, the count or int.Parse of leave_quota
                    // lands in the catch and is reported as a missing work schedule.
                    try
                    {
                        var ws_type = (from x in ent.hr_md_emp_md0025 where x.emp_id == emp_id && x.start_date.CompareTo(begda) <= 0 && x.end_date.CompareTo(endda) >= 0 select x.ws_type).FirstOrDefault();

                        if (ws_type != null)
                        {
                            // The cross join with day_type equality acts as an inner join on
                            // hr_tm_day_type, so only calendar dates whose day type is flagged
                            // WORK, for country IDN, between begda and endda inclusive, are
                            // counted.
                            var count3 = (from x in ent.hr_tm_workschedule_calender from y in ent.hr_tm_day_type where x.workschedule_type == ws_type

                                              //set country for date specified based on IDN as a default value 
                                              && x.country_id == "IDN"
                                              && x.datespecified.CompareTo(begda) >= 0
                                              && x.datespecified.CompareTo(endda) <= 0
                                              && x.day_type == y.day_type && y.flag == "WORK" select x.datespecified).Count();

                            if (count3 > int.Parse(absence_format_employee))
                            {
                                msgRes.text = "Your Remaining Leave Quota is NOT enough for this absence type";
                                msgRes.type = "E";
                            }
                            else if (count3 <= int.Parse(absence_format_employee))
                            {
                                msgRes.type = "S";
                            }
                        }
                        else
                        {
                            msgRes.text = "Your Work Schedule Type Has Not Been Created";
                            msgRes.type = "E";
                        }
                    }
                    catch
                    {
                        msgRes.text = "Your Work Schedule Type Has Not Been Created";
                        msgRes.type = "E";
                    }



                }
                else if (flag_deduction == "Y")
                {
                    // Mode 1 deducts from the quota row of the type's quota type whose deduction
                    // window covers the whole absence, and can borrow a shortfall from the
                    // following year's row.
                    if (quota_deduction == "1")
                    {
                        var quota_type = (from x in ent.hr_cust_tm_quota_type where x.absence_type == abs_type select x.quota_type).FirstOrDefault();

                        var dataQuota = (from x in ent.hr_md_emp_md0017 where x.absencetype == quota_type && x.emp_id == emp_id && x.start_deduction.CompareTo(begda) <= 0 && x.end_deduction.CompareTo(endda) >= 0 select x).FirstOrDefault();
                        // Without a covering quota row the call ends with "Absence Quota Has Not
                        // Been Created" and writes nothing.
                        if (dataQuota != null)
                        {
                            try
                            {
                                var ws_type = (from x in ent.hr_md_emp_md0025 where x.emp_id == emp_id && x.start_date.CompareTo(begda) <= 0 && x.end_date.CompareTo(endda) >= 0 select x.ws_type).FirstOrDefault();

                                if (ws_type != null)
                                {
                                    var count3 = (from x in ent.hr_tm_workschedule_calender from y in ent.hr_tm_day_type
                                                  where x.workschedule_type == ws_type && x.country_id == "IDN"
                                                      && x.datespecified.CompareTo(begda) >= 0
                                                      && x.datespecified.CompareTo(endda) <= 0
                                                      && x.day_type == y.day_type && y.flag == "WORK" select x.datespecified).Count();
                                    // Mode 1 may borrow from next year's quota. This branch is
                                    // taken when the working days reach or exceed what remains
                                    // (count3 >= remaining). With 3 remaining and 5 days, the
                                    // current row becomes 0 and next year's row loses 2. With 3
                                    // remaining and 3 days, the current row becomes 0 and next
                                    // year loses 0. Days beyond both years' quota are refused.
                                    if (count3 > int.Parse(dataQuota.remaining_quota) - 1)
                                    {
                                        // Next year's quota row is found by shifting both absence
                                        // dates forward one year and requiring a row whose
                                        // deduction window covers that shifted range. It is
                                        // looked up and checked before anything is written, so a
                                        // refused absence leaves both rows as they were.
                                        var cstdateny = Converter.DatetimeToDateStrDB8(BegDate8.AddYears(1));
                                        var cedateny = Converter.DatetimeToDateStrDB8(EndDate8.AddYears(1));
                                        // selisih is the shortfall taken from next year: 6 days
                                        // against 4 remaining gives 2. If next year has 1
                                        // remaining, new_qt is -1 and the absence is refused.
                                        var selisih = count3 - int.Parse(dataQuota.remaining_quota);
                                        try
                                        {
                                            // If no next-year row covers the shifted range, qt is
                                            // null and reading its remaining_quota throws, so the
                                            // catch reports that next year's quota has not been
                                            // created.
                                            var qt = (from x in ent.hr_md_emp_md0017 where x.absencetype == quota_type && x.emp_id == emp_id && x.start_deduction.CompareTo(cstdateny) <= 0 && x.end_deduction.CompareTo(cedateny) >= 0 select x).FirstOrDefault();
                                            var new_qt = int.Parse(qt.remaining_quota) - selisih;
                                            if (new_qt < 0)
                                            {
                                                msgRes.text = "Your Remaining Leave Quota is NOT enough for this absence type";
                                                msgRes.type = "E";
                                                return msgRes;
                                            }

                                            // The current row is emptied and next year's row
                                            // reduced, each followed by its own SaveChanges on the
                                            // same context.
                                            dataQuota.remaining_quota = "0";
                                            ent.SaveChanges();

                                            qt.remaining_quota = new_qt.ToString();
                                            ent.SaveChanges();

                                            msgRes.type = "S";
                                        }
                                        catch
                                        {
                                            msgRes.text = "Your Remaining Quota Next Year Has Not Been Created";
                                            msgRes.type = "E";
                                        }
                                    }
                                    else
                                    {
                                        // Enough remains: with 7 remaining and 3 working days, the
                                        // row is saved as 4.
                                        var tkt = int.Parse(dataQuota.remaining_quota) - count3;
                                        dataQuota.remaining_quota = tkt.ToString();
                                        ent.SaveChanges();

                                        msgRes.type = "S";
                                    }
                                }
                                else
                                {
                                    msgRes.text = "Your Work Schedule Type Has Not Been Created";
                                    msgRes.type = "E";
                                }
                            }
                            catch
                            {
                                // Any other exception in this branch, such as a non-numeric
                                // remaining_quota, is reported as a missing work schedule.
                                msgRes.text = "Your Work Schedule Type Has Not Been Created";
                                msgRes.type = "E";
                            }
                        }
                        else
                        {
                            msgRes.text = "Your Absence Quota Has Not Been Created";
                            msgRes.type = "E";
                        }
                    }
                    else if (quota_deduction == "2")
                    {
                        // Mode 2 counts only calendar dates with day_type "WDAY", not the WORK
                        // flag used by flag N and mode 1, and never borrows: the covering quota
                        // row must hold at least that many days.
                        var quota_type = (from x in ent.hr_cust_tm_quota_type where x.absence_type == abs_type select x.quota_type).FirstOrDefault();
                        var dataQuota = (from x in ent.hr_md_emp_md0017 where x.absencetype == quota_type && x.emp_id == emp_id && x.start_deduction.CompareTo(begda) <= 0 && x.end_deduction.CompareTo(endda) >= 0 select x).FirstOrDefault();
                        var ws_type = (from x in ent.hr_md_emp_md0025 where x.emp_id == emp_id && x.start_date.CompareTo(begda) <= 0 && x.end_date.CompareTo(endda) >= 0 select x.ws_type).FirstOrDefault();
                        var count = (from x in ent.hr_tm_workschedule_calender
                                     where x.workschedule_type == ws_type && x.day_type == "WDAY" && x.country_id == "IDN" && x.datespecified.CompareTo(begda) >= 0 && x.datespecified.CompareTo(endda) <= 0 select x.datespecified).Count();

                        // Without a schedule no day would be counted, so nothing would be deducted.
                        if (ws_type == null)
                        {
                            msgRes.text = "The employee has no work schedule. Please add the work schedule first.";
                            msgRes.type = "E";
                            return msgRes;
                        }

                        int counter = 0;
                        if (dataQuota != null)
                        {
                            // remaining_quota is stored as text and parsed with int.Parse before
                            // the comparison.
                            counter = int.Parse(dataQuota.remaining_quota);
                        }
                        else
                        {
                            msgRes.text = "MD 17 current time is NULL";
                            msgRes.type = "E";
                            return msgRes;
                        }

                        // For example, 6 WDAY dates against 5 remaining is refused, while 5
                        // against 5 leaves 0, written back as text.
                        if (count > counter)
                        {
                            msgRes.text = "Your Remaining Leave Quota is NOT enough for this absence type and please check regular/irregular payroll MANUALLY";
                            msgRes.type = "E";
                            return msgRes;
                        }

                        var total_minus = counter - count;

                        dataQuota.remaining_quota = total_minus.ToString();
                        ent.SaveChanges();

                        msgRes.type = "S";
                    }
                    else if (quota_deduction == "3")
                    {
                        // Mode 3 leaves the quota-type query unexecuted and joins on it, so a row
                        // of any quota type mapped to this absence type can match, and the first
                        // covering row is used.
                        var quota_type = (from x in ent.hr_cust_tm_quota_type where x.absence_type == abs_type select x.quota_type);

                        var dataQuota = (from t in ent.hr_md_emp_md0017 join q in quota_type on t.absencetype equals q
                                         where t.emp_id == emp_id && t.start_deduction.CompareTo(begda) <= 0 &&
                                               t.end_deduction.CompareTo(endda) >= 0
                                         select t).FirstOrDefault();

                        var ws_type = (from x in ent.hr_md_emp_md0025 where x.emp_id == emp_id && x.start_date.CompareTo(begda) <= 0 && x.end_date.CompareTo(endda) >= 0 select x.ws_type).FirstOrDefault();

                        // Mode 3 counts every date whose day type is not OFF, PH01 or PH02, which
                        // can include more dates than WDAY alone.
                        var count2 = (from x in ent.hr_tm_workschedule_calender
                                      where x.workschedule_type == ws_type && x.day_type != "OFF" && x.day_type != "PH01" && x.day_type != "PH02" && x.country_id == "IDN"
                                            && x.datespecified.CompareTo(begda) >= 0 && x.datespecified.CompareTo(endda) <= 0
                                      select x.datespecified).Count();

                        if (ws_type == null)
                        {
                            msgRes.text = "The employee has no work schedule. Please add the work schedule first.";
                            msgRes.type = "E";
                            return msgRes;
                        }

                        int counter2 = 0;
                        if (dataQuota != null)
                        {
                            counter2 = int.Parse(dataQuota.remaining_quota);
                        }
                        else
                        {
                            msgRes.text = "Absence Quota does not exist. Please add the absence quota type first!";
                            msgRes.type = "E";
                            return msgRes;
                        }

                        // For example, 8 counted dates with 10 remaining leaves 2, while 11 dates
                        // is refused.
                        if (count2 > counter2)
                        {
                            msgRes.text = "Your Remaining Leave Quota is NOT enough for this absence type and please check your Absence Quota.";
                            msgRes.type = "E";
                            return msgRes;
                        }

                        var total_min = counter2 - count2;

                        dataQuota.remaining_quota = total_min.ToString();
                        ent.SaveChanges();

                        msgRes.type = "S";
                    }
                }


            }
            #endregion

            #region Delete Absence Check
            else if (dataEntity.ContainsKey("absence_type") && mdType == "empmd0018" && itypeMode.ToString() == "Delete")
            {
                // Deleting an absence gives back the days it took. The days are recounted from the
                // current calendar and schedule using today's deduction mode, not read from what
                // the insert deducted, and only flag "Y" types change any row.
                var abs_type = dataEntity["absence_type"].ToString();
                var emp_id = keyEntity["emp_id"].ToString();
                var BegDate8 = Converter.DateStrDB8ToDatetime(begda);
                var EndDate8 = Converter.DateStrDB8ToDatetime(endda);
                var leaveQ = dataEntity["leave_quota"].ToString();
                var remainQ = dataEntity["remaining_quota"].ToString();

                var now8 = Converter.DatetimeToDateStrDB8(DateTime.Today);

                var quota_deduction = (from x in ent.base_cust_parameter where x.param == "HR_TM_ABSENCE_DEDUCTION_TYPE" && x.start_date.CompareTo(now8) <= 0 && x.end_date.CompareTo(now8) >= 0 select x.val1).FirstOrDefault();

                var flag_deduction = (from x in ent.base_cust_ref_absencetype where x.absencetype == abs_type select x.quotadeduction).FirstOrDefault();
                // Flag N types deducted nothing on insert, so nothing is given back.
                if (flag_deduction == "N")
                {
                    // do nothing
                }
                else if (flag_deduction == "Y")
                {
                    var quota_type = (from x in ent.hr_cust_tm_quota_type where x.absence_type == abs_type select x.quota_type);
                    var ws_type = (from x in ent.hr_md_emp_md0025 where x.emp_id == emp_id && x.start_date.CompareTo(begda) <= 0 && x.end_date.CompareTo(endda) >= 0 select x.ws_type).FirstOrDefault();

                    List<string> countQ = new List<string>();
                    // Mode 3 recounts dates not typed OFF, PH01 or PH02, as on its insert; every
                    // other mode, mode 1 included, recounts WDAY dates here.
                    if (quota_deduction == "3")
                    {
                        countQ = (from x in ent.hr_tm_workschedule_calender where x.workschedule_type == ws_type && x.day_type != "OFF" && x.day_type != "PH01" && x.day_type != "PH02" && x.country_id == "IDN" && x.datespecified.CompareTo(begda) >= 0 && x.datespecified.CompareTo(endda) <= 0 select x.datespecified).ToList();
                    }
                    else
                    {
                        countQ = (from x in ent.hr_tm_workschedule_calender where x.workschedule_type == ws_type && x.day_type == "WDAY" && x.country_id == "IDN" && x.datespecified.CompareTo(begda) >= 0 && x.datespecified.CompareTo(endda) <= 0 select x.datespecified).ToList();
                    }

                    var count = countQ.Count();

                    // The current row is found through the joined quota types, as in the mode 3
                    // insert, as the first row whose deduction window covers the absence.
                    var current_quota = (from t in ent.hr_md_emp_md0017
                                         join q in quota_type on t.absencetype equals q
                                         where t.emp_id == emp_id && t.start_deduction.CompareTo(begda) <= 0 &&
                                               t.end_deduction.CompareTo(endda) >= 0 select t).FirstOrDefault();

                    // original and remaining are read before any write. The branches below compare
                    // them, and the text test against "0" needs the stored value to be exactly
                    // "0".
                    string original = current_quota.original_quota.ToString();
                    string remaining = current_quota.remaining_quota.ToString();

                    if (quota_deduction == "1")
                    {
                        var cstdateny = Converter.DatetimeToDateStrDB8(BegDate8.AddYears(1));
                        var cedateny = Converter.DatetimeToDateStrDB8(EndDate8.AddYears(1));

                        var next_year_quota = (from t in ent.hr_md_emp_md0017 join q in quota_type on t.absencetype equals q
                                               where t.emp_id == emp_id && t.start_deduction.CompareTo(cstdateny) <= 0 && t.end_deduction.CompareTo(cedateny) >= 0 select t).FirstOrDefault();
                        // Next year's row is found by shifting both dates one year, the same way
                        // the mode 1 insert finds the row it borrowed from.
                        if (next_year_quota != null)
                        {
                            var original2 = next_year_quota.original_quota.ToString();
                            var remaining2 = next_year_quota.remaining_quota.ToString();

                            // A current remaining of "0" means the insert may have borrowed, and
                            // the amount borrowed is taken as next year's used days, original2
                            // minus remaining2. When remaining is "0" and remaining2 exceeds
                            // original2, neither branch writes.
                            if (remaining == "0" && Convert.ToInt32(remaining2) <= Convert.ToInt32(original2))
                            {
                                var subtract = Convert.ToInt32(original2) - Convert.ToInt32(remaining2);

                                // Next year has more used days than the absence: original2 12,
                                // remaining2 8 and 3 days give next year 11, and the current row
                                // stays 0.
                                if (subtract > count)
                                {
                                    var total2 = Convert.ToInt32(remaining2) + count;
                                    next_year_quota.remaining_quota = total2.ToString();
                                    ent.SaveChanges();
                                }
                                else if (subtract <= count)
                                {
                                    // Otherwise next year is refilled to its original and the rest
                                    // goes to the current row: original2 12, remaining2 10 and 5
                                    // days give next year 12 and current 3. This undoes an insert
                                    // with 3 remaining and 5 days.
                                    next_year_quota.remaining_quota = (Convert.ToInt32(remaining2) + subtract).ToString();
                                    ent.SaveChanges();

                                    var total4 = count - subtract;
                                    current_quota.remaining_quota = total4.ToString();
                                    ent.SaveChanges();
                                }
                            }
                            else if (remaining != "0")
                            {
                                // This absence borrowed nothing from next year, so its days go
                                // back to the current year whatever next year's remaining is.
                                current_quota.remaining_quota = (Convert.ToInt32(current_quota.remaining_quota) + count).ToString();
                                ent.SaveChanges();
                            }
                        }
                        else
                        {
                            // Without a next-year row, days are added back only when some of the
                            // current quota is used: 7 of 12 with 3 days becomes 10, while a row
                            // still at its original is left unchanged.
                            if (Convert.ToInt32(remaining) >= 0 && Convert.ToInt32(remaining) < Convert.ToInt32(original))
                            {
                                var total = (Convert.ToInt32(current_quota.remaining_quota) + count).ToString();
                                current_quota.remaining_quota = total;
                                ent.SaveChanges();
                            }
                        }
                    }
                    else if (quota_deduction == "2")
                    {
                        // Mode 2 restores by the same rule: 5 remaining of 12 with 4 recounted
                        // days becomes 9.
                        if (Convert.ToInt32(remaining) >= 0 && (Convert.ToInt32(remaining) < Convert.ToInt32(original)))
                        {
                            var total = (Convert.ToInt32(current_quota.remaining_quota) + count).ToString();
                            current_quota.remaining_quota = total;
                            ent.SaveChanges();
                        }

                    }
                    else if (quota_deduction == "3")
                    {
                        // Mode 3 uses the same rule, with its own wider day count from above.
                        if ((Convert.ToInt32(remaining) >= 0 && (Convert.ToInt32(remaining) < Convert.ToInt32(original))))
                        {
                            var total = (Convert.ToInt32(current_quota.remaining_quota) + count).ToString();
                            current_quota.remaining_quota = total;
                            ent.SaveChanges();
                        }
                    }
                }
            }
            #endregion
            // Reached when no check returned early; type holds what the last check that ran set,
            // or "S" if none did.
            return msgRes;
        }
    }
}
