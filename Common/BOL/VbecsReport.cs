using System.Data;
using System.Data.SqlClient;
using Microsoft.Reporting.WinForms;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// What the printed reports share: the header, the footer and the report viewer's buttons.
    /// </summary>
    public static class VbecsReport
    {
        /// <summary>
        /// One row: the logged-on division's name, the user printing and the division's current time.
        /// </summary>
        public static DataSet GetReportHeader(string userName)
        {
            return StoredProcedure.GetData("GetReportHeader", new[]
            {
                new SqlParameter("@DivisionCode", LogonUser.LogonUserDivisionCode), new SqlParameter("@PrintedBy", userName),
                new SqlParameter("@PrintDate", VBECSDateTime.GetDivisionCurrentDateTime()),
            });
        }

        /// <summary>
        /// One row: the criteria the report was made with.
        /// </summary>
        public static DataSet GetReportFooter(string reportCriteria)
        {
            DataSet footer = new DataSet();
            footer.Tables.Add("ReportFooter").Columns.Add("ReportCriteria");
            footer.Tables[0].Rows.Add(reportCriteria);
            return footer;
        }

        /// <summary>
        /// The screens print and close through their own buttons, so the viewer's toolbar is not shown.
        /// </summary>
        public static void SetUpReportButtons(ReportViewer reportViewer)
        {
            reportViewer.ShowToolBar = false;
        }
    }
}
