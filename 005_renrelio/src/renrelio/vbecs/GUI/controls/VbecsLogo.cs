using System.Drawing;
using System.Windows.Forms;

namespace renrelio.vbecs.GUI.controls
{
    /// <summary>
    /// The banner at the top of each form, showing the form's title (the logo picture is a blank placeholder).
    /// </summary>
    public class VbecsLogo : Control
    {
        public VbecsLogo()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Dock = DockStyle.Top;
            Height = 32;
            BackColor = Color.SteelBlue;
            ForeColor = Color.White;
            Font = new Font(FontFamily.GenericSansSerif, 14F, FontStyle.Bold);
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = new Rectangle(12, 0, Width - 12, Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, bounds, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
