-- The HR database for SQLite, one table per entity of ZentaRaEntities plus base_sys_action_method.
PRAGMA journal_mode=WAL;

CREATE TABLE base_cust_message (
    message_id varchar(20) NOT NULL,
    lang varchar(2) NOT NULL,
    message_text nvarchar(255) NULL,
    PRIMARY KEY (message_id, lang)
);

CREATE TABLE base_cust_parameter (
    param varchar(30) NOT NULL,
    val1 varchar(50) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    PRIMARY KEY (param, val1, start_date, end_date)
);

CREATE TABLE base_cust_ref_absencetype (
    absencetype varchar(4) NOT NULL,
    quotadeduction varchar(1) NULL,
    leave_quota varchar(5) NULL,
    PRIMARY KEY (absencetype)
);

CREATE TABLE base_cust_ref_bankid (
    landscape varchar(3) NOT NULL,
    code varchar(10) NOT NULL,
    acc_length varchar(3) NULL,
    PRIMARY KEY (landscape, code)
);

CREATE TABLE base_cust_ref_companycode (
    landscape varchar(3) NOT NULL,
    description nvarchar(100) NULL,
    PRIMARY KEY (landscape)
);

CREATE TABLE base_sys_action_method (
    landscape varchar(3) NOT NULL,
    region_exec varchar(30) NOT NULL,
    seq int NOT NULL,
    dll_name varchar(100) NULL,
    namespace varchar(100) NULL,
    class_name varchar(100) NULL,
    method_name varchar(100) NULL,
    method_desc nvarchar(255) NULL,
    PRIMARY KEY (landscape, region_exec, seq)
);

CREATE TABLE base_sys_param (
    landscape varchar(3) NOT NULL,
    param varchar(50) NOT NULL,
    value nvarchar(255) NULL,
    PRIMARY KEY (landscape, param)
);

CREATE TABLE hr_cu0300 (
    landscape varchar(3) NOT NULL,
    code varchar(4) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    description nvarchar(100) NULL,
    valuation varchar(1) NULL,
    min_amount decimal(15,2) NULL,
    max_amount decimal(15,2) NULL,
    amt_range_msg_type varchar(1) NULL,
    PRIMARY KEY (landscape, code, start_date, end_date)
);

CREATE TABLE hr_cu0307 (
    landscape varchar(3) NOT NULL,
    pay_param varchar(30) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    value varchar(50) NULL,
    PRIMARY KEY (landscape, pay_param, start_date, end_date)
);

CREATE TABLE hr_cust_autofill_reminder (
    md_type varchar(10) NOT NULL,
    movement_type varchar(2) NOT NULL,
    task_type varchar(10) NOT NULL,
    reason varchar(2) NULL,
    employee_status varchar(2) NULL,
    employee_type varchar(2) NULL,
    employee_subtype varchar(2) NULL,
    job varchar(10) NULL,
    start_reminder int NOT NULL,
    end_reminder int NOT NULL,
    date_of_task int NOT NULL,
    task_status varchar(2) NULL,
    remark nvarchar(255) NULL,
    pic1 varchar(10) NULL,
    pic2 varchar(10) NULL,
    pic3 varchar(10) NULL,
    pic4 varchar(10) NULL,
    PRIMARY KEY (md_type, movement_type, task_type)
);

CREATE TABLE hr_cust_autofill_wagetype (
    md_type varchar(10) NOT NULL,
    movement_type varchar(2) NOT NULL,
    wt_generated varchar(4) NOT NULL,
    reason varchar(2) NULL,
    employee_status varchar(2) NULL,
    employee_type varchar(2) NULL,
    employee_subtype varchar(2) NULL,
    job varchar(10) NULL,
    industry varchar(10) NULL,
    pay_area varchar(10) NULL,
    pay_class varchar(10) NULL,
    pay_scale varchar(10) NULL,
    number decimal(15,2) NULL,
    amount decimal(15,2) NULL,
    flag varchar(1) NULL,
    currency varchar(3) NULL,
    PRIMARY KEY (md_type, movement_type, wt_generated)
);

CREATE TABLE hr_cust_cmpstn_salary_range (
    pay_grad varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    min decimal(15,2) NOT NULL,
    max decimal(15,2) NOT NULL,
    PRIMARY KEY (pay_grad, start_date, end_date)
);

CREATE TABLE hr_cust_md_conf (
    landscape varchar(3) NOT NULL,
    md_type varchar(10) NOT NULL,
    table_name varchar(50) NULL,
    md_sub_fieldname varchar(30) NULL,
    timeconstraint varchar(2) NULL,
    app_cat varchar(5) NULL,
    payroll varchar(1) NULL,
    PRIMARY KEY (landscape, md_type)
);

CREATE TABLE hr_cust_md_conf_sub (
    landscape varchar(3) NOT NULL,
    md_type varchar(10) NOT NULL,
    mdsub_fieldvalue varchar(20) NOT NULL,
    timeconstraint varchar(2) NULL,
    obj_indentity_permit varchar(1) NULL,
    PRIMARY KEY (landscape, md_type, mdsub_fieldvalue)
);

CREATE TABLE hr_cust_orm_o_catalog (
    landscape varchar(3) NOT NULL,
    class varchar(2) NOT NULL,
    last_id varchar(10) NULL,
    gen_id_executed bit NULL,
    dll_name_gen_id varchar(100) NULL,
    class_name_gen_id varchar(100) NULL,
    method_name_gen_id varchar(100) NULL,
    PRIMARY KEY (landscape, class)
);

