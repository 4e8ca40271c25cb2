using System;
using System.Drawing;
using System.Windows.Forms;

namespace renrelio.vbecs.GUI.controls
{
    /// <summary>
    /// The forms' button. EnabledButton = false greys it out and blocks its clicks, but the button keeps
    /// taking the mouse, so hovering still shows the tooltip that tells what is missing. Once a save met
    /// a changed row version (RowVersionException), it stays blocked and its tooltip says why.
    /// </summary>
    public class VbecsButton : Button
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private bool _enabledButton = true;
        private bool _rowVersionException;

        public bool EnabledButton
        {
            get { return _enabledButton; }
            set { _enabledButton = value; ShowState(); }
        }

        public bool RowVersionException
        {
            get { return _rowVersionException; }
            set { _rowVersionException = value; ShowState(); }
        }

        private bool Clickable
        {
            get { return _enabledButton && !_rowVersionException; }
        }

        private void ShowState()
        {
            ForeColor = Clickable ? SystemColors.ControlText : SystemColors.GrayText;
        }

        /// <summary>
        /// Sets the tooltip and shows it at once below the button (it is set while the mouse hovers there).
        /// </summary>
        public void SetToolTip(string text)
        {
            string toolTip = _rowVersionException ? StrRes.SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation().ResString : text;
            _toolTip.SetToolTip(this, toolTip);
            _toolTip.Show(toolTip, this, 0, Height, _toolTip.AutoPopDelay);
        }

        protected override void OnClick(EventArgs e)
        {
            if (Clickable)
            {
                base.OnClick(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
