// Stand-in for the ReportViewer package (not served here): see ReportViewer.cs.
namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Data for one data set of a report definition: Name is the data set's name, Value its DataTable.
    /// </summary>
    public class ReportDataSource
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
