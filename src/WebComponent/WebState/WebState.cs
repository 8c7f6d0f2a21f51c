using System.Collections.Generic;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.WebState
{
    /// <summary>
    /// State kept between the calls of one application.
    /// </summary>
    public class WebState
    {
        /// <summary>
        /// Named values that stay until they are replaced or removed.
        /// </summary>
        public static readonly SessionVariables SessionVars = new SessionVariables();
    }

    public class SessionVariables
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// The value stored under key, or null when there is none.
        /// </summary>
        public object this[string key]
        {
            get
            {
                lock (values)
                {
                    object value;
                    return values.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                lock (values)
                {
                    values[key] = value;
                }
            }
        }

        public void Remove(string key)
        {
            lock (values)
            {
                values.Remove(key);
            }
        }
    }
}
