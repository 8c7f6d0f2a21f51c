/*
 * Checks an employee's proposed time entry (overtime, attendance or absence, chosen by collType)
 * against records already stored for the same dates. The outcome is reported only through
 * res.Message: "OK", or a text prefixed "E#" or "W#". Each check takes its message type from the
 * first hr_tm_time_collision row that matches an event code and a reference code, and a found
 * overlap ends the method only when that type is "E" or "W". For overtime, the code also resolves
 * the work schedule, calendar day and day type to build the working window, and extends absences
 * that cross midnight. It then compares the entry with the absence span and the working-day end,
 * and finally with the working window. Dates and HHmm times are compared as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.Core.Utility.Interfaces;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.Core.Utility.Implementations;
using System.Web;
using System.Linq.Expressions;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using System.Security;
using System.Security.Cryptography;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public partial class SystData
    {
        //function validate collision
        public static SolreraResultBisnisModel ValidateTimeCollision(ZentaRaEntities ent, string dayBeforeFlag, string emp_id, string keyDateStart, string keyDateEnd, string time_start, string time_end, CollisionType collType)
        {
            // Only the Overtime branch uses this converter. It turns digit date strings into
            // DateTime values and DateTime values back into fourteen-digit strings.
            IDateTimeInterface dateTimeIM = new DateTimeImplementation();
            SolreraResultBisnisModel res = new SolreraResultBisnisModel();
            // Result is set to Success here and never changed, so callers must read the E# or W#
            // prefix of Message to tell an error or a warning from a pass.
            res.Result = ResultType.Success;

            string inputTimeStart = string.Empty;
            string inputTimeEnd = string.Empty;
            string startDate = string.Empty;
            // endDate starts as keyDateStart, and the Overtime branch assigns it the same value
            // again, so the entry's end time is always built on the start date before any day
            // shift.
            string endDate = keyDateStart;
            string WsType = string.Empty;
            string DayType = string.Empty;
            string start_time = string.Empty;
            string end_time = string.Empty;
            string start_break = string.Empty;
            string end_break = string.Empty;
            string daily_wh = string.Empty;
            // These defaults are read only when the day type flag is "work", and in that case both
            // are replaced from the day type's start and end times.
            DateTime workingTimeStart = DateTime.Now;
            DateTime workingTimeEnd = DateTime.Now;
            // Starting from an empty string keeps the later flag.ToLower() calls working when no
            // day type was found.
            string flag = "";


            // case Overtime
            if (collType == CollisionType.Overtime)
            {
                // Overtime builds its times on one calendar date, keyDateStart. keyDateEnd is used
                // only by the record overlap queries and the final string comparisons.
                inputTimeStart = time_start;
                inputTimeEnd = time_end;
                startDate = keyDateStart;
                endDate = keyDateStart;

                // get work schedule

                if (!string.IsNullOrEmpty(inputTimeStart))
                {
                    // Finds the schedule assignment whose inclusive start_date to end_date range
                    // contains the entry date, with the bounds compared as strings.
                    var queryableWS = from a in ent.hr_md_emp_md0025
                                      where ((a.start_date.CompareTo(startDate) <= 0 && a.end_date.CompareTo(startDate) >= 0) && a.emp_id == emp_id)
                                      select a;

                    // With several matching rows, First takes whichever row the unordered query
                    // returns. With none, WsType stays empty and the calendar and day type lookups
                    // are skipped.
                    if (queryableWS.Count() > 0)
                    {
                        hr_md_emp_md0025 wsData = queryableWS.First();
                        WsType = wsData.ws_type;
                    }
                }

                if (!string.IsNullOrEmpty(WsType)) 
                {
                    // The calendar row for this schedule type on keyDateStart supplies the day
                    // type used next.
                    var queryableWSCalender = from a in ent.hr_tm_workschedule_calender
                                                where (a.workschedule_type == WsType && a.datespecified == keyDateStart)
                                                select a;
                    if (queryableWSCalender.Count() > 0)
                   {
                       hr_tm_workschedule_calender wscData = queryableWSCalender.First();
                       DayType = wscData.day_type;
                   }
                }


                if (!string.IsNullOrEmpty(DayType)) 
                {
                    var queryableDayType = from a in ent.hr_tm_day_type
                                         where (a.day_type == DayType)
                                         select a;
                    // If no day type row matches, flag stays empty and no working window is built,
                    // so the final working-schedule test is skipped.
                    if (queryableDayType.Count() > 0)
                    {
                        hr_tm_day_type dayTypeData = queryableDayType.First();
                        flag = dayTypeData.flag;
                        start_time = dayTypeData.start_time;
                        end_time = dayTypeData.end_time;
                        start_break = dayTypeData.start_break;
                        end_break = dayTypeData.end_break;
                        daily_wh = dayTypeData.daily_wh;

                        // startDate goes through Convert.ToInt32 before conversion, so it must
                        // hold only digits.
                        DateTime workDate = dateTimeIM.SAPDateToDateTime(Convert.ToInt32(startDate));
                        if (flag.ToLower() == "work" )
                        {
                            // start_time and end_time are read as HHmm, with the hour in the first
                            // two characters and the minutes in the next two. For example, "0730"
                            // gives 07:30 on workDate.
                            workingTimeStart = new DateTime(workDate.Year,workDate.Month,workDate.Day,Convert.ToInt32(start_time.Substring(0,2)),Convert.ToInt32(start_time.Substring(2,2)),0);
                            workingTimeEnd = new DateTime(workDate.Year, workDate.Month, workDate.Day, Convert.ToInt32(end_time.Substring(0, 2)), Convert.ToInt32(end_time.Substring(2, 2)), 0);
                        }
                    }
                }

                // mencari std Datetime start date
                DateTime tempDate = dateTimeIM.SAPDateToDateTime(Convert.ToInt32(startDate));
                // The entry's own times use the same HHmm layout. The start is placed on startDate
                // and the end on endDate, which both equal keyDateStart at this point.
                int hrStart = Convert.ToInt32(inputTimeStart.Substring(0, 2));
                int minStart = Convert.ToInt32(inputTimeStart.Substring(2, 2));
                DateTime inputTimeStart_DateTime = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day, hrStart, minStart, 0);

                // mencari end Datetime end date
                DateTime tempDate2 = dateTimeIM.SAPDateToDateTime(Convert.ToInt32(endDate));
                int hrEnd = Convert.ToInt32(inputTimeEnd.Substring(0, 2));
                int minEnd = Convert.ToInt32(inputTimeEnd.Substring(2, 2));
                DateTime inputTimeEnd_DateTime = new DateTime(tempDate2.Year, tempDate2.Month, tempDate2.Day, hrEnd, minEnd, 0);

                // With dayBeforeFlag "1" the end belongs to the next day. For example, a 2200
                // start with a 0200 end becomes 22:00 to 02:00 the following day, not an end
                // before the start. keyDateEnd is rewritten to that next day so the later overlap
                // queries and string comparisons use it.
                if (dayBeforeFlag == "1")
                {
                    inputTimeEnd_DateTime = inputTimeEnd_DateTime.AddDays(1);


                    keyDateEnd = global::SoldeVex.ZentaRa.Product.HR.WebComponent.Util.Converter.DatetimeToDateStrDB8(inputTimeEnd_DateTime);
                }

                double durasiInput = inputTimeEnd_DateTime.Subtract(inputTimeStart_DateTime).TotalHours;

                double dailywh = 0;

                if (!string.IsNullOrEmpty(daily_wh))
                {
                    dailywh = Convert.ToDouble(daily_wh);
                }


                // && binds tighter than ||, so the date test reads "range holds keyDateStart or
                // range holds keyDateEnd", all inside the emp_id test. A record lying strictly
                // between the two dates and touching neither is not matched.
                var queryableOT = from a in ent.hr_md_emp_md0018
                                  where (a.emp_id == emp_id && (a.start_date.CompareTo(keyDateStart) <= 0 
                                  && a.end_date.CompareTo(keyDateStart) >= 0 || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)))
                                  select a;

                // Validate with Collision Time Attendance And Absence
                string flagValue = (from a in ent.hr_tm_time_collision
                                          where (a.time_event == "0016" && a.reference_check == "0018")
                                          select a.message_type).FirstOrDefault();
                // Any matching record with rule type "E" or "W" ends the method with that message.
                // With another type, or no rule row, the method goes on to the absence checks
                // without setting Message.
                if (queryableOT.Count() > 0)
                {
       
                    if (flagValue == "E")
                    {
                        res.Message = "E# Overtime collision with Absence";
                        return res;

                    } 
                    else if(flagValue == "W")
                    { 
                        res.Message  = "W# Overtime collision with Absence";
                        return res;
                    }
                }
                else { res.Message = "OK"; }

                //**start validate
                //validate with absence
                var queryableOTAbsence = from a in ent.hr_md_emp_md0019
                                      where (a.emp_id == emp_id && a.start_date.CompareTo(keyDateStart) <= 0 
                                      && a.end_date.CompareTo(keyDateStart) >= 0) 
                                      select a;

                // The rows are loaded and copied into new objects, so the end-date shift below
                // changes only the copies and never the queried entities.
                var queryableOTAbsenceTemp = queryableOTAbsence.ToList();
                var listAbsence = new List<hr_md_emp_md0019>();

                foreach (hr_md_emp_md0019 item in queryableOTAbsenceTemp)
                {
                    hr_md_emp_md0019 copy = new hr_md_emp_md0019();

                    copy.start_date = item.start_date;
                    copy.end_date = item.end_date;
                    copy.time_start = item.time_start;
                    copy.time_end = item.time_end;
                    // A start time at or after the end time is treated as an absence running past
                    // midnight. For example, time_start "2200" with time_end "0600" moves end_date
                    // one day later. Equal times are treated the same way.
                    if (item.time_start.CompareTo(item.time_end) >= 0)
                    {
                        // The date, the HHmm time and "00" seconds are joined into the string the
                        // DB14 converter parses, and one day is added before the result is cut
                        // back to a date string.
                        DateTime dt = Converter.DateStrDB14ToDatetime(item.end_date + item.time_end + "00").AddDays(1);
                        copy.end_date = Converter.DatetimeToDateStrDB8(dt);
                    }

                    listAbsence.Add(copy);

                }


                // mencari midnight
                var queryableMidnight = from a in ent.hr_md_emp_md0025
                                           where (a.emp_id == emp_id && (a.start_date.CompareTo(keyDateStart) <= 0
                                           && a.end_date.CompareTo(keyDateStart) >= 0))
                                           select a;

                // The filter object carries the lookup inputs used by GetCalendars, GetDayTypes
                // and MatchesWorkDay in the query below.
                WorkCalendarFilter calendarFilter = new WorkCalendarFilter();
                calendarFilter.ent = ent;
                calendarFilter.emp_id = emp_id;
                calendarFilter.keyDateStart = keyDateStart;
                calendarFilter.keyDateEnd = keyDateEnd;
                calendarFilter.startDate = startDate;
                calendarFilter.WsType = WsType;
                calendarFilter.DayType = DayType;

                // Each schedule row is expanded to its calendar rows, and each pair to its day
                // types. Pairs failing MatchesWorkDay are dropped, and the end_time of the first
                // remaining day type is taken, or null when nothing remains.
                string workDayEnd = queryableMidnight.ToList()
                    .SelectMany(b => calendarFilter.GetCalendars(b), (b, cc) => new EmployeeCalendarPair<hr_md_emp_md0025, hr_tm_workschedule_calender>(b, cc))
                    .SelectMany(a => calendarFilter.GetDayTypes(a), (a, d) => new CalendarDayPair<EmployeeCalendarPair<hr_md_emp_md0025, hr_tm_workschedule_calender>, hr_tm_day_type>(a, d))
                    .Where(a => calendarFilter.MatchesWorkDay(a))
                    .Select(a => a.d.end_time).FirstOrDefault();

                // Date and time are concatenated so that one string comparison orders by date and
                // then by time. With no absences, the result is null.
                string earliestAbsenceStart = (from a in listAbsence
                                                     orderby a.start_date, a.time_start
                                                     select a.start_date + a.time_start).FirstOrDefault();


                // The latest end uses the midnight-adjusted end_date of the copies, so an
                // overnight absence counts as ending on the following day.
                string latestAbsenceEnd = (from a in listAbsence
                                          orderby a.end_date descending, a.time_end descending
                                          select a.end_date + a.time_end).FirstOrDefault();
                // This rule row, event "0016" against check "0019", sets the message type for
                // every absence-related rejection below.
                var queryableOTAbsenceValidation = from a in ent.hr_tm_time_collision
                                 where (a.time_event == "0016" && a.reference_check == "0019")
                                 select a.message_type;
                string flagAbsence = queryableOTAbsenceValidation.FirstOrDefault();

                // No absence covers the entry date. An "E" or "W" rule ends the method here;
                // otherwise the null values pass through the checks below.
                if ((earliestAbsenceStart == null || latestAbsenceEnd == null))
                {
                    if (flagAbsence == "E")
                    {
                        res.Message = "E# Overtime does not intersect with Attendance";
                        return res;
                    } 
                    else if (flagAbsence == "W")
                    {
                        res.Message = "W# Overtime does not intersect with Attendance";
                        return res;
                    }
                }
                // This rejects an entry that starts at or before the working-day end, and also an
                // entry where the latest absence ends at or before the end of the entry. With no
                // absence on the day (the block above has returned unless no rule is set), the
                // absence tests here and below are false.
                if ((keyDateStart + workDayEnd).CompareTo(keyDateStart + time_start) >= 0 || latestAbsenceEnd?.CompareTo(keyDateEnd + time_end) <= 0)
                {
                    // If no working day matched, workDayEnd is null and the concatenation is just
                    // keyDateStart. That string sorts before keyDateStart plus time_start, so the
                    // first half of the test is false.
                    if (flagAbsence == "E")
                    {
                        res.Message = "E# Overtime does not intersect with Attendance";
                        return res;
                    }
                    else if (flagAbsence == "W")
                    {
                        res.Message = "W# Overtime does not intersect with Attendance";
                        return res;
                    }
                }


                // OK only when the latest absence end lies at or after both the start and the end
                // of the entry.
                if (latestAbsenceEnd?.CompareTo(keyDateStart + time_start) >= 0 && latestAbsenceEnd?.CompareTo(keyDateEnd + time_end) >= 0)
                {
                    // Reaching this point sets "OK", replacing any message an earlier step left.
                    res.Message = "OK";
                }
                else
                {
                    // With no absence, latestAbsenceEnd is null, the test above is false, and this
                    // branch runs. A rule type other than "E" or "W" lets the method continue to
                    // the working-window test.
                    if (flagAbsence == "E")
                    {
                        res.Message = "E# Overtime does not intersect with Attendance";
                        return res;
                    }
                    else if (flagAbsence == "W")
                    {
                        res.Message = "W# Overtime does not intersect with Attendance";
                        return res;
                    }
                }


                // ** end validate


                if (flag.ToLower() == "work")
                {
                    // Both sides are compared as fourteen-digit numbers, which orders them the
                    // same way as the DateTime values. A collision is counted when the start or
                    // the end of the entry falls inside the inclusive working window, or when the
                    // entry covers the whole window.
                    if (Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(workingTimeStart)) <= Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(inputTimeStart_DateTime))
                        && Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(workingTimeEnd)) >= Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(inputTimeStart_DateTime))
                        ||
                        Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(workingTimeStart)) <= Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(inputTimeEnd_DateTime))
                        && Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(workingTimeEnd)) >= Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(inputTimeEnd_DateTime))
                        ||
                        Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(inputTimeStart_DateTime)) <= Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(workingTimeStart))
                        && Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(inputTimeEnd_DateTime)) >= Convert.ToInt64(dateTimeIM.DatetimeToDateStrDB14(workingTimeEnd))
                        )
                    {
                        // This looks up the same event and check pair as the first overtime rule,
                        // so the record overlap and the working-window collision share one message
                        // type.
                        string flagWorking = (from a in ent.hr_tm_time_collision
                                              where (a.time_event == "0016" && a.reference_check == "0018")
                                              select a.message_type).FirstOrDefault();

                        if (flagWorking == "E")
                        {
                            res.Message = "E# Overtime  collision with Working Schedule";
                            return res;
                        }
                        else if (flagWorking == "W")
                        {
                            res.Message = "W# Overtime  collision with Working Schedule";
                            return res;
                        }

                    }
                    else { res.Message = "OK"; }
                } else { res.Message = "OK"; }
                
            }

            #region Attendance
            // case Attendance
            if (collType == CollisionType.Attendance)
            {
                // The overlap query and operator grouping are the same as in the overtime record
                // check, applied to the attendance entry's key dates.
                var queryableAtt = from a in ent.hr_md_emp_md0018
                                  where (a.emp_id == emp_id && (a.start_date.CompareTo(keyDateStart) <= 0
                                  && a.end_date.CompareTo(keyDateStart) >= 0 || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)))
                                  select a;

                // Validate with Collision Time Attendance And Absence

                var queryableAttA = from a in ent.hr_tm_time_collision
                                            where (a.time_event == "0019" && a.reference_check == "0018")
                                            select a.message_type;
                string flagAttA = queryableAttA.FirstOrDefault();

                // Message stays unset when a record overlaps but the rule row is missing or holds
                // another type.
                if (queryableAtt.Count() > 0)
                {
            
                        if (flagAttA == "E")
                        {
                            res.Message = "E# Attendance collision with absence";
                            return res;

                        } 
                        else if (flagAttA == "W")
                        {
                            res.Message = "W# Attendance collision with absence";
                            return res;
                        }

                
                } else { res.Message = "OK"; }
            }
            #endregion


            #region Absence
            // case Absence
            if (collType == CollisionType.Absence)
            {

                // ** start validate
                // validate collision with Absence
                var queryableAbsence = from a in ent.hr_md_emp_md0019
                                       where (a.emp_id == emp_id && (a.start_date.CompareTo(keyDateStart) <= 0
                                       && a.end_date.CompareTo(keyDateStart) >= 0 || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)))
                                       select a;

                // The rule for event "0018" against check "0019" decides how overlaps with the
                // records queried just above are reported.
                string flagAbsenceA = (from a in ent.hr_tm_time_collision
                                          where (a.time_event == "0018" && a.reference_check == "0019")
                                          select a.message_type).FirstOrDefault();
                if (queryableAbsence.Count() > 0)
                {
                        if (flagAbsenceA == "E")
                        {
                            res.Message = "E# Absence collision with attendance";
                            return res;

                        }
                        else if (flagAbsenceA == "W")
                        {
                            res.Message = "W# Absence collision with attendance";
                            return res;
                        }


                } else { res.Message = "OK"; }

                // Validate Collision Absence with OT
                var queryableAbsenceOT = from a in ent.hr_md_emp_md0016
                                      where (a.emp_id == emp_id && (a.start_date.CompareTo(keyDateStart) <= 0
                                      && a.end_date.CompareTo(keyDateStart) >= 0 || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)))
                                      select a;

                // A second rule pair, "0018" against "0016", decides how overlaps with md0016
                // records are reported, and its messages reuse the wording of the first check.
                string flagAbsenceOT = (from a in ent.hr_tm_time_collision
                                          where (a.time_event == "0018" && a.reference_check == "0016")
                                          select a.message_type).FirstOrDefault();
                // This check runs only when the first check did not return, and its "OK" replaces
                // any earlier message.
                if (queryableAbsenceOT.Count() > 0)
            {
                    if (flagAbsenceOT == "E")
                    {
                        res.Message = "E# Absence collision with attendance";
                        return res;

                    }
                    else if (flagAbsenceOT == "W")
                    {
                        res.Message = "W# Absence collision with attendance";
                        return res;
                    }

            } else { res.Message = "OK"; }
                // **end validate


            }
            #endregion

            // Any path that did not return early ends here with Result still Success and Message
            // holding "OK" or whatever the last check left.
            return res;
        }

    }
}
