/*
 * Builds the override dialog in code. It shows the message explaining the override, a required
 * multi-line comment box, and OK and Cancel buttons that close it with their DialogResult. The
 * caller reads the trimmed Comment after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using renrelio.vbecs.BOL;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Security override: shows why the unit needs one and takes the user's override comment; OK needs a comment.
    /// </summary>
    public class DlgConfirmOverride : VbecsBaseForm
    {
        private Label lblMessage;
        private TextBox txtComment;
        private Button btnOK;
        private Button btnCancel;

        public DlgConfirmOverride(BloodUnit bloodUnit, string message)
        {
            lblMessage = new Label { Location = new Point(12, 52), Size = new Size(420, 64), Text = message };
            Label lblComment = new Label { Location = new Point(12, 120), AutoSize = true, Text = "Override comment*" };
            txtComment = new TextBox { Location = new Point(12, 140), Size = new Size(420, 60), Multiline = true };
            // OK starts disabled because the comment box starts empty.
            btnOK = new Button { Location = new Point(276, 212), Text = "&OK", DialogResult = DialogResult.OK, Enabled = false };
            btnCancel = new Button { Location = new Point(357, 212), Text = "&Cancel", DialogResult = DialogResult.Cancel };
            // Uses the trimmed text, so a comment of only spaces keeps OK disabled.
            txtComment.TextChanged += (sender, e) => btnOK.Enabled = Comment.Length > 0;
            // The unit is used only for its eye-readable id in the banner title.
            vbecsLogo1.Title = "Override: unit " + bloodUnit.EyeReadableUnitId;
            Text = "VBECS - Confirm Override";
            ClientSize = new Size(444, 248);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            RequiredFieldsLabel = true;
            // Enter and Escape press OK and Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblMessage, lblComment, txtComment, btnOK, btnCancel });
        }

        /// <summary>
        /// The override comment the user entered.
        /// </summary>
        public string Comment
        {
            // Trimmed, matching the check that enables OK.
            get { return txtComment.Text.Trim(); }
        }
    }
}
