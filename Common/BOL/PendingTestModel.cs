using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// One instrument result set awaiting review: the pending rows the HL7 interface wrote for one test (one row
    /// per blood test type), read with their row versions.
    /// </summary>
    public abstract class PendingTestModel : IPendingTestModel
    {
        protected PendingTestModel(IList<DataRow> rows)
        {
            Rows = rows;
            TestDate = rows[0]["TestDate"] as DateTime?;
            BloodTestPanelName = rows.Select(r => r["BloodTestPanelName"] as string).FirstOrDefault(p => p != null);
            SpecimenUid = rows[0]["SpecimenUid"] as string;
        }

        public IList<DataRow> Rows { get; private set; }
        public DateTime? TestDate { get; private set; }
        public string BloodTestPanelName { get; private set; }
        public string SpecimenUid { get; private set; }
        public string ReviewComment { get; set; }
        public TestValidationModel TestValidation { get; set; }

        /// <summary>
        /// Each blood test type of the result set with the instrument's result.
        /// </summary>
        public string Results
        {
            get { return string.Join(", ", Rows.Select(r => r["BloodTestTypeName"] + ": " + r["TestResultId"])); }
        }

        /// <summary>
        /// The result of the row the instrument sent under this test name (OBX.3), null when there is none.
        /// </summary>
        protected string GetResult(string bloodTestName)
        {
            return Rows.Where(r => r["BloodTestName"] as string == bloodTestName).Select(r => r["TestResultId"] as string).FirstOrDefault();
        }

        /// <summary>
        /// The rows of each result set: one instrument message's results for one ordered test or ordered unit.
        /// </summary>
        internal static IEnumerable<IList<DataRow>> GroupResultSets(DataTable table)
        {
            return table.Rows.Cast<DataRow>().GroupBy(r => Tuple.Create(r["ResultSetGuid"], r["OrderedTestGuid"], table.Columns.Contains("OrderedUnitGuid") ? r["OrderedUnitGuid"] : null))
                .Select(g => (IList<DataRow>)g.ToList());
        }

        /// <summary>
        /// The unit the result is saved against; null for specimen results.
        /// </summary>
        internal virtual BloodUnitModel ReviewedBloodUnit { get { return null; } }

        /// <summary>
        /// Checks the result against the unit: an expired unit is a warning; an interpretation that differs from
        /// the unit's labelled ABO/Rh, or an incompatible crossmatch, is an exception to override. No unit: Pending.
        /// </summary>
        public TestValidationModel Validate(BloodUnitModel unit)
        {
            TestValidationModel validation = new TestValidationModel();
            if (unit == null) return validation;
            if (unit.UnitExpirationDate < VBECSDateTime.GetDivisionCurrentDateTime())
                validation.UserWarningPromptList.Add(ValidMsg.UC115.UnitExpired(unit.EyeReadableUnitId, unit.UnitExpirationDate));
            string[] label = (unit.AboRh ?? "").Split(' ');
            string abo = GetResult("ABOInterp");
            string rh = GetResult("RhInterp");
            if (abo != null && abo != label[0] || rh != null && label.Length > 1 && rh.Substring(0, 1) != label[1].Substring(0, 1))
                validation.ExceptionForDisplayList.Add(new ExceptionForDisplayModel { PromptCaption = "ABO/Rh Discrepancy", CannedCommentCategory = "UA",
                    PromptMessage = ValidMsg.UC115.UnitAboRhDiscrepancy(unit.EyeReadableUnitId, (abo + " " + rh).Trim(), unit.AboRh).ResString });
            if (GetResult("XMInterp") == "I")
                validation.ExceptionForDisplayList.Add(new ExceptionForDisplayModel { PromptCaption = "Incompatible Crossmatch", CannedCommentCategory = "XM",
                    PromptMessage = ValidMsg.UC115.IncompatibleCrossmatch(unit.EyeReadableUnitId, SpecimenUid).ResString });
            validation.TestValidationStatus = validation.ExceptionForDisplayList.Any() ? TestValidationStatus.ExceptionOverride
                : validation.UserWarningPromptList.Any() ? TestValidationStatus.Warning : TestValidationStatus.Valid;
            return validation;
        }

        /// <summary>
        /// Saves the review of every row of the tests in one transaction: the status, the review comment, the
        /// unit, and with an accept the overridden exceptions and the workload. Returns whether any accepted test
        /// type counts workload. A row changed since it was read throws RowVersionException and saves nothing.
        /// </summary>
        internal static bool Review(string divisionCode, IEnumerable<PendingTestModel> tests, PendingTestStatus status)
        {
            bool accepted = status == PendingTestStatus.Accepted;
            DataTable reviews = new DataTable();
            foreach (string column in new[] { "PendingTestId", "BloodUnitTest", "RowVersion", "PendingTestStatusId", "BloodUnitGuid", "ReviewComment", "DivisionCode", "LastUpdateUser", "Accepted" })
                reviews.Columns.Add(column, typeof(object));
            DataTable exceptions = new DataTable();
            foreach (string column in new[] { "PendingTestId", "BloodUnitTest", "ExceptionText", "OverrideComment", "LastUpdateUser" })
                exceptions.Columns.Add(column, typeof(object));
            List<int> workloadTypes = StoredProcedure.GetDataTable("getworkloadprocesses", new[] { new System.Data.SqlClient.SqlParameter("@divisioncode", divisionCode) })
                .Rows.Cast<DataRow>().Select(r => (int)r["BloodTestTypeId"]).ToList();
            bool workload = false;
            foreach (PendingTestModel test in tests)
            {
                bool unitTest = test.Rows[0].Table.Columns.Contains("BloodUnitId");
                foreach (DataRow row in test.Rows)
                {
                    reviews.Rows.Add(row["PendingTestId"], unitTest, row["RowVersion"], (int)status,
                        test.ReviewedBloodUnit == null ? (object)DBNull.Value : test.ReviewedBloodUnit.BloodUnitGuid,
                        (object)test.ReviewComment ?? DBNull.Value, divisionCode, LogonUser.LogonUserName, accepted);
                    workload |= accepted && workloadTypes.Contains((int)row["BloodTestTypeId"]);
                }
                if (accepted && test.TestValidation != null)
                    foreach (ExceptionForDisplayModel exception in test.TestValidation.ExceptionForDisplayList)
                        exceptions.Rows.Add(test.Rows[0]["PendingTestId"], unitTest, exception.PromptMessage, exception.OverrideMessage, LogonUser.LogonUserName);
            }
            try
            {
                new StoredProcedure().TransactionalGetValue(new ArrayList { "reviewpendingtest", "insertreviewexception" }, new ArrayList { reviews, exceptions });
            }
            catch (PostgresException ex) when (ex.SqlState == "VB001")
            {
                throw new RowVersionException(ex.Message, ex);
            }
            return workload;
        }
    }
}
