/*
 * Tests DBManager against temporary SQLite files named *.mdb. NewDatabase makes a fresh file for
 * each use, and the Form1 tests use it too. The tests check the table and field lists with their
 * counts, query results in the "results" table, and affected-row counts. They also cover names
 * that contain a bracket, exceptions on bad files or bad SQL, and connections that stay separate
 * for each instance.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

// The tests drive forms, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DBManagerTests
{
    /// <summary>An SQLite file named *.mdb, made through DBManager from an empty file.</summary>
    public static string NewDatabase(params string[] statements)
    {
        // A new Guid gives every caller its own file, so no test sees another test's rows.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
        // The file is written empty first, so the path already exists when DBManager opens it.
        File.WriteAllText(path, "");
        DBManager db = new DBManager(path);
        foreach (string sql in statements)
        {
            db.ExecuteNonQuery(sql);
        }
        // The connection is closed before returning, so the caller's own DBManager opens the file
        // afresh.
        db.CloseConn();
        return path;
    }

    private static readonly string[] People =
    {
        "CREATE TABLE people (id INTEGER, name TEXT, city TEXT)",
        "INSERT INTO people VALUES (1, 'Ann', 'Oslo'), (2, 'Bob', 'Rome'), (3, 'Cy', 'Oslo')",
        "CREATE TABLE pets (id INTEGER, kind TEXT)",
    };

    [Fact]
    public void ListsTablesAndFields()
    {
        DBManager db = new DBManager(NewDatabase(People));

        String[] tables = db.GetTables();
        // GetTables returns an array with room past the names. The slot after the last name is
        // null, and TableNum holds the real count, which is 2 here.
        Assert.Equal(new[] { "people", "pets", null }, new[] { tables[0], tables[1], tables[2] });
        Assert.Equal(2, db.TableNum);

        String[] fields = db.GetDataFields("people");
        // Fields come back in declared order. FieldNum follows the latest call: 3 for people, then
        // 2 for pets through GetFields.
        Assert.Equal(new[] { "id", "name", "city", null }, new[] { fields[0], fields[1], fields[2], fields[3] });
        Assert.Equal(3, db.FieldNum);

        fields = db.GetFields("pets");
        Assert.Equal(new[] { "id", "kind", null }, new[] { fields[0], fields[1], fields[2] });
        Assert.Equal(2, db.FieldNum);
    }

    [Fact]
    public void GetDataFillsResultsTable()
    {
        DBManager db = new DBManager(NewDatabase(People));
        DataSet ds = db.GetData("SELECT name FROM people WHERE city = 'Oslo' ORDER BY id");
        DataTable results = ds.Tables["results"];
        Assert.Equal(2, results.Rows.Count);
        Assert.Equal("Ann", results.Rows[0]["name"]);
        Assert.Equal("Cy", results.Rows[1]["name"]);
    }

    [Fact]
    public void ExecuteNonQueryReturnsAffectedCount()
    {
        DBManager db = new DBManager(NewDatabase(People));
        // Ann and Cy live in Oslo, so 2 rows change. With no Paris rows the count is 0 and nothing
        // is thrown.
        Assert.Equal(2, db.ExecuteNonQuery("UPDATE people SET city = 'Bergen' WHERE city = 'Oslo'"));
        Assert.Equal(0, db.ExecuteNonQuery("UPDATE people SET city = 'Bergen' WHERE city = 'Paris'"));
        Assert.Equal(2, db.GetData("SELECT * FROM people WHERE city = 'Bergen'").Tables["results"].Rows.Count);
    }

    [Fact]
    public void NameHoldingBracketIsListedAndRead()
    {
        DBManager db = new DBManager(NewDatabase(
            "CREATE TABLE \"a]b\" (\"x]y\" TEXT)",
            "INSERT INTO [a]]b] VALUES ('[not a name]')"));
        Assert.Equal("a]b", db.GetTables()[0]);
        Assert.Equal("x]y", db.GetDataFields("a]b")[0]);
        // The SELECT that View Contents builds for a table.
        DataSet ds = db.GetData("SELECT * FROM [" + "a]b".Replace("]", "]]") + "]");
        Assert.Equal("[not a name]", ds.Tables["results"].Rows[0]["x]y"]);
    }

    [Fact]
    public void RejectedFileOrSqlThrows()
    {
        string text = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
        File.WriteAllText(text, "not a database");
        // Plain text fails in the constructor itself, so DBManager opens its connection when it is
        // built.
        Assert.ThrowsAny<Exception>(() => new DBManager(text));
        DBManager db = new DBManager(NewDatabase(People));
        Assert.ThrowsAny<Exception>(() => db.GetData("SELECT * FROM nowhere"));
        Assert.ThrowsAny<Exception>(() => db.ExecuteNonQuery("UPDATE nowhere SET a = 1"));
    }

    [Fact]
    public void EachInstanceWorksOnItsOwnFile()
    {
        DBManager first = new DBManager(NewDatabase("CREATE TABLE alpha (a INTEGER)"));
        DBManager second = new DBManager(NewDatabase("CREATE TABLE beta (b INTEGER)"));
        Assert.Equal("alpha", first.GetTables()[0]);
        Assert.Equal("beta", second.GetTables()[0]);
        // Closing one instance leaves the other's connection working.
        second.CloseConn();
        Assert.Equal("alpha", first.GetTables()[0]);
    }
}
