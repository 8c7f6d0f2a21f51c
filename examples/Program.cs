/*
 * Builds a fresh example database from schema.sql and maps md type empmd0002 to table
 * hr_md_emp_md0002 under rule N2. It then saves two periods for employee E0001 through SystData,
 * reads them back sorted by start date and prints them. The configuration row is written and its
 * connection closed before either save runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Example
{
    /// <summary>
    /// The caller's part: a new database, the configuration of one md type, two periods of one
    /// employee saved under its time constraint, and the periods read back.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "example.db");
            // File.Delete does not throw for a missing file. Leftover -wal and -shm files from an
            // earlier run would otherwise sit beside the new database.
            foreach (string suffix in new[] { "", "-wal", "-shm" })
                File.Delete(file + suffix);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                // The whole script runs as one command, so schema.sql may hold several statements.
                new SQLiteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), conn).ExecuteNonQuery();
                // Organisational assignments (empmd0002) are kept in hr_md_emp_md0002 under rule N2:
                // periods don't overlap, and a new one ends the period it starts in.
                SQLiteCommand conf = new SQLiteCommand("INSERT INTO hr_cust_md_conf (landscape, md_type, table_name, timeconstraint) VALUES (@landscape, @md_type, @table_name, @timeconstraint)", conn);
                conf.Parameters.AddWithValue("@landscape", "100");
                conf.Parameters.AddWithValue("@md_type", "empmd0002");
                conf.Parameters.AddWithValue("@table_name", "hr_md_emp_md0002");
                conf.Parameters.AddWithValue("@timeconstraint", "N2");
                conf.ExecuteNonQuery();
            }

            // The second start, 20240701, falls inside the first period, 20240101 to 99991231, so
            // this second save is the overlap case that rule N2 handles.
            Save("20240101", "P100");
            Save("20240701", "P200");

            SolreraResult response = new SolreraResult();
            int count;
            // Filters on landscape 100 and employee E0001 and returns four columns. Ascending
            // start_date works as text because each date has the fixed form yyyyMMdd.
            SystData.SelectEntity("hr_md_emp_md0002", new Dictionary<string, object> { { "landscape", "100" }, { "emp_id", "E0001" } }, false,
                new[] { "start_date", "end_date", "position", "user_change" }, new[] { "start_date" }, SortDirection.Ascending, false, out count, ref response);
            Console.WriteLine(count + " periods of employee E0001:");
            // The loop expects data to be an ArrayList of rows, each a dictionary keyed by the
            // requested column names.
            foreach (Dictionary<string, object> row in (ArrayList)response.data)
                Console.WriteLine("  " + row["start_date"] + " - " + row["end_date"] + "  position " + row["position"] + ", saved by " + row["user_change"]);
        }

        private static void Save(string startDate, string position)
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "landscape", "100" }, { "emp_id", "E0001" }, { "start_date", startDate }, { "end_date", "99991231" }, { "position", position }
            };
            SolreraResult response = new SolreraResult();
            SystData.SetDataEntityTimeConstraint("100", "example", SystUtility.InfotypeMode.Insert, "empmd0002", "start_date", "end_date", null, data, false, false, ref response);
            // On failure the message text is printed in place of "ok".
            Console.WriteLine("Saved " + position + " from " + startDate + ": " + (response.success ? "ok" : response.message.text));
        }
    }
}
