using System;
using System.Globalization;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Util
{
    /// <summary>
    /// Conversions between DateTime and the database's date strings (DB8 yyyyMMdd, DB14
    /// yyyyMMddHHmmss), and of input values to the types of entity properties.
    /// </summary>
    public class Converter
    {
        public static string DatetimeToDateStrDB8(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static string DatetimeToDateStrDB14(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        public static DateTime DateStrDB8ToDatetime(string dateStr)
        {
            return DateTime.ParseExact(dateStr, "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static DateTime DateStrDB14ToDatetime(string dateStr)
        {
            return DateTime.ParseExact(dateStr, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value converted to type, or to the underlying type of a nullable type. Null stays
        /// null, and a value that already has the type is returned as it is.
        /// </summary>
        public static object ChangeType(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || target.IsInstanceOfType(value))
                return value;
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
