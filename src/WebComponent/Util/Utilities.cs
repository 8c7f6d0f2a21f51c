using System;
using System.Linq;
using System.Reflection;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Util
{
    public class Utilities
    {
        /// <summary>
        /// A new object of the entity's type, not attached to any context, with the values of all
        /// its properties copied.
        /// </summary>
        public static object CreateDuplication(object entity)
        {
            object copy = Activator.CreateInstance(entity.GetType());
            foreach (PropertyInfo prop in entity.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                prop.SetValue(copy, prop.GetValue(entity, null), null);
            }
            return copy;
        }

        /// <summary>
        /// Whether the two objects hold equal values in every named field, leaving out the fields
        /// listed in excludeFields.
        /// </summary>
        public static bool DataEqual(object data1, object data2, string[] fields, string[] excludeFields)
        {
            foreach (string field in fields.Except(excludeFields))
            {
                PropertyInfo prop1 = data1.GetType().GetProperty(field);
                PropertyInfo prop2 = data2.GetType().GetProperty(field);
                object value1 = prop1 == null ? null : prop1.GetValue(data1, null);
                object value2 = prop2 == null ? null : prop2.GetValue(data2, null);
                if (!Equals(value1, value2))
                    return false;
            }
            return true;
        }
    }
}
