using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The review of instrument results on patient specimens.
    /// </summary>
    public static class PendingSpecimenTest
    {
        /// <summary>
        /// One entry per patient specimen of the division with a pending result in this status; never null.
        /// </summary>
        public static IEnumerable<PatientSpecimenModel> GetPatientsWithPendingSpecimenTests(string divisionCode, PendingTestStatus status)
        {
            DataTable table = StoredProcedure.GetDataTable("getpatientswithpendingspecimentests", new[] { new SqlParameter("@divisioncode", divisionCode), new SqlParameter("@pendingteststatusid", (int)status) });
            return table.Rows.Cast<DataRow>().Select(r => new PatientSpecimenModel(r)).ToList();
        }

        /// <summary>
        /// The specimen's pending results in this status: its specimen tests (antibody screens with their cells)
        /// and the crossmatches of units assigned to it.
        /// </summary>
        public static IList<IPendingSpecimenTestModel> GetPendingSpecimenTests(Guid patientSpecimenGuid, string divisionCode, PendingTestStatus status)
        {
            DataTable table = StoredProcedure.GetDataTable("getpendingspecimentests", new[] { new SqlParameter("@patientspecimenguid", patientSpecimenGuid), new SqlParameter("@pendingteststatusid", (int)status) });
            return PendingTestModel.GroupResultSets(table)
                .Select(rows => rows.Any(r => r["BloodTestPanelName"] as string == "ABS") ? new PendingSpecimenAbsModel(rows) : new PendingSpecimenTestModel(rows))
                .Concat(PendingBloodUnitTest.GetPendingBloodUnitTests(divisionCode, status, patientSpecimenGuid).Cast<IPendingSpecimenTestModel>())
                .ToList();
        }

        public static void AcceptTests(string divisionCode, IEnumerable<IPendingSpecimenTestModel> tests)
        {
            PendingTestModel.Review(divisionCode, tests.Cast<PendingTestModel>(), PendingTestStatus.Accepted);
        }

        public static void RejectTests(string divisionCode, IEnumerable<IPendingSpecimenTestModel> tests)
        {
            PendingTestModel.Review(divisionCode, tests.Cast<PendingTestModel>(), PendingTestStatus.Rejected);
        }
    }
}
