using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    /// <summary>
    /// Finds the working day of an employee's schedule on keyDateStart: the calendar rows of the
    /// schedule type on that date, their day types, and whether a day type is a work day.
    /// </summary>
    public class WorkCalendarFilter
    {
        public ZentaRaEntities ent;
        public string emp_id;
        public string keyDateStart;
        public string keyDateEnd;
        public string startDate;
        public string WsType;
        public string DayType;

        public IEnumerable<hr_tm_workschedule_calender> GetCalendars(hr_md_emp_md0025 schedule)
        {
            return ent.hr_tm_workschedule_calender
                .Where(c => c.workschedule_type == schedule.ws_type && c.datespecified == keyDateStart).ToList();
        }

        public IEnumerable<hr_tm_day_type> GetDayTypes(EmployeeCalendarPair<hr_md_emp_md0025, hr_tm_workschedule_calender> pair)
        {
            string dayType = pair.cc.day_type;
            return ent.hr_tm_day_type.Where(d => d.day_type == dayType).ToList();
        }

        public bool MatchesWorkDay(CalendarDayPair<EmployeeCalendarPair<hr_md_emp_md0025, hr_tm_workschedule_calender>, hr_tm_day_type> pair)
        {
            return pair.d.flag != null && pair.d.flag.ToLower() == "work";
        }
    }

    /// <summary>
    /// A schedule row b with one of its calendar rows cc.
    /// </summary>
    public class EmployeeCalendarPair<TEmployee, TCalendar>
    {
        public TEmployee b;
        public TCalendar cc;

        public EmployeeCalendarPair(TEmployee b, TCalendar cc)
        {
            this.b = b;
            this.cc = cc;
        }
    }

    /// <summary>
    /// A schedule-calendar pair a with one of its day types d.
    /// </summary>
    public class CalendarDayPair<TPair, TDay>
    {
        public TPair a;
        public TDay d;

        public CalendarDayPair(TPair a, TDay d)
        {
            this.a = a;
            this.d = d;
        }
    }
}
