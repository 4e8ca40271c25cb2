using Microsoft.Reporting.WinForms;

namespace renrelio.vbecs.GUI.controls
{
    /// <summary>
    /// The report viewer the program's report screens place.
    /// </summary>
    public class VbecsReportViewer : ReportViewer
    {
    }
}
