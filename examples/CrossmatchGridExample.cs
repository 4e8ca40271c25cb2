/*
 * Builds a ten-column DataTable holding four sample crossmatch rows and shows it in a Windows
 * Forms DataGrid. Run fills the table and blocks in Application.Run. CreateForm builds one column
 * style per header, choosing the column class from the header text, and binds the table through a
 * table style matched by the table's name. Headers, table columns and row values are all paired by
 * position.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using renrelio.vbecs.BLL;
using renrelio.vbecs.GUI;

namespace vbecs.Examples
{
    /// <summary>
    /// A crossmatch results grid: the IS*, IAT* and CC* columns shade each row by its phase (column 9).
    /// </summary>
    public static class CrossmatchGridExample
    {
        /// <summary>
        /// Header i labels table column i, and the tenth entry of each row in Run is the phase, so
        /// adding or reordering headers means changing those rows too.
        /// </summary>
        private static readonly string[] Headers = { "Unit ID", "IS*", "IS Interp", "IAT*", "IAT Interp", "CC*", "37C", "Interp", "Comment", "Phase" };

        public static int Run()
        {
            DataTable rows = new DataTable("Crossmatch");
            // The columns are named C0 to C9 and take the default string type, so each phase enum
            // value added below is stored as the text of its number.
            for (int i = 0; i < Headers.Length; i++)
                rows.Columns.Add("C" + i);
            rows.Rows.Add("W0000 26 100001", "0", "C", "0", "C", "", "", "C", "immediate, IAT 0", (int)ReactivityPhase.Immediate);
            rows.Rows.Add("W0000 26 100002", "0", "C", "0", "C", "", "", "C", "antiglobulin", (int)ReactivityPhase.InvitroAntiglobulin);
            rows.Rows.Add("W0000 26 100003", "0", "C", "0", "C", "", "0", "C", "crossmatch, IAT 0", (int)ReactivityPhase.CrossMatch);
            rows.Rows.Add("W0000 26 100004", "0", "C", "2", "I", "", "", "I", "crossmatch, IAT 2", (int)ReactivityPhase.CrossMatch);

            // Blocks until the form is closed, and only then returns 0.
            Application.Run(CreateForm(rows));
            return 0;
        }

        /// <summary>
        /// The grid form over the rows: one column a header, IS*, IAT* and CC* trapping keys and shading.
        /// </summary>
        public static Form CreateForm(DataTable rows)
        {
            // A DataGrid applies a table style only when its MappingName equals the bound table's
            // name ("Crossmatch" from Run); with any other name the grid falls back to its default
            // columns.
            DataGridTableStyle style = new DataGridTableStyle { MappingName = rows.TableName };
            for (int i = 0; i < Headers.Length; i++)
            {
                // Headers ending in an asterisk (IS*, IAT* and CC*) get
                // DataGridKeyTrapTextBoxColumn; the other seven get plain text columns.
                DataGridTextBoxColumn column = Headers[i].EndsWith("*") ? new DataGridKeyTrapTextBoxColumn() : new DataGridTextBoxColumn();
                column.MappingName = rows.Columns[i].ColumnName;
                column.HeaderText = Headers[i];
                // Column 0 (unit ID) and column 8 (comment) are 120 wide; the rest are 60.
                column.Width = i == 0 || i == 8 ? 120 : 60;
                style.GridColumnStyles.Add(column);
            }
            DataGrid grid = new DataGrid { Dock = DockStyle.Fill, CaptionText = "Crossmatch results" };
            grid.TableStyles.Add(style);
            grid.DataSource = rows;
            Form form = new Form { Text = "Crossmatch grid", ClientSize = new Size(900, 200) };
            form.Controls.Add(grid);
            return form;
        }
    }
}
