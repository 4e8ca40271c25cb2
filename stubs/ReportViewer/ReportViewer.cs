// Stand-in for Microsoft.Reporting.WinForms.ReportViewer: the ReportViewer package is not served here, so this is a
// plain local report renderer, not the real control. It shows a LocalReport as lines of text and prints those lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Shows the local report (or why it could not be processed) below a toolbar with a Print button.
    /// </summary>
    public class ReportViewer : UserControl
    {
        private readonly ToolStrip _toolBar = new ToolStrip();
        private readonly TextBox _view = new TextBox
        {
            Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
            BackColor = SystemColors.Window, Font = new Font(FontFamily.GenericMonospace, 8.25f),
        };
        private List<string> _shown;

        public ReportViewer()
        {
            _toolBar.Items.Add("Print", null, (sender, e) => PrintDialog());
            Controls.Add(_view);
            Controls.Add(_toolBar);
        }

        public LocalReport LocalReport { get; } = new LocalReport();

        public bool ShowToolBar
        {
            get { return _toolBar.Parent != null; }
            set { if (value) Controls.Add(_toolBar); else Controls.Remove(_toolBar); }
        }

        /// <summary>
        /// Stand-in only: this machine has no printer, so a test hands in the controller that gets the printed pages;
        /// while it is set, printing goes to it (Letter pages, 1-inch margins) without the print dialog.
        /// </summary>
        public static PrintController PrintController { get; set; }

        /// <summary>
        /// Processes the local report and shows it; a processing error is shown in its place.
        /// </summary>
        public void RefreshReport()
        {
            try
            {
                _shown = LocalReport.Render();
                _view.Lines = _shown.ToArray();
            }
            catch (Exception ex)
            {
                _shown = null;
                _view.Text = "An error occurred during local report processing." + Environment.NewLine + ex.Message;
            }
        }

        /// <summary>
        /// Asks for a printer and prints the report as it is shown.
        /// </summary>
        public DialogResult PrintDialog()
        {
            if (_shown == null)
                throw new InvalidOperationException("The report has not been processed.");
            int line = 0;
            using (PrintDocument document = new PrintDocument())
            {
                document.PrintPage += (sender, e) => e.HasMorePages = PrintPage(e.Graphics, e.MarginBounds, ref line);
                if (PrintController == null)
                {
                    if (!document.PrinterSettings.IsValid)
                    {
                        MessageBox.Show(this, new InvalidPrinterException(document.PrinterSettings).Message, "Print");
                        return DialogResult.Cancel;
                    }
                    using (System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog { Document = document })
                        if (dialog.ShowDialog(this) != DialogResult.OK)
                            return DialogResult.Cancel;
                    document.Print();
                    return DialogResult.OK;
                }
                PrintEventArgs print = new PrintEventArgs();
                PrintController.OnStartPrint(document, print);
                bool more;
                do
                {
                    PrintPageEventArgs page = new PrintPageEventArgs(null, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                    more = PrintPage(PrintController.OnStartPage(document, page), page.MarginBounds, ref line);
                    PrintController.OnEndPage(document, page);
                }
                while (more);
                PrintController.OnEndPrint(document, print);
            }
            return DialogResult.OK;
        }

        private bool PrintPage(Graphics graphics, Rectangle margins, ref int line)
        {
            float height = _view.Font.GetHeight(graphics);
            for (float y = margins.Top; line < _shown.Count && y + height <= margins.Bottom; y += height)
                graphics.DrawString(_shown[line++], _view.Font, Brushes.Black, margins.Left, y);
            return line < _shown.Count;
        }
    }
}
