// Stand-in for the ReportViewer package (not served here): see ReportViewer.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// A report processed on this machine from its definition (RDL), its parameters and its data sources.
    /// Items shown: Textbox (its Value), Table (a line of its data set's field names, then a line per row),
    /// Subreport (the loaded subreport's body, with the data that SubreportProcessing supplies); an item whose
    /// Visibility/Hidden is true, or "=Parameters!Name.Value" of a parameter set to true, is left out.
    /// </summary>
    public class LocalReport
    {
        /// <summary>
        /// Only this 2005 RDL namespace is matched in this stub; the ReportViewer LocalReport also
        /// loads definitions written to later RDL schemas, whose elements this stub would not find.
        /// </summary>
        private static readonly XNamespace Rdl = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";

        private XElement _definition;
        private readonly Dictionary<string, XElement> _subreports = new Dictionary<string, XElement>();
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        public event SubreportProcessingEventHandler SubreportProcessing;

        public void LoadReportDefinition(Stream definition)
        {
            _definition = XDocument.Load(definition).Root;
            _parameters.Clear();
        }

        public void LoadSubreportDefinition(string reportName, Stream definition)
        {
            _subreports[reportName] = XDocument.Load(definition).Root;
        }

        public void SetParameters(ReportParameter parameter)
        {
            if (_definition == null || !_definition.Elements(Rdl + "ReportParameters").Elements(Rdl + "ReportParameter").Any(p => (string)p.Attribute("Name") == parameter.Name))
                throw new ArgumentException(string.Format("An attempt was made to set a report parameter '{0}' that is not defined in this report.", parameter.Name));
            _parameters[parameter.Name] = parameter.Value;
        }

        /// <summary>
        /// The report's page header, body and page footer as lines of text.
        /// </summary>
        internal List<string> Render()
        {
            if (_definition == null)
                throw new InvalidOperationException("The report definition for report 'Report' has not been specified.");
            List<string> lines = new List<string>();
            foreach (string part in new[] { "PageHeader", "Body", "PageFooter" })
                RenderItems(_definition, _definition.Element(Rdl + part), DataSources, lines);
            return lines;
        }

        private void RenderItems(XElement report, XElement container, IList<ReportDataSource> dataSources, List<string> lines)
        {
            foreach (XElement item in container?.Elements(Rdl + "ReportItems").Elements() ?? Enumerable.Empty<XElement>())
            {
                if (IsHidden(item))
                    continue;
                // A Textbox's Value is added exactly as written, so an expression such as
                // =Fields!Name.Value appears literally; the ReportViewer evaluates such
                // expressions.
                if (item.Name == Rdl + "Textbox")
                    lines.Add((string)item.Element(Rdl + "Value"));
                else if (item.Name == Rdl + "Table")
                    RenderTable(report, (string)item.Element(Rdl + "DataSetName"), dataSources, lines);
                else if (item.Name == Rdl + "Subreport")
                    RenderSubreport((string)item.Element(Rdl + "ReportName"), lines);
            }
        }

        private bool IsHidden(XElement item)
        {
            string hidden = (string)item.Element(Rdl + "Visibility")?.Element(Rdl + "Hidden");
            if (hidden == null)
                return false;
            if (hidden.StartsWith("=Parameters!"))
            {
                string name = hidden.Substring("=Parameters!".Length).Replace(".Value", "");
                if (!_parameters.TryGetValue(name, out hidden))
                    throw new InvalidOperationException(string.Format("The '{0}' parameter is missing a value.", name));
            }
            // Only a literal true/false or a single parameter reference is handled in this stub,
            // and any other expression makes bool.Parse throw FormatException; the ReportViewer
            // evaluates any Hidden expression.
            return bool.Parse(hidden);
        }

        private void RenderSubreport(string reportName, List<string> lines)
        {
            XElement subreport;
            if (!_subreports.TryGetValue(reportName, out subreport))
                throw new InvalidOperationException(string.Format("The definition of the subreport '{0}' has not been loaded.", reportName));
            SubreportProcessingEventArgs e = new SubreportProcessingEventArgs(reportName,
                subreport.Elements(Rdl + "DataSets").Elements(Rdl + "DataSet").Select(d => (string)d.Attribute("Name")).ToList());
            SubreportProcessing?.Invoke(this, e);
            RenderItems(subreport, subreport.Element(Rdl + "Body"), e.DataSources, lines);
        }

        private static void RenderTable(XElement report, string dataSetName, IList<ReportDataSource> dataSources, List<string> lines)
        {
            ReportDataSource source = dataSources.FirstOrDefault(s => s.Name == dataSetName);
            if (source == null)
                throw new InvalidOperationException(string.Format("A data source instance has not been supplied for the data source '{0}'.", dataSetName));
            List<XElement> fields = report.Elements(Rdl + "DataSets").Elements(Rdl + "DataSet").Single(d => (string)d.Attribute("Name") == dataSetName)
                .Elements(Rdl + "Fields").Elements(Rdl + "Field").ToList();
            List<string[]> cells = new List<string[]> { fields.Select(f => (string)f.Attribute("Name")).ToArray() };
            foreach (DataRow row in ((DataTable)source.Value).Rows)
                cells.Add(fields.Select(f => Convert.ToString(row[(string)f.Element(Rdl + "DataField")])).ToArray());
            int[] widths = Enumerable.Range(0, fields.Count).Select(i => cells.Max(c => c[i].Length)).ToArray();
            lines.AddRange(cells.Select(c => string.Join("  ", c.Select((text, i) => text.PadRight(widths[i]))).TrimEnd()));
            lines.Add("");
        }
    }
}
