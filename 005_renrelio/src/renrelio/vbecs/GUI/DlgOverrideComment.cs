/*
 * Builds the override-comment dialog in code and ties its inputs together. The canned comments of
 * the given category fill the drop-down, and picking one copies its text into the editable box.
 * Each change to the box then re-checks whether OK may be pressed. Comment returns the box text as
 * it stands when the dialog closes.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using renrelio.vbecs.BOL;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Asks for the comment that overrides an exception: a canned comment of the category, or free text.
    /// OK is possible once the comment is not blank.
    /// </summary>
    public class DlgOverrideComment : VbecsBaseForm
    {
        private readonly ComboBox cboCannedComment = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly TextBox txtComment = new TextBox { Multiline = true, Dock = DockStyle.Fill, MaxLength = 255 };
        private readonly Button btnOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Enabled = false };
        private readonly Button btnCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel };

        public DlgOverrideComment(string caption, string message, string cannedCommentCategory)
        {
            Text = "VBECS - " + caption;
            vbecsLogo1.Title = caption;
            ClientSize = new Size(480, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            Label lblMessage = new Label { Text = message, Dock = DockStyle.Top, Height = 60, Padding = new Padding(8) };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            Controls.AddRange(new Control[] { txtComment, cboCannedComment, lblMessage, buttons });
            // BringToFront and SendToBack set the dock order. The logo, docked first, takes the
            // topmost band and the buttons take the bottom. The label and the drop-down stack
            // below the logo, and the text box, docked last, fills what is left.
            txtComment.BringToFront();
            vbecsLogo1.SendToBack();
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            foreach (DataRow row in CannedComment.GetCannedComments(cannedCommentCategory).Rows) cboCannedComment.Items.Add(row["CannedCommentText"]);
            // Picking a canned comment replaces whatever was typed, but the user can still edit
            // the copied text afterwards.
            cboCannedComment.SelectedIndexChanged += (sender, e) => txtComment.Text = (string)cboCannedComment.SelectedItem;
            // Trim keeps OK disabled for whitespace: three typed spaces give length 0, one letter
            // gives 1.
            txtComment.TextChanged += (sender, e) => btnOK.Enabled = Comment.Trim().Length > 0;
        }

        public string Comment
        {
            get { return txtComment.Text; }
        }
    }
}
