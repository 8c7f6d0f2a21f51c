// Stand-in for the SQL Server client (System.Data.SqlClient): SQL Server can't be had here, so
// these four classes hand each query to System.Data.SQLite on the database file that the
// connection string names. Only the members this library calls are here. SQL Server's table
// hint WITH(NOLOCK), which SQLite can't read, is dropped from the query text.
using System;
using System.Data;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace System.Data.SqlClient
{
    public class SqlConnection : IDisposable
    {
        internal readonly SQLiteConnection Connection;

        public SqlConnection(string connectionString)
        {
            Connection = new SQLiteConnection(connectionString);
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    public class SqlCommand : IDisposable
    {
        internal readonly SQLiteCommand Command;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            Command = new SQLiteCommand(Regex.Replace(cmdText, @"\s*WITH\s*\(\s*NOLOCK\s*\)", " ", RegexOptions.IgnoreCase), connection.Connection);
            Parameters = new SqlParameterCollection(Command);
        }

        public CommandType CommandType
        {
            get { return Command.CommandType; }
            set { Command.CommandType = value; }
        }

        public SqlParameterCollection Parameters { get; private set; }

        public void Dispose()
        {
            Command.Dispose();
        }
    }

    public class SqlParameterCollection
    {
        private readonly SQLiteCommand command;

        internal SqlParameterCollection(SQLiteCommand command)
        {
            this.command = command;
        }

        public SqlParameter Add(SqlParameter parameter)
        {
            command.Parameters.Add(new SQLiteParameter(parameter.ParameterName, parameter.Value));
            return parameter;
        }
    }

    public class SqlParameter
    {
        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; private set; }

        public object Value { get; private set; }
    }

    public class SqlDataAdapter : IDisposable
    {
        private readonly SQLiteDataAdapter adapter;

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            adapter = new SQLiteDataAdapter(selectCommand.Command);
        }

        public int Fill(DataTable dataTable)
        {
            return adapter.Fill(dataTable);
        }

        public void Dispose()
        {
            adapter.Dispose();
        }
    }
}
