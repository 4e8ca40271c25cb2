using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// The small VistALink logon dialogs: masked code fields, or a list to choose one entry from.
    /// </summary>
    public class DlgVistALinkPrompt : Form
    {
        private readonly TextBox[] _fields;
        private readonly ListBox _choices;
        private readonly CheckBox _check;

        private DlgVistALinkPrompt(string title, string text, string[] fieldLabels, string[] choices, string checkLabel = null)
        {
            Text = "VistALink - " + title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.Add(new Label { Location = new Point(12, 12), Size = new Size(320, 40), Text = text });
            int y = 56;
            _fields = fieldLabels.Select(label =>
            {
                Controls.Add(new Label { Location = new Point(12, y + 3), AutoSize = true, Text = label });
                TextBox field = new TextBox { Location = new Point(172, y), Width = 160, UseSystemPasswordChar = true };
                Controls.Add(field);
                y += 28;
                return field;
            }).ToArray();
            if (checkLabel != null)
            {
                Controls.Add(_check = new CheckBox { Location = new Point(172, y), AutoSize = true, Text = checkLabel });
                y += 28;
            }
            if (choices != null)
            {
                _choices = new ListBox { Location = new Point(12, y), Size = new Size(320, 80) };
                _choices.Items.AddRange(choices);
                _choices.SelectedIndex = 0;
                Controls.Add(_choices);
                y += 88;
            }
            Button ok = new Button { Location = new Point(176, y + 4), Text = "&OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Location = new Point(257, y + 4), Text = "&Cancel", DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(344, y + 40);
        }

        /// <summary>
        /// The codes entered in the fields, in their order; null when the user cancels.
        /// </summary>
        public static string[] Ask(string title, string text, params string[] fieldLabels)
        {
            return Ask(title, text, null, out _, fieldLabels);
        }

        /// <summary>
        /// As Ask, with a check box of that label under the fields; isChecked tells whether the user checked it.
        /// </summary>
        public static string[] Ask(string title, string text, string checkLabel, out bool isChecked, params string[] fieldLabels)
        {
            using (DlgVistALinkPrompt dialog = new DlgVistALinkPrompt(title, text, fieldLabels, null, checkLabel))
            {
                string[] codes = dialog.ShowDialog() == DialogResult.OK ? dialog._fields.Select(f => f.Text).ToArray() : null;
                isChecked = dialog._check?.Checked == true;
                return codes;
            }
        }

        /// <summary>
        /// The entry the user chose; null when the user cancels.
        /// </summary>
        public static string Choose(string title, string text, string[] choices)
        {
            using (DlgVistALinkPrompt dialog = new DlgVistALinkPrompt(title, text, new string[0], choices))
                return dialog.ShowDialog() == DialogResult.OK ? (string)dialog._choices.SelectedItem : null;
        }
    }
}
