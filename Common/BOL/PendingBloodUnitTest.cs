using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The review of instrument results on blood units.
    /// </summary>
    public static class PendingBloodUnitTest
    {
        /// <summary>
        /// The division's pending unit results in this status; with a patient specimen, the crossmatches for it,
        /// otherwise the unit tests that belong to no order.
        /// </summary>
        public static IList<IPendingBloodUnitTestModel> GetPendingBloodUnitTests(string divisionCode, PendingTestStatus status, Guid? patientSpecimenGuid = null)
        {
            var table = StoredProcedure.GetDataTable("getpendingbloodunittests", new[] { new SqlParameter("@divisioncode", divisionCode),
                new SqlParameter("@pendingteststatusid", (int)status), new SqlParameter("@patientspecimenguid", (object)patientSpecimenGuid ?? DBNull.Value) });
            return PendingTestModel.GroupResultSets(table)
                .Select(rows => patientSpecimenGuid == null ? new PendingBloodUnitTestModel(rows) : new PendingSpecimenXMatchModel(rows))
                .ToList<IPendingBloodUnitTestModel>();
        }

        /// <summary>
        /// Accepts the results against their units; addNoWorkLoadMessage comes back true when no accepted test
        /// counts workload (the caller then tells the user).
        /// </summary>
        public static void AcceptTests(string divisionCode, IEnumerable<IPendingBloodUnitTestModel> tests, ref bool addNoWorkLoadMessage)
        {
            addNoWorkLoadMessage = !PendingTestModel.Review(divisionCode, tests.Cast<PendingTestModel>(), PendingTestStatus.Accepted);
        }

        public static void RejectTests(IEnumerable<IPendingBloodUnitTestModel> tests)
        {
            PendingTestModel.Review(LogonUser.LogonUserDivisionCode, tests.Cast<PendingTestModel>(), PendingTestStatus.Rejected);
        }
    }
}
