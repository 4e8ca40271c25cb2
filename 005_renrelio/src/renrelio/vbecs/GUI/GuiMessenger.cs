using System.Windows.Forms;
using renrelio.vbecs.Common.StrRes;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Shows the application's messages; the message class of the text decides the buttons and the icon.
    /// </summary>
    public static class GuiMessenger
    {
        public static DialogResult ShowMessageBox(StringResourceItem message)
        {
            return ShowMessageBox(null, message);
        }

        /// <summary>
        /// A confirmation (ConfMsg) asks Yes or No; every other message is acknowledged with OK.
        /// </summary>
        public static DialogResult ShowMessageBox(IWin32Window owner, StringResourceItem message)
        {
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            MessageBoxIcon icon = MessageBoxIcon.Information;
            switch (message.MessageClass)
            {
                case "ConfMsg":
                    buttons = MessageBoxButtons.YesNo;
                    icon = MessageBoxIcon.Question;
                    break;
                case "SysErrMsg":
                    icon = MessageBoxIcon.Error;
                    break;
                case "ValidMsg":
                    icon = MessageBoxIcon.Warning;
                    break;
            }
            return MessageBox.Show(owner, message.ResString, "VBECS", buttons, icon);
        }
    }
}
