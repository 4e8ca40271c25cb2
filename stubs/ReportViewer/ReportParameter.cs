// Stand-in for the ReportViewer package (not served here): see ReportViewer.cs.
namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// A value for a parameter that the report definition declares.
    /// </summary>
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; }

        internal string Value { get; }
    }
}
