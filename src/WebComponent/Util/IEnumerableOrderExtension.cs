using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Util
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    public static class IEnumerableOrderExtension
    {
        /// <summary>
        /// Sorts by the property named column: by its numeric value when isNumeric is set (so
        /// "10" comes after "9"), otherwise by the value itself. A source already ordered keeps
        /// its order, and this column orders within it, as in an ORDER BY list.
        /// </summary>
        public static IEnumerable<T> OrderNumeric<T>(this IEnumerable<T> source, string column, SortDirection direction, bool isNumeric)
        {
            PropertyInfo prop = typeof(T).GetProperty(column);
            Func<T, object> key = x => prop.GetValue(x, null);
            if (isNumeric)
                key = x => decimal.Parse(prop.GetValue(x, null).ToString(), CultureInfo.InvariantCulture);
            IOrderedEnumerable<T> ordered = source as IOrderedEnumerable<T>;
            if (ordered != null)
                return direction == SortDirection.Descending ? ordered.ThenByDescending(key) : ordered.ThenBy(key);
            return direction == SortDirection.Descending ? source.OrderByDescending(key) : source.OrderBy(key);
        }
    }
}
