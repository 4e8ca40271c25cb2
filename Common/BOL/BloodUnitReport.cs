/*
 * Builds the data set behind a blood unit history report: a summary table plus tables for each
 * section whose Include flag is set. Every table comes from the same GetBloodUnitHistory
 * procedure, called with the unit id, the logged-on user's division and a section name.
 * GetReportCriteria turns the set flags back into readable words by reflection, so adding an
 * Include property changes both the criteria text and, once mapped here, the data.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The history report of one blood unit of the logged-on division, with the sections of its history it includes.
    /// </summary>
    public class BloodUnitReport
    {
        /// <summary>
        /// Only the id is stored here; no database call happens until GetReportTables runs.
        /// </summary>
        public BloodUnitReport(string eyeReadableUnitId)
        {
            EyeReadableUnitId = eyeReadableUnitId;
        }

        public string EyeReadableUnitId { get; private set; }

        public bool IncludeIncomingShipmentReport { get; set; }
        public bool IncludeOutgoingShipmentReport { get; set; }
        public bool IncludeAntigenTypingReport { get; set; }
        public bool IncludeRestrictedPatientReport { get; set; }
        public bool IncludeStatusReport { get; set; }
        public bool IncludeFinanceReport { get; set; }
        public bool IncludePatientAssociationReport { get; set; }
        public bool IncludeIssueReport { get; set; }
        public bool IncludeBloodUnitTestingReport { get; set; }
        public bool IncludeCrossmatchTestingReport { get; set; }
        public bool IncludeModificationReport { get; set; }
        public bool IncludeTransfusionReport { get; set; }
        public bool IncludeExceptionReport { get; set; }

        /// <summary>
        /// The unit's summary (BloodUnitHistorySummary), then the table of each included section that has rows,
        /// each under the name the report reads it by.
        /// </summary>
        public DataSet GetReportTables()
        {
            DataSet tables = new DataSet();
            // The summary is added even when it has no rows, while the sections that follow are
            // added only when they return data.
            tables.Tables.Add(GetReportTable("BloodUnitHistorySummary"));
            // Keys are the names passed to the procedure and become table names, so they must
            // match what the report reads. Some flags map to several sections:
            // IncludeModificationReport fetches four tables and IncludeExceptionReport eleven.
            // IncludeRestrictedPatientReport fetches "DirectedPatientReport".
            Dictionary<string, bool> sections = new Dictionary<string, bool>
            {
                { "IncomingShipmentReport", IncludeIncomingShipmentReport }, { "OutgoingShipmentReport", IncludeOutgoingShipmentReport },
                { "AntigenTypingReport", IncludeAntigenTypingReport }, { "DirectedPatientReport", IncludeRestrictedPatientReport },
                { "StatusReport", IncludeStatusReport }, { "FinanceReport", IncludeFinanceReport },
                { "PatientAssociationReport", IncludePatientAssociationReport }, { "IssueReport", IncludeIssueReport },
                { "BloodUnitTestingReport", IncludeBloodUnitTestingReport }, { "CrossmatchTestingReport", IncludeCrossmatchTestingReport },
                { "OriginalUnitsFromModification", IncludeModificationReport }, { "TargetUnitsFromModification", IncludeModificationReport },
                { "ModificationReport", IncludeModificationReport }, { "ModificationEquipmentAndSupplies", IncludeModificationReport },
                { "TransfusionReport", IncludeTransfusionReport },
                { "ExceptionAntigenTest", IncludeExceptionReport }, { "GetExceptionReportExpiredUnitReceived", IncludeExceptionReport },
                { "ExceptionReportLabelMismatch", IncludeExceptionReport }, { "ExceptionReportQuarantine", IncludeExceptionReport },
                { ExceptionReportType.ExceptionReportRemoveFinalUnitStatus.ToString(), IncludeExceptionReport },
                { ExceptionReportType.ExceptionReportReturnIssuedUnit.ToString(), IncludeExceptionReport },
                { "ExceptionReportUnitAboRh", IncludeExceptionReport }, { "ExceptionReportUnitModification", IncludeExceptionReport },
                { "ExceptionReportUnitSelection", IncludeExceptionReport }, { "ExceptionReportUnitSupplyForBloodUnit", IncludeExceptionReport },
                { "ExceptionReportQC", IncludeExceptionReport },
            };
            // Each enabled key costs one procedure call. A section with no rows is dropped, so the
            // report shows only history that exists.
            foreach (string section in sections.Where(s => s.Value).Select(s => s.Key))
            {
                DataTable table = GetReportTable(section);
                if (table.Rows.Count > 0)
                    tables.Tables.Add(table);
            }
            return tables;
        }

        private DataTable GetReportTable(string reportName)
        {
            DataTable table = StoredProcedure.GetDataTable("GetBloodUnitHistory", new[]
            {
                new SqlParameter("@EyeReadableUnitId", EyeReadableUnitId), new SqlParameter("@DivisionCode", LogonUser.LogonUserDivisionCode),
                new SqlParameter("@ReportName", reportName),
            });
            // A DataTable can belong to only one DataSet. Detaching it from the set the procedure
            // returned lets GetReportTables add it to its own set, which would otherwise throw.
            table.DataSet.Tables.Remove(table);
            // Each table needs a distinct name within one DataSet. Naming the table after its
            // section keeps the names unique and lets the report find each one.
            table.TableName = reportName;
            return table;
        }

        /// <summary>
        /// The unit and the sections asked for, e.g. "Unit ID W0001; sections: Status, Transfusion".
        /// </summary>
        public string GetReportCriteria()
        {
            // Every public property whose name starts with "Include" is read and cast to bool, so
            // such a property must be a bool. Every "Report" is removed, then the regex puts a
            // space before each capital that is not at a word start. For example,
            // IncludeBloodUnitTestingReport becomes "Blood Unit Testing", and
            // IncludeRestrictedPatientReport becomes "Restricted Patient".
            IEnumerable<string> sections = GetType().GetProperties().Where(p => p.Name.StartsWith("Include") && (bool)p.GetValue(this))
                .Select(p => Regex.Replace(p.Name.Substring("Include".Length).Replace("Report", ""), "\\B([A-Z])", " $1"));
            // With no flags set, the text ends with "sections: " followed by nothing.
            return string.Format("Unit ID {0}; sections: {1}", EyeReadableUnitId, string.Join(", ", sections));
        }
    }
}