CREATE TABLE hr_cust_orm_obj_rel_possible (
    landscape varchar(3) NOT NULL,
    class varchar(2) NOT NULL,
    rel_type varchar(3) NOT NULL,
    rel_class varchar(2) NOT NULL,
    timeconstraint_up_down varchar(2) NULL,
    timeconstraint_down_up varchar(2) NULL,
    PRIMARY KEY (landscape, class, rel_type, rel_class)
);

CREATE TABLE hr_cust_tm_quota_type (
    absence_type varchar(4) NOT NULL,
    quota_type varchar(4) NOT NULL,
    PRIMARY KEY (absence_type, quota_type)
);

CREATE TABLE hr_md_app_md0002 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    position varchar(10) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0002 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    movement_type varchar(2) NULL,
    reason varchar(2) NULL,
    employee_status varchar(2) NULL,
    employee_type varchar(2) NULL,
    employee_subtype varchar(2) NULL,
    job varchar(10) NULL,
    position varchar(10) NULL,
    payroll_group varchar(5) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0003 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    pay_industry varchar(10) NULL,
    pay_area varchar(10) NULL,
    pay_class varchar(10) NULL,
    pay_grade varchar(10) NULL,
    bank_id varchar(10) NULL,
    bank_account varchar(30) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0004 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    wage_type varchar(4) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    number decimal(15,2) NULL,
    amount varchar(100) NULL,
    flag varchar(1) NULL,
    currency varchar(3) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, wage_type, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0005 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    wage_type varchar(4) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    number decimal(15,2) NULL,
    amount varchar(100) NULL,
    flag varchar(1) NULL,
    currency varchar(3) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, wage_type, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0015 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    payment_up_to varchar(6) NULL,
    retro_date varchar(8) NULL,
    correction_status varchar(1) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0016 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    time_start varchar(4) NULL,
    time_end varchar(4) NULL,
    duration decimal(5,2) NULL,
    day_before_flag varchar(1) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0017 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    absencetype varchar(4) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    start_deduction varchar(8) NULL,
    end_deduction varchar(8) NULL,
    original_quota varchar(5) NULL,
    remaining_quota varchar(5) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, absencetype, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0018 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    absence_type varchar(4) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    leave_quota varchar(5) NULL,
    remaining_quota varchar(5) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, absence_type, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0019 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    time_start varchar(4) NULL,
    time_end varchar(4) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0025 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    ws_type varchar(10) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0032 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    loan_type varchar(4) NOT NULL,
    seq varchar(5) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    amount decimal(15,2) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, loan_type, seq, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0033 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    loan_type varchar(4) NOT NULL,
    loan_seq varchar(5) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    amount decimal(15,2) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, loan_type, loan_seq, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0034 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    loan_type varchar(4) NOT NULL,
    loan_seq varchar(5) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    amount decimal(15,2) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, loan_type, loan_seq, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0035 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    loan_type varchar(4) NOT NULL,
    seq varchar(5) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, loan_type, seq, start_date, end_date)
);

CREATE TABLE hr_md_emp_md0052 (
    landscape varchar(3) NOT NULL,
    emp_id varchar(10) NOT NULL,
    task_type varchar(10) NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    date_of_task varchar(8) NULL,
    task_status varchar(2) NULL,
    remark nvarchar(255) NULL,
    pic1 varchar(10) NULL,
    pic2 varchar(10) NULL,
    pic3 varchar(10) NULL,
    pic4 varchar(10) NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, emp_id, task_type, start_date, end_date)
);

CREATE TABLE hr_md_orm_relationship (
    landscape varchar(3) NOT NULL,
    class varchar(2) NOT NULL,
    object varchar(10) NOT NULL,
    rel_dir varchar(1) NOT NULL,
    rel_type varchar(3) NOT NULL,
    seq int NOT NULL,
    start_date varchar(8) NOT NULL,
    end_date varchar(8) NOT NULL,
    rel_class varchar(2) NULL,
    rel_object varchar(10) NULL,
    version int NULL,
    status int NULL,
    user_change varchar(20) NULL,
    last_change varchar(14) NULL,
    PRIMARY KEY (landscape, class, object, rel_dir, rel_type, seq, start_date, end_date)
);

CREATE TABLE hr_tm_day_type (
    day_type varchar(4) NOT NULL,
    flag varchar(4) NULL,
    start_time varchar(4) NULL,
    end_time varchar(4) NULL,
    start_break varchar(4) NULL,
    end_break varchar(4) NULL,
    daily_wh varchar(5) NULL,
    PRIMARY KEY (day_type)
);

CREATE TABLE hr_tm_time_collision (
    time_event varchar(4) NOT NULL,
    reference_check varchar(4) NOT NULL,
    message_type varchar(1) NULL,
    PRIMARY KEY (time_event, reference_check)
);

CREATE TABLE hr_tm_workschedule_calender (
    workschedule_type varchar(10) NOT NULL,
    country_id varchar(3) NOT NULL,
    datespecified varchar(8) NOT NULL,
    day_type varchar(4) NULL,
    PRIMARY KEY (workschedule_type, country_id, datespecified)
);

CREATE TABLE hr_tr_payroll_group_maintenance (
    landscape varchar(3) NOT NULL,
    payroll_group varchar(5) NOT NULL,
    PRIMARY KEY (landscape, payroll_group)
);

CREATE TABLE sys_dk (
    landscape varchar(3) NOT NULL,
    key_1 varchar(255) NULL,
    key_2 varchar(255) NULL,
    PRIMARY KEY (landscape)
);
