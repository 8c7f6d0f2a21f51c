/*
 * Builds the Entity Framework model at run time from the entity classes, with no mapping file, and
 * serves it as an ObjectContext over SQLite. The first constructor call runs BuildWorkspace
 * through the shared Lazy. BuildWorkspace installs the SQLite provider configuration and registers
 * the type of each ObjectSet property. It then compiles the model over a short-lived connection
 * and keeps only the resulting MetadataWorkspace. Each later context reuses that workspace with a
 * new SQLiteConnection. Both the EntityConnection and the context are told they own their
 * connections, so disposing the context closes them.
 */
using System;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Common;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.Linq;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// The HR database as an ObjectContext: one ObjectSet per table, each entity set named as its
    /// table. The database is the SQLite file of the connection string "ZentaRaEntities", made
    /// from schema.sql.
    /// </summary>
    public partial class ZentaRaEntities : ObjectContext
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a function defaults to thread-safe execution, so the model is
        /// built once even when contexts are first created on several threads. If BuildWorkspace
        /// throws, the exception is cached, and every later construction rethrows it.
        /// </summary>
        private static readonly Lazy<MetadataWorkspace> workspace = new Lazy<MetadataWorkspace>(BuildWorkspace);

        /// <summary>
        /// Each instance opens nothing itself: it wraps a new store connection that Entity
        /// Framework opens when a query or save needs it.
        /// </summary>
        public ZentaRaEntities()
            : base(new EntityConnection(workspace.Value, new SQLiteConnection(ConnectionString), true), true)
        {
            // The built model has one entity container. Naming it as default lets
            // CreateObjectSet<T>() resolve sets without a container prefix; Single() throws if
            // that count ever differs.
            DefaultContainerName = workspace.Value.GetItems<EntityContainer>(DataSpace.CSpace).Single().Name;
            // The entities are plain classes that don't report their changes, so changes are
            // detected before every save, also one made with SaveOptions.None.
            SavingChanges += (sender, e) => DetectChanges();
        }

        /// <summary>
        /// Read again on every call, so the config file must contain an entry named ZentaRaEntities
        /// before the first context is built.
        /// </summary>
        private static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["ZentaRaEntities"].ConnectionString; }
        }

        // The model is built once from the entity classes below and kept, so every new context
        // shares its metadata.
        private static MetadataWorkspace BuildWorkspace()
        {
            // Entity Framework locks its configuration once first used in a process. This call
            // therefore has to come before any other EF use, which is why it starts the one-time
            // build.
            DbConfiguration.SetConfiguration(new SQLiteConfiguration());
            DbModelBuilder builder = new DbModelBuilder();
            // Without these two conventions, set and table names would be pluralized. They would
            // then no longer equal the class names that both the tables and the ObjectSet
            // properties use.
            builder.Conventions.Remove<PluralizingEntitySetNameConvention>();
            builder.Conventions.Remove<PluralizingTableNameConvention>();
            // Only public properties whose type is ObjectSet<T> are picked up. Adding a table
            // therefore needs a new entity class plus a property at the end of this class.
            foreach (var set in typeof(ZentaRaEntities).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(ObjectSet<>)))
            {
                // The generic argument is the entity class. Its [Key] and Column(Order) attributes
                // become the mapped key.
                builder.RegisterEntityType(set.PropertyType.GetGenericArguments()[0]);
            }
            // The connection lets the builder choose the SQLite provider manifest; both it and the
            // temporary context are disposed once the workspace is taken.
            using (SQLiteConnection connection = new SQLiteConnection(ConnectionString))
            using (ObjectContext context = builder.Build(connection).Compile().CreateObjectContext<ObjectContext>(connection))
            {
                // The workspace stays valid after this context is disposed, and every instance
                // shares it.
                return context.MetadataWorkspace;
            }
        }

        /// <summary>
        /// Registers SQLite with Entity Framework in code instead of through the config file.
        /// </summary>
        private class SQLiteConfiguration : DbConfiguration
        {
            public SQLiteConfiguration()
            {
                // Both invariant names get a factory, so a connection or model that refers to
                // either name resolves to SQLite.
                SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
                SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
                // The SQL-generating services come from the EF6 factory but are registered under
                // the plain name. A SQLiteConnection reports System.Data.SQLite, so that is the
                // name EF uses to look up services for this model.
                SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            }
        }

        /// <summary>
        /// Each getter returns a new ObjectSet, but all of them belong to this context and share
        /// its change tracking. Each property name matches its class name.
        /// </summary>
        public ObjectSet<base_cust_message> base_cust_message { get { return CreateObjectSet<base_cust_message>(); } }
        public ObjectSet<base_cust_parameter> base_cust_parameter { get { return CreateObjectSet<base_cust_parameter>(); } }
        public ObjectSet<base_cust_ref_absencetype> base_cust_ref_absencetype { get { return CreateObjectSet<base_cust_ref_absencetype>(); } }
        public ObjectSet<base_cust_ref_bankid> base_cust_ref_bankid { get { return CreateObjectSet<base_cust_ref_bankid>(); } }
        public ObjectSet<base_cust_ref_companycode> base_cust_ref_companycode { get { return CreateObjectSet<base_cust_ref_companycode>(); } }
        public ObjectSet<base_sys_param> base_sys_param { get { return CreateObjectSet<base_sys_param>(); } }
        public ObjectSet<hr_cu0300> hr_cu0300 { get { return CreateObjectSet<hr_cu0300>(); } }
        public ObjectSet<hr_cu0307> hr_cu0307 { get { return CreateObjectSet<hr_cu0307>(); } }
        public ObjectSet<hr_cust_autofill_reminder> hr_cust_autofill_reminder { get { return CreateObjectSet<hr_cust_autofill_reminder>(); } }
        public ObjectSet<hr_cust_autofill_wagetype> hr_cust_autofill_wagetype { get { return CreateObjectSet<hr_cust_autofill_wagetype>(); } }
        public ObjectSet<hr_cust_cmpstn_salary_range> hr_cust_cmpstn_salary_range { get { return CreateObjectSet<hr_cust_cmpstn_salary_range>(); } }
        public ObjectSet<hr_cust_md_conf> hr_cust_md_conf { get { return CreateObjectSet<hr_cust_md_conf>(); } }
        public ObjectSet<hr_cust_md_conf_sub> hr_cust_md_conf_sub { get { return CreateObjectSet<hr_cust_md_conf_sub>(); } }
        public ObjectSet<hr_cust_orm_o_catalog> hr_cust_orm_o_catalog { get { return CreateObjectSet<hr_cust_orm_o_catalog>(); } }
        public ObjectSet<hr_cust_orm_obj_rel_possible> hr_cust_orm_obj_rel_possible { get { return CreateObjectSet<hr_cust_orm_obj_rel_possible>(); } }
        public ObjectSet<hr_cust_tm_quota_type> hr_cust_tm_quota_type { get { return CreateObjectSet<hr_cust_tm_quota_type>(); } }
        public ObjectSet<hr_md_app_md0002> hr_md_app_md0002 { get { return CreateObjectSet<hr_md_app_md0002>(); } }
        public ObjectSet<hr_md_emp_md0002> hr_md_emp_md0002 { get { return CreateObjectSet<hr_md_emp_md0002>(); } }
        public ObjectSet<hr_md_emp_md0003> hr_md_emp_md0003 { get { return CreateObjectSet<hr_md_emp_md0003>(); } }
        public ObjectSet<hr_md_emp_md0004> hr_md_emp_md0004 { get { return CreateObjectSet<hr_md_emp_md0004>(); } }
        public ObjectSet<hr_md_emp_md0005> hr_md_emp_md0005 { get { return CreateObjectSet<hr_md_emp_md0005>(); } }
        public ObjectSet<hr_md_emp_md0015> hr_md_emp_md0015 { get { return CreateObjectSet<hr_md_emp_md0015>(); } }
        public ObjectSet<hr_md_emp_md0016> hr_md_emp_md0016 { get { return CreateObjectSet<hr_md_emp_md0016>(); } }
        public ObjectSet<hr_md_emp_md0017> hr_md_emp_md0017 { get { return CreateObjectSet<hr_md_emp_md0017>(); } }
        public ObjectSet<hr_md_emp_md0018> hr_md_emp_md0018 { get { return CreateObjectSet<hr_md_emp_md0018>(); } }
        public ObjectSet<hr_md_emp_md0019> hr_md_emp_md0019 { get { return CreateObjectSet<hr_md_emp_md0019>(); } }
        public ObjectSet<hr_md_emp_md0025> hr_md_emp_md0025 { get { return CreateObjectSet<hr_md_emp_md0025>(); } }
        public ObjectSet<hr_md_emp_md0032> hr_md_emp_md0032 { get { return CreateObjectSet<hr_md_emp_md0032>(); } }
        public ObjectSet<hr_md_emp_md0033> hr_md_emp_md0033 { get { return CreateObjectSet<hr_md_emp_md0033>(); } }
        public ObjectSet<hr_md_emp_md0034> hr_md_emp_md0034 { get { return CreateObjectSet<hr_md_emp_md0034>(); } }
        public ObjectSet<hr_md_emp_md0035> hr_md_emp_md0035 { get { return CreateObjectSet<hr_md_emp_md0035>(); } }
        public ObjectSet<hr_md_emp_md0052> hr_md_emp_md0052 { get { return CreateObjectSet<hr_md_emp_md0052>(); } }
        public ObjectSet<hr_md_orm_relationship> hr_md_orm_relationship { get { return CreateObjectSet<hr_md_orm_relationship>(); } }
        public ObjectSet<hr_tm_day_type> hr_tm_day_type { get { return CreateObjectSet<hr_tm_day_type>(); } }
        public ObjectSet<hr_tm_time_collision> hr_tm_time_collision { get { return CreateObjectSet<hr_tm_time_collision>(); } }
        public ObjectSet<hr_tm_workschedule_calender> hr_tm_workschedule_calender { get { return CreateObjectSet<hr_tm_workschedule_calender>(); } }
        public ObjectSet<hr_tr_payroll_group_maintenance> hr_tr_payroll_group_maintenance { get { return CreateObjectSet<hr_tr_payroll_group_maintenance>(); } }
        public ObjectSet<sys_dk> sys_dk { get { return CreateObjectSet<sys_dk>(); } }
    }
}
