/*
 * Base class for the database tests. Its constructor drops every table in the SQLite file named by
 * the ZentaRaEntities connection string and rebuilds them from schema.sql. Because xUnit makes a
 * new instance for each test, every test starts on empty tables. Parallel runs are switched off
 * because all tests share the one file. Each helper call opens its own connection. Arguments are
 * bound by position as @p0, @p1 and so on, and query rows come back as column-name dictionaries
 * with NULL turned into null.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    /// <summary>
    /// The test database: made anew from the data component's schema script for each test, with
    /// rows written and read by plain parameterised SQL.
    /// </summary>
    public abstract class Db
    {
        /// <summary>
        /// The landscape value carried by every row the tests write.
        /// </summary>
        protected const string L = "100";

        protected Db()
        {
            using (SQLiteConnection conn = Open())
            {
                // The table names are fully read by Query, on its own connection, before any DROP
                // runs.
                foreach (string table in Query("SELECT name FROM sqlite_master WHERE type = 'table'").Select(r => (string)r["name"]))
                    Exec("DROP TABLE " + table);
                // The whole script is run as one command text on the open connection.
                using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), conn))
                    cmd.ExecuteNonQuery();
            }
        }

        private static SQLiteConnection Open()
        {
            SQLiteConnection conn = new SQLiteConnection(ConfigurationManager.ConnectionStrings["ZentaRaEntities"].ConnectionString);
            conn.Open();
            return conn;
        }

        private static SQLiteCommand Command(SQLiteConnection conn, string sql, object[] args)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return cmd;
        }

        protected static void Exec(string sql, params object[] args)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = Command(conn, sql, args))
                cmd.ExecuteNonQuery();
        }

        /// <summary>Writes one row whose columns are the properties of values.</summary>
        protected static void Insert(string table, object values)
        {
            var props = values.GetType().GetProperties();
            // Column names are double-quoted, and the nth property of values is bound as @pn, so
            // names and values line up by position.
            Exec("INSERT INTO " + table + " (" + string.Join(", ", props.Select(p => "\"" + p.Name + "\"")) + ") VALUES ("
                + string.Join(", ", props.Select((p, i) => "@p" + i)) + ")", props.Select(p => p.GetValue(values)).ToArray());
        }

        protected static List<Dictionary<string, object>> Query(string sql, params object[] args)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = Command(conn, sql, args))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                    rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
            return rows;
        }

        /// <summary>
        /// Takes alternating key and value arguments: Dict("a", 1, "b", 2) gives {a: 1, b: 2}. A
        /// repeated key keeps its last value, and an odd trailing key throws on pairs[i + 1].
        /// </summary>
        protected static Dictionary<string, object> Dict(params object[] pairs)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
                d[(string)pairs[i]] = pairs[i + 1];
            return d;
        }
    }
}
