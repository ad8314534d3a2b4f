/*
 * Wraps a single OLE DB connection to an Access database file, opened through the Jet 4.0 provider
 * in the constructor and held open until CloseConn. GetTables, GetFields and GetDataFields each
 * return a fixed-size array filled from the front, with null in every unused slot. Each also
 * resets and recounts TableNum or FieldNum, so callers read the count after the call. GetData and
 * ExecuteNonQuery run caller-supplied SQL over the same open connection.
 */
using System;

using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

public class DBManager
{
    /// <summary>
    /// Shared by every query method; it is opened once in the constructor and closed only by
    /// CloseConn.
    /// </summary>
    private OleDbConnection conn;
    private String filepath;
    private int tablenum = 0;
    /// <summary>
    /// Shared by GetFields and GetDataFields, so it holds the count from whichever of them ran
    /// last.
    /// </summary>
    private int fieldnum = 0;

    public DBManager(String filepath)
    {
        this.FilePath = filepath;            
        try
        {
            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filepath);
            conn.Open();            
        }
        catch (Exception ex)
        {
            // The error is logged and then rethrown, so construction fails and no instance with an
            // unopened connection is handed back.
            Console.WriteLine("Error connecting to database.");
            Console.WriteLine(ex.ToString());
            throw;
        }
    }

    public string FilePath
    {
        get { return filepath; }
        set { filepath = value; }
    }

    public int TableNum
    {
        get { return tablenum; }
    }

    public int FieldNum
    {
        get { return fieldnum; }
    }

    public void CloseConn()
    {
        conn.Close();
    }

    public String[] GetTables()
    {
        tablenum = 0;
        // The Tables restriction order is catalog, schema, table name, table type; "TABLE" keeps
        // user tables and leaves out views and system tables.
        DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });           
        // Slots after the last name stay null, and callers stop at the first null.
        String[] tables = new String[100000];
        int counter = 0;            
        foreach (DataRow row in dt.Rows)
        {
            tables[counter++] = (String)row["TABLE_NAME"];
            tablenum++;
        }
        return tables;       
    }

    public String[] GetFields(String tablename)
    {
        fieldnum = 0;
        // The Columns restrictions are catalog, schema, table name, column name, so only the named
        // table's columns come back.
        DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tablename, null });
        String[] fields = new String[100000];
        int counter = 0;
        foreach (DataRow row in dt.Rows)
        {
            fields[counter++] = row["COLUMN_NAME"].ToString();
            fieldnum++;
        }
        return fields;
    }

    public String[] GetDataFields(String tablename)
    {
        fieldnum = 0;
        // Doubling each closing bracket keeps the name inside the bracketed identifier, so a]b
        // becomes [a]]b].
        String query = "SELECT * FROM [" + tablename.Replace("]", "]]") + "]";
        DataSet ds = new DataSet();
        OleDbCommand cmd = new OleDbCommand();
        cmd.Connection = conn;
        cmd.CommandText = query;
        OleDbDataAdapter dataAdapter = new OleDbDataAdapter(cmd);
        // All rows are loaded only to learn the column list, which follows the result set's column
        // order.
        dataAdapter.Fill(ds);

        String[] fields = new String[10000];
        int counter = 0;
        foreach (DataColumn column in ds.Tables[0].Columns)
        {
            fields[counter++] = column.ToString();
            fieldnum++;
            
        }
        return fields;
    }

    public DataSet GetData(String query)
    {
        DataSet ds = new DataSet();
        OleDbCommand cmd = new OleDbCommand();
        cmd.Connection = conn;
        cmd.CommandText = query;
        OleDbDataAdapter dataAdapter = new OleDbDataAdapter(cmd);
        // The result table is named "results" inside the returned DataSet.
        dataAdapter.Fill(ds, "results");
        return ds;
    }

    public int ExecuteNonQuery(String query)
    {
        OleDbCommand cmd = new OleDbCommand();
        cmd.Connection = conn;
        cmd.CommandText = query;
        return cmd.ExecuteNonQuery();
    }
}
