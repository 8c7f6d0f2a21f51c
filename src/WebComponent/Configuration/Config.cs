using System.Configuration;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration
{
    /// <summary>
    /// Settings of the application, read from its configuration file.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// The landscape (client) the application works in: the app setting "Landscape".
        /// </summary>
        public static string Landscape
        {
            get { return ConfigurationManager.AppSettings["Landscape"]; }
        }

        /// <summary>
        /// The connection string of the application database: "applicationSt".
        /// </summary>
        public static string applicationSt
        {
            get { return ConfigurationManager.ConnectionStrings["applicationSt"].ConnectionString; }
        }
    }
}
