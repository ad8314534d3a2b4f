/*
 * Drives the real Form1 through its private click handlers, which are called by reflection. Its
 * private controls are read the same way. Each modal window a handler opens is answered by a
 * WinForms timer that ticks inside that window's modal loop, and its title is recorded in seen. A
 * test usually opens the database with Browse first, then sets controls or runs Query. Read stores
 * the grid contents of a results window in shown. InFile checks the file directly, apart from the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

/// <summary>
/// Each of Form1's jobs, through the real Form1 and Form2. The modal windows that a click opens
/// are answered from a timer that fires inside their modal loop.
/// </summary>
public class Form1Tests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a new Form1 and a new database
    /// file.
    /// </summary>
    private readonly Form1 form = new Form1();
    private readonly string path = DBManagerTests.NewDatabase(
        "CREATE TABLE people (id INTEGER, name TEXT, city TEXT)",
        "INSERT INTO people VALUES (1, 'Ann', 'Oslo'), (2, 'Bob', 'Rome'), (3, 'Cy', 'Oslo')",
        "CREATE TABLE pets (id INTEGER, kind TEXT)");
    // The title of each modal window, in the order they opened.
    private readonly List<string> seen = new List<string>();
    // The rows that the last results window showed.
    private DataTable shown;

    public Form1Tests()
    {
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
    }

    private T Get<T>(string name)
    {
        // If no private instance field has this name, GetField returns null and the GetValue call
        // throws.
        return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>
    /// Runs a click handler. Each modal window it opens is answered by the next answer; one that
    /// no answer is left for is closed.
    /// </summary>
    private void Click(string handler, params Action<Form>[] answers)
    {
        Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
        // last holds the window already answered, so a window still closing on the next tick is
        // not answered twice.
        Form last = null;
        Timer timer = new Timer();
        // A WinForms timer ticks on the UI thread, so the running modal loop dispatches the ticks
        // while the handler below is blocked in it.
        timer.Interval = 50;
        timer.Tick += delegate
        {
            // Form1 is shown modeless, so only windows that a handler opened as modal are picked.
            Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f != last);
            if (modal != null)
            {
                last = modal;
                seen.Add(modal.Text);
                (queue.Count > 0 ? queue.Dequeue() : f => f.Close())(modal);
            }
        };
        timer.Start();
        try
        {
            // Handlers get a null sender and empty arguments. An exception from inside one arrives
            // wrapped by Invoke.
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { null, EventArgs.Empty });
        }
        finally
        {
            // The timer is disposed in finally, so it cannot answer windows from a later click
            // even if the handler threw.
            timer.Dispose();
        }
        // Every answer must have been used, so a handler that opens fewer windows than expected
        // fails the test.
        Assert.Empty(queue);
    }

    private static IEnumerable<Control> All(Control parent)
    {
        // Walks the tree depth-first with each parent before its children, so buttons inside group
        // boxes are found too.
        return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }

    private static Action<Form> Press(string text)
    {
        // First throws when no button has this text.
        return f => ((Button)All(f).First(c => c is Button && c.Text == text)).PerformClick();
    }

    private static Action<Form> Choose(string file)
    {
        return f =>
        {
            // The path is typed into whichever control has focus in the file dialog, and then Open
            // is pressed.
            f.ActiveControl.Text = file;
            Press("Open")(f);
        };
    }

    private void Read(Form results)
    {
        // Single requires exactly one grid in the window. Its DataSource is the table that Form2
        // bound.
        shown = (DataTable)All(results).OfType<DataGridView>().Single().DataSource;
        results.Close();
    }

    private void Browse()
    {
        Click("btnBrowse_Click", Choose(path));
        // seen is cleared so that tests compare only the titles from their own clicks.
        seen.Clear();
    }

    private void Query(string text, params Action<Form>[] answers)
    {
        Get<TextBox>("txtQuery").Text = text;
        Click("btnQuery_Click", answers);
    }

    private DataTable InFile(string query)
    {
        // A separate instance reads the file itself and is closed, so it does not keep its
        // connection open.
        DBManager db = new DBManager(path);
        DataTable rows = db.GetData(query).Tables["results"];
        db.CloseConn();
        return rows;
    }

    [Fact]
    public void BrowseOpensChosenFile()
    {
        // Cancelling leaves the path box empty and the table panel disabled.
        Click("btnBrowse_Click", Press("Cancel"));
        Assert.Equal("", Get<TextBox>("txtBrowse").Text);
        Assert.False(Get<GroupBox>("tablePanel").Enabled);

        Click("btnBrowse_Click", Choose(path));
        // The cancelled dialog and the accepted one both had this title.
        Assert.Equal(new[] { "Database Browser", "Database Browser" }, seen);
        Assert.Equal(path, Get<TextBox>("txtBrowse").Text);
        Assert.Equal(new object[] { "people", "pets" }, Get<ComboBox>("cbTables").Items.Cast<object>());
        Assert.Equal("2", Get<Label>("lblTableNum").Text);
        Assert.True(Get<GroupBox>("tablePanel").Enabled);
        Assert.True(Get<GroupBox>("QueryPanel").Enabled);

        // A text file with an .mdb name is chosen, opening it fails, and the "Opening Failed" box
        // gets OK. The earlier table list stays in place.
        string text = path + ".txt.mdb";
        System.IO.File.WriteAllText(text, "not a database");
        Click("btnBrowse_Click", Choose(text), Press("OK"));
        Assert.Equal("Opening Failed", seen.Last());
        Assert.Equal(new object[] { "people", "pets" }, Get<ComboBox>("cbTables").Items.Cast<object>());
    }

    [Fact]
    public void PickingTableListsItsFields()
    {
        Browse();
        Get<ComboBox>("cbTables").SelectedIndex = 0;
        Assert.Equal(new object[] { "id", "name", "city" }, Get<ComboBox>("cbFields").Items.Cast<object>());
        Assert.Equal("3", Get<Label>("lblFieldNum").Text);
        Assert.True(Get<GroupBox>("fieldPanel").Enabled);

        Get<ComboBox>("cbTables").SelectedIndex = 1;
        Assert.Equal(new object[] { "id", "kind" }, Get<ComboBox>("cbFields").Items.Cast<object>());
        Assert.Equal("2", Get<Label>("lblFieldNum").Text);
    }

    [Fact]
    public void AddToQueryAppendsNamesAndResetClears()
    {
        Browse();
        Get<ComboBox>("cbTables").SelectedIndex = 0;
        Get<ComboBox>("cbFields").SelectedIndex = 1;
        Get<TextBox>("txtQuery").Text = "SELECT *";
        Click("btnFields_Click");
        Click("btnTables_Click");
        // Each add appends a space and the selected name: "SELECT *" then " name" then " people".
        Assert.Equal("SELECT * name people", Get<TextBox>("txtQuery").Text);

        Click("btnResetQuery_Click");
        Assert.Equal("", Get<TextBox>("txtQuery").Text);
    }

    [Fact]
    public void SelectShowsRowsAndClearsQuery()
    {
        Browse();
        Query("SELECT name FROM people WHERE city = 'Oslo'", Read);
        Assert.Equal(2, shown.Rows.Count);
        Assert.Equal("", Get<TextBox>("txtQuery").Text);

        // A lower-case select still counts as a SELECT, so a second results window opens, even
        // with no rows.
        Query("select * from pets", Read);
        Assert.Equal(0, shown.Rows.Count);
        Assert.Equal(new[] { "Form2", "Form2" }, seen);
    }

    [Fact]
    public void OtherStatementRunsAfterConfirmation()
    {
        Browse();
        TextBox txtQuery = Get<TextBox>("txtQuery");
        string update = "UPDATE people SET city = 'Bergen' WHERE city = 'Oslo'";
        // Cancel on the confirmation leaves both the text and the file unchanged.
        Query(update, Press("Cancel"));
        Assert.Equal(update, txtQuery.Text);
        Assert.Equal(0, InFile("SELECT * FROM people WHERE city = 'Bergen'").Rows.Count);

        Query(update, Press("OK"), Press("OK"));
        // The first Notification came from the cancelled run; the other two are the confirmation
        // and the result.
        Assert.Equal(new[] { "Notification", "Notification", "Notification" }, seen);
        Assert.Equal("", txtQuery.Text);
        Assert.Equal(2, InFile("SELECT * FROM people WHERE city = 'Bergen'").Rows.Count);

        Query("INSERT INTO pets VALUES (1, 'cat')", Press("OK"), Press("OK"));
        Assert.Equal(1, InFile("SELECT * FROM pets").Rows.Count);

        seen.Clear();
        // The Oslo rows are already changed, so 0 rows are affected. That shows "Unsuccessful
        // Query" and keeps the text.
        Query(update, Press("OK"), Press("OK"));
        Assert.Equal(new[] { "Notification", "Unsuccessful Query" }, seen);
        Assert.Equal(update, txtQuery.Text);
    }

    [Fact]
    public void BadQueryShowsInvalidQuery()
    {
        Browse();
        // Both a syntax error and an unknown table show "Invalid Query", each closed with one OK.
        Query("SELECT", Press("OK"));
        Query("SELECT * FROM nowhere", Press("OK"));
        Assert.Equal(new[] { "Invalid Query", "Invalid Query" }, seen);
    }

    [Fact]
    public void ViewContentsShowsTableRowsAndDistinctFieldValues()
    {
        Browse();
        Get<ComboBox>("cbTables").SelectedIndex = 0;
        // Viewing a table shows all 3 rows and all 3 columns.
        Click("btnViewTables_Click", Read);
        Assert.Equal(3, shown.Rows.Count);
        Assert.Equal(3, shown.Columns.Count);

        Get<ComboBox>("cbFields").SelectedIndex = 2;
        Click("btnViewFields_Click", Read);
        // city holds Oslo, Rome, Oslo, so two distinct values remain. They are sorted because the
        // row order is not checked.
        Assert.Equal(new object[] { "Oslo", "Rome" }, shown.Rows.Cast<DataRow>().Select(r => r["city"]).OrderBy(v => v));
    }
}
