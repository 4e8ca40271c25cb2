// Stand-in for the ReportViewer package (not served here): see ReportViewer.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WinForms
{
    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    /// <summary>
    /// Raised for each visible subreport: the handler adds the data for the data sets the subreport declares.
    /// </summary>
    public class SubreportProcessingEventArgs : EventArgs
    {
        internal SubreportProcessingEventArgs(string reportPath, IList<string> dataSourceNames)
        {
            ReportPath = reportPath;
            DataSourceNames = dataSourceNames;
        }

        /// <summary>The name the subreport definition was loaded under.</summary>
        public string ReportPath { get; }

        /// <summary>The names of the data sets the subreport declares.</summary>
        public IList<string> DataSourceNames { get; }

        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();
    }
}
