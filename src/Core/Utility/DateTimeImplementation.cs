using System;
using System.Globalization;
using SoldeVex.Core.Utility.Interfaces;

namespace SoldeVex.Core.Utility.Interfaces
{
    /// <summary>
    /// Conversions between DateTime and the numeric and text date forms of the database.
    /// </summary>
    public interface IDateTimeInterface
    {
        int DateTimeToSAPDate(DateTime dateTime);
        DateTime SAPDateToDateTime(int sapDate);
        string DatetimeToDateStrDB14(DateTime dateTime);
    }
}

namespace SoldeVex.Core.Utility.Implementations
{
    public class DateTimeImplementation : IDateTimeInterface
    {
        /// <summary>
        /// The date as the number yyyyMMdd, for example 20240315.
        /// </summary>
        public int DateTimeToSAPDate(DateTime dateTime)
        {
            return dateTime.Year * 10000 + dateTime.Month * 100 + dateTime.Day;
        }

        public DateTime SAPDateToDateTime(int sapDate)
        {
            return new DateTime(sapDate / 10000, sapDate / 100 % 100, sapDate % 100);
        }

        public string DatetimeToDateStrDB14(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}
