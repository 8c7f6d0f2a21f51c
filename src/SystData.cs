/*
 * Declares the collision kinds Overtime, Attendance and Absence, along with the shared part of the
 * partial SystData class: a static logger and a public empty constructor.
 */
using System.Reflection;
using System.Data.SqlClient;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using log4net;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.Core.Utility;



namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public enum CollisionType
    {
        Overtime,
        Attendance,
        Absence
    }
    public partial class SystData
    {
        /// <summary>
        /// GetCurrentMethod here returns the static initializer, so the logger is named after
        /// SystData.
        /// </summary>
        static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public SystData() { }
    }
}
