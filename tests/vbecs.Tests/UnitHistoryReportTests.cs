/*
 * Runs the unit history report end to end. Each test instance inserts a division, a user and a
 * blood unit into the vbecs database and logs that user on. It then opens the report form through
 * the program's own command-line entry point and reads the text the report viewer shows. Printing
 * goes through a PageRecorder set on ReportViewer, so printed pages become bitmaps the tests can
 * inspect. Dispose undoes the constructor in reverse: it removes the recorder, then the unit's
 * history rows and the unit, then the user and the division.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Npgsql;
using renrelio.vbecs.Common;
using Xunit;

namespace vbecs.Tests
{
    /// <summary>
    /// The unit history report, opened as `vbecs unithistory` opens it, on a unit each test inserts in a division of its own.
    /// </summary>
    [Collection("LogonUser")]
    public class UnitHistoryReportTests : IDisposable
    {
        /// <summary>
        /// A division code unique to this test instance: "T" plus the first 8 hex digits of a new
        /// GUID, 9 characters in all. It also serves as the user id and the logon name, so one
        /// value links the user to the division and lets cleanup find every row.
        /// </summary>
        private readonly string _division = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly Guid _unit = Guid.NewGuid();
        private readonly PageRecorder _printer = new PageRecorder();

        public UnitHistoryReportTests()
        {
            Sql("insert into division (divisioncode, divisionname) values (@d, 'Report test division')");
            Sql("insert into vbecsuser (vbecsuserid, username, divisioncode) values (@d, 'Report Tester', @d)");
            Sql("insert into bloodunit (bloodunitguid, eyereadableunitid, aborh, productcode, divisioncode) values (@u, 'W7100', 'A Neg', 'E0336', @d)");
            // The logon name is the vbecsuserid inserted above, not the username column; the first
            // test expects the header to pair the division's name with "Report Tester".
            LogonUser.LogonUserName = _division;
            LogonUser.LogonUserDivisionCode = _division;
            // ReportViewer.PrintController is static, so it is set here and cleared in Dispose;
            // every page the report prints during the test lands in _printer.
            ReportViewer.PrintController = _printer;
        }

        public void Dispose()
        {
            ReportViewer.PrintController = null;
            // History rows are deleted by unit guid before the unit row itself; a table the test
            // did not fill has nothing to delete.
            foreach (string table in new[] { "incomingshipmentreport", "statusreport", "exceptionreportqc", "bloodunit" })
                Sql("delete from " + table + " where bloodunitguid = @u");
            Sql("delete from vbecsuser where divisioncode = @d");
            Sql("delete from division where divisioncode = @d");
        }

        [Fact]
        public void OpeningShowsTheSummaryAndEachIncludedSectionsRows_ExcludedOrEmptySectionsAreHidden()
        {
            Sql("insert into incomingshipmentreport values (@u, 'INV-7100', 'Regional Blood Center', '2026-12-01 09:15')");
            Sql("insert into statusreport values (@u, 'Quarantined', '2026-12-02 10:00', 'tester')");
            Sql("insert into exceptionreportqc values (@u, '2026-12-02 08:00', 'tester', 'QC not done on rack')");
            // statusreport has a row but its section is not requested, and Transfusion is
            // requested but has no rows; neither may appear.
            using (Form form = OpenUnitHistory("W7100", "IncomingShipment", "Transfusion", "Exception"))
            {
                string shown = Shown(form);
                Assert.Contains("Report test division  Report Tester", shown);
                Assert.Matches(@"W7100 +E0336 +A Neg", shown);
                Assert.Matches(@"INV-7100 +Regional Blood Center", shown);
                Assert.Contains("Exception: QC", shown);
                Assert.Contains("QC not done on rack", shown);
                Assert.DoesNotContain("Quarantined", shown);
                Assert.DoesNotContain("TransfusionDate", shown);
                Assert.Contains("Unit ID W7100; sections: Incoming Shipment, Transfusion, Exception", shown);
            }
        }

        [Fact]
        public void PrintPrintsTheShownReport_CloseCloses()
        {
            Sql("insert into incomingshipmentreport values (@u, 'INV-7100', 'Regional Blood Center', '2026-12-01 09:15')");
            using (Form form = OpenUnitHistory("W7100"))
            {
                Click(form, "btnPrint");
                Assert.Single(_printer.Pages);
                // Darkened counts sampled dark pixels, so any drawn text makes it positive, while
                // a blank page gives 0.
                Assert.True(_printer.Pages[0].Darkened > 0);
                Assert.False(form.IsDisposed);
                ((Button)form.CancelButton).PerformClick();   // Esc, as the Close button
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void UnitWithNoHistoryRowsShowsItsSummaryAlone_UnknownUnitSaysWhyAndPrintsNothing()
        {
            using (Form form = OpenUnitHistory("W7100"))
            {
                string shown = Shown(form);
                Assert.Matches(@"W7100 +E0336 +A Neg", shown);
                Assert.DoesNotContain("Invoice", shown);
                Assert.DoesNotContain("Exception:", shown);
            }
            using (Form form = OpenUnitHistory("NO-SUCH-UNIT"))
            {
                // With an unknown unit id the viewer shows this data source error in place of a
                // report, and printing it yields no page.
                Assert.Contains("A data source instance has not been supplied for the data source 'BloodUnitHistoryDataSet'", Shown(form));
                Click(form, "btnPrint");
                Assert.Empty(_printer.Pages);
            }
        }

        /// <summary>
        /// The form the start opens for "vbecs unithistory unitId sections…", shown.
        /// </summary>
        private static Form OpenUnitHistory(params string[] arguments)
        {
            // OpenUnitHistoryReport is a non-public static method of vbecs.Program, reached by
            // reflection; "unithistory" is put first so it receives the same argument array as the
            // command line.
            MethodInfo open = Assembly.Load("vbecs").GetType("vbecs.Program").GetMethod("OpenUnitHistoryReport", BindingFlags.NonPublic | BindingFlags.Static);
            Form form = (Form)open.Invoke(null, new object[] { new[] { "unithistory" }.Concat(arguments).ToArray() });
            form.Show();
            // DoEvents lets the form's pending load and render messages run before the caller
            // reads or clicks anything.
            Application.DoEvents();
            return form;
        }

        private static string Shown(Form form)
        {
            // The rendered text comes from the one TextBox inside the control named
            // rvBloodUnitHistoryReport; Single throws if either is missing or duplicated.
            return form.Controls.Find("rvBloodUnitHistoryReport", true).Single().Controls.OfType<TextBox>().Single().Text;
        }

        private static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true).Single()).PerformClick();
            Application.DoEvents();
        }

        private void Sql(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["vbecs"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                // A parameter is added only when the statement text names it, so @d and @u may
                // appear in any combination, or not at all.
                if (sql.Contains("@d")) command.Parameters.AddWithValue("d", _division);
                if (sql.Contains("@u")) command.Parameters.AddWithValue("u", _unit);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// This machine has no printer: the pages the report prints are drawn here, counting the pixels drawn on each.
        /// </summary>
        internal class PageRecorder : PrintController
        {
            private Bitmap _page;

            public List<(Bitmap Page, int Darkened)> Pages { get; } = new List<(Bitmap, int)>();

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                // The bitmap is sized to PageBounds and cleared to white, so only what the report
                // draws can count as dark.
                _page = new Bitmap(e.PageBounds.Width, e.PageBounds.Height);
                Graphics graphics = Graphics.FromImage(_page);
                graphics.Clear(Color.White);
                return graphics;
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                int darkened = 0;
                // Every second pixel in each direction is sampled, a quarter of the page: an 850
                // by 1100 page checks 425 × 550 = 233,750 pixels, counting those with brightness
                // under 0.5.
                for (int x = 0; x < _page.Width; x += 2)
                    for (int y = 0; y < _page.Height; y += 2)
                        darkened += _page.GetPixel(x, y).GetBrightness() < 0.5 ? 1 : 0;
                Pages.Add((_page, darkened));
            }
        }
    }
}
