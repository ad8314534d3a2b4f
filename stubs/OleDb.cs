// Stand-in for the Jet OLE DB provider (System.Data.OleDb): the provider is a Windows component and
// Mono does not implement OleDb. It hands the work on to SQLite through Mono.Data.Sqlite, so here a
// database file is an SQLite file. It holds only the members that DBManager calls.
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = Guid.NewGuid();
        public static readonly Guid Columns = Guid.NewGuid();
    }

    public class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder();
            given.ConnectionString = connectionString;
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = (string)given["Data Source"];
            // Like Jet, Open fails for a missing file instead of making a new one.
            sqlite.FailIfMissing = true;
            Sqlite = new SqliteConnection(sqlite.ConnectionString);
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }

        /// <summary>
        /// Tables gives a TABLE_NAME row for each user table; Columns gives a COLUMN_NAME row for
        /// each column of the table named by restrictions[2].
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            SqliteCommand cmd = new SqliteCommand(Sqlite);
            if (schema == OleDbSchemaGuid.Tables)
            {
                cmd.CommandText = "SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\' ORDER BY name";
            }
            else if (schema == OleDbSchemaGuid.Columns)
            {
                cmd.CommandText = "SELECT name AS COLUMN_NAME FROM pragma_table_info(@table)";
                cmd.Parameters.AddWithValue("@table", restrictions[2]);
            }
            else
            {
                throw new NotSupportedException("Only the Tables and Columns schemas are served.");
            }
            DataTable dt = new DataTable();
            new SqliteDataAdapter(cmd).Fill(dt);
            return dt;
        }
    }

    public class OleDbCommand
    {
        public OleDbConnection Connection { get; set; }

        public string CommandText { get; set; }

        public int ExecuteNonQuery()
        {
            return ToSqlite().ExecuteNonQuery();
        }

        internal SqliteCommand ToSqlite()
        {
            return new SqliteCommand(SqliteNames(CommandText), Connection.Sqlite);
        }

        /// <summary>
        /// Jet quotes a name in brackets with a ] inside doubled ([a]]b]), which SQLite does not
        /// read. Each bracketed name outside string literals becomes SQLite's "a]b".
        /// </summary>
        private static string SqliteNames(string sql)
        {
            StringBuilder result = new StringBuilder();
            char quote = '\0';
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (quote == '\0' && c == '[')
                {
                    StringBuilder name = new StringBuilder();
                    for (i++; i < sql.Length && !(sql[i] == ']' && (i + 1 == sql.Length || sql[i + 1] != ']')); i++)
                    {
                        name.Append(sql[i]);
                        if (sql[i] == ']')
                        {
                            i++;
                        }
                    }
                    result.Append('"').Append(name.ToString().Replace("\"", "\"\"")).Append('"');
                    continue;
                }
                if (c == quote)
                {
                    quote = '\0';
                }
                else if (quote == '\0' && (c == '\'' || c == '"'))
                {
                    quote = c;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(OleDbCommand command)
        {
            this.command = command;
        }

        public int Fill(DataSet ds)
        {
            return new SqliteDataAdapter(command.ToSqlite()).Fill(ds);
        }

        public int Fill(DataSet ds, string srcTable)
        {
            return new SqliteDataAdapter(command.ToSqlite()).Fill(ds, srcTable);
        }
    }
}
