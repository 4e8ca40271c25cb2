using System.Windows.Forms;

namespace renrelio.vbecs.GUI.controls
{
    /// <summary>
    /// The forms' error provider: the error icon stands to the right of the control it marks.
    /// </summary>
    public class VbecsErrorProvider : ErrorProvider
    {
        public void SetVbecsError(Control control, string message)
        {
            SetIconAlignment(control, ErrorIconAlignment.MiddleRight);
            SetError(control, message);
        }
    }
}
