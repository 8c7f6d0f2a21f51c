/*
 * Plain entity classes, one per database table, which ZentaRaEntities finds through its ObjectSet
 * properties and maps by class name. None of them report their own changes. A class with more than
 * one [Key] property gets a composite key, and Column(Order) gives each part's position; Entity
 * Framework needs that order to build the model. Dates and most values are strings, so any date
 * arithmetic or numeric check means parsing first. Text comparison orders dates by time only when
 * every value has the same fixed width, as the yyyyMMdd form the example uses (20240101,
 * 99991231). Nullable decimal and int columns read a missing value as null, not 0.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// Keyed by message_id and lang, so one message_id can hold one text per language. A lookup by
    /// message_id alone can return several rows.
    /// </summary>
    public class base_cust_message
    {
        [Key, Column(Order = 0)] public string message_id { get; set; }
        [Key, Column(Order = 1)] public string lang { get; set; }
        public string message_text { get; set; }
    }

    /// <summary>
    /// Every column is part of the key, so a row holds no data beyond its identity. The same param
    /// can appear several times with different values or periods. Entity Framework does not let a
    /// tracked entity's key property change, so changing any of these four means deleting the row
    /// and adding a new one.
    /// </summary>
    public class base_cust_parameter
    {
        [Key, Column(Order = 0)] public string param { get; set; }
        [Key, Column(Order = 1)] public string val1 { get; set; }
        /// <summary>
        /// The period bounds are strings. Range tests such as start_date &lt;= day &lt;= end_date
        /// order correctly only when all values share the same fixed-width form.
        /// </summary>
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
    }

    /// <summary>
    /// There is one row per absencetype. quotadeduction and leave_quota are free strings with no
    /// key of their own.
    /// </summary>
    public class base_cust_ref_absencetype
    {
        [Key, Column(Order = 0)] public string absencetype { get; set; }
        public string quotadeduction { get; set; }
        public string leave_quota { get; set; }
    }

    /// <summary>
    /// Keyed by landscape and code. acc_length is a string, so a length check against an account
    /// number has to parse it first.
    /// </summary>
    public class base_cust_ref_bankid
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string code { get; set; }
        public string acc_length { get; set; }
    }

    /// <summary>
    /// There is one row per landscape, holding only its description.
    /// </summary>
    public class base_cust_ref_companycode
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        public string description { get; set; }
    }

    /// <summary>
    /// These are settings per landscape: one value string for each landscape and param pair.
    /// </summary>
    public class base_sys_param
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string param { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Keyed by landscape, code and validity period, so one code can have several dated versions.
    /// min_amount and max_amount are nullable, so a missing bound reads as null and not as 0.
    /// </summary>
    public class hr_cu0300
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string code { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string description { get; set; }
        public string valuation { get; set; }
        public decimal? min_amount { get; set; }
        public decimal? max_amount { get; set; }
        public string amt_range_msg_type { get; set; }
    }

    /// <summary>
    /// A dated value for each landscape and pay_param, with the same four-part key shape as
    /// hr_cu0300.
    /// </summary>
    public class hr_cu0307
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string pay_param { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Keyed by md_type, movement_type and task_type. The other columns are not part of the key.
    /// start_reminder, end_reminder and date_of_task are non-nullable ints, so Entity Framework
    /// fails to load any row where those columns are NULL. The task fields share their names with
    /// hr_md_emp_md0052, where date_of_task is a string.
    /// </summary>
    public class hr_cust_autofill_reminder
    {
        [Key, Column(Order = 0)] public string md_type { get; set; }
        [Key, Column(Order = 1)] public string movement_type { get; set; }
        [Key, Column(Order = 2)] public string task_type { get; set; }
        public string reason { get; set; }
        public string employee_status { get; set; }
        public string employee_type { get; set; }
        public string employee_subtype { get; set; }
        public string job { get; set; }
        public int start_reminder { get; set; }
        public int end_reminder { get; set; }
        public int date_of_task { get; set; }
        public string task_status { get; set; }
        public string remark { get; set; }
        public string pic1 { get; set; }
        public string pic2 { get; set; }
        public string pic3 { get; set; }
        public string pic4 { get; set; }
    }

    /// <summary>
    /// Keyed by md_type, movement_type and wt_generated. Here number and amount are both decimal?,
    /// while in hr_md_emp_md0004 and hr_md_emp_md0005 amount is a string, so copying a value
    /// between them needs a conversion.
    /// </summary>
    public class hr_cust_autofill_wagetype
    {
        [Key, Column(Order = 0)] public string md_type { get; set; }
        [Key, Column(Order = 1)] public string movement_type { get; set; }
        [Key, Column(Order = 2)] public string wt_generated { get; set; }
        public string reason { get; set; }
        public string employee_status { get; set; }
        public string employee_type { get; set; }
        public string employee_subtype { get; set; }
        public string job { get; set; }
        public string industry { get; set; }
        public string pay_area { get; set; }
        public string pay_class { get; set; }
        public string pay_scale { get; set; }
        public decimal? number { get; set; }
        public decimal? amount { get; set; }
        public string flag { get; set; }
        public string currency { get; set; }
    }

    /// <summary>
    /// Keyed by pay_grad and period, with no landscape column. min and max are non-nullable
    /// decimals, so NULL in either column makes the row fail to load.
    /// </summary>
    public class hr_cust_cmpstn_salary_range
    {
        [Key, Column(Order = 0)] public string pay_grad { get; set; }
        [Key, Column(Order = 1)] public string start_date { get; set; }
        [Key, Column(Order = 2)] public string end_date { get; set; }
        public decimal min { get; set; }
        public decimal max { get; set; }
    }

    /// <summary>
    /// One row per landscape and md_type. table_name names the table that holds that md type's
    /// data, and timeconstraint names its rule. The example inserts empmd0002 → hr_md_emp_md0002
    /// with N2 and leaves the other columns NULL, which these string properties accept.
    /// </summary>
    public class hr_cust_md_conf
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string md_type { get; set; }
        public string table_name { get; set; }
        public string md_sub_fieldname { get; set; }
        public string timeconstraint { get; set; }
        public string app_cat { get; set; }
        public string payroll { get; set; }
    }

    /// <summary>
    /// Refines hr_cust_md_conf for one value of a sub field, with its own timeconstraint. The key
    /// adds mdsub_fieldvalue to landscape and md_type.
    /// </summary>
    public class hr_cust_md_conf_sub
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string md_type { get; set; }
        [Key, Column(Order = 2)] public string mdsub_fieldvalue { get; set; }
        public string timeconstraint { get; set; }
        public string obj_indentity_permit { get; set; }
    }

    /// <summary>
    /// The @ lets the C# keyword serve as a name, so the property and its column are both called
    /// class. gen_id_executed is nullable, so an unset flag reads as null, not false.
    /// </summary>
    public class hr_cust_orm_o_catalog
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string @class { get; set; }
        public string last_id { get; set; }
        public bool? gen_id_executed { get; set; }
        public string dll_name_gen_id { get; set; }
        public string class_name_gen_id { get; set; }
        public string method_name_gen_id { get; set; }
    }

    /// <summary>
    /// One row for each landscape, class, rel_type and rel_class. The two timeconstraint columns
    /// hold one rule for each direction of the relation.
    /// </summary>
    public class hr_cust_orm_obj_rel_possible
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string @class { get; set; }
        [Key, Column(Order = 2)] public string rel_type { get; set; }
        [Key, Column(Order = 3)] public string rel_class { get; set; }
        public string timeconstraint_up_down { get; set; }
        public string timeconstraint_down_up { get; set; }
    }

    /// <summary>
    /// A key-only pair: each row links one absence_type to one quota_type, and an absence type may
    /// appear with several quota types.
    /// </summary>
    public class hr_cust_tm_quota_type
    {
        [Key, Column(Order = 0)] public string absence_type { get; set; }
        [Key, Column(Order = 1)] public string quota_type { get; set; }
    }

    /// <summary>
    /// Uses the same key as hr_md_emp_md0002 (landscape, emp_id and period) but holds only position
    /// and the change stamps.
    /// </summary>
    public class hr_md_app_md0002
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string position { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// The table the example saves into. start_date and end_date are part of the key, so ending a
    /// saved period on another day replaces the row rather than updating it. Each period of an
    /// employee is a separate row.
    /// </summary>
    public class hr_md_emp_md0002
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string movement_type { get; set; }
        public string reason { get; set; }
        public string employee_status { get; set; }
        public string employee_type { get; set; }
        public string employee_subtype { get; set; }
        public string job { get; set; }
        public string position { get; set; }
        public string payroll_group { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// The same landscape, emp_id and period key as hr_md_emp_md0002, with pay and bank columns.
    /// bank_id is a plain string; no relation to hr_cust_ref_bankid is declared here.
    /// </summary>
    public class hr_md_emp_md0003
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string pay_industry { get; set; }
        public string pay_area { get; set; }
        public string pay_class { get; set; }
        public string pay_grade { get; set; }
        public string bank_id { get; set; }
        public string bank_account { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// wage_type sits in the key between emp_id and the period, so each wage type of an employee
    /// has its own periods. number is decimal?, but amount is a string.
    /// </summary>
    public class hr_md_emp_md0004
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string wage_type { get; set; }
        [Key, Column(Order = 3)] public string start_date { get; set; }
        [Key, Column(Order = 4)] public string end_date { get; set; }
        public decimal? number { get; set; }
        public string amount { get; set; }
        public string flag { get; set; }
        public string currency { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// The same columns, types and key as hr_md_emp_md0004.
    /// </summary>
    public class hr_md_emp_md0005
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string wage_type { get; set; }
        [Key, Column(Order = 3)] public string start_date { get; set; }
        [Key, Column(Order = 4)] public string end_date { get; set; }
        public decimal? number { get; set; }
        public string amount { get; set; }
        public string flag { get; set; }
        public string currency { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// Per-employee periods whose payment_up_to, retro_date and correction_status are all strings.
    /// </summary>
    public class hr_md_emp_md0015
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string payment_up_to { get; set; }
        public string retro_date { get; set; }
        public string correction_status { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// time_start and time_end are strings, while duration is a nullable decimal.
    /// </summary>
    public class hr_md_emp_md0016
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string time_start { get; set; }
        public string time_end { get; set; }
        public decimal? duration { get; set; }
        public string day_before_flag { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// This class spells the key part absencetype. hr_md_emp_md0018 calls it absence_type, and a
    /// query or filter by property name must use each class's own spelling.
    /// </summary>
    public class hr_md_emp_md0017
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string absencetype { get; set; }
        [Key, Column(Order = 3)] public string start_date { get; set; }
        [Key, Column(Order = 4)] public string end_date { get; set; }
        public string start_deduction { get; set; }
        public string end_deduction { get; set; }
        public string original_quota { get; set; }
        public string remaining_quota { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// Keyed by absence_type and period, with the quotas held as strings.
    /// </summary>
    public class hr_md_emp_md0018
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string absence_type { get; set; }
        [Key, Column(Order = 3)] public string start_date { get; set; }
        [Key, Column(Order = 4)] public string end_date { get; set; }
        public string leave_quota { get; set; }
        public string remaining_quota { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// Holds only a time window (time_start and time_end as strings) for each employee period.
    /// </summary>
    public class hr_md_emp_md0019
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string time_start { get; set; }
        public string time_end { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// ws_type is the only data column for each employee period.
    /// </summary>
    public class hr_md_emp_md0025
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string start_date { get; set; }
        [Key, Column(Order = 3)] public string end_date { get; set; }
        public string ws_type { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// The key part is called seq here, but loan_seq in hr_md_emp_md0033 and hr_md_emp_md0034, so
    /// code shared across these tables must map the name.
    /// </summary>
    public class hr_md_emp_md0032
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string loan_type { get; set; }
        [Key, Column(Order = 3)] public string seq { get; set; }
        [Key, Column(Order = 4)] public string start_date { get; set; }
        [Key, Column(Order = 5)] public string end_date { get; set; }
        public decimal? amount { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// The six-part key includes loan_type and loan_seq. amount is a nullable decimal.
    /// </summary>
    public class hr_md_emp_md0033
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string loan_type { get; set; }
        [Key, Column(Order = 3)] public string loan_seq { get; set; }
        [Key, Column(Order = 4)] public string start_date { get; set; }
        [Key, Column(Order = 5)] public string end_date { get; set; }
        public decimal? amount { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// Same columns, types and key as hr_md_emp_md0033.
    /// </summary>
    public class hr_md_emp_md0034
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string loan_type { get; set; }
        [Key, Column(Order = 3)] public string loan_seq { get; set; }
        [Key, Column(Order = 4)] public string start_date { get; set; }
        [Key, Column(Order = 5)] public string end_date { get; set; }
        public decimal? amount { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// Every column except the change stamps is part of the key, so a row only records that a
    /// loan_type and seq exist for a period.
    /// </summary>
    public class hr_md_emp_md0035
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string loan_type { get; set; }
        [Key, Column(Order = 3)] public string seq { get; set; }
        [Key, Column(Order = 4)] public string start_date { get; set; }
        [Key, Column(Order = 5)] public string end_date { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// The task fields match hr_cust_autofill_reminder by name, but here date_of_task is a string,
    /// not an int.
    /// </summary>
    public class hr_md_emp_md0052
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string emp_id { get; set; }
        [Key, Column(Order = 2)] public string task_type { get; set; }
        [Key, Column(Order = 3)] public string start_date { get; set; }
        [Key, Column(Order = 4)] public string end_date { get; set; }
        public string date_of_task { get; set; }
        public string task_status { get; set; }
        public string remark { get; set; }
        public string pic1 { get; set; }
        public string pic2 { get; set; }
        public string pic3 { get; set; }
        public string pic4 { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// An eight-part key: landscape, class and object, the direction and type of the relation, seq,
    /// and the period. The related class and object are non-key columns.
    /// </summary>
    public class hr_md_orm_relationship
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string @class { get; set; }
        [Key, Column(Order = 2)] public string @object { get; set; }
        [Key, Column(Order = 3)] public string rel_dir { get; set; }
        [Key, Column(Order = 4)] public string rel_type { get; set; }
        /// <summary>
        /// seq is an int, unlike the string key parts, so it orders numerically: 2 sorts before 10.
        /// </summary>
        [Key, Column(Order = 5)] public int seq { get; set; }
        [Key, Column(Order = 6)] public string start_date { get; set; }
        [Key, Column(Order = 7)] public string end_date { get; set; }
        public string rel_class { get; set; }
        public string rel_object { get; set; }
        /// <summary>
        /// version and status are nullable ints, so rows with NULL in these columns still load.
        /// </summary>
        public int? version { get; set; }
        public int? status { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
    }

    /// <summary>
    /// One row per day_type. Times and daily_wh are strings, so working-hour sums need parsing.
    /// </summary>
    public class hr_tm_day_type
    {
        [Key, Column(Order = 0)] public string day_type { get; set; }
        public string flag { get; set; }
        public string start_time { get; set; }
        public string end_time { get; set; }
        public string start_break { get; set; }
        public string end_break { get; set; }
        public string daily_wh { get; set; }
    }

    /// <summary>
    /// Keyed by time_event and reference_check. message_type gives the message type for that pair.
    /// </summary>
    public class hr_tm_time_collision
    {
        [Key, Column(Order = 0)] public string time_event { get; set; }
        [Key, Column(Order = 1)] public string reference_check { get; set; }
        public string message_type { get; set; }
    }

    /// <summary>
    /// One day_type per workschedule_type, country_id and datespecified. The date is a string key,
    /// so it can only be matched by exact text.
    /// </summary>
    public class hr_tm_workschedule_calender
    {
        [Key, Column(Order = 0)] public string workschedule_type { get; set; }
        [Key, Column(Order = 1)] public string country_id { get; set; }
        [Key, Column(Order = 2)] public string datespecified { get; set; }
        public string day_type { get; set; }
    }

    /// <summary>
    /// A key-only list of payroll groups for each landscape.
    /// </summary>
    public class hr_tr_payroll_group_maintenance
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        [Key, Column(Order = 1)] public string payroll_group { get; set; }
    }

    /// <summary>
    /// One row per landscape, holding the two strings key_1 and key_2.
    /// </summary>
    public class sys_dk
    {
        [Key, Column(Order = 0)] public string landscape { get; set; }
        public string key_1 { get; set; }
        public string key_2 { get; set; }
    }
}
