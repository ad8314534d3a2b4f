/*
 * Main window that lets a user open an Access database and run SQL against it through DBManager.
 * Browse opens the chosen file, enables the table and query panels and fills the table list.
 * Picking a table fills the field list. The Add to Query buttons append the selected name to the
 * query text. Run Query shows SELECT results in a modal Form2 and sends any other statement, after
 * confirmation, to ExecuteNonQuery. The View Contents buttons build bracket-quoted SELECTs for the
 * chosen table or field.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsApplication1
{
    public class Form1 : Form
    {

        /// <summary>
        /// Holds the most recent result window, which is disposed as soon as its modal dialog
        /// closes.
        /// </summary>
        Form2 f2;
        String filepath = "";
        /// <summary>
        /// Null until a database opens; the panels that use it stay disabled until then.
        /// </summary>
        DBManager db;
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog browser = new OpenFileDialog();
            browser.Title = "Database Browser";
            browser.Filter = "Database files (*.mdb*)|*.mdb*";
            browser.FilterIndex = 2;
            browser.RestoreDirectory = true;

            if (browser.ShowDialog() == DialogResult.OK)
            {
                txtBrowse.Text = browser.FileName;
                this.filepath = browser.FileName;

                if (this.filepath.Trim() == "")
                {
                    MessageBox.Show("Please input database location.", "Opening Failed");
                }
                else
                {
                    // The previous manager is closed only after the new one opens, so a failed
                    // open leaves the earlier connection and lists usable.
                    DBManager earlier = db;
                    try
                    {
                        db = new DBManager(this.filepath);
                    }
                    catch
                    {
                        MessageBox.Show("Could not open the database.", "Opening Failed");
                        // Returning here leaves the panels and combo boxes as they were.
                        return;
                    }
                    if (earlier != null)
                    {
                        earlier.CloseConn();
                    }
                    tablePanel.Enabled = true;
                    QueryPanel.Enabled = true;
                    cbTables.Items.Clear();

                    String[] tables = db.GetTables();
                    // Stops at the first null slot left by GetTables; the label count comes from
                    // TableNum, which GetTables just recomputed.
                    for (int i = 0; tables[i] != null; i++)
                    {
                        cbTables.Items.Add(tables[i]);
                    }
                    lblTableNum.Text = db.TableNum.ToString();
                }
            }

        }

        private void cbTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (db != null)
            {
                fieldPanel.Enabled = true;
                cbFields.Items.Clear();
                String selectedTable = cbTables.SelectedItem.ToString();
                // GetDataFields lists columns in SELECT * order and resets FieldNum, which is read
                // below.
                String[] fields = db.GetDataFields(selectedTable);
                for (int i = 0; fields[i] != null; i++)
                {
                    cbFields.Items.Add(fields[i]);
                }
                lblFieldNum.Text = db.FieldNum.ToString();
            }
        }

        private void btnTables_Click(object sender, EventArgs e)
        {
            /* Add table to query */
            txtQuery.Text += " " + cbTables.SelectedItem;
            txtQuery.TabIndex = 0;
        }

        private void btnFields_Click(object sender, EventArgs e)
        {
            /* Add field to query */
            txtQuery.Text += " " + cbFields.SelectedItem;
            txtQuery.TabIndex = 0;
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                String query = txtQuery.Text;
                // The verb is the text before the first space of the trimmed query, so " select *
                // from T" gives "SELECT". A query with no space gives -1, Substring throws, and
                // the catch reports Invalid Query.
                int space = query.Trim().IndexOf(" ");
                String sel = query.Trim().Substring(0, space).ToUpper();
                if (sel == "SELECT")
                {
                    DataSet ds = db.GetData(query);
                    f2 = new Form2(ds);
                    f2.ShowDialog();
                    f2.Dispose();
                    // The query box is cleared only after a SELECT has run and its result window
                    // has closed.
                    txtQuery.Clear();
                }
                else
                {
                    // Any non-SELECT statement is echoed back for confirmation, and Cancel runs
                    // nothing.
                    DialogResult confirm = MessageBox.Show(query + "?", "Notification", MessageBoxButtons.OKCancel);
                    switch (confirm)
                    {
                        case DialogResult.OK:
                            int rows = db.ExecuteNonQuery(query);
                            if (rows > 0)
                            {
                                String msg = String.Format("You have affected {0} rows", rows);
                                MessageBox.Show(msg, "Notification");
                                txtQuery.Clear();
                            }
                            else
                            {
                                // When zero rows are affected the text is kept so it can be
                                // edited.
                                MessageBox.Show("You did not affect any rows", "Unsuccessful Query");
                            }
                            break;

                        case DialogResult.Cancel:
                            break;

                    }
                }
            }
            catch
            {
                // Any failure, whether parsing, database or display, ends up in this single
                // message, and the query text is left in place.
                MessageBox.Show("Invalid Query", "Invalid Query");
            }
        }

        private void btnViewTables_Click(object sender, EventArgs e)
        {
            try
            {
                String table = (String)cbTables.SelectedItem;
                // With no table selected, table is null, Replace throws, and the result is the
                // Invalid Query message.
                String query = "SELECT * FROM [" + table.Replace("]", "]]") + "]";
                DataSet ds = db.GetData(query);
                f2 = new Form2(ds);
                f2.ShowDialog();
                f2.Dispose();
            }
            catch
            {
                MessageBox.Show("Invalid Query", "Invalid Query");
            }
        }

        private void btnViewFields_Click(object sender, EventArgs e)
        {
            try
            {
                String table = (String)cbTables.SelectedItem;
                String field = (String)cbFields.SelectedItem;
                // DISTINCT lists each value of the chosen field once.
                String query = "SELECT DISTINCT [" + field.Replace("]", "]]") + "] FROM [" + table.Replace("]", "]]") + "]";
                DataSet ds = db.GetData(query);
                f2 = new Form2(ds);
                f2.ShowDialog();
                f2.Dispose();
            }
            catch
            {
                MessageBox.Show("Invalid Query", "Invalid Query");
            }
        }

        private void btnResetQuery_Click(object sender, EventArgs e)
        {
            txtQuery.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with the field, table and query panels disabled, and wires each button
        /// and the table combo to its handler. Layout is suspended while controls are added and
        /// resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtBrowse = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fieldPanel = new System.Windows.Forms.GroupBox();
            this.lblFieldNum = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnFields = new System.Windows.Forms.Button();
            this.cbFields = new System.Windows.Forms.ComboBox();
            this.tablePanel = new System.Windows.Forms.GroupBox();
            this.lblTableNum = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnTables = new System.Windows.Forms.Button();
            this.cbTables = new System.Windows.Forms.ComboBox();
            this.QueryPanel = new System.Windows.Forms.GroupBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.txtQuery = new System.Windows.Forms.TextBox();
            this.btnViewTables = new System.Windows.Forms.Button();
            this.btnViewFields = new System.Windows.Forms.Button();
            this.btnResetQuery = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.fieldPanel.SuspendLayout();
            this.tablePanel.SuspendLayout();
            this.QueryPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBrowse
            // 
            this.btnBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowse.Location = new System.Drawing.Point(130, 18);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(65, 20);
            this.btnBrowse.TabIndex = 13;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtBrowse
            // 
            this.txtBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBrowse.Location = new System.Drawing.Point(29, 18);
            this.txtBrowse.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtBrowse.Name = "txtBrowse";
            this.txtBrowse.Size = new System.Drawing.Size(95, 21);
            this.txtBrowse.TabIndex = 11;
            this.txtBrowse.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.fieldPanel);
            this.groupBox1.Controls.Add(this.tablePanel);
            this.groupBox1.Controls.Add(this.txtBrowse);
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(15, 6);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(321, 265);
            this.groupBox1.TabIndex = 20;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Database";
            // 
            // fieldPanel
            // 
            this.fieldPanel.Controls.Add(this.btnViewFields);
            this.fieldPanel.Controls.Add(this.lblFieldNum);
            this.fieldPanel.Controls.Add(this.label4);
            this.fieldPanel.Controls.Add(this.btnFields);
            this.fieldPanel.Controls.Add(this.cbFields);
            this.fieldPanel.Enabled = false;
            this.fieldPanel.Location = new System.Drawing.Point(29, 156);
            this.fieldPanel.Name = "fieldPanel";
            this.fieldPanel.Size = new System.Drawing.Size(264, 102);
            this.fieldPanel.TabIndex = 28;
            this.fieldPanel.TabStop = false;
            this.fieldPanel.Text = "Fields";
            // 
            // lblFieldNum
            // 
            this.lblFieldNum.AutoSize = true;
            this.lblFieldNum.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFieldNum.Location = new System.Drawing.Point(82, 24);
            this.lblFieldNum.Name = "lblFieldNum";
            this.lblFieldNum.Size = new System.Drawing.Size(13, 13);
            this.lblFieldNum.TabIndex = 27;
            this.lblFieldNum.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(6, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 26;
            this.label4.Text = "no. of fields: ";
            // 
            // btnFields
            // 
            this.btnFields.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFields.Location = new System.Drawing.Point(116, 40);
            this.btnFields.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnFields.Name = "btnFields";
            this.btnFields.Size = new System.Drawing.Size(95, 20);
            this.btnFields.TabIndex = 25;
            this.btnFields.Text = "Add to Query";
            this.btnFields.UseVisualStyleBackColor = true;
            this.btnFields.Click += new System.EventHandler(this.btnFields_Click);
            // 
            // cbFields
            // 
            this.cbFields.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFields.FormattingEnabled = true;
            this.cbFields.Location = new System.Drawing.Point(5, 41);
            this.cbFields.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbFields.Name = "cbFields";
            this.cbFields.Size = new System.Drawing.Size(105, 21);
            this.cbFields.TabIndex = 24;
            this.cbFields.Text = "--Select Field--";
            // 
            // tablePanel
            // 
            this.tablePanel.Controls.Add(this.btnViewTables);
            this.tablePanel.Controls.Add(this.lblTableNum);
            this.tablePanel.Controls.Add(this.label1);
            this.tablePanel.Controls.Add(this.btnTables);
            this.tablePanel.Controls.Add(this.cbTables);
            this.tablePanel.Enabled = false;
            this.tablePanel.Location = new System.Drawing.Point(29, 54);
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.Size = new System.Drawing.Size(266, 96);
            this.tablePanel.TabIndex = 27;
            this.tablePanel.TabStop = false;
            this.tablePanel.Text = "Tables";
            // 
            // lblTableNum
            // 
            this.lblTableNum.AutoSize = true;
            this.lblTableNum.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTableNum.Location = new System.Drawing.Point(82, 23);
            this.lblTableNum.Name = "lblTableNum";
            this.lblTableNum.Size = new System.Drawing.Size(13, 13);
            this.lblTableNum.TabIndex = 25;
            this.lblTableNum.Text = "0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 24;
            this.label1.Text = "no. of tables: ";
            // 
            // btnTables
            // 
            this.btnTables.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTables.Location = new System.Drawing.Point(116, 39);
            this.btnTables.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnTables.Name = "btnTables";
            this.btnTables.Size = new System.Drawing.Size(95, 20);
            this.btnTables.TabIndex = 23;
            this.btnTables.Text = "Add to Query";
            this.btnTables.UseVisualStyleBackColor = true;
            this.btnTables.Click += new System.EventHandler(this.btnTables_Click);
            // 
            // cbTables
            // 
            this.cbTables.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbTables.FormattingEnabled = true;
            this.cbTables.Location = new System.Drawing.Point(5, 40);
            this.cbTables.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbTables.Name = "cbTables";
            this.cbTables.Size = new System.Drawing.Size(105, 21);
            this.cbTables.TabIndex = 20;
            this.cbTables.TabStop = false;
            this.cbTables.Text = "--Select Table--";
            this.cbTables.SelectedIndexChanged += new System.EventHandler(this.cbTables_SelectedIndexChanged);
            // 
            // QueryPanel
            // 
            this.QueryPanel.Controls.Add(this.btnResetQuery);
            this.QueryPanel.Controls.Add(this.btnQuery);
            this.QueryPanel.Controls.Add(this.txtQuery);
            this.QueryPanel.Enabled = false;
            this.QueryPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.QueryPanel.Location = new System.Drawing.Point(15, 279);
            this.QueryPanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.QueryPanel.Name = "QueryPanel";
            this.QueryPanel.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.QueryPanel.Size = new System.Drawing.Size(320, 149);
            this.QueryPanel.TabIndex = 21;
            this.QueryPanel.TabStop = false;
            this.QueryPanel.Text = "Query";
            // 
            // btnQuery
            // 
            this.btnQuery.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnQuery.Location = new System.Drawing.Point(88, 114);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(81, 28);
            this.btnQuery.TabIndex = 1;
            this.btnQuery.Text = "Run Query";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // txtQuery
            // 
            this.txtQuery.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtQuery.Location = new System.Drawing.Point(17, 21);
            this.txtQuery.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtQuery.Multiline = true;
            this.txtQuery.Name = "txtQuery";
            this.txtQuery.Size = new System.Drawing.Size(291, 86);
            this.txtQuery.TabIndex = 0;
            // 
            // btnViewTables
            // 
            this.btnViewTables.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnViewTables.Location = new System.Drawing.Point(116, 68);
            this.btnViewTables.Name = "btnViewTables";
            this.btnViewTables.Size = new System.Drawing.Size(95, 22);
            this.btnViewTables.TabIndex = 26;
            this.btnViewTables.Text = "View Contents";
            this.btnViewTables.UseVisualStyleBackColor = true;
            this.btnViewTables.Click += new System.EventHandler(this.btnViewTables_Click);
            // 
            // btnViewFields
            // 
            this.btnViewFields.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnViewFields.Location = new System.Drawing.Point(116, 69);
            this.btnViewFields.Name = "btnViewFields";
            this.btnViewFields.Size = new System.Drawing.Size(95, 22);
            this.btnViewFields.TabIndex = 27;
            this.btnViewFields.Text = "View Contents";
            this.btnViewFields.UseVisualStyleBackColor = true;
            this.btnViewFields.Click += new System.EventHandler(this.btnViewFields_Click);
            // 
            // btnResetQuery
            // 
            this.btnResetQuery.Location = new System.Drawing.Point(17, 114);
            this.btnResetQuery.Name = "btnResetQuery";
            this.btnResetQuery.Size = new System.Drawing.Size(65, 28);
            this.btnResetQuery.TabIndex = 2;
            this.btnResetQuery.Text = "Reset";
            this.btnResetQuery.UseVisualStyleBackColor = true;
            this.btnResetQuery.Click += new System.EventHandler(this.btnResetQuery_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(353, 440);
            this.Controls.Add(this.QueryPanel);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "Form1";
            this.Text = "Database Query Application";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.fieldPanel.ResumeLayout(false);
            this.fieldPanel.PerformLayout();
            this.tablePanel.ResumeLayout(false);
            this.tablePanel.PerformLayout();
            this.QueryPanel.ResumeLayout(false);
            this.QueryPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtBrowse;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// This panel, tablePanel and fieldPanel are enabled by the browse and table-selection
        /// handlers.
        /// </summary>
        private System.Windows.Forms.GroupBox QueryPanel;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.TextBox txtQuery;
        private System.Windows.Forms.Button btnFields;
        private System.Windows.Forms.ComboBox cbFields;
        private System.Windows.Forms.Button btnTables;
        private System.Windows.Forms.ComboBox cbTables;
        private System.Windows.Forms.GroupBox fieldPanel;
        private System.Windows.Forms.GroupBox tablePanel;
        private System.Windows.Forms.Label lblFieldNum;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblTableNum;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnViewFields;
        private System.Windows.Forms.Button btnViewTables;
        private System.Windows.Forms.Button btnResetQuery;
    }
}
