using System;
using System.Drawing;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI.controls;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Base of the program's forms: the title banner, the required-field note, the error and help
    /// providers, the logged-on user, the dirty flag and the form's record locks.
    /// </summary>
    public class VbecsBaseForm : Form
    {
        protected VbecsLogo vbecsLogo1;
        protected Label lblRequiredField;
        protected VbecsErrorProvider errError;
        protected HelpProvider hlpHelp;
        protected HelpProvider hlphelpChm;

        public VbecsBaseForm()
        {
            vbecsLogo1 = new VbecsLogo();
            lblRequiredField = new Label();
            errError = new VbecsErrorProvider();
            hlpHelp = new HelpProvider();
            hlphelpChm = new HelpProvider();
            lblRequiredField.AutoSize = true;
            lblRequiredField.Text = "* Required field";
            lblRequiredField.Visible = false;
            lblRequiredField.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblRequiredField.Location = new Point(8, ClientSize.Height - 20);
            errError.ContainerControl = this;
            Controls.Add(lblRequiredField);
            Controls.Add(vbecsLogo1);
            LockController = new LockController();
            if (LogonUser.LogonUserName != null)
            {
                ThisUser = VbecsUser.GetVbecsUser(LogonUser.LogonUserName, LogonUser.LogonUserDivisionCode);
            }
        }

        /// <summary>
        /// True while the form holds changes that are not saved.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Shows the note that a "*" marks a required field.
        /// </summary>
        public bool RequiredFieldsLabel
        {
            get { return _requiredFieldsLabel; }
            set { _requiredFieldsLabel = value; lblRequiredField.Visible = value; lblRequiredField.Top = ClientSize.Height - 20; }
        }

        private bool _requiredFieldsLabel;

        /// <summary>
        /// The logged-on user, in the division they logged on to.
        /// </summary>
        public VbecsUser ThisUser { get; set; }

        public LockController LockController { get; private set; }

        /// <summary>
        /// F1 on this control opens its topic in the help file.
        /// </summary>
        public void SetThisHelpFile(Control control, StringResourceItem helpTopic)
        {
            hlphelpChm.SetHelpKeyword(control, helpTopic.ResString);
            hlphelpChm.SetHelpNavigator(control, HelpNavigator.Topic);
            hlphelpChm.SetShowHelp(control, true);
        }

        /// <summary>
        /// True when the user's role in the division reaches the lowest role the function needs.
        /// </summary>
        public bool IsCurrentUserAuthorizedForFunction(FunctionCode functionCode)
        {
            return ThisUser != null && ThisUser.CurrentDivisionRole.UserRoleId >= (int)functionCode;
        }

        /// <summary>
        /// Shows this form as a dialog of a parent that may hold record locks. With shareParentLocks, the
        /// records the parent locked are this form's too (no conflict); its own locks go when it closes.
        /// </summary>
        public DialogResult ShowDialogFromLockedParent(Form parent, bool shareParentLocks)
        {
            VbecsBaseForm lockedParent = parent as VbecsBaseForm;
            if (shareParentLocks && lockedParent != null)
            {
                LockController = new LockController(lockedParent.LockController.LockSessionGuid);
            }
            return ShowDialog(parent);
        }

        public bool SetLocks(params Guid[] recordGuids)
        {
            return LockController.SetLocks(recordGuids);
        }

        public void ReleaseLocks(params Guid[] recordGuids)
        {
            LockController.ReleaseLocks(recordGuids);
        }

        private bool _closeBoxClicked;

        /// <summary>
        /// Notes the window's close box (WM_SYSCOMMAND with SC_CLOSE): a close by the user's hand.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0112 && ((int)m.WParam & 0xFFF0) == 0xF060) _closeBoxClicked = true;
            base.WndProc(ref m);
        }

        /// <summary>
        /// Unsaved changes (IsDirty) are asked about when the user closes the form: by the close box, or by its
        /// Cancel button (Close, Esc), which sets DialogResult Cancel. Any answer but Yes keeps the form open.
        /// A close by the program itself asks nothing.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            bool byUser = _closeBoxClicked || DialogResult == DialogResult.Cancel;
            _closeBoxClicked = false;
            if (byUser && !e.Cancel && IsDirty && GuiMessenger.ShowMessageBox(this, ConfMsg.Common.CloseWithoutSaving()) != DialogResult.Yes)
            {
                e.Cancel = true;
                DialogResult = DialogResult.None;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            LockController.ReleaseAllLocks();
            base.OnFormClosed(e);
        }
    }
}
